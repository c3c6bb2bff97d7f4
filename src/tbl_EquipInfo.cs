using UnityEngine;
#region Table
public class tbl_EquipInfo
{
	//段位ID(2)
	public int ID;
	
	//段位名称(3)
	public string Name;
	
	//说明(4)
	public string Description;
	
	//类型(11)
	public int Type;
	
	//适应职业(12)
	public int Class;
	
	//等级上限(18)
	public int LvLimit;
	
	//稀有度(22)
	public int Rare;
	
	//登錄ID(23)
	public int LookID;
	
	//初始属性1(24)
	public int[] Property1;
	
	//初始属性值1(25)
	public int[] Base1;
	
	//属性成长值刨除(26)
	public float[] LvInc1;
	
	//属性增长(27)
	public float StarInc1;
	
	//初始属性2(28)
	public int[] Property2;
	
	//初始属性值2(29)
	public int[] Base2;
	
	//属性成长值2(30)
	public float[] LvInc2;
	
	//属性成长值2(31)
	public float StarInc2;
	
	//附加属性1(33)
	public int Property3;
	
	//附加属性2(37)
	public int Property4;
	
	//附加属性加成1(38)
	public float PotentialRatio1;
	
	//附加属性加成2(39)
	public float PotentialRatio2;
	
	//附加属性加成3(39)
	public float PotentialRatio3;
	
	//附加属性加成4(39)
	public float PotentialRatio4;
	
	//潜能觉醒加成(40)
	public int PotentialBase;
	
	//潜能增幅(41)
	public int PotentialPerLevel;
	
	//星级强化1(42)
	public int[] StarCost1;
	
	//星级强化2(43)
	public int[] StarCost2;
	
	//星级强化3(44)
	public int[] StarCost3;
	
	//星级强化4(45)
	public int[] StarCost4;
	
	//星级强化5(46)
	public int[] StarCost5;
	
	//究明(47)
	public int[] EvoCost;
	
	//进化(48)
	public int EvoResult;
	
	//排列顺序(49)
    public int Order;  

	//51	进化上限
	public int AdvancedLimit;
	
	//53  预览缩放
	public float Scale;

	//403 進化所需金額 
	public int[] EvoGold;
	
	//428 降星返回装备种类 
	public int[] LowerStar;
}
#endregion
