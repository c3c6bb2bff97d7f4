/*
 * Shared enums for object kinds, directions, star grades, compose and combo screens, and
 * reward-open types, each holding named integer codes only.
 */
using System;
using UnityEngine;

//请根据对象类型调用OBJ.IsXXXX(null == obj)

// 对象类型
public enum ObjectType : int
{
	OBJECTTYPE_TOWER = 2, //箭塔
	OBJECTTYPE_PMONSTER = 4, //野怪
	OBJECTTYPE_BELLY = 8, //后排英雄
	OBJECTTYPE_FOREHEAD = 16, //前排英雄
	OBJECTTYPE_ASSISTANCE = 32, //助阵英雄
	/// <summary>
	/// (int)TARGETNATURE_MYSELF is 2, the same value as OBJECTTYPE_TOWER, so the two names are
	/// equal at runtime and ToString may return either one.
	/// </summary>
	OBJECTTYPE_DIED_HERO = (int)TargetNature.TARGETNATURE_MYSELF,	// 死亡的英雄
	/// <summary>
	/// 67108864 is 1 &lt;&lt; 26, a single bit well above the other object types.
	/// </summary>
	OBJECTTYPE_SUMMONS = 67108864, //召唤物	
}

public enum DirectionInfo : int
{
	NoDirection = 0,
	Right = 1,
	Left = 2,
	Top = 3,
	Low = 4,
}

public enum StarType
{
    /// <summary>
    /// SomethingWrong takes 0 implicitly, so an unassigned StarType reads as SomethingWrong.
    /// FiveStar and SixStar follow as 2 and 3.
    /// </summary>
    SomethingWrong,
    FourStar = 1,
    FiveStar,
    SixStar
}

/// <summary>
/// 合成界面UI类型
/// </summary>
public enum ComposeUIType
{
    FoodUI = 0,//料理界面
    ComboUI = 1,//技能组合界面
}

#region 料理TAB相关
public enum WealCollect
{
    FinishOpenFormation,//即将吃料理前，需要确认编队
    FinishEatFood,//吃料理结束
    FinishStarUp,//升星完成
}
#endregion


public enum ComboSkillInfoOpenType
{
    Normal = 0,//默认---不显示额外按钮
    UI_ComboChoose = 1,//任务分配界面打开技能组合提示和跳转界面
    UI_ComboSkill = 2,

    UI_ComboSkillSet = 3 , //技能列表界面
    UI_Jump= 4,
}

public enum Formation_HeroList_OpenType
{
    HeroList = 0,
    ComboSkillSet,
}

internal enum ComboUnlockType
{
    Level = 0,
    Hero,
    Item
}

public enum ComboState
{
    Hide=0,
    Unopenable=1,
    Openable=2,
    Opened=3
}



#region 来自WorldBoss

public enum TreasureUICondition
{
    LotteryPalace = 0, //Lottery_Treasure:currPalace == "Pub"
    HeroListUI,
    WorldBossUI,
}

#endregion

public enum DailyAwardGetOpenType
{
    Single=1,
    Double=2,
    Else=3
}
