using UnityEngine;

// 排行榜类型
public enum RankListType
{
    /// <summary>
    /// Null is -1; real boards run from 0 to 5.
    /// </summary>
    Null = -1,
    Power = 0,// 玩家战力排行榜
    Arena = 1,// 每日竞技场奖励排行
    RobGold = 2,// 世界抢金币会长排行榜奖励
    EchoChrome = 3,//回声镜 防御
    WorldBoss = 4,// 世界BOSS排行
    Guild = 5,//工会排行
}
