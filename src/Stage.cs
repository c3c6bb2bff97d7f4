/*
 * Field-only stage and battle records. Replies report item changes as NTM_ItemChange and loot as
 * NTM_LootInfo, which is built from jagged int arrays, including one per enemy keyed by string.
 */
using System.Collections.Generic;

public class NTM_LootInfo
{
    public int[][] stageLoots;      //第一个是唯一ID，第2个是数量
    public Dictionary<string, int[][]> EnemyLoots;      //Key为怪物ID，由于奖励的唯一性
    /// <summary>
    /// Same jagged shape as stageLoots, while stagebonus is a flat int array.
    /// </summary>
    public int[][] GoblinLoot;
    public int[] stagebonus;
}

public class PELVATIA_EnterFight
{
    public int rt;
    public string err;      //错误返回字符
    public NTM_LootInfo LootInfo;
    public int GoblinRound;
    public long Code;
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_CommonReward
{
    public int rt;
    public int StageStar;
    public string err;      //错误返回字符
    public NTM_ItemChange ItemChange;
    public NTM_LootInfo[] Loots;
    public NTM_Mission[] missions;
    public int[] MissionsToAccept;
    public int FirstCombo;
    public int CurPvEPower;
    public string FirstComboName;
    public long GoblinShopTime;
    public PELVATIA_Consignation Entrust;
}

public class PELVATIA_ExpeditionResult
{
    public int rt;
    public int Honor;
    public NTM_ItemChange ItemChange;
}

/// <summary>
/// Same fields as PELVATIA_CommonReward plus NewCombo and NewMail. The two are separate classes, so
/// neither can be passed where the other is expected.
/// </summary>
public class PELVATIA_PveBattleResult
{
    public int rt;
    public int StageStar;
    public string err;      //错误返回字符
    public NTM_ItemChange ItemChange;
    public NTM_LootInfo[] Loots;
    public NTM_Mission[] missions;
    public int[] MissionsToAccept;
    public int FirstCombo;
    //不作为锁，客户端消耗体力
    public int CurPvEPower;
    public string FirstComboName;
    //保留字段
    public long GoblinShopTime;
    public int NewCombo;
    public PELVATIA_Consignation Entrust;
    public int NewMail;
}

public class PELVATIA_BossBattleResult
{
    public int rt;
    public string err;
    public long BossCD;
    public int Damage;
    public int TotalDamage;
    public int DamageWeek;
    public int Rank;
    public NTM_ItemChange ItemChange;
}

/// <summary>
/// Either part can be null. Multi is keyed by string, like the other count maps in these files.
/// </summary>
public class NTM_ItemChange
{
    public Dictionary<string, int> Multi;
    public NTM_Common[] Unique;
}

/// <summary>
/// Carries only index, id, level and exp, fields that NTM_Hero, NTM_Pet and NTM_Equipment all
/// share.
/// </summary>
public class NTM_Common
{
    public int index;
    public int id;
    public int level;
    public int exp;
}
