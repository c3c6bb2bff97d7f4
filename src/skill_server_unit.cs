/// <summary>
/// These are plain sequential values from 0 to 0x0E, not bit flags, so they cannot be ORed
/// together. SKILL_TYPE_NORMAL is 0.
/// </summary>
public enum SkillType
{
    SKILL_TYPE_NORMAL = 0x00000000,   // 小技能
    SKILL_TYPE_AUTO = 0x00000001,     // 回合技能
    SKILL_TYPE_SUPER = 0x00000002,    // 大技能
    SKILL_TYPE_PASSIVE = 0x00000003,  // 被动技能
    SKILL_TYPE_SCENE = 0x00000004,   // 战场技能
    SKILL_TYPE_FIGHTBACK = 0x00000005,  // 反击技能
    SKILL_TYPE_FOLLOWUP = 0x00000006,  // 连击技能
    SKILL_TYPE_BURST = 0x00000007,  // BURST技能
    SKILL_TYPE_AURA = 0x00000008,  // 光环技能
    SKILL_TYPE_TRIGGER = 0x00000009,  // 触发技能
    SKILL_TYPE_CHANGEMODEL = 0x0000000A,  // 变身类技能
    SKILL_TYPE_PET = 0x0000000B,  // 宠物技能
    SKILL_TYPE_PETEX = 0x0000000C,  // 宠物主动技能
    SKILL_TYPE_GUILD = 0x0000000D,//公会技能
    All = 0x0000000E,
}
// 特殊的UAI_ID
public enum SpecialSkillID
{
    /// <summary>
    /// These are fixed skill ids from the skill tables; the numbers matter, not the order.
    /// </summary>
    Die = 10000,
    /// <summary>
    /// It targets the caster so the skill still takes effect when no corpse is left.
    /// </summary>
    Die2 = 9996,//死亡技能2制作无尸体技能，让技能作用到自己，为技能可生效
    DieCannon = 9991,
    BossDie = 9998,
    Birth = 9999,
    BirthHelp=9995,
    Revive = 9994,
    BirthCannon = 9993,
    PetRecall = 9992,
    //新加
    ArthasForward=70001,
    ArthasBack=70002,
    ArthasForwardEx=70008,
    TyraelForward=70003,
    TyraelBack=70004,
    TyraelForwardEx=70009,
    ArthasForwardSimple=70005,
    TyraelForwardSimple=70006,
    /// <summary>
    /// The member name carries one number and the value is a different skill id, so use the value,
    /// not the name suffix.
    /// </summary>
    BornSuper_10001 = 20060, //小陆
    BornSuper_10003 = 20076,//小路
}
public enum SkillEffect
{
    /// <summary>
    /// The fight-back forms are the base result plus 10, for example NormalDamage 1 and
    /// NormalDamageFightBack 11. There are no fight-back heal values.
    /// </summary>
    Miss = 0,
    NormalDamage = 1,
    CriticalDamage = 2,
    NormalAddBlood = 3,
    CriticalAddBlood = 4,
    MissFightBack = 10,
    NormalDamageFightBack = 11,
    CriticalDamageFightBack = 12
}
public enum TargetType
{
    /// <summary>
    /// None is -1. From 0 to 13 are enemy-side selectors and from 14 to 24 their own-side
    /// counterparts, for example MinHP 9 and SelfMinHP 21.
    /// </summary>
    None = -1,
    Frontal = 0,//正面
    FrontalAndBackRow = 1,//前后

    RandomOne = 2,//随机
    FrontalRow = 3,//前排
    BackRow = 4,//后排
    RandomRow = 5,//随机
    OppAll = 6,//全体
    FrontalCell = 7,//位置
    FrontalCellRandom = 8,//位置随机
    MinHP = 9,//当前血量最少
    MaxHP = 10,//当前血量最大
    MinPCTHP = 11,//当前血量最低百分比
    MaxPCTHP = 12,//当前血量最高百分比
    BeatBack = 13,//仇人

    Self = 14,//自己
    RandomSelf = 15,//随机自己
    SelfFrontalRow = 16,//自己：前排
    SelfBackRow = 17,//自己：后排
    OurAll = 18,//自己全体
    SelfCell = 19,//自己位置
    SelfCellRandom = 20,//自己随机位置
    SelfMinHP = 21,//自己当前血量最少
    SelfMaxHP = 22,//
    SelfMinPCTHP = 23,//自己当前血量最低百分比
    SelfMaxPCTHP = 24,//
    Assign = 25,//指定
    BeUpon = 26,//印记,被标记者

    MultiHit = 27,//多段攻击的目标选择
    RandomFrontal = 28,//前排随机
    RandomBack = 29,//后排随机
    SelfRandomFrontal = 30,//友方前排随机
    SelfRandomBack = 31,//友方后排随机

    FrontalCall = 32,//前排召从
    BackCall = 33,//后排召唤

