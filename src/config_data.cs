/*
 * Plain data classes with public fields and no behavior, most prefixed tbl_, plus friend-profile
 * classes, are followed by GameSetting. GameSetting keeps settings as strings in two dictionaries
 * keyed "module-key". One dictionary is per-user and saved as JSON to FilePath, which starts
 * empty. The other, holding values such as audio and graphics, is saved to a common file under the
 * persistent data path. Typed setters update a Tools flag or a quality setting, store the value as
 * a string, and rewrite the file unless saveFlag is false. InitDevice applies a Medium baseline,
 * then loads the common file and reapplies the stored audio and graphics choices.
 */
using System.Collections.Generic;
using UnityEngine;

public class tbl_BattleCourse
{
	public int StageID;
	public int CondType;
	public int[] CondParam;
	public string[] StoryPath;
	public int[] DialogID;
}

public class tbl_BtnTipInfo
{
	public int Index;
	public int[] Trigger;
	public string TargetPath;
	public int[] TargetType;
	public int[] Offset;
	public int[] CloseCondition;
	public int[] DifferentID;
}

public class tbl_BtnTipTrigger
{
	public int Index;
	public int[] TriggerID;
	public string IconAtlas;
	public string IconSprName;
	public string[] FunctionName;
	public int[] FuncParam;
	public int AnimType;
}

public class tbl_SkillEffectName
{
	public int EffectType;
	public int EffectParam;
	public string StateName;
}

public class tbl_HeroStrategyInfo
{
	public int ID;
	public string HeroTips;
	public string HeroTips2;
	public string HeroTips3;
	public string[] SkillTips;
	public int[] SkillID;
	public string Strategy;
	public int[] StateID;
	public string Story;
}

public class tbl_GoldStoneConfig
{
	public int Number;
	public float Percent;
}

public class tbl_AbnormalStateInfo
{
	public int ID;
	public string[] Icon_2D;
	public string State;
	public string StateName;
	public string[] StateTips;
	public string Action;
	public int[] Color;
	public int Priority;
	public string[] StateEffect;
}

public class tbl_PetExp
{
	public int Lv;
	public int Exp;
}

public class tbl_PetAttr
{
	public int ID;
	public string Type;
	public string Name;
	public int index;
	public int[] BirthSkill;
	public int SpiritID;
	public int TransNum;
	public int LookID;
	public float Scale;
	public float[] Position;
	public float[] Rotation;
	public float Scale2;
	public float[] Position2;
	public float[] Rotation2;
	public float Scale3;
	public float[] Position3;
	public float[] Rotation3;
	public string BGP_perfab;
	public int BasePow;
	public int LvIncPow;
	public int StarIncPow;


	public int[] Unlockstar;
	public int[] Unlockcondition;
	public int[] PoolID;
	public int Property1;
	public int Property2;
	public int Property3;
	public int Property4;
	public int Property5;
	public int PropertyBase1;
	public int PropertyBase2;
	public int PropertyBase3;
	public int PropertyBase4;
	public int PropertyBase5;
	public int PropertyRatio1;
	public int PropertyRatio2;
	public int PropertyRatio3;
	public int PropertyRatio4;
	public int PropertyRatio5;
	/// <summary>
	/// These three arrays are created zero-filled with length 5, one slot per numbered Property,
	/// PropertyBase and PropertyRatio field; the class itself copies nothing from the numbered
	/// fields into them.
	/// </summary>
	public int[] Property = new int[5];
	public int[] PropertyBase = new int[5];
	public int[] PropertyRatio = new int[5];
}

public class tbl_PetSkill
{
	public int SkillID;
	public int LookID;
	public int Type;
	public int[] Rare;
	public string[] Description;
	public string[] Description2;
	public string Name;
	public int Pow;
}

public class tbl_PetLearnSkillTime
{
	public int Times;
	public int Minute;
}

