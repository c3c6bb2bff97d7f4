//职业状态
public enum HeroClass
{
    /// <summary>
    /// 错误职业
    /// </summary>
    None = -1,
    /// <summary>
    /// 战士
    /// </summary>
    Fighter,
    /// <summary>
    /// 牧师
    /// </summary>
    Cleric,
    /// <summary>
    /// 弓箭手
    /// </summary>
    Archer,
    /// <summary>
    /// 炮台职业
    /// </summary>
    Cannon,
    /// <summary>
    /// 此条用于排除和职业相关聊天
    /// 新增职业（必须添加到此项之上//）
    /// </summary>
    Max,
}
