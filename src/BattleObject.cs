/*
 * Holds the combat state of one battle unit and the buff machinery that changes it. BattleObject
 * stores stats in layers: each PropertyData in m_infoProperty accumulates modifier amounts,
 * Final() folds them into one number, and FinalizeData or HandleStatsModifer copies that number
 * into the flat m_ProperyValues array that the HP, SP, attack and other getters read. Buffs live
 * in a BuffProcessor, which applies their effects, keeps OR-combined interrupt and trigger masks
 * for quick rejection, and removes buffs by duration, interrupt flag or explicit request. Status
 * flags are reference counted per index and mirrored as bits in m_nSpecStats, which CheckState
 * tests before a unit may act.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BattleObject
{
	/// <summary>
	/// Per-stat modifier layers; Final() on each entry gives the value that is copied into
	/// m_ProperyValues.
	/// </summary>
	protected Propertyinfo m_infoProperty;
	protected uint	m_nSpecStats;
	/// <summary>
	/// Flat stat array indexed by ObjectFields. The constructor does not create it, so it must be
	/// assigned before FinalizeData or any stat getter or setter runs.
	/// </summary>
	protected float[]	m_ProperyValues;

	protected int					m_index;
	protected BuffProcessor			m_buffProcessor;
	protected List<OwnSkill>		m_Skills;
	protected Dictionary<int, int>	m_SkillCD;		//pair<skill id, skill cd>
	protected FollowUpInfo			m_FollowUpInfo = null;	//是否有代打
	protected bool					m_bActioned;

	/// <summary>
	/// Maps a state to its accumulated immunity value; the entry is removed when the value returns
	/// to zero.
	/// </summary>
	protected Dictionary<int,int>	m_Immune;
	/// <summary>
	/// Reference count per state index (0 to 15), so overlapping sources of the same state keep its
	/// bit in m_nSpecStats set until the last one is cleared.
	/// </summary>
	protected int[]					m_arrStateCount;

	public BattleObject(int index)
	{
		m_index = index;
		m_buffProcessor = new BuffProcessor();
		m_infoProperty = new Propertyinfo();

		m_SkillCD = new Dictionary<int, int>();
		m_Skills = new List<OwnSkill>();
		m_bActioned = false;

		m_Immune = new Dictionary<int, int>();
		m_arrStateCount = new int[16];
	}

	/// <summary>
	/// Copies every piece of state from o, building new containers so that later changes to one
	/// unit do not reach the other. Buffs are rebuilt with this object as their owner. When a
	/// source field is null, the current value here is kept rather than set to null.
	/// </summary>
	public void CloneFrom(BattleObject o)
	{
		m_nSpecStats = o.m_nSpecStats;
		m_index = o.m_index;
		m_bActioned = o.m_bActioned;
		if (o.m_infoProperty != null)
		{
			m_infoProperty = new Propertyinfo(o.m_infoProperty);
		}
		if (o.m_ProperyValues != null)
		{
			m_ProperyValues = (float[])o.m_ProperyValues.Clone();
		}
		if (o.m_buffProcessor != null)
		{
			m_buffProcessor = new BuffProcessor(o.m_buffProcessor, this);
		}

		if (o.m_Skills != null)
		{
			m_Skills = new List<OwnSkill>();
			for (int i = 0; i < o.m_Skills.Count; i++)
			{
				if (o.m_Skills[i] != null)
				{
					m_Skills.Add(new OwnSkill(o.m_Skills[i]));
				}
			}
		}
		if (o.m_SkillCD != null)
		{
			m_SkillCD = new Dictionary<int, int>(o.m_SkillCD);
		}
		if (o.m_FollowUpInfo != null)
		{
			m_FollowUpInfo = new FollowUpInfo(o.m_FollowUpInfo);
		}
		if (o.m_Immune != null)
		{
			m_Immune = new Dictionary<int, int>(o.m_Immune);
		}
		if (o.m_arrStateCount != null)
		{
			m_arrStateCount = (int[])o.m_arrStateCount.Clone();
		}
	}

	public int Index { get { return m_index; } set { m_index = value; } }
	public bool IsActioned { get { return m_bActioned; } set { m_bActioned = value; } }

	//技能
	public Dictionary<int, int> SkillCD { get { return m_SkillCD; } set { m_SkillCD = value; } }
	public List<OwnSkill> Skills { get { return m_Skills; } }
	public FollowUpInfo FollowupInfo { get { return m_FollowUpInfo; } set { m_FollowUpInfo = value; } } //代打信息

	public List<BattleBuff> CurBuffs { get { return m_buffProcessor.CurBuffs; } }

	public bool IsImmune(int state)
	{
		if (!m_Immune.ContainsKey(state))
		{
			return false;
		}
		Debug.Log("ImmuneRand");
		// The roll from SpellInterface.RandPercent(10000) is compared with the accumulated value,
		// so a larger stored value makes immunity more likely.
		if (SpellInterface.RandPercent(10000) < m_Immune[state])
		{
			return true;
		}
		return false;
	}
    //加免疫
	public void AddImmune(int state, int param)
	{
		// Values from several sources add up; DelImmune subtracts the same amount when a source
		// goes away.
		if (m_Immune.ContainsKey(state))
		{
			m_Immune[state] = m_Immune[state] + param;
		}
		else
		{
			m_Immune[state] = param;
		}

	}
    //删除免疫
	public void DelImmune(int state, int param)
	{
		if (m_Immune.ContainsKey(state))
		{
			m_Immune[state] = m_Immune[state] - param;
		}
		else
		{
			// Deleting before adding leaves a negative entry, which a matching AddImmune later
			// brings back to zero and removes.
			m_Immune[state] = -param;
		}

		if (m_Immune[state] == 0)
		{
			m_Immune.Remove(state);
		}
	}

    //清除状态
	public void ClearStates()
	{
		// Only the bit mask is cleared; the counts in m_arrStateCount keep their values.
		m_nSpecStats = 0;
	}
    //添加状态
	public int AddState(int state)
	{
		// state is a bit index, so it must lie in 0..15 for the count array. A second AddState for
		// the same index raises the count to 2 and leaves the bit set.
		m_arrStateCount[state]++;
		{
			m_nSpecStats |= (uint)(1 << state);
		}
		return m_arrStateCount[state];
	}
    //移除状态
	public int ClearState(int state)
	{
		m_arrStateCount[state]--;
		// The bit is cleared only when the last holder goes away. For example, two AddState calls
		// followed by one ClearState leave a count of 1 and keep the bit.
		if (m_arrStateCount[state] <= 0)
		{
			m_nSpecStats &= ~(uint)(1 << state);
		}
		return m_arrStateCount[state];
	}
    //是否有该标志的Buff
	public bool HasState(uint state)
	{
		// state is a bit mask, not an index: pass 1u << index. Any overlapping bit gives true.
		return !((m_nSpecStats & state) == 0);
	}

    //设置某个位置的属性的值
	protected void SetValue(ObjectFields index, float value)
	{
		// Out-of-range indices are ignored here, but GetValue has no such check.
		if ((int)index >= m_ProperyValues.Length)
		{
			return;
		}
		m_ProperyValues[(int)index] = value;
	}
    //获取某个位置的属性的值
	public float GetValue(ObjectFields index)
	{
		return m_ProperyValues[(int)index];
	}

    //获取攻击力
	public int Atk { get { return (int)GetValue(ObjectFields.OBJECT_FIELD_ATK); } }
    //获取防御力
	public int Def { get { return (int)GetValue(ObjectFields.OBJECT_FIELD_DEF); } }

    //处理触发类型的Trigger
	public void HandleTrigger(uint flag, object param)
	{
		m_buffProcessor.ProcTrigger(flag, param);
	}

    //移除有时间限制的
	public void RemoveBuffOverTime(ref List<BattleBuff> RemovedBuffs)
	{
		m_buffProcessor.RemoveOverTimeBuff(RemovedBuffs);
	}

    //移除带Buff标记的
	public void RemoveBuffWithInterruptFlag(uint flag, List<BattleBuff> RemovedBuffs = null)
	{
		m_buffProcessor.RemoveBuffsWithInterruptFlags(flag, RemovedBuffs);
	}

    //初始化角色数据
	protected void FinalizeData()
	{
		// Units whose ID has 18 or 88 as its thousands part are scaled by the robot ratio for
		// their level. Ratio - 1 is added to the ROBOT_PCT slot, which starts at 1, so the slot
		// ends at Ratio. For example, 1.2 becomes a 1.2 multiplier in Final().
		if (GetID() / 1000 == 18 || GetID() / 1000 == 88)//Robot
		{
			tbl_GolbalRobot globalrobot = GameData.GetGolbalRobot(GetLevel());

			HandleStatsModifer(ObjectMods.OBJECT_MOD_ATK, ModifierType.ROBOT_PCT, (globalrobot.Ratio - 1.0f), true);
			HandleStatsModifer(ObjectMods.OBJECT_MOD_DEF, ModifierType.ROBOT_PCT, (globalrobot.Ratio - 1.0f), true);
			HandleStatsModifer(ObjectMods.OBJECT_MOD_HP, ModifierType.ROBOT_PCT, (globalrobot.Ratio - 1.0f), true);
			HandleStatsModifer(ObjectMods.OBJECT_MOD_SPD, ModifierType.ROBOT_PCT, (globalrobot.Ratio - 1.0f), true);
		}

		// Copies every computed stat into the flat array. This must run after all base modifiers
		// are in place, because the getters read only the flat array.
		SetValue(ObjectFields.OBJECT_FIELD_MAXHP, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_HP].Final());
		SetValue(ObjectFields.OBJECT_FIELD_ATK, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_ATK].Final());
		SetValue(ObjectFields.OBJECT_FIELD_DEF, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_DEF].Final());
		SetValue(ObjectFields.OBJECT_FIELD_CRIT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_CRIT].Final());
		SetValue(ObjectFields.OBJECT_FIELD_ANTICRIT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_ANTICRIT].Final());
		SetValue(ObjectFields.OBJECT_FIELD_CRITSTR, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_CRITPOW].Final());
		SetValue(ObjectFields.OBJECT_FIELD_SPD, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_SPD].Final());
		SetValue(ObjectFields.OBJECT_FIELD_HEAL, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_HEAL].Final());
		SetValue(ObjectFields.OBJECT_FIELD_HEALPCT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_HEALPCT].Final());
		SetValue(ObjectFields.OBJECT_FIELD_BLOCK, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_BLOCK].Final());
		SetValue(ObjectFields.OBJECT_FIELD_ANTIBLOCK, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_ANTIBLOCK].Final());
		SetValue(ObjectFields.OBJECT_FIELD_BLOCKSTR, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_BLOCKPOW].Final());
		SetValue(ObjectFields.OBJECT_FIELD_NODEF, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_NODEF].Final());
		SetValue(ObjectFields.OBJECT_FIELD_INITSP, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_INITSP].Final());
		SetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_DAMAGEUP].Final());
		SetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_DAMAGEDOWN].Final());
		SetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_DAMAGEUPPCT].Final());
		SetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT].Final());
		SetValue(ObjectFields.OBJECT_FIELD_FOLLOWDAMAGEUPPCT, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_FOLLOWDAMAGEUPPCT].Final());

		SetValue(ObjectFields.OBJECT_FIELD_GETBLOOD, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_GETBLOOD].Final());
		SetValue(ObjectFields.OBJECT_FIELD_EXTRASP, m_infoProperty.arrProps[(int)ObjectMods.OBJECT_MOD_EXTRASP].Final());
	}

    //修改Buff类型
	public virtual void HandleStatsModifer(ObjectMods unitMod, ModifierType modifierType, float fAmount, bool bApply, bool bCalc = false)
	{
		// Invalid stat or modifier indices are ignored silently.
		if ((int)unitMod >= (int)ObjectMods.OBJECT_MOD_END ||
			(int)modifierType >= (int)ModifierType.MODIFIER_TYPE_END)
		{
			return;
		}

        //Buff类型修改
		m_infoProperty.arrProps[(int)unitMod].data[(int)modifierType] += bApply ? fAmount : -fAmount;

		if (!bCalc)
		{
			return;
		}

		switch (unitMod)
		{
            //血量修改
			case ObjectMods.OBJECT_MOD_HP:
				{
					// MaxHP is captured before the recompute so current HP can keep its ratio. For
					// example, prehp 1000, CurHP 500 and a new max of 1200 give 500 × 1.2 = 600.
					// The new max is set first, so the CurHP setter clamps against it.
					int prehp = MaxHP;
					SetValue(ObjectFields.OBJECT_FIELD_MAXHP, m_infoProperty.arrProps[(int)unitMod].Final());
					CurHP = (int)(CurHP * (1.0 * MaxHP / prehp));
					break;
				}
            //攻击力修改
			case ObjectMods.OBJECT_MOD_ATK:
				SetValue(ObjectFields.OBJECT_FIELD_ATK, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //防御力修改
			case ObjectMods.OBJECT_MOD_DEF:
				SetValue(ObjectFields.OBJECT_FIELD_DEF, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //暴击
			case ObjectMods.OBJECT_MOD_CRIT:
				SetValue(ObjectFields.OBJECT_FIELD_CRIT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //防暴击
			case ObjectMods.OBJECT_MOD_ANTICRIT:
				SetValue(ObjectFields.OBJECT_FIELD_ANTICRIT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //速度
			case ObjectMods.OBJECT_MOD_SPD:
				SetValue(ObjectFields.OBJECT_FIELD_SPD, m_infoProperty.arrProps[(int)unitMod].Final());
				break;
				
            //增益
			case ObjectMods.OBJECT_MOD_HEAL:
				SetValue(ObjectFields.OBJECT_FIELD_HEAL, m_infoProperty.arrProps[(int)unitMod].Final());
				break;
            //增益百分比
			case ObjectMods.OBJECT_MOD_HEALPCT:
				SetValue(ObjectFields.OBJECT_FIELD_HEALPCT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //暴击比例 
			case ObjectMods.OBJECT_MOD_CRITPOW:
				SetValue(ObjectFields.OBJECT_FIELD_CRITSTR, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //闪避
			case ObjectMods.OBJECT_MOD_BLOCK:
				SetValue(ObjectFields.OBJECT_FIELD_BLOCK, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //命中
			case ObjectMods.OBJECT_MOD_ANTIBLOCK:
				SetValue(ObjectFields.OBJECT_FIELD_ANTIBLOCK, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //闪避比例
			case ObjectMods.OBJECT_MOD_BLOCKPOW:
				SetValue(ObjectFields.OBJECT_FIELD_BLOCKSTR, m_infoProperty.arrProps[(int)unitMod].Final());
				break;
			case ObjectMods.OBJECT_MOD_NODEF:	//穿透
				SetValue(ObjectFields.OBJECT_FIELD_NODEF, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //初始怒气
			case ObjectMods.OBJECT_MOD_INITSP:
				SetValue(ObjectFields.OBJECT_FIELD_INITSP, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //伤害增益百分比
			case ObjectMods.OBJECT_MOD_DAMAGEUPPCT:
				SetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //伤害增益
			case ObjectMods.OBJECT_MOD_DAMAGEUP:
				SetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //后续伤害增益
			case ObjectMods.OBJECT_MOD_FOLLOWDAMAGEUPPCT:
				SetValue(ObjectFields.OBJECT_FIELD_FOLLOWDAMAGEUPPCT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //伤害减少比例
			case ObjectMods.OBJECT_MOD_DAMAGEDOWNPCT:
				SetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //伤害减少
			case ObjectMods.OBJECT_MOD_DAMAGEDOWN:
				SetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //生命汲取
			case ObjectMods.OBJECT_MOD_GETBLOOD:
				SetValue(ObjectFields.OBJECT_FIELD_GETBLOOD, m_infoProperty.arrProps[(int)unitMod].Final());
				break;

            //潜能比例
			case ObjectMods.OBJECT_MOD_EXTRASP:
				SetValue(ObjectFields.OBJECT_FIELD_EXTRASP, m_infoProperty.arrProps[(int)unitMod].Final());
				break;
		}
	}

    //获取速度
	public float Speed { get { return (int)GetValue(ObjectFields.OBJECT_FIELD_SPD); } }

    //获取血量百分比
	public int PercentHP { get { return (int)((float)CurHP / MaxHP * 100); } }     
    //获取总血量

	public int MaxHP { get { return (int)GetValue(ObjectFields.OBJECT_FIELD_MAXHP); } }
    //获取总怒气
	public int MaxSP { get { return (int)GetValue(ObjectFields.OBJECT_FIELD_MAXSP); } }

    //当前总血量
	public int CurHP
	{
		get
		{
			return (int)GetValue(ObjectFields.OBJECT_FIELD_CURHP);
		}
		set
		{
			// Clamps into 0..MaxHP, so stored HP never goes below zero or above the current
			// maximum.
			if (value <= 0)
			{
				SetValue(ObjectFields.OBJECT_FIELD_CURHP, 0);
				//被当前血量低于0则直接死亡
			}
			else if (value >= GetValue(ObjectFields.OBJECT_FIELD_MAXHP))
			{
                //有等于最大血量，则直接攻击最大血量
				SetValue(ObjectFields.OBJECT_FIELD_CURHP, GetValue(ObjectFields.OBJECT_FIELD_MAXHP));
			}
			else
			{
				SetValue(ObjectFields.OBJECT_FIELD_CURHP, value);
			}
		}
	}

    //当前总怒气
	public int CurSP
	{
		get
		{
			return (int)GetValue(ObjectFields.OBJECT_FIELD_SP);
		}
		set
		{
			// Clamps between GameConfig.MinSoulValue and the stored maximum SP.
			if (value <= GameConfig.MinSoulValue)
			{
				SetValue(ObjectFields.OBJECT_FIELD_SP, GameConfig.MinSoulValue);
			}
			else if (value >= GetValue(ObjectFields.OBJECT_FIELD_MAXSP))
			{
				SetValue(ObjectFields.OBJECT_FIELD_SP, GetValue(ObjectFields.OBJECT_FIELD_MAXSP));
			}
			else
			{
				SetValue(ObjectFields.OBJECT_FIELD_SP, value);
			}
		}
	}

    //当前盾量
	public int CurShield
	{
		get
		{
			return (int)GetValue(ObjectFields.OBJECT_FIELD_SHIELD);
		}
		set
		{
			// Negative shield values are stored as 0.
			SetValue(ObjectFields.OBJECT_FIELD_SHIELD, value > 0 ? value : 0);
		}
	}

    //检测是否死亡
	public bool IsDead()
	{
		return CurHP <= 0;
	}

	//buff
	public void AddBuff(BattleBuff buff, List<BattleBuff> RemovedBuffs = null)
	{
		m_buffProcessor.AddBuff(buff, RemovedBuffs);
	}

    //移除Buff
	public void RemoveBuff(BattleBuff buff, List<BattleBuff> RemovedBuffs)
	{
		m_buffProcessor.RemoveBuff(buff, RemovedBuffs);
	}

    //获取处理Buff的管理类
	public BuffProcessor BuffProc { get { return m_buffProcessor; } }


    //计算技能CD
	public void CalcSkillCD()
	{
		// Decrements the remaining cooldown of each owned skill that has an entry. An entry is
		// dropped only after it goes below zero, so a cooldown of 1 becomes 0 on the first call
		// and is removed on the second.
		for (int i = 0; i < m_Skills.Count; i++)
		{
			if (!m_SkillCD.ContainsKey(m_Skills[i].SkillID))
			{
				continue;
			}
			m_SkillCD[m_Skills[i].SkillID]--;
			if (m_SkillCD[m_Skills[i].SkillID] < 0)
			{
				m_SkillCD.Remove(m_Skills[i].SkillID);
			}
		}
	}

    //object接口
    //选择技能
	public abstract List<OwnSkill> ChoiceSkill(int skilltype, bool bfirst = false);
    //重置技能CD
	public abstract void ResetSkillCD();
    //初始化角色参数
	protected abstract void InitData(BattleMember member = null, NTM_Pet[] pets = null);
    //是否Boss
	public abstract bool IsBoss();
    //设置特殊技能
	public abstract void SetSpecificSkill(OwnSkill skill);

    //是否加炮
	public virtual bool IsCannon()
	{
		return false;
	}

    //死亡接口
	public virtual void OnDead()
	{
		// Goes through the CurSP setter, so the stored value is clamped to GameConfig.MinSoulValue
		// if that is above 0.
		CurSP = 0;
	}

    //物攻
	public virtual bool IsPhyicClass() { return false; }

    //魔攻
	public virtual bool IsMagicClass() { return false; }
    
    public abstract int GetID();
	public abstract int GetGender();
	public abstract int GetTitle();
	public abstract int GetLevel();
    //设置等级
	public abstract void SetLevel(int lv);
	public abstract int GetClass();

    //查看标签
	public abstract bool IsTag(int tag);
	public abstract BattleObject Clone();
	public abstract int GetAction();
}

//处理Buff类型
public class BuffProcessor
{
	private List<BattleBuff> m_buffs;			
	/// <summary>
	/// OR of every held buff's InteruptCondition, used to skip the scan when no buff can react to a
	/// flag.
	/// </summary>
	private uint m_nInterruptMask;				
	/// <summary>
	/// OR of every held buff's Triggertype, used the same way by ProcTrigger.
	/// </summary>
	private uint m_nTriggerMask;				 

	public BuffProcessor()
	{
		m_buffs = new List<BattleBuff>();
		m_nInterruptMask = 0;
		m_nTriggerMask = 0;
	}

	/// <summary>
	/// Deep copy in which each buff is rebuilt for the new owner. The masks are copied as they are
	/// because they were derived from the same set of buffs.
	/// </summary>
	public BuffProcessor(BuffProcessor o, BattleObject owner)
	{
		if (o.m_buffs != null)
		{
			m_buffs = new List<BattleBuff>();
			for (int i = 0; i < o.m_buffs.Count; i++)
			{
				if (o.m_buffs[i] != null)
				{
					m_buffs.Add(new BattleBuff(o.m_buffs[i], owner));
				}
			}
		}
		m_nInterruptMask = o.m_nInterruptMask;
		m_nTriggerMask = o.m_nTriggerMask;
	}

	public uint TriggerMask
	{
		get
		{
			return m_nTriggerMask;
		}
	}

	public List<BattleBuff> CurBuffs { get { return m_buffs; } }

	public List<BattleBuff> AuraBuffs 
	{ get 
	  { 
	  	// A new list is built on each read, holding the buffs whose SkillID lies strictly between
	  	// 40000 and 41000.
	  	List<BattleBuff> AuraBuffs = new List<BattleBuff>();
	  	for (int i = 0; i < m_buffs.Count; i++)
	  	{
	  		if (m_buffs[i].SkillID > 40000 && m_buffs[i].SkillID < 41000)
	  		{
	  			AuraBuffs.Add(m_buffs[i]);
	  		}
	  	}
	  	return AuraBuffs; 
  	}
  }

    //添加Buff
	public bool AddBuff(BattleBuff buff, List<BattleBuff> RemovedBuffs)
	{
        //判断Buff是否存在
		if (CheckBuffConfliect(buff))
		{
			return true;
		}

        //处理Buff效果
		buff.DealBuffEffect(true, RemovedBuffs);

        //如果Trigger类型大于0，则保存
		if (buff.Triggertype > 0)
		{
			m_nTriggerMask |= (uint)buff.Triggertype;
		}

        //保存Buff容器，保存Buff含有的类型
		m_nInterruptMask |= buff.InteruptCondition;
		m_buffs.Add(buff);
		return true;
	}

    //移除Buff
	public void RemoveBuff(BattleBuff buff, List<BattleBuff> RemovedBuffs)
	{
		// The buff leaves the list before its Remove runs, and the masks are rebuilt afterwards.
		// An OR cannot be undone bit by bit, so they are recomputed only when this buff
		// contributed to them.
		m_buffs.Remove(buff);

		buff.Remove(RemovedBuffs);

		if (buff.InteruptCondition > 0)
		{
			UpdateInterruptMask();
		}
	
		if (buff.Triggertype > 0)
		{
			UpdateTriggerMask();
		}
	}

    //移除有时间限制的Buff
	public void RemoveOverTimeBuff(List<BattleBuff> RemovedBuffs)
	{
		// Removals are gathered first and done after the scan, because RemoveBuff edits m_buffs.
		List<BattleBuff> RemoveRequest = new List<BattleBuff>();

        //遍历buff所有类型
		for (int i = 0; i < m_buffs.Count; i++)
		{
		    //如果Buff时间没有了，或者没有触发时间了，则移除
			if (m_buffs[i].Duration == 0 || m_buffs[i].TriggerCount == 0)
			{
				RemoveRequest.Add(m_buffs[i]);
			}

            //如果是有时间的，则时间--，如果是变换模型或者类型是1，则删除
			if (m_buffs[i].Duration > 0)
			{
				m_buffs[i].Duration--;
				// Change-model buffs (effect 103) and buffs whose configured BuffTime is 1 are
				// reported in RemovedBuffs while their duration is still running.
				if (m_buffs[i].EffectInfo.EffectType == 103 || m_buffs[i].EffectInfo.BuffTime == 1)
				{
					RemovedBuffs.Add(m_buffs[i]);
				}
			}
		}

		for (int i = 0; i < RemoveRequest.Count; i++)
		{
			RemovedBuffs.Add(RemoveRequest[i]);

			RemoveBuff(RemoveRequest[i], RemovedBuffs);
		}
	}

    //获取变身Buff的持续时间
	public int GetChangeModelBuff()
	{
		for (int i = 0; i < m_buffs.Count; i++)
		{
			if (m_buffs[i].EffectInfo.EffectType == 103)
			{
				return m_buffs[i].Duration;
			}
		}
		// -255 signals that no change-model buff is held.
		return -255;
	}

    //更新buff的时间
	public void UpdateBuffDuration()
	{
		// Only counts positive durations down; it never removes a buff.
		for (int i = 0; i < m_buffs.Count; i++)
		{
			if (m_buffs[i].Duration > 0)
			{
				m_buffs[i].Duration--;
			}
		}
	}

    //检测Buff是否重复
	private bool CheckBuffConfliect(BattleBuff buff)
	{
		for (int i = 0; i < m_buffs.Count; i++)
		{
			// Buffs match by effect ID alone. Duration and TriggerCount are overwritten with the
			// new buff's values.
			if (buff.EffectInfo.ID == m_buffs[i].EffectInfo.ID)
			{
                //刷新Buff持续时间
				m_buffs[i].Duration = buff.Duration;

                //Buff可作用次数
				m_buffs[i].TriggerCount = buff.TriggerCount;

                //如果是刷新的则处理buff效果
				if (buff.EffectInfo.BuffReset == 1)
				{
					m_buffs[i].CasterIndex = buff.CasterIndex;
					m_buffs[i].DealBuffEffect(true, null);
					buff.Param = m_buffs[i].Param;
				}
				return true;
			}
		}

		return false;
	}

    //处理中断Buff
	public void RemoveBuffsWithInterruptFlags(uint flag, List<BattleBuff> RemovedBuffs)
	{
		// Quick exit when no held buff lists any of these flags.
		if ((m_nInterruptMask & flag) == 0)
		{
			return;
		}
		List<BattleBuff> RemoveRequest = new List<BattleBuff>();

		for (int i = 0; i < m_buffs.Count; i++)
		{
            //判断Buff InteruptCondition和flag是否相同
			if ((m_buffs[i].InteruptCondition & flag) != 0)
            {
                //相同则移除
				RemoveRequest.Add(m_buffs[i]);
			}
		}

		for (int i = 0; i < RemoveRequest.Count; i++)
		{
			// RemovedBuffs may be null; it is still passed to RemoveBuff and on to each buff's
			// Remove.
			if (RemovedBuffs != null)
			{
				RemovedBuffs.Add(RemoveRequest[i]);
			}
			RemoveBuff(RemoveRequest[i], RemovedBuffs);
		}
	}

	private void UpdateInterruptMask()
	{
		m_nInterruptMask = 0;
		for (int i = 0; i < m_buffs.Count; i++)
		{
			m_nInterruptMask |= m_buffs[i].InteruptCondition;
		}
	}

	private void UpdateTriggerMask()
	{
		m_nTriggerMask = 0;
		for (int i = 0; i < m_buffs.Count; i++)
		{
			m_nTriggerMask |= (uint)m_buffs[i].Triggertype;
		}
	}

    //相应Trigger类型
	public void ProcTrigger(uint flag, object param)
	{
		// Quick exit when no held buff reacts to any bit in flag.
		if ((TriggerMask & flag) == 0)
		{
			return;
		}
		List<BattleBuff> TriggeringBuffs = new List<BattleBuff>();
		for (int i = 0; i < m_buffs.Count; i++)
		{
			BattleBuff buff = m_buffs[i];
			// A TriggerCount of 0 excludes a buff. A negative count is never decremented below, so
			// such a buff can fire on every matching flag.
			if (buff.TriggerCount != 0 && (uint)(buff.Triggertype & flag) != 0)
			{
				BattleMain.DebugLog("TriggerRand "+flag);
				// Each candidate buff takes a separate 0–100 roll against its TriggerProbability.
				if (SpellInterface.RandPercent(100) < buff.TriggerProbability)
				{
					TriggeringBuffs.Add(buff);
				}
			}
		}
		// Handling runs over a separate list so that changes a trigger makes to the buff list do
		// not disturb the selection loop. The count drops only when HandleTrigger reports success.
		for(int i = 0; i < TriggeringBuffs.Count; i++)
		{
			BattleBuff buff = TriggeringBuffs[i];
			if (buff.HandleTrigger(param))
			{
				if(buff.TriggerCount > 0)
				{
					buff.TriggerCount--;
				}
			}
		}
	}
}

public class CheckState
{
	public CheckState()
	{
	}

    //行动类型检测方法
	public static bool CheckActionState(BattleObject battleobject, ActionState state)
	{
        //如果是死亡类型
		if (battleobject.IsDead())
		{
			return false;
		}
        //如果拥有某发行动状态
		if (battleobject.HasState((uint)state))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Static skill entry: ID, level, base cooldown and weight. The copy constructor duplicates all
/// four fields.
/// </summary>
public class OwnSkill
{
	public int SkillID;
	public int SkillLv;
	public int SkillCD;
	public int Weight;

	public OwnSkill(int skillid, int skilllv, int skillcd, int weight)
	{
		SkillID = skillid;
		SkillLv = skilllv;
		SkillCD = skillcd;
		Weight = weight;
	}

	public OwnSkill(OwnSkill o)
	{
		SkillID = o.SkillID;
		SkillLv = o.SkillLv;
		SkillCD = o.SkillCD;
		Weight = o.Weight;
	}
}

public class PropertyData 
{
	public short nIndex;
	/// <summary>
	/// One accumulator per ModifierType slot, summed and scaled by Final().
	/// </summary>
	public float[] data = new float[(int)ModifierType.MODIFIER_TYPE_END];

	public PropertyData(short i)
	{
		nIndex = i;
		Reset();
	}

	/// <summary>
	/// The array is already allocated by its initializer, so the copy only fills values and leaves
	/// the source untouched.
	/// </summary>
	public PropertyData(PropertyData o)
	{
		nIndex = o.nIndex;
		for (int i = 0; i < (int)ModifierType.MODIFIER_TYPE_END; i++)
		{
			data[i] = o.data[i];
		}
	}

	private void Reset()
	{
		// Slot ROBOT_PCT (11) is a multiplier in Final, so it starts at 1. If it stayed 0, every
		// stat would come out as 0 until some modifier set it.
		data[(int)ModifierType.ROBOT_PCT] = 1;
	}

    //属性值计算方法
	public int Final()
	{
		// Slots 4, 2 and 10 scale the base in slot 0 in ten-thousandths, slots 1, 3, 5, 8 and 9
		// add flat amounts, slot 11 multiplies, slot 7 scales again in ten-thousandths, and slot 6
		// is added last. For example, base 1000, slot 4 = 2000 and slot 11 = 1 give 1000 × 1.2 =
		// 1200. The trailing 0.0001 keeps a result such as 1199.9999 from truncating to 1199.
		int final = (int)(((data[0] * (10000.0f + data[4] + data[2] + data[10]) * 0.0001 + data[1] + data[3] + data[5] + data[8] + data[9]) * data[11] * (10000.0f + data[7]) * 0.0001 + data[6] + 0.0001) );
		return final;
	}

	public float FloatFinal()
	{
		return 0;
	}
		
}

//属性信息
public class Propertyinfo
{
	/// <summary>
	/// One PropertyData per ObjectMods value, indexed by that value.
	/// </summary>
	public PropertyData[] arrProps = new PropertyData[(int)ObjectMods.OBJECT_MOD_END];

	public Propertyinfo()
	{
		for (short i = 0; i < (int)ObjectMods.OBJECT_MOD_END; i++)
		{
			arrProps[i] = new PropertyData(i);
		}
	}

	public Propertyinfo(Propertyinfo o)
	{
		for (short i = 0; i < (int)ObjectMods.OBJECT_MOD_END; i++)
		{
			// A null slot in the source stays null in the copy.
			if (o.arrProps[i] != null)
			{
				arrProps[i] = new PropertyData(o.arrProps[i]);
			}
		}
	}
}


/// <summary>
/// Only the field chosen by the constructor is set; the other stays null.
/// </summary>
public class ActionNode
{
	//下一步行动
	public BattleSpell Spell;//下一个技能
	public TriggerNode Trigger;//连续行动

	public ActionNode(BattleSpell spell)
	{
		Spell = spell;
	}

	public ActionNode(TriggerNode trigger)
	{
		Trigger = trigger;
	}
}

public class BattleInitInfo
{
	public int m_Round;
	public BattleType m_BattleType;
	public NTM_PvpBattleResult m_Replay;
	public NTM_PvEBattleResult m_PvEReplay;
	public bool m_bskipcast;
	public List<SuperSkillNode> m_Supers; 
	public tbl_WorldLevelRound m_StageInfo;

    //战斗初始化信息构造方法
    public BattleInitInfo(int round, BattleType battletype, NTM_PvpBattleResult replay=null, bool skipcast = false)
    {
        //战斗场数
        m_Round = round;
        
        //战斗类型
        m_BattleType = battletype;
        
        //战报
        m_Replay = replay;
        
        //是否可以跳过
        m_bskipcast = skipcast;
    }
    
    /// <summary>
    /// Each constructor fills a different subset of the fields. The rest keep their defaults of
    /// null, 0 or false, so code that reads them must allow for that.
    /// </summary>
    public BattleInitInfo(int round, BattleType battletype, tbl_WorldLevelRound stageinfo)
    {
        m_Round = round;
        m_BattleType = battletype;
        m_StageInfo = stageinfo;
    }

	public BattleInitInfo(int round, BattleType battletype, List<SuperSkillNode> supers)
	{
		m_Round = round;
		m_BattleType = battletype;
		m_Supers = supers;
	}

	public BattleInitInfo(int round, BattleType battletype, tbl_WorldLevelRound stageinfo, List<SuperSkillNode> supers)
	{
		m_Round = round;
		m_BattleType = battletype;
		m_StageInfo = stageinfo;
		m_Supers = supers;
	}
}
