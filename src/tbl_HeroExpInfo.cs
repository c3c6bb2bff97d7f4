using UnityEngine;

#region Table
public class tbl_HeroExpInfo
{
	//0星的所需经验(1)
	public int Exp_Tier0;
	
	//0星的所需经验(2)
	public int Exp_Tier1;
	
	//0星的所需经验(3)
	public int Exp_Tier2;
	
	//0星的所需经验(4)
	public int Exp_Tier3;
	
	//0星的所需经验(5)
	public int Exp_Tier4;
	
	//等级(6)
	public int Level;
}
#endregion
