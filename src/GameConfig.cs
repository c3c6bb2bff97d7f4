/*
 * Holds game tuning values and exposes them through static properties that all read one shared
 * static instance. Until InitData runs, that instance is a fresh GameConfig with the field
 * defaults below; afterwards it is whichever instance last called InitData. The soul-value
 * properties pick one of three value sets from CampaignMain.m_CampaignType: PVE and tower share
 * the base set, PVP has its own, and every other campaign type falls to the plunder set.
 * GetCritParam adds up crit growth across the level brackets in critParamList.
 */
using UnityEngine;

public class GameConfig
{
    public int[] CommentGift;
    public const int MaxBattleRole = 12;
    /// <summary>
    /// 24 × 60 × 60 × 1000, the number of milliseconds in one day.
    /// </summary>
    public const int OneDayTicks = 86400000;
    public enum SpecHeroID { PLAYER = 10001 }
    /// <summary>
    /// Most members take their numeric value from SpecialSkillID, so a cast between the two enums
    /// keeps the same id; the last two have literal ids of their own.
    /// </summary>
    public enum BattleSkillID
    {
        DIE = (int)SpecialSkillID.Die,
        DEFEATED = (int)SpecialSkillID.Die2,
        BIRTH_WALK = (int)SpecialSkillID.Birth,
        GOLD_IVORY_TOWER_BIRTH = (int)SpecialSkillID.BirthHelp,
        PET_DISP = (int)SpecialSkillID.PetRecall,
        RECOVER_BOW = (int)SpecialSkillID.ArthasBack,
        RECOVER_CANNON = (int)SpecialSkillID.TyraelBack,
        DOCTOR_BIRTH = 60027,
        DOCTOR_DIE = 60028,
    }
    public string URL_K;
    public string URL_G;
    public string URL_N;
    public string URL_T;
    public string URL_Cafe;
    public int[] DrawCardPrice;
    public int[] Limit_3x;
    public int EquipReCastItem;
    public int[] EquipBoxReward;
    public int[] JJC_reward;
    public int SevenDayActive;
    public int[] BigWheelPrice;
    /// <summary>
    /// Jagged array handed out unchanged by BadgeUnlock.
    /// </summary>
    public int[][] badge_unlock;
    public int minSoulValue;
    public int initSoulValue;
    public int attackSoulValueFront;
    public int attackSoulValueBack;
    public int damageSoulValueFront;
    public int damageSoulValueBack;
    //PVP的小宝珠值
    public int PvPminSoulValue;
    public int PvPinitSoulValue;
    public int PvPattackSoulValueFront;
    public int PvPattackSoulValueBack;
    public int PvPdamageSoulValueFront;
    public int PvPdamageSoulValueBack;
    //猎人的小宝珠值
    public int plunderminSoulValue;
    public int plunderinitSoulValue;
    public int plunderattackSoulValueFront;
    public int plunderattackSoulValueBack;
    public int plunderdamageSoulValueFront;
    public int plunderdamageSoulValueBack;
    /// <summary>
    /// These three are returned as-is by HPModify, AtkModify and DefModify.
    /// </summary>
    public int HP_Modify;
    public int Atk_Modify;
    public int Def_Modify;
    //命中
    public float hitValue = 1;
    //闪避
    public float evasionValue = 0.35f;
    //暴击
    public float critValue = 0.12f;
    //反抗
    public float tenacityValue = 0.07f;
    //物防
    public float defValue = 0.5f;
    //法防
    public float mdefValue = 0.5f;
    public int PlayerMaxLv = 80;
    public int MaxRare = 8;
    public int MaxWorldID = 4;
    public int MaxTowerLv = 20;
    public int MaxGemLv = 10;
    public int MaxBadgeLv = 10;
    //暴击几率增长系数
    public float[][] critParamList = {
        new float[]{1, 14, 5, 30f    },
        new float[]{ 15, 34, 5, 7.5f },
        new float[]{ 35, 54, 5, 9.4f },
        new float[]{ 55, 74, 5, 11.8f },
        new float[]{ 75, 94, 5, 14.7f },
        new float[]{ 95, 114, 5, 18.4f },
        new float[]{ 115, 134, 5, 23f },
        new float[]{ 135, 149, 5, 28.7f },
        new float[]{ 150, 150, 5, 35.9f },
    };
    /// <summary>
    /// Base set, read when the campaign type is PVE or tower.
    /// </summary>
    public int maxSoulValue = 100;
    public int killSoulValue = 30;
    public int attackSoulValue = 10;
    public int damageSoulValue = 1;

    /// <summary>
    /// Every static property reads this reference. It starts as a default instance, so the
    /// properties answer with field defaults before InitData, and null for arrays and strings
    /// without defaults.
    /// </summary>
    static GameConfig config = new GameConfig();

