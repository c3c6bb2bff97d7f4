/// <summary>
/// Shop records. A grid reply returns one new NTM_ShopItem plus an item change, and
/// NTM_ShopItemFlag pairs a RewardIndex with a BuyFlag.
/// </summary>
public class PELVATIA_ShopGridInfo
{
    public int rt;
    public string err;
    public NTM_ShopItem NewItem;
    public NTM_ItemChange ItemChange;
}

public class NTM_ShopItem
{
    public int Cointype;
    public string Description;
    public string ItemName;
    //物品ID
    public int RewardID;
    //数量
    public int RewardNum;
    //显示签上 2位小数点
    public int Price;
    //唯一索引标识
    private int RewardIndex;
}

public class NTM_ShopItemFlag
{
    public int RewardIndex;
    public int BuyFlag;
}
