/*
 * Unit data classes, several of which guard selected values with a string shadow copy. Each
 * guarded property setter stores the value and its text form together, and checkData compares the
 * two, returning false at the first mismatch. A guarded value never assigned through its setter
 * leaves the shadow null, so checkData returns false even for the default 0. NTM_Hero also derives
 * a skill badge ID from its Badge array and looks up that badge's rarity through SkillWrapper.
 */
using System;

public class NTM_HeroOnBattle
{
    public int rt;
    public int Leader;
    public string err;
}

public class NTM_Mission
{
    public int State;
    public int MissionID;
    public int Schedule;
}

/// <summary>
/// Element type of PELVATIA_InitPlayer.ExChangeEvents.
/// </summary>
public class NTM_Exchange
{
    public int Key;
    public int Param;
    public int ExchangeCount;
}

public class NTM_Hero
{
    public int index;
    public int id;
    public int exp;
    int inn_Food;       //假装培养
    int inn_level;
    int inn_Rare;
    int inn_Star;
    int[] inn_SkillLevel;
    string inn_strFood;
    string inn_strlevel;
    string inn_strRare;
    string inn_strStar;
    string inn_strSkillLevel;
    /// <summary>
    /// Starts as six zeros on a new instance; assigning the field replaces the whole array.
    /// </summary>
    public int[] Equipids = new int[6];
    /// <summary>
    /// Three outer slots, each inner array null until assigned; SkillBadge below tests for that.
    /// </summary>
    public int[][] Badge = new int[3][];
    public int Quality;
    public string SkillName;
    public string SkillNameEx;
    public int SuperClass;
    public bool IsFullExp;
    public int Flag;
    public int limittime;
    public int HP;
    public int SP;
    public int RobGoldSp;
    public long DeadCD;
    public int FightPower;

    /// <summary>
    /// Compares level, Rare and Star against their stored text, in that order. Example: after level
    /// = 12 the shadow is "12" and that check passes, but on a new hero level is 0 and its shadow
    /// is null, so this returns false.
    /// </summary>
    public bool checkData()
    {

        if (!inn_level.ToString().Equals(inn_strlevel))
        {
            return false;
        }

        if (!inn_Rare.ToString().Equals(inn_strRare))
        {
            return false;
        }

        if (!inn_Star.ToString().Equals(inn_strStar))
        {
            return false;
        }
        return true;
    }
    public int Food
    {
        get { return inn_Food; }
        set
        {
            inn_Food = value;
            inn_strFood = inn_Food.ToString();
        }
    }

