// <summary>
// 区分大决战关卡宝箱显示模型
// </summary>
public enum ModelType
{
    /// <summary>
    /// Explicit values 0 and 1 separate the small chest model from the big one.
    /// </summary>
    SmallModel = 0,
    BigModel = 1,
}
