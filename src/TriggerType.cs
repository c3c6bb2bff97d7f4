/// <summary>
/// Skill trigger conditions, each a distinct single bit from 0x1 up to 0x80000, so several can be
/// combined into one mask with bitwise OR and tested with AND. The twenty values fill bits 0
/// through 19 with no gaps. No value is zero, so an empty mask matches none of them; for example,
/// ROUND | DEAD gives 0x9.
/// </summary>
public enum TriggerType
{
    TRIGGER_TYPE_ROUND = 0x00000001,    // 回合触发技能
    TRIGGER_TYPE_FIGHTBACK = 0x00000002,    // 反击触发技能
    TRIGGER_TYPE_FOLLOWUP = 0x00000004,    // 连击触发技能
    TRIGGER_TYPE_DEAD = 0x00000008,    // 死亡触发技能
    TRIGGER_TYPE_HURT = 0x00000010,    // 受伤触发技能
    TRIGGER_TYPE_KILL = 0x00000020,    // 击杀触发技能
    TRIGGER_TYPE_OBJDEAD = 0x00000040,    // 其他对象死亡触发技能
    TRIGGER_TYPE_ATTACK = 0x00000080,    // 普通攻击触发技能
    TRIGGER_TYPE_CRITICAL = 0x00000100,    // 暴击触发技能
    TRIGGER_TYPE_NEIGHBOR = 0x00000200,    // 相邻触发技能
    TRIGGER_TYPE_SKILLHURT = 0x00000400,    // 技能伤害触发技能
    TRIGGER_TYPE_NEIGHBOREX = 0x00000800,    // 全队相邻触发技能
    TRIGGER_TYPE_HIT = 0x00001000,    // 命中触发技能
    TRIGGER_TYPE_AFTERHURT = 0x00002000,    // 受到伤害以后触发的技能
    TRIGGER_TYPE_MELEESKILL = 0x00004000,    // 近战技能施放随机目标的时候，为了避免出现被无视的状态，添加该技能类型以作区分
    TRIGGER_TYPE_ABNORMALSTATE = 0x00008000,    // 状态变化后触发的技能
    TRIGGER_TYPE_FIGHTBACK_REMOTE = 0x00010000,    // 反击触发技能（前排反击远程）
    TRIGGER_TYPE_BLOCK = 0x00020000,    // 格挡触发技能
    TRIGGER_TYPE_MISS = 0x00040000,    // 闪避触发技能
    TRIGGER_TYPE_STATEADD = 0x00080000,    // 中状态触发技能

}
