/// <summary>
/// 伙伴升级模块打开方式
/// </summary>
public enum HeroLevelUpOpenType
{
    /// <summary>
    /// Members take 0, 1 and 2 in declaration order, so reordering changes their stored values.
    /// </summary>
    Mission,
    MopUp,
    Normal,
}
