/*
 * Turns a cannon's table data and a BattleMember's progress into a battle unit, then picks its
 * skills during combat. InitData adds stat modifiers in steps (base, star panel, skills, tags)
 * before FinalizeData, then fills CurHP from the finished MAXHP. InitSkillData puts the normal
 * attack at index 0 of m_Skills and star-unlocked skills after it, and seeds m_SkillCD.
 * ChoiceSkill draws from m_Skills by weight and writes new cooldowns back into m_SkillCD.
 */
using System;
using System.Collections.Generic;

public class BattleCannon : BattleObject
{
	int CannonID;
	int Level;
	
	/// <summary>
	/// Used only by Clone; it runs no table lookups or stat setup, and Clone fills the state in
	/// afterwards.
	/// </summary>
	private BattleCannon(int index) : base(index) {
	}

	/// <summary>
	/// member supplies Level, Star, FoodRare, ActiveStar, LeaderLv and Tags, so it must not be null
	/// here.
	/// </summary>
	public BattleCannon(int index, int cannonid, BattleMember member, NTM_Pet[] pets) : base(index)
	{
		CannonID = cannonid;
		Level = member.Level;
		m_ProperyValues = new float[(int)ObjectFields.OBJECT_FIELD_END];
		m_ProperyValues[(int)ObjectFields.OBJECT_FIELD_TYPE] = (float)ObjectTypeID.TYPE_CANNON;
		
		InitData(member, pets);
	}
	
	/// <summary>
	/// Lighter setup at index 0: a temporary BattleMember carries star, lv and rare into
	/// InitBaseData only, so no star panel, skill or tag bonuses are added and m_Skills stays
	/// empty. star must be at least 1, since InitBaseData indexes with star - 1.
	/// </summary>
	public BattleCannon(int cannonid, int star, int lv, int rare) : base(0)
	{
		CannonID = cannonid;
		Level = lv;
		
		BattleMember battlemember = new BattleMember();
		battlemember.RoleID = cannonid;
		battlemember.Star = star;
		battlemember.Level = lv;
		battlemember.FoodRare = rare;
		
		m_ProperyValues = new float[(int)ObjectFields.OBJECT_FIELD_END];
		m_ProperyValues[(int)ObjectFields.OBJECT_FIELD_TYPE] = (float)ObjectTypeID.TYPE_CANNON;
		
		tbl_HeroInfo info = GameData.FindCharacterInfo(CannonID);
		InitBaseData(info, battlemember);
		FinalizeData();
		CurHP = (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP);
	}

	public override int GetID()
	{
		return CannonID;
	}
	
	public override bool IsBoss() 
	{
		return false;
	}
	public override bool IsCannon() 
	{
		return true;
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
		tbl_HeroInfo info = GameData.FindCharacterInfo(CannonID);
		return info.Action;
	}
	
	/// <summary>
	/// Job 0 and 2 count as physical, 1 and 3 as magic; any other Job is neither. Reads the cannon
	/// table, not the character table used elsewhere.
	/// </summary>
	public override bool IsPhyicClass()
	{
		tbl_CannonInfo info = GameData.FindCannonInfoByID(CannonID);
		return info.Job == 0 || info.Job == 2;
	}
	
	public override bool IsMagicClass()
	{
		tbl_CannonInfo info = GameData.FindCannonInfoByID(CannonID);
		return info.Job == 1 || info.Job == 3;
	}

