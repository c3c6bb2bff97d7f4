/*
 * Plain data row of level costs with no logic; the four Equip_Tier arrays and the four Skill_Tier
 * arrays are separate fields, one for each tier index 0 to 3.
 */
using UnityEngine;
#region Table
public class tbl_EquipLvupCost
{
	//英雄等级(0)
	public int Lv;
	
	//所需强化值(1)
	public int Cost;
	
	//武器类装备(2 - 5)
	public int[] Equip_Tier0;
	public int[] Equip_Tier1;
	public int[] Equip_Tier2;
	public int[] Equip_Tier3;

	//技能(参数：需要的经验)(6)
	public int Skill;
	
	//所需的经验(7)
	public int NeedGold;
	
	//强化降级返还专用金币数(8)
	public int ReturnCoin;
	
	//装备强化开发技能解放参数(9 - 12)
	public int[] Skill_Tier0;
	public int[] Skill_Tier1;
	public int[] Skill_Tier2;
	public int[] Skill_Tier3;
}
#endregion
