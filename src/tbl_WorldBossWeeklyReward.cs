/*
 * Plain row of a TotalDamage value with RewardID and RewardNum arrays.
 */
using UnityEngine;
#region Table
public class tbl_WorldBossWeeklyReward
{
	//傷害上限(0)
	public int TotalDamage;
	
	//獎勵v標(1 - 5)
	public int[] RewardID;
	
	//獎勵S秤(6 - 10)
	public int[] RewardNum;
}
#endregion
