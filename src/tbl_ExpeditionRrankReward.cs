/*
 * Same layout as tbl_ArenaRankReward without ShareToKakao, with the rank held in Rank instead of
 * PlayerRank; it carries no logic or defaults.
 */
using UnityEngine;
#region Table
public class tbl_ExpeditionRrankReward
{
    //挑战竞技场排名奖励道具ID(1) :	
    public int[] Reward1;

    //挑战竞技场排名奖励道具ID(2) :	
    public int[] Reward2;

    //挑战竞技场排名奖励道具ID(3) :	
    public int[] Reward3;

    //挑战竞技场排名奖励道具ID(4) :	
    public int[] Reward4;

    //挑战竞技场名次(5):	
    public int Rank;

    //告知揭示用(6):	
    public int[] TotalrevenueNum;

    //告知揭示用(7):	
    public int[] TotalrevenueID;

    //告知掲示用(8):	
    public int Templatecolour;
}
#endregion
