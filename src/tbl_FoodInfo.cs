/*
 * Item and Number start as six-entry zero arrays, so unset slots read 0 rather than null.
 */
using UnityEngine;
#region Table
public class tbl_FoodInfo
{
	//料理ID(0)
	public int ID;
	
	//料理需要的素材道具ID(1 - 6)
	public int[] Item = new int[6];
	
	//料理需要的素材道具数量(7 - 12)
	public int[] Number = new int[6];
	
	//料理的稀有度(13)
	public int Rare;
	
	//料理的等级限制，超过等级上限就变成废菜(14)
	public int Lvlimit;
}
#endregion
