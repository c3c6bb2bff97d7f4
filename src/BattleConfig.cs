/*
 * Enums for battle configuration: melee modes, target range, side and nature, food progress and
 * union kinds. Also declares MConfig, an internal class with no members.
 */
using UnityEngine;

//大乱斗类型
public enum MeleeType
{
    Other,
    FirstDash,//频蓄1次弱猛击
    SecondDash,//频蓄2次强猛击
    Crazy,//疯狂
}

/// <summary>
/// 范围类型
/// </summary>
public enum RangeType : int
{
    SELF = 0,
    FRONT = 1,
    BACK = 2,
    RANDOM = 3,
}

/// <summary>
/// 目标类型
/// </summary>
public enum TargetSide : int
{
    /// <summary>
    /// TargetSide starts at 1, so a zero value matches no named side.
    /// </summary>
    FRIEND = 1,
    ENEMY = 2,
}

// 目标性质
public enum TargetNature : int
{
    /// <summary>
    /// Natures are single bits combined with |; DEFAULT is 0, with no bits set.
    /// </summary>
    TARGETNATURE_DEFAULT = 0x00000000,
    TARGETNATURE_HERO = 0x00000001, //英雄，排除引用只看英雄的原本身份
    TARGETNATURE_MYSELF = 0x00000002, //自身
    TARGETNATURE_BATTLEHERO = 0x00000004, //出战英雄，排除引用只看英雄的原本身份
    TARGETNATURE_BELLY = 0x00000008, //后排
    TARGETNATURE_FOREHEAD = 0x00000010, //前排
}

public enum FoodState : int
{
    Nothing = 0,//未接触到
    Cookable = 1,//可烹饪
    Eatable = 2,//可进食
    Eated = 3,//已进食
}

//羁绊种类
public enum UnionEnum
{
    UnionLevelEnum = 0,//联合等级会有变化的有其他类型
    UnionTypeEnum = 1,//联合种类
    UnionValueEnum = 2,//联合数值
}

internal class MConfig
{

}