	public override bool IsTag(int tag)
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CannonID);
		for(int i=0; i<info.Tag.Length; ++i)
		{
			if(info.Tag[i] == tag)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// The two cannon fields belong to this class, so they are copied by hand after CloneFrom.
	/// </summary>
	public override BattleObject Clone()
	{
		BattleCannon obj = new BattleCannon(m_index);
		obj.CloneFrom(this);
		obj.CannonID = CannonID;
		obj.Level = Level;
		
		return obj;
	}

	protected override void InitData(BattleMember member=null, NTM_Pet[] pets=null)
	{
		tbl_HeroInfo info = GameData.FindCharacterInfo(CannonID);
		
		InitBaseData(info, member);
		InitStarPanelData(member);
		InitSkillData(info, member);
		InitTagData(member);
		FinalizeData();
		CurHP = (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP);
		
		BattleMain.DebugLog("Index:" + m_index + " " + GameJson.ToJson(m_ProperyValues));
		BattleMain.DebugLog("Index:" + m_index + " " + GameJson.ToJson(m_infoProperty));
	}
	
	/// <summary>
	/// The four growth stats are Base + Level × Ratio × (StarInc[Star - 1] + Quality[FoodRare]);
	/// the rest are flat table values. Example: BaseATK 100, Level 10, RatioATK 2, StarIncATK[2]
	/// 1.5 for Star 3 and QualityATK[1] 0.5 give 100 + 10 × 2 × 2.0 = 140.
	/// </summary>
	void InitBaseData(tbl_HeroInfo info, BattleMember member)
	{
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.BASE_VALUE, info.BaseATK+member.Level*info.RatioATK*(info.StarIncATK[member.Star-1]+info.QualityATK[member.FoodRare]), true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.BASE_VALUE, info.BaseDEF+member.Level*info.RatioDEF*(info.StarIncDEF[member.Star-1]+info.QualityDEF[member.FoodRare]), true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.BASE_VALUE, info.BaseHP+member.Level*info.RatioHP*(info.StarIncHP[member.Star-1]+info.QualityHP[member.FoodRare]), true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.BASE_VALUE, info.BaseSPD+member.Level*info.RatioSPD*(info.StarIncSPD[member.Star-1]+info.QualitySPD[member.FoodRare]), true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCK, ModifierType.BASE_VALUE, info.Block, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCKPOW, ModifierType.BASE_VALUE, info.BlockParam, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTIBLOCK, ModifierType.BASE_VALUE, info.Break, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_CRIT, ModifierType.BASE_VALUE, info.Crit, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_CRITPOW, ModifierType.BASE_VALUE, info.CritPow, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTICRIT, ModifierType.BASE_VALUE, info.AntiCrit, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.BASE_VALUE, info.DamageUP, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.BASE_VALUE, info.DamageDown, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_FOLLOWDAMAGEUPPCT, ModifierType.BASE_VALUE, info.ComboDamage, true, false);
	}

	/// <summary>
	/// Bonuses depend on member.ActiveStar alone and go in as STAR_VALUE modifiers, apart from the
	/// BASE_VALUE ones.
	/// </summary>
	void InitStarPanelData(BattleMember member)
	{
		StarPanelBuffs buffs = GameData.GetStarPanelBuff(member.ActiveStar);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.STAR_VALUE, buffs.ATK, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.STAR_VALUE, buffs.DEF, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.STAR_VALUE, buffs.HP, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.STAR_VALUE, buffs.SPD, true, false);
		
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.STAR_VALUE, buffs.DAMAGEDOWN, true, false);
		HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.STAR_VALUE, buffs.DAMAGEUP, true, false);
	}

	/// <summary>
	/// Index 0 is the normal attack at member.LeaderLv; ChoiceSkill starts at index 1 and falls
	/// back to it. Each slot array holds the skill id at [0], a starting cooldown at [1], and two
	/// values passed to OwnSkill at [2] and [3].
	/// </summary>
	void InitSkillData(tbl_HeroInfo info, BattleMember member)
	{
		m_Skills.Add(new OwnSkill(info.NAtk0, member.LeaderLv, 0, 0));

		for(int i=0; i<info.SkillCount; ++i)
		{
			// A slot stays locked while its SkillOpen star is above member.Star; e.g. SkillOpen 3
			// with Star 2 skips it.
			if(member.Star < info.SkillOpen[i]) continue;
			
			int[] skills = info.Skill[i];
			
			if(skills == null || skills[0] == -1) continue;
			
			tbl_SkillInfo skill = GameData.FindSkillInfo(skills[0]);
			// Passive skills are cast once here at level 1, before FinalizeData, and get no
			// cooldown; they still join m_Skills below.
			if(skill.SkillType == (int)SkillType.SKILL_TYPE_PASSIVE) {
				BattleSpell spell = new BattleSpell(this, skill.ID, 1, 0);
				spell.Cast();
			}
			else {
				// A positive [1] keeps the skill out of auto picks while its id is in m_SkillCD.
				if(skills[1] > 0)
					m_SkillCD.Add(skills[0], skills[1]);
			}
			
			m_Skills.Add(new OwnSkill(skills[0], 1, skills[2], skills[3]));
		}
	}

	void InitPetData(NTM_Pet[] pets)
	{
		if(pets == null) {
			return;
		}
		for(int i=0; i<BattleMember.PetNum; ++i)
		{
			if(pets[i] == null) continue;
		}
	}
	
	/// <summary>
	/// Each Tags entry maps a collection id to TagNum tier values; a value n above 0 reads column n
	/// - 1 of row i, e.g. value 3 at i = 1 reads Medal_ATK[1][2]. Values of 0 or less and ids
	/// without collection info add nothing. Runs before FinalizeData in InitData.
	/// </summary>
	public void InitTagData(BattleMember member)
	{
		if(member.Tags == null)
			return;
		
		foreach(var it in member.Tags)
		{
			tbl_HeroCollectInfo info = GameData.GetHeroCollectInfo(it.Key);
			if(info == null) 
				continue;
			
			for(int i=0; i<BattleMember.TagNum; ++i)
			{
				int toptag = it.Value[i];
				if(toptag <= 0) 
					continue;
				
				toptag--;
				
				HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.SKILL_VALUE, info.Medal_ATK[i][toptag], true, false);
				HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.SKILL_VALUE, info.Medal_DEF[i][toptag], true, false);
				HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.SKILL_VALUE, info.Medal_HP[i][toptag], true, false);
				HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.SKILL_VALUE, info.Medal_SPD[i][toptag], true, false);
			}
		}
	}

	/// <summary>
	/// rand is a percent scaled to totalweight; weights are subtracted in list order until rand
	/// falls under one. Example: weights 20 and 30 with a percent of 60 give rand 30; 30 is not
	/// under 20, leaving 10, which is under 30, so the second skill is picked. A rand at or past
	/// totalweight matches nothing.
	/// </summary>
	public override List<OwnSkill> ChoiceSkill(int skilltype, bool bfirst=false)
	{
		int totalweight = 0;
		
		List<OwnSkill> choiceSkills = new List<OwnSkill>();
		List<OwnSkill> availSkills = new List<OwnSkill>();
		
		for(int i=1; i<m_Skills.Count; ++i)
		{
			// Skills on cooldown are left out only when picking SKILL_TYPE_AUTO. Other skill types ignore
			// m_SkillCD.
			if(skilltype == (int)SkillType.SKILL_TYPE_AUTO && m_SkillCD.ContainsKey(m_Skills[i].SkillID))
				continue;
			
			tbl_SkillInfo skill = GameData.FindSkillInfo(m_Skills[i].SkillID);
			if(skill == null || skill.SkillType != skilltype)
				continue;
			
			totalweight += m_Skills[i].Weight;
			availSkills.Add(m_Skills[i]);
		}

		// With no weight to draw from, types up to SKILL_TYPE_AUTO fall back to the normal attack. Higher
		// types return an empty list.
		if(totalweight == 0 && skilltype <= (int)SkillType.SKILL_TYPE_AUTO)
		{
			choiceSkills.Add(m_Skills[0]);
			return choiceSkills;
		}
		
		int rand = (SpellInterface.RandPercent(100) * totalweight) / 100;
		for(int i=0; i<availSkills.Count; ++i)
		{
			if(rand < availSkills[i].Weight)
			{
				// A chosen skill goes on cooldown for its SkillCD. An id already there has its
				// cooldown set again to SkillCD.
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
	/// Clears every cooldown, including the starting ones set in InitSkillData.
	/// </summary>
	public override void ResetSkillCD()
	{
		m_SkillCD.Clear();
	}
	
	public override void SetSpecificSkill(OwnSkill skill)
	{
	}
}
