/*
 * Plain data row with four reward id arrays, a PlayerRank value, two display arrays, a colour and
 * ShareToKakao; it has no methods and no defaults.
 */
using UnityEngine;
#region Table
public class tbl_ArenaRankReward
{
    //竞技场排名奖励道具ID(1) :	
    public int[] Reward1;

    //竞技场排名奖励道具ID(2) :	
    public int[] Reward2;

    //竞技场排名奖励道具ID(3) :	
    public int[] Reward3;

    //竞技场排名奖励道具ID(4) :	
    public int[] Reward4;

    //竞技場が高い(5):	
    public int PlayerRank;

    //告知掲示用(6):	
    public int[] TotalrevenueNum;

    //告知掲示用(7):	
    public int[] TotalrevenueID;

    //告知显示用(8):	
    public int Templatecolour;

    public int ShareToKakao;
}
#endregion
