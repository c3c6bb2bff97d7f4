/*
 * Runs the screen for editing the six-slot hero team. It places a hero into a slot, removes one,
 * swaps two and picks the team leader. Each edit is written to HeroWrapper's team list and then
 * mirrored on the 3D formation models, the hero picker panel, the combo skill panel, the leader
 * halo and the power label. Awake snapshots the team and leader, and SendCmdHeroOnBattle compares
 * the current team with that snapshot to send either a leader-only request or a full lineup
 * request; the snapshot is updated only on a successful reply. openHeroPanel and
 * OpenComboSkillPanel use m_HeroPanel and m_SkipComboSkillPanel directly; this class assigns them
 * in createPanel, which ShowFormation calls. m_BtnLock is shared by BtnClick and the slide
 * animations, so clicks are ignored until an animation's final callback clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 上阵伙伴界面
public class UI_Formation_HeroList : UI_Formation_Hero
{
    /// <summary>
    /// Passed unchanged to every InitData call on the combo skill panel; this class only reads it.
    /// </summary>
    public static bool s_IsfromHerolist = false;
    /// <summary>
    /// Leader id as of Awake or the last successful upload; SendCmdHeroOnBattle compares it with
    /// the current leader to decide whether a leader-only request is needed.
    /// </summary>
    int m_OldDefTeamLeader;
    /// <summary>
    /// Copy of the team ids as of Awake or the last successful full upload; SendCmdHeroOnBattle
    /// compares it slot by slot with the current team.
    /// </summary>
    private List<int> m_OldDefTeam = new List<int>();
    /// <summary>
    /// Set by SetFormation, which also uses the same value to choose whether the hero panel or the
    /// combo skill panel opens.
    /// </summary>
    private Formation_HeroList_OpenType m_OpenType;
    private int m_OldPower;

    /// <summary>
    /// Hides the base method so OnDestroy releases this screen's own asset set: the formation
    /// assets plus those of the rob-gold formation and skip-combo-skill screens, appended in that
    /// order.
    /// </summary>
    public static new List<string> GetResName()
    {
        List<string> resName = UI_Formation.GetResName();
        resName.AddRange(UI_RobGoldFormation.GetResName());
        resName.AddRange(UI_SkipComboSkill.GetResName());
        return resName;
    }

    new void Awake()
    {
        base.Awake();

        // 整形面板
        transform.Find("zhengxiing").gameObject.SetActive(true);

        // 按钮面板
        transform.Find("anniu").gameObject.SetActive(false);

        // 玩家信息面板
        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);

        m_Close = transform.Find("zhengxiing/guanbi").gameObject;
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_PetButton = transform.Find("anniu/chongwu").gameObject;
        m_PowerLbl = transform.Find("zhengxiing/icon_wo/power_tag_lbl").gameObject;

        // Both background variants of the format and combo skill buttons go to the same handler;
        // BtnClick tells them apart by comparing the clicked object with each child found here.
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg2").gameObject).onClick = BtnClick;

        // The close button is looked up and then hidden; SetFormation hides it again when the
        // screen is configured.
        m_Close.SetActive(false);

        // Taken before any edit can happen, so the first SendCmdHeroOnBattle can tell whether the
        // player changed the lineup or only the leader.
        m_OldDefTeam.AddRange(HeroWrapper.GetHeroTeamID());
        m_OldDefTeamLeader = HeroWrapper.GetTeamLeaderID();
        refreshFightPower();

        UICommon.SetGameObjToCurtain(this.gameObject);
    }

    #region SetData
    /// <summary>
    /// 给英雄列表赋值并且根据编号设置头像
    /// </summary>
    void setHeroListAndLeader(int putId = 0)
    {
        // Empties the previous list before it is replaced from HeroWrapper, so entries from the
        // old team are not kept.
        if (m_HeroIDList != null)
        {
            m_HeroIDList.Clear();
        }
        m_LeaderId = -1;
        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
        m_LeaderId = HeroWrapper.GetTeamLeaderID();
        if(m_FormationCtrl != null)
        {
            // With no leader, the halo is cleared at once. With a leader, the marker is set later
            // by the model-load callback below, once the leader's model exists.
            if(m_LeaderId <= 0)
            {
                refreshTeamLeader(m_LeaderId);
            }

            // Six slots are walked; list index i maps to formation model slot i + 1.
            for (int i = 0; i < 6; i++)
            {
                if (m_HeroIDList != null && m_HeroIDList.Count > i && m_HeroIDList[i].id > 0)
                {
                    // The callback reads m_HeroIDList and m_LeaderId when it is invoked, not when
                    // it is created, so it sees the state current at load time.
                    LoadAssetBundle_Callback<int> callback = delegate(int index)
                    {
                        if(m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    };

                    // Only the hero whose id equals putId gets a new model; other occupied slots
                    // keep theirs. Since ids here are above 0, a putId of 0 (as HeroOffFormation
                    // passes) loads no model and only clears empty slots.
                    if (m_HeroIDList[i].id == putId)
                    {
                        m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, callback);
                    }

                    // Occupied slots become draggable; this loop does not disable dragging on
                    // empty slots.
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    // 空余位置没有模型
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }

    /// <summary>
    /// 设置队长模型和特效
    /// </summary>
    /// <param name="leaderId"></param>
    void refreshTeamLeader(int leaderId)
    {
        // With no team at all, the leader marker is cleared on the models and both halo widgets
        // are hidden.
        List<int> teamID = HeroWrapper.GetHeroTeamID();
        if (teamID == null)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
            return;
        }
        // A positive id shows the leader marker, sets the halo label to the name of the hero's
        // LeaderAura skill and sets its icon, then stores the id as the team leader. So calling
        // this method also changes the stored leader.
        if (leaderId > 0)
        {
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(teamID), leaderId);
            _refreshTeamLeader(leaderId);
            m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
            m_HaloLbl.gameObject.SetActive(true);
            NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
            m_HaloIcon.SetActive(true);
            HeroWrapper.SetTeamLeaderID(leaderId);
        }
        else
        {
            // A leader id of 0 or less only updates the models and hides the halo; the stored
            // leader id is left as it was.
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(teamID), leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新战力
    /// </summary>
    void refreshFightPower()
    {
        SetFightPower(HeroWrapper.GetTeamCombatPower(false), false);
    }
    #endregion SetData

    #region Operate

    /// <summary>
    /// 上阵防守队阵容
    /// </summary>
    /// <param name="index"></param>
    void putModel(int index)
    {
        // The list is edited in place at the final assignment and then written back with
        // SetPlayerDataTeamByID.
        List<int> teamList = HeroWrapper.GetHeroTeamID();
        // 移动之前的英雄ID
        int oldID = teamList[index];
        // 不能同类英雄上阵
        for (int i = 0; i < teamList.Count; i++)
        {
            // The target slot is skipped, so a hero may replace another with the same LookID in
            // that slot. Example: if slot 2 holds a hero with LookID 7 and the chosen hero also
            // has LookID 7, placing into slot 4 is refused with a hint, while placing into slot 2
            // is allowed.
            if (i == index)
            {
                continue;
            }
            if (GameData.FindCharacterInfo(teamList[i]).LookID == GameData.FindCharacterInfo(m_CurHeroId).LookID)
            {
                UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GameData.GetLocalText("UI_Formation_Hero", "CannotBeOnBattle"));
                return;
            }
        }
        // Read before HeroOffFormation runs, because removing the current leader makes
        // HeroOffFormation pick another leader.
        bool wasLeader = oldID == HeroWrapper.GetTeamLeaderID();
        // The slot's current hero is taken off first. If HeroOffFormation refuses, for example for
        // the hero at GetHeroByIndex(1), nothing is placed.
        if ((oldID > 0 && !HeroOffFormation(oldID)))
        {
            return;
        }

        // When the combo skill system is open, a hero whose first badge entry is 0 or less
        // triggers a hint naming the hero. This is only a warning; placement continues.
        if(GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false) == true)
        {
            NTM_Hero hero = HeroWrapper.GetHeroByID(m_CurHeroId);
            tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_CurHeroId);
            if(hero != null && hero.Badge != null && hero.Badge[0][0] <= 0)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), info.Name));
            }
        }

        teamList[index] = m_CurHeroId;
        // 设置玩家panel伙伴头像变暗
        if (m_HeroPanel != null)
        {
            m_HeroPanel.SetHeroOnOrOff(m_CurHeroId, true);
        }
        // 如果可编辑模型为队长并且新上阵的英雄编号不为空则刷新队长选中状态
        if (wasLeader || HeroWrapper.GetTeamLeaderID() == 0)
        {
            refreshTeamLeader(m_CurHeroId);
        }
        HeroWrapper.SetPlayerDataTeamByID(teamList);
        if (m_HeroPanel != null)
        {
            m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
        }
        if(m_SkipComboSkillPanel != null)
        {
            m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID(), s_IsfromHerolist);
        }
        // Passing the new hero's id loads a model only for that hero; the others keep their
        // existing models.
        setHeroListAndLeader(m_CurHeroId);
        refreshFightPower();
        // The "jiahao" child is the slot's plus marker; it is hidden once the slot is occupied and
        // shown again by HeroOffFormation.
        m_TouchObj[index].transform.Find("jiahao").gameObject.SetActive(false);
        if (m_SkipComboSkillPanel != null)
        {
            m_SkipComboSkillPanel.InitData(ModelType.BigModel, teamList, s_IsfromHerolist);
        }
    }

    /// <summary>
    /// 设置界面的深度
    /// </summary>
    public void SetScrollViewDepth()
    {
        // Depths are set in this order: hero panel and its scroll view, combo skill panel and its
        // scroll view, m_Tex's parent, then this screen.
        if (m_HeroPanel != null)
        {
            UIManager.SetDepth(m_HeroPanel.gameObject);
            m_HeroPanel.SetScrollViewDepth();
        }

        if (m_SkipComboSkillPanel != null)
        {
            UIManager.SetDepth(m_SkipComboSkillPanel.gameObject);
            UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        }

        UIManager.SetDepth(m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(gameObject);
    }

    /// <summary>
    /// 上阵按钮点击
    /// 如果点击之前在点击换队长
    /// 如果点击之前在进行上下阵
    /// </summary>
    /// <param name="heroId">英雄编号</param>
    public override void PutHeroOnBattle(int heroId)
    {
        // A pending leader change is cancelled first by toggling leader mode through
        // ClickOnLeadButton.
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        // A second click while a slot is being chosen only cancels that mode and its finger hint;
        // no hero is placed.
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
            return;
        }
        m_CurHeroId = heroId;
        List<int> teamList = HeroWrapper.GetHeroTeamID();
        // With no team, six empty slots are assumed so the search below always has indices 0 to 5.
        // This local list is stored, because putModel reads the team again.
        if (teamList == null || teamList.Count == 0)
        {
            teamList = new List<int>();
            teamList.Add(0);
            teamList.Add(0);
            teamList.Add(0);
            teamList.Add(0);
            teamList.Add(0);
            teamList.Add(0);
            HeroWrapper.SetPlayerDataTeamByID(teamList);
        }
        // A hero with Class below 2 takes the first empty slot counting up from 0; any other takes
        // the first empty slot counting down from 5. Example: team [11,0,0,0,0,0] puts such a hero
        // at index 1, and a back-row hero at index 5.
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_CurHeroId);
        // 如果是前排英雄找前排空余位
        if (heroInfo.Class < 2)
        {
            for (int i = 0; i < 6; i++)
            {
                // 如果找到空余位则赋值英雄编号否则为替换第一个后排英雄
                if (teamList[i] <= 0)
                {
                    putModel(i);
                    return;
                }
            }
        }
        // 如果是后排英雄找后排空余位
        else
        {
            for (int i = 5; i > -1; i--)
            {
                // 如果找到空余位则赋值英雄编号否则为替换第一个后排英雄
                if (teamList[i] <= 0)
                {
                    putModel(i);
                    return;
                }
            }
        }
        // Reached only when all six slots are occupied; the finger hint is shown, and objClick
        // places the hero into the tapped slot through putModel while m_IsSetOnBattle is true.
        showFingerOnBattle(heroId);
    }

    /// <summary>
    /// 点击队长按钮 切换队长
    /// </summary>
    /// <param name="index">序号</param>
    protected override void ChangeTeamLeader(int index)
    {
        GameObject thisObj = this.gameObject;
        // index is 1-based, as taken from the slot object's name. Empty slots and heroes whose
        // Identity is 9 are ignored.
        if (m_HeroIDList[index - 1].id == 0 || HeroWrapper.FindHeroInfo(m_HeroIDList[index - 1].id).Identity == 9)
        {
            return;
        }
        // The leader is stored first, so the list and leader id read back below already reflect
        // it.
        HeroWrapper.SetTeamLeaderID(HeroWrapper.GetHeroTeamID()[index - 1]);
        // 队长必须刷新
        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
        m_LeaderId = HeroWrapper.GetTeamLeaderID();
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
        m_HaloLbl.gameObject.SetActive(true);
        m_HaloIcon.gameObject.SetActive(true);
        _refreshTeamLeader(m_LeaderId);
        m_HaloLbl.text = SkillWrapper.FindSkillInfo(GameData.FindCharacterInfo(m_LeaderId).LeaderAura).Name;
        NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(m_LeaderId).LeaderAura);
        // Outside slot-choosing mode, leader mode is toggled off after one change; while a slot is
        // being chosen it is left as is.
        if (!m_IsSetOnBattle)
        {
            ClickOnLeadButton();
        }
    }

    /// <summary>
    /// 对象点击
    /// </summary>
    /// <param name="obj">点击对象</param>
    protected override void objClick(GameObject obj)
    {
        // 如果是对队长点击则进行队长切换
        if (m_IsSetTeamLeader)
        {
            // Slot objects are named "1" to "6", so the parsed name is the 1-based slot number
            // that ChangeTeamLeader expects.
            ChangeTeamLeader(int.Parse(obj.name));
        }
        // 如果是上下
        else if (m_IsSetOnBattle)
        {
            // The name is converted to the 0-based index putModel uses, and the finger hint is
            // removed after the placement attempt.
            putModel(int.Parse(obj.name) - 1);
            OffFinger();
            #region 新手引导
            int index = int.Parse(obj.name) - 1;
            List<int> teamList = HeroWrapper.GetHeroTeamID();
            List<int> defTeam = new List<int>();
            switch (UI_RobGoldFormation.s_FormationType)
            {
                case FormationType.RobAtt:
                    defTeam = PlayerData.RobGoldAttackTeam;
                    break;
                case FormationType.RobDef:
                    // The defence entry is read only when s_State is a valid index. For example,
                    // s_State 2 needs at least 3 entries; otherwise defTeam stays empty.
                    if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    {
                        defTeam = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                    }
                    break;
                case FormationType.ArenaAttack:
                    defTeam = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.HeroFormation:
                    defTeam = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.ArenaDef:
                    defTeam = PlayerData.ArenaDefTeam;
                    break;
                case FormationType.WorldBoss:
                    defTeam = PlayerData.WorldBossTeam;
                    break;
                default:
                    break;
            }

            string teamOldname = null;
            if (teamOldname != null)
                UIManager.GetCoroutineHost().StartCoroutine(ShowTip(teamOldname));
            #endregion
        }
        // 如果是点击查看伙伴信息
        else
        {
            #region 新手引导
            int i = int.Parse(obj.name) - 1;

            List<int> teamList = HeroWrapper.GetHeroTeamID();
            NTM_LineUp heroLineupInfo = HeroWrapper.GetHeroLineupInfo(teamList[i], isSimulateAtt: false);
            GameObject heroObj = m_TouchObj[int.Parse(obj.name) - 1];
            Vector3 screenPos = UICommon.GetScreenPos(heroObj.transform.position, isChangeRate: true);
            PicTipsBgType bgType;
            // The tip background depends on the slot: indices 2 and 5 use the top-left variant,
            // all others the bottom-left one.
            if (i == 2 || i == 5)
            {
                bgType = PicTipsBgType.VerticalTopLeft;
            }
            else
            {
                bgType = PicTipsBgType.VerticalBottomLeft;
            }
            // Tapping an empty slot shows no tip.
            if (teamList[i] <= 0)
            {
                return;
            }
            // Lineup info is built for every slot, empty ones included, and leaderIndex records
            // the slot holding the leader, or -1 if no slot does.
            List<NTM_LineUp> heros = new List<NTM_LineUp>();
            int leaderIndex = -1;
            for (int j = 0; j < teamList.Count; j++)
            {
                heros.Add(HeroWrapper.GetHeroLineupInfo(teamList[j], false));
                if (teamList[j] == HeroWrapper.GetTeamLeaderID()) { leaderIndex = j; }
            }
            UI_PicTips.SetFormationHero(heros, i, leaderIndex, bgType, screenPos,
                PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
            ShowHeroTeamHalo1(teamList[i], teamList);
            #endregion
        }
    }

    /// <summary>
    /// 显示新手引导阵型
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    private IEnumerator ShowTip(string Name)
    {
        // The hint appears half a second after the coroutine starts, as the localized "Active"
        // text followed by the given name.
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null , GameData.GetLocalText("UI_Relationship", "Active") + Name);
    }

    /// <summary>
    /// 将英雄下阵
    /// </summary>
    /// <param name="id">英雄编号</param>
    /// <returns></returns>
    public override bool HeroOffFormation(int id)
    {
        // Both edit modes are cancelled before removal. Unlike PutHeroOnBattle, a cancelled slot
        // choice does not stop the removal.
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
        }
        List<int> _oldTeamIDList = HeroWrapper.GetHeroTeamID();
        if (_oldTeamIDList == null)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
            return false;
        }
        // The hero returned by GetHeroByIndex(1) can never be removed; the attempt shows a hint
        // and returns false.
        if (HeroWrapper.GetHeroByIndex(1).id == id)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips2"));
            return false;
        }
        // Only the first slot holding id is cleared, and the method returns right after handling
        // it.
        for (int i = 0; i < _oldTeamIDList.Count; i++)
        {
            if (_oldTeamIDList[i] == id)
            {
                _oldTeamIDList[i] = 0;
                // When the leader is removed, the first remaining hero in slot order becomes
                // leader through refreshTeamLeader, which also stores it. Example: team
                // [5,0,8,3,0,0] with leader 5 becomes [0,0,8,3,0,0] with leader 8. With no hero
                // left, the halo is only hidden.
                if (id == HeroWrapper.GetTeamLeaderID())
                {
                    bool result = false;
                    for (int j = 0; j < _oldTeamIDList.Count; j++)
                    {
                        if (_oldTeamIDList[j] > 0)
                        {
                            refreshTeamLeader(_oldTeamIDList[j]);
                            result = true;
                            break;
                        }
                    }
                    if (!result)
                    {
                        refreshTeamLeader(0);
                    }
                }
                m_FormationCtrl.DeleteModel(i + 1);
                // 玩家界面恢复伙伴颜色
                if (m_HeroPanel != null)
                {
                    m_HeroPanel.SetHeroOnOrOff(id, false);
                }
                // 重置队长
                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_oldTeamIDList), HeroWrapper.GetTeamLeaderID());
                HeroWrapper.SetPlayerDataTeamByID(_oldTeamIDList);
                if (m_HeroPanel != null)
                {
                    m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
                }
                if (m_SkipComboSkillPanel != null)
                {
                    m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID(), s_IsfromHerolist);
                }
                refreshFightPower();
                // Passing 0 loads no new model; this call only removes models from empty slots and
                // re-reads the team and leader.
                setHeroListAndLeader(0);
                // The freed slot shows its plus marker again with a blink effect.
                m_TouchObj[i].transform.Find("jiahao").gameObject.SetActive(true);
                NGuiHelper.XingxingBlink(m_TouchObj[i].transform.Find("jiahao").gameObject);
                if (m_SkipComboSkillPanel != null)
                {
                    m_SkipComboSkillPanel.InitData(ModelType.BigModel, _oldTeamIDList, s_IsfromHerolist);
                }
                return true;
            }
        }
        // Reached when id is not in the team; the same hint as for a missing team is shown.
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
        return false;
    }

    private void createPanel(Action callback = null)
    {
        // The hero picker is reparented under this screen, its "fang" part is hidden until
        // openHeroPanel slides it in, and it is bound to the current team before its data is
        // loaded.
        m_HeroPanel = UIManager.GetHeroFormation();
        m_HeroPanel.transform.parent = this.transform;
        m_HeroPanel.gameObject.SetActive(true);
        m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        m_HeroPanel.transform.Find("fanhui").gameObject.SetActive(true);
        m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
        m_HeroPanel.InitHeroData(true);
        UIManager.CreateUIBg(-1, m_HeroPanel.gameObject, 1);
        UIManager.GrayShadeBg(-1, m_HeroPanel.gameObject, 0.7f);

        // The combo skill panel is created hidden with the current team; OpenComboSkillPanel shows
        // it.
        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
        m_SkipComboSkillPanel.transform.parent = this.transform;
        m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID(), s_IsfromHerolist);
        m_SkipComboSkillPanel.gameObject.SetActive(false);

        // The callback runs only after both panels exist; ShowFormation calls this method without
        // one.
        if (callback != null)
        {
            callback();
        }      
    }
    #endregion Operate

    //请求到服务器
    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        // In this case and when m_IsPlayerInfo is set, nothing is sent and the callback is never
        // invoked.
        if(SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }

        if(m_IsPlayerInfo)
        {
            return;
        }

        bool flag = false;

        List<int> _team = HeroWrapper.GetHeroTeamID();

        // Slots are compared over the snapshot's length. Example: snapshot [3,5,0,0,0,0] and
        // current [5,3,0,0,0,0] differ at slot 0, so the full lineup is sent.
        for(int p = 0; p < m_OldDefTeam.Count; p++)
        {
            if ((p >= m_OldDefTeam.Count) || (_team[p] != m_OldDefTeam[p]))
            {
                flag = true;
                break;
            }
        }

        if(!flag)
        {
            // With the same team, only a leader change needs a request. It identifies the leader
            // by the hero's index, not its id.
            if(HeroWrapper.GetTeamLeaderID() != m_OldDefTeamLeader)
            {
                HttpCmd cmd = HttpCmd.CmdSetTeamLead(HeroWrapper.GetHeroByID(HeroWrapper.GetTeamLeaderID()).index);
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (_ret, _strJson) =>
                {
                    if (_ret == HttpResult.Success)
                    {
                        PELVATIA_Common data = GameJson.ToObject<PELVATIA_Common>(_strJson);
                        // On success the town's team members are rebuilt and the leader snapshot
                        // is updated before the callback. On any failure the callback is not
                        // invoked.
                        if (data.rt == (int)HttpResult.Success)
                        {
                            Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), 1);
                            m_OldDefTeamLeader = HeroWrapper.GetTeamLeaderID();
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    }
                }, 0, 6f, true));
            }
            else
            {
                // With nothing changed, no request is made and the callback runs at once.
                if (callback != null)
                {
                    callback();
                }
            }

            return;
        }
        else
        {
            #region func

            GameObject thisObj = this.gameObject;

            // Six entries, each 0 for an empty slot or the hero's index for an occupied one.
            // Example: team [12,0,0,0,0,0], where hero 12 has index 4, sends [4,0,0,0,0,0].
            int[] iFormation = new int[6];

            List<int> teamList=HeroWrapper.GetHeroTeamID();

            // 将防守阵容赋值
            for (int i = 0; i < 6 && i < teamList.Count; i++)
            {
                if (teamList[i] > 0)
                {
                    iFormation[i] = HeroWrapper.GetHeroByID(teamList[i]).index;
                }
            }

            HttpCmd cmd = HttpCmd.CmdHeroOnBattle(iFormation, HeroWrapper.GetHeroByID(HeroWrapper.GetTeamLeaderID()).index);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("BattleOn: " + strJson);
                if (ret == HttpResult.Success)
                {
                    NTM_HeroOnBattle data = GameJson.ToObject<NTM_HeroOnBattle>(strJson);
                    if (data.rt == (int)HttpResult.Success)
                    {
                        // The snapshot is refreshed only after the server accepts, so a failed
                        // upload is detected again on the next call.
                        m_OldDefTeam.Clear();
                        m_OldDefTeam.AddRange(teamList);
                        m_OldDefTeamLeader = HeroWrapper.GetTeamLeaderID();
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        // On a rejected upload the error is logged and a hint is shown; the
                        // snapshot is kept and the callback is not invoked.
                        Debug.Log(data.err);
                        UI_Tips.MessageHint(thisObj, GameData.GetLocalText("UI_Formation_ArenaDef", "RefreshLineup"));
                    }
                }
            }, 0, 6.0f, true));

            #endregion
        }
    }

    public void ShowFormation(Action callback)
    {
        m_FormatPanel.SetActive(true);
        // The panels are created here, so this must run before anything that opens them.
        createPanel();
        m_HeroPanel.gameObject.SetActive(true);
        // Both panels and all their children are moved to layer 10.
        UICommon.SetLayerWithChild(m_HeroPanel.gameObject, 10);
        UICommon.SetLayerWithChild(m_SkipComboSkillPanel.gameObject, 10);
        
        if (callback != null)
        {
            callback();
        }
    }

    public void SetFormation( Formation_HeroList_OpenType OpenType = Formation_HeroList_OpenType.HeroList)
    {
        m_OpenType = OpenType;
        // Shows the button panel but hides the pet button, the second background of each button
        // and their left arrows. The combo skill button is moved to the "zhuijiji_pos" anchor.
        transform.Find("anniu").gameObject.SetActive(true);
        m_PetButton.SetActive(false);
        m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject.SetActive(false);
        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);

        m_ComboSkillButton.transform.position = transform.Find("zhuijiji_pos").position;     
        m_ComboSkillButton.transform.Find("zj_bg2").gameObject.SetActive(false);
        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);


        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
        m_LeaderId = HeroWrapper.GetTeamLeaderID();
        m_Close.gameObject.SetActive(false);
        m_FormatPanel.SetActive(true);
        m_FormatPanel.transform.localPosition = new Vector3(-340, -34, 0);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);

        // Awake hid "icon_wo", so its power label and picture would stay invisible; moving them up
        // under "zhengxiing" keeps them shown.
        transform.Find("zhengxiing/icon_wo/power_tag_lbl").parent = transform.Find("zhengxiing");
        transform.Find("zhengxiing/icon_wo/power_pic").parent = transform.Find("zhengxiing");
        refreshFightPower();

        m_PlayerInfoType = UI_PlayerInfo.PlayerInfoType.HeroList;

        // Only these two open types open a panel; any other value leaves both panels closed.
        if (OpenType == Formation_HeroList_OpenType.HeroList)
        {
            openHeroPanel();
        }
        else if (OpenType == Formation_HeroList_OpenType.ComboSkillSet)
        {
            OpenComboSkillPanel();
        }
    }

    void Update()
    {
        touchCloseTips();
    }

    new void OnDestroy()
    {
        // The base cleanup runs first; then both panels created in createPanel are destroyed.
        base.OnDestroy();

        if (m_HeroPanel != null)
        {
            Destroy(m_HeroPanel.gameObject);
        }
        if (m_SkipComboSkillPanel != null)
        {
            Destroy(m_SkipComboSkillPanel.gameObject);
        }

        // Assets are released using the same list GetResName builds, so that list must match what
        // this screen loads.
        UIManager.RemoveDict<UI_Formation_HeroList>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// 打开选择伙伴界面 同时关闭其他界面
    /// </summary>
    void openHeroPanel()
    {
        // "fang" is placed at x -17 and shown, then after 0.1 seconds it slides to x 170. Only the
        // final callback clears m_BtnLock, so clicks stay blocked until the slide ends.
        iAction.AddAction(m_HeroPanel.gameObject, new ActionSequence(
            new ActionCallback(() =>
            {
                m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17, -32, 0);
                m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
            }),
            new ActionInterval(0.1f),
            new ActionCallback(() =>
            {
                iAction.AddAction(m_HeroPanel.transform.Find("fang").gameObject, new ActionSequence(
                    new ActionMoveTo(0.1f, new Vector3(170, -32, 0)),
                    new ActionCallback(() =>
                    {
                        m_BtnLock = false;
                    })));
            })));
        // If the combo skill panel is showing, it is hidden and its arrows flipped, since the two
        // panels replace each other.
        if (m_SkipComboSkillPanel != null && m_SkipComboSkillPanel.gameObject.activeInHierarchy)
        {
            m_SkipComboSkillPanel.gameObject.SetActive(false);
            m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
            m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
        }
        else
        {
            // Otherwise every child of UI_BattleChooseLv3 except "grayObj" slides 751 units right
            // to make room, and "UI3D" is made active.
            Transform parent = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
            if (parent != null)
            {
                for (int j = 0; j < parent.GetChildCount(); j++)
                {
                    if (parent.GetChild(j).name != "grayObj")
                        iAction.AddAction(parent.GetChild(j).gameObject, new ActionMoveBy(0.2f, new Vector3(751, 0, 0)));
                    if (parent.GetChild(j).name == "UI3D")
                    {
                        parent.GetChild(j).gameObject.SetActive(true);
                    }
                }
            }
        }
        m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(false);
        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(true);
        moveBtnBattleChoose(true);
    }

    void Start()
    {
        base.Start();

        for (int i = 0; i < 6; i++)
        {
            // Each slot's plus marker opens the hero panel; BtnClick recognises these markers by
            // their name "jiahao".
            UIEventListener.Get(m_TouchObj[i].transform.Find("jiahao").gameObject).onClick = BtnClick;
        }
    }

    protected void BtnClick(GameObject obj)
    {
        // Clicks are ignored while a slide animation holds the lock.
        if (m_BtnLock)
        {
            return;
        }
        else if (obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject) || obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject)
            || obj.name == "jiahao")
        {
            if (m_HeroPanel == null)
            {
                return;
            }
            // When CheckOpenOrClose returns true, the hero panel is opened with the lock set.
            // Otherwise it is closed, the arrows are flipped back, the buttons are moved back and
            // the edit state is reset.
            if (m_HeroPanel.CheckOpenOrClose())
            {
                m_BtnLock = true;
                openHeroPanel();
            }
            else
            {
                m_HeroPanel.ClickOpenAndClose(null);
                m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
                m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
                moveBtnBattleChoose(false);
                ResetState();
            }
        }
        else if(obj.Equals(m_ComboSkillButton.transform.Find("zj_bg").gameObject) || obj.Equals(m_ComboSkillButton.transform.Find("zj_bg2").gameObject))
        {
            if(m_SkipComboSkillPanel == null)
            {
                return;
            }
            // Closing the combo panel hides it and slides the UI_BattleChooseLv3 children 751
            // units back left. "info" is then moved to x -170, and its final callback clears the
            // lock.
            if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                m_SkipComboSkillPanel.gameObject.SetActive(false);
                m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
                m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
                moveBtnBattleChoose(false);
                Transform parent = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                if (parent != null)
                {
                    for (int j = 0; j < parent.GetChildCount(); j++)
                    {
                        if (parent.GetChild(j).name != "grayObj")
                            iAction.AddAction(parent.GetChild(j).gameObject, new ActionMoveBy(0.2f, new Vector3(-751, 0, 0)));
                        if (parent.GetChild(j).name == "UI3D")
                        {
                            parent.GetChild(j).gameObject.SetActive(true);
                        }
                    }
                }
                iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(new ActionInterval(0.01f),new ActionMoveTo(0.1f, new Vector3(-170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)), new ActionCallback(() => 
                    {
                        m_BtnLock = false;
                    })));
            }
            else
            {
                OpenComboSkillPanel();
            }
        }
    }

    void OpenComboSkillPanel()
    {
        // If the hero panel is open, its "fang" part is hidden and reset to x -17 so the combo
        // panel replaces it. Otherwise the UI_BattleChooseLv3 children slide right and "UI3D" is
        // hidden.
        if (!m_HeroPanel.CheckOpenOrClose())
        {
            m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
            m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17, -32, 0);
            m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
            m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
        }
        else
        {
            Transform parent = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
            if (parent != null)
            {
                for (int j = 0; j < parent.GetChildCount(); j++)
                {
                    if (parent.GetChild(j).name != "grayObj")
                        iAction.AddAction(parent.GetChild(j).gameObject, new ActionMoveBy(0.2f, new Vector3(751, 0, 0)));
                    if (parent.GetChild(j).name == "UI3D")
                    {
                        parent.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
        }
        m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(false);
        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(true);
        moveBtnBattleChoose(true);
        // "info" starts at x -170 and slides to x 170; the lock is set first and cleared by the
        // final callback.
        m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
        m_SkipComboSkillPanel.gameObject.SetActive(true);
        m_BtnLock = true;
        iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(new ActionInterval(0.01f), new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)), new ActionCallback(() =>
        {
            m_BtnLock = false;
        })));
    }

    public override void ExchangeHero(int index1, int index2)
    {
        // Indices are 1-based slot numbers. The two entries of the list from GetHeroTeam are
        // swapped in place, and the leader, stored by id, does not change.
        List<int> temp = HeroWrapper.GetHeroTeam();
        int id = temp[index1 - 1];
        temp[index1 - 1] = temp[index2 - 1];
        temp[index2 - 1] = id;

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
        m_LeaderId = HeroWrapper.GetTeamLeaderID();
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);

        // Each swapped slot's plus marker follows its new content. Example: [4,0,...] with
        // ExchangeHero(1, 2) becomes [0,4,...], so slot 1 shows a blinking marker and slot 2 hides
        // its marker.
        if(temp[index1 - 1] > 0)
        {
            m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(false);
        }
        else
        {
            m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(true);
            NGuiHelper.XingxingBlink(m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject);
        }
        if (temp[index2 - 1] > 0)
        {
            m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(false);
        }
        else
        {
            m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(true);
            NGuiHelper.XingxingBlink(m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject);
        }
    }
}
