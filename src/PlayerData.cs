/*
 * Holds the player's whole client-side state in static fields of PlayerData: currencies, heroes,
 * equipment, lineups, quests, flags, events, rewards and many per-feature values, most of them
 * behind plain get/set properties. InitPlayer fills this state from the server's login result. It
 * turns hero indexes into hero ids for the battle lineups, sorts events by type, loads saved chat
 * history and reports the login to the channel and analytics helpers. ResetData and ClearData
 * empty the state, and InitData seeds a fixed local sample. Later replies are merged into the same
 * state through UpdateQuests, UpdateItemChange and UpdateExchanges. Some values are worked out on
 * each read instead of stored: PvE power grows with SystemTime, limits are refreshed from
 * HeroWrapper, and the pet lineup is resized to the current slot count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerData
{
    static public int DataCheck = 0;
    // Player flag indexes (GetFlagValue) of this class, after the ones GameFlags and FlagDefine name.
    public static class EN_Flag
    {
        public const int Buy_Pet = 46;
    }
    // Player flag indexes (GetFlagValue) of the morph rank-up, after EN_Flag and UserData.UserKey
    public enum PlayerFlagType
    {
        NHLunrareupgrate = 48,
    }
    // VIP count keys (GetVipCountByKey) by function: world chat counts under VipConfigType.WorldChat
    public static class VipFunction
    {
        public const int Word = (int)VipConfigType.WorldChat;
    }
    /// <summary>
    /// Backing record for most scalar properties below. ResetData replaces the whole instance
    /// instead of clearing its fields. Its nickname starts as the localized text GameData returns
    /// for the PlayerData/nickname key.
    /// </summary>
    private class PlayerInfo
    {
        public bool islogined;
        public int PID;
        public int UID;
        public string nickname = GameData.GetLocalText("PlayerData", "nickname");
        public string title = String.Empty;
        public string ip = String.Empty;
        public int Exp;
        public int VipLv;
        public int Coin;
        public int MaxCoin;
        public int MopUpTicket;
        public int Jade;
        public int MaxJade;
        public int Diamond;
        public int Fame;
        public int Icon;
        public int Deathhead;
        public int ActiveStar;
        public int StageStar;
        public int ConsumeMoney;
        public NTM_PowerInfo PowerInfo = new NTM_PowerInfo();
        public long StartServerTimeMs;
        public int StartServerTimeArea;
        public long StartGameTimeMs;
        public long m_LastPowerUpdate;
        public int m_BasePVEPower;
        public long HangUpTime;
        public int LastStage;
        public bool inGuide;
        public int NextBodgeNPC;
        public int FreeBodgeCount;
        public int RechargeMoney;
        public int PrivateMessage;      //私聊消息
        public int WorldMessage;        //世界频道消息
        public int GuildMessage;        //工会频道消息
        public int ShopGrid;	        //购买商店格子数     
        public long CreateTime;         //CreateTime角色创建时间
        public NTM_Event[] Events;        //app普通活动
        public NTM_EventA[] EventsA;      //app特殊活动类型A(充值活动)
        public NTM_EventB[] EventsB;      //app特殊活动类型B(转盘)
        public NTM_EventC[] EventsC;      //app特殊活动类型c(限时宝箱)
        public NTM_EventD[] EventsD;      //app特殊活动类型D(功能开启)
        public NTM_EventE[] EventsE;      //app特殊活动类型E(签到活动)
        public NTM_Marquee[] Marquees;      //跑马灯
        public int Honor;               //武魂场荣誉
        public int TotalHonor;           //武魂场总荣誉

        /// <summary>
        /// Bool flags by bit index. Keys 0 to 63 are rewritten by FlagValue, and SetFlagValue can
        /// add any other index. This is separate from the static int counter map m_FlagMap further
        /// down.
        /// </summary>
        public Dictionary<int, bool> m_FlagMap = new Dictionary<int, bool>();
        public Dictionary<int, bool> m_FlagMapEx = new Dictionary<int, bool>();
        public Dictionary<string, long> RechargeLimit = new Dictionary<string, long>();
        public Dictionary<int, int> TagBuffs = new Dictionary<int, int>();
        public Dictionary<int, NTM_MedalData> TagMedalData = new Dictionary<int, NTM_MedalData>();

        public List<NTM_Exchange> ExChangeEvents = new List<NTM_Exchange>(); //兑换活动

        /// <summary>
        /// Write-only: unpacks a 64-bit flag word into m_FlagMap. Bit i of the low 32 bits goes to
        /// key i and bit i of the high 32 bits goes to key i + 32, so all 64 keys are rewritten on
        /// every set. For example 5 sets keys 0 and 2 true and all others false, while 1L &lt;&lt;
        /// 33 sets only key 33. A negative long keeps its bit pattern through the ulong cast.
        /// </summary>
        public long FlagValue
        {
            set
            {
                ulong maxValue = (ulong)1 << 32;
                uint value1 = (uint)(((ulong)value) % maxValue);
                uint value2 = (uint)(((ulong)value) / maxValue);

                for (int i = 0; i < 32; i++)
                {
                    m_FlagMap[i] = ((((ulong)value1 & ((ulong)1 << i)) != 0) ? true : false);
                }
                for (int i = 0; i < 32; i++)
                {
                    m_FlagMap[i + 32] = ((((ulong)value2 & ((ulong)1 << i)) != 0) ? true : false);
                }
            }
        }

        /// <summary>
        /// Same 64-bit unpacking as FlagValue but into m_FlagMapEx, writing a debug log line for
        /// each of the 64 keys as it goes.
        /// </summary>
        public long FlagValueEx
        {
            set
            {
                ulong maxValue = (ulong)1 << 32;
                uint value1 = (uint)(((ulong)value) % maxValue);
                uint value2 = (uint)(((ulong)value) / maxValue);

                for (int i = 0; i < 32; i++)
                {
                    m_FlagMapEx[i] = ((((ulong)value1 & ((ulong)1 << i)) != 0) ? true : false);
                    Debug.Log("FlagMapEx" + i + ":" + m_FlagMapEx[i]);
                }
                for (int i = 0; i < 32; i++)
                {
                    m_FlagMapEx[i + 32] = ((((ulong)value2 & ((ulong)1 << i)) != 0) ? true : false);
                    Debug.Log("FlagMapEx" + i + 32 + ":" + m_FlagMapEx[i + 32]);
                }
            }
        }
    }

    /// <summary>
    /// One quest entry: id, server state and progress schedule. Info is filled from QuestWrapper's
    /// table when the entry passes through QuestsInfo.AddQuest.
    /// </summary>
    public class QuestInfo
    {
        public int id;
        public QuestState state;
        public int schedule;
        public tbl_QuestInfo info;
    }

    /// <summary>
    /// Ordered quest list plus the current main quest. Lookups scan by id, and list order decides
    /// which quest UpdateMainQuestCur picks.
    /// </summary>
    private class QuestsInfo
    {
        public QuestInfo m_CurQuest;
        private List<QuestInfo> m_Quests = new List<QuestInfo>();

        private void PrintQuests()
        {
            string text = "All quests: ";
            for (int i = 0; i < m_Quests.Count; i++)
            {
                text = text + m_Quests[i].id + ", ";
            }
            Debug.LogError(text);
        }

        /// <summary>
        /// Returns the first entry with the id, or null. With duplicate ids the earlier entry
        /// always wins.
        /// </summary>
        public QuestInfo FindQuest(int questID)
        {
            for (int i = 0; i < m_Quests.Count; i++)
            {
                if (m_Quests[i].id == questID)
                {
                    return Quests[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A duplicate id is only logged; the entry is still appended. The list can then hold two
        /// entries for one id, and FindQuest and RemoveQuest act on the first.
        /// </summary>
        public void AddQuest(QuestInfo newQuest)
        {
            if (FindQuest(newQuest.id) != null)
            {
                Debug.LogError("============== Quest exist " + newQuest.id);
            }
            // The table row is looked up on every add, so callers only need to set id, state and
            // schedule.
            newQuest.info = QuestWrapper.FindQuestInfo(newQuest.id);
            m_Quests.Add(newQuest);
        }

        /// <summary>
        /// Removes only the first entry with the id and reports whether one was found.
        /// </summary>
        public bool RemoveQuest(int questID)
        {
            for (int i = 0; i < m_Quests.Count; i++)
            {
                if (m_Quests[i].id == questID)
                {
                    m_Quests.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public void ClearQuests()
        {
            m_Quests.Clear();
        }

        public int Count { get { return m_Quests.Count; } }

        public List<QuestInfo> Quests { get { return m_Quests; } }
    }

    /// <summary>
    /// Result of the last UpdateItemChange, exposed through the BattleRewards properties. It holds
    /// positive currency gains, per-item gains in Items, badge counts by badge id in BadgesDic, and
    /// every net change in ItemsAll.
    /// </summary>
    public class BattleRewards
    {
        public int Exp;
        public int Coin;
        public int Diamond;
        public int Jade;
        public int FirstCombo;
        public int MyCombo;
        public int NewCombo;
        public int Fame;
        public long GoblinShopTime;
        public string FirstComboName;
        public Dictionary<int, int> BadgesDic;
        public Dictionary<int, int> Items;
        public Dictionary<int, int> ItemsAll;
    }

    /// <summary>
    /// Null until ClearPlayerInfoList or SetPlayerInfoList runs; GetPlayerInfoList returns whatever
    /// is stored, null included.
    /// </summary>
    private static List<NTM_PlayerInfo> m_PlayerInfoList;
    public static List<NTM_PlayerInfo> GetPlayerInfoList()
    {
        return m_PlayerInfoList;
    }
    public static void ClearPlayerInfoList()
    {
        m_PlayerInfoList = new List<NTM_PlayerInfo>();
    }
    /// <summary>
    /// Keeps the caller's own list instead of a copy and sorts it in place by ascending pid, so the
    /// caller sees the new order.
    /// </summary>
    public static void SetPlayerInfoList(List<NTM_PlayerInfo> list)
    {
        m_PlayerInfoList = list;
        m_PlayerInfoList.Sort((x,y)=> x.pid > y.pid ? 1 : -1);
    }
    /// <summary>
    /// Does nothing while the list is null; otherwise index must lie inside the list.
    /// </summary>
    public static void RemovePlayerInfo(int index)
    {
        if (m_PlayerInfoList != null)
        {
            m_PlayerInfoList.RemoveAt(index);
        }
    }

    private static Dictionary<int, StageDynamic> m_AllStages = new Dictionary<int, StageDynamic>();
    private static Dictionary<int, int> m_MultiItems = new Dictionary<int, int>();
    private static List<NTM_Hero> m_Heros = new List<NTM_Hero>();
    private static List<NTM_Hero> m_Cannons = new List<NTM_Hero>();
    private static List<NTM_Equipment> m_Equips = new List<NTM_Equipment>();
    private static List<NTM_Badge> m_Badges = new List<NTM_Badge>();
    private static List<NTM_Pet> m_Pets = new List<NTM_Pet>();
    /// <summary>
    /// Team, TeamBak and the leader index hold hero indexes as the server sends them. The RobGold,
    /// arena and world boss lineups hold hero ids after InitPlayer translates them.
    /// </summary>
    private static List<int> m_Team = new List<int>();
    private static List<int> m_TeamBak = new List<int>();
    private static List<int> m_PetLineup = new List<int>();
    private static List<int> m_RobGoldAttackTeam = new List<int>();
    private static List<List<int> > m_RobGoldDefenseTeam = new List<List<int> >();
    private static List<int> m_RobGoldDefenseTeamLeader = new List<int>();
    
    private static int m_RobGoldAttackTeamLeader = 0;
    private static int m_LeaderIndex = 0;
    private static int m_LeaderIndexBak = 0;
    private static int m_LeaderLevelUp = 0;
    private static List<int> m_ArenaDefTeam = new List<int>();
    private static int m_ArenaDefTeamLeader = 0;
    private static int m_SpyTimes = 0;
    private static int m_AttackedTimes = 0;
    private static int m_DeltaExploit = 0;
    /// <summary>
    /// Starts at 100 and is overwritten from GameConfig.playerMaxLv in InitPlayer.
    /// </summary>
    public static int Lv_Max = 100;
    private static PELVATIA_TargetInfo m_TargetInfo = new PELVATIA_TargetInfo();
    private static LoginInfo m_LoginInfo = new LoginInfo();
    private static PlayerInfo m_PlayerInfo = new PlayerInfo();
    private static QuestsInfo m_QuestsInfo = new QuestsInfo();
    private static string m_CurTown;
    private static BattleRewards m_BattleRewards = new BattleRewards();
    /// <summary>
    /// Guard for Init. ResetData sets it back to false, so the next Init runs GameData.Init again.
    /// </summary>
    private static bool m_Inited = false;

    private static StarPanelBuffs m_StarPanelBuff = new StarPanelBuffs();

    private static List<NTM_OtherPlayer> m_LastLoginPlayers = new List<NTM_OtherPlayer>();

    private static int m_MaxTowerLayer;
    private static int m_MaxTowerStar;
    private static int m_CurTowerLayer;

    private static GameObject m_GuideBtn = null;

    private static Dictionary<int, NTM_ComboSkill> m_ComboSkill = new Dictionary<int, NTM_ComboSkill>();

    private static Dictionary<int, int> m_VipCounts = new Dictionary<int, int>();  //HP0VIPCounts (Key,Value)

    private static Dictionary<int, long> m_PetSkillTimer = new Dictionary<int, long>();

    public static bool AutoFinishTask = true;
    public static bool m_IsAddedTowerFloor = false;

    #region Kakao
    /// <summary>
    /// Tokens, profile and friend lists in this region are plain static values that are read and
    /// replaced through the properties below. ResetData does not reset them.
    /// </summary>
    private static string m_AccessToken = string.Empty;
    private static KKKaKaoTalkProfile m_KKKaKaoTalkProfile = new KKKaKaoTalkProfile();
    private static KK_FriendInfoArr m_KakaoRegisteredFriends = new KK_FriendInfoArr();
    private static KK_FriendInfoArr m_KakaoInviteableFriends = new KK_FriendInfoArr();
    private static string m_KKMsgBlock = "false";
    private static string m_KKUserid = string.Empty;
    private static string m_RefreshToken = string.Empty;
    private static string m_Appkey = string.Empty;

    public static string AccessToken { get { return m_AccessToken; } set { m_AccessToken = value; } }
    public static string Appkey { get { return m_Appkey; } set { m_Appkey = value; } }
    public static string RefreshToken { get { return m_RefreshToken; } set { m_RefreshToken = value; } }
    public static string KKUserid { get { return m_KKUserid; } set { m_KKUserid = value; } }
    public static string KKMsgBlock { get { return m_KKMsgBlock; } set { m_KKMsgBlock = value; } }
    public static KKKaKaoTalkProfile KaKaoTalkProfile { get { return m_KKKaKaoTalkProfile; } set { m_KKKaKaoTalkProfile = value; } }
    public static KK_FriendInfoArr InvitedableFriends { get { return m_KakaoInviteableFriends; } set { m_KakaoInviteableFriends = value; } }
    public static KK_FriendInfoArr RegisteredFriends { get { return m_KakaoRegisteredFriends; } set { m_KakaoRegisteredFriends = value; } }
    #endregion

    #region 载入更新
    /// <summary>
    /// Runs GameData.Init at most once between resets; later calls return at once until ResetData
    /// clears m_Inited.
    /// </summary>
    public static void Init()
    {
        if (m_Inited)
            return;
        m_Inited = true;

        GameData.Init();

        Debug.Log("PlayerData inited.");
    }

    #endregion

    #region 属性
    /// <summary>
    /// Player level is the level of the hero at index 1, the same hero Icon falls back to. Heroes
    /// must be loaded before this is called, because the lookup result is used without a null
    /// check.
    /// </summary>
    public static int GetPlayerLv()
    {
        NTM_Hero heroLead = HeroWrapper.GetHeroByIndex(1);

        return heroLead.level;
    }

    #region 时间
    /// <summary>
    /// Estimated server time in milliseconds: the server time captured at login plus the real time
    /// passed since then. A login at server time 1,000,000 with StartGameTimeMs 5,000, read when
    /// realtimeSinceStartup is 65 seconds, gives 1,000,000 + (65,000 − 5,000) = 1,060,000.
    /// InitPlayer sets both anchors together.
    /// </summary>
    public static long SystemTime
    {
        get
        {
            long time = m_PlayerInfo.StartServerTimeMs + (System.Convert.ToInt64(Time.realtimeSinceStartup * 1000) - m_PlayerInfo.StartGameTimeMs);
            return time;
        }
    }
    public static int SystemTimeArea { get { return m_PlayerInfo.StartServerTimeArea; } }
    public static long StartServerTimeMs { get { return m_PlayerInfo.StartServerTimeMs; } set { m_PlayerInfo.StartServerTimeMs = value; } }
    public static long StartGameTimeMs { get { return m_PlayerInfo.StartGameTimeMs; } set { m_PlayerInfo.StartGameTimeMs = value; } }
    #endregion

    #region FlagValue
    /// <summary>
    /// Reads a bit flag unpacked by FlagValue or set by SetFlagValue; an index never written
    /// returns false instead of throwing.
    /// </summary>
    public static bool GetFlagValue(int index)
    {
        bool retvalue = false;
        if (m_PlayerInfo.m_FlagMap.ContainsKey(index))
            retvalue = m_PlayerInfo.m_FlagMap[index];
        return retvalue;
    }

    /// <summary>
    /// Changes only the local map, and the next FlagValue assignment rewrites keys 0 to 63.
    /// </summary>
    public static void SetFlagValue(int index, bool flag = true)
    {
        m_PlayerInfo.m_FlagMap[index] = flag;
    }
    #endregion

    #region FlagValue
    /// <summary>
    /// Same lookup as GetFlagValue, over the map filled by FlagValueEx.
    /// </summary>
    public static bool GetFlagValueEx(int index)
    {
        bool retvalue = false;
        if (m_PlayerInfo.m_FlagMapEx.ContainsKey(index))
        {
            retvalue = m_PlayerInfo.m_FlagMapEx[index];
        }
        return retvalue;
    }

    public static void SetFlagValueEx(int index, bool flag = true)
    {
        m_PlayerInfo.m_FlagMapEx[index] = flag;
    }
    #endregion

    /// <summary>
    /// Separate from ResetData, which leaves m_LoginInfo alone. Channel, session and account fields
    /// survive a data reset unless this is called.
    /// </summary>
    public static void ResetLoginInfo()
    {
        m_LoginInfo = new LoginInfo();
    }

    /// <summary>
    /// Returns per-player collections and counters to an empty state by assigning new objects, so
    /// references taken before the reset still point at the old data. m_Inited becomes false.
    /// m_FriendIDs, m_ActiveInfo, m_CurrEntrusts and m_LoginNotice become null until InitPlayer
    /// fills them, so their users must wait for that. Arena top rank restarts at 9999 and the
    /// update gap at 300.
    /// </summary>
    public static void ResetData()
    {
        CoroutineHost.LoginTime = null;

        m_AllStages = new Dictionary<int, StageDynamic>();
        m_MultiItems = new Dictionary<int, int>();
        m_Heros = new List<NTM_Hero>();
        m_Cannons = new List<NTM_Hero>();
        m_Equips = new List<NTM_Equipment>();
        m_Badges = new List<NTM_Badge>();
        m_Pets = new List<NTM_Pet>();
        m_Team = new List<int>();
        m_TeamBak = new List<int>();
        m_PetLineup = new List<int>();
        m_RobGoldAttackTeam = new List<int>();
        m_RobGoldDefenseTeam = new List<List<int>>();
        m_RobGoldAttackTeamLeader = 0;
        m_RobGoldDefenseTeamLeader = new List<int>();
        m_RobGoldDefenseTeamAura = new List<int>();
        m_ArenaDefTeam = new List<int>();
        m_ArenaDefTeamLeader = 0;
        m_WorldBossTeam = new List<int>();
        m_WorldBossTeamLeader = 0;
        m_StageCD = new Dictionary<int, long>();
        m_BuyLimitCount = new Dictionary<int, int>();
        m_LeaderIndex = 0;
        m_LeaderIndexBak = 0;
        m_LeaderLevelUp = 0;
        m_SpyTimes = 0;
        m_AttackedTimes = 0;
        m_DeltaExploit = 0;
        m_TargetInfo = new PELVATIA_TargetInfo();
        m_PlayerInfo = new PlayerInfo();
        m_QuestsInfo = new QuestsInfo();
        m_BattleRewards = new BattleRewards();
        m_Inited = false;
        m_StarPanelBuff = new StarPanelBuffs();
        m_LastLoginPlayers = new List<NTM_OtherPlayer>();

        m_MaxTowerLayer = 0;
        m_MaxTowerStar = 0;
        m_CurTowerLayer = 0;

        m_GuideBtn = null;

        m_ComboSkill = new Dictionary<int, NTM_ComboSkill>();
        m_VipCounts = new Dictionary<int, int>();
        m_PetSkillTimer = new Dictionary<int, long>();
        m_PetNewSkill = new Dictionary<int, int[]>();
        m_PetSkillTimes = new Dictionary<int, int>();
        m_PetQueueSize = 0;
        m_PvpTargetList = new PELVATIA_PvpTargetList();
        m_WarReportList = new List<NTM_PvpBattleResult>();
        m_CurPVPBattle = new NTM_PvpBattleResult();
        m_CurPVPBattleResult = new PELVATIA_PvpBattleResult();
        m_NewMailCount = 0;
        m_ArenaTopRank = 9999;
        m_FriendIDs = null;
        m_ShopInfo = new Dictionary<int, PELVATIA_ShopInfo>();
        m_PubsInfo = null;
        m_GoblinShopTime = 0;
        m_GoblinShopFirst = false;
        UpdateDataGapTime = 300;
        m_ActiveInfo = null;
        m_ChatContent = new List<string>();
        m_PrivateChatContent = new List<NTM_ChatInfo>();
        m_ActiveIndex = 0;
        m_ArenaReward = 0;
        m_ArenaPoint = 0;
        m_WarReportCount = 0;
        m_IsGoPubs = false;
        m_FlagMap = new Dictionary<int, int>();
        m_LoginNotice = null;
        m_CurrEntrusts = null;
        m_FlagSetMap = new Dictionary<int, List<int>>();
        m_DriftBottleDict = new Dictionary<int, NTM_DriftBottle>();
        m_Exploit = 0;
        // The new PlayerInfo is then given starting values: 1,000,000 coin, 300 diamond, 500 fame,
        // PvE power 10 of 20 and PvP power 10. InitPlayer overwrites them from the server.
        m_PlayerInfo.Coin = 1000000;
        m_PlayerInfo.Diamond = 300;
        m_PlayerInfo.Fame = 500;
        m_PlayerInfo.PowerInfo.CurPvEPower = 10;
        m_PlayerInfo.PowerInfo.MaxPvEPower = 20;
        m_PlayerInfo.PowerInfo.PvPPower = 10;
    }

    /// <summary>
    /// Builds a fixed local data set without the server: stages, nine heroes, a five-hero team,
    /// thirty equipment pieces and item stacks. It adds to the existing collections instead of
    /// replacing them, so it expects to run after ResetData or ClearData.
    /// </summary>
    public static void InitData()
    {
        // Only iMap varies from 1 to 3 while zone and grid stay 1, so 18 stages are made. The id
        // packs the loop values: map 2, level 3 gives 200000 + 10000 + 100 + 3 = 210103. Its stars
        // are (2 + 1 + 1 + 3) % 3 + 1 = 2, so stars cycle through 1 to 3.
        for (int iMap = 1; iMap <= 3; iMap++)
        {
            for (int iZone = 1; iZone <= 1; iZone++)
            {
                for (int iGrid = 1; iGrid <= 1; iGrid++)
                {
                    for (int iLevel = 1; iLevel <= 6; iLevel++)
                    {
                        StageDynamic stage = new StageDynamic();

                        stage.id = iMap * 100000 + iZone * 10000 + iGrid * 100 + iLevel;
                        stage.stars = (iMap + iZone + iGrid + iLevel) % 3 + 1;
                        stage.timesMax = 5;
                        stage.timesPlayed = 0;
                        m_AllStages[stage.id] = stage;
                    }
                }
            }
        }

        int[] startHeroIDs = {
	                            10001, //神裂火织
	                            10011, //L.御坂美琴
	                            10012, //L.白井黑子
	                            10013, //L.佐天泪子
	                            10014, //风纪负责人
	                            10021, //L.美咲惠理
	                            10022, //L.涡
	                            10023, //L.默
	                            10024, //L.阿呆
                            };
        // Hero index is position + 1, giving indexes 1 to 9. Index 1 matters because GetPlayerLv
        // and Icon read the hero at that index.
        for (int i = 0; i < startHeroIDs.Length; i++)
        {
            NTM_Hero hero = new NTM_Hero();
            hero.id = startHeroIDs[i];
            hero.Food = 0;
            hero.exp = 100;
            hero.Rare = 1;
            hero.level = 15;
            hero.Star = 2;
            hero.index = i+1;
            hero.SkillLevel = new int[] { 10, 10, 10, 10, 10, 10, 10, 10 };
            hero.Badge = new int[][] { new int[] { 0, 0 }, new int[] { 0, 0, 0, 0 } };
            m_Heros.Add(hero);
        }

        // Leader 3 and team entries 1 to 5 refer to the hero indexes assigned above.
        m_LeaderIndex = 3;
        for (int i = 0; i < 5; i++)
        {
            m_Team.Add(i+1);
        }

        // Twelve pieces come first, two each of ids 30001 to 30006, then one each of 30007 to
        // 30024, thirty in all. Index follows the running count, so it runs from 1 to 30 without
        // gaps.
        for (int i = 0; i < 6; i++)
        {
            for (int count = 0; count < 2; count++)
            {
                NTM_Equipment equip = new NTM_Equipment();
                equip.id = 30001 + i;
                equip.index = m_Equips.Count + 1;
                equip.exp = 100;
                equip.level = 10;
                m_Equips.Add(equip);
            }
        }
        for (int i = 0; i < 18; i++)
        {
            NTM_Equipment equip = new NTM_Equipment();
            equip.id = 30007 + i;
            equip.index = m_Equips.Count + 1;
            equip.exp = 100;
            equip.level = 10;
            m_Equips.Add(equip);
        }

        // Stacks of 10 for ids 51001 to 51020, then specific counts. The later loops overlap, so
        // 52016 is first set to 100 and then to 20.
        for (int i = 0; i < 20; i++)
        {
            m_MultiItems[51001 + i] = 10;
        }
        m_MultiItems[51021] = 10;
        m_MultiItems[51108] = 5;
        m_MultiItems[51026] = 1;
        m_MultiItems[51022] = 5;
        m_MultiItems[51113] = 5;
        m_MultiItems[51025] = 10;
        m_MultiItems[51038] = 1;
        m_MultiItems[51034] = 1;
        m_MultiItems[51045] = 2;
        m_MultiItems[51062] = 2;
        for (int i = 0; i < 12; i++)
        {
            m_MultiItems[52005 + i] = 100;
        }
        for (int i = 0; i < 4; i++)
        {
            m_MultiItems[52016 + i] = 20;
        }
        m_MultiItems[52001] = 8;

        // Stores the current Coin property value under 50002 instead of a fixed number, so it
        // follows whatever Coin holds at this point.
        m_MultiItems[50002] = Coin;
        m_MultiItems[53001] = 100000;
        m_MultiItems[53002] = 100000;
        m_MultiItems[53003] = 100000;
        m_MultiItems[53004] = 100000;
        m_MultiItems[53005] = 100000;

        // Empty arrays instead of null, so code that walks EventsA and the others, such as
        // RechargeEventFlagSet, works before any server events arrive.
        m_PlayerInfo.Events = new NTM_Event[0];
        m_PlayerInfo.EventsA = new NTM_EventA[0];
        m_PlayerInfo.EventsB = new NTM_EventB[0];
        m_PlayerInfo.EventsC = new NTM_EventC[0];
        m_PlayerInfo.EventsD = new NTM_EventD[0];
        m_PlayerInfo.EventsE = new NTM_EventE[0];
    }

    /// <summary>
    /// Unlike ResetData, this zeroes currencies and power on the existing PlayerInfo and clears the
    /// stage, hero, team, equipment and item collections in place. Anyone holding those collections
    /// sees them empty. InitPlayer calls it first and then assigns new collections for most of
    /// them.
    /// </summary>
    public static void ClearData()
    {
        m_PlayerInfo.Coin = 0;
        m_PlayerInfo.Diamond = 0;
        m_PlayerInfo.Fame = 0;
        m_PlayerInfo.PowerInfo.CurPvEPower = 0;
        m_PlayerInfo.PowerInfo.MaxPvEPower = 0;
        m_PlayerInfo.PowerInfo.PvPPower = 0;
        m_AllStages.Clear();
        m_Heros.Clear();
        m_Team.Clear();
        m_Equips.Clear();
        m_MultiItems.Clear();
    }

    /// <summary>
    /// Leaves quest 10004 as the only quest, Started with no progress, then picks the main quest.
    /// If that quest's table row is not Genre 3, UpdateMainQuestCur finds none and only logs an
    /// error.
    /// </summary>
    public static void ResetQuest()
    {
        m_QuestsInfo.ClearQuests();
        QuestInfo quest = new QuestInfo();
        quest.id = 10004;
        quest.state = QuestState.Started;
        quest.schedule = 0;
        m_QuestsInfo.AddQuest(quest);
        UpdateMainQuestCur();
    }

    #region 成员

    private static int[] m_ActiveInfo;
    private static int m_ActiveIndex;
    private static int m_ArenaReward;
    private static int m_ArenaPoint;
    private static int m_WarReportCount;

    public static int[] ActiveInfo { get { return m_ActiveInfo; } set { m_ActiveInfo = value; } }

    private static List<string> m_ChatContent = new List<string>();
    private static List<NTM_ChatInfo> m_PrivateChatContent = new List<NTM_ChatInfo>();
    public static List<string> ChatContent { get { return m_ChatContent; } set { m_ChatContent = value; } }
    public static List<NTM_ChatInfo> PrivateChatContent { get { return m_PrivateChatContent; } set { m_PrivateChatContent = value; } }
    public static int ArenaPoint { get { return m_ArenaPoint; } set { m_ArenaPoint = value; } }
    public static int ActiveIndex { get { return m_ActiveIndex; } set { m_ActiveIndex = value; } }
    public static int ArenaReward { get { return m_ArenaReward; } set { m_ArenaReward = value; } }
    public static int WarReportCount { get { return m_WarReportCount; } set { m_WarReportCount = value; } }
    /// <summary>
    /// These properties pass through to StateData, so the values live there, and ResetData does not
    /// touch them.
    /// </summary>
    public static int ApplyFriendState { get { return StateData.ApplyFriend; } set { StateData.ApplyFriend = value; } }
    public static int GetFriendPVEPowerState { get { return StateData.GetFriendPVEPower; } set { StateData.GetFriendPVEPower = value; } }
    public static int NewMailState { get { return StateData.NewMail; } set { StateData.NewMail = value; } }
    public static int FreeTimes { get { return StateData.FreeTimes; } set { StateData.FreeTimes = value; } }
    /// <summary>
    /// Write-only shortcut that unpacks into the Ex flag map, with the same per-bit logging.
    /// </summary>
    public static long FlagValueEx { set { (m_PlayerInfo.FlagValueEx) = value; } }

    public static long[] NextFreeTime { get { return StateData.NextFreeTime; } set { StateData.NextFreeTime = value; } }
    #region 社交
    public static int PrivateMessage { get { return m_PlayerInfo.PrivateMessage; } set { m_PlayerInfo.PrivateMessage = value; } }
    public static int WorldMessage { get { return m_PlayerInfo.WorldMessage; } set { m_PlayerInfo.WorldMessage = value; } }
    public static int GuildMessage { get { return m_PlayerInfo.GuildMessage; } set { m_PlayerInfo.GuildMessage = value; } }
    /// <summary>
    /// Friend and mail properties forward to fields of FriendsData and MailsData, which own the
    /// storage; ResetData does not clear them.
    /// </summary>
    public static PELVATIA_MyFriendListInfo MyFriendList
    {
        get
        {
            return FriendsData.m_MyFriendList;
        }
        set
        {
            FriendsData.m_MyFriendList = value;
        }
    }

    public static List<PELVATIA_FriendInfo> FriendApplyList
    {
        get
        {
            return FriendsData.m_FriendApplyList;
        }
        set
        {
            FriendsData.m_FriendApplyList = value;
        }
    }

    public static float LastGetMyFriendTime
    {
        get
        {
            return FriendsData.m_LastGetMyFriendTime;
        }
        set
        {
            FriendsData.m_LastGetMyFriendTime = value;
        }
    }

    public static float LastGetFriendApplyTime
    {
        get
        {
            return FriendsData.m_LastGetFriendApplyTime;
        }
        set
        {
            FriendsData.m_LastGetFriendApplyTime = value;
        }
    }

    public static List<PELVATIA_MailInfo> MailList
    {
        get
        {
            return MailsData.m_MailList;
        }
        set
        {
            MailsData.m_MailList = value;
        }
    }

    public static float LastGetMailListTime
    {
        get
        {
            return MailsData.m_LastGetMailListTime;
        }
        set
        {
            MailsData.m_LastGetMailListTime = value;
        }
    }

    public static List<PELVATIA_MailInfo> PlunderMailList
    {
        get
        {
            return MailsData.m_PlunderMailList;
        }
        set
        {
            MailsData.m_PlunderMailList = value;
        }
    }

    public static float LastGetPlunderMailListTime
    {
        get
        {
            return MailsData.m_LastGetPlunderMailListTime;
        }
        set
        {
            MailsData.m_LastGetPlunderMailListTime = value;
        }
    }

    public static Dictionary<int, string> PlunderParamInfoDic
    {
        get
        {
            return MailsData.m_PlunderParamInfoDic;
        }
        set
        {
            MailsData.m_PlunderParamInfoDic = value;
        }
    }

    /// <summary>
    /// Returns null for a mail id with no stored info.
    /// </summary>
    public static string GetPlunderParamInfo(int mailId)
    {
        if (PlunderParamInfoDic.ContainsKey(mailId))
        {
            return PlunderParamInfoDic[mailId];
        }
        return null;
    }

    /// <summary>
    /// First write wins: a second call for the same mail id is ignored instead of replacing the
    /// stored text.
    /// </summary>
    public static void SetPlunderParamInfo(int mailId, string info)
    {
        if (PlunderParamInfoDic.ContainsKey(mailId))
        {
            return;
        }
        PlunderParamInfoDic.Add(mailId, info);
    }
    #endregion
    #region Shopping
    private static Dictionary<int, PELVATIA_ShopInfo> m_ShopInfo = new Dictionary<int, PELVATIA_ShopInfo>();
    private static PELVATIA_PubsInfo m_PubsInfo = new PELVATIA_PubsInfo();
    public static int UpdateDataGapTime = 300;
    public static bool m_IsGoPubs = false;
    public static Dictionary<int, PELVATIA_ShopInfo> ShopInfo
    {
        get
        {
            return m_ShopInfo;
        }
        set
        {
            m_ShopInfo = value;
        }
    }

    public static PELVATIA_PubsInfo PubsInfo
    {
        get
        {
            return m_PubsInfo;
        }
        set
        {
            m_PubsInfo = value;
        }
    }

    #endregion

    #region Player
    public static int PID { get { return m_PlayerInfo.PID; } set { m_PlayerInfo.PID = value; } }
    public static int UID { get { return m_PlayerInfo.UID; } set { m_PlayerInfo.UID = value; } }
    public static string IP { get { return m_PlayerInfo.ip; } set { m_PlayerInfo.ip = value; } }
    public static string ChannelUserID { get { return m_LoginInfo.channelUserID; } set { m_LoginInfo.channelUserID = value; } }
    public static string SelfChannel { get { return m_LoginInfo.selfChannel; } set { m_LoginInfo.selfChannel = value; } }
    public static string AppChannel { get { return m_LoginInfo.appChannel; } set { m_LoginInfo.appChannel = value; } }
    /// <summary>
    /// The setter cuts the value at the first carriage return, so abc\r\n is stored as abc. The
    /// value must not be null, because IndexOf is called on it.
    /// </summary>
    public static string Channel {   get { return m_LoginInfo.channel; } 
        set {
            m_LoginInfo.channel = value;
            int n = m_LoginInfo.channel.IndexOf('\r');
            if (n != -1)
            {
                m_LoginInfo.channel = m_LoginInfo.channel.Substring(0, n);
            }
        }
    }
    public static string Session { get { return m_LoginInfo.session; } set { m_LoginInfo.session = value; } }
    public static string ClientID { get { return m_LoginInfo.client_id; } set { m_LoginInfo.client_id = value; } }
    public static string SDKVER { get { return m_LoginInfo.sdkver; } set { m_LoginInfo.sdkver = value; } }
    public static string UserName { get { return m_LoginInfo.username; } set { m_LoginInfo.username = value; } }
    public static string Password { get { return m_LoginInfo.password; } set { m_LoginInfo.password = value; } }
    public static string NickName { get { return m_PlayerInfo.nickname; } set { m_PlayerInfo.nickname = value; } }
    public static string Title { get { return m_PlayerInfo.title; } set { m_PlayerInfo.title = value; } }
    public static bool IsLogined { get { return m_PlayerInfo.islogined; } set { m_PlayerInfo.islogined = value; } }
    public static int Exp { get { return m_PlayerInfo.Exp; } set { m_PlayerInfo.Exp = value; } }
    public static int VipLevel { get { return m_PlayerInfo.VipLv; } set { m_PlayerInfo.VipLv = value; } }
    public static int Coin { get { return m_PlayerInfo.Coin; } set { m_PlayerInfo.Coin = value; } }
    public static int MopupTickets { get { return m_PlayerInfo.MopUpTicket; } set { m_PlayerInfo.MopUpTicket = value; } }
    public static int Jade { get { return m_PlayerInfo.Jade; } set { m_PlayerInfo.Jade = value; } }
    public static int Diamond { get { return m_PlayerInfo.Diamond; } set { m_PlayerInfo.Diamond = value; } }
    public static int ConsumeMoney { get { return m_PlayerInfo.ConsumeMoney; } set { m_PlayerInfo.ConsumeMoney = value; } }
    public static int Fame { get { return m_PlayerInfo.Fame; } set { m_PlayerInfo.Fame = value; } }
    public static int Deathhead { get { return m_PlayerInfo.Deathhead; } set { m_PlayerInfo.Deathhead = value; } }

    /// <summary>
    /// Current PvE power: the stored base plus what has regenerated since LastPowerUpdate. A base
    /// already at or above the limit is returned as is, so power above the limit is kept and
    /// nothing regenerates on top of it.
    /// </summary>
    public static int PvEPower
    {
        get
        {
            if (BasePvEPower >= MaxPvEPower)
                return BasePvEPower;
            else
                return BasePvEPower + GrowPVEPower;
        }
        // Stores the new base, then moves LastPowerUpdate forward by the whole intervals
        // GrowPVEPower now reports against that new base. With base 15, limit 20 and five
        // intervals elapsed, growth is 5 and the timestamp advances 1,800,000 ms. A negative value
        // is only logged, not rejected.
        set 
        {
            if(value < 0)
            {
                Debug.Log("PvEPower: " + value);
            }
            BasePvEPower = value;
            LastPowerUpdate += GrowPVEPower * 360000;
        }
    }

    /// <summary>
    /// Each read overwrites the stored limit with HeroWrapper.PowerLimit, so a value set through
    /// the setter lasts only until the next read.
    /// </summary>
    public static int MaxPvEPower
    {
        get 
        {
            m_PlayerInfo.PowerInfo.MaxPvEPower = HeroWrapper.PowerLimit; 
            return m_PlayerInfo.PowerInfo.MaxPvEPower; 
        }
        set { m_PlayerInfo.PowerInfo.MaxPvEPower = value; }
    }

    /// <summary>
    /// One point regenerates per 360,000 ms since LastPowerUpdate, capped so that base plus growth
    /// never passes the limit, and zero when the base is already above it. With base 10 and limit
    /// 20: after 1,800,000 ms the gap is 5, so growth is 5. After 7,200,000 ms the gap is 20, over
    /// the cap, so growth is 20 − 10 = 10.
    /// </summary>
    public static int GrowPVEPower
    {
        get
        {
            int gap = (int)(SystemTime - LastPowerUpdate) / 360000;
            if (BasePvEPower + gap > MaxPvEPower)
            {
                return Mathf.Max(MaxPvEPower - BasePvEPower, 0);
            }
            else
                return gap;
        }
    }

    public static int BasePvEPower { get { return m_PlayerInfo.m_BasePVEPower; } set { m_PlayerInfo.m_BasePVEPower = value; } }
    public static long LastPowerUpdate { get { return m_PlayerInfo.m_LastPowerUpdate; } set { m_PlayerInfo.m_LastPowerUpdate = value; } }

    public static int PvPPower { get { return m_PlayerInfo.PowerInfo.PvPPower; } set { m_PlayerInfo.PowerInfo.PvPPower = value; } }
    /// <summary>
    /// MaxCoin and MaxJade refresh from HeroWrapper on every read, just like MaxPvEPower.
    /// </summary>
    public static int MaxCoin { get { m_PlayerInfo.MaxCoin = HeroWrapper.CoinLimit; return m_PlayerInfo.MaxCoin; } set { m_PlayerInfo.MaxCoin = value; } }
    public static int MaxJade { get { m_PlayerInfo.MaxJade = HeroWrapper.JadeLimit; return m_PlayerInfo.MaxJade; } set { m_PlayerInfo.MaxJade = value; } }
    public static Dictionary<string, long> RechargeLimit { get { return m_PlayerInfo.RechargeLimit; } set { m_PlayerInfo.RechargeLimit = value; } }
    public static int RechargeMoney { get { return m_PlayerInfo.RechargeMoney; } set { m_PlayerInfo.RechargeMoney = value; } }
    public static long CreateTime { get { return m_PlayerInfo.CreateTime; } set { m_PlayerInfo.CreateTime = value; } }

    public static int StageStar { get { return m_PlayerInfo.StageStar; } set { m_PlayerInfo.StageStar = value; } }

    /// <summary>
    /// Returns true only when the ActiveStar field still matches the string saved by the last write
    /// through the ActiveStar property. A change to m_PlayerInfo.ActiveStar made without the
    /// property makes it false. Both values are logged on each call.
    /// </summary>
    public static bool checkData()
    {
        Debug.Log("m_PlayerInfo.ActiveStar: " + m_PlayerInfo.ActiveStar);
        Debug.Log("checkedActiveStar: " + checkedActiveStar);
        if (m_PlayerInfo.ActiveStar.ToString().Equals(checkedActiveStar) == false)
        {
            return false;
        }
        return true;
    }
    static string checkedActiveStar = string.Empty;

    /// <summary>
    /// Writing through the property also records its string form for checkData, which is why
    /// InitPlayer assigns ActiveStar here instead of on the field.
    /// </summary>
    public static int ActiveStar { get { return m_PlayerInfo.ActiveStar; } set { m_PlayerInfo.ActiveStar = value; checkedActiveStar = m_PlayerInfo.ActiveStar.ToString(); } }
    public static int LastStage { get { return m_PlayerInfo.LastStage; } set { m_PlayerInfo.LastStage = value; } }

    public static Dictionary<int, int> MultiItems { get { return m_MultiItems; } set { m_MultiItems = value; } }
    public static Dictionary<int, NTM_ComboSkill> ComboSkill { get { return m_ComboSkill; } set { m_ComboSkill = value; } }

    public static Dictionary<int, int> VipCounts { get { return m_VipCounts; } set { m_VipCounts = value; } }
    public static Dictionary<int, long> PetSkillTimer { get { return m_PetSkillTimer; } set { m_PetSkillTimer = value; } }

    /// <summary>
    /// Exposes the static int counter map used by GetFlagMapByKey and AddFlagMap, not the bool bit
    /// map read by GetFlagValue.
    /// </summary>
    public static Dictionary<int, int> FlagMap { get { return m_FlagMap; } set { m_FlagMap = value; } }
    public static Dictionary<int, int> PetSkillTimes { get { return m_PetSkillTimes; } set { m_PetSkillTimes = value; } }

    public static Dictionary<int, int[]> PetNewSkill { get { return m_PetNewSkill; } set { m_PetNewSkill = value; } }

    private static Dictionary<int, int[]> m_PetNewSkill = new Dictionary<int, int[]>();

    private static Dictionary<int, int> m_PetSkillTimes = new Dictionary<int, int>();

    public static  int PetQueueSize
    {
        get { return m_PetQueueSize; }
        set { m_PetQueueSize = value; }
    }

    static int m_PetQueueSize = 0;

    #region Hero
    public static List<NTM_Hero> Heros { get { return m_Heros; } set { m_Heros = value; } }
    public static List<NTM_Hero> Cannons { get { return m_Cannons; } set { m_Cannons = value; } }
    public static List<NTM_Equipment> Equips { get { return m_Equips; } set { m_Equips = value; } }
    public static int LeaderLevelUp { get { return m_LeaderLevelUp; } set { m_LeaderLevelUp = value; } }
    public static List<NTM_Badge> Badges { get { return m_Badges; } set { m_Badges = value; } }

    public static List<NTM_Pet> Pets { get { return m_Pets; } set { m_Pets = value; } }

    public static List<int> Team { get { return m_Team; } set { m_Team = value; } }
    public static List<int> TeamBak { get { return m_TeamBak; } set { m_TeamBak = value; } }
    /// <summary>
    /// Each read resizes the list to HeroWrapper.GetPetProtectNum() slots. A shortfall is padded
    /// with zeros and current entries are kept. A surplus clears the whole list and refills it with
    /// zeros. For example [5, 7] with 3 slots becomes [5, 7, 0], but with 1 slot it becomes [0], so
    /// assignments are lost when the slot count drops.
    /// </summary>
    public static List<int> PetLineup
    {
        set { m_PetLineup = value; }
        get 
        {
            int petCount = HeroWrapper.GetPetProtectNum();
            int lineUpCount = m_PetLineup.Count;
            if (petCount > lineUpCount)
            {
                for (int i = lineUpCount; i < petCount; ++i)
                {
                    m_PetLineup.Add(0);
                }
            }
            else if (petCount < lineUpCount)
            {
                m_PetLineup.Clear();
                for (int i = 0; i < petCount; ++i)
                {
                    m_PetLineup.Add(0);
                }
            }
            return m_PetLineup;
        }
    }

    /// <summary>
    /// One list per defense team, holding hero ids or cannon table ids from GameData, with 0 where
    /// a slot resolved to neither.
    /// </summary>
    public static List<List<int> > RobGoldDefenseTeam
    {
        set { m_RobGoldDefenseTeam = value; }
        get { return m_RobGoldDefenseTeam; }
    }
    private static List<int> m_RobGoldDefenseTeamAura = new List<int>();
    public static List<int> RobGoldDefenseTeamAura { get { return m_RobGoldDefenseTeamAura; } set { m_RobGoldDefenseTeamAura = value; } }

    public static List<int> RobGoldAttackTeam
    {
        get { return m_RobGoldAttackTeam; }
        set { m_RobGoldAttackTeam = value; }
    }

    public static int RobGoldAttackTeamLeader
    {
        get { return m_RobGoldAttackTeamLeader; }
        set { m_RobGoldAttackTeamLeader = value; }
    }

    public static List<int> ArenaDefTeam { get { return m_ArenaDefTeam; } set { m_ArenaDefTeam = value; } }
    public static int ArenaDefTeamLeader { get { return m_ArenaDefTeamLeader; } set { m_ArenaDefTeamLeader = value; } }

    private static NTM_GuildList m_GuildInfo = new NTM_GuildList();
    private static List<NTM_GuildMember> m_GuildMember = new List<NTM_GuildMember>();

    public static NTM_GuildList GuildInfo { get { return m_GuildInfo; } set { m_GuildInfo = value; } }

    public static List<NTM_GuildMember> GuildMember { get { return m_GuildMember; } set { m_GuildMember = value; } }

    /// <summary>
    /// Returns a sorted copy and leaves GuildMember as it was. Members with GuildPos 1 or 3 come
    /// first, with no set order among them; all others follow by LoginTime, newest first. For
    /// example a GuildPos 1 member with login time 10 comes ahead of a GuildPos 2 member with login
    /// time 50.
    /// </summary>
    public static List<NTM_GuildMember> GuildMemberSorted 
    { 
        get 
        {
            List<NTM_GuildMember> membersSorted = new List<NTM_GuildMember>(GuildMember);
            membersSorted.Sort((member1, member2) =>
            {
                if ((member1.GuildPos == 1 || member1.GuildPos == 3) && (member2.GuildPos == 1 || member2.GuildPos == 3))
                {
                    return 0;
                }
                if (member1.GuildPos == 1 || member1.GuildPos == 3)
                    return -1;

                if (member2.GuildPos == 1 || member2.GuildPos == 3)
                    return 1;

                return member1.LoginTime > member2.LoginTime ? -1 : 1;
            });
            return membersSorted; 
        } 
    }


    /// <summary>
    /// Returns the first member with GuildPos 1, or null when the list has none.
    /// </summary>
    public static NTM_GuildMember GetGuildBoss()
    {
        for (int i = 0; i < GuildMember.Count; ++i)
        {
            if(GuildMember[i].GuildPos == 1)
            {
                return GuildMember[i];
            }
        }
        return null;
    }


    public static int Honor { get { return m_PlayerInfo.Honor; } set { m_PlayerInfo.Honor = value; } }       //武魂场荣誉
    public static int TotalHonor { get { return m_PlayerInfo.TotalHonor; } set { m_PlayerInfo.TotalHonor = value; } }       //武魂场总荣誉

    /// <summary>
    /// Combined honor is 8% of TotalHonor plus Honor, with the fraction dropped by the int cast.
    /// TotalHonor 99 and Honor 5 give 7.92 + 5 = 12.92, returned as 12.
    /// </summary>
    public static int AllHonor
    {
        get
        {
            return (int)(m_PlayerInfo.TotalHonor * 0.08f + m_PlayerInfo.Honor);
        }
    }

    private static List<int> m_WorldBossTeam = new List<int>();
    public static List<int> WorldBossTeam{  get { return m_WorldBossTeam; }  set{ m_WorldBossTeam = value; } }
    private static int m_WorldBossTeamLeader = 0;
    public static int WorldBossTeamLeader {  get { return m_WorldBossTeamLeader; }  set { m_WorldBossTeamLeader = value; }}

    /// <summary>
    /// Stage cooldowns and buy-limit counts are keyed by int id. InitPlayer parses the server's
    /// string keys and writes into these same dictionaries.
    /// </summary>
    private static Dictionary<int, long> m_StageCD = new Dictionary<int, long>();
    public static Dictionary<int, long> StageCD
    {
        get { return m_StageCD; }
        set { m_StageCD = value; }
    }
    private static Dictionary<int, int> m_BuyLimitCount = new Dictionary<int, int>();
    public static Dictionary<int, int> BuyLimitCount
    {
        get { return m_BuyLimitCount; }
        set { m_BuyLimitCount = value; }
    }
    #endregion
    #region PvP
    public static List<int> RobGoldDefenseTeamLeader
    {
        get { return m_RobGoldDefenseTeamLeader; }
        set { m_RobGoldDefenseTeamLeader = value; }
    }
    public static int SpyTimes
    {
        get { return m_SpyTimes; }
        set { m_SpyTimes = value; }
    }
    public static int AttackedTimes
    {
        get { return m_AttackedTimes; }
        set { m_AttackedTimes = value; }
    }
    public static int DeltaExploit
    {
        get { return m_DeltaExploit; }
        set { m_DeltaExploit = value; }
    }
    #endregion
    #region Story
    public static string CurTown
    {
        get { return m_CurTown; }
        set { m_CurTown = value; }
    }
    #endregion
    #region Stage
    /// <summary>
    /// Hero index of the team leader; InitPlayer turns a server value of 0 into 1.
    /// </summary>
    public static int TeamLeader
    {
        get { return m_LeaderIndex; }
        set { m_LeaderIndex = value; }
    }
    public static int TeamLeaderBak
    {
        get { return m_LeaderIndexBak; }
        set { m_LeaderIndexBak = value; }
    }

    public static Dictionary<int, StageDynamic> AllStages
    {
        get { return m_AllStages; }
        set { m_AllStages = value; }
    }
    #region StarPanel

    #endregion
    #endregion
    #region Quest
    /// <summary>
    /// The main quest getters dereference m_CurQuest, which stays null until UpdateMainQuestCur
    /// finds a Genre 3 quest, so quests must be loaded first.
    /// </summary>
    public static int MainQuestID { get { return m_QuestsInfo.m_CurQuest.id; } }
    public static int MainQuestSchedule { get { return m_QuestsInfo.m_CurQuest.schedule; } }
    public static QuestState MainQuestState { get { return m_QuestsInfo.m_CurQuest.state; } }
    public static List<QuestInfo> Quests { get { return m_QuestsInfo.Quests; } }
    #endregion
    #region LastLoginPlayer
    public static List<NTM_OtherPlayer> LastLoginPlayers { get { return m_LastLoginPlayers; } }
    /// <summary>
    /// Rebuilds the shown recent players from up to three groups, taking only the first few of each
    /// group by graphics quality. The caps are 10, 3 and 2 by default, 7, 2 and 1 on Medium, and 5,
    /// 0 and 0 on Low. Each kept player gets its group index in type, so on Medium a second group
    /// of five contributes its first two with type 1. The caps array has three entries, so players
    /// must hold no more than three groups; null groups are skipped.
    /// </summary>
    public static void SetLastLoginPlayers(NTM_OtherPlayer[][] players)
    {
        int[] number = new int[] { 10, 3, 2 };
        if (GameSetting.GraphicsType == GraphicsTypeEnum.Medium)
        {
            number = new int[] { 7, 2, 1 };
        }
        else if (GameSetting.GraphicsType == GraphicsTypeEnum.Low)
        {
            number = new int[] { 5, 0, 0 };
        }
        m_LastLoginPlayers.Clear();
        for (int i = 0; i < players.Length; i++) 
        {            
            if (players[i] != null)
            {
                for (int j = 0; j < players[i].Length; j++)
                {
                    if (j < number[i])
                    {
                        m_LastLoginPlayers.Add(players[i][j]);
                        players[i][j].type = i;
                    }
                }
            }
        }
    }
    #endregion

    #region Siege - OHP挑战
    public static long HangUpTime { get { return m_PlayerInfo.HangUpTime; } set { m_PlayerInfo.HangUpTime = value; } }
    #endregion

    #region SkillPoint

    public static int SkillPoint { get { return m_PlayerInfo.PowerInfo.SkillPoint; } set { m_PlayerInfo.PowerInfo.SkillPoint = value; } }
    public static long LastSkillPointUpdate { get { return m_PlayerInfo.PowerInfo.LastSkillPointUpdate; } set { m_PlayerInfo.PowerInfo.LastSkillPointUpdate = value; } }

    #endregion

    #region Mail

    private static int m_NewMailCount;
    public static int NewMailCount { get { return m_NewMailCount; } set { m_NewMailCount = value; } }

    #endregion

    #region Tower

    private static List<int> m_FriendIDs;
    public static int MaxTowerLayer { get { return m_MaxTowerLayer; } set { m_MaxTowerLayer = value; } }
    public static int MaxTowerStar { get { return m_MaxTowerStar; } set { m_MaxTowerStar = value; } }
    public static int CurTowerLayer { get { return m_CurTowerLayer; } set { m_CurTowerLayer = value; } }
    public static List<int> FriendIDs { get { return m_FriendIDs; } set { m_FriendIDs = value; } }

    #endregion

    #region LoginNotice
    private static List<PELVATIA_Notice> m_LoginNotice = null;

    public static List<PELVATIA_Notice> LoginNotice { get { return m_LoginNotice; } set { m_LoginNotice = value; } }
    #endregion

    #region Entrust 委托

    private static List<PELVATIA_Consignation> m_CurrEntrusts = null;

    //登陆协议的委托列表，有些不固定需要重置索引
    public static List<PELVATIA_Consignation> CurrEntrusts
    {
        // Each read renumbers Index of every non-null entry to its list position, so removals show
        // on the next read. The list must have been assigned, as InitPlayer does, because null is
        // not checked.
        get
        {
            for (int i = 0; i < m_CurrEntrusts.Count; i++)
            {
                if(m_CurrEntrusts[i] != null)
                {
                    m_CurrEntrusts[i].Index = i;
                }                
            }
            return m_CurrEntrusts;
        }
        set
        {
            m_CurrEntrusts = value;
        }
    }

    #endregion

    #region Drift Bottle 漂流瓶

    private static Dictionary<int, NTM_DriftBottle> m_DriftBottleDict = new Dictionary<int, NTM_DriftBottle>();
    public static Dictionary<int, NTM_DriftBottle> DriftBottle { get { return m_DriftBottleDict; } set { m_DriftBottleDict = value; } }

    #endregion

    #region Exploit 功勋
    private static int m_Exploit;
    public static int Exploit { get { return m_Exploit; } set { m_Exploit = value; } }

    #endregion

    #region HERO PICK! Event 英雄抽抽乐

    public static int ShopGrid { get { return m_PlayerInfo.ShopGrid; } set { m_PlayerInfo.ShopGrid = value; } }

    //普通活动
    public static NTM_Event[] Events { get { return m_PlayerInfo.Events; } set { m_PlayerInfo.Events = value; } }

    //特殊活动类型A
    public static NTM_EventA[] EventsA { get { return m_PlayerInfo.EventsA; } set { m_PlayerInfo.EventsA = value; } }

    //特殊活动类型B
    public static NTM_EventB[] EventsB { get { return m_PlayerInfo.EventsB; } set { m_PlayerInfo.EventsB = value; } }

    //特殊活动类型c
    public static NTM_EventC[] EventsC { get { return m_PlayerInfo.EventsC; } set { m_PlayerInfo.EventsC = value; } }

    //特殊活动类型D
    public static NTM_EventD[] EventsD { get { return m_PlayerInfo.EventsD; } set { m_PlayerInfo.EventsD = value; } }

    //特殊活动类型E
    public static NTM_EventE[] EventsE { get { return m_PlayerInfo.EventsE; } set { m_PlayerInfo.EventsE = value; } }

    //兑换活动
    public static List<NTM_Exchange> ExChangeEvents { get { return m_PlayerInfo.ExChangeEvents; } set { m_PlayerInfo.ExChangeEvents = value; } }

    /// <summary>
    /// Adds one exchange to the entry with this key, or appends a new entry with count 1 and Param
    /// −1 when the key is not there yet.
    /// </summary>
    public static void AddExChangeTimes(int key)
    {
        for (int i = 0; i < m_PlayerInfo.ExChangeEvents.Count;i++ )
        {
            if (m_PlayerInfo.ExChangeEvents[i].Key == key)
            {
                m_PlayerInfo.ExChangeEvents[i].ExchangeCount++;
                return;
            }
        }
        NTM_Exchange tmp = new NTM_Exchange();
        tmp.Key = key;
        tmp.ExchangeCount = 1;
        tmp.Param = -1;
        m_PlayerInfo.ExChangeEvents.Add(tmp);
    }

    //跑马灯
    public static NTM_Marquee[] Marquees { get { return m_PlayerInfo.Marquees; } set { m_PlayerInfo.Marquees = value; } }

    //充值类型活动
    public static void RechargeEventFlagSet(int param)
    {
        // Applies a recharge amount to every type A event; other EventIDs are ignored. EventID 3
        // records param as an id in the flag set keyed EventIndex × 10, so event index 7 writes
        // under key 70. EventID 4 adds param to the counter keyed by EventIndex. Copying EventsA
        // into a list requires EventsA not to be null.
        List<NTM_EventA> activity = new List<NTM_EventA>(EventsA);
        for (int i = 0; i < activity.Count; i++)
        {
            if (activity[i].EventID == 3)
            {
                SetFlagByKeyAndId((int)activity[i].EventIndex * 10, param);
            }
            else if(activity[i].EventID == 4)
            {
                AddFlagMap(activity[i].EventIndex, param);
            }
        }
    }

    /// <summary>
    /// Adds param to the counter of each EventID 5 event. UpdateItemChange passes the positive
    /// amount of diamonds spent, so a drop from 300 to 250 adds 50.
    /// </summary>
    public static void DiamondUseEventFlagSet(int param)
    {
        List<NTM_EventA> activity = new List<NTM_EventA>(EventsA);
        for (int i = 0; i < activity.Count; i++)
        {
            if (activity[i].EventID == 5)
            {
                AddFlagMap(activity[i].EventIndex, param);
            }
        }
    }

    #endregion

    #region Friend 好友

    /// <summary>
    /// Scans the full friend list by id once FriendsData holds one. Before that it falls back to
    /// the id list from login, which must not be null then.
    /// </summary>
    public static bool ContainsFriendByPId(int PId)
    {
        if (FriendsData.m_MyFriendList == null)
        {
            return FriendIDs.Contains(PId);
        }
        {
            PELVATIA_FriendInfo[] friendInfo = FriendsData.m_MyFriendList.Friends;
            for (int i = 0; i < friendInfo.Length; ++i)
            {
                if (friendInfo[i].id == PId)
                {
                    return true;
                }
            }
            return false;
        }
    }


    #endregion

    /// <summary>
    /// Copies an array into a new list in order. The array must not be null, and InitPlayer passes
    /// several server arrays in directly.
    /// </summary>
    private static List<T> ConvArrayToList<T>(T[] array)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < array.Length; ++i)
        {
            list.Add(array[i]);
        }
        return list;
    }

    #endregion
    #endregion
    #endregion

    /// <summary>
    /// Missing keys count as zero, so a VIP function never used reads 0.
    /// </summary>
    public static int GetVipCountByKey(int Key)
    {
        if (VipCounts.ContainsKey(Key))
        {
            return VipCounts[Key];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The first use stores 1, and later uses add one each.
    /// </summary>
    public static void AddVipCountByKey(int Key)
    {
        if (VipCounts.ContainsKey(Key))
        {
            VipCounts[Key] = VipCounts[Key] + 1;
        }
        else
        {
            VipCounts.Add(Key, 1);
        }
    }

    /// <summary>
    /// Looks for id in the list recorded for the key; an unknown key reads as false.
    /// </summary>
    public static bool GetFlagByKeyAndId(int key, int id)
    {
        if (m_FlagSetMap.ContainsKey(key))
        {
            return m_FlagSetMap[key].Contains(id);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Appends without checking for an existing id, so the same id can appear twice;
    /// GetFlagByKeyAndId still only reports presence.
    /// </summary>
    public static void SetFlagByKeyAndId(int key, int id)
    {
        if (m_FlagSetMap.ContainsKey(key))
        {
            m_FlagSetMap[key].Add(id);
        }
        else
        {
            List<int> value = new List<int>();
            value.Add(id);
            m_FlagSetMap.Add(key, value);
        }
    }

    /// <summary>
    /// Comparison for List.Sort. When b has index 1 it returns positive, placing that hero ahead of
    /// a. Otherwise higher FightPower sorts first and, at equal power, higher level. FightPower
    /// must be current, and InitPlayer refreshes it just before sorting.
    /// </summary>
    public static int SortHero(NTM_Hero a, NTM_Hero b)
    {
        int aFightness = a.FightPower;
        int bFightness = b.FightPower;
        if (b.index == 1)
            return 1;
        if (aFightness < bFightness)
            return 1;
        if (aFightness == bFightness && a.level < b.level)
            return 1;
        if (aFightness == bFightness && a.level == b.level)
            return 0;
        return -1;
    }

    /// <summary>
    /// Replaces the local player state with the login result: currencies and items, heroes and
    /// lineups, guild summary, time anchors, flags, events, stages and quests. It then loads saved
    /// settings and chat and reports the login. createFlag also reports a new registration, and
    /// json is the raw reply from which events are parsed. Lineups are translated from hero indexes
    /// to ids only after the hero and cannon lists are replaced, and heroes are sorted only after
    /// their power is refreshed.
    /// </summary>
    public static void InitPlayer(PELVATIA_InitPlayer result, bool createFlag, string json = null)
    {
        // ClearData empties the old collections. InitQuest rebuilds quests with initFlag set, so
        // no analytics events fire for quests restored at login.
        ClearData();
        InitQuest(result.CurrMissions, result.MissionsToAccept);

        Lv_Max = GameConfig.playerMaxLv;

        // Server dictionaries go through GlobalTools.ConvDicToDic into int-keyed maps that replace
        // the stored ones.
        m_MultiItems = GlobalTools.ConvDicToDic<int>(result.MultiItems);
        m_ComboSkill = GlobalTools.ConvDicToDic<NTM_ComboSkill>(result.SkillBadges);
        m_VipCounts = GlobalTools.ConvDicToDic<int>(result.VipCounts);
        m_PetSkillTimer = GlobalTools.ConvDicToDic<long>(result.PetSkillTimer);
        m_PetQueueSize = result.PetQueueSize;
        m_PetSkillTimes = GlobalTools.ConvDicToDic<int>(result.PetPoolInfo);
        m_PlayerInfo.Coin = result.baseInfo.Coin;
        // Mop-up tickets, jade, fame and death heads are read as item counts after m_MultiItems
        // has been replaced.
        m_PlayerInfo.MopUpTicket = ItemWrapper.GetItemCount(55002);
        m_PlayerInfo.Jade = ItemWrapper.GetItemCount(50005);
        m_PlayerInfo.Diamond = result.baseInfo.Diamond;
        m_PlayerInfo.Icon = result.Icon;
        m_PlayerInfo.ConsumeMoney = result.ConsumeMoney;
        m_PlayerInfo.Honor = result.Honor;
        m_PlayerInfo.TotalHonor = result.TotalHonor;
        m_PlayerInfo.Fame = ItemWrapper.GetItemCount(50004);
        m_PlayerInfo.Deathhead = ItemWrapper.GetItemCount(50009);
        // TagBuffs is cleared and then replaced by a new map. TagMedalData gets one entry per hero
        // collection row: a zero medal by default, or one built from the server's TagBuffs value
        // for that ID. A row 12 with TagBuffs[12] = 3 ends as NTM_MedalData(3), and a row missing
        // from TagBuffs stays NTM_MedalData(0). A repeated row ID would make Add throw.
        m_PlayerInfo.TagBuffs.Clear();
        m_PlayerInfo.TagMedalData.Clear();
        m_PlayerInfo.TagBuffs = GlobalTools.ConvDicToDic<int>(result.TagBuffs);
        List<tbl_HeroCollectInfo> tagList = GameData.GetHeroCollectInfoAll();
        for (int i = 0; i < tagList.Count;i++ )
        {
            m_PlayerInfo.TagMedalData.Add(tagList[i].ID, new NTM_MedalData(0));
            if (m_PlayerInfo.TagBuffs.ContainsKey(tagList[i].ID))
            {
                m_PlayerInfo.TagMedalData[tagList[i].ID] = new NTM_MedalData(m_PlayerInfo.TagBuffs[tagList[i].ID]);
            }
        }

        // Lists are copied from the server arrays, so all of these must be present. Lineup is
        // copied twice, so TeamBak starts equal to Team but as a separate list.
        m_Heros = ConvArrayToList<NTM_Hero>(result.Heros);
        m_Cannons = ConvArrayToList<NTM_Hero>(result.Cannons);
        m_Equips = ConvArrayToList<NTM_Equipment>(result.Equips);
        m_Pets = ConvArrayToList<NTM_Pet>(result.Pets);
        m_Team = ConvArrayToList<int>(result.Lineup);
        m_TeamBak = ConvArrayToList<int>(result.Lineup);

        // 计算表哥的 cap and Pep
        m_PlayerInfo.MaxCoin = HeroWrapper.CoinLimit;
        m_PlayerInfo.MaxJade = HeroWrapper.JadeLimit;

        // 设置签到的信息
        UI_DailyReward.s_TotalSignTimes = result.TotalSignTimes;

        // The int flag counters are replaced, while RechargeLimit keeps its previous map when the
        // server sends none.
        m_FlagMap = GlobalTools.ConvDicToDic<int>(result.FlagMap);
        if (result.RechargeLimit != null)
        {
            m_PlayerInfo.RechargeLimit = result.RechargeLimit;
        }
        m_PlayerInfo.RechargeMoney = result.RechargeMoney;
        m_PlayerInfo.CreateTime = result.CreateTime;

        // Only the guild summary fields are copied into the existing GuildInfo; GuildMember is not
        // filled here.
        m_GuildInfo.GuildId = result.gid;
        m_GuildInfo.GuildName = result.GuildName;
        m_GuildInfo.GuildIcon = result.GuildIcon;
        m_GuildInfo.GuildPos = result.GuildPos;
        m_GuildInfo.GuildLev = result.GuildLev;
        m_GuildInfo.GuildApplyNum = result.GuildApplyNum;

        m_GoblinShopTime = result.GoblinShopTime;

        m_ActiveInfo = result.ActiveInfo;
        m_ActiveIndex = result.ActiveIndex;
        m_ArenaReward = result.ArenaReward;
        m_ArenaPoint = result.ArenaPoint;
        StateData.NextFreeTime = result.NextFreeTime;
        m_WarReportCount = result.WarReportCount;

        // 设置掠夺其他玩家的阵容信息
        if (result.AtkLineup != null)
        {
            // The server sends hero indexes; each becomes that hero's id, and an index with no
            // hero becomes 0. The attack team is replaced only when AtkLineup is present.
            List<int> rawList = ConvArrayToList<int>(result.AtkLineup);
            List<int> newList = new List<int>();
            for (int i = 0; i < rawList.Count; ++i)
            {
                if (HeroWrapper.GetHeroByIndex(rawList[i]) != null)
                    newList.Add(HeroWrapper.GetHeroByIndex(rawList[i]).id);
                else
                    newList.Add(0);
            }
            m_RobGoldAttackTeam = newList;
        }
        // Defense teams are rebuilt from scratch. Each slot index is tried as a hero first, then
        // as a cannon whose table ID comes from GameData.FindCannonInfo, and otherwise becomes 0.
        m_RobGoldDefenseTeam.Clear();
        for (int i = 0; result.DefLineup != null && i < result.DefLineup.Length; i++)
        {
            List<int> rawList = ConvArrayToList<int>(result.DefLineup[i]);
            List<int> newList = new List<int>();
            for (int j = 0; j < rawList.Count; ++j)
            {
                if (HeroWrapper.GetHeroByIndex(rawList[j]) != null)
                    newList.Add(HeroWrapper.GetHeroByIndex(rawList[j]).id);
                else if(HeroWrapper.GetCannonByIndex(rawList[j])!= null)
                {
                    NTM_Hero cannon = HeroWrapper.GetCannonByIndex(rawList[j]);
                    newList.Add(GameData.FindCannonInfo(cannon.id).ID);
                }
                else
                    newList.Add(0);
            }
            m_RobGoldDefenseTeam.Add(newList);
        }
        //new edition PvP member lineup
        m_ArenaDefTeam.Clear();
        // A present PvPLineup gives six zero slots, and each positive index is then replaced by
        // its hero id. PvPLineup may hold at most six entries. Every positive index and PvPLeader
        // must name an existing hero, because the id is read without a null check. Without
        // PvPLineup the arena team stays empty.
        if (result.PvPLineup != null)
        {
            for (int i = 0; i < 6; i++)
            {
                m_ArenaDefTeam.Add(0);
            }
        }
        for (int i = 0; result.PvPLineup != null && i < result.PvPLineup.Length; ++i)
        {
            if (result.PvPLineup[i] > 0)
                m_ArenaDefTeam[i] = HeroWrapper.GetHeroByIndex(result.PvPLineup[i]).id;
        }
        m_ArenaDefTeamLeader = HeroWrapper.GetHeroByIndex(result.PvPLeader).id;
        Debug.Log("result.PvPLeader" + result.PvPLeader);

        // The world boss team follows the arena pattern but leaves 0 for indexes with no hero. The
        // leader is left unchanged when BossLeader does not resolve.
        m_WorldBossTeam.Clear();
        if (result.BossLineup != null)
        {
            for (int i = 0; i < 6; i++)
            {
                m_WorldBossTeam.Add(0);
            }
        }
        for (int i = 0; result.BossLineup != null && i < result.BossLineup.Length; ++i)
        {
            if (result.BossLineup[i] > 0)
            {
                NTM_Hero hero = HeroWrapper.GetHeroByIndex(result.BossLineup[i]);
                if (hero != null)
                    m_WorldBossTeam[i] = hero.id;
            }
        }
        NTM_Hero bossLeader = HeroWrapper.GetHeroByIndex(result.BossLeader);
        if (bossLeader != null)
            m_WorldBossTeamLeader = bossLeader.id;

        Debug.Log("result.PvPLeader" + result.PvPLeader);
        m_ArenaDefTeamLeader = HeroWrapper.GetHeroByIndex(result.PvPLeader).id;
        // Aura values are copied as given, without index translation.
        m_RobGoldDefenseTeamAura.Clear();
        for (int i = 0; result.DefAura != null && i < result.DefAura.Length; ++i)
        {
            m_RobGoldDefenseTeamAura.Add(result.DefAura[i]);
        }

        // The attack leader changes only when its index resolves to a hero. Defense leaders are
        // translated index by index like the defense teams, with unknown ones becoming 0.
        if (HeroWrapper.GetHeroByIndex(result.AtkLeader) != null)
        {
            m_RobGoldAttackTeamLeader = HeroWrapper.GetHeroByIndex(result.AtkLeader).id;
        }
        if (result.DefLeader != null)
        {
            List<int> rawList = ConvArrayToList<int>(result.DefLeader);
            List<int> newList = new List<int>();
            for (int i = 0; i < rawList.Count; ++i)
            {
                if (HeroWrapper.GetHeroByIndex(rawList[i]) != null)
                    newList.Add(HeroWrapper.GetHeroByIndex(rawList[i]).id);
                else
                    newList.Add(0);
            }
            m_RobGoldDefenseTeamLeader = newList;
        }
        // A leader of 0 from the server falls back to hero index 1, and the backup leader starts
        // equal to it.
        m_Badges = ConvArrayToList<NTM_Badge>(result.PropertyBadges);
        m_LeaderIndex = result.Leader == 0 ? 1 : result.Leader;
        m_LeaderIndexBak = m_LeaderIndex;
        // These go through properties; ActiveStar in particular must, so that checkData stays
        // satisfied.
        NickName = result.baseInfo.Name;
        VipLevel = result.baseInfo.VipLv;
        Title = result.baseInfo.Title;

        StageStar = result.StageStar;
        ActiveStar = result.ActiveStar;

        // Without a saved pet lineup, one zero slot is made per pet slot. A saved lineup is taken
        // as is and resized later by the PetLineup getter.
        if (result.PetLineup == null)
        {
            m_PetLineup = new List<int>();
            int petCount = HeroWrapper.GetPetProtectNum();
            for (int i = 0; i < petCount; ++i)
            {
                m_PetLineup.Add(0);
            }
        }
        else
        {
            m_PetLineup = ConvArrayToList<int>(result.PetLineup);
        }

        m_PlayerInfo.PID = result.pid;
        m_PlayerInfo.UID = result.uid;
        // Settings are kept per player: PID 123 gives ABSavePath followed by GameSetting_123.dat.
        // This must be set before GameSetting.LoadAll below.
        GameSetting.FilePath = GameSetting.ABSavePath + "GameSetting_" + PID + ".dat";
        // Server time and local real time are captured together as the anchors SystemTime uses,
        // and the time-zone offset is stored alongside them.
        m_PlayerInfo.StartServerTimeMs = result.SystemTime;
        m_PlayerInfo.StartServerTimeArea = result.TimeOffset;
        m_PlayerInfo.HangUpTime = result.HangUpTime;
        m_PlayerInfo.StartGameTimeMs = (long)Time.realtimeSinceStartup * 1000;
        // Both 64-bit flag words are unpacked into their bit maps.
        m_PlayerInfo.FlagValue = result.FlagValue;
        m_PlayerInfo.FlagValueEx = result.FlagValueEx;

        m_PlayerInfo.PowerInfo.SkillPoint = result.baseInfo.powerInfo.SkillPoint;
        m_PlayerInfo.PowerInfo.LastSkillPointUpdate = result.baseInfo.powerInfo.LastSkillPointUpdate;
        m_PlayerInfo.PowerInfo.PvPPower = result.baseInfo.powerInfo.PvPPower;
        // PvE power is restored as a stored base plus its timestamp, so PvEPower can add
        // regeneration since the server's last update; the limit comes from HeroWrapper.
        m_PlayerInfo.PowerInfo.MaxPvEPower = HeroWrapper.PowerLimit;

        m_PlayerInfo.m_BasePVEPower = result.baseInfo.powerInfo.CurPvEPower;
        m_PlayerInfo.m_LastPowerUpdate = result.baseInfo.powerInfo.LastPowerUpdate;

        m_PlayerInfo.LastStage = result.LastStage;
        m_PlayerInfo.FreeBodgeCount = result.FreeBodgeCount;
        m_PlayerInfo.NextBodgeNPC = result.NextBodgeNPC;

        SetLastLoginPlayers(result.Lastloginplayers);

        m_NewMailCount = result.NewMailCount;

        m_MaxTowerLayer = result.MaxTowerLayer;
        m_MaxTowerStar = result.MaxTowerStar;
        m_CurTowerLayer = result.CurTowerLayer;

        // FriendIDs, LoginNotice and CurrEntrusts are copied with ToList, so the server must send
        // them, even when empty.
        m_FriendIDs = result.FriendIDs.ToList();

        m_PlayerInfo.ShopGrid = result.ShopGrid;

        // Events come from json and are sorted by m_ID. 11 goes to type B, 15 and 16 to C, and 14
        // only into the shopping guide. 18 and 19 go to the normal list, with 18 also appended to
        // UI_NewHero.s_Events. 20 and 21 go to D, 22 to E, and any other id to type A, so id 16
        // becomes an NTM_EventC and id 5 an NTM_EventA.
        List<NTM_Event> Events = new List<NTM_Event>();
        List<NTM_EventA> EventsA = new List<NTM_EventA>();
        List<NTM_EventB> EventsB = new List<NTM_EventB>();
        List<NTM_EventC> EventsC = new List<NTM_EventC>();
        List<NTM_EventD> EventsD = new List<NTM_EventD>();
        List<NTM_EventE> EventsE = new List<NTM_EventE>();

        List<UniqueEventAssist> eventsLists = GameJson.ToUniqueEventList(json);
        for (int i = 0; i < eventsLists.Count; ++i)
        {
            Debug.Log("strjson: "+eventsLists[i].m_Json);
            if (eventsLists[i].m_ID == 11)
            {
                EventsB.Add(GameJson.ToObject<NTM_EventB>(eventsLists[i].m_Json));
            }
            else if (eventsLists[i].m_ID == 15 || eventsLists[i].m_ID == 16)
            {
                EventsC.Add(GameJson.ToObject<NTM_EventC>(eventsLists[i].m_Json));
            }
            else if (eventsLists[i].m_ID == 14)
            {
                UI_ShoppingGuide.s_ShoppingGuide = GameJson.ToObject<NTM_ShoppingGuide>(eventsLists[i].m_Json);
            }
            else if (eventsLists[i].m_ID == 18
                || eventsLists[i].m_ID == 19)
            {
                if (eventsLists[i].m_ID == 18)
                    UI_NewHero.s_Events.Add(GameJson.ToObject<NTM_Event>(eventsLists[i].m_Json));
                Events.Add(GameJson.ToObject<NTM_Event>(eventsLists[i].m_Json));
            }
            else if (eventsLists[i].m_ID == 20
                || eventsLists[i].m_ID == 21)
            {
                EventsD.Add(GameJson.ToObject<NTM_EventD>(eventsLists[i].m_Json));
            }
            else if (eventsLists[i].m_ID == 22)
            {
                EventsE.Add(GameJson.ToObject<NTM_EventE>(eventsLists[i].m_Json));
            }
            else
            {
                EventsA.Add(GameJson.ToObject<NTM_EventA>(eventsLists[i].m_Json));
            }
        }

        // Every event array is replaced, even when empty, so events from an earlier login do not
        // remain.
        m_PlayerInfo.Events = Events.ToArray();
        m_PlayerInfo.EventsA = EventsA.ToArray();
        m_PlayerInfo.EventsB = EventsB.ToArray();
        m_PlayerInfo.EventsC = EventsC.ToArray();
        m_PlayerInfo.EventsD = EventsD.ToArray();
        m_PlayerInfo.EventsE = EventsE.ToArray();
        m_PlayerInfo.Marquees = result.Marquees;

        m_PlayerInfo.ExChangeEvents = result.ExChangeEvents;

        // Flag sets arrive as arrays per key and are stored as lists, so SetFlagByKeyAndId can
        // append to them.
        Dictionary<int, int[]> tmpMap = GlobalTools.ConvDicToDic<int[]>(result.FlagSetMap);
        m_FlagSetMap.Clear();
        foreach(KeyValuePair<int, int[]> keyValue in tmpMap)
        {
            m_FlagSetMap.Add(keyValue.Key,keyValue.Value.ToList());
        }

        CoroutineHost.LoginTime = GlobalTools.GetDayHourMinSec(result.SystemTime);
        // The extra spy count is drawn from a generator seeded with the two GetNowMonthAndDay
        // values as first × 10000 + second × 100, so the same pair always gives the same draw. The
        // previous seed is saved and restored so other random use is not disturbed. The integer
        // RandomRange excludes 59, so the draw is 30 to 58, mapped to 3 for 30–39, 4 for 40–49 and
        // 5 for 50–58.
        int seedTemp = UnityEngine.Random.seed;
        List<int> monthAndDay = GlobalTools.GetNowMonthAndDay();
        UnityEngine.Random.seed = monthAndDay[0] * 10000 + monthAndDay[1] * 100;
        int pSpy = UnityEngine.Random.RandomRange(30, 59);
        if (pSpy >= 30 && pSpy < 40)
        {
            pSpy = 3;
        }
        else if (pSpy >= 40 && pSpy < 50)
        {
            pSpy = 4;
        }
        else if(pSpy >= 50 && pSpy < 60)
        {
            pSpy = 5;
        }
        // SpyTimes is attacked times plus the server spy times plus that extra: 2 + 1 + 4 = 7.
        m_SpyTimes = result.AttackedTimes + result.SpyTimes + pSpy;
        UnityEngine.Random.seed = seedTemp;
        m_AttackedTimes = result.AttackedTimes;
        m_DeltaExploit = result.DeltaExploit;
        m_LoginNotice = result.LoginNotice.ToList();
        m_CurrEntrusts = result.CurrEntrusts.ToList();

        // Exploit is stored 1000 below the server value, so 1500 becomes 500.
        m_Exploit = result.Exploit - 1000;

        // Bottles are written into the existing dictionary by index, and a repeated index keeps
        // the last bottle. A missing Bottles array is skipped.
        for (int i = 0; (result.Bottles != null) && i < result.Bottles.Length; i++)
        {
            m_DriftBottleDict[result.Bottles[i].index] = result.Bottles[i];
        }

        // Each AllStages entry maps stage id strings to stars. Ids go through int.Parse, so a
        // non-numeric key throws, and a later duplicate id overwrites an earlier one. Play counts
        // start at 0 with a cap of 5 until StagesCount below.
        m_AllStages = new Dictionary<int, StageDynamic>();
        for (int index = 0; index < result.AllStages.Length;index++ )
        {
            foreach(KeyValuePair<string, int> keyValue in result.AllStages[index])
            {
                StageDynamic stage = new StageDynamic();

                int id = int.Parse(keyValue.Key);

                stage.id = id;
                stage.stars = keyValue.Value;
                stage.timesMax = 5;
                stage.timesPlayed = 0;
                m_AllStages[id] = stage;
            }
        }

        // Renamed skills are registered per hero id. SkillNameEx, unless null or the literal text
        // null, is registered under the MorphID that GameData returns for HeroWrapper.Player's id
        // and SuperClass.
        for (int i = 0; i < m_Heros.Count;i++ )
        {
            if (m_Heros[i].SkillName != null)
            {
                SkillWrapper.AddPlayerSkillNameChange(m_Heros[i].id, m_Heros[i].SkillName);
            }

            if (m_Heros[i].SkillNameEx != null && !m_Heros[i].SkillNameEx.Equals("null"))
            {
                NTM_Hero nPlayer = HeroWrapper.Player;
                tbl_MorphInfo tblMorphInfo = GameData.GetMorphInfoByIdAndRare(nPlayer.id, nPlayer.SuperClass);
                SkillWrapper.AddPlayerSkillNameChange(tblMorphInfo.MorphID, m_Heros[i].SkillNameEx);
            }
        }

        // Play counts: stages whose StageWrapper entry has StageIndex 0 or less are updated in
        // m_AllStages, with a count-only entry created when absent. Other stages go to
        // StageWrapper.AddActivityInfo as activity stages.
        foreach (KeyValuePair<string, int> keyValue in result.StagesCount)
        {
            int id = int.Parse(keyValue.Key);
            if (StageWrapper.FindStage(id).StageIndex <= 0)
            {
                if (m_AllStages.ContainsKey(id))
                {
                    m_AllStages[id].timesPlayed = keyValue.Value;
                }
                else 
                {
                    m_AllStages[id] = new StageDynamic();
                    m_AllStages[id].timesPlayed = keyValue.Value;
                }
            }
            else 
            {
                StageWrapper.AddActivityInfo(new StageDynamic(){id = id, timesPlayed = keyValue.Value});
            }
            StageWrapper.SetActivityInfo(m_AllStages[id]);
        }
        // Cooldowns and buy limits are merged into the existing dictionaries with parsed keys;
        // missing maps are skipped.
        if (result.StageCD != null)
        {
            foreach (KeyValuePair<string, long> keyValue in result.StageCD)
            {
                int id = int.Parse(keyValue.Key);
                m_StageCD[id] = keyValue.Value;
            }
        }

        if (result.BuyLimitCount != null)
        {
            foreach (KeyValuePair<string, int> keyValue in result.BuyLimitCount)
            {
                int id = int.Parse(keyValue.Key);
                m_BuyLimitCount[id] = keyValue.Value;
            }
        }

        // Fight power is refreshed for all heroes before sorting, because SortHero orders by it.
        HeroWrapper.RefreshAllHeroFightPower(null);
        m_Heros.Sort(SortHero);

        // Sign-in and luxury reward state are passed straight to the UI classes and are not stored
        // here.
        UI_DailyReward.SetSigninAwardData(new PELVATIA_SigninAward()
        {
            SignFlag = result.SignFlag,
            SignTimes = result.SignTimes,
            DoubleFlag = result.DoubleFlag,
            Award = result.Award
        });

        UI_LuxuryReward.SetLuxuryRewardData(new PELVATIA_LuxuryAward()
        {
            SignTimesEx = result.SignTimesEx,
            SignRechargeTimes = result.SignRechargeTimes,
            AwardEx = result.AwardEx
        });

        // Saved settings for this PID are loaded. Then up to eight public chat lines and up to 100
        // private chat slots are appended to the current lists. A private slot counts when its
        // content is neither null nor empty.
        GameSetting.LoadAll();
        for (int i = 0; i < 8; ++i)
        {
            if (GameSetting.GetValue("UI_MainUI", "OldContent" + i) != null)
            {
                ChatContent.Add(GameSetting.GetValue("UI_MainUI", "OldContent" + i));
            }
        }
        for (int i = 0; i < 100; ++i)
        {
            string values = GameSetting.GetValue("UI_MainUI", "PrivateChatContent" + i);
            if (values != String.Empty && values != null)
            {
                NTM_ChatInfo chat = GameSettingToChatInfo(i);
                PrivateChatContent.Add(chat);
            }
        }

        // The account id for the analytics helper joins the server id with the last six digits of
        // PID: server 3 and PID 12345678 give 3 followed by 345678, that is 3345678.
        string Django_channelID = UI_GameServer.s_ServerID + (PID % 1000000).ToString();
        TalkingGameHelper.SetAccount(Django_channelID);
        TalkingGameHelper.SetGameServer(UI_GameServer.s_ServerID.ToString());
        TalkingGameHelper.SetAccountName(NickName);
        TalkingGameHelper.SetLevel(HeroWrapper.Player.level);

        string Django_AccountID = ChannelUserID;
        string Django_GameUserID = PID.ToString();
        string Django_GameUserName = NickName;
        string Django_GameZone = UI_GameServer.s_ServerID.ToString();
        // Registration is reported only for a newly created character; login is reported on every
        // call.
        if (createFlag)
        {
            ChannelHelper.PluginOnRegister(Django_AccountID,
                                            Django_GameUserID,
                                            Django_GameUserName,
                                            Django_GameZone);
        }
        ChannelHelper.PluginOnLogin(Django_AccountID,
                                        Django_GameUserID,
                                        Django_GameUserName,
                                        Django_GameZone);
    }

    /// <summary>
    /// Rebuilds one private chat message from the settings keys for that slot number. Every numeric
    /// field goes through int.Parse or long.Parse, so each must be stored for the slot or the call
    /// throws.
    /// </summary>
    static NTM_ChatInfo GameSettingToChatInfo(int index)
    {
        NTM_ChatInfo chat = new NTM_ChatInfo()
        {
            Content = GameSetting.GetValue("UI_MainUI", "PrivateChatContent" + index), 
            Name = GameSetting.GetValue("UI_MainUI", "PrivateChatName" + index),
            TargetName = GameSetting.GetValue("UI_MainUI", "PrivateChatTargetName" + index),
            Time = long.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatTime" + index)),
            Leader = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatLeader" + index)),
            Viplv = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatViplv" + index)),
            Id = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatId" + index)),
            Lv = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatLv" + index)), 
            TargetID = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatTargetID" + index)),
            TargetLv = int.Parse(GameSetting.GetValue("UI_MainUI", "PrivateChatTargetLv" + index)),
        };

        return chat;
    }

    /// <summary>
    /// Applies a base info block. Coin goes to the item store under 50002 instead of the Coin
    /// field, and the PowerInfo object itself is replaced by the given one.
    /// </summary>
    private static void InitBaseInfo(NTM_BaseInfo info)
    {
        NickName = info.Name;
        Exp = info.Exp;
        VipLevel = info.VipLv;
        ItemWrapper.SetItem(50002, info.Coin);
        Diamond = info.Diamond;
        m_PlayerInfo.PowerInfo = info.powerInfo;
    }

    /// <summary>
    /// Merges exchange records by Key: a matching entry is replaced by the new object, and an
    /// unknown key is appended. With stored keys 1 and 2, an update with keys 2 and 5 replaces 2
    /// and adds 5.
    /// </summary>
    public static void UpdateExchanges(NTM_Exchange[] exchanges)
    {
        for (int i = 0; i < exchanges.Length; ++i)
        {
            bool bFountTag = false;
            for (int j = 0; j < ExChangeEvents.Count; ++j)
            {
                if (ExChangeEvents[j].Key == exchanges[i].Key)
                {
                    ExChangeEvents[j] = exchanges[i];
                    bFountTag = true;
                    break;
                }
            }
            if (bFountTag)
                continue;

            ExChangeEvents.Add(exchanges[i]);
        }
    }
    private static void InitQuest(NTM_Mission[] currMissions, int[] missionsToAccept)
    {
        m_QuestsInfo.ClearQuests();
        UpdateQuests(currMissions, missionsToAccept, true);
    }

    /// <summary>
    /// Applies the server's current mission states. Missions whose table Genre is 4 are stored in
    /// whatever state they have, Rewarded included. All others skip Started, store Accepted or
    /// Finished, and drop Rewarded from the list. A null array returns before the main UI refresh.
    /// </summary>
    public static void UpdateQuestsCur(NTM_Mission[] CurrMissions, bool initFlag = false)
    {
        if (CurrMissions == null) return;
        for (int i = 0; i < CurrMissions.Length; ++i)
        {
            NTM_Mission mission = CurrMissions[i];
            tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(mission.MissionID);
            if (questInfo != null && questInfo.Genre == 4)       //武魂任务
            {
                QuestInfo quest = m_QuestsInfo.FindQuest(mission.MissionID);
                bool isChanged = false;

                if (quest != null)
                {
                    isChanged = ((int)quest.state != mission.State);
                    quest.state = (QuestState)mission.State;
                    quest.schedule = mission.Schedule;
                }
                else
                {
                    isChanged = true;
                    quest = new QuestInfo();
                    quest.id = mission.MissionID;
                    quest.state = (QuestState)mission.State;
                    quest.schedule = mission.Schedule;
                    m_QuestsInfo.AddQuest(quest);
                }
                // Outside login, a new quest or a state change is reported to analytics as 800000
                // + id followed by the quest number, so id 12 gives 800012-任务12号. The tag is
                // Accept when the state is Accepted and Finish for any other state.
                if (!initFlag && isChanged)
                {
                    if (mission.State == (int)QuestState.Accepted)//任务接受
                        TalkingGameHelper.OnEvent(String.Format("{0}-任务{1}号", 800000 + mission.MissionID, mission.MissionID), "Accept");
                    else
                        TalkingGameHelper.OnEvent(String.Format("{0}-任务{1}号", 800000 + mission.MissionID, mission.MissionID), "Finish");
                }
                
            }
            else
            {
                // For other genres, Started missions are skipped here; UpdateQuestsNew handles
                // quests to accept.
                switch ((QuestState)mission.State)
                {
                    case QuestState.Started: break;
                    case QuestState.Accepted:
                    case QuestState.Finished:
                        {
                            bool isChanged = false;
                            QuestInfo quest = m_QuestsInfo.FindQuest(mission.MissionID);
                            if (quest != null)
                            {
                                isChanged = ((int)quest.state != mission.State);
                                quest.state = (QuestState)mission.State;
                                quest.schedule = mission.Schedule;
                            }
                            else
                            {
                                isChanged = true;
                                quest = new QuestInfo();
                                quest.id = mission.MissionID;
                                quest.state = (QuestState)mission.State;
                                quest.schedule = mission.Schedule;
                                m_QuestsInfo.AddQuest(quest);
                            }
                            if (!initFlag && isChanged)
                            {
                                if (mission.State == (int)QuestState.Accepted)//任务接受
                                    TalkingGameHelper.OnEvent(String.Format("{0}-任务{1}号", 800000 + mission.MissionID, mission.MissionID), "Accept");
                                else
                                    TalkingGameHelper.OnEvent(String.Format("{0}-任务{1}号", 800000 + mission.MissionID, mission.MissionID), "Finish");
                            }
                            break;
                        }
                    case QuestState.Rewarded:
                        m_QuestsInfo.RemoveQuest(mission.MissionID);
                        break;
                }
            }
        }
        if (UI_MainUI.m_uiMainUI != null)
            UI_MainUI.m_uiMainUI.RefreshControlText();
    }

    /// <summary>
    /// Marks every id in MissionsToAccept as Started: an existing entry keeps its schedule, and a
    /// new one starts at 0. A null array changes nothing.
    /// </summary>
    public static void UpdateQuestsNew(int[] MissionsToAccept, bool initFlag)
    {
        //新任务的process
        if (MissionsToAccept != null)
        {
            for (int i = 0; i < MissionsToAccept.Length; ++i)
            {
                int questID = MissionsToAccept[i];
                QuestInfo quest = m_QuestsInfo.FindQuest(questID);

                if (quest != null)
                {
                    quest.state = QuestState.Started;
                }
                else
                {
                    quest = new QuestInfo();
                    quest.id = questID;
                    quest.state = QuestState.Started;
                    quest.schedule = 0;
                    m_QuestsInfo.AddQuest(quest);
                }
            }
        }
    }

    /// <summary>
    /// Picks the first Genre 3 quest not yet rewarded, in list order, as the main quest. With none
    /// it only logs an error, and m_CurQuest keeps its old value, which is null after ResetData.
    /// </summary>
    private static void UpdateMainQuestCur()
    {
        for (int i = 0; i < m_QuestsInfo.Count; ++i)
        {
            QuestInfo quest = m_QuestsInfo.Quests[i];
            if (quest.info != null && quest.info.Genre == 3 && quest.state != QuestState.Rewarded)
            {
                m_QuestsInfo.m_CurQuest = quest;
                return;
            }
        }
        Debug.LogError("UpdateMainQuestCur failed");
    }

    /// <summary>
    /// States are applied first, then new quests are added, and only then is the main quest picked,
    /// so a quest added in this same update can become main.
    /// </summary>
    public static void UpdateQuests(NTM_Mission[] curMissions, int[] missionsToAccept, bool initFlag = false)
    {
        UpdateQuestsCur(curMissions, initFlag);
        UpdateQuestsNew(missionsToAccept, initFlag);
        UpdateMainQuestCur();
    }

    /// <summary>
    /// Returns QuestState.Error for an id not in the list, which includes non-Genre-4 quests
    /// removed on Rewarded.
    /// </summary>
    public static QuestState GetQuestStateByID(int id)
    {
        QuestInfo questInfo = m_QuestsInfo.FindQuest(id);
        return questInfo != null ? questInfo.state : QuestState.Error;
    }

    #region FlagMap
    /// <summary>
    /// Int counters by key, separate from PlayerInfo's bool bit map. The map is filled from the
    /// server at login and raised by the recharge and diamond event setters.
    /// </summary>
    private static Dictionary<int, int> m_FlagMap = new Dictionary<int, int>();

    public static int GetFlagMapByKey(int key)
    {
        if (m_FlagMap.ContainsKey(key))
            return m_FlagMap[key];
        else
            return 0;

    }

    /// <summary>
    /// Adds count to the key's counter, creating it with count when absent; the default 0 just
    /// creates the key.
    /// </summary>
    public static void AddFlagMap(int key, int count = 0)
    {
        if (m_FlagMap.ContainsKey(key))
            m_FlagMap[key] += count;
        else
            m_FlagMap.Add(key, count);
    }

    /// <summary>
    /// Key to the list of ids recorded for it, used by GetFlagByKeyAndId and SetFlagByKeyAndId.
    /// </summary>
    private static Dictionary<int, List<int> > m_FlagSetMap = new Dictionary<int, List<int> >();
    #endregion

    #region Reward
    /// <summary>
    /// Applies an item change from the server and returns every item's net change. Multi holds new
    /// totals, so each change is the new total minus the current count, taken before
    /// ItemWrapper.SetItem stores the total. Unique items listed in strJson are added one at a time
    /// to the hero, pet, equipment, badge or cannon stores. Battle reward fields are reset at the
    /// start and filled with the gains.
    /// </summary>
    public static Dictionary<int, int> UpdateItemChange(NTM_ItemChange itemChange, string strJson)
    {
        m_BattleRewards.Items = new Dictionary<int, int>();
        m_BattleRewards.BadgesDic = new Dictionary<int, int>();
        m_BattleRewards.Coin = 0;
        m_BattleRewards.Diamond = 0;
        m_BattleRewards.Fame = 0;

        Dictionary<int, int> curItemChangeALL = new Dictionary<int, int>();
        if (itemChange != null)
        {
            Dictionary<string, int> items = itemChange.Multi;
            if (items != null)
            {
                foreach (KeyValuePair<string, int> keyValue in items)
                {
                    int itemId = int.Parse(keyValue.Key);
                    // Holding 120 of an item with a new total of 150 gives a change of 30.
                    int count = keyValue.Value - ItemWrapper.GetItemCount(itemId);


                    if (curItemChangeALL.ContainsKey(itemId))
                    {
                        curItemChangeALL[itemId] += count;
                    }
                    else
                    {
                        curItemChangeALL.Add(itemId, count);
                    }

                    // Item 55006 is recorded in Items whatever the sign of its change.
                    if (itemId == 55006)
                    {
                        if (m_BattleRewards.Items.ContainsKey(55006))
                        {
                            m_BattleRewards.Items[itemId] = count;
                        }
                        else
                        {
                            m_BattleRewards.Items.Add(itemId, count);
                        }
                    }

                    // Positive changes fill the reward fields: 50002 coin, 50003 diamond, 50004
                    // fame, 50005 jade. Jade and all other items also go into Items.
                    if (count > 0)
                    {
                        if (itemId == 50002)        //coin
                            m_BattleRewards.Coin = count;
                        else if (itemId == 50003)   //diamond
                        {
                            int Resttemp = m_BattleRewards.Diamond - count;    //结果差值，如有消耗计入消耗
                            if (Resttemp < 0){ ConsumeMoney -= Resttemp; }

                            m_BattleRewards.Diamond = count;
                        }
                        else if (itemId == 50004)//fame
                            m_BattleRewards.Fame = count;
                        else if (itemId == 50005)//jade
                        {
                            m_BattleRewards.Jade = count;
                            if (m_BattleRewards.Items.ContainsKey(itemId))
                            {
                                m_BattleRewards.Items[itemId] = count;
                            }
                            else
                            {
                                m_BattleRewards.Items.Add(itemId, count);
                            }
                        }
                        else
                        {
                            if (m_BattleRewards.Items.ContainsKey(itemId))
                            {
                                m_BattleRewards.Items[itemId] = count;
                            }
                            else
                            {
                                m_BattleRewards.Items.Add(itemId, count);
                            }
                        }
                    }
                    else if (itemId == 50003)
                    {
                        // A diamond change of zero or less adds the amount spent to ConsumeMoney
                        // and the diamond events. Going from 300 to 250 gives count −50, raising
                        // ConsumeMoney by 50 and calling DiamondUseEventFlagSet(50).
                        ConsumeMoney -= count;
                        DiamondUseEventFlagSet(-count);
                    }

                    // The new total is stored only after the change has been worked out from the
                    // old count.
                    ItemWrapper.SetItem(itemId, keyValue.Value);

                }
            }
            // Each unique item adds 1 to its id in the result, and its id range picks the store.
            // 10001–19999 are heroes and 40001–49999 pets. 30001–39999 are equipment, also counted
            // in Items. 70000–79999 are badges, counted by badge id in BadgesDic. 80001–89999 are
            // cannons, and any other id is only logged. Two copies of equipment 30005 give
            // Items[30005] = 2.
            List<UniqueItemAssist> uniqueItemLists = GameJson.ToUniqueItemList(strJson);
            for (int i = 0; i < uniqueItemLists.Count; ++i)
            {
                int itemId = uniqueItemLists[i].m_ID;
                string json = uniqueItemLists[i].m_Json;
                if (curItemChangeALL.ContainsKey(itemId))
                {
                    curItemChangeALL[itemId] += 1;
                }
                else
                {
                    curItemChangeALL.Add(itemId, 1);
                }

                if (itemId >= 10001 && itemId < 20000)      //hero
                {
                    HeroWrapper.AddHero(GameJson.ToObject<NTM_Hero>(json));
                }
                else if (itemId > 40000 && itemId < 50000)        //Pet
                {
                    HeroWrapper.AddPet(GameJson.ToObject<NTM_Pet>(json));
                }
                else if (itemId >= 30001 && itemId < 40000)    //equip
                {
                    EquipWrapper.AddEquip(GameJson.ToObject<NTM_Equipment>(json));
                    if (m_BattleRewards.Items.ContainsKey(itemId))
                    {
                        m_BattleRewards.Items[itemId]++;
                    }
                    else
                    {
                        m_BattleRewards.Items.Add(itemId, 1);
                    }
                }
                else if (itemId >= 70000 && itemId < 80000)     //badge
                {
                    SkillWrapper.AddBadge(GameJson.ToObject<NTM_Badge>(json));
                    NTM_Badge tmp = GameJson.ToObject<NTM_Badge>(json);
                    if (m_BattleRewards.BadgesDic.ContainsKey(tmp.id))
                    {
                        m_BattleRewards.BadgesDic[tmp.id]++;
                    }
                    else
                    {
                        m_BattleRewards.BadgesDic.Add(tmp.id, 1);
                    }
                }
                else if (itemId > 80000 && itemId < 90000)     //cannon
                {
                    HeroWrapper.AddCannon(GameJson.ToObject<NTM_Hero>(json));
                }
                else
                {
                    Debug.LogError("Unique items id: " + itemId + " error!");
                }
            }
        }

        // ItemsAll holds the same dictionary that is returned, so a change to one shows in the
        // other.
        m_BattleRewards.ItemsAll = curItemChangeALL;
        return curItemChangeALL;
    }

    // Battle Rewards
    public static BattleRewards BattleRewardData
    {
        get { return m_BattleRewards; }
        set { m_BattleRewards = value; }
    }

    public static int BattleRewardsCoin
    {
        get { return m_BattleRewards.Coin; }
        set { m_BattleRewards.Coin = value; }
    }

    public static int BattleRewardsFame
    {
        get { return m_BattleRewards.Fame; }
        set { m_BattleRewards.Fame = value; }
    }
    public static int BattleRewardsDiamond
    {
        get { return m_BattleRewards.Diamond; }
        set { m_BattleRewards.Diamond = value; }
    }
    public static int BattleRewardsJade
    {
        get { return m_BattleRewards.Jade; }
        set { m_BattleRewards.Jade = value; }
    }
    public static Dictionary<int, int> BattleRewardsItems
    {
        get { return m_BattleRewards.Items; }
    } 

    public static Dictionary<int, int> BattleRewardsItemsAll
    {
        get { return m_BattleRewards.ItemsAll; }
    } 
    public static bool IsInGuide { get { return m_PlayerInfo.inGuide; } set { m_PlayerInfo.inGuide = value; } }

    public static GameObject GuideBtn
    {
        get { return m_GuideBtn; }
        set { m_GuideBtn = value; }
    }
    #endregion

    #region Pvp

    private static PELVATIA_PvpTargetList m_PvpTargetList = new PELVATIA_PvpTargetList();
    public static PELVATIA_PvpTargetList PvpTargetList
    {
        get { return m_PvpTargetList; }
        set { m_PvpTargetList = value; }
    }

    private static int m_ArenaTopRank;
    /// <summary>
    /// Setting saves the previous rank into ArenaLastTopRank first: from 9999, setting 120 makes
    /// the last rank 9999. The last rank is −1 before the first set.
    /// </summary>
    public static int ArenaTopRank
    {
        get { return m_ArenaTopRank; }

        set
        {
            m_LastArenaTopRank = m_ArenaTopRank;
            m_ArenaTopRank = value;
        }
    }
    private static int m_LastArenaTopRank = -1;
    public static int ArenaLastTopRank
    {
        get { return m_LastArenaTopRank; }
    }

    private static List<NTM_PvpBattleResult> m_WarReportList = new List<NTM_PvpBattleResult>();
    public static List<NTM_PvpBattleResult> WarReportList
    {
        get { return m_WarReportList; }
        set { m_WarReportList = value; }
    }

    private static NTM_PvpBattleResult m_CurPVPBattle = new NTM_PvpBattleResult();
    public static NTM_PvpBattleResult CurPVPBattle
    {
        get { return m_CurPVPBattle; }
        set { m_CurPVPBattle = value; }
    }

    private static PELVATIA_PvpBattleResult m_CurPVPBattleResult = new PELVATIA_PvpBattleResult();
    public static PELVATIA_PvpBattleResult CurPVPBattleResult
    {
        get { return m_CurPVPBattleResult; }
        set { m_CurPVPBattleResult = value; }
    }
    #endregion

    #region 黄金商队

    private static long m_GoblinShopTime;
    private static bool m_GoblinShopFirst = false;
    public static long GoblinShopTime { get { return m_GoblinShopTime; } set { m_GoblinShopTime = value; } }
    public static bool GoblinShopFirst { get { return m_GoblinShopFirst; } set { m_GoblinShopFirst = value; } }
    public static PELVATIA_TargetInfo TargetInfo
    {
        get
        {
            return m_TargetInfo;
        }
        set
        {
            m_TargetInfo = value;
        }
    }

    public static int NextBodgeNPC
    {
        get { return m_PlayerInfo.NextBodgeNPC; }
        set { m_PlayerInfo.NextBodgeNPC = value; }
    }

    public static int FreeBodgeCount
    {
        get { return m_PlayerInfo.FreeBodgeCount; }
        set { m_PlayerInfo.FreeBodgeCount = value; }
    }
    #endregion

    public static bool IsHaveArenaReward()
    {
        if (ArenaReward > 0)
            return true;

        return false;
    }

    public static bool IsHavePvPReports()
    {
        if (WarReportCount > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the stored icon when it is above 10000. Any smaller value falls back to the id of
    /// the hero at index 1, which must then exist.
    /// </summary>
    public static int Icon
    {
        get
        {
            if(m_PlayerInfo.Icon > 10000)
            {
                return m_PlayerInfo.Icon;
            }
            else
            {
                return HeroWrapper.GetHeroByIndex(1).id;
            }
        }
        set
        {
            m_PlayerInfo.Icon = value;
        }
    }
    #region TagMedal

    /// <summary>
    /// Uses the indexer, so an id without an entry throws KeyNotFoundException; InitPlayer creates
    /// one entry per hero collection row.
    /// </summary>
    public static NTM_MedalData GetTagMedalInfo(int id)
    {
        return m_PlayerInfo.TagMedalData[id];
    }

    /// <summary>
    /// Adds or replaces the entry for the id.
    /// </summary>
    public static void SetTagMedalInfo(int id, NTM_MedalData data)
    {
        m_PlayerInfo.TagMedalData[id] = data;
    }

    #endregion
}
