/// <summary>
/// The numbers are explicit and have gaps (3, 8 to 10, 15, 16 and 20 are unused), so match each
/// value exactly rather than treating the list as sequential. Never renumber an existing entry.
/// </summary>
public enum MAIL_TYPE_INDEX
{
    Mail_Type_Plunder = 1,         //榨取掠夺
    Mail_Type_System = 2,          //系统邮件
    Mail_Type_Exploit = 4,         //捡取奖励
    Mail_Type_BossInRank = 5,   //世界BOSS排行奖励
    Mail_Type_BossOutRank = 6,   //世界BOSS积分奖励
    Mail_Type_BossWeeklyDamage = 7, //世界Boss每周伤害奖励
    Mail_Type_GuildRewardItem = 11,     //公会队长通知物品
    Mail_Type_GuildDamageReward = 12,  //公会队长BOSS造成伤害奖励
    Mail_Type_GuildAdditional = 13,    //公会日常任务额外奖励
    Mail_Type_GuildRewardItemByHand = 14,   //公会队长出的物品发放奖励
    Mail_Type_GuildPersonUp = 17,    //成员任职通知
    Mail_Type_GuildPersonDown = 18, //成员离职通知
    Mail_Type_ArenaReward = 19,    //竞技场奖励
    Mail_Type_GuildRankReward = 21,    //公会排行奖励
}
