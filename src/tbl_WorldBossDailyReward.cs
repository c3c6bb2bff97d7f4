/*
 * Plain row of a Damage value, RewardID and RewardNum arrays and a Weekday.
 */
using UnityEngine;
#region Table
public class tbl_WorldBossDailyReward
{
	//傷害上限(0)
	public int Damage;
	
	//獎勵v標(1 - 5)
	public int[] RewardID;
	
	//獎勵S秤(6 - 10)
	public int[] RewardNum;
	
	//獎勵生效k期(11)
	public int Weekday;
}
#endregion
