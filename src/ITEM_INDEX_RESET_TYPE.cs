/// <summary>
/// 物品格子是否重排
/// </summary>
public enum ITEM_INDEX_RESET_TYPE
{
    /// <summary>
    /// 不重排
    /// </summary>
    NO_RESET = 0,
    /// <summary>
    /// 重排
    /// </summary>
    RESET = 1,
}
