/// <summary>
/// Simple, Hard and Soft follow None = 0, so they are 1, 2 and 3.
/// </summary>
public enum ShadowTypeEnum
{
    None = 0,
    Simple,//简单
    Hard,//方形
    Soft,//强化
}
