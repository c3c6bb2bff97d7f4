/*
 * Lets the player edit up to three defensive lineups for the gold-robbing mode. Each lineup is six
 * slots in PlayerData.RobGoldDefenseTeam, where ids below 80000 are heroes and larger ids are
 * summoned units, and each has an entry in the leader and aura lists. Awake snapshots those lists
 * and draws the first lineup; RefreshFormation rebuilds the 3D models, combat power and combo
 * skill list for whichever lineup m_State selects, and the switch buttons change m_State only
 * after lock checks pass. Placement starts in PutHeroOnBattle, which either fills a free slot
 * directly through putModel or shows finger hints that objClick later resolves, while
 * HeroOffFormation removes members and reassigns the leader. Touch and 3D slot numbers list team
 * indices 3-5 before 0-2, so every entry point converts between the two orders.
 * SendCmdHeroOnBattle compares the edited lists with the snapshot, and on any difference
 * doSendOnBattle uploads them and retakes the snapshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds on UI_Formation and uses its members m_FormationCtrl, m_TouchObj, m_HeroIDList,
/// m_LeaderId and the mode flags m_IsSetTeamLeader and m_IsSetOnBattle. All lineup data lives in
/// PlayerData, not in this object.
/// </summary>
public class UI_Formation_DefenseRobGold : UI_Formation
{
    /// <summary>
    /// Defence panel taken from UIManager in Awake. This screen reads its panel open checks,
    /// toggles its hero and summon panels, and calls RefreshTeam, SetHeroOnOrOff,
    /// GetObjPanelByIndex and ExchangePosToPanel on it to keep the panel in step with every lineup
    /// edit.
    /// </summary>
    private UI_RobGoldFormationDefence m_RobGold;

    /// <summary>
    /// Per-lineup copies of the slot ids as of the last saveOldData call; SendCmdHeroOnBattle
    /// compares them against PlayerData to decide whether to upload.
    /// </summary>
    private List<List<int>> m_OldDefFormation = new List<List<int>>();
    /// <summary>
    /// Copy of the leader list taken by saveOldData, compared entry by entry before upload.
    /// </summary>
    private List<int> m_OldDefLeader = new List<int>();
    /// <summary>
    /// Copy of the aura list taken by saveOldData, compared entry by entry before upload.
    /// </summary>
    private List<int> m_OldDefAura = new List<int>();

    /// <summary>
    /// Combines the base formation resources with those of the defence panel and the combo skill
    /// panel that this screen opens; OnDestroy releases exactly this combined list, so anything
    /// added here is also freed there.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = UI_Formation.GetResName();
        res.AddRange(UI_RobGoldFormationDefence.GetResName());
        res.AddRange(UI_SkipComboSkill.GetResName());
        return res;
    }
    /// <summary>
    /// Only the integer values 0, 1 and 2 matter: (int)m_State indexes the lineup, leader and aura
    /// lists and is passed to the defence panel and HeroWrapper as the lineup number.
    /// </summary>
    enum FormationState
    {
        FirstFormation,
        SecondFormation,
        ThirdFormation
    }

    /// <summary>
    /// Order matters here: the snapshot is taken before any edit, m_State is set before the first
    /// refresh, and m_SkipComboSkillPanel must be assigned before RefreshFormation because
    /// refreshComboSkill fills it.
    /// </summary>
    void Awake()
    {
        base.Awake();
        // Taking the snapshot this early means any later change in this session counts as a
        // difference when SendCmdHeroOnBattle runs.
        saveOldData();
        m_State = FormationState.FirstFormation;
        m_RobGold = UIManager.GetRobGoldFormationDefence();
        // Gives the defence panel a reference back to this screen so the two can call each other.
        m_RobGold.SetUIFormation(this);      
        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();

        // Re-parents under the defence panel, which this screen depends on for the hero and summon
        // lists.
        transform.parent = m_RobGold.transform;
        // Each of the following steps looks up a fixed child path; Transform.Find returns null
        // when a path is missing, so renaming a child in the prefab makes the chained gameObject
        // access throw here.
        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        transform.Find("zhengxiing").gameObject.SetActive(true);
        transform.Find("zhengxiing/zheban1").gameObject.SetActive(false);
        transform.Find("zhengxiing").localPosition = new Vector3(340, -30, 0);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("guanbi").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/hongk").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(false);
        // The combo skill panel reads this static to know which mode it serves, so it is set
        // before RefreshFormation fills the panel.
        UI_SkipComboSkill.s_FromType = FromType.RobDef;
        // Draws the first lineup, since m_State was set to FirstFormation above.
        RefreshFormation();
        // The combo panel starts hidden and is moved under the formation panel; clickComboSkill
        // shows it later.
        m_SkipComboSkillPanel.gameObject.SetActive(false);
        m_SkipComboSkillPanel.transform.parent = m_FormatPanel.transform;
        // The "anniu" group holds the three side buttons (hero list, summons, combo skills),
        // stacked at x 341.
        transform.Find("anniu").gameObject.SetActive(true);
        transform.Find("anniu/chongwu").gameObject.SetActive(true);
        transform.Find("anniu/chongwu").localPosition = new Vector3(341, -125, 0);
        // Each button has two sprites: the base one is shown while its panel is open and the "3"
        // variant while it is closed, so every button starts in the closed look.
        transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(false);
        transform.Find("anniu/chongwu/chongwu2").gameObject.SetActive(false);
        transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(true);
        transform.Find("anniu/chongwu/chongwu4").gameObject.SetActive(false);
        transform.Find("anniu/chongwu/cw_you").gameObject.SetActive(false);
        transform.Find("anniu/chongwu/cw_zuo").gameObject.SetActive(false);
        transform.Find("zhengxiing/icon_wo/zheban2").gameObject.SetActive(false);

        transform.Find("anniu/zhuijiji").localPosition = new Vector3(341, -275, 0);
        transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_bg2").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(true);
        transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu").localPosition = new Vector3(341, 20, 0);
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(true);
        transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_you").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_zuo").gameObject.SetActive(false);
        // Both sprites of each pair share one handler, so a click works whichever sprite is
        // currently showing.
        UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg").gameObject).onClick = clickComboSkill;
        UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg3").gameObject).onClick = clickComboSkill;
        UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject).onClick = ClickHero;
        UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject).onClick = ClickHero;
        UIEventListener.Get(transform.Find("anniu/chongwu/chongwu1").gameObject).onClick = clickCannon;
        UIEventListener.Get(transform.Find("anniu/chongwu/chongwu3").gameObject).onClick = clickCannon;
        // Clicks stay disabled until CreateModelCallback runs after the models are created.
        m_RobGold.m_ClickEnable = false;
    }

    /// <summary>
    /// Runs after the formation models load, because the layer change has to reach the newly
    /// created model objects.
    /// </summary>
    public override void LoadModelCallback()
    {
        // The formation scene renders on layers 12 and 14; the mask 0x5000 selects exactly those
        // two layers for the camera and the light.
        UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, 14);
        // The whole tree is set to layer 14 first and the ground is then set to 12; doing these in
        // the other order would put the ground back on 14.
        UICommon.SetLayerWithChild(m_FormationCtrl.gameObject.transform.Find("3Dbuzhen_ground").gameObject, 12);
        m_FormationCtrl.transform.Find("GroundPoints/Camera").GetComponent<Camera>().cullingMask = 0x5000;
        m_FormationCtrl.transform.Find("Directional light").GetComponent<Light>().cullingMask =  0x5000;
    }

	/// <summary>
	/// Calls the base Start and then rebinds every label under this screen to the named font.
	/// </summary>
	void Start ()
    {
        base.Start();
        NGuiHelper.NGuiRebindFont(this.transform, "Fonts/FZYHJT");
	}
	
	/// <summary>
	/// Keeps the base per-frame work and checks each frame whether open tips should close on touch.
	/// </summary>
	void Update ()
    {
        base.Update();
        touchCloseTips();
    }

    /// <summary>
    /// Applies UIManager.SetDepth to the combo skill scroll view, the texture's parent and this
    /// screen, in that order.
    /// </summary>
    public void SetScrollViewDepth()
    {
        UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        UIManager.SetDepth(m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(this.gameObject);
    }
   /// <summary>
   /// Tears down what this screen set up: the base state, the combo panel that was moved under it,
   /// its UIManager registration and the resources named by GetResName.
   /// </summary>
   protected void OnDestroy()
   {
        base.OnDestroy();
        // The combo skill panel was re-parented under this screen's panel, so it is destroyed here
        // with it.
        if(m_SkipComboSkillPanel != null)
        {
            GameObject.Destroy(m_SkipComboSkillPanel.gameObject);
        }
        // Removes this screen's UIManager registration so later lookups of this type do not return
        // a destroyed object.
        UIManager.RemoveDict<UI_Formation_DefenseRobGold>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    //初始化右上角按钮
    public void InitBtn()
   {
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(true);
        transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(false);
        transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(true);
        transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(true);
   }
    //点击追击技的按钮
    void clickComboSkill(GameObject _obj)
    {
        // The combo skill, hero and summon panels are exclusive: opening one closes whichever
        // other is open and resets its button sprites.
        if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
        {
            m_SkipComboSkillPanel.gameObject.SetActive(false);
            transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(false);
            transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(true);
        }
        else
        {
            // At most one other panel is closed here: if the hero panel is open it is closed, and
            // the summon panel check is skipped because of the else.
            if (!m_RobGold.CheckOpenOrClose())
            {
                m_RobGold.ClickOpenAndClose(null);
                transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(false);
                transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(true);
            }
            else if (!m_RobGold.CheckCannonPanelOpenOrClose())
            {
                m_RobGold.ClickCannonPanelOpenAndClose(null);
                transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(false);
                transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(true);
            }
            // The info block is moved back to x 155 before it is shown, so every opening plays the
            // slide from the same start point.
            m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(155, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
            m_SkipComboSkillPanel.gameObject.SetActive(true);
            transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(true);
            transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(false);
            // Waits briefly, then slides the panel from x 155 to x -190.
            ActionSequence actSeq = new ActionSequence(new ActionBase[]{new ActionInterval(0.01f),
                                                                        new ActionMoveTo(0.1f, new Vector3(-190, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0))});
            iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, actSeq);
        }
    }
    /// <summary>
    /// Toggles the hero panel from its button. When CheckOpenOrClose returns true, the combo panel
    /// is hidden if it is showing, or else the summon panel is closed if it is open, then the hero
    /// panel is toggled and the open sprite is shown. Otherwise the hero panel is toggled and the
    /// closed sprite comes back.
    /// </summary>
    public void ClickHero(GameObject _obj)
    {
            
        if (m_RobGold.CheckOpenOrClose())
        {
            // Only one other panel is handled per click: the summon panel is checked only when the
            // combo panel was not showing.
            if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                m_SkipComboSkillPanel.gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(true);
            }
            else if (!m_RobGold.CheckCannonPanelOpenOrClose())
            {
                m_RobGold.ClickCannonPanelOpenAndClose(null);
                transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(false);
                transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(true);
            }
            m_RobGold.ClickOpenAndClose(null);
            transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(true);
            transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(false);
        }
        else
        {
            m_RobGold.ClickOpenAndClose(null);
            transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(false);
            transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(true);
        }
    }

    //点击重甲
    void clickCannon(GameObject obj)
    {
        if (m_RobGold.CheckCannonPanelOpenOrClose())
        {
            // Closes the combo panel if it is showing, otherwise closes the hero panel if it is
            // open, before toggling the summon panel.
            if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                m_SkipComboSkillPanel.gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_bg").gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_bg3").gameObject.SetActive(true);
            }
            else if (!m_RobGold.CheckOpenOrClose())
            {
                m_RobGold.ClickOpenAndClose(null);
                transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject.SetActive(false);
                transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3").gameObject.SetActive(true);
            }
            m_RobGold.ClickCannonPanelOpenAndClose(null);
            transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(true);
            transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(false);
        }
        else
        {
            m_RobGold.ClickCannonPanelOpenAndClose(null);
            transform.Find("anniu/chongwu/chongwu1").gameObject.SetActive(false);
            transform.Find("anniu/chongwu/chongwu3").gameObject.SetActive(true);
        }
    }
    //刷新战斗力
    private void refreshFightPower()
    {
        m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().text =
           HeroWrapper.GetRobGoldDefTeamCombatPower((int)m_State).ToString();
        m_RobGold.RefreshTeam((int)m_State);
    }
    //刷新追击技
    private void refreshComboSkill()
    {
        List<NTM_Hero> heroIDList = new List<NTM_Hero>();

        // An empty combo list is passed when the current lineup does not exist.
        if (PlayerData.RobGoldDefenseTeam.Count > (int)(m_State))
        {
            if (PlayerData.RobGoldDefenseTeam[(int)m_State] != null)
            {
                // Every slot adds an entry, including slots holding 0, which go through
                // GetHeroByID like any hero id, so the array length follows the lineup length.
                for (int i = 0; i < PlayerData.RobGoldDefenseTeam[(int)m_State].Count; i++)
                {
                    // Ids below 80000 are looked up as heroes; 80000 and above are treated as
                    // summoned units.
                    if (PlayerData.RobGoldDefenseTeam[(int)m_State][i] < 80000)
                    {
                        heroIDList.Add(HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeam[(int)m_State][i]));
                    }
                    else
                    {
                        // Summon entries are stored as unit id times 100, so dividing by 100
                        // recovers the unit id, e.g. 812300 gives 8123.
                        heroIDList.Add(HeroWrapper.GetCannonById(PlayerData.RobGoldDefenseTeam[(int)m_State][i] / 100));
                    }
                }
            }
        }
        // When the lineup does not exist the array is empty, and the panel still receives the
        // call.
        m_SkipComboSkillPanel.InitRobData(ModelType.SmallModel, heroIDList.ToArray());
    }

    //检查切换阵容开关
    public bool CheckFormationSwitchBtn(int i)
    {
        // With no lineup list at all, every lineup except the first is locked.
        if (i > 0 && PlayerData.RobGoldDefenseTeam == null)
        {
            return false;
        }
        if (i > 0)
        {
            //这里根据鹰眼的开放等级判断第二第三阵容的开放等级
            if (i == 1)
            {
                // A later lineup opens when either the hero at index 1 reaches the configured
                // level or the VIP level reaches the configured value; it stays locked only when
                // both fall short.
                if (HeroWrapper.GetHeroByIndex(1).level < GameData.GetRobGoldConfigure().Formation2_Open[0] 
                    && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation2_Open[1])
                {
                    return false;
                }
            }
            else if (i == 2)
            {
                if (HeroWrapper.GetHeroByIndex(1).level < GameData.GetRobGoldConfigure().Formation3_Open[0] 
                    && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation3_Open[1])
                {
                    return false;
                }
            }
            // Lineup i needs lineup i-1 to exist and hold at least one member, so lineups are
            // filled in order.
            if (i > PlayerData.RobGoldDefenseTeam.Count)
            {
                return false;
            }
            bool checkEmpty = true;
            // Any positive id counts, so a previous lineup holding only a summon also unlocks the
            // next one.
            for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i - 1].Count; j++)
            {
                if (PlayerData.RobGoldDefenseTeam[i - 1][j] > 0)
                {
                    checkEmpty = false;
                }
            }
            if (checkEmpty)
            {
                return false;
            }
        }
        return true;
    }
    //切换阵容开关点击
    public void FormationSwitchClick(GameObject obj)
    {
        // Unlike CheckFormationSwitchBtn, a missing lineup list blocks even the first lineup's
        // button and shows the FirstLineUp tip.
        if (PlayerData.RobGoldDefenseTeam == null)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "FirstLineUp"));
            return;
        }
        // Walks lineups in order and stops at the first locked one, so a tapped button beyond a
        // locked lineup only shows that lineup's tip.
        for (int i = 0; i < 3; i++)
        {
            if (i > 0)
            {
                //这里根据鹰眼的开放等级判断第二第三阵容的开放等级
                if (i == 1)
                {
                    if (HeroWrapper.GetHeroByIndex(1).level < GameData.GetRobGoldConfigure().Formation2_Open[0]
                        && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation2_Open[1])
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "SecondLineUp"));
                        return;
                    }
                }
                else if (i == 2)
                {
                    if (HeroWrapper.GetHeroByIndex(1).level < GameData.GetRobGoldConfigure().Formation3_Open[0]
                        && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation3_Open[1])
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "ThirdLineUp"));
                        return;
                    }
                }
                if (i > PlayerData.RobGoldDefenseTeam.Count)
                {
                    // The tip is filled with i, which is the 1-based number of the previous
                    // lineup; for example, i = 2 names lineup 2 as the one missing.
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip1"), i.ToString()));
                    return;
                }
                bool checkEmpty = true;
                for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i - 1].Count; j++)
                {
                    if (PlayerData.RobGoldDefenseTeam[i - 1][j] > 0)
                    {
                        checkEmpty = false;
                    }
                }
                if (checkEmpty)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip1"), i.ToString()));
                    return;
                }
            }
            // Switch buttons are named "shangzhen1_1" to "shangzhen3_1", one per lineup.
            if (obj.name == "shangzhen" + (i + 1) + "_1")
            {
                // The new state is set before RefreshFormation so the rebuild reads the chosen
                // lineup; the defence panel is then redrawn with its extra true argument.
                m_State = (FormationState)i;
                RefreshFormation();
                m_RobGold.RefreshTeam((int)m_State, true);
                return;
            }
        }
    }

    //刷新阵容
    public void RefreshFormation()
    {
        setHeroListAndLeader();
        refreshFightPower();
        refreshComboSkill();
        OffFinger();
    }

    //阵型加载武将，存储了到3DFormation的List
    private List<PELVATIA_OtherPlayerHeroInfo> getDefHeroTeam()
    {
        // GetTeamHeroInfoOnlyWithEquip receives the raw slot ids of the current lineup, summons
        // included.
        List<PELVATIA_OtherPlayerHeroInfo> tempIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.RobGoldDefenseTeam[(int)m_State]);
        m_HeroIDList = new List<PELVATIA_OtherPlayerHeroInfo>();
        // The 3D formation slots list the back row (team indices 3-5) before the front row (0-2);
        // getDefHeroTeam reorders to match. Assumes the team list has at least six entries.
        m_HeroIDList.Add(tempIDList[3]);
        m_HeroIDList.Add(tempIDList[4]);
        m_HeroIDList.Add(tempIDList[5]);
        m_HeroIDList.Add(tempIDList[0]);
        m_HeroIDList.Add(tempIDList[1]);
        m_HeroIDList.Add(tempIDList[2]);
        return m_HeroIDList;
    }
    //配置阵型参数
    private void setHeroListAndLeader()
    {
        // The list is cleared in place first; if the lineup does not exist, getDefHeroTeam is
        // skipped and the list stays empty, so all six models are deleted below.
        if (m_HeroIDList != null)
        {
            m_HeroIDList.Clear();
        }
        // -1 means no leader; it stays -1 when the leader list has no entry for this lineup.
        m_LeaderId = -1;
        if (PlayerData.RobGoldDefenseTeam != null
            && PlayerData.RobGoldDefenseTeam.Count > (int)m_State)
        {
            getDefHeroTeam();
        }
        if (PlayerData.RobGoldDefenseTeamLeader != null && PlayerData.RobGoldDefenseTeamLeader.Count > (int)m_State)
        {
            m_LeaderId = PlayerData.RobGoldDefenseTeamLeader[(int)m_State];
        }
        // Before the formation scene exists, only the data fields are refreshed.
        if (m_FormationCtrl != null)
        {
            // With no leader, the leader marker is cleared right away; otherwise it is set when
            // the leader's model finishes loading.
            if (m_LeaderId <= 0)
            {
                refreshTeamLeader(m_LeaderId);
            }
            for (int i = 0; i < 6; i++)
            {
                if (m_HeroIDList != null && m_HeroIDList.Count > i && m_HeroIDList[i].id > 0)
                {
                    // Declared before assignment so the delegate can be passed to PutNewModel; the
                    // index argument comes from the controller when that model finishes loading.
                    LoadAssetBundle_Callback<int> handler = null;
                    // The callback reads m_HeroIDList at load time, so the list must still hold
                    // the same entries when models finish loading.
                    handler = delegate(int index)
                    {
                        if (m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    };
                    m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, handler);
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }

    /// <summary>
    /// Copies every lineup, the leader list and the aura list into the m_Old fields. It is called
    /// in Awake and at the start of doSendOnBattle, and those copies are what SendCmdHeroOnBattle
    /// compares against.
    /// </summary>
    void saveOldData()
    {
        // The previous snapshot is discarded, so the comparison is always against the most recent
        // call.
        m_OldDefFormation.Clear();
        for (int i = 0; PlayerData.RobGoldDefenseTeam != null && i < PlayerData.RobGoldDefenseTeam.Count; i++)
        {
            List<int> team = new List<int>(PlayerData.RobGoldDefenseTeam[i]);
            m_OldDefFormation.Add(team);
        }
        // Copies are kept so later edits to the player lists do not change the snapshot.
        m_OldDefLeader = new List<int>(PlayerData.RobGoldDefenseTeamLeader);
        m_OldDefAura = new List<int>(PlayerData.RobGoldDefenseTeamAura);
    }

    /// <summary>
    /// Sets the leader marker and aura display for the current lineup and stores leaderId in the
    /// leader list. A positive id shows the leader's aura name and icon; zero or a negative id
    /// hides them. When the lineup does not exist only the marker and aura display are cleared and
    /// the leader list is left untouched.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
    {
        List<List<int>> defRobGoldDefenseTeam = PlayerData.RobGoldDefenseTeam;
        if (defRobGoldDefenseTeam == null || defRobGoldDefenseTeam.Count <= (int)(m_State) || defRobGoldDefenseTeam[(int)(m_State)] == null)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
            return;
        }
        if (leaderId > 0)
        {
            m_FormationCtrl.SetModelLeader(getDefHeroTeam(), leaderId);
            // Base-class step run only for a real leader.
            _refreshTeamLeader(leaderId);
            // The aura label shows the name of the skill that the leader's LeaderAura field points
            // to; the icon below uses the same skill id.
            m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
            m_HaloLbl.gameObject.SetActive(true);
            NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
            m_HaloIcon.SetActive(true);
        }
        else
        {
            m_FormationCtrl.SetModelLeader(getDefHeroTeam(), leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
        }
        // Keeps the leader list in step with the lineup list; a missing entry for this lineup is
        // appended.
        if (PlayerData.RobGoldDefenseTeamLeader == null)
        {
            // For the first lineup the new one-entry list is then overwritten in the else branch
            // with the same id.
            PlayerData.RobGoldDefenseTeamLeader = new List<int>();
            PlayerData.RobGoldDefenseTeamLeader.Add(leaderId);
        }
        // Only one entry is appended, so this keeps the lists aligned when the leader list is
        // exactly one short; for example, Count 1 with m_State 1 appends at index 1.
        if (PlayerData.RobGoldDefenseTeamLeader.Count <= (int)(m_State))
        {
            PlayerData.RobGoldDefenseTeamLeader.Add(leaderId);
        }
        else
        {
            PlayerData.RobGoldDefenseTeamLeader[(int)(m_State)] = leaderId;
        }
    }

    /// <summary>
    /// Paired with Awake, which turns clicks off on the defence panel: clicks are allowed again
    /// once the models exist.
    /// </summary>
    public override void CreateModelCallback()
    {
        Debug.Log("CreateModelCallback");
        m_RobGold.m_ClickEnable = true;
    }

    /// <summary>
    /// 编辑模式，选择队长
    /// </summary>
    protected override void ChangeTeamLeader(int index)
    {
        List<List<int>> defTeam = PlayerData.RobGoldDefenseTeam;
        if (defTeam == null || defTeam.Count <= (int)(m_State))
        {
            return;
        }
        // A lineup entry that is null has no slots to choose from.
        if (defTeam[(int)(m_State)] == null)
        {
            return;
        }
        
        // Only heroes can lead; empty slots and summons are ignored.
        if (defTeam[(int)(m_State)][index] <= 0 || defTeam[(int)(m_State)][index] >= 80000)   // 召唤神兽是80000+
        {
            return;
        }
        refreshTeamLeader(defTeam[(int)(m_State)][index]);
        setHeroListAndLeader();
        OffFinger();
        getDefHeroTeam();
        // Reads back the value refreshTeamLeader just stored, so the controller gets the same id
        // as PlayerData.
        m_LeaderId = PlayerData.RobGoldDefenseTeamLeader[(int)m_State];
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }

    /// <summary>
    /// 点击触摸UI
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        // Touch object names are "1".."6"; names 1-3 map to team indices 3-5 and names 4-6 to 0-2,
        // the same swap used for the 3D slots.
        int clickIndex = int.Parse(obj.name) - 1;
        // For example, touch object "2" gives clickIndex 1, which becomes team index 4. Names
        // outside "1" to "6" fall through the switch unchanged.
        switch (clickIndex)
        {
            case 0:
                clickIndex = 3;
                break;
            case 1:
                clickIndex = 4;
                break;
            case 2:
                clickIndex = 5;
                break;
            case 3:
                clickIndex = 0;
                break;
            case 4:
                clickIndex = 1;
                break;
            case 5:
                clickIndex = 2;
                break;
        }
        // Leader selection takes priority over placement and over the hero details tip; power and
        // combo skills are refreshed because the leader can change both.
        if (m_IsSetTeamLeader)
        {
            ChangeTeamLeader(clickIndex);
            refreshFightPower();
            refreshComboSkill();
            return;
        }
        // While both side panels report open, slot taps are ignored.
        if (m_RobGold.CheckOpenOrClose() && m_RobGold.CheckCannonPanelOpenOrClose())
        {
            //如果上阵面板已经打开，直接return
            return;
        }
        // In placement mode, only a slot showing its finger hint accepts m_CurHeroId through
        // putModel. Any other slot shows LineupTip2, and placement mode stays on either way.
        if (m_IsSetOnBattle)
        {
            // m_TouchObj is indexed by touch order (name minus one), not by the converted team
            // index.
            if (m_TouchObj[int.Parse(obj.name) - 1].transform.Find("shouzhi").gameObject.activeInHierarchy)
            {
                putModel(clickIndex);
                OffFinger();
                List<int> defTeam = new List<int>();
                switch (UI_RobGoldFormation.s_FormationType)
                {
                    case FormationType.RobAtt:
                        defTeam = PlayerData.RobGoldAttackTeam;
                        break;
                    case FormationType.RobDef:
                        if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                        {
                            defTeam = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                        }
                        break;
                    case FormationType.ArenaAttack:
                    case FormationType.HeroFormation:
                        defTeam = HeroWrapper.GetHeroTeamID();
                        break;
                    case FormationType.ArenaDef:
                        defTeam = PlayerData.ArenaDefTeam;
                        break;
                    case FormationType.WorldBoss:
                        defTeam = PlayerData.WorldBossTeam;
                        break;
                }
                List<List<int>> defTeam2 = PlayerData.RobGoldDefenseTeam ?? new List<List<int>>();
                if (defTeam2.Count <= (int)(m_State) || defTeam2[(int)(m_State)] == null)
                {
                    return;
                }
                List<int> defPvpGoldTeam = defTeam2[(int)(m_State)];
                if (defPvpGoldTeam == null || defPvpGoldTeam[clickIndex] <= 0)
                {
                    return;
                }
                NTM_LineUp heroInfo =
                    HeroWrapper.GetHeroLineupInfo(defPvpGoldTeam[clickIndex]);
            }
            else
            {
                UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip2"));
            }
            return;
        }
        else
        {
            // Outside placement mode, a tap selects a slot and shows its hero details; tapping the
            // selected slot again only clears the selection.
            if (m_CurClickIndex == clickIndex)
            {//如果已经选中此武将
                m_CurClickIndex = -1;
                return;
            }
            m_CurClickIndex = clickIndex;
            
            List<List<int>> defTeam2 = PlayerData.RobGoldDefenseTeam ?? new List<List<int>>();
            if (defTeam2.Count <= (int)(m_State) || defTeam2[(int)(m_State)] == null)
            {
                return;
            }
            List<int> defPvpGoldTeam = defTeam2[(int)(m_State)];
            // Empty slots still become the selected slot but show no tip.
            if (defPvpGoldTeam == null || defPvpGoldTeam[clickIndex] <= 0)
            {
                return;
            }
            NTM_LineUp heroInfo =
                HeroWrapper.GetHeroLineupInfo(defPvpGoldTeam[clickIndex]);

            GameObject obdjTemp = m_TouchObj[int.Parse(obj.name) - 1];
            Vector3 objScreenPos = UICommon.GetScreenPos(obdjTemp.transform.position);
            PicTipsBgType m_DirType;
            // Team indices 2 and 5 get a tip that opens upward; every other slot gets one that
            // opens downward.
            if (clickIndex == 2 || clickIndex == 5)
            {
                m_DirType = PicTipsBgType.VerticalTopRight;
            }
            else
            {
                m_DirType = PicTipsBgType.VerticalBottomRight;
            }
            // For a valid hero, every slot's lineup info goes into the tip list; leaderPos ends at
            // the last slot whose id equals the stored leader, or -1 if none matches.
            if (heroInfo.id > 0)
            {
                List<NTM_LineUp> teamList = new List<NTM_LineUp>();
                int leaderPos = -1;
                for (int i = 0; i < defTeam2[(int)(m_State)].Count; i++)
                {
                    teamList.Add(HeroWrapper.GetHeroLineupInfo(defTeam2[(int)(m_State)][i]));
                    if (defTeam2[(int)(m_State)][i] == PlayerData.RobGoldDefenseTeamLeader[(int)(m_State)])
                    {
                        leaderPos = i;
                    }
                }

                UI_PicTips.SetFormationHero(teamList, clickIndex, leaderPos, m_DirType, objScreenPos,
                                            PlayerData.NickName,UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());

                // Base-class call that shows the team bonus display for the tapped hero within
                // this lineup.
                ShowHeroTeamHalo2(heroInfo.id, defPvpGoldTeam);
            }
        }
    }

    /// <summary>
    /// Coroutine that waits half a second and then shows the localized "Active" text followed by
    /// Name.
    /// </summary>
    private IEnumerator ShowTip(string Name)
    {
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
    }


    /// <summary>
    /// Places m_CurHeroId into team index index of the current lineup and refreshes everything that
    /// depends on the lineup. Callers set m_CurHeroId before calling, and index is a team index,
    /// not a touch index.
    /// </summary>
    private void putModel(int index)
    {
        List<List<int>> defTeam = PlayerData.RobGoldDefenseTeam ?? new List<List<int>>();
        List<int> defPvpGoldTeam;
        // A lineup that does not exist yet is created with six empty slots and a zero aura entry,
        // keeping the aura list aligned with the lineup list.
        if ((int)m_State >= defTeam.Count)
        {
            defPvpGoldTeam = new List<int>();
            defPvpGoldTeam.Add(0);
            defPvpGoldTeam.Add(0);
            defPvpGoldTeam.Add(0);
            defPvpGoldTeam.Add(0);
            defPvpGoldTeam.Add(0);
            defPvpGoldTeam.Add(0);
            PlayerData.RobGoldDefenseTeamAura.Add(0);
            defTeam.Add(defPvpGoldTeam);
        }
        else
        {
            defPvpGoldTeam = defTeam[(int)m_State];
        }
        // An occupied slot is cleared first; if removing the current member is refused, the new
        // one is not placed.
        int lastHeroId = defPvpGoldTeam[index];
        // Worked out before the old occupant is removed, because HeroOffFormation may pick a
        // different leader; the m_CurHeroId < 80000 term means an incoming summon never takes over
        // the leader role here.
        bool wasLeader = PlayerData.RobGoldDefenseTeamLeader != null && PlayerData.RobGoldDefenseTeamLeader.Count > (int)m_State
            && lastHeroId == PlayerData.RobGoldDefenseTeamLeader[(int)m_State] && m_CurHeroId < 80000;
        if (lastHeroId > 0)
        {
            // The occupant's id is read from the name of the defence panel's object for that slot,
            // cut at the first underscore; for example, a name like "123_4" gives 123.
            GameObject oldPanel = m_RobGold.GetObjPanelByIndex(index);
            string newName = oldPanel.name;
            if (newName.Contains("_"))
            {
                newName = newName.Substring(0, newName.IndexOf("_"));
            }
            if (!HeroOffFormation(int.Parse(newName), index))
            {
                return;
            }
        }
        // The badge hint appears only when the combo skill system is open, and it never stops
        // placement.
        if (GameData.GetSystemIsOpen<UI_ComboSkill>())
        {
            NTM_Hero myHero = HeroWrapper.GetHeroByID(m_CurHeroId);
            tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_CurHeroId);
            // Only shows a hint when the hero's first badge slot is empty; placement still
            // proceeds.
            if (myHero != null && myHero.Badge != null && myHero.Badge[0][0] <= 0)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), info.Name));
            }
        }
        // The slot is written only after any previous occupant was removed successfully.
        defPvpGoldTeam[index] = m_CurHeroId;
        m_RobGold.SetHeroOnOrOff(m_CurHeroId, (int)m_State, index, true);
        // The placed hero becomes leader when there is no leader yet or when it replaced the
        // leader.
        if (PlayerData.RobGoldDefenseTeamLeader == null
            || PlayerData.RobGoldDefenseTeamLeader.Count <= (int)m_State
            || PlayerData.RobGoldDefenseTeamLeader[(int)m_State] <= 0
            || wasLeader)
        {
            refreshTeamLeader(m_CurHeroId);
        }
        // Storing the list back matters when it was created above because the player had no
        // lineups yet.
        PlayerData.RobGoldDefenseTeam = defTeam;
        // The models, power and combo skills are rebuilt after the data change so all three read
        // the new slot.
        setHeroListAndLeader();
        refreshFightPower();
        refreshComboSkill();
    }

    /// <summary>
    /// Called with a hero or summon id picked from the list. If placement mode is already on, this
    /// call only cancels it. Otherwise it tries to place the unit in a free slot automatically and
    /// falls back to finger hints when that is not possible.
    /// </summary>
    public void PutHeroOnBattle(int heroId)
    {
        // Leaving leader selection first keeps the two modes from being active together.
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
            return;
        }
        else
        {
            m_CurHeroId = heroId;
            // Creates the lineup if needed, as putModel does, so the scans below have six slots to
            // read.
            List<List<int>> defTeam = PlayerData.RobGoldDefenseTeam ?? new List<List<int>>();
            List<int> defPvpGoldTeam;
            if ((int)m_State >= defTeam.Count)
            {
                defPvpGoldTeam = new List<int>();
                defPvpGoldTeam.Add(0);
                defPvpGoldTeam.Add(0);
                defPvpGoldTeam.Add(0);
                defPvpGoldTeam.Add(0);
                defPvpGoldTeam.Add(0);
                defPvpGoldTeam.Add(0);
                PlayerData.RobGoldDefenseTeamAura.Add(0);
                defTeam.Add(defPvpGoldTeam);
            }
            else
            {
                defPvpGoldTeam = defTeam[(int)m_State];
            }
            bool canBePutOn = true;
            bool isCannon = false;
            // At most one summon per lineup: canBePutOn turns false once any slot holds an id
            // above 80000.
            if (heroId > 80000)
            {
                isCannon = true;
            }
            bool isAllEmpty = true;
            for (int i = 0; i < 6; i++)
            {
                if (defPvpGoldTeam[i] > 0)
                {
                    isAllEmpty = false;
                }
                if (defPvpGoldTeam[i] > 80000)
                {
                    canBePutOn = false;
                }
            }
            // A summon cannot be the first member of a lineup.
            if (isAllEmpty && isCannon)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip3"));
                return;
            }

            // heroNum counts summons when placing a summon and heroes otherwise; only the hero
            // count is used in the test below.
            int heroNum = 0;
            for (int i = 0; i < defPvpGoldTeam.Count; i++)
            {
                if (isCannon && defPvpGoldTeam[i] > 80000)
                {
                    heroNum++;
                }
                else if (!isCannon && defPvpGoldTeam[i] > 0 && defPvpGoldTeam[i] < 80000)
                {
                    heroNum++;
                }
            }
            // Heroes are capped at five, leaving room for one summon among the six slots.
            if ((isCannon && canBePutOn) || (!isCannon && heroNum < 5))
            {
                if (isCannon)
                {
                    // Lower classes fill from slot 0 forward, higher classes from slot 5 backward;
                    // if no slot is free, the finger hints are shown instead.
                    if (GameData.FindCharacterInfo(heroId / 100).Class < 6)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (defPvpGoldTeam[i] <= 0)
                            {
                                putModel(i);
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 5; i > -1; i--)
                        {
                            if (defPvpGoldTeam[i] <= 0)
                            {
                                putModel(i);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Heroes with Class below 2 fill from slot 0 forward, all others from slot 5
                    // backward.
                    if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (defPvpGoldTeam[i] <= 0)
                            {
                                putModel(i);
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 5; i > -1; i--)
                        {
                            if (defPvpGoldTeam[i] <= 0)
                            {
                                putModel(i);
                                return;
                            }
                        }
                    }
                }
            }
            // When automatic placement fails, the player picks a slot by hand through the finger
            // hints.
            OffFinger();
            // A hero that cannot be added, because five heroes are already placed or no slot is
            // free, can still replace one: the hints mark only slots that hold a hero. Since
            // placement mode is off at this point, this call turns it on.
            showFingerOnBattle(heroId);
        }
    }

    /// <summary>
    /// Uploads the defensive lineups only when something differs from the last snapshot. The lineup
    /// list, then the leader list, then the aura list are checked, and the first difference found
    /// sends once and returns.
    /// </summary>
    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        // No upload happens when no previous scene is recorded.
        if (SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }
        if (PlayerData.RobGoldDefenseTeam == null || PlayerData.RobGoldDefenseTeam.Count == 0)
        {
            return;
        }
        // Sends only when lineups, leaders or auras differ from the snapshot taken on open or
        // after the last send; any size or value difference triggers one send.
        if (m_OldDefFormation != null && m_OldDefFormation.Count != PlayerData.RobGoldDefenseTeam.Count)
        {
            doSendOnBattle();
            return;
        }
        // For each lineup, the slot count is checked first and then each slot id in order.
        for (int i = 0; i < m_OldDefFormation.Count; i++)
        {
            if (m_OldDefFormation[i] != null && m_OldDefFormation[i].Count != PlayerData.RobGoldDefenseTeam[i].Count)
            {
                doSendOnBattle();
                return;
            }
            for (int j = 0; j < m_OldDefFormation[i].Count; j++)
            {
                if (m_OldDefFormation[i][j] != PlayerData.RobGoldDefenseTeam[i][j])
                {
                    doSendOnBattle();
                    return;
                }
            }
        }
        if (m_OldDefLeader != null && m_OldDefLeader.Count != PlayerData.RobGoldDefenseTeamLeader.Count)
        {
            doSendOnBattle();
            return;
        }
        for (int i = 0; i < m_OldDefLeader.Count; i++)
        {
            if (m_OldDefLeader[i] != PlayerData.RobGoldDefenseTeamLeader[i])
            {
                doSendOnBattle();
                return;
            }
        }
        if (m_OldDefAura != null && m_OldDefAura.Count != PlayerData.RobGoldDefenseTeamAura.Count)
        {
            doSendOnBattle();
            return;
        }
        for (int i = 0; i < m_OldDefAura.Count; i++)
        {
            if (m_OldDefAura[i] != PlayerData.RobGoldDefenseTeamAura[i])
            {
                doSendOnBattle();
                return;
            }
        }
    }

    /// <summary>
    /// Snapshots the current lists, converts them to server form and sends them. Slot ids become
    /// hero or unit index values, leaders become hero index values, and auras are copied as they
    /// are.
    /// </summary>
    private void doSendOnBattle()
    {
        // The snapshot is taken before the request, so a failed request is not retried by a later
        // comparison.
        saveOldData();
        // The outer array is sized to the lineup count, but only the first three lineups are
        // converted.
        int[][] heroFormation = new int[PlayerData.RobGoldDefenseTeam.Count][];
        for (int i = 0; i < PlayerData.RobGoldDefenseTeam.Count && i < 3; i++)
        {
            List<int> team = PlayerData.RobGoldDefenseTeam[i];
            List<int> tempIDList = new List<int>();
            bool isSetFormation = false;
            for (int j = 0; j < team.Count; j++)
            {
                // Server ids are the hero or unit index; unknown entries are sent as 0, and a
                // lineup with no known member stays null.
                if (HeroWrapper.GetHeroByID(team[j]) != null)
                {
                    tempIDList.Add(HeroWrapper.GetHeroByID(team[j]).index);
                    isSetFormation = true;
                }
                else if (HeroWrapper.GetCannonById(team[j] / 100) != null)
                {
                    tempIDList.Add(HeroWrapper.GetCannonById(team[j] / 100).index);
                    isSetFormation = true;
                }
                else
                {
                    tempIDList.Add(0);
                }
            }
            if (isSetFormation)
            {
                heroFormation[i] = tempIDList.ToArray();
            }
        }

        // Only leaders that GetHeroByID resolves are added, so this list can be shorter than the
        // leader list. For example, leaders [valid, unknown] give one entry.
        List<int> leaderIdList = new List<int>();
        for (int i = 0; i < PlayerData.RobGoldDefenseTeamLeader.Count; i++)
        {
            if (HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeamLeader[i]) != null)
            {
                leaderIdList.Add(HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeamLeader[i]).index);
            }
        }
        int[] tmpDefenseAura = new int[PlayerData.RobGoldDefenseTeamAura.Count];
        for (int i = 0; i < PlayerData.RobGoldDefenseTeamAura.Count; i++)
        {
            tmpDefenseAura[i] = PlayerData.RobGoldDefenseTeamAura[i];
        }
        // Lineups are sent only up to the first one without a valid leader; later lineups are
        // dropped from the request.
        int[][] newHeroFormation = new int[leaderIdList.Count][];
        // Continuing that example, a single leader entry means only lineup 0 is copied into the
        // request.
        for (int i = 0; i < leaderIdList.Count; i++)
        {
            if (leaderIdList[i] > 0)
            {
                newHeroFormation[i] = heroFormation[i];
            }
            else
            {
                break;
            }
        }

        HttpCmd httpCmd = HttpCmd.CmdSetRobGoldDefFormation(newHeroFormation, leaderIdList.ToArray(), tmpDefenseAura);
        // The request runs on UIManager's coroutine host rather than on this component; the
        // callback only logs and reports the result and does not change the lists.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (ret, strJson) =>
        {
            Debug.Log("setdeflineup: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                // Success needs both the HTTP result and the rt field of the response body.
                if (result.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip4"));
                    // Sets user flag 12 after the first successful save.
                    if (!PlayerData.GetFlagValue(12))
                    {
                        UserData.SetUserData(12, true);
                    }
                }
            }
        } , 0, 6f));
    }

    /// <summary>
    /// Toggles placement mode for id and flips the finger hint on each touch slot that id may
    /// target. i is the touch index; index is the team index from the usual swap, so i = 0 checks
    /// team slot 3. The lineup at m_State must already exist.
    /// </summary>
    public void showFingerOnBattle(int id)
    {
        int index = -1;
        for (int i = 0; i < 6; i++)
        {
            switch (i)
            {
                case 0:
                    index = 3;
                    break;
                case 1:
                    index = 4;
                    break;
                case 2:
                    index = 5;
                    break;
                case 3:
                    index = 0;
                    break;
                case 4:
                    index = 1;
                    break;
                case 5:
                    index = 2;
                    break;
            }
            // Ids above 80000 are summoned units stored as unit id times 100; a summon may only
            // target slots already holding a summon, skipping others.
            if (id > 80000 && PlayerData.RobGoldDefenseTeam[(int)m_State][index] < 80000)
            {
                continue;
            }
            // A hero may target only slots holding a hero; empty slots and summon slots are
            // skipped.
            if (id > 0 && id < 80000 && (PlayerData.RobGoldDefenseTeam[(int)m_State][index] > 80000 || PlayerData.RobGoldDefenseTeam[(int)m_State][index] == 0))
            {
                continue;
            }
            // The hint animation is restarted before its visibility is flipped, so a newly shown
            // hint starts from the beginning.
            m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
            m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(!m_TouchObj[i].transform.Find("shouzhi").gameObject.activeInHierarchy);
        }
        // Toggles placement mode; the finger hints above were toggled per slot, so calling this
        // twice in a row restores the previous display.
        m_IsSetOnBattle = (m_IsSetOnBattle) ? false : true;
        // m_CurHeroId holds the id only while placement mode is on, and putModel reads it from
        // there.
        if (m_IsSetOnBattle)
        {
            m_CurHeroId = id;
        }
        else
        {
            m_CurHeroId = 0;
        }
    }
    /// <summary>
    /// Removes the unit id from team index pos of the current lineup and returns whether it did. It
    /// first leaves leader selection and placement modes. It refuses with a tip when the lineup is
    /// missing, when the slot holds a different unit, or when removing the leader would break a
    /// lineup rule.
    /// </summary>
    public bool HeroOffFormation(int id, int pos)
    {
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
        }
        List<List<int>> defTeam = PlayerData.RobGoldDefenseTeam;
        if (defTeam == null || defTeam.Count <= (int)m_State || defTeam[(int)m_State] == null)
        {
            if (id < 80000)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "OffLineTips1"));
            }
            else
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "OffLineTips2"));
            }
            return false;
        }
        if (id >= 80000)
        {
            // Summon ids are compared in the divided form, so both the given id and the stored
            // entry are reduced by 100 before matching.
            id = id / 100;
        }

        // pos is a team index, not a touch or model index.
        int index = pos;
        int idInFormation = defTeam[(int)m_State][index];
        if (idInFormation >= 80000)
        {
            idInFormation = idInFormation / 100;
        }
        if (idInFormation == id)
        {
            bool shouldRemoveLeader = false;
            if (id == PlayerData.RobGoldDefenseTeamLeader[(int)m_State])
            {
                bool hasHero = false;
                bool isCannon = false;
                // The first other hero in team order becomes the new leader; summons seen before
                // it only set isCannon.
                for (int i = 0; i < defTeam[(int)m_State].Count; i++)
                {
                    if (defTeam[(int)m_State][i] > 0 && defTeam[(int)m_State][i] != id)
                    {
                        if (defTeam[(int)m_State][i] < 80000)
                        {
                            refreshTeamLeader(defTeam[(int)m_State][i]);
                            hasHero = true;
                            break;
                        }
                        else
                        {
                            isCannon = true;
                        }
                    }
                }
                if (!hasHero)
                {
                    // The first lineup must always keep a hero leader.
                    if ((int)m_State == 0)
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "FirstLineUp"));
                        return false;
                    }
                    // A lineup holding only summons cannot exist, so the last hero cannot be
                    // removed while a summon remains.
                    if (isCannon)
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "LineupTip5"));
                        return false;
                    }
                    else
                    {
                        // A lineup can only be emptied if the next lineup holds nobody, since
                        // later lineups open only when the previous one has members.
                        if ((int)m_State + 1 < defTeam.Count && defTeam[(int)m_State + 1] != null)
                        {
                            for (int i = 0; i < defTeam[(int)m_State + 1].Count; i++)
                            {
                                if (defTeam[(int)m_State + 1][i] > 0)
                                {
                                    // 第二/三阵容存在上阵武将
                                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_Formation_DefenseRobGold", "OffLineTips3"), ((int)m_State + 2).ToString()));
                                    return false;
                                }
                            }
                        }
                        // 队长逻辑特殊处理
                        refreshTeamLeader(0);
                        shouldRemoveLeader = true;
                    }
                }
            }
            defTeam[(int)(m_State)][index] = 0;
            int modelIndex = -1;
            // Converts the team index back to the 3D slot order (0-2 swapped with 3-5) before
            // deleting the model, which uses one-based slot numbers.
            switch (index)
            {
                case 0:
                    modelIndex = 3;
                    break;
                case 1:
                    modelIndex = 4;
                    break;
                case 2:
                    modelIndex = 5;
                    break;
                case 3:
                    modelIndex = 0;
                    break;
                case 4:
                    modelIndex = 1;
                    break;
                case 5:
                    modelIndex = 2;
                    break;
            }
            m_FormationCtrl.DeleteModel(modelIndex + 1);
            // The defence panel is told about the id, which has already been divided by 100 for
            // summons.
            m_RobGold.SetHeroOnOrOff(id, (int)m_State, index, false);
            // Re-applies the leader marker to the rebuilt hero list, since the removed slot may
            // have held the marker.
            m_FormationCtrl.SetModelLeader(getDefHeroTeam(), PlayerData.RobGoldDefenseTeamLeader[(int)m_State]);
            refreshFightPower();
            refreshComboSkill();

            // Removing the leader of a now-empty lineup drops the whole lineup and its leader
            // entry, after the UI has already been refreshed from it.
            if (shouldRemoveLeader)
            {
                defTeam.RemoveAt((int)m_State);
                if (PlayerData.RobGoldDefenseTeamLeader.Count > (int)m_State)
                {
                    PlayerData.RobGoldDefenseTeamLeader.RemoveAt((int)m_State);
                }
            }
            return true;
        }
        else
        {
            if (id < 80000)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "OffLineTips1"));
            }
            else
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_DefenseRobGold", "OffLineTips2"));
            }
            return false;
        }
    }

    /// <summary>
    /// index1 and index2 arrive as 1-based slot numbers in model order and are converted to team
    /// indices; for example, (1, 4) becomes (3, 0) and swaps team slots 3 and 0. Values outside 1
    /// to 6 are left unchanged by the switches.
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        //格式转化
        switch (index1 - 1)
        {
            case 0:
                index1 = 3;
                break;
            case 1:
                index1 = 4;
                break;
            case 2:
                index1 = 5;
                break;
            case 3:
                index1 = 0;
                break;
            case 4:
                index1 = 1;
                break;
            case 5:
                index1 = 2;
                break;
        }
        switch (index2 - 1)
        {
            case 0:
                index2 = 3;
                break;
            case 1:
                index2 = 4;
                break;
            case 2:
                index2 = 5;
                break;
            case 3:
                index2 = 0;
                break;
            case 4:
                index2 = 1;
                break;
            case 5:
                index2 = 2;
                break;
        }
        // The swap happens in place in PlayerData, then the defence panel swaps the same two
        // entries.
        List<int> team = PlayerData.RobGoldDefenseTeam[(int)m_State];
        int tempInt = team[index1];
        team[index1] = team[index2];
        team[index2] = tempInt;
        m_RobGold.ExchangePosToPanel(index1, index2);
        // Membership does not change, so the stored leader is reused and only the model order is
        // rebuilt.
        getDefHeroTeam();
        m_LeaderId = PlayerData.RobGoldDefenseTeamLeader[(int)m_State];
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }
    
    /// <summary>
    /// Exposes the 0-based index of the lineup being edited.
    /// </summary>
    public int GetCurState()
    {
        return (int)m_State;
    }

    /// <summary>
    /// Lineup being edited; starts as FirstFormation and changes only through Awake and
    /// FormationSwitchClick.
    /// </summary>
    FormationState m_State;

    /// <summary>
    /// Combo skill panel taken from UIManager in Awake; moved under the formation panel and
    /// destroyed with this screen.
    /// </summary>
    UI_SkipComboSkill m_SkipComboSkillPanel;

    /// <summary>
    /// Id waiting to be placed; set by PutHeroOnBattle and showFingerOnBattle, read by putModel,
    /// and reset to 0 when placement mode turns off.
    /// </summary>
    int m_CurHeroId;

    bool m_FormationIsChange;

    int m_OldPower;
}
