/*
 * Builds a battle hero from hero table data plus the player's progress, then answers identity,
 * class, tag and skill questions for the battle code. The two full constructors each allocate a
 * fresh 30-slot property array and push stat modifiers through HandleStatsModifer in a fixed
 * order: base stats, equipment, star panel, badges, pets, hero tags and combines. FinalizeData
 * then settles the totals, and current HP is set to the final max HP. The BattleMember path
 * through InitData also fills m_Skills and the opening cooldowns in m_SkillCD, which ChoiceSkill
 * later reads by list position and skill type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleHero : BattleObject
{
    /// <summary>
    /// Key for every GameData.FindCharacterInfo lookup in this class. Gender, title, class, tags
    /// and skill tables are re-read from the table on each call rather than cached.
    /// </summary>
    private int HeroID;
    /// <summary>
    /// Multiplies the per-level ratio in the base stat formula, and is the level given to the
    /// normal attack skill. SetLevel changes it afterwards without recomputing stats.
    /// </summary>
    private int Level;

    /// <summary>
    /// Bare constructor with no stats or skills. Clone uses it and then copies state in with
    /// CloneFrom.
    /// </summary>
    public BattleHero(int index) : base(index)
    {

    }

    /// <summary>
    /// Builds a hero from a BattleMember; roleid becomes HeroID and the level comes from
    /// member.Level. Both must be set before InitData, because every Init step reads them. The
    /// property array is created and seeded here, before any modifier is applied to it.
    /// </summary>
    public BattleHero(int index, int roleid, BattleMember member ,NTM_Pet[] pets)
        : base(index)
    {

        HeroID = roleid;
        Level = member.Level;
        m_ProperyValues = new float[30];
        m_ProperyValues[0] = 3;
        InitData(member, pets);
    }
   
    /// <summary>
    /// Builds a hero from a lineup entry by copying it into a temporary BattleMember. It then runs
    /// the stat steps directly instead of calling InitData, so InitSkillData, the Extar_ points and
    /// the MAXSP setting in InitData are not part of this path. hero.SkillLevel needs at least
    /// eight entries, or the copies below throw IndexOutOfRangeException.
    /// </summary>
    public BattleHero(NTM_LineUp hero, NTM_Pet[] pets = null, HashSet<int> Combines = null, Dictionary<int, List<int>> Tags = null
        , int ActiveStar = 0, Dictionary<int, int> TagStar = null)
        : base(0)
    {
        HeroID = hero.id;

        BattleMember newmember = new BattleMember();
        newmember.Skill0 = hero.SkillLevel[0];
        newmember.Skill1 = hero.SkillLevel[1];
        newmember.Skill2 = hero.SkillLevel[2];
        newmember.Skill3 = hero.SkillLevel[3];
        newmember.Skill4 = hero.SkillLevel[4];
        newmember.Skill5 = hero.SkillLevel[5];
        newmember.Skill6 = hero.SkillLevel[6];
        newmember.Skill7 = hero.SkillLevel[7];
        newmember.RoleID = hero.id;
        Level = hero.level;
        newmember.Level = hero.level;
        newmember.Star = hero.Star;
        newmember.FoodRare = hero.Rare;
        newmember.ActiveStar = ActiveStar;
        newmember.Combines = Combines;
        newmember.PropertyBadges = hero.Badges;
        newmember.Equips = hero.Equips;

        // With no Tags given, both tag dictionaries come from the static collections on
        // UI_HeroCollectMain. When Tags is given, TagStar is taken from the parameter as is, and
        // InitTagData indexes it for every tag it finds.
        if (Tags == null)
        {
            newmember.Tags = UI_HeroCollectMain.HeroTagCollectDic;
            newmember.TagStar = UI_HeroCollectMain.HeroTagCollectHeroStarsDic;
        }
        else
        {
            newmember.Tags = Tags;
            newmember.TagStar = TagStar;
        }

        // The array is allocated and seeded before the Init calls, since every HandleStatsModifer
        // call below writes into hero state.
        m_ProperyValues = new float[30];
        m_ProperyValues[0] = 3;
        InitBaseData(newmember);
        InitEquipData(newmember);
        InitStarPanelData(newmember);
        InitBadgeData(newmember);
        InitPetData(pets);
        InitTagData(newmember);
        InitCombineData(newmember);
        // FinalizeData runs after the last modifier, and HP is read only after it. This order
        // means the value cast to int is the finished max HP, with the fraction truncated.
        FinalizeData();

        CurHP = (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP);
    }

    /// <summary>
    /// Stat-only constructor that takes raw role ID, level, star and rarity. It applies just the
    /// four base stats (ATK, DEF, HP, SPD) with the same formula as InitBaseData. It does not call
    /// FinalizeData or set CurHP. star is 1-based, so star 0 would index -1 and throw.
    /// </summary>
    public BattleHero(int roleid, int lv, int star, int rare)
        : base(0)
    {
        HeroID = roleid;
        Level = lv;
        tbl_HeroInfo info = GameData.FindCharacterInfo(roleid);

        m_ProperyValues = new float[30];
        m_ProperyValues[0] = 3;

        // Example with table values BaseATK 100, RatioATK 2, StarIncATK[2] 1.5 and QualityATK[1]
        // 0.5, at lv 10, star 3 and rare 1: 100 + 10 × 2 × (1.5 + 0.5) = 140.
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.BASE_VALUE,
            info.BaseATK + Level * info.RatioATK * (info.StarIncATK[star - 1] + info.QualityATK[rare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.BASE_VALUE,
            info.BaseDEF + Level * info.RatioDEF * (info.StarIncDEF[star - 1] + info.QualityDEF[rare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.BASE_VALUE,
            info.BaseHP + Level * info.RatioHP * (info.StarIncHP[star - 1] + info.QualityHP[rare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.BASE_VALUE,
            info.BaseSPD + Level * info.RatioSPD * (info.StarIncSPD[star - 1] + info.QualitySPD[rare]), true, false);
    }
    
    public override int GetID()
    {
        return HeroID;
    }

    public override bool IsBoss()
    {
        return false;
    }

    public override int GetGender()
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        return info.Gender;
    }

    public override int GetTitle()
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        return info.Title;
    }

    public override int GetClass()
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        return info.Class;
    }

    public override int GetLevel()
    {
        return Level;
    }

    public override void SetLevel(int lv)
    {
        Level = lv;
    }

    /// <summary>
    /// Fixed value for every hero, independent of table data.
    /// </summary>
    public override int GetAction()
    {
        return 2;
    }

    /// <summary>
    /// Only table classes 0 and 2 count here, and 1 and 3 count in IsMagicClass. Any other class
    /// value is reported as neither physical nor magic.
    /// </summary>
    public override bool IsPhyicClass()
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        return (info.Class == 0 || info.Class == 2);
    }

    public override bool IsMagicClass()
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        return (info.Class == 1 || info.Class == 3);
    }

    /// <summary>
    /// Linear scan of the hero's table tags. It returns true on the first match and false for an
    /// empty tag array.
    /// </summary>
    public override bool IsTag( int tag)
    {
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        for (int i = 0; i < info.Tag.Length; i++)
        {
            if (info.Tag[i] == tag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// HeroID and Level are private to this class, so CloneFrom on the base type cannot copy them.
    /// They are copied by hand after it.
    /// </summary>
    public override BattleObject Clone()
    {
        BattleHero newHero = new BattleHero(m_index);
        newHero.CloneFrom(this);
        newHero.HeroID = HeroID;
        newHero.Level = Level;
        return newHero;
    }

    /// <summary>
    /// Full setup for the BattleMember path. MAXSP is set to 1000 first, so InitStarPanelData can
    /// raise it to 2000 afterwards. Modifiers are applied in order, then FinalizeData runs, and
    /// CurHP is reset to the finished max HP. The property arrays are then written to the debug log
    /// as JSON.
    /// </summary>
    protected  override void InitData(BattleMember member = null, NTM_Pet[] pets = null)
    {
        SetValue(ObjectFields.OBJECT_FIELD_MAXSP, 1000f);

        InitBaseData(member);
        InitEquipData(member);
        InitStarPanelData(member);
        // Placeholder HP of 1 is set just before InitSkillData, whose passive spells are cast
        // during setup. FinalizeData and the CurHP assignment at the end overwrite it.
        SetValue(ObjectFields.OBJECT_FIELD_MAXHP, 1);
        CurHP = 1;
        InitSkillData(member);
        InitBadgeData(member);
        InitPetData(pets);
        InitTagData(member);
        InitCombineData(member);

        // Flat Extar_ bonuses from the member are applied after all table-driven steps, as further
        // BASE_VALUE modifiers.
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.BASE_VALUE,
            member.Extar_AtkPoint, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.BASE_VALUE,
            member.Extar_Armor, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_HIT, ModifierType.BASE_VALUE,
            member.Extar_HitPoint, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_CRIT, ModifierType.BASE_VALUE,
            member.Extar_CritPoint, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTICRIT, ModifierType.BASE_VALUE,
            member.Extar_AntiCritPoint, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.BASE_VALUE,
            member.Extar_HP, true, false);

        // When bCheat is set, the GameConfig multipliers are scaled by 10000 and applied as
        // SKILL_PCT; for example, HPModify 0.5 becomes 5000.
        if (member.bCheat)
        {
            HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.SKILL_PCT,
              GameConfig.HPModify * 10000, true, false);
            HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.SKILL_PCT,
              GameConfig.AtkModify * 10000, true, false);
            HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.SKILL_PCT,
              GameConfig.DefModify * 10000, true, false);
        }

        FinalizeData();
        CurHP = (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP);
        BattleMain.DebugLog("Index:" + m_index + " " + GameJson.ToJson(m_ProperyValues));
        BattleMain.DebugLog("Index:" + m_index + " " + GameJson.ToJson(m_infoProperty));
    }
    //基础属性
    void InitBaseData(BattleMember member)
    {
        // star is used 1-based (Star - 1), while FoodRare indexes the quality arrays directly from
        // 0. The remaining stats are flat table values with no level scaling.
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);

        HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.BASE_VALUE,
            info.BaseATK + Level * info.RatioATK * (info.StarIncATK[member.Star - 1] + info.QualityATK[member.FoodRare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.BASE_VALUE,
        info.BaseDEF + Level * info.RatioDEF * (info.StarIncDEF[member.Star - 1] + info.QualityDEF[member.FoodRare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.BASE_VALUE,
        info.BaseHP + Level * info.RatioHP * (info.StarIncHP[member.Star - 1] + info.QualityHP[member.FoodRare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.BASE_VALUE,
        info.BaseSPD + Level * info.RatioSPD * (info.StarIncSPD[member.Star - 1] + info.QualitySPD[member.FoodRare]), true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCK, ModifierType.BASE_VALUE,
        info.Block, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCKPOW, ModifierType.BASE_VALUE,
        info.BlockParam, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTIBLOCK, ModifierType.BASE_VALUE,
        info.Break, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_CRIT, ModifierType.BASE_VALUE,
        info.Crit, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_CRITPOW, ModifierType.BASE_VALUE,
        info.CritPow, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTICRIT, ModifierType.BASE_VALUE,
       info.AntiCrit, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.BASE_VALUE,
        info.DamageUP, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.BASE_VALUE,
       info.DamageDown, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_FOLLOWDAMAGEUPPCT, ModifierType.BASE_VALUE,
         info.ComboDamage, true, false);

    }

    //武器
    void InitEquipData(BattleMember member)
    {
        // member.Equips must not be null, but null slots inside it are skipped. Equipment IDs
        // missing from the table are ignored.
        for (int i = 0; i < member.Equips.Length; i++)
        {
            NTM_Equipment equip = member.Equips[i];
            if (equip == null)
            {
                continue;
            }

            tbl_EquipInfo einfo = GameData.FindEquipInfo(equip.id);
            if (einfo != null)
            {
                // A negative property index means the equipment has no first stat. Element [1] is
                // added to 1 to choose the ModifierType. Example: Base1[2] 30, LvInc1[2] 1.5,
                // level 10, Star 2 gives 30 + 10 × 1.5 = 45. Here Star indexes the arrays
                // directly, not Star - 1.
                if (einfo.Property1[0] >= 0)
                {
                    float value1 = einfo.Base1[equip.Star] + equip.level * einfo.LvInc1[equip.Star];
                    HandleStatsModifer((ObjectMods)einfo.Property1[0], (ModifierType)(1 + einfo.Property1[1]), value1, true, false);
                }
                if (einfo.Property2[0] >= 0)
                {
                    float value2 = einfo.Base2[equip.Star] + equip.level * einfo.LvInc2[equip.Star];
                    HandleStatsModifer((ObjectMods)einfo.Property2[0], (ModifierType)(1 + einfo.Property2[1]), value2, true, false);
                }
            }
        }
    }
    //星图
    void InitStarPanelData(BattleMember member)
    {
        // SuperClass above 2 doubles MAXSP to 2000. In InitData this overrides the 1000 set
        // earlier, so this step must run after that assignment.
        if (member.SuperClass > 2)
        {
            SetValue(ObjectFields.OBJECT_FIELD_MAXSP, 2000f);
        }
        // The star panel buff is looked up by ActiveStar, and its six values are added as
        // STAR_VALUE modifiers.
        StarPanelBuffs buff = GameData.GetStarPanelBuff(member.ActiveStar);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.STAR_VALUE, buff.ATK, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.STAR_VALUE, buff.DEF, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.STAR_VALUE, buff.HP, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.STAR_VALUE, buff.SPD, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.STAR_VALUE, buff.DAMAGEDOWN, true, false);
        HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.STAR_VALUE, buff.DAMAGEUP, true, false);
    }
    //技能
    void InitSkillData(BattleMember member)
    {
        // m_Skills[0] is always the table normal attack at the hero's level. If member.Skill0
        // applies, it becomes m_Skills[1], and ChoiceSkill relies on that position. Each table
        // skill array holds the skill ID at [0], the opening cooldown at [1], and [2] and [3],
        // which are passed to OwnSkill.
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        m_Skills.Add(new OwnSkill(info.NAtk0, Level, 0, 0));
        if (member.Skill0 > 0 && info.Skill0 != null && info.Skill0[0] > 0)
        {

            // For heroes 10001 and 10003, under these conditions a fixed skill ID replaces
            // Skill0[0] in m_Skills. The type check and cooldown below still use the table ID
            // Skill0[0].
            if (info.Identity == 0 && member.Flag == 0 && PlayerData.IsLogined)
            {
                if (HeroID == 10001)
                {
                    m_Skills.Add(new OwnSkill(20060, member.Skill0, info.Skill0[2], info.Skill0[3]));
                }
                else if (HeroID == 10003)
                {
                    m_Skills.Add(new OwnSkill(20076, member.Skill0, info.Skill0[2], info.Skill0[3]));
                }
                else
                {
                    m_Skills.Add(new OwnSkill(info.Skill0[0], member.Skill0, info.Skill0[2], info.Skill0[3]));
                }
            }
            else
            {
                m_Skills.Add(new OwnSkill(info.Skill0[0], member.Skill0, info.Skill0[2], info.Skill0[3]));
            }

            tbl_SkillInfo info0 = GameData.FindSkillInfo(info.Skill0[0]);
            // Skills of type 3 are cast once here, during setup, rather than chosen in battle.
            if (info0.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info0.ID, member.Skill0);
                spell.Cast();
            }
            // A positive table cooldown puts the skill on cooldown from the start, under its table
            // ID, so ChoiceSkill skips it until the entry is removed.
            if (info.Skill0[1] > 0)
            {
                m_SkillCD.Add(info.Skill0[0], info.Skill0[1]);
            }
        }
        if (member.Skill1 > 0 && info.Skill1 != null && info.Skill1[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill1[0], member.Skill1, info.Skill1[2], info.Skill1[3]));
            tbl_SkillInfo info1 = GameData.FindSkillInfo(info.Skill1[0]);
            if (info1.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info1.ID, member.Skill1);
                spell.Cast();
            }
            if (info.Skill1[1] > 0)
            {
                m_SkillCD.Add(info.Skill1[0], info.Skill1[1]);
            }
        }
        if (member.Skill2 > 0 && info.Skill2 != null && info.Skill2[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill2[0], member.Skill2, info.Skill2[2], info.Skill2[3]));
            tbl_SkillInfo info2 = GameData.FindSkillInfo(info.Skill2[0]);
            if (info2.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info2.ID, member.Skill2);
                spell.Cast();
            }
            if (info.Skill2[1] > 0)
            {
                m_SkillCD.Add(info.Skill2[0], info.Skill2[1]);
            }
        }
        if (member.Skill3 > 0 && info.Skill3 != null && info.Skill3[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill3[0], member.Skill3, info.Skill3[2], info.Skill3[3]));
            tbl_SkillInfo info3 = GameData.FindSkillInfo(info.Skill3[0]);
            if (info3.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info3.ID, member.Skill3);
                spell.Cast();
            }
            if (info.Skill3[1] > 0)
            {
                m_SkillCD.Add(info.Skill3[0], info.Skill3[1]);
            }
        }
        if (member.Skill3 > 0 && info.Skill4 != null && info.Skill4[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill4[0], member.Skill3, info.Skill4[2], info.Skill4[3]));
            tbl_SkillInfo info4 = GameData.FindSkillInfo(info.Skill4[0]);
            if (info4.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info4.ID, member.Skill3);
                spell.Cast();
            }
            if (info.Skill4[1] > 0)
            {
                m_SkillCD.Add(info.Skill4[0], info.Skill4[1]);
            }
        }
        if (member.Skill3 > 0 && info.Skill5 != null && info.Skill5[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill5[0], member.Skill3, info.Skill5[2], info.Skill5[3]));
            tbl_SkillInfo info5 = GameData.FindSkillInfo(info.Skill5[0]);
            if (info5.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info5.ID, member.Skill3);
                spell.Cast();
            }
            if (info.Skill5[1] > 0)
            {
                m_SkillCD.Add(info.Skill5[0], info.Skill5[1]);
            }
        }
        if (member.Skill6 > 0 && info.Skill6 != null && info.Skill6[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill6[0], member.Skill6, info.Skill6[2], info.Skill6[3]));
            tbl_SkillInfo info6 = GameData.FindSkillInfo(info.Skill6[0]);
            if (info6.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info6.ID, member.Skill6);
                spell.Cast();
            }
            if (info.Skill6[1] > 0)
            {
                m_SkillCD.Add(info.Skill6[0], info.Skill6[1]);
            }
        }
        if (member.Skill7 > 0 && info.Skill7 != null && info.Skill7[0] > 0)
        {
            m_Skills.Add(new OwnSkill(info.Skill7[0], member.Skill7, info.Skill7[2], info.Skill7[3]));
            tbl_SkillInfo info7 = GameData.FindSkillInfo(info.Skill7[0]);
            if (info7.SkillType == 3)
            {
                BattleSpell spell = new BattleSpell(this, info7.ID, member.Skill7);
                spell.Cast();
            }
            if (info.Skill7[1] > 0)
            {
                m_SkillCD.Add(info.Skill7[0], info.Skill7[1]);
            }
        }
    }
    //宠物
    void InitPetData(NTM_Pet[] pets)
    {
        // A null pets array or null entries add nothing. Pets are processed after the hero's own
        // skills, so pet skills land later in m_Skills.
        if (pets == null)
        {
            return;
        }
        for (int i = 0; i < pets.Length; i++)
        {
            if (pets[i] == null)
            {
                continue;
            }
            tbl_PetAttr attr = GameData.GetPetAttrInfo(pets[i].id);
            int lv = pets[i].level;
            int star = pets[i].Star;
            // PotentialPool[j] is paired with attr.Property[j], so the pool must hold at least as
            // many values as the pet has properties.
            if (pets[i].PotentialPool != null)
            {
                for (int j = 0; j < attr.Property.Length; j++)
                {
                    HandleStatsModifer((ObjectMods)attr.Property[j], ModifierType.PET_VALUE,
                        (float)pets[i].PotentialPool[j], true, false);

                }
            }
            // Only the pet marked OnBattle == 1 adds skills. Its birth skill is chosen by Star - 1
            // and takes the pet's level.
            if (pets[i].OnBattle == 1)
            {
                m_Skills.Add(new OwnSkill(attr.BirthSkill[star - 1], lv, 0, 0));
                // Unlocks are read in order and stop at the first threshold above the pet's star,
                // so later entries are never reached. Example: star 3 with Unlockstar [1, 3, 5]
                // adds PoolID[0] and PoolID[1].
                for (int j = 0; j < attr.Unlockstar.Length; j++)
                {
                    if (star < attr.Unlockstar[j])
                    {
                        break;
                    }
                    m_Skills.Add(new OwnSkill(attr.PoolID[j], 1, 0, 0));
                }
            }

        }
    }
    //徽章
    void InitBadgeData(BattleMember member)
    {
        // Three badge slots are read, so PropertyBadges needs at least three entries. A null slot
        // is skipped.
        for (int i = 0; i < 3; i++)
        {
            if (member.PropertyBadges[i] == null)
            {
                continue;
            }
            // stype tracks the lowest badge Tier seen up to and including the first badge of Type
            // 4 or above, starting from 4. Example: tiers 3 then 1 with the type-4 badge at index
            // 1 give stype 1, and later tiers are ignored. stype then chooses the W, G, B, P or O
            // value set below.
            int stype = 4;
            int tindex = -1;

            //检查是否有橙色徽章
            for (int j = 0; j < member.PropertyBadges[i].Length; j++)
            {
                NTM_Badge badge = member.PropertyBadges[i][j];
                if (badge == null)
                {
                    continue;
                }
                tbl_BadgeInfo info = GameData.FindBadgeInfo(badge.id);
                if (info == null)
                {
                    continue;
                }

                if (info.Tier < stype && tindex < 0)
                {
                    stype = info.Tier;
                }
                if (info.Type >= 4)
                {
                    tindex = j;
                }
                // Each badge adds its first property as Base + TotalLv × LVInc + Break × BreakInc.
                // The second property is added only when its index is positive.
                HandleStatsModifer((ObjectMods)info.Property1, ModifierType.BADGE_VALUE,
                    info.Base1 + badge.TotalLv * info.LVInc1 + badge.Break * info.BreakInc1, true, false);

                if (info.Property2 > 0)
                {
                    HandleStatsModifer((ObjectMods)info.Property2, ModifierType.BADGE_VALUE,
                        info.Base2 + badge.TotalLv * info.LVInc2 + badge.Break * info.BreakInc2, true, false);
                }
            }

            //是否有觉醒技能的徽章模板
            List<tbl_BadgeUpanishadsInfo> list = SkillWrapper.GetHeroUpanishadsList(member.RoleID);
            // Each template is matched against the same slot from index 0. Matching stops at the
            // end of the slot, at a null badge or at the first type mismatch. When a matched entry
            // has a type of 4 or above, the bonus for stype is applied and that template stops.
            foreach (tbl_BadgeUpanishadsInfo uinfo in list)
            {
                for (int j = 0; j < uinfo.BadgeType.Length; j++)
                {
                    if (j > member.PropertyBadges[i].Length - 1)
                    {
                        break;
                    }

                    NTM_Badge badge = member.PropertyBadges[i][j];
                    if (badge == null)
                    {
                        break;
                    }

                    tbl_BadgeInfo info = GameData.FindBadgeInfo(badge.id);
                    if (uinfo.BadgeType[j] != info.Type)
                    {
                        break;
                    }

                    //单个橙色徽章的增幅
                    if (uinfo.BadgeType[j] >= 4)
                    {
                        // Four properties are applied, each with a ModifierType of 9 plus its
                        // element [1]. A stype outside 0 to 4 matches no case and adds nothing.
                        switch (stype)
                        {
                            case 0:
                                HandleStatsModifer((ObjectMods)uinfo.Property1[0], (ModifierType)(9 + uinfo.Property1[1]),
                                    uinfo.Value_W_1, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property2[0], (ModifierType)(9 + uinfo.Property2[1]),
                                    uinfo.Value_W_2, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property3[0], (ModifierType)(9 + uinfo.Property3[1]),
                                    uinfo.Value_W_3, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property4[0], (ModifierType)(9 + uinfo.Property4[1]),
                                    uinfo.Value_W_4, true, false);
                                break;
                            case 1:
                                HandleStatsModifer((ObjectMods)uinfo.Property1[0], (ModifierType)(9 + uinfo.Property1[1]),
                                    uinfo.Value_G_1, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property2[0], (ModifierType)(9 + uinfo.Property2[1]),
                                    uinfo.Value_G_2, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property3[0], (ModifierType)(9 + uinfo.Property3[1]),
                                    uinfo.Value_G_3, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property4[0], (ModifierType)(9 + uinfo.Property4[1]),
                                    uinfo.Value_G_4, true, false);
                                break;
                            case 2:
                                HandleStatsModifer((ObjectMods)uinfo.Property1[0], (ModifierType)(9 + uinfo.Property1[1]),
                                    uinfo.Value_B_1, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property2[0], (ModifierType)(9 + uinfo.Property2[1]),
                                    uinfo.Value_B_2, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property3[0], (ModifierType)(9 + uinfo.Property3[1]),
                                    uinfo.Value_B_3, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property4[0], (ModifierType)(9 + uinfo.Property4[1]),
                                    uinfo.Value_B_4, true, false);
                                break;
                            case 3:
                                HandleStatsModifer((ObjectMods)uinfo.Property1[0], (ModifierType)(9 + uinfo.Property1[1]),
                                    uinfo.Value_P_1, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property2[0], (ModifierType)(9 + uinfo.Property2[1]),
                                    uinfo.Value_P_2, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property3[0], (ModifierType)(9 + uinfo.Property3[1]),
                                    uinfo.Value_P_3, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property4[0], (ModifierType)(9 + uinfo.Property4[1]),
                                    uinfo.Value_P_4, true, false);
                                break;
                            case 4:
                                HandleStatsModifer((ObjectMods)uinfo.Property1[0], (ModifierType)(9 + uinfo.Property1[1]),
                                    uinfo.Value_O_1, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property2[0], (ModifierType)(9 + uinfo.Property2[1]),
                                    uinfo.Value_O_2, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property3[0], (ModifierType)(9 + uinfo.Property3[1]),
                                    uinfo.Value_O_3, true, false);
                                HandleStatsModifer((ObjectMods)uinfo.Property4[0], (ModifierType)(9 + uinfo.Property4[1]),
                                    uinfo.Value_O_4, true, false);
                                break;
                        }

                        break;
                    }
                }

            }
        }
        // The skill badge takes its skill list from row SkillBadgeStar, at level SkillBadgeRare +
        // 1. The first ID is cast as a spell and added to Battle_Manager.FollowUpSkills. Each
        // remaining ID is looked up as an effect and attached to this hero as a buff.
        if (member.SkillBadge != 0)
        {
            tbl_SickSkillInfo sinfo = ItemWrapper.GetSickSkillInfo(member.SkillBadge);
        
            BattleSpell spell = new BattleSpell(this, sinfo.SkillID[member.SkillBadgeStar][0], member.SkillBadgeRare + 1);
            Battle_Manager.FollowUpSkills.Add(sinfo.SkillID[member.SkillBadgeStar][0]);
            spell.Cast();
            for (int i = 1; i < sinfo.SkillID[member.SkillBadgeStar].Length; i++)
            {
                AddBuff(new BattleBuff(m_index, 0, this, GameData.FindEffectInfo(sinfo.SkillID[member.SkillBadgeStar][i]), member.SkillBadgeRare + 1));
            }
        }
        
    }

    //英雄记忆
    public void InitTagData(BattleMember member)
    {

        // Only the hero's own table tags are read; other keys in member.Tags are ignored. Each tag
        // list needs five entries, and each entry is a 1-based medal level, where 0 means no
        // medal.
        if (member.Tags == null)
        {
            return;
        }
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        foreach (int Tag in info.Tag)
        {
            if (!member.Tags.ContainsKey(Tag))
            {
                continue;
            }
            List<int> tagList = member.Tags[Tag];

            if (tagList == null)
            {
                continue;
            }

            tbl_HeroCollectInfo collectinfo = GameData.GetHeroCollectInfo(Tag);
            for (int j = 0; j < 5; j++)
            {
                if (tagList[j] > 0)
                {
                    // The star count of the tag scales every medal value by 1 + 0.005 × stars.
                    // Example: 4 stars and a medal ATK of 50 give 50 × 1.02 = 51.
                    int starmultiple = member.TagStar[Tag];
                    HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.SKILL_VALUE, collectinfo.Medal_ATK[j][tagList[j] - 1] * ((1 + 0.005f * starmultiple)), true, false);
                    HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.SKILL_VALUE, collectinfo.Medal_DEF[j][tagList[j] - 1] * ((1 + 0.005f * starmultiple)), true, false);
                    HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.SKILL_VALUE, collectinfo.Medal_HP[j][tagList[j] - 1] * ((1 + 0.005f * starmultiple)), true, false);
                    HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.SKILL_VALUE, collectinfo.Medal_SPD[j][tagList[j] - 1] * ((1 + 0.005f * starmultiple)), true, false);
                }
            }
        }

    }

    //羁绊属性
    public void InitCombineData(BattleMember member)
    {

        tbl_HeroInfo heroinfo = GameData.FindCharacterInfo(HeroID);
        // The first pass covers the combine rows GetCombinesByHeroEx returns for this hero. Type
        // 10 rows are handled only in the second pass, through member.Combines, and types above 10
        // are not used by either pass.
        List<tbl_FightTeamInfo> list = GameData.GetCombinesByHeroEx(member.RoleID);
        foreach (tbl_FightTeamInfo info in list)
        {
            // For these types the Type value is used as an equipment slot index, so that slot must
            // exist; an empty slot gives no bonus.
            if (info.Type < 10)
            {
                if (member.Equips[info.Type] != null && member.Equips[info.Type].Star > 0)
                {
                    // Type 5 changes skills instead of stats. If the table has SkillMax[0], the
                    // first skill of type 2 or 10 in m_Skills gets that ID in place and keeps its
                    // other settings. Otherwise SkillMax2[0] is cast once at the Skill3 level.
                    // This depends on m_Skills having been filled before this step.
                    if (info.Type == 5)
                    {
                        if (heroinfo.SkillMax[0] > 0)
                        {
                            foreach (OwnSkill os in m_Skills)
                            {
                                tbl_SkillInfo sinfo = GameData.FindSkillInfo(os.SkillID);
                                if (sinfo.SkillType == 2 || sinfo.SkillType == 10)
                                {
                                    os.SkillID = heroinfo.SkillMax[0];
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (member.Skill3 > 0)
                            {
                                BattleSpell spell = new BattleSpell(this, heroinfo.SkillMax2[0], member.Skill3);
                                spell.Cast();
                            }
                        }
                    }
                    else
                    {
                        HandleStatsModifer((ObjectMods)info.SetAttribute, ModifierType.COMBINE_PCT, info.SetNum, true, false);
                    }

                }
            }
        }

        if (member.Combines == null)
        {
            return;
        }
        // Each active combine counts only if this hero's RoleID is in its HeroID list, and only
        // its Type 10 bonus is applied here.
        foreach (int Id in member.Combines)
        {
            tbl_FightTeamInfo info = GameData.GetFightTeamInfoByID(Id);
            bool bcontain = false;
            for (int i = 0; i < info.HeroID.Length; i++)
            {
                if (info.HeroID[i] == member.RoleID)
                {
                    bcontain = true;
                    break;
                }
            }
            if (!bcontain)
            {
                continue;
            }
            if (info.Type == 10)
            {
                HandleStatsModifer((ObjectMods)info.SetAttribute, ModifierType.COMBINE_PCT, info.SetNum, true, false);

            }
        }
    }

    //推荐词条
    void InitRecommandData()
    {
        int pct = 25;
        HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.SKILL_PCT, pct, true, false);
    }

    /// <summary>
    /// Skills are chosen by type and by list position. Type 0 returns the normal attack at index 0,
    /// and type 2 returns index 1. Type 8 returns index 3 when that is type 8, or every type 8
    /// skill when bfirst is set. Type 4 returns every type 4 skill, plus type 11 skills when bfirst
    /// is set. The result can be empty.
    /// </summary>
    public override List<OwnSkill> ChoiceSkill(int skilltype, bool bfirst = false)
    {
        List<OwnSkill> skills = new List<OwnSkill>();
        if (skilltype == 0)
        {
            skills.Add(m_Skills[0]);
            return skills;
        }
        if (skilltype == 2)
        {
            skills.Add(m_Skills[1]);
            return skills;
        }
        if (skilltype == 8)
        {
            if (bfirst)
            {
                for (int i = 0; i < m_Skills.Count; i++)
                {
                    tbl_SkillInfo info = GameData.FindSkillInfo(m_Skills[i].SkillID);
                    if (info.SkillType == 8)
                    {
                        skills.Add(m_Skills[i]);
                    }
                }
                return skills;
            }
            if (m_Skills.Count > 3)
            {
                tbl_SkillInfo info = GameData.FindSkillInfo(m_Skills[3].SkillID);
                if (info.SkillType == 8)
                {
                    skills.Add(m_Skills[3]);
                }


            }
            return skills;
        }
        if (skilltype == 4)
        {
            for (int i = 0; i < m_Skills.Count; i++)
            {
                tbl_SkillInfo info = GameData.FindSkillInfo(m_Skills[i].SkillID);
                if (bfirst && info.SkillType == 11)
                {
                    skills.Add(m_Skills[i]);
                }
                else if (info.SkillType == 4)
                {
                    skills.Add(m_Skills[i]);
                }
            }
            return skills;
        }

        // For other types, the list is scanned from index 2 for the first skill of that type that
        // is not on cooldown. A positive SkillCD puts it on cooldown as it is chosen, so the next
        // call skips it.
        for (int i = 2; i < m_Skills.Count; i++)
        {
            if (m_SkillCD.ContainsKey(m_Skills[i].SkillID))
            {
                continue;
            }
            tbl_SkillInfo info = GameData.FindSkillInfo(m_Skills[i].SkillID);

            if (info == null || info.SkillType != skilltype)
            {
                continue;
            }
            if (m_Skills[i].SkillCD > 0)
            {
                m_SkillCD.Add(m_Skills[i].SkillID, m_Skills[i].SkillCD);
            }
            skills.Add(m_Skills[i]);
            return skills;
        }
        // When nothing matched, type 1 and lower fall back to the normal attack. Higher types get
        // an empty list.
        if (skilltype <= 1)
        {
            skills.Add(m_Skills[0]);
            return skills;
        }
        return skills;

    }
    /// <summary>
    /// Cooldowns are rebuilt from the table alone, for Skill0 through Skill5, whenever the ID and
    /// cooldown are both positive. The member's skill levels are not checked, and any cooldowns set
    /// by ChoiceSkill are cleared.
    /// </summary>
    public override void ResetSkillCD()
    {
        m_SkillCD.Clear();
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        if (info.Skill0 != null && info.Skill0[0] > 0 && info.Skill0[1] > 0)
        {
            m_SkillCD.Add(info.Skill0[0], info.Skill0[1]);
        }
        if (info.Skill1 != null && info.Skill1[0] > 0 && info.Skill1[1] > 0)
        {
            m_SkillCD.Add(info.Skill1[0], info.Skill1[1]);
        }
        if (info.Skill2 != null && info.Skill2[0] > 0 && info.Skill2[1] > 0)
        {
            m_SkillCD.Add(info.Skill2[0], info.Skill2[1]);
        }
        if (info.Skill3 != null && info.Skill3[0] > 0 && info.Skill3[1] > 0)
        {
            m_SkillCD.Add(info.Skill3[0], info.Skill3[1]);
        }
        if (info.Skill4 != null && info.Skill4[0] > 0 && info.Skill4[1] > 0)
        {
            m_SkillCD.Add(info.Skill4[0], info.Skill4[1]);
        }
        if (info.Skill5 != null && info.Skill5[0] > 0 && info.Skill5[1] > 0)
        {
            m_SkillCD.Add(info.Skill5[0], info.Skill5[1]);
        }
    }

    public override void SetSpecificSkill(OwnSkill skill)
    {
        
    }
}