public class tbl_HeroGemEffect
{
	public string Bone;	 //绑定节点
	public string Prefab;	//特效prefab
	public int HeroID;	//武将id
	public int[] Level; //武将等级
	public int Type;	//特效类型
	public float[] Offset;	//位移
	public float[] Rotate;	//旋转
	public float[] Scale;	//缩放
}

public class tbl_CannonInfo
{
	public int ID;
	public int ActionCD;
	public string AttackRange;
	public string HowToUse;
	public string WeaponTips;
	public int LookID;
	public int OpenLv;
	public int[] ShowPropertyType;
	public int SiegeWeaponID;	//技能配置ID
	public int Star;
	public string[] StarTechEffect;
	public int Type;
	public string[] WeaponFeature;
	public int BasePow;
	public int IncPow;
	public int[] SkillUI;
	public int Job;
	public int[] Tag;
}

public class tbl_ConsignationInfo
{
	public int ID;
	public int Rare;
	public int LiftTime;
	public int HangTime;
	public int HeroNum;
	public int[] BasicReward;
	public int[] DropTime;
	public string Explain;
	public int Type;
	public int Extra;
	public int[] Condition;
	public int[] Chance;
	public int[] ExRewardNumber;
	public int[] ExRewardInfo;
}

public class tbl_ConsignationReward
{
	public int ID;
	public int LookID;
	public int[] RewardInfo;
	public string[] Explain;
}

public class tbl_ConsignationConfig
{
	public int id;
	public int LookID;
	public string Name;
	public string Description;
}

public class tbl_ConsignationCondition
{
	public int ID;
	public int[] LimitLv;
	public int[] ExRewardInfo;
	public string[] Description;
}

public class tbl_DriftBottleInfo
{
	public int DailyLimit;
	public string Description;
	public int ID;
	public int LookID;
	public int[] LvLimit;
	public int PoolID;
	public int[] PoolInfo;
	public int[] RewardID;
	public int[] RewardNum;
	public int TimeLimit;
	public int Type;
	public int Weight;
}

public class tbl_CannonCost
{
	public int[] CostInfo;
	public int ID;
	public int Progress;
	public int Star;
}

public class tbl_RobTitle
{
	public int Frame;
	public int Index;
	public int LookID;
	public int[] ShowRank;
	public int[] ItemID;
	public int[] ItemNum;
	public string Title;
}

public class tbl_LblText
{
	public string PsdName;
	public string Stringkey;
	public string Stringvalue;
}

public class tbl_ItemConfig
{
	public int ItemID;
	public int Param;
	public int Type;
}

public class tbl_FirstPay
{
	public string EffectSkillPrefab;
	public string[] EffectPrefab;
	public int HeroID;
	public int HeroStar;
	public int[] RewardID;
	public int[] RewardID2;
	public int[] RewardNum;
	public int[] RewardNum2;
	public int Time;
    public float[] fogColor;
    public float[] HeroPosOffset;
    public float[] HeroScale;
    public float[] HeroRot;

    
}

public class tbl_towers_info
{
	public string BattleMap;
	public int[] FirstTimeLoot1;
	public int[] FirstTimeLoot2;
	public int[] FirstTimeLoot3;
	public int[] FirstTimeLoot4;
	public int[] GetStar1;
	public int[] GetStar2;
	public int[] GetStar3;
	public int LootGroupID1;
	public int LootGroupID2;
	public int LootGroupID3;
	public int LootGroupID4;
	public string[] Param1;
	public string[] Param2;
	public string[] Param3;
	public int Round;
	public int StageID;
	public string StageName;
}

public class tbl_worldMapControl
{
	public string FuncName;
	public int FuncParam;
	public int ID;
    public string PrefabName;
    public string Tips;
    public string SprName;
    public int OpenParam;
    public int OpenType;
    public int UIType;
    public int ShowParam;
    public float ScaleInUI;
    public string Name;
    public float[] Position;
}

