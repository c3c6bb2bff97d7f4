//物品右侧按钮类型
public enum ITEM_BTN_TYPE
{
    /// <summary>
    /// NONE at -1 sits outside the 0 to 4 range that the real buttons use.
    /// </summary>
    NONE = -1,//无
    SELL = 0x00,//卖
    DROP = 0x01,//扔
    USE = 0x02,//用
    COMBINE = 0x03,//合成
    SET = 0x04,//装备
}
