/*
 * Plain row holding a Name string and its NameType number.
 */
using UnityEngine;
#region Table
public class tbl_RandomNickName
{
	//Name(1)
	public string Name;
	
	//类型(3)
	public int NameType;
}
#endregion
