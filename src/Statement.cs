/// <summary>
/// Field-only reply classes for VIP packs, the tower, star counts, chest draws, skill points, shops
/// and the world boss. Each PELVATIA_ class starts with rt and err, and several add an
/// NTM_ItemChange. Chest draws return lotteryresult as a jagged int array next to long NextFreeTime
/// values. The boss info reply nests an NTM_WorldBossInfo and an NTM_BossRankList array, and
/// PELVATIA_BossRankList returns that same array type.
/// </summary>
public class PELVATIA_BuyVipPackage
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_TowerRecet
{
    public int rt;
    public string err;
}

public class PELVATIA_TowerSweepLoot
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    public NTM_LootInfo[] Loots;
    public NTM_Mission[] missions;
}

public class PELVATIA_ActiveStar
{
    public int rt;
    public string err;
    //累计星数
    public int ActiveStar;
    //剩余星数
    public int StageStar;
}

public class PELVATIA_PubsChest
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    public int[][] lotteryresult;
    /// <summary>
    /// An array of long values; PELVATIA_PubsInfo returns the same field with the same type.
    /// </summary>
    public long[] NextFreeTime;
    public int FreeTimes;
    public long FlagValueEx;
    //每次抽一次日程增加1
    public int ProgressBar;
    //进度条上限
    public int ProgressBarMax;
    //可获得武魂抽取次数
    public int countremian;
}

public class PELVATIA_PubsInfo
{
    public int rt;
    public string err;
    public long[] NextFreeTime;
    public int FreeTimes;
    /// <summary>
    /// Jagged: an outer array of int arrays, each of which may be null.
    /// </summary>
    public int[][] SoulBox;
    //每次抽一次日程增加1
    public int ProgressBar;
    //进度条上限
    public int ProgressBarMax;
    //可获得武魂抽取次数
    public int countremian;
}

public class PELVATIA_SkillUp
{
    public int rt;
    public string err;
    public int SkillPoint; //new points
    /// <summary>
    /// Same name and type as NTM_PowerInfo.LastSkillPointUpdate, whose comment gives it as
    /// milliseconds since 1970.
    /// </summary>
    public long LastSkillPointUpdate;
}

public class PELVATIA_BuySkillPoint
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    public int SkillPoint;
}

public class PELVATIA_ShopInfo
{
    public int rt;
    public string err;
    public NTM_ShopItem [] ShopItems;
    //下次自动刷新时间
    public long NextRefreshTime;
    //商品购买状态表
    public NTM_ShopItemFlag[] ShopItemsState;
    /// <summary>
    /// ShopItemsState is a separate array of NTM_ShopItemFlag entries, each holding a RewardIndex
    /// and a BuyFlag.
    /// </summary>
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_WorldBossInfo
{
    public int rt;
    public string err;
    public NTM_WorldBossInfo BossInfo;
    //当前生效的灰烬数据
    public int[] CurBuff;
    //最近一次战斗的伤害
    public int RecentDamage;
    //战斗总伤害
    public int Damage;
    //累加当总伤害
    public int TotalDamage;
    public long CD;
    public int Rank;
    //周伤害
    public int WeeklyDamage;
    /// <summary>
    /// Same element type as PELVATIA_BossRankList.RankList.
    /// </summary>
    public NTM_BossRankList[] RankList;
}

public class PELVATIA_BossRankList
{
    public int rt;
    public string err;
    public NTM_BossRankList[] RankList;
}

public class NTM_BossRankList
{
    public int id;
    public int Damage;
    public int Leader;
    public int Rare;
    public int Lv;
    public int VipLv;
    public string Name;
}

/// <summary>
/// OpenTime and Buffs are arrays, while OpenWeek and FreeBuff are single ints.
/// </summary>
public class NTM_WorldBossInfo
{
    public int BossID;
    public int OpenWeek;
    public int[] OpenTime;
    public int []Buffs;
    public int FreeBuff;
    //0代表没被击败， 第二个参数表示未受益， 第三个表示已领取
    public int Tag;
    public int StageID;
}
