/// <summary>
/// 伙伴战斗状态
/// </summary>
public enum HeroBattleState
{
    /// <summary>
    /// Declaration order gives Normal 0, Died 1 and Disabled 2, so any stored number depends on
    /// this order.
    /// </summary>
    Normal,   //正常
    Died,     //死亡
    Disabled, //阵型中废掉的临时站位
}
