/*
 * Represents one buff on a battle object, built from an effect table row and a skill level, and
 * carries out that effect on its owner. DealBuffEffect applies an effect when called with true and
 * reverts it when called with false; Remove sets Duration to -255 before reverting. HandleTrigger
 * reacts to battle events by type. It changes HP, SP or shield, queues spells on
 * BattleMain.battlenode.TriggerSpells, and records TriggerNode and ActionNode entries. The meaning
 * of m_Param depends on the effect type: a percent scale, a snapshot of the caster's stats, revive
 * HP, a shield amount or a step counter. Most numbers scale with level as base + Lv * add.
 */
using System;
using System.Collections.Generic;

public class BattleBuff
{
    /// <summary>
    /// Tested as (1 &lt;&lt; state) &amp; mask. States whose bit is set are damage-over-time
    /// states: ApplyStates snapshots the caster's stats for them, and HandleTrigger deals tick
    /// damage from that snapshot.
    /// </summary>
    const int DOT_STATE_MASK = 274;

    /// <summary>
    /// Index of the caster in BattleMain.BattleMembers. It is used to read the caster's ATK for DOT
    /// snapshots and shields, and to raise ON_KILL on the caster when a tick is lethal.
    /// </summary>
    int m_CasterIndex;
    public int CasterIndex
    {
        get { return m_CasterIndex; }
        set { m_CasterIndex = value; }
    }
    int m_SkillID;
    public int SkillID
    {
        get { return m_SkillID; }
    }

    int m_Duration;
    public int Duration
    {
        get { return m_Duration; }
        set { m_Duration = value; }
    }
    int m_TriggerCount;
    public int TriggerCount
    {
        get { return m_TriggerCount; }
        set { m_TriggerCount = value; }
    }
    /// <summary>
    /// Level-scaled chance. For example, base 30, add 5 and Lv 2 give 30 + 2 * 5 = 40.
    /// </summary>
    public int TriggerProbability
    {
        get { return (m_EffectInfo.TriggerProbability + m_Lv * m_EffectInfo.TriggerProbabilityAdd); }
    }
    int m_Lv;
    public int Lv
    {
        get { return m_Lv; }
    }
	/// <summary>
	/// Held as object because its content varies by effect type. It is a boxed int for most types
	/// and an int[] { ATK, DAMAGEUP } for DOT states.
	/// </summary>
	object m_Param;
    public int Param
    {
        // Unboxing only works while m_Param holds an int. After ApplyStates has stored an int[]
        // for a DOT state, this cast throws InvalidCastException.
        get { return (int)m_Param; }
        set { m_Param = value; }
    }
    tbl_EffectInfo m_EffectInfo;
    public tbl_EffectInfo EffectInfo
    {
        get { return m_EffectInfo; }
    }
    /// <summary>
    /// Owner can be replaced: ChangeModel repoints it to the rebuilt BattleHero, and aura buffs are
    /// moved onto new owners through this setter.
    /// </summary>
    BattleObject m_Owner;
    public BattleObject Owner
    {
        get { return m_Owner; }
		set { m_Owner = value; }
    }
    /// <summary>
    /// Needs m_Owner to be set. Buffs made from NTM_BuffNode have no owner until one is assigned.
    /// </summary>
    public int OwnerIndex
    {
        get { return m_Owner.Index; }        
    }
    /// <summary>
    /// Copies every field but gives the copy a new owner. The effect row is shared by reference,
    /// and when m_Param holds an int[] both buffs share the same array.
    /// </summary>
    public BattleBuff(BattleBuff o, BattleObject owner)
    {
        m_Owner = owner;
        m_CasterIndex = o.m_CasterIndex;
        m_SkillID = o.m_SkillID;
        m_Duration = o.m_Duration;
        m_TriggerCount = o.m_TriggerCount;
        m_Lv = o.m_Lv;
        m_Param = o.m_Param;
        m_EffectInfo = o.m_EffectInfo;
    }
    /// <summary>
    /// Duration is level-scaled: Duration 2, DurationAdd 1 and lv 3 give 5. TriggerCount is taken
    /// from the table without scaling. m_Param starts at 100, which ApplyModifiers reads as a 100
    /// percent scale.
    /// </summary>
    public BattleBuff(int casterindex, int skillid, BattleObject target, tbl_EffectInfo effectInfo, int lv)
    {
        m_CasterIndex = casterindex;
        m_SkillID = skillid;
        m_Owner = target;
        m_EffectInfo = effectInfo;
        m_Duration = effectInfo.Duration + lv * effectInfo.DurationAdd;
        m_Lv = lv;
        m_TriggerCount = effectInfo.TriggerCount;
        m_Param = 100;
    }	
	/// <summary>
	/// Sets only caster, skill and effect row. Owner stays null, and Duration, TriggerCount and Lv
	/// stay 0. m_Param stays null, so Param cannot be read until it is assigned.
	/// </summary>
	public BattleBuff(NTM_BuffNode buff)
	{
		m_CasterIndex = buff.CasterIdx;
        m_SkillID = buff.SkillID;
        m_EffectInfo = GameData.FindEffectInfo(buff.EffectID);
	}
	/// <summary>
	/// Filters without copying: the result holds the same buff objects as origin. A value of -1
	/// turns off each filter. typeMask is compared for equality with EffectType, not as bits. A
	/// null origin yields an empty list.
	/// </summary>
	public static List<BattleBuff> ListClone(List<BattleBuff> origin, int typeMask = -1, int ownerIndex = -1)
    {
        List<BattleBuff> list = new List<BattleBuff>();
        if (origin != null)
        {
            for (int i = 0; i < origin.Count; i++)
            {
                BattleBuff buff = origin[i];
                if (typeMask == -1 || buff.m_EffectInfo.EffectType == typeMask)
                {
                    if (ownerIndex == -1 || buff.OwnerIndex == ownerIndex)
                        list.Add(buff);
                }
            }
        }
        return list;
    }

