/*
 * Data-only types with no behaviour. LastReplay caches a player lineup, per-member pet arrays, a
 * stage id and super skill records. TriggerNode holds one trigger's HP, SP, shield and buff
 * changes.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

public class LastReplay
{
	//缓存玩家队伍阵容
	public BattleMember[] PlayerMembers = null;
	public NTM_Pet [][] PlayerPets = null;
	public int stageid;
	public SuperSkillNode [] SuperSkills = null;
}

public class SuperSkillNode
{
    public int Caster;
    public int SubAction;
    public int Action;
    public int Interrupt;
    public SuperSkillNode(int caster, int subaction, int action, int interrupt)
    {
        Caster = caster;
        SubAction = subaction;
        Action = action;
        Interrupt = interrupt;
    }
    public SuperSkillNode() {}
}
public class TriggerNode
{
	public int Index;
	public int PreHP;
	public int DeltaHP;
	public int CurHP;
	public int CurSP;
	public int TriggerType;
	public int EffectType;
	public int[] EffectParam;
	public int HitState;
	public List<BattleBuff> Buffs;
	public List<BattleBuff> RemoveBuffs;
	public int CurShield;
	public TriggerNode() 
	{
		// The constructor starts CurSP and CurShield at -1 and HitState at 1. Buffs starts as an
		// empty list, but RemoveBuffs stays null until it is assigned.
		CurSP = -1;
		HitState = 1;
		Buffs = new List<BattleBuff>();
	    CurShield = -1;
	}
}