public class tbl_common_spr
{
    public string Spname;
    public string AtlasName;
    public string SpriteName;
};

public class tbl_Notification
{
	public int id;
	public string mess;
    public int isRepeatDay;
    public int type;
};

public class tbl_PsdText
{
	public string KEY;
	public string  Value;
	public int FontSize;
	public string FontOverflowMethod;
	public string FontAlign;
}

public class tbl_RankInfo
{
	public int BigID;
	public string Desc1;
	public string Desc2;
	public string FuncName;
	public int Priority;
	public int ID;
    public string Name;
}

public class tbl_StarBoxInfo 
{
	public int ID;
	public int[] ChestStar;
	public int[] Chest1Rew;
	public int[] Chest2Rew;
	public int[] Chest3Rew;
	public int[] Chest1Num;
	public int[] Chest3Num;
	public int[] Chest2Num;
	
}
public class tbl_FightTeamInfo
{
	public string Description;
	public int SetAttribute;
	public int SetNum;
	public int[] HeroID;
	public int ActiveStar;
	public int ID;
	public string Name;
	public int Count;
	public int[] ActiveID;
	public int MaxTime;
	public int Type;
	public int Star;
}

public class tbl_GuildDamageRewardInfo
{
	public long MIN;
	public int ID;
	public int[] Reward;
	public int Stage;
}
public class tbl_GuildLogInfo
{
	public string Description;
	public int Type;
}

public class tbl_EquipRecast
{
	public int EquipID;
	public int[] Cost_N;
	public int[] Cost_P;
	public int[] ItemID;
	public int[] ItemNum;
}

public class tbl_SoulBox
{
	public int ItemID;
	public int HeroID;
	public int Num;
	public int type;
	public int BoxID;
}

public class tbl_SoulShop
{
	public int Times;
	public int SoulCost;
	public int RewardNum;
	public int RewardID;
	public int GoldCost;
	
}

public class tbl_SoulRankListReward
{
	public int Index;
	public int[] Param;
	public int[] RewardID;
	public int[] RewardNum;
	public int Type;
}

public class tbl_HeroCollectInfo
{
	public int Buff;
	public int ID;
	public int Level;
	public int LookLevel;
	public int[] MedalClear_HeroNumber;
	public int[] Medal_Property1;
	public int[] Medal_Property2;
	public int[] Medal_Property3;
	public int[] Medal_Property4;
	public int[] Medal_Property5;
	public int[] Medal_money1;
	public int[] Medal_money2;
	public int[] Medal_money3;
	public int[] Medal_money4;
	public int[] Medal_money5;
	public int[] Medal_ATK1;
	public int[] Medal_ATK2;
	public int[] Medal_ATK3;
	public int[] Medal_ATK4;
	public int[] Medal_ATK5;
	public int[] Medal_DEF1;
	public int[] Medal_DEF2;
	public int[] Medal_DEF3;
	public int[] Medal_DEF4;
	public int[] Medal_DEF5;
	public int[] Medal_HP1;
	public int[] Medal_HP2;
	public int[] Medal_HP3;
	public int[] Medal_HP4;
	public int[] Medal_HP5;
	public int[] Medal_SPD1;
	public int[] Medal_SPD2;
	public int[] Medal_SPD3;
	public int[] Medal_SPD4;
	public int[] Medal_SPD5;
	public int[] MedalIcon1;
	public int[] MedalIcon2;
	public int[] MedalIcon3;
	public int[] MedalIcon4;
	public int[] MedalIcon5;
	public string[] MedalName1;
	public string[] MedalName2;
	public string[] MedalName3;
	public string[] MedalName4;
	public string[] MedalName5;
	public int[] Badge;
	public int[] MedalOpenLevel1;
	public int[] MedalOpenLevel2;
	public int[] MedalOpenLevel3;
	public int[] MedalOpenLevel4;
	public int[] MedalOpenLevel5;
	public int[] Hero;
	public int Number;
	public int[] Span;

