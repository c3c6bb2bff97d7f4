//VIP类型
public enum VipConfigType
{
    /// <summary>
    /// Values are explicit and have gaps, so match each number exactly and never renumber.
    /// </summary>
    BuyPvePowerTime = 1,//购买PVE体力次数
    BuySkillPoint = 2,//购买技能点次数
    BuyPVPPower = 3,//PVP体力购买次数
    AlchemyTimes = 8,//炼金炉次数
    BuyRobTargetRefresh = 9,//抢夺目标刷新次数
    BuyTowerResetTime = 10, //插兔魔塔重置次数 (free ids: no other count or consumer_info row uses them)
    BuyTower = 11, //插兔魔塔购买次数
    ActiveDungeonRefresh = 16,//获取小怪秘宝领取次数（全服）
    BuyEliteDungeon = 17,//购买精英副本刷新次数
    BuyAbyssDungeon=18,//深渊探险副本购买次数
    ClearLimitStageCD = 19,//重置关卡CD
    PetSkillQueueLimit =  20,//浓缩灵药 饰品队列数量
    EntrustRefreshTime = 21, //委托刷新时间
    BuyWorldBossTime = 22, //世界Boss购买次数
    /// <summary>
    /// Related only by name to ActiveDungeonRefresh (16); the two are separate ids.
    /// </summary>
    ActiveDungeonRefresh2 = 24, //刷新秘宝!（1.冒险岛）
    BuyHeroicStone = 26, //购买远征玲纳的重任关卡玲纳的祝福道具刷新次数
    TreatHero = 28, //医治伙伴
    OpennDrift = 30, //开启漂流瓶
    RefreshNum = 100, //浓缩灵药 免费刷新
    WorldChat = 101,//世界聊天
    Worship_Count = 102,//守护精灵祭祀
    EntrustRefresh = 103, //委托次数
    ResetRobStateTime = 104,  //重置抢夺状态
    PetProtectNum = 105,  //浓缩灵药 防守
    Money = 106, //刷新个人信息
    EntrustNum = 107, //委托完成奖励
    WorldBossTime = 108, //世界Boss购买文明值
    NewPick = 109, //新抽卡
    SPMax = 110, // 体力上限
    SPRecoverTime = 111, // 体力恢复时间
    DonateCount = 112,//公会捐献次数
    BuyTowerTimes = 113,//插兔魔塔购买挑战通关次数
    SoulBoxOpen = 114,
    /// <summary>
    /// None is 115, above every real entry, not 0.
    /// </summary>
    None = 115,
}
