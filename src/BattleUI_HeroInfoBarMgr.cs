/*
 * Creates and indexes twelve hero info bars and forwards per-slot calls to them. Slots 0 to 5
 * count as allies and 6 to 11 as opponents. In guild battle mode, SetHP also records each slot's
 * HP history in HeroHpInfo entries. It then reports the summed damage taken by opponents to
 * UI_BattleItem.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the highest HP seen and the damage since that peak. Example: created at 100, it reports
/// DeltaHp 20 at 80, then 10 at 90. Healing to 120 moves the peak and resets DeltaHp to 0.
/// </summary>
public class HeroHpInfo
{
    public int index = 0;
    public int MaxHp = 0;
    public int MinHp = 0;
    public int DeltaHp = 0;
    public HeroHpInfo(int _index, int curHp)
    {
        index = _index;
        MaxHp = curHp;
        MinHp = curHp;
    }
    public void SetHeroCurHp(int curHP)
    {
        if (MaxHp < curHP)
            MaxHp = curHP;
        if (MinHp > curHP)
            MinHp = curHP;
        DeltaHp = MaxHp - curHP;
    }
}


public class BattleUI_HeroInfoBarMgr : MonoBehaviour {
    List<BattleUI_HeroInfoBar> m_HeroBarList = new List<BattleUI_HeroInfoBar>();
    List<HeroHpInfo> m_HpInfoList = new List<HeroHpInfo>();
    public List<HeroHpInfo> GetHpInfoList()
    {
        return m_HpInfoList;
    }

    public static List<string> GetResName()
    {
        return new List<string>(new string[]{
            "Prefabs/UI/Battle/HeroInfoBar",
        });
    }

	void Awake () {
        Battle_Manager.UI_HeroInfoBarMgr = this;
	}

    void OnDestroy()
    {
        Battle_Manager.UI_HeroInfoBarMgr = null;
    }

    /// <summary>
    /// Adds twelve bars, all hidden, named with their slot number. Each bar's position comes from
    /// its target once SetTarget assigns one.
    /// </summary>
    public void Init()
    {
        GameObject resObj = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Battle/HeroInfoBar");
        for (int i = 0; i < 12; ++i)
        {
            GameObject obj = Instantiate(resObj, new Vector3(37, 38, 0), Quaternion.identity) as GameObject;
            obj.transform.parent = this.transform;
            obj.transform.localScale = Vector3.one;
            obj.name = resObj.name + "_" + i;
            m_HeroBarList.Add(obj.GetComponent<BattleUI_HeroInfoBar>());

            m_HeroBarList[i].Show = false;
        }
        m_HpInfoList.Clear();
    }

    /// <summary>
    /// Hides any shown bar whose target has become null, for example after the hero object is
    /// destroyed.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_HeroBarList.Count; ++i)
        {
            if (m_HeroBarList[i].Target == null && m_HeroBarList[i].Show == true)
            {
                m_HeroBarList[i].Show = false;
            }
        }
    }

    /// <summary>
    /// Swaps only which bar object each slot refers to. Each bar keeps its own index and target
    /// until SetTarget calls Init on it again.
    /// </summary>
    public void Switch(int index1, int index2)
    {
        BattleUI_HeroInfoBar csBar = m_HeroBarList[index1];
        m_HeroBarList[index1] = m_HeroBarList[index2];
        m_HeroBarList[index2] = csBar;
    }

    public void SetTarget(int index, Transform target)
    {
        m_HeroBarList[index].Init(index, target);
    }

    /// <summary>
    /// isFind stays true when the slot has no entry yet, and a new entry is then added with DeltaHp
    /// 0. The opponent sum covers every slot of 6 or above, including the value just updated, so 20
    /// damage on slot 6 plus 5 on slot 8 reports 25.
    /// </summary>
    public void SetHP(int index, int curHP, int maxHP, int EveryHP = -1)
    {
        if (BattleDisp_Util.IsModeGuildBattle)
        {
            // handle guild HP
            bool isFind = true;
            int opponentDelta = 0;
            for (int i = 0; i < m_HpInfoList.Count; ++i)
            {
                if (m_HpInfoList[i].index == index)
                {
                    isFind = false;
                    m_HpInfoList[i].SetHeroCurHp(curHP);
                }
                if (m_HpInfoList[i].index >= 6)
                {
                    opponentDelta += m_HpInfoList[i].DeltaHp;
                }
            }
            if (isFind)
            {
                m_HpInfoList.Add(new HeroHpInfo(index, curHP));
            }
            UI_BattleItem bi = UIManager.FindUI<UI_BattleItem>();
            if (bi!=null)
            {
                bi.WorldBoss_SetWorldBossCurDamage(opponentDelta);
            }

        }
        m_HeroBarList[index].setHP(curHP, maxHP, EveryHP);
    }
    public void ShowState(int index, string stateName)
    {
        ShowStates(index, new List<string>(new string[] { stateName }));
    }
    public void ShowStates(int index, List<string> stateNames)
    {
        StartCoroutine(m_HeroBarList[index].ShowStates(stateNames));
    }
    public void UpdateAbnormalIcons(int index, List<string> stateList)
    {
        m_HeroBarList[index].UpdateAbnormalIcons(stateList);
    }
    /// <summary>
    /// An index past the list is ignored. A bar without a target is always hidden, whatever show
    /// says.
    /// </summary>
    public void ShowBar(int index, bool show)
    {
        if (m_HeroBarList.Count <= index
            || m_HeroBarList[index] == null)
            return;

        if (m_HeroBarList[index].Target != null)
        {
            if (m_HeroBarList[index].Show != show)
            {
                m_HeroBarList[index].Show = show;
            }
        }
        else
        {
            m_HeroBarList[index].Show = false;
        }
    }

    /// <summary>
    /// Switches the bar to boss mode, which routes its HP and icons to the shared battle item UI
    /// and keeps it hidden from then on.
    /// </summary>
    public void SetBossMode(int index)
    {
        m_HeroBarList[index].isBOSSMode = true;
    }

    public void CallResetHpBarToNormalState(int index)
    {
        m_HeroBarList[index].CallResetHpBarToNormalState();
    }

    public void CreateBarAnim(int index)
    {
        m_HeroBarList[index].CreateBarAnim();
    }

    public void SetBarAnimScale(int index, float Scale)
    {
        m_HeroBarList[index].SetBarAnimScale(Scale);
    }

    public void DestroyBarAnim(int index)
    {
        m_HeroBarList[index].DestroyBarAnim();
    }
}
