using UnityEngine;
#region Table
public class tbl_ItemInfo
{
	//说明(1)
	public string Description;
	
	//效果id(2)
	public string Effect;
	
	//id(9)
	public int ID;
	
	public int LookID;
	
	//名称 (11)
	public string Name;
	
	//道具型(12)
	public int Type;
	
	//稀有度(13)
	public int Rare;
	
	//购买指使用货币(16)
	public int CoinType;
	
	//道具售价(17)
	public int Price;
	
	//饲料经验(18)
	public int PetExp;
	
	//喂食费用(19)
	public int PetPrice;
	
	//满足感(20)
	public int PetSatiation;
	
	//道具使用时的按钮(21)
	public int Btn_1;
	
	//道具使用时的按钮(22)
	public int Btn_2;
	
	//优先级(23)
	public int Priority;
}
#endregion
