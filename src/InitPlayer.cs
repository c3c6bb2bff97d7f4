/*
 * Field-only data classes. PELVATIA_InitPlayer gathers a player's whole starting state into one
 * object: base info, missions, units, lineups, stage records, counters and guild data. The
 * NTM_Event family shares eight common fields through inheritance, and each subclass declares its
 * own Param type. No member holds logic, so any consistency rule lives with whoever fills or reads
 * these objects. ExChangeEvents is the only collection created up front; every other reference
 * field starts null.
 */
using System.Collections.Generic;

public class PELVATIA_InitPlayer
{
    public int rt;
    public string err;      //错误返回字符
    /// <summary>
    /// Created empty here, so it is non-null even when nothing assigns it. Every other array and
    /// dictionary in this class needs a null check.
    /// </summary>
    public List<NTM_Exchange> ExChangeEvents = new List<NTM_Exchange>();
    public int uid;
    public int zid;
    public int pid;
    public int ConsumeMoney;
    public NTM_BaseInfo baseInfo;
    public NTM_Mission[] CurrMissions;
    public int[] MissionsToAccept;
    //第一个数组为收藏的玩家，第二个数据组为最近登录的玩家
    public NTM_OtherPlayer[][] Lastloginplayers;
    //物品
    public Dictionary<string, int> MultiItems;
    public NTM_Hero[] Heros;
    public NTM_Hero[] Cannons;
    public NTM_Equipment[] Equips;
    public NTM_Pet[] Pets;
    public NTM_Badge[] PropertyBadges;
    //出征阵容
    public int[] AtkLineup;
    /// <summary>
    /// Jagged, unlike the flat AtkLineup: an outer array of int arrays, each of which can be null
    /// on its own.
    /// </summary>
    public int[][] DefLineup;
    public int[] Lineup;
    public int[] PetLineup;
    public int[] DefAura;//防守光环
    //队长
    public int AtkLeader;
    /// <summary>
    /// An array, whereas AtkLeader is a single int.
    /// </summary>
    public int[] DefLeader;
    //PVP上阵和队长
    public int[] PvPLineup;
    public int PvPLeader;
    //充值
    public int RechargeMoney;
    /// <summary>
    /// Values are long here, while MultiItems and most other count maps in this class hold int.
    /// </summary>
    public Dictionary<string, long> RechargeLimit;
    //世界力量上阵
    public int[] BossLineup;
    public int BossLeader;
    public int Icon;
    public int Leader;
    //关卡信息
    public Dictionary<string, int>[] AllStages;
    public Dictionary<string, int> StagesCount;
    /// <summary>
    /// Long values, beside the int-valued StagesCount.
    /// </summary>
    public Dictionary<string, long> StageCD;
    //物品购买次数
    public Dictionary<string, int> BuyLimitCount;
    //组合技
    public long CombineSkill;
    //保留字段
    public long SystemTime;
    /// <summary>
    /// An int, while the neighbouring SystemTime and HangUpTime are long.
    /// </summary>
    public int TimeOffset;
    public long HangUpTime;
    public int StageStar;
    public int ActiveStar;
    public long FlagValue;
    //技能组
    public Dictionary<string, NTM_ComboSkill> SkillBadges;
    //VIP次数
    public Dictionary<string, int> VipCounts;
    public int NextBodgeNPC;
    public int FreeBodgeCount;
    public int LastStage;
    public int NewMailCount;
    //好友ID列表
    public int[] FriendIDs;
    public long GoblinShopTime;
    //活跃度
    public int[] ActiveInfo;
    public int ActiveIndex;
    //竞技场
    public int ArenaReward;
    public int ArenaPoint;
    public int WarReportCount;
    //技能点和体力
    public long[] NextFreeTime;
    //间谍
    public int SpyTimes;
    public int AttackedTimes;
    public int DeltaExploit;
    public int Exploit;
    //签到
    public int SignFlag;
    public int SignTimes;
    public int DoubleFlag;
    public int SignTimesEx;
    public int SignRechargeTimes;
    public NTM_SigninAward[] Award;
    /// <summary>
    /// Same element type as Award; the two arrays are filled and read separately.
    /// </summary>
    public NTM_SigninAward[] AwardEx;
    //Pet Skill
    public Dictionary<string, long> PetSkillTimer;
    /// <summary>
    /// String-keyed int map, next to the long-valued PetSkillTimer.
    /// </summary>
    public Dictionary<string, int> PetPoolInfo;
    public int PetQueueSize;
    public long FlagValueEx;
    //冲级送豪礼
    public PELVATIA_Notice[] LoginNotice;
    //委托
    public PELVATIA_Consignation[] CurrEntrusts;
    /// <summary>
    /// Each key maps to an int array, unlike FlagMap below, which maps each key to a single int.
    /// </summary>
    public Dictionary<string, int[]> FlagSetMap;
    public NTM_DriftBottle[] Bottles;
    public Dictionary<string, int> TagBuffs;
    public int ShopGrid;
    public long CreateTime;
    public Dictionary<string, int> FlagMap;
    //Tower
    public int MaxTowerLayer;
    public int MaxTowerStar;
    public int CurTowerLayer;
    //跑马灯
    public NTM_Marquee[] Marquees;
    //累计签到
    public int TotalSignTimes;

