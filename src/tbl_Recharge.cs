using UnityEngine;
#region Table
public class tbl_Recharge
{	
	//充值金额(1)
	public float Cost;
	
	//price(2)
	public string Price;
	
	//充值扩展文本3(3)
	public string Description1;
	
	//Recharge expansion paragraph5(4)
	public string Description2;
	
	//充值扩展数值(6)
	public int Extra1;
	
	//充值扩展数值(7)
	public int Extra2;

	//充值给予的直通车天数(8)
	public int ExtarCoin;

	//充值给予的宝石(9)
	public int ExtarGem;

	//充值给予的门票(10)
	public int ExtarTicket;

	//充值商店位置(13)
	public int Grid;

	//序号(14)
	public int ID;

	//商品图标
	public int Icon;

	//Alalytics log name
	public string InLogName;

	//名称(15)
	public string Name;
	
	//充值扩展文本1(18)
	public string Recommend1;

	//Recharge expansion paragraph13(19)
	public string Recommend2;

	//可兑换数(20)
	public int Sum;
	
	//出现次数(21)
	public int Times;
	
	//充值种类(22)
	public int Type;
	
	//google pID(24)
	public string pID_gp;
	
	//ios nstore pID(25)
	public string pID_nstore;
	
	//ios 台服 pID(26)
	public string pID_tstore;
	
	//ios 台服 name(27)
	public string name_tstore;
	
	//kk pID(28)
	public string pID_kk;
	
	//推荐道具(29)
	public string CurrencyType;
	
	//推荐道具(30)
	public int Flag;
}
#endregion
