using UnityEngine;
#region Table
public class tbl_GemInfo
{
	//宝石ID(0)
	public int ID;
	
	//宝石合成及镶嵌时的等级(1)
	public int Lv;
	
	//宝石的类型(2)
	public int Type;
	
	//宝石的价值(3)
	public int Value;
	
	//合成所需素材(4)
	public int MaterialNum;

	//合成所需宝石数(5)
	public int CostGemNum;
	
	//合成宝石(6)
	public int CraftID;
	
	//合成的素材(7)
	public int FromID;
	
	//拆卸宝石所需费用(8)
	public int UprootCost;
}
#endregion
