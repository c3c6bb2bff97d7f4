/*
 * Turns a creature's character-table row into a battle unit and picks its skills in combat.
 * InitData sets Level from the row or, for a boss, from the BattleMember, then adds base stats,
 * loads skills from fixed slots, runs FinalizeData and fills CurHP. SwitchBurstSkill later swaps
 * the A skill set for the B set and back, editing m_Skills and m_SkillCD in place. ChoiceSkill
 * serves a skill queued by SetSpecificSkill once its countdown ends, and otherwise draws by
 * weight.
 */
using System;
using System.Collections.Generic;

public class BattleCreature : BattleObject
{
	int CreatureID;
	int Level;
	
	/// <summary>
	/// Skill queued by SetSpecificSkill; ChoiceSkill counts its SkillCD down on auto requests, then
	/// returns and clears it.
	/// </summary>
	OwnSkill specificskill;
	
	/// <summary>
	/// Bare constructor used by Clone; it sets no ID, level or properties.
	/// </summary>
	public BattleCreature(int index) : base(index) {
	}

	/// <summary>
	/// member may stay null except for rows with BOSS identity, since InitData and InitBaseData
	/// read its Level and BossMajorLv.
	/// </summary>
	public BattleCreature(int index, int creatureid, BattleMember member=null) : base(index)
	{
		CreatureID = creatureid;
		m_ProperyValues = new float[(int)ObjectFields.OBJECT_FIELD_END];
		m_ProperyValues[(int)ObjectFields.OBJECT_FIELD_TYPE] = (float)ObjectTypeID.TYPE_OBJECT;
		
		InitData(member);
	}

	public override int GetID()
	{
		return CreatureID;
	}
	
