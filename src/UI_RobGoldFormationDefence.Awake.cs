using UnityEngine;

public partial class UI_RobGoldFormationDefence : UI_RobGoldFormation
{
    /// <summary>
    /// Sets the screen up on the prefab it shares with UI_RobGoldFormationAttack, as that screen does: the hero list
    /// ("gong", with the class tabs) in a soft-clipped "PanelParen" that it slides in, with a copy of it beside it for
    /// the cannon list; "fang" for the cannon info view. The cannon class tabs are a copy of the class tab row taken
    /// before the base adds the hero classes to it. The three team buttons are the first ("dazhengying_but/zhen") and
    /// two copies of it at its "zhen_pos" markers, each with the swap button to the next team (shown by RefreshTeam).
    /// </summary>
    void Awake()
    {
        m_CannonClassPanel = Instantiate(transform.Find("zhiyebutton").gameObject);
        base.Awake();

        m_Panel = transform.Find("gong").gameObject;
        m_CannonPanel = Instantiate(m_Panel);
        m_CannonInfoPanel = transform.Find("fang").gameObject;
        transform.Find("zhiyebutton").parent = m_Panel.transform;
        for (int i = 0; i < m_JobBtnList.Count; i++)
        {
            m_JobBtnList[i].SetActive(true);
        }

        m_PanelParen = new GameObject("PanelParen");
        m_PanelParen.transform.parent = transform;
        m_PanelParen.transform.localScale = new Vector3(1f, 1f, 1f);
        m_PanelParen.transform.localPosition = m_Panel.transform.localPosition;
        UIPanel panel = m_PanelParen.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.clipRange = new Vector4(0, 0, 800, 700);
        m_Panel.transform.parent = m_PanelParen.transform;
        m_CannonPanel.transform.parent = m_PanelParen.transform;
        m_CannonPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        m_CannonClassPanel.transform.parent = m_CannonPanel.transform;
        m_CannonClassPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        UICommon.SetLayerWithChild(m_PanelParen, 8);
        createCannonClass();

        GameObject team = transform.Find("dazhengying_but/zhen").gameObject;
        team.transform.Find("jiaohuan").gameObject.SetActive(false);
        for (int i = 1; i <= 3; i++)
        {
            team.transform.Find("shangzhen_but/shangzhen" + i + "_1").gameObject.SetActive(false);
            team.transform.Find("shangzhen_but/shangzhen" + i + "_2").gameObject.SetActive(false);
        }
        m_FormationBtnList.Add(team);
        foreach (string pos in new string[] { "zhen_pos", "zhen_pos1" })
        {
            GameObject copy = Instantiate(team);
            copy.transform.parent = team.transform.parent;
            copy.transform.localScale = new Vector3(1f, 1f, 1f);
            copy.transform.localPosition = team.transform.parent.Find(pos).localPosition;
            m_FormationBtnList.Add(copy);
        }
        for (int i = 0; i < 2; i++)
        {
            m_SwitchBtnList.Add(m_FormationBtnList[i].transform.Find("jiaohuan").gameObject);
            UIEventListener.Get(m_SwitchBtnList[i].transform.Find("jiaohuan").gameObject).onClick = clickSwitchBtn;
        }

        UIEventListener.Get(transform.Find("fanhui/btn_fanhui").gameObject).onClick = OnBackClick;
        UIEventListener.Get(transform.Find("shuoming/shuoming_icon").gameObject).onClick = OnHelpClick;
        UIEventListener.Get(transform.Find("bottom1/fangyu").gameObject).onClick = OnDefFormationClick;
        UIEventListener.Get(transform.Find("bottom1/fangyukeji").gameObject).onClick = OnDefendWeaponClick;
        UIEventListener.Get(transform.Find("monizhantubiao").gameObject).onClick = OnSimulateAttackClick;

        UI_RobGoldFormation.s_FormationType = FormationType.RobDef;
    }
}
