/*
 * Plain row of PlayerRank, RewardID and RewardNum arrays, with no logic.
 */
using UnityEngine;
#region Table
public class tbl_WorldBossRankReward
{
	//玩家排名(0 - 14)
	public int[] PlayerRank;
	
	//獎勵物品v標(15 - 29)
	public int[] RewardID;
	
	//物品Sシlk(30 - 44)
	public int[] RewardNum;
}
#endregion
