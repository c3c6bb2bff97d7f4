/*
 * Plain row holding an ID, a name, an Icon string array and an Index.
 */
using UnityEngine;

#region Table
public class tbl_AttrIndexInfo
{
	//英雄基礎屬性ID(2 - 21)
	public int ID;
	
	//數值指標名稱(22)
	public string Name;
	
	//攻守HP綜合指標(23 - 26)
	public string[] Icon;
	
	//數值指標優先度(27)
	public int Index;
}
#endregion