    //guild
    public int gid;
    public string GuildName;
    public string GuildIcon;
    public int GuildPos;
    public int GuildApplyNum;
    public int GuildLev;
    public int Honor;
    public int TotalHonor;
}

/// <summary>
/// Holds only an EventID, the same field NTM_Event declares, without deriving from it.
/// </summary>
public class A
{
    public int EventID;
}

/// <summary>
/// Base for NTM_EventA to NTM_EventE. Each subclass declares its own Param with a different type,
/// and NTM_EventA also adds AddedTimes and EventEParam.
/// </summary>
public class NTM_Event
{
    public int EventIndex;
    public int EventID;
    public long StartTime;
    public long EndTime;
    public int Priority;
    public string Name;
    public string Icon;
    public string Desc;
}

public class NTM_EventA : NTM_Event
{
    public NTM_EventParam[] Param;
    public int AddedTimes;
    public NTM_EventParamE[] EventEParam;
}

public class NTM_EventB : NTM_Event
{
    public StageBonus[] Param;
}

public class NTM_EventC : NTM_Event
{
    public NTM_EventParamA[] Param;
}

/// <summary>
/// Param here is a single int rather than an array.
/// </summary>
public class NTM_EventD : NTM_Event
{
    public int Param;
}

public class NTM_EventE : NTM_Event
{
    public NTM_EventParamE[] Param;
}

/// <summary>
/// ExchangeConsume is jagged, an outer array of int arrays. NTM_EventParamE embeds one of these
/// records as its Param.
/// </summary>
public class NTM_ExChangeEvent
{
    public int Condition;
    public int ConditionParam;
    public int ExchangeLimit;
    public int[][] ExchangeConsume;
    public int Key;
}

/// <summary>
/// Same three fields as NTM_Exchange, which is the element type ExChangeEvents actually uses.
/// </summary>
public class NTM_ExChangeParam
{
    public int Key;
    public int Param;
    public int ExchangeCount;
}

public class NTM_EventParam
{
    public int Param;
    public string Desc;
    public PELVATIA_MailItem[] Reward;
}
public class NTM_EventParamE
{
    public string Desc;
    public PELVATIA_MailItem[] Reward;
    public NTM_ExChangeEvent Param;
}

public class NTM_EventParamA
{
    public int[] Param;
    public string Desc;
    public PELVATIA_MailItem[] Reward;
}
/// <summary>
/// Element type of NTM_EventB.Param.
/// </summary>
public class StageBonus
{
    public int WorldID;
    public int[] Bonus;
}
/// <summary>
/// Repeats the NTM_Event fields one by one instead of deriving from it, so code typed to NTM_Event
/// cannot take it. Its Param holds ShoppingGuide entries.
/// </summary>
public class NTM_ShoppingGuide
{
    public int EventIndex;
    public int EventID;
    public long StartTime;
    public long EndTime;
    public int Priority;
    public ShoppingGuide[] Param;
    public string Name;
    public string Icon;
    public string Desc;
}
public class ShoppingGuide
{
    /// <summary>
    /// A string array, where the event param types above use ints.
    /// </summary>
    public string[] Param;
    public string Desc;
    public PELVATIA_MailItem[] Reward;
}
