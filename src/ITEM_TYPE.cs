//物品类型
public enum ITEM_TYPE
{
    /// <summary>
    /// MAX equals the count of the five real types before it, 0 through 4.
    /// </summary>
    USE = 0x00,//使用
    FOOD = 0x01,//伙伴强化
    STONE = 0x02,//保留
    FORGE = 0x03,//材料
    GEM = 0x04,//保留
    MAX = 0x05,
    NORMAL = 0x06,//不属背包分类的物品（徽章等），在MAX之后
}
