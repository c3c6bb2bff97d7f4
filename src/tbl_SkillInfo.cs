/*
 * Plain data row describing a skill through single values and arrays, with no logic; nothing sets
 * defaults, so unassigned ints read 0 and arrays and strings read null.
 */
using UnityEngine;

#region Table
public class tbl_SkillInfo
{     
    //英雄ID
    public int ID;
    public int LookID;

    /// <summary>
    /// Description, Description2 and Description3 are arrays, while Description4 is a single
    /// string.
    /// </summary>
    public string[] Description;
    public string[] Description2;
    public string[] Description3;
    public string Description4;
    public string Name;

    public int SkillLimit;
    public int SkillLimitParam;
    public int SkillType;
    public int AttackType;
    public int Interrupt;

    public int CanInterrupted;
    public int TargetType;
    public int TargetParam;
    public int HitAddition;
    public int CriticalAddition;

    public int CriticalRatio;
    public int FlightType;
    public int Dialogue;

    //64
    public int[] AttackPhase;
    public int EffectSelf;
    public int EffectSelfCondtion;
    public int EffectSelfCondtionParam1;
    public int EffectSelfCondtionParam2;
    /// <summary>
    /// Array counterparts of the four EffectSelf fields above; this class places no rule on their
    /// lengths matching.
    /// </summary>
    public int[] EffectTarget;
    public int[] EffectTargetCondtion;
    public int[] EffectTargetCondtionParam1;
    public int[] EffectTargetCondtionParam2;

    //enum(id:状态)
    public int SkillPower;

    public int StateID;

    public int Combo;

    public int CriticalHP;
    public int ComboSkill;

    //64
    public int[] SkillAction;
    public float Speed;

    public int[] TestTarget;

    //89
    public float SkillTime;
    public int DamageColor;

    public string SkillPlus;
}
#endregion
