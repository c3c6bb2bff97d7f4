using UnityEngine;
#region Table
public class tbl_BadgeUpanishadsInfo
{
	//Upanishads ID(1)
	public int UpanishadsID;
	
	//Upanishads 名稱(2)
	public string UpanishadsName;
	
	//徽章類型(3 - 6)
	public int[] BadgeType;
	
	//屬性type1(7 - 10)
	public int[] Property1;	
	
	//屬性type2(11 - 14)
	public int[] Property2;
	
	//屬性type3(15 - 18)
	public int[] Property3;
	
	//屬性type4(19 - 22)
	public int[] Property4;
	
	//進化獎勵道具ID(23 - 30)
	public int[] RewardID;
	
	//進化獎勵道具數量(31 - 38)
	public int[] RewardNum;
	
	//Blue加成 1-4段(39 - 42)
	public int Value_B_1;
	public int Value_B_2;
	public int Value_B_3;
	public int Value_B_4;
	
	//Green加成 1-4段(43 - 46)
	public int Value_G_1;
	public int Value_G_2;
	public int Value_G_3;
	public int Value_G_4;
	
	//Orange加成 1-4段(47 - 50)
	public int Value_O_1;
	public int Value_O_2;
	public int Value_O_3;
	public int Value_O_4;
	
	//Pink加成 1-4段(51 - 54)
	public int Value_P_1;
	public int Value_P_2;
	public int Value_P_3;
	public int Value_P_4;
	
	//White加成 1-4段(55 - 58)
	public int Value_W_1;
	public int Value_W_2;
	public int Value_W_3;
	public int Value_W_4;
}
#endregion
