using UnityEngine;
#region Table
public class tbl_ShopInfo
{
	//タブID(0)
	public int ShopID;

	//位置(2)
	public int GridID;
	
	//高度(3)
	public int RankRequest;

	//Gem要求数量(4)
	public int DiamondCost;

	//等级限制(5 - 6)
	public int[] LevelOrVIPRequest;
}
#endregion