    /// <summary>
    /// Each jagged array has 5 slots that start null, matching suffixes 1 to 5 of the medal fields
    /// above; the class itself fills none of them.
    /// </summary>
    public int[][] Medal_Property = new int[5][];
    public int[][] Medal_money = new int[5][];
    public int[][] Medal_ATK = new int[5][];
    public int[][] Medal_DEF = new int[5][];
    public int[][] Medal_HP = new int[5][];
    public int[][] Medal_SPD = new int[5][];
}

public class tbl_UnlockCondition
{
	public int[] Param;
	public string Des;
	public int ID;
	public int[] Unlocktype;
	public int[] Unlocknum;

}

public class tbl_ComboSkillCostInfo
{
	public int Cost;
	public int ID;
	public int[] ItemID;
	public int[] ItemNum;
	public int LvLimit;
	public string Name;
	public int Rare;
	public int[] ResetID;
	public int[] ResetNum;
}

public class tbl_ComboSkillCostInfo2
{
	public int Cost;
	public int ID;
	public int[] ItemID;
	public int[] ItemNum;
	public string Name;
	public int Star;
}

public class tbl_NewFucInfo
{
    public string Name;
    public int[] ShowParam;
    public string Tips1;
    public string Tips2;
    public string big;
    public string small;
}

public class tbl_Elite_Box
{
	public int ChestID;
	public string[] ChestPic;
	public int OpenStage;
	public int[] RewardID;
	public int[] RewardNum;
}

public class tbl_MainUITip
{
	public string Tips;
	public int ID;
	
}

public class tbl_RollingNotice
{
	public string Des;
	public int Param;
	public int Type;
	
}

public class tbl_BossIntroduction
{
	public int Index;
	public int MonsterID;
	public string Name;
	public string Tips1;
	public string Tips2;
	public int BossZ;
	public int RotationY;
	public int Potential;
}

public class tbl_GolbalRobot
{
    public int Level;
    public float Ratio;
}
public class tbl_Cannon_Lvup
{
    public int ItemID;
    public int Lv;
    public int Num_Tier0;
    public int Num_Tier1;
    public int Num_Tier2;
    public int Num_Tier3;
}
public class tbl_Cannon_Rareup
{
    public int ID;
    public int[] Item;
    public int Lvlimit;
    public int[] Number;
    public int Rare;
}
public class tbl_LuckeyCat
{
    public int Cost;
    public int[] GetRange;
    public int Index;
    public int Show;
    public int VipLimit;
}
public class tbl_ExChangeCondition
{
    public string Content;
        public int Index;
}
public class tbl_EntrustInfo
{
    public int[] Unlockcondition;
    public int Index;
    public int Cost;
}
public class tbl_EntrustAnim
{
    public float[] BoxEffectPos1;
    public float[] BoxEffectPos2;
    public float[] BoxEffectPos3;
    public float[] BoxEndPos;
    public float[] BoxRot;
    public float[] BoxStartPos;
    public float[] DoorRot;
    public float[] DoorPos;
    public float[] NpcEffectPos;
    public float[] NpcEffectRot;
}

public class tbl_GuildRankReward
{
    public int[] RewardID;
    public int Ranking;
    public int[] RewardNum;
    public int guildexp;
    
}

public class KKKaKaoTalkProfile
{
    public string nickName;
    public string thumbnailUrl;
    public string countryISO;
    public bool isKaKaoTalkUser;

}

public class KKFriendGameInfo
{
    public long logintime;
    public int pid;
    public int level;
    public string name;

}

public class KK_FriendInfo
{
    public string profileThumbnailImage;
    public string uuid;
    public string userId;
    public string profileNickname;
    public string talkOs;
    public string serviceUserId;
    public int isAllowedMsg;
    /// <summary>
    /// Nested object carrying the friend's in-game id, level, name and login time.
    /// </summary>
    public KKFriendGameInfo UserInfos;
};