    //PVP最大小宝珠值
    public int PvPmaxSoulValue = 100;
    //PVP击杀敌人的小宝珠值
    public int PvPkillSoulValue = 55;
    //PVP在战斗中攻击攻击后获取的小宝珠值
    public int PvPattackSoulValue = 30;
    //PVP在战斗中受击时获得的小宝珠值
    public int PvPdamageSoulValue = 1;
    //猎人最大小宝珠值
    public int plundermaxSoulValue = 100;
    //猎人击杀敌人的小宝珠值
    public int plunderkillSoulValue = 55;
    //猎人在战斗中攻击攻击后获取的小宝珠值
    public int plunderattackSoulValue = 30;
    //猎人在战斗中受击时获得的小宝珠值
    public int plunderdamageSoulValue = 1;
    /// <summary>
    /// Stores a reference rather than a copy, so later changes to this instance's fields show up in
    /// the static properties at once.
    /// </summary>
    public void InitData()
    {
        config = this;
    }

    static public int playerMaxLv { get { return config.PlayerMaxLv; } }
    static public int maxRare { get { return config.MaxRare; } }
    static public int maxWorldID { get { return config.MaxWorldID; } }
    static public int maxTowerLv { get { return config.MaxTowerLv; } }
    static public int maxGemLv { get { return config.MaxGemLv; } }
    static public int maxBadgeLv { get { return config.MaxBadgeLv; } }

    static public int[] commentGift { get { return config.CommentGift; } }
    static public string urlG { get { return config.URL_G; } }
    static public string urlK { get { return config.URL_K; } }
    static public string urlN { get { return config.URL_N; } }
    static public string urlT { get { return config.URL_T; } }
    static public string urlCafe { get { return config.URL_Cafe; } }
    static public int[] equipBoxReward { get { return config.EquipBoxReward; } }
    static public int[] JJC_Reward { get { return config.JJC_reward; } }
    static public int[] Bigwheelprice { get { return config.BigWheelPrice; } }
    static public int[][] BadgeUnlock { get { return config.badge_unlock; } }
    static public int sevenDayActiveDays { get { return config.SevenDayActive; } }
    static public float HitValue { get { return config.hitValue; } }
    static public float EvasionValue { get { return config.evasionValue; } }
    static public float CritValue { get { return config.critValue; } }
    static public float TenacityValue { get { return config.tenacityValue; } }
    static public float DEFValue { get { return config.defValue; } }
    static public float MDEFValue { get { return config.mdefValue; } }
    static public float[][] CritParamList { get { return config.critParamList; } }

    /// <summary>
    /// Example for lv 20: row 1 gives min(13, 19) + 1 = 14 levels, so 5 × 14 + 30 = 100; row 2
    /// gives min(19, 5) + 1 = 6 levels, so 5 × 6 + 7.5 = 37.5; row 3 starts at 35, so the loop
    /// stops with 137.5. A level below 1 returns 0.
    /// </summary>
    static public float GetCritParam(float lv)
    {
        float crit = 0;
        for (int i = 0; i < CritParamList.Length; ++i)
        {
            if (lv < CritParamList[i][0])
                break;
            // Counts the levels reached inside this bracket, inclusive of both ends, capped at the
            // bracket's full width; levels above 150 add nothing more than the last row allows.
            float deltaLv = Mathf.Min(CritParamList[i][1] - CritParamList[i][0], lv - CritParamList[i][0]) + 1;
            crit += CritParamList[i][2] * deltaLv + CritParamList[i][3];
        }
    
        return crit;
    }

    static public int HPModify { get { return config.HP_Modify; } }
    static public int AtkModify { get { return config.Atk_Modify; } }
    static public int DefModify { get { return config.Def_Modify; } }
    static public int[] drawCardPrice { get { return config.DrawCardPrice; } } 

    /// <summary>
    /// 小宝珠最大值
    /// </summary>
    static public int MaxSoulValue
    {
        // Same three-way choice as the other soul properties; only the field read differs.
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.maxSoulValue;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPmaxSoulValue;
            else
                return config.plundermaxSoulValue;
        }
    }
    static public int MinSoulValue
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.minSoulValue;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPminSoulValue;
            else
                return config.plunderminSoulValue;
        }
    }
    static public int InitSoulValue
    {
        get
        {
            // Unlike the other soul properties, this returns 0 whenever battleinitInfo is null,
            // before the campaign type is looked at.
            if (BattleMain.battleinitInfo == null)
                return 0;

            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.initSoulValue;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPinitSoulValue;
            else
                return config.plunderinitSoulValue;
        }
    }
    static public int KillSoulValue
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.killSoulValue;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPkillSoulValue;
            else
                return config.plunderkillSoulValue;
        }
    }
    static public int AttackSoulValueFront
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.attackSoulValueFront;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPattackSoulValueFront;
            else
                return config.plunderattackSoulValueFront;
        }
    }
    static public int AttackSoulValueBack
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.attackSoulValueBack;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPattackSoulValueBack;
            else
                return config.plunderattackSoulValueBack;
        }
    }
    static public int DamageSoulValueFront
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.damageSoulValueFront;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPdamageSoulValueFront;
            else
                return config.plunderdamageSoulValueFront;
        }
    }
    static public int DamageSoulValueBack
    {
        get
        {
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                return config.damageSoulValueBack;
            else if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
                return config.PvPdamageSoulValueBack;
            else
                return config.plunderdamageSoulValueBack;
        }
    }

    /// <summary>
    /// Hands out the Limit_3x array under a different name.
    /// </summary>
    static public int[] LimitGameSpeed { get { return config.Limit_3x; } }
    static public int EquipRecastItem { get { return config.EquipReCastItem; } } 
}