    /// <summary>
    /// Per its comment, normal attacks are currently set to this type.
    /// </summary>
    Attack = 34,//普通攻击的魔物的目标定义  -- 普通攻击目前填此类型

    OwnFighters = 35,//同职业战士
    OwnClerics = 36,//同职业牧师
    OwnArchers = 37,//同职业弓箭手
    OwnMages = 38,//同职业法师
    OwnMales = 39,//同职业男性
    OwnFemales = 40,//同职业女性
    OwnTitleA = 41,//同称号A
    OwnTitleB = 42,//同称号B
    OwnTitleC = 43,//同称号C
    OwnTitleD = 44,//同称号D
    OwnTitleE = 45,//同称号E
    //以下为常用技能施放类型
    SpecificRow = 46,    //指定排   S1 = 1，S2 = 2
    SpecificCol = 47,    //指定列   S1 = 1，S2 = 2
    AllFollowup = 48,    //连击锁定：响应计算范围限制内的施法者 与 被施法者 产生的连击行为
    SpecificNeibor = 49,    //指定相邻目标     S1 = 1，S2 = 2
    InterruptTarget = 50,//影响所有中断了我的技能的智能体
    BossTarget = 51,    //锁定击杀该技能的智能体

    SelfAllEx = 52,    //己方除自己外所有的
    SelfFront = 53,    //自己随机前方
    SelfAshe = 54,    //自己前方
    FrontSelf = 55,    //自己随机前方(有数量限制)
    BackSelf = 56,    //自己随机后方(有数量限制)

    SelfMinHPs = 57,//盟友最低血量#
    SelfTag = 58,//盟友标签#
    TargetTag = 59,//目标单位的标签#
    SelfJobs = 60,//盟友职业#
}
/// <summary>
/// Each state is a separate bit, so a unit can hold several at once. Combine them with OR and test
/// with AND.
/// </summary>
public enum UnitSpecialStates
{
    UNIT_STATE_NORMAL = 0x00000000,   // 正常状态
    UNIT_STATE_STUN = 0x00000001,   // 眩晕状态
    UNIT_STATE_BLOOD = 0x00000002,   // 吸血状态
    UNIT_STATE_BLIND = 0x00000004,   // 致盲状态
    UNIT_STATE_CHAOS = 0x00000008,   // 混乱状态
    UNIT_STATE_FIRE = 0x00000010,   // 燃烧状态
    UNIT_STATE_SLEEP = 0x00000020,   // 睡眠状态
    UNIT_STATE_FROZEN = 0x00000040,   // 冰冻状态
    UNIT_STATE_SILENCE = 0x00000080,   // 沉默状态
    UNIT_STATE_POISON = 0x00000100,   // 中毒状态
    UNIT_STATE_BURST = 0x00000200,   // 爆炸状态
    UNIT_STATE_TAUNT = 0x00000400,   // 嘲讽状态
    UNIT_STATE_NODAMAGE = 0x00000800,   // 无敌状态

    /// <summary>
    /// Bit 0x1000 is unused; this flag skips to 0x2000.
    /// </summary>
    UNIT_STATE_ABNORMALCRITAL = 0x00002000,   // 异常暴击
}
/// <summary>
/// These are bit flags, so several results can be set at once.
/// </summary>
public enum SkillHitType
{
    HIT_NORMAL = 0x00000001,
    HIT_MISS = 0x00000002,
    HIT_CIRTICAL = 0x00000004,
    HIT_BLOCK = 0x00000008,
    HIT_SHIELD = 0x00000010,
    HIT_NODAMAGE = 0x00000020,

    // 避免阵容胜利率计算时出现死斗 无视免控效果
    HIT_BUFFRESIST = 0x00000080,
    /// <summary>
    /// This is an alias with the same bit as HIT_BUFFRESIST (0x80), so the two cannot be told
    /// apart. Bit 0x40 is unused.
    /// </summary>
    HIT_BUFFRESIST_STUN = HIT_BUFFRESIST,
    HIT_BUFFRESIST_BLOOD = 0x00000100,
    HIT_BUFFRESIST_BLIND = 0x00000200,
    HIT_BUFFRESIST_CHAOS = 0x00000400,
    HIT_BUFFRESIST_FIRE = 0x00000800,
    HIT_BUFFRESIST_SLEEP = 0x00001000,
    HIT_BUFFRESIST_FROZEN = 0x00002000,
    HIT_BUFFRESIST_SILENCE = 0x00004000,
    HIT_BUFFRESIST_POISON = 0x00008000,
    HIT_BUFFRESIST_BURST = 0x00010000,
    HIT_BUFFRESIST_TAUNT = 0x00020000,
    /// <summary>
    /// This flag sits above the resist bits, which end at 0x20000.
    /// </summary>
    HIT_TAG = 0x00040000, // 标签被技能克制了
}