public class KK_FriendInfoArr
{
    public KK_FriendInfo[] AllFriend;
};

public class tbl_KK_InviteReward
{
    public int Index;
    public int Param;
    public int[] RewardID;
    public int[] RewardNum;
};

public class GameSetting
{
    public static bool IsVersionG = false;                                             // G版：掠夺火炮只显示三种，默认完整版
    public static string ABSavePath = string.Empty;                                    // ab包存储路径，默认为空
    /// <summary>
    /// Derived from the graphics type by SetGraphicsType and exposed read-only through ShadowType;
    /// it becomes Hard only on High with a GPU outside the two excluded names.
    /// </summary>
    private static ShadowTypeEnum m_ShadowType = ShadowTypeEnum.Simple;                 // 阴影类型
    /// <summary>
    /// Starts as Medium before any setting is applied and is read from outside only through
    /// GraphicsType.
    /// </summary>
    private static GraphicsTypeEnum m_GraphicsType = GraphicsTypeEnum.Medium;           // 画质类型
    /// <summary>
    /// Last positive QualitySettings.shadowDistance seen by SetGraphicsType; while it is still 0,
    /// choosing High leaves the current distance untouched.
    /// </summary>
    private static float m_SavedShadowDistance = 0;
    /// <summary>
    /// Per-user map read by LoadAll and written by SaveAll; because it is public, callers can
    /// change it directly without the save that SetValue triggers.
    /// </summary>
    public static Dictionary<string, string> m_StoreMap = new Dictionary<string, string>();		            // 游戏设置文件内容 (module-key =value)
    private static Dictionary<string, string> m_StoreMapCommon = new Dictionary<string, string>();
    // 仅存储跟渠道，账号无关的设置(module-key =value)
    public static string FilePathCommon = Application.persistentDataPath + "/GameSetting_common.dat";
    /// <summary>
    /// Per-user settings file; both LoadAll and SaveAll use whatever path it holds at the time of
    /// the call.
    /// </summary>
    public static string FilePath = string.Empty;                                      
                                      
    public static string GetValue(string module, string key)                      
    {
        // Module and key are joined with a hyphen, so GetValue("GameSetting", "Propelling") looks
        // up "GameSetting-Propelling"; a missing entry yields null, which callers treat as "use
        // the default".
        string keyString = module + "-" + key;
        if (!m_StoreMap.ContainsKey(keyString))
        {
            return null;
        }
        return m_StoreMap[keyString];
    }

    // 保存设置
    public static void SetValue(string module, string key, string value, bool saveFlag = true)          
    {
        string keyString = module + "-" + key; ;
        // The indexer adds or overwrites, so repeated calls keep one entry per key; with saveFlag
        // false the change stays in memory until a later SaveAll.
        m_StoreMap[keyString] = value;
        if (saveFlag)
        {
            SaveAll();
        }
    }

    // 获取设置
    public static string GetValueCommon(string module, string key)               
    {
        // Same key scheme as GetValue, but over the common map.
        string keyString = module + "-" + key; ;
        if (!m_StoreMapCommon.ContainsKey(keyString))
        {
            return null;
        }
        return m_StoreMapCommon[keyString];
    }

    // 保存设置
    public static void SetValueCommon(string module, string key, string value, bool saveFlag = true)        
    {
        string keyString = module + "-" + key;
        // With saveFlag false the value waits in memory for a later SaveAllCommon, which is how
        // InitCommon replays stored values without rewriting the file each time.
        m_StoreMapCommon[keyString] = value;
        if (saveFlag)
        {
            SaveAllCommon();
        }
    }

    public static void EnablePropelling(bool flag, bool saveFlag = true)
    {
        // Updates the live flag first, then stores it as "True" or "False" (bool.ToString) in the
        // per-user map.
        Tools.PropellingEnabled = flag;
        SetValue("GameSetting", "Propelling", flag.ToString(), saveFlag);
    }

