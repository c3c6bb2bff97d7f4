using UnityEngine;
#region Table
public class tbl_HeroPotentialInfo
{
	//潜能成长等级(0)
	public int ID;
	
	//成长等级说明(1)
	public string Name;
	
	//所需金币(2)
	public int Cost;
	
	//下一个成长等级所需要的星级(3)
	public int Star;
	
	//加成状态-移动速度(4)
	public int SPD;
	
	//加成状态-防御(5)
	public int DEF;
	
	//加成状态-攻击(6)
	public int ATK;
	
	//加成状态-HP(7)
	public int HP;

	//加成状态-目标距离(8)
    public int Distance;

	//增伤(9)
	public int DAMAGEUP;

	//减伤(10)
	public int DAMAGEDOWN;
}
#endregion
