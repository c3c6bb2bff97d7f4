#region Battle

/// <summary>
/// 战斗类型
/// </summary>
public enum BattleType
{
    /// <summary>
    /// Members take implicit values in order, PVE 0 up to EXPEDITION 14, so inserting one shifts
    /// every later code. BATTLE_TYPE_PLUNDER is 3 while CAMPAIGN_TYPE_PLUNDER is 2, so the two
    /// enums do not line up by number.
    /// </summary>
    BATTLE_TYPE_PVE,
    BATTLE_TYPE_PVP,
    BATTLE_TYPE_GOBLIN,
    BATTLE_TYPE_PLUNDER,
    BATTLE_TYPE_PLUNDER_EX,
    BATTLE_TYPE_PLUNDER_REPLAY,
    BATTLE_TYPE_REALTIME,
    BATTLE_TYPE_SIMULATE,
    BATTLE_TYPE_PVE_REPLAY,
    BATTLE_TYPE_GOBLIN_REPLAY,
    BATTLE_TYPE_TOWER,
    BATTLE_TYPE_MERCENARY,
    BATTLE_TYPE_WORLDBOSS,
    BATTLE_TYPE_GUILD,
    BATTLE_TYPE_EXPEDITION,
}

/// <summary>
/// 战斗状态
/// </summary>
public enum BattleState
{
    /// <summary>
    /// UNDERWAY is 0, so a field of this type that is never assigned reads as underway.
    /// </summary>
    BATTLE_STATE_UNDERWAY, //战斗中
    BATTLE_STATE_START, //战斗开始
    BATTLE_STATE_WIN, //战斗胜利
    BATTLE_STATE_LOST, //战斗失败
    BATTLE_STATE_OVERTIME, //超时
}

/// <summary>
/// 战斗节点状态
/// </summary>
public enum BattleNodeState
{
    BATTLE_STATE_ASSEMBLE, //集合
    BATTLE_STATE_CAST, //正常施法
    BATTLE_STATE_CANCEL, //施法中断
    BATTLE_STATE_INTERRUPT, //施法打断
    BATTLE_STATE_DONE, //战斗结束
}

/// <summary>
/// Buff中断类型
/// 多种状态可以按位或
/// </summary>
public enum BuffInterruptType
{
    /// <summary>
    /// Each value is a single bit, so several interrupt causes combine with | and are tested with
    /// &amp;.
    /// </summary>
    INTERRUPT_TYPE_DEAD = 0x00000001, //死亡
    INTERRUPT_TYPE_HURT = 0x00000002, //受伤
    INTERRUPT_TYPE_BURST = 0x00000004, //回合准备
    INTERRUPT_TYPE_BURSTOVER = 0x00000008, //回合结束
    INTERRUPT_TYPE_SCENE = 0x00000010, //场景结束
    INTERRUPT_TYPE_SINGLE = 0x00000020, //特殊处理
    INTERRUPT_TYPE_STATEREMOVE = 0x00000040, //异常被删除
    INTERRUPT_TYPE_SHIELDBREAK = 0x00000080, //护盾被强制破除
}

/// <summary>
/// 动作状态
/// </summary>
public enum ActionState
{
    /// <summary>
    /// Each value is a bit mask. CAN_MOVE and CAN_ATTACK both evaluate to 0x61, so they are the
    /// same value and ToString may print either name. CAN_USESKILL adds 0x08 and 0x80 for 0xE9.
    /// </summary>
    CAN_MOVE = 0x00000001 | 0x00000020 | 0x00000040, // 可移动
    CAN_USESKILL = 0x00000001 | 0x00000008 | 0x00000020 | 0x00000040 | 0x00000080, // 可使用技能
    CAN_ATTACK = 0x00000001 | 0x00000020 | 0x00000040, // 可攻击
}

#endregion //Battle

#region Campaign

/// <summary>
/// 副本类型
/// </summary>
public enum CampaignType
{
    CAMPAIGN_TYPE_PVE,
    CAMPAIGN_TYPE_PVP,
    CAMPAIGN_TYPE_PLUNDER,
    CAMPAIGN_TYPE_PLUNDER_REPLAY,
    CAMPAIGN_TYPE_REALTIME,
    CAMPAIGN_TYPE_SIMULATE,
    CAMPAIGN_TYPE_PVE_REPLAY,
    CAMPAIGN_TYPE_TOWER,
    CAMPAIGN_TYPE_MERCENARY,
    CAMPAIGN_TYPE_WORLDBOSS,
    CAMPAIGN_TYPE_GUILD,
    CAMPAIGN_TYPE_EXPEDITION,
    CAMPAIGN_TYPE_UNKONWN,
}

/// <summary>
/// 战斗速度
/// </summary>
public enum BattleSpeed
{
    /// <summary>
    /// Double and Triple take 2 and 3 implicitly.
    /// </summary>
    Normal = 1,
    Double,
    Triple,
}

/// <summary>
/// 暂停类型
/// </summary>
public enum BattleCourseType
{
    Pause, // 可暂停
    NotPause, // 不可暂停
}

#endregion

/// <summary>
/// With Flags, ToString prints a combination by name, for example BloodBar | WorldBoss (132) prints
/// "BloodBar, WorldBoss". None (0) has no bits set.
/// </summary>
[System.Flags]
public enum BattleUIMode
{
    None = 0,
    GoldAndBtn = 1,
    GoblinRun = 2,
    BloodBar = 4,
    FightSChedule = 8,
    SkillDamage = 16,
    JJCFight = 32,
    RobReplay = 64,
    WorldBoss = 128,
    GuildBattle = 256,
} //战斗ui的显示类型