    // 设置游戏音量 仅对应于主界面里面的声音
    public static void SaveGameVol(float vol, bool saveFlag = true)
    {
        Tools.GameVolume = vol;
        // Unlike the push flag, volume goes to the common map, so it does not change with the
        // per-user file.
        SetValueCommon("Audio", "GameVol", vol.ToString(), saveFlag);
    }

    public static bool GetPropellingFlag()
    {
        // No stored value means enabled; otherwise the stored "True"/"False" text is parsed back.
        if (GetValue("GameSetting", "Propelling") != null)
            return bool.Parse(GetValue("GameSetting", "Propelling"));

        return true;
    }
    

    public static float GetGameVol()
    {
        // Falls back to full volume, 1, when nothing is stored.
        if (GetValueCommon("Audio", "GameVol") != null)
            return float.Parse(GetValueCommon("Audio", "GameVol"));

        return 1;
    }

    // 设置背景音乐
    public static void EnableBgm(bool flag, bool saveFlag = true)
    {
        Tools.BgmEnabled = flag;
        SetValueCommon("Audio", "BGM", flag.ToString(), saveFlag);
    }

    // 设置音效
    public static void EnableSE(bool flag, bool saveFlag = true)
    {
        Tools.SoundEnabled = flag;
        SetValueCommon("Audio", "SE", flag.ToString(), saveFlag);
    }

    // 设置画质类型，高中低
    public static void SetGraphicsType(GraphicsTypeEnum type, bool saveFlag = true)
    {
        // Stores the choice before applying it; the stored text is the enum name, which InitCommon
        // later compares against.
        SetValueCommon("Graphics", "Type", type.ToString(), saveFlag);
        m_GraphicsType = type;
        // Captured before any branch can zero the distance. For example, a distance of 50 at
        // startup is saved when InitDevice applies Medium and sets 0, so a later switch to High
        // restores 50.
        if (QualitySettings.shadowDistance > 0)
            m_SavedShadowDistance = QualitySettings.shadowDistance;

        // Only High sets shadowDistance to anything but 0; it restores the last non-zero
        // distance seen before shadows were turned off.
        if (m_GraphicsType == GraphicsTypeEnum.High)
        {
            m_ShadowType = ShadowTypeEnum.Hard;
            string deviceName = SystemInfo.graphicsDeviceName;
            // These two GPU names get no shadows even on High, and the distance is forced to 0
            // instead of being restored.
            if (deviceName == "PowerVR SGX 543" || deviceName == "PowerVR SGX 535")
            {
                m_ShadowType = ShadowTypeEnum.Simple;          // iPad mini iPad4上面关闭阴影
                QualitySettings.shadowDistance = 0;
            }
            else if (m_SavedShadowDistance > 0)
            {
                QualitySettings.shadowDistance = m_SavedShadowDistance;
            }
        }
        else if (m_GraphicsType == GraphicsTypeEnum.Medium)
        {
            m_ShadowType = ShadowTypeEnum.Simple;              // 中画质不要影子
            QualitySettings.shadowDistance = 0;
        }
        else
        {
            m_ShadowType = ShadowTypeEnum.Simple;              // 低画质不要影子
            QualitySettings.shadowDistance = 0;
        }
    }

    public static ShadowTypeEnum ShadowType
    {
        get
        {
            return m_ShadowType;
        }
    }

    public static GraphicsTypeEnum GraphicsType
    {
        get
        {
            return m_GraphicsType;
        }
    }

    public static void CheckResolution()
    {
        // Applies only when both sides exceed 1920x1080: 2560x1440 becomes 1280x720 fullscreen,
        // while 1920x1200 is left alone because its width is not above 1920.
        if (Screen.width > 1920 && Screen.height > 1080)                       // 1920 * 1080
        {
            Screen.SetResolution(Screen.width/2, Screen.height/2, true);
            Debug.LogError(string.Format("SetResulution: {0}, {1}", Screen.width/2, Screen.height/2));
        }
    }

