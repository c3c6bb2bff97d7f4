/// <summary>
/// The values are dense from 0, and OBJECT_MOD_END (27) equals the number of modifiers. That suits
/// it as an array length or loop bound, so new modifiers belong before END and END must be
/// renumbered.
/// </summary>
public enum ObjectMods
{
    OBJECT_MOD_ATK = 0,// 攻击
    OBJECT_MOD_DEF = 1,// 防御
    OBJECT_MOD_HP = 2,// 生命
    OBJECT_MOD_SPD = 3,// 速度
    OBJECT_MOD_HIT = 4,// 命中
    OBJECT_MOD_CRIT = 5,// 暴击
    OBJECT_MOD_ANTICRIT = 6,// 免暴击
    OBJECT_MOD_CRITPOW = 7,// 暴击伤害
    OBJECT_MOD_BLOCK = 8,// 格挡
    OBJECT_MOD_ANTIBLOCK = 9,// 免格挡
    OBJECT_MOD_BLOCKPOW = 10,// 格挡伤害
    OBJECT_MOD_DAMAGEUPPCT = 11,// 伤害提升
    OBJECT_MOD_DAMAGEDOWNPCT = 12,// 伤害降低
    OBJECT_MOD_FOLLOWDAMAGEUPPCT = 13,// 连击伤害提升
    OBJECT_MOD_DAMAGEUP = 14,// 伤害加成
    OBJECT_MOD_DAMAGEDOWN = 15,// 伤害减免
    OBJECT_MOD_ALLSTATE = 16,// 全状态增减
    OBJECT_MOD_DAMAGESTATE = 17,// 伤害状态增减
    OBJECT_MOD_CONTROLSTATE = 18,// 控制状态增减
    OBJECT_MOD_DEBUFFSTATE = 19,// DEBUFF状态增减
    OBJECT_MOD_HEALPCT = 20,// 治疗加成
    OBJECT_MOD_HEAL = 21,// 受疗加成
    OBJECT_MOD_INITSP = 22,// 初始怒气
    OBJECT_MOD_EXTRASP = 23,// 每次怒气
    OBJECT_MOD_GETBLOOD = 24,// 吸血
    OBJECT_MOD_NODEF = 25,// 穿透(固定值)
    OBJECT_MOD_NODEFPCT = 26,// 穿透(百分比)
    OBJECT_MOD_END = 27,
}

/// <summary>
/// Each value is a single bit, from 0x01 up to 0x10, so types can be ORed into a mask and tested
/// with AND.
/// </summary>
public enum ObjectTypeID
{
    TYPE_OBJECT = 0x00000001,
    TYPE_HERO = 0x00000002,
    TYPE_CREATURE = 0x00000004,
    TYPE_NPC = 0x00000008,
    TYPE_CANNON = 0x00000010,
}
/// <summary>
/// These differ from ObjectMods: CURHP, SP, MAXHP, SHIELD and MAXSP have no modifier, so the same
/// stat has a different index. For example, ATK is field 4 but mod 0.
/// </summary>
public enum ObjectFields
{
    OBJECT_FIELD_TYPE = 0,  // 对象类型
    OBJECT_FIELD_CURHP = 1,  // 当前生命
    OBJECT_FIELD_SP = 2,     // 当前魔法
    OBJECT_FIELD_MAXHP = 3,  // 最大生命
    OBJECT_FIELD_ATK = 4,   // 攻击
    OBJECT_FIELD_DEF = 5,   // 防御
    OBJECT_FIELD_SPD = 6,   // 速度
    OBJECT_FIELD_CRIT = 7,  // 暴击
    OBJECT_FIELD_ANTICRIT = 8,   // 免暴击
    OBJECT_FIELD_CRITSTR = 9,   // 暴击伤害
    OBJECT_FIELD_BLOCK = 10,  // 格挡
    OBJECT_FIELD_ANTIBLOCK = 11,   // 免格挡
    OBJECT_FIELD_BLOCKSTR = 12,   // 格挡伤害
    OBJECT_FIELD_DAMAGEUPPCT = 13,   // 增伤
    OBJECT_FIELD_DAMAGEDOWNPCT = 14,   // 免伤
    OBJECT_FIELD_FOLLOWDAMAGEUPPCT = 15,   // 连击增伤
    OBJECT_FIELD_DAMAGEUP = 16,   // 伤害加成
    OBJECT_FIELD_DAMAGEDOWN = 17,   // 伤害减免
    OBJECT_FIELD_ALLSTATE = 18,   // 全状态增减
    OBJECT_FIELD_DAMAGESTATE = 19,   // 伤害状态增减
    OBJECT_FIELD_CONTROLSTATE = 20,   // 控制状态增减
    OBJECT_FIELD_DEBUFFSTATE = 21,   // DEBUFF状态增减
    OBJECT_FIELD_HEALPCT = 22,   // 治疗加成
    OBJECT_FIELD_HEAL = 23,   // 受疗加成
    OBJECT_FIELD_INITSP = 24,   // 初始怒气
    OBJECT_FIELD_EXTRASP = 25,   // 怒气加成
    OBJECT_FIELD_GETBLOOD = 26,   // 吸血
    OBJECT_FIELD_SHIELD = 27,   // 专用于保护盾
    OBJECT_FIELD_MAXSP = 28,   // 上限速度
    OBJECT_FIELD_NODEF = 29,   // 穿透
    /// <summary>
    /// END (30) is the field count, so it can size a field array; new fields go before it.
    /// </summary>
    OBJECT_FIELD_END = 30,
    PERCENT_BASE = 10000,   // 万分比基数
}
