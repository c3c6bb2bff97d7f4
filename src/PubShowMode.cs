/// <summary>
/// 伙伴界面中伙伴标签页显示模型
/// </summary>
public enum PubShowMode
{
    /// <summary>
    /// 伙伴界面
    /// </summary>
    PubsMain = 2,
    /// <summary>
    /// 购买界面
    /// </summary>
    BuyHero = 3,
}
