/*
 * Plain row pairing one Score value with RewardID and RewardNum arrays.
 */
using UnityEngine;
#region Table
public class tbl_ArenaScoreReward
{
    public int Score;

    public int[] RewardID;

    public int[] RewardNum;
}
#endregion
