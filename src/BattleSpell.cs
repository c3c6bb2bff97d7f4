/*
 * Resolves one skill cast in a turn-based battle and records what happened to each unit in
 * BattleTarget entries. Cast finds the targets, then for each one rolls hit, critical and block,
 * applies the target effects, runs counter triggers and settles HP, SP and buffs on the live units
 * in BattleMain.BattleMembers. The caster's own effect is settled through SelfTarget, which
 * TargetList exposes as index 0. Indices 0–5 and 6–11 form two sides, and Index % 6 below 3 marks
 * a front-row slot. BattleMain's combo counters, star conditions and kill list are shared state
 * that this code reads and updates as it goes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the outcome of one spell on one unit: its HP before, the change and the result, the hit
/// flags, the buffs to apply and remove, and the SP and shield after settling.
/// </summary>
public class BattleTarget
{
	public	int		Index;
	public	int		PreHP;
	public	int		DeltaHP;
	public	int		CurHP;
	public	List<BattleBuff>	Buffs;
	public	List<BattleBuff>	RemoveBuffs;
	public	int		CurSP;
	public	int		HitState;
	public	OwnSkill FightBackSkill;
	public	int		NewIndex;
	public	int		MaxHP;
	public	int		CurShield;
	
	/// <summary>
	/// A fresh target starts with HitState 1. CurSP, MaxHP and CurShield stay at -1 until Cast,
	/// Settle or SettleSelf write them, and NewIndex mirrors Index.
	/// </summary>
	public BattleTarget (int index)
	{
		Index = index;
		HitState = 1;
		Buffs = new List<BattleBuff>();
		RemoveBuffs = new List<BattleBuff>();
		CurSP = -1;
		MaxHP = -1;
		CurShield = -1;
		NewIndex = Index;
	}
	
	/// <summary>
	/// Copies the per-target results out of an NTM_BattleTarget record and wraps each of its buffs
	/// in a new BattleBuff; only the fields assigned here are filled.
	/// </summary>
	public BattleTarget (NTM_BattleTarget target)
	{
		Index = target.Index;
		HitState = target.HitState;
		DeltaHP = target.DeltaHP;
		CurHP = target.CurHP;
		CurSP = target.CurSP;
		
		Buffs = new List<BattleBuff>();
		for (int i=0; i<target.Buffs.Length; i++)
			Buffs.Add(new BattleBuff(target.Buffs[i]));
	}
	
	public	bool	IsFightBack
	{
		get { return FightBackSkill != null; }
	}
};

/// <summary>
/// Works out one skill use from the caster's data and the skill and effect tables. It keeps the
/// per-target results so that TargetList and the properties can read them after Cast.
/// </summary>
public class BattleSpell
{
	private	int		SkillBaseLv;
	/// <summary>
	/// The effective level used in effect rolls and buffs: the base level plus the skill's
	/// SkillPower.
	/// </summary>
	private	int		Skilllv;
	private	tbl_SkillInfo	SkillData;
	private	tbl_EffectInfo	EffectSelfData;
	private	tbl_EffectInfo[]	EffectTargetData;
	private	BattleObject	Caster;
	public	List<BattleTarget>	SkillTarget = new List<BattleTarget>();
	/// <summary>
	/// The target index passed to SpellInterface.FindSkillTarget; it defaults to 0.
	/// </summary>
	private	int		MainTarget = -1;
	/// <summary>
	/// Set by the first critical of this spell, so TRIGGER_FIELD_CRITICAL fires at most once per
	/// cast even when several targets take crits.
	/// </summary>
	private	bool	bCirtical;
	/// <summary>
	/// Set by Settle when a target dies; it gates LAST_ACTION_KILL effect conditions and the
	/// caster's kill trigger.
	/// </summary>
	private	bool	bkill;
	
	/// <summary>
	/// The value BattleMain.Combo had when this spell was built, taken after any reset for a side
	/// change.
	/// </summary>
	private int		SpellComboStart;
	BattleTarget	SelfTarget;
	
	//--------------------------------------------------------------------------------------------
	public	BattleSpell (BattleObject caster, int skillid, int lv, int basetarget = 0)
	{
		// An unknown skill id returns early, so no caster, effects or combo start are stored.
		SkillData = GameData.FindSkillInfo(skillid);
		if(SkillData == null) {
			return;
		}
		
		// EffectTargetData[i] lines up with SkillData.EffectTarget[i] and with the matching
		// condition arrays read in HandleTargetEffect.
		EffectTargetData = new tbl_EffectInfo[SkillData.EffectTarget.Length];
		for(int i=0; i<SkillData.EffectTarget.Length; i++) {
			EffectTargetData[i] = GameData.FindEffectInfo(SkillData.EffectTarget[i]);
		}
		if (SkillData.EffectSelf != 0) {
			EffectSelfData = GameData.FindEffectInfo(SkillData.EffectSelf);
		}
		
		Caster = caster;
		MainTarget = basetarget;
		// For example, lv 5 with SkillPower 2 gives Skilllv 7, while SkillLevel still reports 5.
		Skilllv = lv + SkillData.SkillPower;
		SkillBaseLv = lv;
		// CalcCombo needs Caster, so it runs after Caster is assigned.
		CalcCombo();
		
		bCirtical = false;
		bkill = false;
	}
	
	/// <summary>
	/// Rebuilds a spell from an NTM_BattleSpell record: the skill info, one BattleTarget per
	/// recorded target, and the self entry.
	/// </summary>
	public	BattleSpell (NTM_BattleSpell spell)
	{
		SkillData = GameData.FindSkillInfo(spell.ID);
		for(int i=0; i<spell.Targets.Count; i++) {
			SkillTarget.Add(new BattleTarget(spell.Targets[i]));
		}
		SelfTarget = new BattleTarget(spell.Self);
	}

	//--------------------------------------------------------------------------------------------
	public	BattleTarget TargetList(int index)
	{
		// Index 0 is the caster's own entry and 1..n map to SkillTarget[0..n-1]. For example, with
		// two targets, 2 returns SkillTarget[1] and 3 returns null.
		if (index < 0)
			return null;
		
		if (index == 0)
			return SelfTarget;

		index--;
		
		if (index < SkillTarget.Count)
			return SkillTarget[index];
		
		return null;
	}

	public int	ComboStart	{	get { return SpellComboStart; }	}
	public tbl_SkillInfo SkillInfo
	{
		get { return SkillData; }
		set { SkillData = value; }
	}
	public int SkillLevel	{	get { return SkillBaseLv; }	}
	public tbl_EffectInfo EffectInfoSelf	{	get { return EffectSelfData; }	}
	public tbl_EffectInfo[] EffectInfoTarget	{	get { return EffectTargetData; }	}
	public BattleTarget CasterTarget	{	get { return SelfTarget; }	}
	public BattleObject SpellCaster	{	get { return Caster; }	}

	//--------------------------------------------------------------------------------------------
	//  攻击目标
	//--------------------------------------------------------------------------------------------
	void FindTarget()
	{
		// A target list filled before Cast is kept as it is. SkillType 3 never asks SpellInterface
		// for targets.
		if (SkillData.SkillType != 3 && SkillTarget.Count == 0)
		{
			List<int> targetid = SpellInterface.FindSkillTarget(Caster.Index, SkillData, MainTarget);

			for (int i = 0; i < targetid.Count; i++)
			{
				BattleTarget target = new BattleTarget(targetid[i]);
				SkillTarget.Add(target);
			}

		}

		// SelfTarget is rebuilt on every call, so any self results from an earlier cast are
		// dropped.
		SelfTarget = new BattleTarget(Caster.Index);
	}
	//--------------------------------------------------------------------------------------------
	//  技能执行
	//--------------------------------------------------------------------------------------------
	public void Cast()
	{
		FindTarget();
		// Skill types 2 and 10 cost 1000 SP before the effects run, so SP-reading effects see the
		// reduced value.
		if (SkillData.SkillType == 2 ||
		    SkillData.SkillType == 10)
		{
			Caster.CurSP -= 1000;
			SelfTarget.CurSP = Caster.CurSP;
		}
		
		HandleSkillEffect();
		
		if (SkillData.SkillType == 1 ||
		    SkillData.SkillType == 0)
		{
			// Types 0 and 1 gain SP afterwards by row. For example, caster index 7 gives 7 % 6 =
			// 1, which is front, so it gains AttackSoulValueFront.
			Caster.CurSP += Caster.Index % 6 < 3 ? GameConfig.AttackSoulValueFront : GameConfig.AttackSoulValueBack;
			SelfTarget.CurSP = Caster.CurSP;
		}
		else
		{
			SelfTarget.CurSP = Caster.CurSP;
		}
	}
	//--------------------------------------------------------------------------------------------
	//  设置目标技能效果
	//--------------------------------------------------------------------------------------------
	void HandleSkillEffect()
	{
		// For type 10 the self effect and SettleSelf run before any target is processed. Other
		// types run them after the loop, so lifesteal gathered into SelfTarget.DeltaHP and bkill
		// are already set.
		if (SkillData.SkillType == 10)
		{
			HandleSelfEffect();
		}
		
		int tcount = SkillTarget.Count;
		int diecount = 0;
		
		for (int i = 0; i < tcount; i++)
		{
			if (HitCheck(SkillTarget[i]))
			{
				// 技能目标效果
				HandleTargetEffect(SkillTarget[i]);
				// Only a hit target with a combo skill adds AttackPhase.Length to the shared
				// combo. ComboMax and its star check follow only casters on the 0–5 side.
				if (SkillData.Combo == 1)
				{
					BattleMain.Combo += SkillData.AttackPhase.Length;
					if (Caster.Index < 6 && BattleMain.ComboMax < BattleMain.Combo)
					{
						BattleMain.ComboMax = BattleMain.Combo;
						BattleMain.CheckStarCondition((int)StarConditionEnum.SKILL_COMBO, BattleMain.ComboMax);
					}
				}
			}
			// Counter checks and settling run for every target, including ones that dodged or took
			// no damage.
			FightBackCheck(SkillTarget[i]);
			Settle(SkillTarget[i]);
			// The count includes any target left at 0 HP or below after Settle, a dodged one
			// included, because Settle copies the live HP into it.
			if (SkillTarget[i].CurHP <= 0)
			{
				diecount++;
			}
		}
		
		// The KILL_TARGET star check runs for 0–5 casters even when diecount is 0.
		if (Caster.Index < 6)
		{
			BattleMain.CheckStarCondition((int)StarConditionEnum.KILL_TARGET, diecount);
		}
		
		if (SkillData.SkillLimit == (int)SkillLimitEnum.CRIT)
		{
			Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_CRITSKILL, null);
		}
		
		if (SkillData.SkillType != 10)
		{
			HandleSelfEffect();
		}
		else
		{
			// Type 10's self settle ran before any kill was known, so the kill trigger is fired
			// here instead, and the caster's SP is copied back into its BattleMembers slot.
			if (bkill && SkillData.SkillLimit != (int)SkillLimitEnum.KILL)
			{
				Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_KILL, null);
			}
			BattleMain.BattleMembers[Caster.Index].CurSP = Caster.CurSP;
		}
	}
	
	void CalcCombo()
	{
		// Index / 6 gives the side, and a spell from the other side resets the shared combo. For
		// example, caster 8 is on side 1, so if ComboPart was 0, Combo drops to 0.
		if (Caster.Index / 6 != BattleMain.ComboPart)
		{
			BattleMain.ComboPart = Caster.Index / 6;
			BattleMain.Combo = 0;
			
		}
		
		SpellComboStart = BattleMain.Combo;
	}
	//--------------------------------------------------------------------------------------------
	//  计算技能对目标的影响 （伤害和状态）
	//--------------------------------------------------------------------------------------------
	void HandleTargetEffect(BattleTarget target)
	{
		for (int i = 0; i < SkillData.EffectTarget.Length; i++)
		{
			// 技能效果触发条件
			if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.TRIGGER_RAND)
			{
				BattleMain.DebugLog("EffectTarget");
				// Random condition: the effect applies only when the roll is below Param1 +
				// Skilllv × Param2. For example, 30 + 7 × 2 = 44, so a roll of 44 or more skips
				// it.
				if (SpellInterface.RandPercent(100) >= SkillData.EffectTargetCondtionParam1[i] + Skilllv * SkillData.EffectTargetCondtionParam2[i])
					continue;
			}
			else if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.TARGET_STATE)
			{
				// Param1 is a bit position, so a Param1 of 3 tests state mask 8 on the target.
				if (!BattleMain.BattleMembers[target.Index].HasState((uint)1 << SkillData.EffectTargetCondtionParam1[i]))
					continue;
			}
			else if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.TARGET_HPRANTO)
			{
				// Uses integer percent. For example, 450 / 1000 HP gives 45, and the effect
				// applies only when that is no more than Param2.
				int hpparrent = BattleMain.BattleMembers[target.Index].CurHP * 100 / BattleMain.BattleMembers[target.Index].MaxHP;
				if (hpparrent > SkillData.EffectTargetCondtionParam2[i])
					continue;
			}
			else if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.CASTER_LEADER)
			{
				if (BattleMain.Members[Caster.Index].Leader != 1)
					continue;
			}
			else if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.LAST_ACTION_KILL)
			{
				if (!bkill)
					continue;
			}
			else if (SkillData.EffectTargetCondtion[i] == (int)EffectConditionEnum.TARGET_TAG)
			{
				if (!BattleMain.BattleMembers[target.Index].IsTag(SkillData.EffectTargetCondtionParam1[i]))
					continue;
				
				BattleMain.DebugLog("EffectTarget Tag");
				if (SpellInterface.RandPercent(100) >= SkillData.EffectTargetCondtionParam2[i])
					continue;
				
				// The target must carry the tag and pass a roll against Param2; a pass also sets
				// this bit in the target's HitState.
				target.HitState |= 0x40000;
			}
			
			//技能目标效果BUFF
			if (EffectTargetData[i].EffectType < (int)EffectTypeEnum.HP_MODIFY)
			{
				// Effect types below HP_MODIFY are dispatched at once through the
				// BattleEffect.effectproc table indexed by type. Every other type is queued as a
				// BattleBuff for Settle.
				BattleEffect.effectproc[EffectTargetData[i].EffectType](Caster, target, EffectTargetData[i], Skilllv, SkillTarget);
			}
			else if (EffectTargetData[i].EffectType == (int)EffectTypeEnum.IMMUNE)
			{
				// 自身已经免疫该状态,无法叠加该状态
				if (BattleMain.BattleMembers[target.Index].IsImmune(EffectTargetData[i].EffectParam[0]))
				{
					// An immune effect the unit already has is not stacked again; instead the bit
					// 0x80 shifted left by the low five bits of its first parameter is set in
					// HitState.
					target.HitState |= 0x80 << (EffectTargetData[i].EffectParam[0] & 0x1F);
				}
				else
				{
					target.Buffs.Add(new BattleBuff(Caster.Index, SkillData.ID, BattleMain.BattleMembers[target.Index], EffectTargetData[i], Skilllv));
				}
			}
			else
			{
				target.Buffs.Add(new BattleBuff(Caster.Index, SkillData.ID, BattleMain.BattleMembers[target.Index], EffectTargetData[i], Skilllv));
			}
			
		}
	}
	//--------------------------------------------------------------------------------------------
	//  计算技能对施法者自身的效果
	//--------------------------------------------------------------------------------------------
	void HandleSelfEffect()
	{
		// 无自身效果
		if (EffectSelfData == null)
		{
			SettleSelf();
			return;
		}
		
		// Each exit from this method, whether it has no effect, fails a condition or is already
		// immune, calls SettleSelf exactly once, so self HP and buffs are always settled.
		if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.TRIGGER_RAND)
		{
			BattleMain.DebugLog("EffectSelf");
			if (SpellInterface.RandPercent(100) >= SkillData.EffectSelfCondtionParam1 + Skilllv * SkillData.EffectSelfCondtionParam2)
				{ SettleSelf(); return; }
		}
		else if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.TARGET_STATE)
		{
			// These checks mirror HandleTargetEffect but read the caster, using the single self
			// condition and its parameters.
			if (!Caster.HasState((uint)1 << SkillData.EffectSelfCondtionParam1))
				{ SettleSelf(); return; }
		}
		else if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.TARGET_HPRANTO)
		{
			int hpPercent = Caster.CurHP * 100 / Caster.MaxHP;
			if (hpPercent > SkillData.EffectSelfCondtionParam2)
				{ SettleSelf(); return; }
		}
		else if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.CASTER_LEADER)
		{
			if (BattleMain.Members[Caster.Index].Leader != 1)
				{ SettleSelf(); return; }
		}
		else if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.LAST_ACTION_KILL)
		{
			if (!bkill)
				{ SettleSelf(); return; }
		}
		else if (SkillData.EffectSelfCondtion == (int)EffectConditionEnum.TARGET_TAG)
		{
			if (!Caster.IsTag(SkillData.EffectSelfCondtionParam1))
				{ SettleSelf(); return; }
			
			BattleMain.DebugLog("EffectTarget Tag Self");
			if (SpellInterface.RandPercent(100) >= SkillData.EffectSelfCondtionParam2)
				{ SettleSelf(); return; }
			
			SelfTarget.HitState |= 0x40000 ;
		}
		
		// 计算Buff效果 计算HP扣血或者回血
		if (EffectSelfData.EffectType < (int)EffectTypeEnum.HP_MODIFY)
		{
			BattleEffect.effectproc[EffectSelfData.EffectType](Caster, SelfTarget, EffectSelfData, Skilllv, SkillTarget);
		}
		else
		{
			// Unlike the target side, an existing self immunity skips the buff without setting any
			// HitState bit.
			if (EffectSelfData.EffectType == (int)EffectTypeEnum.IMMUNE && Caster.IsImmune(EffectSelfData.EffectParam[0]))
				{ SettleSelf(); return; }
			
			SelfTarget.Buffs.Add(new BattleBuff(Caster.Index, SkillData.ID, Caster, EffectSelfData, Skilllv));
		}
		
		SettleSelf();
	}
	//--------------------------------------------------------------------------------------------
	//  执行技能命中/暴击/格挡检测
	//--------------------------------------------------------------------------------------------
	bool HitCheck(BattleTarget target)
	{
		BattleObject targetobj = BattleMain.BattleMembers[target.Index];
		
		BattleMain.DebugLog("HitRand");
		
		// Hit chance starts at PERCENT_BASE plus the skill bonus. With UNIT_STATE_BLIND it drops
		// back to just the bonus, and the roll misses when it is >= hitrate.
		float hitrate = SkillData.HitAddition + (int)ObjectFields.PERCENT_BASE;
		// Blindness leaves only the skill's HitAddition as the hit chance.
		if (Caster.HasState((uint)UnitSpecialStates.UNIT_STATE_BLIND))
			hitrate -= (int)ObjectFields.PERCENT_BASE;
		
		// A miss fires the target's dodge trigger and overwrites HitState with 2. Settle then
		// treats that bit as a dodge: it drops queued buffs and changes no HP.
		if (SpellInterface.RandPercent((int)ObjectFields.PERCENT_BASE) >= hitrate)
		{
			// 闪避
			targetobj.HandleTrigger(TriggerFlag.TRIGGER_FIELD_DODGE, Caster);
			target.HitState = 2;
			return false;
		}
		
		// 命中触发
		Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_HIT, targetobj);
		
		// 反击状态
		if (targetobj.Index / 6 != Caster.Index / 6)
		{
			// A NODAMAGE state protects only against the opposing side. It adds 0x20 and reports
			// no hit, so no target effects are applied.
			if (targetobj.HasState((uint)UnitSpecialStates.UNIT_STATE_NODAMAGE))
			{
				target.HitState |= 0x20;
				return false;
			}
		}
		
		// 触杀判定  低于技能触杀生命比例立刻暴击
		if (SkillData.CriticalHP > 0 && (targetobj.CurHP * 100 / targetobj.MaxHP) < SkillData.CriticalHP)
		{
			// The CriticalHP and weakness checks run for targets on either side and return early,
			// so they skip the block roll.
			if (!bCirtical)
			{
				Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_CRITICAL, targetobj);
				bCirtical = true;
			}
			target.HitState = 4;
			return true;
		}
		
		// 弱点攻击 非触杀下,敌方对应状态BUFF时必定暴击 
		for (int i = 0; i < Caster.BuffProc.CurBuffs.Count; i++)
		{
			// A caster buff of type NOCRIT_TO_CRIT names a state in its first parameter, and any
			// target holding that state is critted.
			if (Caster.BuffProc.CurBuffs[i].EffectInfo.EffectType == (int)EffectTypeEnum.NOCRIT_TO_CRIT)
			{
				if (targetobj.HasState((uint)Caster.BuffProc.CurBuffs[i].EffectInfo.EffectParam[0]))
				{
					if (!bCirtical)
					{
						Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_CRITICAL, targetobj);
						bCirtical = true;
					}
					target.HitState = 4;
					return true;
				}
			}
		}
		
		// The ordinary crit and block rolls apply only against the opposing side. Allies that pass
		// the earlier checks keep their HitState as it is.
		if (targetobj.Index / 6 != Caster.Index / 6)
		{
			// 普通技能伤害判定
			BattleMain.DebugLog("CritRand");
			int critrand = SpellInterface.RandPercent((int)ObjectFields.PERCENT_BASE);
			// The crit chance is the caster's crit minus the target's anti-crit plus the skill
			// bonus, clamped at 0.
			float critvalue = Mathf.Max(0, Caster.GetValue(ObjectFields.OBJECT_FIELD_CRIT) - targetobj.GetValue(ObjectFields.OBJECT_FIELD_ANTICRIT) + SkillData.CriticalAddition);
			// A crit is certain when the target has ABNORMALCRITAL or when critvalue reaches
			// PERCENT_BASE; otherwise the roll must be below critvalue.
			if (targetobj.HasState((uint)UnitSpecialStates.UNIT_STATE_ABNORMALCRITAL)
			|| critvalue >= (int)ObjectFields.PERCENT_BASE
			|| critrand < critvalue)
			{
				if (!bCirtical)
				{
					Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_CRITICAL, targetobj);
					bCirtical = true;
				}
				target.HitState = 4;
			}
			else
			{
				float blockvalue = Mathf.Max(0, targetobj.GetValue(ObjectFields.OBJECT_FIELD_BLOCK) - Caster.GetValue(ObjectFields.OBJECT_FIELD_ANTIBLOCK));
				// Block reuses the same roll. For example, a roll of 15 with critvalue 10 and
				// blockvalue 20 misses the crit but lands the block. A block is also certain when
				// crit and block chances together reach PERCENT_BASE.
				if ((critvalue + blockvalue >= (int)ObjectFields.PERCENT_BASE) || critrand < blockvalue)
				{
					target.HitState = 8;
				}
			}
		}
		
		return true;
	}
	//--------------------------------------------------------------------------------------------
	//  反击回应
	//--------------------------------------------------------------------------------------------
	public void FightBackCheck(BattleTarget target)
	{
		// Only SkillType 0 sets off counter triggers on the struck unit and its neighbours.
		if (SkillData.SkillType == 0)
		{
			// The check compares HitState with exactly 2, so a dodge stops the trigger, but a
			// HitState with other bits set does not.
			if (target.HitState != 2)	// 受击方被攻击， 但不是闪避的情况， 触发反震技能的释放
			{
				BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_BACK, target);
			}
			
			if (SkillData.AttackType == 0)	// 单体物理攻击
			{
				BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_GETATTACK, target);
				// Index / 3 × 3 finds the unit's group of three. For example, target 7 gives 6–8,
				// so units 6 and 8 get the PROTECT trigger.
				int memberindex = (target.Index / 3) * 3;
				for (int i = 0; i < 3; i++)
				{
					int index = memberindex + i;
					if (index == target.Index)
						continue;
					if (BattleMain.BattleMembers[index] != null)
					{
						BattleMain.BattleMembers[index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_PROTECT, Caster);
					}
				}
				// A front-row target calls COVER on the slot three behind it. For example, target
				// 7 has 7 % 6 = 1, so slot 10 is checked.
				if(target.Index % 6 < 3 && BattleMain.BattleMembers[target.Index + 3] != null) {
					BattleMain.BattleMembers[target.Index + 3].HandleTrigger(TriggerFlag.TRIGGER_FIELD_COVER, Caster);
				}
			}
			else if (SkillData.AttackType == 1)	// 其他类型的物理攻击 包括拉怪
			{
				BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_SPCAGETTACK, target);
			}
			
			
		}
	}
	
	/// <summary>
	/// Called for each buff that a settle applies. It records the ADD_SPECIFIED_BUFF star for buffs
	/// on the 6–11 side.
	/// </summary>
	public void FollowUpCheck(int targetindex, BattleBuff targetbuff)
	{		
		if (targetindex > 5)
		{
			BattleMain.CheckStarCondition((int)StarConditionEnum.ADD_SPECIFIED_BUFF, targetbuff.EffectInfo.EffectParam[0]);
		}
		
		// A buff on the caster's own side stops here, so only buffs placed on the opposing side
		// can reach the loop below.
		if (targetindex / 6 == Caster.Index / 6)
			return;
		
		if (SkillData.SkillType == 1 ||
		    SkillData.SkillType == 2 ||
		    SkillData.SkillType == 9 ||
		    SkillData.SkillType == 5 ||
		    SkillData.SkillType == 10)
		{
			// The loop covers the side opposite the buffed unit, which is the caster's side, and
			// sends TRIGGER_FIELD_BUFF to each member able to use skills.
			int memberindex = (targetindex >= 6 ? 0 : 6);
			for (int i = memberindex; i < memberindex + 6; i++)
			{
				if (BattleMain.BattleMembers[i] == null)
					continue;
				if (CheckState.CheckActionState(BattleMain.BattleMembers[i], ActionState.CAN_USESKILL))
				{
					BattleMain.BattleMembers[i].HandleTrigger(TriggerFlag.TRIGGER_FIELD_BUFF, targetbuff);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------
	//  执行技能命中目标单个目标伤害特效， Buff
	//--------------------------------------------------------------------------------------------
	public void Settle(BattleTarget target)
	{
		// A dodged target only syncs CurHP and PreHP from the live unit and drops its queued
		// buffs.
		if ((target.HitState & 0x02) > 0)
		{
			target.CurHP = BattleMain.BattleMembers[target.Index].CurHP;
			target.PreHP = target.CurHP;
			target.Buffs.Clear();
			
			BattleMain.DebugLog("Round:" + BattleMain.ActionTimes + " Target:" + GameJson.ToJson(target));
			return;
		}
		
		// On damage, the PHYATTACKDAMAGE, DEFENSE and BEATTACKED triggers fire before the HP
		// change. They are passed this spell or the target.
		if (target.DeltaHP < 0)
		{
			if (SkillData.AttackType == 0)
				BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_PHYATTACKDAMAGE, this);
			
			BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_DEFENSE, this);
			BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_BEATTACKED, target);
			
			// perhp is taken before the HP change so that the SP gain below can use the percent
			// lost.
			int perhp = BattleMain.BattleMembers[target.Index].CurHP * 100 / BattleMain.BattleMembers[target.Index].MaxHP;
			target.PreHP = BattleMain.BattleMembers[target.Index].CurHP;
			BattleMain.BattleMembers[target.Index].CurHP = target.DeltaHP + BattleMain.BattleMembers[target.Index].CurHP;
			if (target.DeltaHP < 0 && target.Index < 6)
			{
				BattleMain.CheckStarCondition((int)StarConditionEnum.DAMAGE, 1);
			}
			
			target.CurHP = BattleMain.BattleMembers[target.Index].CurHP;
			int curparhp = BattleMain.BattleMembers[target.Index].CurHP * 100 / BattleMain.BattleMembers[target.Index].MaxHP;

			//受击方加魂值
			BattleMain.BattleMembers[target.Index].HandleTrigger(TriggerFlag.TRIGGER_FIELD_ONDAMAGE, target);
			// The damaged unit gains SP for each whole percent of HP lost. For example, going from
			// 80% to 50% gives 30 × (the row's DamageSoulValue + EXTRASP).
			BattleMain.BattleMembers[target.Index].CurSP += (perhp - curparhp)
				* ((target.Index % 6 < 3 ? GameConfig.DamageSoulValueFront : GameConfig.DamageSoulValueBack)
			   + (int)BattleMain.BattleMembers[target.Index].GetValue(ObjectFields.OBJECT_FIELD_EXTRASP));
			target.CurSP = BattleMain.BattleMembers[target.Index].CurSP;
			// Buffs with interrupt flag 2 are stripped from a damaged unit. The lifesteal that
			// follows adds -DeltaHP × GETBLOOD / 10000 to the caster's DeltaHP; for example, -500
			// at 1500 gives 75, which SettleSelf applies later.
			BattleMain.BattleMembers[target.Index].RemoveBuffWithInterruptFlag(2, target.RemoveBuffs);
			
			//施法者吸血
			SelfTarget.DeltaHP += (int)(-target.DeltaHP * Caster.GetValue(ObjectFields.OBJECT_FIELD_GETBLOOD) / 10000.0f);
			
			// PreHP > 0 limits the kill handling to the hit that takes a living unit to dead.
			if (target.PreHP > 0 && BattleMain.BattleMembers[target.Index].IsDead())
			{
				// 死亡
				if (BattleMain.BattleMembers[target.Index].IsBoss())
				{
					if (SkillData.SkillType == 2 ||
					    SkillData.SkillType == 10)
					{
						BattleMain.CheckStarCondition((int)StarConditionEnum.SINGLE_KILL, 0);
					}
				}
				
				if (BattleMain.BattleMembers[target.Index] is BattleCreature)
				BattleMain.CheckStarCondition((int)StarConditionEnum.KILL, 0);
				
				BattleMain.BattleMembers[target.Index].CurSP = 0;
				target.CurSP = 0;
				bkill = true;
				
				// Every member of the fallen unit's side gets the DIE trigger. If exactly one is
				// left alive, its flag-32 buffs are removed.
				int memberindex = (target.Index < 6 ? 0 : 6);
				int alivecount = 0;
				BattleObject aliveobj = null;
				for (int i = memberindex; i < memberindex + 6; i++)
				{
					if (BattleMain.BattleMembers[i] == null)
						continue;
					
					BattleMain.BattleMembers[i].HandleTrigger(TriggerFlag.TRIGGER_FIELD_DIE, null);
					
					if (!BattleMain.BattleMembers[i].IsDead())
					{
						alivecount++;
						aliveobj = BattleMain.BattleMembers[i];
					}
				}
				
				if (alivecount == 1)
				{
					aliveobj.RemoveBuffWithInterruptFlag(32, target.RemoveBuffs);
				}
				
				Caster.CurSP += GameConfig.KillSoulValue;
				SelfTarget.CurSP = Caster.CurSP;
				
				// A PvE kill on the 6–11 side is logged as Round × 10 + slot. For example, round 3
				// and index 8 gives 32.
				if (BattleMain.battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE && target.Index >=6)
					BattleMain.killlist.Add(BattleMain.battleinitInfo.m_Round * 10 + target.Index - 6);
				
				BattleMain.BattleMembers[target.Index].RemoveBuffWithInterruptFlag(1, target.RemoveBuffs);
				
				target.MaxHP = BattleMain.BattleMembers[target.Index].MaxHP;
				// Queued buffs are dropped and the method returns, so a dead target gets no new
				// buffs and no follow-up checks.
				target.Buffs.Clear();
				
				if (SkillData.SkillType == 6)	// 群体物理攻击
				{
					BattleMain.CheckStarCondition((int)StarConditionEnum.MULTI_PYH_KILL, 0);
				}
				else if (SkillData.SkillType == 5)
				{
					BattleMain.CheckStarCondition((int)StarConditionEnum.MULTI_MAGIC_KILL, 0);
				}

				BattleMain.DebugLog("Round:" + BattleMain.ActionTimes + " Target: Index:" + target.Index
				                    + ",DeltaHP:" + target.DeltaHP + ",CurHP:" + target.CurHP + ",CurSP:" + target.CurSP + ",HitState:" + target.HitState);
				
				return;
			}
		}
		else
		{
			// Healing and zero changes apply DeltaHP directly and fire no damage triggers and give
			// no SP.
			target.PreHP = BattleMain.BattleMembers[target.Index].CurHP;
			BattleMain.BattleMembers[target.Index].CurHP = target.DeltaHP + BattleMain.BattleMembers[target.Index].CurHP;
			target.CurHP = BattleMain.BattleMembers[target.Index].CurHP;
		}
		
		BattleMain.DebugLog("Round:" + BattleMain.ActionTimes + " Target: Index:" + target.Index
		                    + ",DeltaHP:" + target.DeltaHP + ",CurHP:" + target.CurHP + ",CurSP:" + target.CurSP + ",HitState:" + target.HitState);
		
		// Queued buffs are added to the live unit in order. A shield buff copies the resulting
		// shield into the record, and each buff goes through FollowUpCheck.
		for (int i = 0; i < target.Buffs.Count; i++)
		{
			BattleMain.BattleMembers[target.Index].AddBuff(target.Buffs[i], target.RemoveBuffs);
			
			if (target.Buffs[i].EffectInfo.EffectType == (int)EffectTypeEnum.ADD_SHIELD)
			{
				target.CurShield = BattleMain.BattleMembers[target.Index].CurShield;
			}
			
			FollowUpCheck(target.Index, target.Buffs[i]);
		}

		target.MaxHP = BattleMain.BattleMembers[target.Index].MaxHP;
	}
	
	//--------------------------------------------------------------------------------------------
	//  执行技能给施法者自身添加属性，生命值操作
	//--------------------------------------------------------------------------------------------
	public void SettleSelf()
	{
		BattleMain.DebugLog("Round:" + BattleMain.ActionTimes + " Self: Index:" + SelfTarget.Index
		                    + ",DeltaHP:" + SelfTarget.DeltaHP + ",CurHP:" + SelfTarget.CurHP
		                    + ",CurSP:" + SelfTarget.CurSP + ",HitState:" + SelfTarget.HitState);
		
		// The kill trigger fires before the dodge check below, so it still runs when the self
		// entry has the dodge bit.
		if (bkill && SkillData.SkillLimit != (int)SkillLimitEnum.KILL)
		{
			Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_KILL, null);
		}
		
		if ((SelfTarget.HitState & 0x02) > 0)
			return;
		
		if (SelfTarget.DeltaHP < 0)
		{
			// This follows Settle's damage path for the caster, but with no lifesteal and no star
			// or kill-list updates.
			int perhp = Caster.CurHP * 100 / Caster.MaxHP;
			SelfTarget.PreHP = Caster.CurHP;
			Caster.CurHP = SelfTarget.DeltaHP + Caster.CurHP;
			SelfTarget.CurHP = Caster.CurHP;
			
			int curparhp = Caster.CurHP * 100 / Caster.MaxHP;
			Caster.CurSP += (perhp - curparhp)
				* ((Caster.Index % 6 < 3 ? GameConfig.DamageSoulValueFront : GameConfig.DamageSoulValueBack)
			   + (int)Caster.GetValue(ObjectFields.OBJECT_FIELD_EXTRASP));
			SelfTarget.CurSP = Caster.CurSP;
			
			Caster.RemoveBuffWithInterruptFlag(2, SelfTarget.RemoveBuffs);
			Caster.HandleTrigger(TriggerFlag.TRIGGER_FIELD_BEATTACKED, null);
			
			// Only the self hit that kills the caster runs the death handling: SP is reset, the
			// side's DIE triggers fire, and the last survivor's and the caster's flagged buffs are
			// removed.
			if (SelfTarget.PreHP > 0 && Caster.IsDead())
			{
				Caster.CurSP = 0;
				SelfTarget.CurSP = 0;
				int memberindex = (Caster.Index < 6 ? 0 : 6);
				int alivecount = 0;
				BattleObject aliveobj = null;
				for (int i = memberindex; i < memberindex + 6; i++)
				{
					if (BattleMain.BattleMembers[i] == null)
						continue;
					
					BattleMain.BattleMembers[i].HandleTrigger(TriggerFlag.TRIGGER_FIELD_DIE, null);
					
					if (!BattleMain.BattleMembers[i].IsDead())
					{
						alivecount++;
						aliveobj = BattleMain.BattleMembers[i];
					}
				}
				if (alivecount == 1)
				{
					aliveobj.RemoveBuffWithInterruptFlag(32, SelfTarget.RemoveBuffs);
				}
				Caster.RemoveBuffWithInterruptFlag(1, SelfTarget.RemoveBuffs);
				return;
			}
			
		}
		else
		{
			// Healing, including lifesteal gathered by Settle, is added straight to the caster's
			// HP.
			SelfTarget.PreHP = Caster.CurHP;
			Caster.CurHP = SelfTarget.DeltaHP + Caster.CurHP;
			SelfTarget.CurHP = Caster.CurHP;
		}
		
		// Self buffs are applied and checked like target buffs. FollowUpCheck returns early for
		// the caster's own side, apart from its star check.
		for (int i = 0; i < SelfTarget.Buffs.Count; i++)
		{
			Caster.AddBuff(SelfTarget.Buffs[i], SelfTarget.RemoveBuffs);
			if (SelfTarget.Buffs[i].EffectInfo.EffectType == (int)EffectTypeEnum.ADD_SHIELD)
			{
				SelfTarget.CurShield = Caster.CurShield;
			}
			FollowUpCheck(SelfTarget.Index, SelfTarget.Buffs[i]);
		}
		
		SelfTarget.MaxHP = Caster.MaxHP;
	}
}

/// <summary>
/// Holds the target index, the target id list and the skill for a follow-up action.
/// </summary>
public class FollowUpInfo
{
	public	int	TargetIndex;
	public	List<int>	TargetIds;
	public	OwnSkill	Skill = null;

	public	FollowUpInfo ()
	{
	}

	/// <summary>
	/// Copies another instance. It builds a new TargetIds list and a new OwnSkill through its copy
	/// constructor, and a null in the source stays null.
	/// </summary>
	public	FollowUpInfo (FollowUpInfo o)
	{
		TargetIndex = o.TargetIndex;
		if (o.TargetIds != null)
			TargetIds = new List<int>(o.TargetIds);
		if (o.Skill != null)
			Skill = new OwnSkill(o.Skill);
	}
}
