/// <summary>
/// NPC身份类型
/// </summary>
public enum HeroIdentity
{
    /// <summary>
    /// 主角
    /// </summary>
    Major = 0,
    /// <summary>
    /// 加强主角
    /// </summary>
    PowerUp,
    /// <summary>
    /// NPC
    /// </summary>
    Normal,
    /// <summary>
    /// 怪物
    /// </summary>
    Monster,
    /// <summary>
    /// Boss
    /// </summary>
    Boss,
    /// <summary>
    /// 佣兵
    /// </summary>
    Helper,
    /// <summary>
    /// 哥布林
    /// </summary>
    Goblin,
    /// <summary>
    /// 宝箱
    /// </summary>
    Treasure,
    /// <summary>
    /// cannon此处为构造物炮台
    /// </summary>
    Cannon,
    /// <summary>
    /// 雇佣棋子
    /// </summary>
    Mercenary,
    /// <summary>
    /// 世界Boss
    /// </summary>
    WorldBoss,
    // 11 and 12 are the bug kinds of CreatureIdentity, so these take the next numbers.
    Doctor = 13,
    Giant,
    Trap,
}