	/// <summary>
	/// Boss status comes from the id divided by 10000, not from the row's Identity; e.g. id 30012
	/// gives 3, compared with EnemyType.BOSS.
	/// </summary>
	public override bool IsBoss() 
	{
		return (CreatureID / 10000) == (int)EnemyType.BOSS;
	}
	public override int GetGender() 
	{
		return -1;
	}
	public override int GetTitle() 
	{
		return -1;
	}
	public override int GetClass() 
	{
		return -1;
	}
	public override int GetLevel() 
	{
		return Level;
	}
	public override void SetLevel(int lv) 
	{
		Level = lv;
	}
	public override int GetAction()
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CreatureID);
		return info.Action;
	}
	public override bool IsTag(int tag)
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CreatureID);
		for(int i=0; i<info.Tag.Length; ++i)
		{
			if(info.Tag[i] == tag)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// specificskill goes into a new OwnSkill, so counting it down in the clone leaves the
	/// original's object alone.
	/// </summary>
	public override BattleObject Clone()
	{
		BattleCreature obj = new BattleCreature(m_index);
		obj.CloneFrom(this);
		obj.CreatureID = CreatureID;
		obj.Level = Level;
		if(specificskill != null) {
			obj.specificskill = new OwnSkill(specificskill);
		}
		
		return obj;
	}

	protected override void InitData(BattleMember member=null, NTM_Pet[] pets=null)
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CreatureID);
		// Both bug identities get MAXSP 1000 before any stat modifiers are added.
		if(info.Identity == (int)CreatureIdentity.AIDER_BUG || 
			info.Identity == (int)CreatureIdentity.FIRE_BUG) {
			SetValue(ObjectFields.OBJECT_FIELD_MAXSP, 1000);
		}
		// Level chosen here also sets the level of every skill loaded in InitSkillData.
		if(info.Identity == (int)CreatureIdentity.BOSS) {
			Level = member.Level;
		}
		else {
			Level = info.Level;
		}
		InitBaseData(info, member);
		InitSkillData(info);
		FinalizeData();
		CurHP = (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP);
	}
	
	void InitBaseData(tbl_HeroInfo info, BattleMember member)
	{
		// Stat growth uses its own level: a boss grows only by BossMajorLv above 38, so 45 gives 7
		// and ATK = info.ATK + 7 × LvIncATK, while 38 or less gives plain table values. Others
		// grow by Level.
		int level = Level;
		if(info.Identity == (int)CreatureIdentity.BOSS) {
			level = member.BossMajorLv > 38? member.BossMajorLv - 38 : 0;
		}
		
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.BASE_VALUE, info.ATK + level*info.LvIncATK, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.BASE_VALUE, info.DEF + level*info.LvIncDEF, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.BASE_VALUE, info.HP + level*info.LvIncHP, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.BASE_VALUE, info.SPD + level*info.LvIncSPD, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_CRIT, ModifierType.BASE_VALUE, info.Crit, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTICRIT, ModifierType.BASE_VALUE, info.AntiCrit, true, false);
		
		HandleStatsModifer(ObjectMods.OBJECT_MOD_CRITPOW, ModifierType.BASE_VALUE, info.CritPow, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCK, ModifierType.BASE_VALUE, info.Block, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTIBLOCK, ModifierType.BASE_VALUE, info.Break, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCKPOW, ModifierType.BASE_VALUE, info.BlockPow, true, false);
		
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.BASE_VALUE, info.DamageUP, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.BASE_VALUE, info.DamageDown, true, false);
	}

	/// <summary>
	/// Index 0 is the normal attack that ChoiceSkill falls back to; it starts drawing at index 1. A
	/// slot is used only when its id at [0] is above 0; [1] is a starting cooldown, [2] and [3] go
	/// to OwnSkill. Passive skills are cast once at Level and still get a starting cooldown when
	/// [1] is positive. Slot order sets the order of the weighted draw.
	/// </summary>
	void InitSkillData(tbl_HeroInfo info)
	{
		m_Skills.Add(new OwnSkill(info.NAtk0, Level, 0, 0));//常规
		
		if(info.Skill0 != null && info.Skill0[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.Skill0[0], Level, info.Skill0[2], info.Skill0[3]));
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.Skill0[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.Skill0[1] > 0) {
				m_SkillCD.Add(info.Skill0[0], info.Skill0[1]);
			}
		}
		if(info.Skill1 != null && info.Skill1[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.Skill1[0], Level, info.Skill1[2], info.Skill1[3]));//技能1
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.Skill1[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.Skill1[1] > 0) {
				m_SkillCD.Add(info.Skill1[0], info.Skill1[1]);
			}
		}
		if(info.Skill2 != null && info.Skill2[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.Skill2[0], Level, info.Skill2[2], info.Skill2[3]));//技能2
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.Skill2[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.Skill2[1] > 0) {
				m_SkillCD.Add(info.Skill2[0], info.Skill2[1]);
			}
		}
		if(info.Skill3 != null && info.Skill3[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.Skill3[0], Level, info.Skill3[2], info.Skill3[3]));//技能3
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.Skill3[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.Skill3[1] > 0) {
				m_SkillCD.Add(info.Skill3[0], info.Skill3[1]);
			}
		}
		if(info.Skill4 != null && info.Skill4[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.Skill4[0], Level, info.Skill4[2], info.Skill4[3]));//技能4
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.Skill4[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.Skill4[1] > 0) {
				m_SkillCD.Add(info.Skill4[0], info.Skill4[1]);
			}
		}
		if(info.SkillA0 != null && info.SkillA0[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.SkillA0[0], Level, info.SkillA0[2], info.SkillA0[3]));
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.SkillA0[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.SkillA0[1] > 0) {
				m_SkillCD.Add(info.SkillA0[0], info.SkillA0[1]);
			}
		}
		if(info.SkillA1 != null && info.SkillA1[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.SkillA1[0], Level, info.SkillA1[2], info.SkillA1[3]));
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.SkillA1[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.SkillA1[1] > 0) {
				m_SkillCD.Add(info.SkillA1[0], info.SkillA1[1]);
			}
		}
		if(info.SkillA2 != null && info.SkillA2[0] > 0)
		{
			m_Skills.Add(new OwnSkill(info.SkillA2[0], Level, info.SkillA2[2], info.SkillA2[3]));
			tbl_SkillInfo skill = GameData.FindSkillInfo(info.SkillA2[0]);
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
				spell.Cast();
			}
			if(info.SkillA2[1] > 0) {
				m_SkillCD.Add(info.SkillA2[0], info.SkillA2[1]);
			}
		}
	}
	
	/// <summary>
	/// bApply true swaps the A skills out and the B skills in and removes buffs flagged for burst
	/// start; false reverses both and removes those flagged for burst end, collecting removed buffs
	/// into RemovedBuffs. Matching is by id, so every m_Skills entry sharing an outgoing id goes,
	/// with its cooldown.
	/// </summary>
	public void SwitchBurstSkill(bool bApply, List<BattleBuff> RemovedBuffs)
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CreatureID);
		int[][] oldskillA = new int[][] { null, null, null } ;
		int[][] newskillA = new int[][] { null, null, null } ;
		if(bApply)
		{
			oldskillA[0] = info.SkillA0;
			oldskillA[1] = info.SkillA1;
			oldskillA[2] = info.SkillA2;
			newskillA[0] = info.SkillB0;
			newskillA[1] = info.SkillB1;
			newskillA[2] = info.SkillB2;
			RemoveBuffWithInterruptFlag((uint)(BuffInterruptType.INTERRUPT_TYPE_BURST), RemovedBuffs);
		}
		else
		{
			oldskillA[0] = info.SkillB0;
			oldskillA[1] = info.SkillB1;
			oldskillA[2] = info.SkillB2;
			newskillA[0] = info.SkillA0;
			newskillA[1] = info.SkillA1;
			newskillA[2] = info.SkillA2;
			RemoveBuffWithInterruptFlag((uint)(BuffInterruptType.INTERRUPT_TYPE_BURSTOVER), RemovedBuffs);
		}
		
		// After RemoveAt the next entry shifts into i, so --i makes the loop check it instead of
		// skipping it.
		for(int i=0; i<m_Skills.Count; ++i)
		{
			if((oldskillA[0] != null && m_Skills[i].SkillID == oldskillA[0][0])
				|| (oldskillA[1] != null && m_Skills[i].SkillID == oldskillA[1][0])
				|| (oldskillA[2] != null && m_Skills[i].SkillID == oldskillA[2][0]))
			{
				m_SkillCD.Remove(m_Skills[i].SkillID);
				m_Skills.RemoveAt(i);
				--i;
			}
		}
		
		// Incoming skills are appended last, so they come last in the weighted draw; a null slot
		// or an id of 0 or less is skipped.
		for(int i=0; i<3; ++i)
		{
			if(newskillA[i] != null && newskillA[i][0] > 0) {
				// The new skills use this creature's Level and cast BUFF spells at that Level, as
				// in InitSkillData.
				m_Skills.Add(new OwnSkill(newskillA[i][0], Level, newskillA[i][2], newskillA[i][3]));
				tbl_SkillInfo skill = GameData.FindSkillInfo(newskillA[i][0]);
				if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
					BattleSpell spell = new BattleSpell(this, skill.ID, Level, 0);
					spell.Cast();
				}
				if(newskillA[i][1] > 0) {
					m_SkillCD.Add(newskillA[i][0], newskillA[i][1]);
				}
			}
		}
	}

	/// <summary>
	/// Example: a queued skill with SkillCD 2 drops to 1 on the first auto request, which then runs
	/// a weighted pick, and is returned and cleared on the second. Other skill types neither count
	/// it down nor return it.
	/// </summary>
	public override List<OwnSkill> ChoiceSkill(int skilltype, bool bfirst=false)
	{
		List<OwnSkill> choiceSkills = new List<OwnSkill>();
		if(skilltype == (int)SkillType.SKILL_TYPE_AUTO && specificskill != null) {
			// A SkillCD of 0 or less at call time fires immediately. Otherwise each SKILL_TYPE_AUTO request
			// lowers it by one until it reaches 0.
			if(specificskill.SkillCD > 0)
				specificskill.SkillCD--;
			if(specificskill.SkillCD == 0) {
				OwnSkill skill = specificskill;
				specificskill = null;
				choiceSkills.Add(skill);
				return choiceSkills;
			}
		}
		
		int totalweight = 0;
		
		List<OwnSkill> availSkills = new List<OwnSkill>();
		
		for(int i=1; i<m_Skills.Count; ++i)
		{
			if(skilltype == (int)SkillType.SKILL_TYPE_AUTO && m_SkillCD.ContainsKey(m_Skills[i].SkillID))
				continue;
				
			tbl_SkillInfo skill = GameData.FindSkillInfo(m_Skills[i].SkillID);
			if(skill == null || skill.SkillType != skilltype)
				continue;
			
			totalweight += m_Skills[i].Weight;
			availSkills.Add(m_Skills[i]);
		}

		if(totalweight == 0 && skilltype <= (int)SkillType.SKILL_TYPE_AUTO)
		{
			choiceSkills.Add(m_Skills[0]);
			return choiceSkills;
		}
		
		// rand is a percent of totalweight, and weights are subtracted in m_Skills order until
		// rand falls under one; e.g. weights 20 and 30 with a percent of 60 give rand 30, which
		// lands on the second skill.
		int rand = (SpellInterface.RandPercent(100) * totalweight) / 100;
		for(int i=0; i<availSkills.Count; ++i)
		{
			if(rand < availSkills[i].Weight)
			{
				// A picked skill with a positive SkillCD is put on cooldown, keeping it out of
				// later auto picks while its id stays in m_SkillCD.
				if(availSkills[i].SkillCD > 0) {
					m_SkillCD[availSkills[i].SkillID] = availSkills[i].SkillCD;
				}
				choiceSkills.Add(availSkills[i]);
				break;
			}
			rand -= availSkills[i].Weight;
		}
		
		return choiceSkills;
	}

	/// <summary>
	/// Clears all cooldowns, starting ones included, but leaves specificskill queued.
	/// </summary>
	public override void ResetSkillCD()
	{
		m_SkillCD.Clear();
	}
	
	/// <summary>
	/// Replaces any queued skill; passing null clears the queue.
	/// </summary>
	public override void SetSpecificSkill(OwnSkill skill)
	{
		specificskill = skill;
	}
}
