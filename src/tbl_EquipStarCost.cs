using UnityEngine;

#region Table
public class tbl_EquipStarCost
{
	//ID(0)
	public int ID;
	
	//装备类型(1)
	public int EquipType;	
	
	//星级强化1(2)
	public int[] StarCost1;
	
	//星级强化2(3)
	public int[] StarCost2;
	
	//星级强化3(4)
	public int[] StarCost3;
	
	//星级强化4(5)
	public int[] StarCost4;
	
	//星级强化5(6)
	public int[] StarCost5;
	
	//降星用所需星坑 (9)
	public int[] LowerStar;
}
#endregion