    public uint InteruptCondition
    {
        get { return (uint)m_EffectInfo.InteruptCondition; }
    }
    public int Triggertype
    {
        get { return m_EffectInfo.TriggerCondition; }
    }
    /// <summary>
    /// bApply true attaches the effect and false reverts it. RemovedBuffs collects buffs that are
    /// removed as a side effect, such as state-removal interrupts or the old owner's buffs on a
    /// model change. Effect types not listed here act only through HandleTrigger.
    /// </summary>
    public void DealBuffEffect(bool bApply, List<BattleBuff> RemovedBuffs)
    {
        switch ((EffectType)m_EffectInfo.EffectType)
        {
            case EffectType.EFFECT_TYPE_PROPERTY:
                ApplyModifiers(bApply);
                break;
            case EffectType.EFFECT_TYPE_STATE:
                ApplyStates(bApply, RemovedBuffs);
                break;
            case EffectType.EFFECT_TYPE_IMMUNE:
                ApplyImmune(bApply);
                break;
            case EffectType.EFFECT_TYPE_CHANGEMODEL:
                ChangeModel(bApply, RemovedBuffs);
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_REVIVE:
                TriggerRevive(bApply);
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_SHOW_START:
                ApplyShield(bApply);
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_DAMAGE_BUFF:
                ApplyDamageBuff(bApply);
                break;
            case EffectType.EFFECT_TYPE_PROPERTY_EX:
                ApplyModifiersEx(bApply);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Resets the step counter to 0 so the DAMAGE_BUFF case of HandleTrigger counts HP-loss steps
    /// from the moment of application. Removal reverts nothing here.
    /// </summary>
    public void ApplyDamageBuff(bool bApply)
    {
        if (bApply)
        {
            m_Param = 0;
        }
    }
    
    /// <summary>
    /// EffectParam[0] selects the stat and EffectParam[1] + 6 the modifier type. The value is (p2 +
    /// Lv * p3) * Param / 100: p2 50, p3 10, Lv 2 and m_Param 100 give 70. Removal recomputes the
    /// same formula, so m_Param must be unchanged between apply and revert for the same amount to
    /// come off.
    /// </summary>
    void ApplyModifiers(bool bApply)
    {
        m_Owner.HandleStatsModifer((ObjectMods)m_EffectInfo.EffectParam[0], 
            (ModifierType)(m_EffectInfo.EffectParam[1] + 6), 
            (m_EffectInfo.EffectParam[2] + m_Lv * m_EffectInfo.EffectParam[3]) * (int)m_Param/100, 
            bApply, true);                
    }
    /// <summary>
    /// Adds EffectParam[4] once for every pair of a slot on the owner's team and a matching ID in
    /// EffectParam[5..]. The owner itself is included. With p4 20 and two matching teammates, the
    /// extra is 40. The roster is read again on every call, so removal takes off the applied amount
    /// only if the roster has not changed.
    /// </summary>
    void ApplyModifiersEx(bool bApply)
    {
        // Slots below DEFTEAM belong to the team starting at 0; the rest start at DEFTEAM. Each
        // team spans six slots.
        int start = m_Owner.Index >= BattleMain.DEFTEAM ? BattleMain.DEFTEAM : 0;
        int extraValue = 0;
        for (int i = start; i < start + 6; i++) {
            for (int j = 5; j < m_EffectInfo.EffectParam.Length; j++) {
                if (BattleMain.BattleMembers[i] != null && BattleMain.BattleMembers[i].GetID() == m_EffectInfo.EffectParam[j]) {
                    extraValue += m_EffectInfo.EffectParam[4];
                }
            }
        }
        m_Owner.HandleStatsModifer((ObjectMods)m_EffectInfo.EffectParam[0],
            (ModifierType)(m_EffectInfo.EffectParam[1] + 6),
            (m_EffectInfo.EffectParam[2] + m_Lv * m_EffectInfo.EffectParam[3] + extraValue) * (int)m_Param / 100,
            bApply, true);
    }
    /// <summary>
    /// EffectParam[0] is the state number. The follow-up block at the end runs on both apply and
    /// removal and passes bApply, so its stat or skill changes are reverted the same way they were
    /// added.
    /// </summary>
    void ApplyStates(bool bApply, List<BattleBuff> RemovedBuffs)
    {
        if (bApply)
        {
            // The ADD_STATE event fires only when AddState returns exactly 1.
            if (m_Owner.AddState(m_EffectInfo.EffectParam[0]) == 1)
            {
                m_Owner.HandleTrigger((uint)EVENT_TYPE.ADD_STATE, m_EffectInfo.EffectParam[0]);
            }
            // States numbered below OBJECT_STATE_NONDEAD also raise ADD_CHANGESTATE, with this
            // buff as the parameter.
            if (m_EffectInfo.EffectParam[0] < (int)ObjectStates.OBJECT_STATE_NONDEAD)
                m_Owner.HandleTrigger((uint)EVENT_TYPE.ADD_CHANGESTATE, this);

            // Snapshots the caster's current ATK and DAMAGEUP into m_Param, replacing the
            // constructor's 100. Tick damage in HandleTrigger reads initvalue[0], so later changes
            // to the caster's stats do not alter this buff's ticks.
            if (((1 << EffectInfo.EffectParam[0]) & DOT_STATE_MASK) != 0)
                m_Param = new int[] { (int)BattleMain.BattleMembers[CasterIndex].GetValue(ObjectFields.OBJECT_FIELD_ATK), (int)BattleMain.BattleMembers[CasterIndex].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) };

        }
        else
        {
            // When ClearState returns zero or less, the owner's buffs carrying the STATEREMOVE
            // interrupt flag are removed into RemovedBuffs.
            if (m_Owner.ClearState(m_EffectInfo.EffectParam[0]) <= 0)
                m_Owner.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_STATEREMOVE, RemovedBuffs);
        }
        // The taunt branch casts the owner to BattleCreature, so a taunt state on any other
        // BattleObject type throws InvalidCastException.
        if (m_EffectInfo.EffectParam[0] == (int)ObjectStates.OBJECT_STATE_TAUNT)
        {
            ((BattleCreature)m_Owner).SwitchBurstSkill(bApply, RemovedBuffs);
        }
        else if (m_EffectInfo.EffectParam[0] == (int)ObjectStates.OBJECT_STATE_HITUP)
        {
            // Applies -100 as a SKILL_PCT modifier to hit.
            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_HIT, ModifierType.SKILL_PCT, -100, bApply, true);
        }
        else if (EffectInfo.EffectParam[0] == (int)ObjectStates.OBJECT_STATE_REDUCEDAMAGE)
        {
            // Adds flat damage reduction: p1 10, p2 5 and Lv 2 give 20.
            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWN, ModifierType.SKILL_VALUE, 
                m_EffectInfo.EffectParam[1] + m_Lv * m_EffectInfo.EffectParam[2], bApply, true);
        }
    }
    /// <summary>
    /// For example, EffectParam[0] = 5 sets bits 0 and 2, so flags 0 and 2 each get immunity worth
    /// p1 + Lv * p2.
    /// </summary>
    void ApplyImmune(bool bApply)
    {
        if (bApply)
        {
            // Only interrupt flags below INTERRUPT_TYPE_SCENE can be made immune. EffectParam[0] is a bit mask
            // over those flags.
            for (int i = 0; i < (int)BuffInterruptType.INTERRUPT_TYPE_SCENE; i++)
            {
                if ((m_EffectInfo.EffectParam[0] & (1 << i)) != 0)
                    m_Owner.AddImmune(i, m_EffectInfo.EffectParam[1] + m_Lv * m_EffectInfo.EffectParam[2]);
            }
        }
        else
        {
            // Removal uses the same per-flag value, so DelImmune undoes exactly what AddImmune
            // added.
            for (int i = 0; i < (int)BuffInterruptType.INTERRUPT_TYPE_SCENE; i++)
            {
                if ((m_EffectInfo.EffectParam[0] & (1 << i)) != 0)
                    m_Owner.DelImmune(i,m_EffectInfo.EffectParam[1] + m_Lv * m_EffectInfo.EffectParam[2]);
            }
        }     
    }
    /// <summary>
    /// Transforms the owner by replacing its BattleMembers slot with a new BattleHero of role
    /// EffectParam[0]. The HP ratio, SP, action flag and aura buffs carry over. Removal rebuilds
    /// the slot from the member's own RoleID.
    /// </summary>
    void ChangeModel(bool bApply, List<BattleBuff> RemovedBuffs)
    {
        if (bApply)
        {
            // If the slot already holds this role, nothing changes. The buff is then not
            // re-attached and the model is not rebuilt.
            if (BattleMain.BattleMembers[m_Owner.Index].GetID() == m_EffectInfo.EffectParam[0])
            {
                return;
            }
            // The old object is discarded, so every buff it holds is reported as removed,
            // including this one. This buff is re-attached to the new object below.
            for (int i = 0; i < m_Owner.CurBuffs.Count; i++)
            {
                RemovedBuffs.Add(m_Owner.CurBuffs[i]);
            }
            // One pet entry serves each six-slot team, hence Index / 6.
            BattleMain.BattleMembers[m_Owner.Index] = new BattleHero(m_Owner.Index, m_EffectInfo.EffectParam[0], BattleMain.Members[m_Owner.Index], BattleMain.PetMembers == null ? null : BattleMain.PetMembers[m_Owner.Index / 6]);
            // Keeps the HP percentage. Old 300/1000 with a new MaxHP of 2000 gives 600. The math
            // is done in double and truncated.
            BattleMain.BattleMembers[m_Owner.Index].CurHP = (int)(1.0 * m_Owner.CurHP / m_Owner.MaxHP * BattleMain.BattleMembers[m_Owner.Index].MaxHP);
            BattleMain.BattleMembers[m_Owner.Index].CurSP = m_Owner.CurSP;
            BattleMain.BattleMembers[m_Owner.Index].IsActioned = m_Owner.IsActioned;
            // m_Owner still points at the old object here; it is repointed at 260.
            BattleMain.BattleMembers[m_Owner.Index].AddBuff(this, null);
            // The SP bonus goes onto the old object and is then copied, so the new SP is old SP +
            // p1.
            m_Owner.CurSP += m_EffectInfo.EffectParam[1];
            BattleMain.BattleMembers[m_Owner.Index].CurSP = m_Owner.CurSP;
            // Aura buffs are read from the old owner's BuffProc. Their Owner is set before
            // AddBuff, so they act on the new object.
            List<BattleBuff> list = m_Owner.BuffProc.AuraBuffs;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Owner = BattleMain.BattleMembers[m_Owner.Index];
                BattleMain.BattleMembers[m_Owner.Index].AddBuff(list[i], null);
            }
            // From here on, modifiers and spells target the new hero. Index is unchanged, so slot
            // lookups still match.
            m_Owner = BattleMain.BattleMembers[m_Owner.Index];
            // For these two role IDs, each SuperClass level from 1 up to the member's SuperClass
            // adds its bonus cumulatively. SuperClass 7, for example, gives +4 duration (levels 1
            // and 7), ATK (2), a heal (4), one queued spell (5) and crit (6). Levels without a
            // case add nothing.
            if (m_Owner.GetID() == 10005 || m_Owner.GetID() == 10006)
            {
                for (int i = 1; i <= BattleMain.Members[m_Owner.Index].SuperClass; i++)
                {
                    switch (i)
                    {
                        case 1:
                        case 7:
                        case 12:
                            m_Duration += 2;
                            break;
                        case 2:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 5:
                            // Only one spell is queued at level 5. It is picked by the member's
                            // overall SuperClass tier: below 7, below 12, or higher.
                            if (BattleMain.Members[m_Owner.Index].SuperClass < 7)
                            {

                                BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(BattleMain.BattleMembers[m_Owner.Index], 60028, m_Lv, 0));
                            }
                            else if (BattleMain.Members[m_Owner.Index].SuperClass < 12)
                            {
                                BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(BattleMain.BattleMembers[m_Owner.Index], 60029, m_Lv, 0));
                            }
                            else
                            {
                                BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(BattleMain.BattleMembers[m_Owner.Index], 60030, m_Lv, 0));
                            }

                            break;
                        case 4:
                        case 8:
                        case 13:
                            // Heals a tenth of MaxHP with integer division, so MaxHP 1005 heals
                            // 100.
                            m_Owner.CurHP += m_Owner.MaxHP / 10;
                            break;
                        case 6:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_CRIT, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 9:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_BLOCK, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 10:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTICRIT, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 11:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_ANTIBLOCK, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 14:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 15:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.SKILL_PCT, 300, bApply, true);
                            break;
                        case 16:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEUPPCT, ModifierType.SKILL_PCT, 500, bApply, true);
                            break;
                        case 17:
                            m_Owner.HandleStatsModifer(ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT, ModifierType.SKILL_PCT, 500, bApply, true);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            // No percent modifiers from the transform are reverted, because the fresh BattleHero
            // starts without them. Only the aura buffs moved below carry over.
            BattleMain.BattleMembers[m_Owner.Index] = new BattleHero(m_Owner.Index, BattleMain.Members[m_Owner.Index].RoleID, BattleMain.Members[m_Owner.Index], BattleMain.PetMembers == null ? null : BattleMain.PetMembers[m_Owner.Index / 6]);
            BattleMain.BattleMembers[m_Owner.Index].CurHP = (int)(1.0 * m_Owner.CurHP / m_Owner.MaxHP * BattleMain.BattleMembers[m_Owner.Index].MaxHP);
            BattleMain.BattleMembers[m_Owner.Index].CurSP = m_Owner.CurSP;
            BattleMain.BattleMembers[m_Owner.Index].IsActioned = m_Owner.IsActioned;
            List<BattleBuff> list = m_Owner.BuffProc.AuraBuffs;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Owner = BattleMain.BattleMembers[m_Owner.Index];
                BattleMain.BattleMembers[m_Owner.Index].AddBuff(list[i], null);
            }
        }
    }
    /// <summary>
    /// Mode 0 fixes the revive HP at application time: CurHP 500, Lv 2 and p1 100 store 700, which
    /// HandleTrigger restores. Other modes compute HP only when triggered.
    /// </summary>
    public void TriggerRevive(bool bApply)
    {
        if (bApply && m_EffectInfo.EffectParam[0] == 0)
        {
            m_Param = m_Owner.CurHP + (Lv * m_EffectInfo.EffectParam[1]);
        }
    }
    /// <summary>
    /// Shield = caster ATK * (p0 + Lv * p1) / 10000 + p2 + Lv * p3. ATK 2000 with p0 5000 gives
    /// 1000 + p2. The amount is stored in m_Param and added to CurShield; removal subtracts
    /// nothing.
    /// </summary>
    public void ApplyShield(bool bApply)
    {
        if (bApply)
        {
            m_Param = (int)((BattleMain.BattleMembers[m_CasterIndex].GetValue(ObjectFields.OBJECT_FIELD_ATK) * (m_EffectInfo.EffectParam[0] + m_Lv * m_EffectInfo.EffectParam[1])) / 10000.0f + m_EffectInfo.EffectParam[2] + m_Lv * m_EffectInfo.EffectParam[3]);
            m_Owner.CurShield += (int)m_Param;
        }
    }
    /// <summary>
    /// Duration is set to -255 before reverting, so the buff is past any positive duration while
    /// its effect is undone.
    /// </summary>
    public void Remove(List<BattleBuff> RemovedBuffs)
    {
        Duration = -255;
        DealBuffEffect(false, RemovedBuffs);
    }
    /// <summary>
    /// The type of param depends on the effect type. It is a List&lt;BattleBuff&gt; for DOT ticks,
    /// a BattleTarget for fightback and extra state, a BattleBuff for follow-back and duration
    /// change, a BattleObject for kill skills, an int for lifesteal and property, a BattleSpell for
    /// reflect, and a BattleTarget or TriggerNode for shields. False means the trigger was
    /// declined. Cases that break are recorded at the end; early returns other than the lethal DOT
    /// tick record nothing.
    /// </summary>
    public bool HandleTrigger(object param)
    {
        // The node targets the owner by default; reflect retargets it to the spell caster.
        TriggerNode node = new TriggerNode();
        node.Index = m_Owner.Index;
        switch ((EffectType)m_EffectInfo.EffectType)
        {
            case EffectType.EFFECT_TYPE_STATE:
                // Non-DOT states skip the tick. They still break to the shared recording at the
                // end.
                if (((1 << m_EffectInfo.EffectParam[0]) & DOT_STATE_MASK) != 0)
                {
                    node.RemoveBuffs = (List<BattleBuff>)param;
                    // preSP holds the HP percentage before the tick, for the SP gain below.
                    int preSP = m_Owner.CurHP * 100 / m_Owner.MaxHP;
                    node.PreHP = m_Owner.CurHP;
                    int[] initvalue = (int[])m_Param;
                    // Tick = snapshot ATK * (p1 + Lv * p2) / 10000 + p3 + Lv * p4, subtracted from
                    // DeltaHP. ATK 1000, p1 2000, Lv 0 and p3 50 give -250.
                    node.DeltaHP -= initvalue[0] * (EffectInfo.EffectParam[1] + m_Lv * EffectInfo.EffectParam[2]) / 10000 + EffectInfo.EffectParam[3] + m_Lv * EffectInfo.EffectParam[4];
                    // Handlers run before HP changes, so they can rewrite DeltaHP. The shield case
                    // below absorbs it from a TriggerNode.
                    m_Owner.HandleTrigger((uint)EVENT_TYPE.ON_BEHURTED_LAST, node);
                    m_Owner.CurHP += node.DeltaHP;
                    node.CurHP = m_Owner.CurHP;
                    int postSP = m_Owner.CurHP * 100 / m_Owner.MaxHP;
                    m_Owner.HandleTrigger((uint)EVENT_TYPE.ON_HP_CHANGED, node);
                    // SP grows with the HP percentage lost, scaled by the front-row (Index % 6 <
                    // 3) or back-row value plus EXTRASP. Going from 80 to 60 percent with a value
                    // of 5 adds 100.
                    m_Owner.CurSP += (preSP - postSP) * ((m_Owner.Index % 6 < 3 ? GameConfig.DamageSoulValueFront : GameConfig.DamageSoulValueBack)
                                                            + (int)m_Owner.GetValue(ObjectFields.OBJECT_FIELD_EXTRASP));
                    node.CurSP = m_Owner.CurSP;
                    m_Owner.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_HURT, (List<BattleBuff>)param);
                    // Only a tick that takes a living owner to death runs the kill path, so ticks
                    // on an already dead owner do not repeat it.
                    if (node.PreHP > 0 && m_Owner.IsDead())
                    {
                        node.EffectType = m_EffectInfo.EffectType;
                        node.EffectParam = m_EffectInfo.EffectParam;
                        node.TriggerType = m_EffectInfo.TriggerCondition;
                        // The lethal node is recorded here and the case returns true, so the
                        // shared recording at the end does not add it twice.
                        BattleMain.battlenode.TriggerLists.Add(node);
                        BattleMain.battlenode.ActionNodes.Add(new ActionNode(node));
                        m_Owner.CurSP = 0;
                        node.CurSP = 0;
                        if (m_Owner is BattleCreature)
                            BattleMain.CheckStarCondition((int)StarConditionEnum.KILL, 0);
                        BattleMain.BattleMembers[m_CasterIndex].HandleTrigger((uint)EVENT_TYPE.ON_KILL, null);
                        // Notifies every occupied slot of the dead owner's team, the owner
                        // included, and counts the survivors.
                        int start = m_Owner.Index < BattleMain.DEFTEAM ? 0 : BattleMain.DEFTEAM;
                        int aliveCount = 0;
                        BattleObject last = null;
                        for (int i = start; i < start + 6; i++)
                        {
                            if (BattleMain.BattleMembers[i] == null)
                                continue;
                            BattleMain.BattleMembers[i].HandleTrigger((uint)EVENT_TYPE.ON_TEAMMATE_DEAD, null);
                            if (!BattleMain.BattleMembers[i].IsDead())
                            {
                                aliveCount++;
                                last = BattleMain.BattleMembers[i];
                            }
                        }
                        // When exactly one teammate survives, its buffs with the SINGLE interrupt
                        // flag are removed.
                        if (aliveCount == 1)
                        {
                            last.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_SINGLE, (List<BattleBuff>)param);
                        }
                        m_Owner.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_DEAD, (List<BattleBuff>)param);

                        if (BattleMain.battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE && m_Owner.Index >= BattleMain.DEFTEAM)
                        {
                            // Kill records are encoded as round * 10 + Index - 6. Round 2 with
                            // Index 8 gives 22.
                            BattleMain.killlist.Add(BattleMain.battleinitInfo.m_Round * 10 + m_Owner.Index - 6);
                        }

                        return true;
                    }
                }
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_FIGHTBACK:
                // Scales incoming DeltaHP by (p0 + Lv * p1) / 10000, so 5000 halves it. The
                // counter skill EffectParam[2] is attached to the target entry.
                if (!CheckState.CheckActionState(m_Owner, ActionState.CAN_USESKILL))
                    return false;

                BattleTarget target = (BattleTarget)param;
                target.DeltaHP = (int)(((m_EffectInfo.EffectParam[0] + m_Lv * m_EffectInfo.EffectParam[1]) / 10000.0) * target.DeltaHP);
                target.FightBackSkill = new OwnSkill(m_EffectInfo.EffectParam[2], m_Lv, 0, 0);
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_FOLLOWBACK:
                // Responds only to IDENTITY buffs whose EffectParam[0] matches this buff's.
                BattleBuff buff = (BattleBuff)param;
                if (buff.m_EffectInfo.EffectType != (int)EffectType.EFFECT_TYPE_IDENTITY || buff.m_EffectInfo.EffectParam[0] != m_EffectInfo.EffectParam[0])
                    return false;
                // A follow-up is already pending. In list mode the new target is appended.
                // Otherwise the new target wins if it is in a lower row (Index / 3). Within the
                // same row, it wins if its column is closer to the owner's column, with ties going
                // to the lower column. Owner column 1, old column 0 and new column 2 give Off 0,
                // so the old target stays.
                if (m_Owner.FollowupInfo != null)
                {
                    if (m_Owner.FollowupInfo.TargetIds != null)
                    {
                        m_Owner.FollowupInfo.TargetIds.Add(buff.OwnerIndex);
                    }
                    else
                    {
                        if (buff.OwnerIndex/3 < m_Owner.FollowupInfo.TargetIndex/3)
                        {
                            m_Owner.FollowupInfo.TargetIndex = buff.OwnerIndex;
                        }
                        else if (buff.OwnerIndex/3 == m_Owner.FollowupInfo.TargetIndex/3)
                        {
                            int OPos = m_Owner.FollowupInfo.TargetIndex%3;
                            int NPos = buff.OwnerIndex%3;
                            int CPos = m_Owner.Index%3;
                            int Off = Math.Abs(CPos - NPos) - Math.Abs(CPos - OPos);
                            if (Off < 0 || (Off == 0 && NPos < OPos))
                                m_Owner.FollowupInfo.TargetIndex = buff.OwnerIndex;
                        }
                    }
                    return true;
                }
                // First follow-up: skill EffectParam[1] decides between collecting all targets and
                // keeping one index.
                FollowUpInfo info = new FollowUpInfo();
                tbl_SkillInfo skillinfo = GameData.FindSkillInfo(m_EffectInfo.EffectParam[1]);
                if (skillinfo.TargetType == (int)TargetType.AllFollowup)
                {
                    info.TargetIds = new List<int>();
                    info.TargetIds.Add(buff.OwnerIndex);
                }
                else info.TargetIndex = buff.OwnerIndex;
                info.Skill = new OwnSkill(m_EffectInfo.EffectParam[1], m_Lv, 0, 0);
                m_Owner.FollowupInfo = info;
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_KILL_SKILL:
                // BattleMain.battlenode.TriggerCount is a budget shared by the kill, alive and HP
                // skill triggers; each fired spell spends one.
                if (BattleMain.battlenode.TriggerCount <= 0)
                    return false;
                // When bit value 8 is set in TriggerCondition, the can-use-skill check is skipped.
                if (((EffectInfo.TriggerCondition & 8) == 0) && !CheckState.CheckActionState(m_Owner, ActionState.CAN_USESKILL))
                    return false;
                BattleObject info1 = (BattleObject)param;
                // Passes the killed object's index as the spell target, or 0 when param is null.
                BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(m_Owner, m_EffectInfo.EffectParam[0], m_Lv, info1 == null ? 0 : info1.Index));
                BattleMain.battlenode.TriggerCount--;
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_ALIVE_SKILL:
                if (BattleMain.battlenode.TriggerCount <= 0)
                    return false;
                if (!CheckState.CheckActionState(m_Owner, ActionState.CAN_USESKILL))
                    return false;
                // Fires when fewer than EffectParam[0] members of the owner's team (Index / 6) are
                // alive.
                if (BattleMain.GetAliveCount(m_Owner.Index / 6) < m_EffectInfo.EffectParam[0])
                {
                    BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(m_Owner, m_EffectInfo.EffectParam[1], m_Lv, 0));
                    BattleMain.battlenode.TriggerCount--;
                    return true;
                }
                return false;
            case EffectType.EFFECT_TYPE_TRIGGER_HP_SKILL:
                if (BattleMain.battlenode.TriggerCount <= 0)
                    return false;
                if (!CheckState.CheckActionState(m_Owner, ActionState.CAN_USESKILL))
                    return false;
                // HP percentage is truncated: 299/1000 gives 29, which fires below a threshold of
                // 30.
                if (m_Owner.CurHP * 100 / m_Owner.MaxHP < m_EffectInfo.EffectParam[0])
                {
                    BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(m_Owner, m_EffectInfo.EffectParam[1], m_Lv, 0));
                    BattleMain.battlenode.TriggerCount--;
                    return true;
                }
                return false;
            case EffectType.EFFECT_TYPE_TRIGGER_GETBLOOD:
                // Heals a share of the damage taken in param: 1000 damage, p0 20 and Lv 0 heal
                // 200. It is recorded at the end.
                int TotalDamageTaken = (int)param;
                node.DeltaHP = TotalDamageTaken * (m_EffectInfo.EffectParam[0] + m_Lv * m_EffectInfo.EffectParam[1]) / 100;
                m_Owner.CurHP += node.DeltaHP;
                node.CurHP = m_Owner.CurHP;
				break;
            case EffectType.EFFECT_TYPE_TRIGGER_SHOW_START:
                // Both param forms absorb the same way. DeltaHP is negative for damage.
                if (param is BattleTarget)
                {
                    BattleTarget deltHpTarget = param as BattleTarget;
                    // If the shield outlasts the hit, it absorbs all of it: shield 300 and DeltaHP
                    // -200 leave shield 100 and DeltaHP 0, marked as a shield hit.
                    if (m_Owner.CurShield + deltHpTarget.DeltaHP > 0)
                    {
                        deltHpTarget.HitState &= (~(int)HitStateType.HPDAMAGETYPE);
                        deltHpTarget.HitState |= (int)HitStateType.SHIELDTYPE;
                        m_Owner.CurShield += deltHpTarget.DeltaHP;
                        deltHpTarget.DeltaHP = 0;
                        deltHpTarget.CurShield = m_Owner.CurShield;
                    }
                    else
                    {
                        // A breaking hit passes the rest through: shield 300 and DeltaHP -500 give
                        // -200. The buff is then removed and SHIELDBREAK interrupts fire.
                        deltHpTarget.DeltaHP += m_Owner.CurShield;
                        m_Owner.CurShield = 0;
                        deltHpTarget.CurShield = m_Owner.CurShield;
                        // A hit that exactly empties the shield still shows as a shield hit.
                        if (deltHpTarget.DeltaHP == 0)
                        {
                            deltHpTarget.HitState &= (~(int)HitStateType.HPDAMAGETYPE);
                            deltHpTarget.HitState |= (int)HitStateType.SHIELDTYPE;
                        }
                        m_Owner.RemoveBuff(this, deltHpTarget.RemoveBuffs);
                        deltHpTarget.RemoveBuffs.Add(this);
                        m_Owner.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_SHIELDBREAK, deltHpTarget.RemoveBuffs);
                    }
                }
                else
                {
                    TriggerNode triggerNode = (TriggerNode)param;
                    if (m_Owner.CurShield + triggerNode.DeltaHP > 0)
                    {
                        triggerNode.HitState &= (~(int)HitStateType.HPDAMAGETYPE);
                        triggerNode.HitState |= (int)HitStateType.SHIELDTYPE;
                        m_Owner.CurShield += triggerNode.DeltaHP;
                        triggerNode.DeltaHP = 0;
                        triggerNode.CurShield = m_Owner.CurShield;
                    }
                    else
                    {
                        triggerNode.DeltaHP += m_Owner.CurShield;
                        m_Owner.CurShield = 0;
                        triggerNode.CurShield = m_Owner.CurShield;
                        if (triggerNode.DeltaHP == 0)
                        {
                            triggerNode.HitState &= (~(int)HitStateType.HPDAMAGETYPE);
                            triggerNode.HitState |= (int)HitStateType.SHIELDTYPE;
                        }
                        // A TriggerNode may arrive without a RemoveBuffs list, so one is created
                        // before removals are added.
                        if (triggerNode.RemoveBuffs == null)
                            triggerNode.RemoveBuffs = new List<BattleBuff>();
                        m_Owner.RemoveBuff(this, triggerNode.RemoveBuffs);
                        triggerNode.RemoveBuffs.Add(this);
                        m_Owner.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_SHIELDBREAK, triggerNode.RemoveBuffs);
                    }
                }
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_REVIVE:
                // Mode 0 restores the HP stored by TriggerRevive and zeroes SP. Mode 1 restores a
                // percentage of MaxHP: 2000 at 30 percent gives 600. Any other mode uses ATK-based
                // HP. Only mode 0 touches SP.
                if (m_EffectInfo.EffectParam[0] == 0)
                {
                    m_Owner.CurHP = (int)m_Param;
                    m_Owner.CurSP = 0;
                    node.DeltaHP = (int)m_Param;
                    node.CurHP = (int)m_Param;
                    node.PreHP = 0;
                }
                else if (m_EffectInfo.EffectParam[0] == 1)
                {
                    m_Owner.CurHP = m_Owner.MaxHP * (m_EffectInfo.EffectParam[1] + m_Lv * m_EffectInfo.EffectParam[2]) / 100;
                    node.DeltaHP = m_Owner.MaxHP * (m_EffectInfo.EffectParam[1] + m_Lv * m_EffectInfo.EffectParam[2]) / 100;
                    node.CurHP = node.DeltaHP;
                    node.PreHP = 0;
                }
                else
                {
                    m_Owner.CurHP = (int)((m_Owner.GetValue(ObjectFields.OBJECT_FIELD_ATK) * (EffectInfo.EffectParam[1] + m_Lv * EffectInfo.EffectParam[2]))
                        / 10000.0f + EffectInfo.EffectParam[3] + m_Lv * EffectInfo.EffectParam[4]);
                    node.DeltaHP = m_Owner.CurHP;
                    node.CurHP = node.DeltaHP;
                    node.PreHP = 0;
                }
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_REFLECT:
                BattleSpell spell = (BattleSpell)param;
                // reflect cuts the owner's own damage in percent. hppercT percent of that damage,
                // minus hpfixedeT, goes back to the caster: DeltaHP -1000, hppercT 30 and a fixed
                // 50 give -350.
                int reflect = m_EffectInfo.EffectParam[0] + m_Lv * m_EffectInfo.EffectParam[1];
                int hppercT = m_EffectInfo.EffectParam[2] + m_Lv * m_EffectInfo.EffectParam[3];
                int hpfixedeT = m_EffectInfo.EffectParam[4] + m_Lv * m_EffectInfo.EffectParam[5];
                for (int j = 0; j < spell.SkillTarget.Count; j++)
                {
                    // Only the owner's own entry in the spell's target list is handled; the loop
                    // stops after it.
                    if (m_Owner.Index == spell.SkillTarget[j].NewIndex)
                    {
                        node.Index = spell.SpellCaster.Index;
                        node.DeltaHP += spell.SkillTarget[j].DeltaHP * hppercT / 100 - hpfixedeT;
                        int preSP = spell.SpellCaster.CurHP * 100 / spell.SpellCaster.MaxHP;
                        node.PreHP = spell.SpellCaster.CurHP;
                        spell.SpellCaster.HandleTrigger((uint)EVENT_TYPE.ON_BEHURTED_LAST, node);
                        spell.SpellCaster.CurHP += node.DeltaHP;
                        node.CurHP = spell.SpellCaster.CurHP;
                        int postSP = spell.SpellCaster.CurHP * 100 / spell.SpellCaster.MaxHP;
                        spell.SpellCaster.HandleTrigger((uint)EVENT_TYPE.ON_HP_CHANGED, node);
                        spell.SpellCaster.CurSP += (preSP - postSP) *
                            ((spell.SpellCaster.Index % 6 < 3 ? GameConfig.DamageSoulValueFront : GameConfig.DamageSoulValueBack)
                                + (int)spell.SpellCaster.GetValue(ObjectFields.OBJECT_FIELD_EXTRASP));
                        node.CurSP = spell.SpellCaster.CurSP;
                        spell.SpellCaster.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_HURT, spell.CasterTarget.RemoveBuffs);
                        if (node.PreHP > 0 && spell.SpellCaster.IsDead())
                        {
                            spell.SpellCaster.CurSP = 0;
                            node.CurSP = 0;
                            if (spell.SpellCaster is BattleCreature)
                                BattleMain.CheckStarCondition((int)StarConditionEnum.KILL, 0);
                            // The reflecting owner counts as the killer and gets ON_KILL.
                            m_Owner.HandleTrigger((uint)EVENT_TYPE.ON_KILL, null);
                            int start = spell.SpellCaster.Index < BattleMain.DEFTEAM ? 0 : BattleMain.DEFTEAM;
                            int aliveCount = 0;
                            BattleObject last = null;
                            for (int i = start; i < start + 6; i++)
                            {
                                if (BattleMain.BattleMembers[i] == null)
                                    continue;
                                BattleMain.BattleMembers[i].HandleTrigger((uint)EVENT_TYPE.ON_TEAMMATE_DEAD, null);
                                if (!BattleMain.BattleMembers[i].IsDead())
                                {
                                    aliveCount++;
                                    last = BattleMain.BattleMembers[i];
                                }
                            }
                            if (aliveCount == 1)
                            {
                                last.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_SINGLE, spell.CasterTarget.RemoveBuffs);
                            }
                            spell.SpellCaster.RemoveBuffWithInterruptFlag((uint)BuffInterruptType.INTERRUPT_TYPE_DEAD, spell.CasterTarget.RemoveBuffs);

                            if (BattleMain.battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE
                                && spell.SpellCaster.Index >= BattleMain.DEFTEAM)
                            {
                                BattleMain.killlist.Add(BattleMain.battleinitInfo.m_Round * 10 + spell.SpellCaster.Index - 6);
                            }
                        }
                        // Runs after the caster is damaged: -1000 with reflect 20 becomes -800.
                        spell.SkillTarget[j].DeltaHP -= spell.SkillTarget[j].DeltaHP * reflect / 100;
                        break;
                    }
                }
                break;
            case EffectType.EFFECT_TYPE_TRIGGER_EXTRASTATE:
                // Adds a new buff with effect EffectParam[0] and the same level to the hit
                // target's entry, cast by the owner.
                BattleTarget info2 = (BattleTarget)param;
                info2.Buffs.Add(new BattleBuff(m_Owner.Index, SkillID, BattleMain.BattleMembers[info2.Index],
                     GameData.FindEffectInfo(EffectInfo.EffectParam[0]), Lv));
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_CHANGE_DURATION:
                BattleBuff info3 = (BattleBuff)param;
                // Compares the other buff's EffectParam[0] bit with this buff's mask. The duration
                // change p1 + Lv * p2 is floored at 1, so this adjustment alone cannot expire the
                // buff.
                if (((1 << info3.EffectInfo.EffectParam[0]) & (EffectInfo.EffectParam[0])) != 0)
                {
                    info3.Duration += EffectInfo.EffectParam[1] + m_Lv * EffectInfo.EffectParam[2];
                    if (info3.Duration < 1)
                        info3.Duration = 1;
                }
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_SPECIFIC_SKILL:
                // Dead owners ignore the trigger but still report true.
                if (m_Owner.IsDead())
                    return true;
                m_Owner.SetSpecificSkill(new OwnSkill(EffectInfo.EffectParam[0], m_Lv, EffectInfo.EffectParam[1], 0));
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_DAMAGE_BUFF:
                if (m_Owner.IsDead())
                    return true;
                // Steps = lost HP / (p0 + Lv * p1). MaxHP 1000, CurHP 400 and step 100 give 6.
                // With a stored value of 2, the modifier is added for 4 steps, 6 is stored and
                // spell EffectParam[6] is queued once. The stored count never goes down, so
                // healing keeps earlier bonuses.
                int hplostpernodamage = (m_Owner.MaxHP - m_Owner.CurHP) / (EffectInfo.EffectParam[0] + m_Lv * m_EffectInfo.EffectParam[1]);
                if (hplostpernodamage > (int)m_Param)
                {
                    m_Owner.HandleStatsModifer((ObjectMods)m_EffectInfo.EffectParam[2],
                        (ModifierType)(m_EffectInfo.EffectParam[3] + 6),
                        (m_EffectInfo.EffectParam[4] + m_Lv * m_EffectInfo.EffectParam[5]) * (hplostpernodamage - (int)m_Param),
                        true, true);
                    m_Param = hplostpernodamage;
                    BattleMain.battlenode.TriggerSpells.Add(new BattleSpell(m_Owner, m_EffectInfo.EffectParam[6], m_Lv, 0));
                    BattleMain.battlenode.TriggerCount--;
                }
                return true;
            case EffectType.EFFECT_TYPE_TRIGGER_PROPERTY:
                // param is a bit index. Only bits set in EffectParam[0] add a buff with effect
                // EffectParam[1] to the owner, and it is listed in node.Buffs.
                if (((1 << (int)param) & EffectInfo.EffectParam[0]) == 0)
                    return false;
                BattleBuff newbuff = new BattleBuff(CasterIndex, SkillID, m_Owner,
                    GameData.FindEffectInfo(EffectInfo.EffectParam[1]), Lv);
                m_Owner.AddBuff(newbuff, null);
                node.Buffs.Add(newbuff);
                break;
            default:
                return true;
        }
        // Shared recording for cases that break: the node goes into both the trigger list and the
        // action list.
        node.EffectType = m_EffectInfo.EffectType;
        node.EffectParam = m_EffectInfo.EffectParam;
        node.TriggerType = m_EffectInfo.TriggerCondition;
        BattleMain.battlenode.TriggerLists.Add(node);
        BattleMain.battlenode.ActionNodes.Add(new ActionNode(node));
        return true;
    }
}
