using UnityEngine;
#region Table
public class tbl_BadgeInfo
{
	//初期屬性1(1)
	public int Base1;
	
	//初期屬性2(2)
	public int Base2;
	
	//轉生當前值效率1(3)
	public float BreakInc1;
	
	//轉生當前值效率2(4)
	public float BreakInc2;
	
	//Max轉生次數(5)
	public int Breaklimit;
	
	//EvoComsmes(6)
	public int[] EvoGold;
	
	//越大令(7)
	public int ID;
	
	//升級後效率1(15)
	public float LVInc1;
	
	//升級後效率2(16)
	public float LVInc2;
	
	//EComsumesModel(17 - 20)
	public int[] LookID;
	
	//徽章時屬性1(21)
	public int Property1;
	
	//徽章時屬性2(22)
	public int Property2;
	
	//徽章稀有度(23)
	public int Rare;
	
	//化無(25)
	public int Resolved;
	
	//進化重性(26)
	public int Tier;
	
	//代幣分類(27)
	public int Type;
	
	//初期屬性1顯示形式(28 - 32)
	public string[] Display;
	public int Display1;
	
	//name(33)
	public string Name;
}
#endregion