    public static bool IsLimitMemory()
    {
        // SystemInfo.systemMemorySize is in megabytes, so devices reporting under 1200 MB count as
        // limited.
        if (SystemInfo.systemMemorySize < 1200)
        {
            return true;
        }

        return false;
    }

    // 初始化设备，在游戏启动之初调用
    public static void InitDevice()
    {
        // iPad 3代的异常分辨率
        if (SystemInfo.deviceModel.IndexOf("iPad3") != -1)
        {
            Screen.SetResolution(1024, 768, true);
        }

        // Only the first touch is tracked.
        Input.multiTouchEnabled = false;
        // Applies Medium without saving before any file is read. This sets a shadow-free baseline
        // and lets SetGraphicsType capture the starting shadow distance for a later switch to
        // High.
        SetGraphicsType(GraphicsTypeEnum.Medium, false);
        // Loads the common file and ends in InitCommon, which lays the stored audio and graphics
        // choices over this baseline.
        LoadAllCommon();
    }

    // 主界面初始化，游戏音量数据
    public static void InitCommon()
    {
        string bm = GetValueCommon("Audio", "BGM");
        // Anything other than a missing value or "true" in any letter case turns music off;
        // saveFlag is false so replaying a stored value does not rewrite the file.
        if (bm == null || bm.ToLower() == "true")
        {
            EnableBgm(true, false);
        }
        else
        {
            EnableBgm(false, false);
        }

        string se = GetValueCommon("Audio", "SE");
        if (se == null || se.ToLower() == "true")
        {
            EnableSE(true, false);
        }
        else
        {
            EnableSE(false, false);
        }

        string graphType = GetValueCommon("Graphics", "Type");

        // A missing graphics entry is the only branch here that saves: it writes Medium to the
        // common file, which also writes the BGM and SE entries just placed in memory above. Any
        // unrecognized name falls through to Low.
        if (graphType == null)
            SetGraphicsType(GraphicsTypeEnum.Medium);
        else if (graphType == GraphicsTypeEnum.Medium.ToString())
            SetGraphicsType(GraphicsTypeEnum.Medium, false);
        else if (graphType == GraphicsTypeEnum.High.ToString())
            SetGraphicsType(GraphicsTypeEnum.High, false);
        else
            SetGraphicsType(GraphicsTypeEnum.Low, false);
    }

    // 读取用户相关的设置
    public static void LoadAll()
    {
        // Cleared first so that a missing or empty file leaves no settings from an earlier
        // FilePath; a non-empty file replaces the dictionary object entirely.
        m_StoreMap.Clear();
        string json = GlobalTools.ReadFromFile(FilePath);
        if (json != null && json != string.Empty)
        {
            m_StoreMap = GameJson.ToObject<Dictionary<string, string>>(json);
        }
    }

    // 保存用户相关的设置
    public static void SaveAll()
    {
        // Serializes the whole map each time, so every SetValue with saveFlag true rewrites the
        // full file.
        string json = GameJson.ToJson(m_StoreMap);
        GlobalTools.WriteToFile(FilePath, json);
    }

    // 直接获取和渠道 以及 用户无关的路径
    public static void LoadAllCommon()
    {
        // If ReadFromFile returns null, the common map stays empty and InitCommon falls back to
        // its defaults: music and sound on, and Medium graphics.
        m_StoreMapCommon.Clear();
        string json = GlobalTools.ReadFromFile(FilePathCommon);
        if (json != null)
        {
            m_StoreMapCommon = GameJson.ToObject<Dictionary<string, string>>(json);
        }

        InitCommon();
    }

    // 直接保存和渠道 用户无关的数据
    public static void SaveAllCommon()
    {
        // As with SaveAll, the whole common map is rewritten on each save.
        string json = GameJson.ToJson(m_StoreMapCommon);
        GlobalTools.WriteToFile(FilePathCommon, json);
    }

}
