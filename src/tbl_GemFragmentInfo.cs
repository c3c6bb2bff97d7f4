using UnityEngine;
#region Table
public class tbl_GemFragmentInfo
{
	//id(0)
	public int ItemID;
	
	//预览物品(1)
	public int GridID;
	
	//价格(2)
	public int Price;
	
	//商店标签(3)
	public int ShopID;
	
	//合成所需素材游戏(4)
	public int ItemNum;

	//ItemName(5):	
	public string ItemName;
}
#endregion
