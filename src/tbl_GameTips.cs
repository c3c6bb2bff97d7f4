using UnityEngine;
#region Table
public class tbl_GameTips
{
	//Tips ID(id = 0)
	public int ID;
	
	//Tips Description(id = 1):
	public string Description;
	
	//Tips lv control(id = 2-9):
	public int[] Lvlimit;
}
#endregion