    /// <summary>
    /// Each guarded setter writes the int and then its ToString form. Keep both writes together, or
    /// checkData starts failing.
    /// </summary>
    public int level
    {
        get { return inn_level; }
        set
        {
            inn_level = value;
            inn_strlevel = inn_level.ToString();
        }
    }
    public int Rare
    {
        get { return inn_Rare; }
        set
        {
            inn_Rare = value;
            inn_strRare = inn_Rare.ToString();
        }
    }
    public int Star
    {
        get { return inn_Star; }
        set
        {
            inn_Star = value;
            inn_strStar = inn_Star.ToString();
        }
    }
    /// <summary>
    /// The shadow is JSON text from GameJson.ToJson. A null assignment clears the array but leaves
    /// the previous shadow text in place.
    /// </summary>
    public int[] SkillLevel
    {
        get
        {
            return inn_SkillLevel;
        }
        set
        {
            inn_SkillLevel = value;
            if (inn_SkillLevel != null)
            {
                inn_strSkillLevel = GameJson.ToJson(inn_SkillLevel);
            }
        }
    }
    /// <summary>
    /// Returns the first entry of Badge[0], or 0 when Badge, its first slot, or that slot's array
    /// is null or empty. Example: Badge[0] = {305, 2} gives 305.
    /// </summary>
    public int SkillBadge
    {
        get
        {
            if ( Badge == null || Badge.Length == 0 || Badge[0] == null || Badge[0].Length == 0 )
                return 0;
            return Badge[0][0];
        }
    }
    /// <summary>
    /// Passes SkillBadge to SkillWrapper.GetComboSkillByID and returns that combo's Rare, or 0 when
    /// the lookup returns null.
    /// </summary>
    public int SkillBadgeRare
    {
        get
        {
            NTM_ComboSkill combo = SkillWrapper.GetComboSkillByID(SkillBadge);
            if (combo == null)
                return 0;

            return combo.Rare;
        }
    }
}
/// <summary>
/// Guards level, Star, Skill and SkillLv with text copies, following the NTM_Hero pattern.
/// </summary>
public class NTM_Pet
{
    public int index;
    public int id;
    public int exp;
    int inn_level;
    int inn_Star;
    int[] inn_Skill;
    int[] inn_SkillLv;
    string inn_Strlevel;
    string inn_StrStar;
    string inn_StrSkill;
    string inn_StrSkillLv;
    public int Times;
    public string Name;
    public int[] PotentialPool;
    public int OnBattle;
    /// <summary>
    /// Level and Star must match their text. Skill and SkillLv are compared only when non-null, so
    /// a null array passes.
    /// </summary>
    public bool checkData()
    {

        if (!inn_level.ToString().Equals(inn_Strlevel))
        {
            return false;
        }

        if (!inn_Star.ToString().Equals(inn_StrStar))
        {
            return false;
        }

        if (inn_Skill != null && !inn_Skill.ToString().Equals(inn_StrSkill))
        {
            return false;
        }
        if (inn_SkillLv != null && !inn_SkillLv.ToString().Equals(inn_StrSkillLv))
        {
            return false;
        }
        return true;
    }
    public int level
    {
        get
        {
            return inn_level;
        }
        set
        {
            inn_level = value;
            inn_Strlevel = inn_level.ToString();
        }
    }
    public int Star
    {
        get
        {
            return inn_Star;
        }
        set
        {
            inn_Star = value;
            inn_StrStar = inn_Star.ToString();
        }
    }
    /// <summary>
    /// The shadow comes from the array's own ToString, not from JSON as in NTM_Hero.SkillLevel. A
    /// null assignment leaves the previous shadow unchanged.
    /// </summary>
    public int[] Skill
    {
        get
        {
            return inn_Skill;
        }
        set
        {
            inn_Skill = value;
            if (inn_Skill != null)
            {
                inn_StrSkill = inn_Skill.ToString();
            }
        }
    }
    public int[] SkillLv
    {
        get
        {
            return inn_SkillLv;
        }
        set
        {
            inn_SkillLv = value;
            if (inn_SkillLv != null)
            {
                inn_StrSkillLv = inn_SkillLv.ToString();
            }
        }
    }
}

/// <summary>
/// Only level is guarded; Star and exp are plain fields.
/// </summary>
public class NTM_Equipment
{
    public int index;
    public int id;
    public int Star;

    string checkedLv;
    int inn_lv;
    public int exp;

    public int Slot;
    public int[] PotentialPool;

    public bool checkData()
    {

        if (!inn_lv.ToString().Equals(checkedLv))
        {
            return false;
        }
        return true;
    }

    public int level
    {
        get
        {
            return inn_lv;
        }
        set
        {
            inn_lv = value;
            checkedLv = inn_lv.ToString();
        }
    }
}

public class NTM_Badge
{
    public int index;
    public int id;
    public int level;
    public int exp;
    public int Break;
    /// <summary>
    /// Combines break count and level into one number, e.g. Break 2 and level 7 give 27.
    /// </summary>
    public int TotalLv
    {
        get { return this.Break * 10 + level; }
    }
}

/// <summary>
/// Record returned by SkillWrapper.GetComboSkillByID; of its fields, only Rare is read in this
/// file.
/// </summary>
public class NTM_ComboSkill
{
   public int id;
   public int Rare;
   public int Star;
}
