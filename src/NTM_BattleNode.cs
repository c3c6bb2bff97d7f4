/*
 * Field-only battle records. A PvP result carries both sides' info and an array of NTM_BattleNode
 * steps, and each step holds up to three spells plus triggers and removed buffs. NTM_BattleTarget
 * pairs a target Index with an HP delta, absolute HP and SP, buffs and a hit state. The PvE replay
 * reply wraps a single NTM_PvEBattleResult, which stores super skill nodes instead of battle
 * nodes.
 */
using System;
using System.Collections.Generic;

//PVP战报
public class NTM_PvpBattleResult
{
    //是否攻击者胜利 0 != 成功
    public int Result;

    /// <summary>
    /// Action, FightBack and FollowUp inside each node are reference fields and may each be null.
    /// </summary>
    public NTM_BattleNode[] BattleNodes;
    //攻击方信息
    public PELVATIA_TargetInfo Attacker;
    //防守方信息
    public PELVATIA_TargetInfo Defender;
    public string AttackerName;
    public string DefenderName;
    public int AttackerID;
    public int DefenderID;
    public long Time;
    //战报排名
    public int AttackerRank;
    public int DefenderRank;
    //是否反击 1：可反击
    public int FightBack;
    //攻击者战利此段
    public int AttackerFightPoint;
    public int DefenderFightPoint;
}

// 获得PveBattle的comic时做request协议用
public class PELVATIA_PvEBattleReplayResult
{
    public int rt;
    public string err;      //错误返回字符
    public NTM_PvEBattleResult Replay;
}

public class NTM_PvEBattleResult
{
    //攻击方信息
    public PELVATIA_TargetInfo Attacker;
    //名字
    public string AttackerName;
    public int AttackerID;
    public int GoblinRound;
    public int StageID;
    public long Time;
    public int Star;
    /// <summary>
    /// A List rather than an array, unlike every other collection in this file.
    /// </summary>
    public List<SuperSkillNode> Supers;
}

//PVP战报
public class NTM_BattleNode
{
    public NTM_BattleSpell Action;
    public NTM_BattleSpell FightBack;
    public NTM_BattleSpell FollowUp;
    //先行者怒气变化
    public NTM_TriggerNode[] Triggers;
 	//移除的BuffID
    public NTM_BuffNode [] RemoveBuffs;
}

public class NTM_BattleTarget
{
    //攻击目标
    public int Index;

    //伤害数据
    public int DeltaHP;

    //Buff_ID != 0 表示添加
    public NTM_BuffNode[] Buffs;

    //绝对数值
    public int CurHP;
    public int CurSP;
    //0:未命中 1:暴击 2.格挡
    public int HitState;


}
