using UnityEngine;
#region Table
public class tbl_BadgeExp
{
	//徽章等級(0)
	public int Level;
	
	//稀有度R的所需經驗(1)
	public int Rare_Tier0;
	
	//稀有度SR的所需經驗(2)
	public int Rare_Tier1;
	
	//稀有度SSR的所需經驗(3)
	public int Rare_Tier2;
	
	//稀有度UR的所需經驗(4)
	public int Rare_Tier3;
}
#endregion
