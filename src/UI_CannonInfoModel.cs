/*
 * Plain data holders for one cannon: CannonData groups its identity, rarity, level-up and star-up
 * costs, descriptions and skills, with CannonDetailInfo giving level and stats for the current and
 * next level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class CannonDetailInfo
{
    public int CurLv;
    public int MaxLv;
    public int Hp;
    public int Atk;
    public int Def;
    public int Spe;
}

internal class CannonSkill
{
    public String Name;
    public int UnlockStar;
    public String Des;
    public int LookID;
}

internal class CannonData
{
    public String Name;
    public int Star;
    public int ID;          //火炮id
    public int LookID;      //火炮
    public int Rare;        //火炮品质
    public int RareLvLimit;  //火炮品质对应等级限制
    /// <summary>
    /// Parallel to LvUpCostNum: the entry at the same index is the amount needed of this item.
    /// </summary>
    public List<int> LvUpCostID;    //升级消耗物品ID
    public List<int> LvUpCostNum;   //升级消耗物品数量
    public CannonDetailInfo CurInfo;
    public CannonDetailInfo NextInfo;
    public int StarUpItemID;
    public int StarUpItemNum;
    public List<String> Des;
    public List<CannonSkill> Skill;
    public bool isUnlock;
    public bool isGet;
    public int UnlockHonor; //解锁需要的荣誉，0表示不能解锁
}
