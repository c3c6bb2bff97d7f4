/*
 * Edits the player's arena defence lineup: a six-slot list of hero ids in PlayerData.ArenaDefTeam
 * plus a leader hero id in PlayerData.ArenaDefTeamLeader. Both are changed in place as heroes are
 * placed, removed, swapped or made leader. Awake snapshots both values, and SendCmdHeroOnBattle
 * later compares the live data against that snapshot to send a full lineup request, a leader-only
 * request or nothing, refreshing the snapshot only on success. Slot edits go through putModel and
 * HeroOffFormation, which update the 3D models, the leader halo, fight power and the side panels,
 * while BtnClick toggles the hero-list and combo-skill panels with slide animations guarded by
 * m_BtnLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena-defence variant of the hero formation screen; slot numbers passed in from the UI and the
/// formation controller are 1-based, while indices into PlayerData.ArenaDefTeam are 0-based.
/// </summary>
public class UI_Formation_ArenaDef : UI_Formation_Hero
{
    /// <summary>
    /// Leader id as last known to the server; set in Awake and after a successful request, and
    /// compared with PlayerData.ArenaDefTeamLeader to detect an unsaved leader change.
    /// </summary>
    private int m_OldDefTeamLeader;
    private int OldPower;
    /// <summary>
    /// Copy of the team as last known to the server, compared slot by slot in SendCmdHeroOnBattle.
    /// </summary>
    private List<int> m_OldDefTeam = new List<int>();

    /// <summary>
    /// Combines this screen's asset names with those of the formation screens and the combo-skill
    /// panel it reuses; OnDestroy releases exactly this list.
    /// </summary>
    public static List<string> GetResName()
    {
        var resNameList = UI_Formation.GetResName();
        resNameList.AddRange(UI_RobGoldFormation.GetResName());
        resNameList.AddRange(UI_SkipComboSkill.GetResName());
        return resNameList;
    }

    void Awake()
    {
        base.Awake();
        // The formation type is static and shared with the other formation screens; objClick
        // switches on it, so it must be set here before any slot is tapped.
        UI_RobGoldFormation.s_FormationType = FormationType.ArenaDef;

        transform.Find("zhengxiing").gameObject.SetActive(true);

        transform.Find("anniu").gameObject.SetActive(false);

        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);

        m_Close = transform.Find("zhengxiing/guanbi").gameObject;

        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);

        m_PetButton = transform.Find("anniu/chongwu").gameObject;

        m_PowerLbl = transform.Find("zhengxiing/icon_wo/power_tag_lbl").gameObject;

        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject).onClick = BtnClick;

        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg2").gameObject).onClick = BtnClick;

        m_Close.SetActive(false);

        // AddRange copies the current ids into this screen's own list, so later in-place edits to
        // PlayerData.ArenaDefTeam do not change the snapshot.
        m_OldDefTeam.AddRange(PlayerData.ArenaDefTeam);
        m_OldDefTeamLeader = PlayerData.ArenaDefTeamLeader;

        UICommon.SetGameObjToCurtain(gameObject);
    }

    /// <summary>
    /// Rebuilds m_HeroIDList and the leader from PlayerData, then syncs the six model slots. Only
    /// the slot holding putId gets a new model loaded; other filled slots keep their model, and
    /// empty slots have theirs deleted. With the default putId of 0 no model is loaded, because
    /// only ids above 0 are treated as filled.
    /// </summary>
    private void setHeroListAndLeader(int putId = 0)
    {
        if (m_HeroIDList != null)
            m_HeroIDList.Clear();
        m_LeaderId = -1;
        if (PlayerData.ArenaDefTeam != null)
        {
            m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.ArenaDefTeam);//布阵的英雄ID          
        }
        m_LeaderId = PlayerData.ArenaDefTeamLeader;
        if (m_FormationCtrl != null)
        {
            // A leader id of 0 or below hides the halo through refreshTeamLeader before the slots
            // are walked.
            if (m_LeaderId <= 0)
            {
                refreshTeamLeader(m_LeaderId);
            }
            for (int i = 0; i < 6; i++)
            {
                if (m_HeroIDList != null && m_HeroIDList.Count > i && (m_HeroIDList[i].id > 0))
                {
                    LoadAssetBundle_Callback<int> loadlinesback = null;
                    // Runs after a model finishes loading; the index it receives is used to look
                    // up the hero, and if that hero is the leader the leader marker and halo are
                    // refreshed now that the model exists.
                    loadlinesback = (int index) =>
                    {
                        if (m_LeaderId == m_HeroIDList[index].id)//队长
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    };
                    if (m_HeroIDList[i].id == putId)
                    {
                        m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, loadlinesback);
                    }
                    // Filled slots become draggable, which ExchangeHero relies on for swapping.
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    // Formation controller slots are 1-based, so slot i maps to model i + 1.
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
        UIManager.GetArenaMain().SetDefTeam();
    }

    /// <summary>
    /// Moves the leader marker to leaderId and updates the halo label and icon from the leader's
    /// aura skill. PlayerData.ArenaDefTeamLeader is written only when leaderId is above 0; with 0
    /// the halo is hidden and the stored leader is left as it was.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
    {
        List<int> ids = PlayerData.ArenaDefTeam;
        if (ids == null)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
            return;
        }
        if (leaderId > 0)
        {
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(ids), leaderId);
            _refreshTeamLeader(leaderId);//刷新TeamLeader的等级星级显示
            m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
            m_HaloLbl.gameObject.SetActive(true);
            NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
            m_HaloIcon.SetActive(true);
            PlayerData.ArenaDefTeamLeader = leaderId;

        }
        else
        {
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(ids), leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
        }
    }

    private void refreshFightPower()
    {
        // Fight power counts the defence team together with the pet lineup.
        SetFightPower(HeroWrapper.GetCombatPowerByTeamIDs(PlayerData.ArenaDefTeam, PlayerData.PetLineup), false);
    }

    /// <summary>
    /// Puts m_CurHeroId into slot index (0-based), so callers must set m_CurHeroId first. wasLeader
    /// is read before HeroOffFormation runs, because removing the leader makes HeroOffFormation
    /// choose a new one. Example: team [5,0,0,0,0,0], leader 5, placing hero 8 in slot 0: 5 is
    /// removed, no hero is left so the stored leader stays 5, then wasLeader makes 8 the leader.
    /// </summary>
    private void putModel(int index)
    {
        List<int> dest = PlayerData.ArenaDefTeam;
        int orgId = dest[index];
        bool wasLeader = orgId == PlayerData.ArenaDefTeamLeader;
        if (orgId > 0)
        {
            // When the occupant cannot be removed (for example the hero HeroOffFormation refuses
            // to take off), the placement is abandoned and the slot keeps its hero.
            if (!HeroOffFormation(orgId))
                return;
        }

        if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false))
        {
            var hero = HeroWrapper.GetHeroByID(m_CurHeroId);
            var heroinfo = HeroWrapper.FindHeroInfo(m_CurHeroId);
            if (hero != null)
            {
                // A first badge entry of 0 or below makes the code show a hint; the hero is still
                // placed.
                if (hero.Badge != null && hero.Badge[0][0] <= 0)//这个英雄居然没有上阵连携技!!!
                {
                    UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), heroinfo.Name));
                }
            }
        }

        dest[index] = m_CurHeroId;
        if (m_HeroPanel != null)
        {
            m_HeroPanel.SetHeroOnOrOff(m_CurHeroId, true);
        }

        // The new hero becomes leader when it replaced the leader or when there is no leader yet
        // (0).
        if (wasLeader || PlayerData.ArenaDefTeamLeader == 0)
        {
            refreshTeamLeader(m_CurHeroId);
        }
        // Passing the new hero's id makes setHeroListAndLeader load a model only for this slot.
        setHeroListAndLeader(m_CurHeroId);
        refreshFightPower();
        if (m_SkipComboSkillPanel != null)
        {
            m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.ArenaDefTeam, false);
        }
    }
    /// <summary>
    /// Sets depth for the hero panel, its scroll view, the combo-skill panel and its scroll view,
    /// then m_Tex's parent, with this screen last.
    /// </summary>
    public void SetScrollViewDepth()
    {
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
    /// Handles a tap on a hero in the list. A second tap while one-click mode is active only
    /// cancels that mode and places nothing.
    /// </summary>
    public override void PutHeroOnBattle(int heroId)
    {
        //先检查当前队長手指的状态
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }

        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            //手指也关
            OffFinger();
        }
        else
        {
            m_CurHeroId = heroId;
            List<int> ids = PlayerData.ArenaDefTeam;
            // With no team yet, a six-zero list is used for the slot search. It is stored in
            // PlayerData, because putModel reads PlayerData.ArenaDefTeam.
            if (ids == null || ids.Count == 0)
            {
                ids = new List<int>();
                ids.Add(0);
                ids.Add(0);
                ids.Add(0);
                ids.Add(0);
                ids.Add(0);
                ids.Add(0);
                PlayerData.ArenaDefTeam = ids;
            }
            // Heroes with Class below 2 fill the first empty slot from the front, all others the
            // first empty slot from the back. Example: team [3,0,0,0,0,7] puts a class-1 hero in
            // slot 1 and a class-2 hero in slot 4.
            if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (ids[i] <= 0)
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
                    if (ids[i] <= 0)
                    {
                        putModel(i);
                        return;
                    }
                }
            }

            // All six slots are taken, so showFingerOnBattle is called; objClick's m_IsSetOnBattle
            // branch later puts m_CurHeroId into whichever slot is tapped, replacing its hero.
            showFingerOnBattle(heroId);
        }
    }

    /// <summary>
    /// index is the 1-based slot number from objClick; tapping an empty slot leaves the leader
    /// unchanged.
    /// </summary>
    protected override void ChangeTeamLeader(int index)
    {
        if (m_HeroIDList[index - 1].id == 0)
            return;

        PlayerData.ArenaDefTeamLeader = PlayerData.ArenaDefTeam[index - 1];

        // The leader is stored by hero id, so the hero list is rebuilt and handed to the formation
        // controller to move the leader marker.
        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.ArenaDefTeam);
        m_LeaderId = PlayerData.ArenaDefTeamLeader;
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);

        m_HaloLbl.gameObject.SetActive(true);
        m_HaloIcon.gameObject.SetActive(true);
        _refreshTeamLeader(m_LeaderId);
        m_HaloLbl.text = SkillWrapper.FindSkillInfo(GameData.FindCharacterInfo(m_LeaderId).LeaderAura).Name;
        NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(m_LeaderId).LeaderAura);

        //关闭队长手指
        if (!m_IsSetOnBattle)
        {
            ClickOnLeadButton();
        }

        UIManager.GetArenaMain().ResetTeamLeaderMod();
    }

    /// <summary>
    /// Slot objects are named with their 1-based slot number, which every branch parses from
    /// obj.name.
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        //队长状态下，服务器不验证是否属于自己，所以要特殊处理
        //这里的排序好的, 可以直接用
        if (m_IsSetTeamLeader)
        {
            ChangeTeamLeader(int.Parse(obj.name));
            return;
        }

        //类型以及id值一定程度上是一致的
        if (m_IsSetOnBattle)//一键上阵
        {
            // Replaces the tapped slot's hero with m_CurHeroId, using the same path as a normal
            // placement.
            putModel(int.Parse(obj.name) - 1);

            OffFinger();

            var heroIndex = int.Parse(obj.name) - 1;
            var FormationLine = PlayerData.ArenaDefTeam;
            var newFormationList = new List<int>();
            switch (UI_RobGoldFormation.s_FormationType)
            {
                case FormationType.RobAtt:
                    newFormationList = PlayerData.RobGoldAttackTeam;
                    break;
                case FormationType.RobDef:
                    if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    { newFormationList = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State]; }
                    break;
                case FormationType.ArenaAttack:
                    newFormationList = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.HeroFormation:
                    newFormationList = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.ArenaDef:
                    newFormationList = PlayerData.ArenaDefTeam;
                    break;
                case FormationType.WorldBoss:
                    newFormationList = PlayerData.WorldBossTeam;
                    break;
                default:
                    break;
            }

            string tipText = null;
            if (tipText != null) UIManager.GetCoroutineHost().StartCoroutine(ShowTip(tipText));
            return;
        }
        else//显示提示
        {

            var heroIndex = int.Parse(obj.name) - 1;
            var Formation = PlayerData.ArenaDefTeam;
            // Otherwise the tap shows an info popup for that slot's hero.
            var lineup = HeroWrapper.GetHeroLineupInfo(Formation[heroIndex], false);
            var obj1 = m_TouchObj[int.Parse(obj.name) - 1];

            var pos = UICommon.GetScreenPos(obj1.transform.position, true);
            var type = PicTipsBgType.VerticalBottomLeft;
            // Slots 2 and 5 (0-based) use a top-anchored popup background; all other slots use the
            // bottom-anchored one.
            if (heroIndex == 2 || heroIndex == 5)
            {
                type = PicTipsBgType.VerticalTopLeft;
            }

            // Empty slots show no popup.
            if (Formation[heroIndex] <= 0)
            {
                return;
            }
            var heroinfos = new List<NTM_LineUp>();
            var leaderheropos = -1;
            // Lineup info is collected for all slots so the popup can show the whole team;
            // leaderheropos stays -1 if no slot holds the stored leader.
            for (var i = 0; i < Formation.Count; i++)
            {
                heroinfos.Add(HeroWrapper.GetHeroLineupInfo(Formation[i], false));
                if (Formation[i] == PlayerData.ArenaDefTeamLeader)
                {
                    leaderheropos = i;
                }
            }
            UI_PicTips.SetFormationHero(heroinfos, heroIndex, leaderheropos, type, pos, PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());

            ShowHeroTeamHalo1(Formation[heroIndex], Formation);
        }

    }



    /// <summary>
    /// Started on UIManager's coroutine host; waits half a second and then shows the localized text
    /// followed by Name.
    /// </summary>
    IEnumerator ShowTip(string Name)
    {
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
    }
    /// <summary>
    /// 从阵型上移除id
    /// </summary>
    public override bool HeroOffFormation(int id)
    {
        // Leaves leader-picking mode and cancels one-click mode before removing, so no pending
        // mode acts on the changed team.
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }

        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
        }

        List<int> list = PlayerData.ArenaDefTeam;

        if (list == null)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
            return false;
        }
        // The hero returned by GetHeroByIndex(1) cannot be removed; the call returns false with a
        // hint, and putModel then abandons its placement.
        if (HeroWrapper.GetHeroByIndex(1).id == id)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips2"));
            return false;
        }
        // Only the first slot holding id is cleared.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == id)
            {
                list[i] = 0;
                if (id == PlayerData.ArenaDefTeamLeader)
                {
                    //队长下阵
                    bool set = false;
                    // A removed leader is replaced by the first remaining hero in slot order; with
                    // no hero left the halo is hidden and the stored leader id is not cleared.
                    for (int ii = 0; ii < list.Count; ii++)
                    {
                        if (list[ii] > 0)
                        {
                            refreshTeamLeader(list[ii]);
                            set = true;
                            break;
                        }
                    }
                    if (!set)
                        refreshTeamLeader(0);
                }
                m_FormationCtrl.DeleteModel(i + 1);
                if (m_HeroPanel != null)
                {
                    m_HeroPanel.SetHeroOnOrOff(id, false);
                }
                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(list), PlayerData.ArenaDefTeamLeader);
                refreshFightPower();
                // Called with no putId, so no model is loaded; the slot's model was already
                // deleted above.
                setHeroListAndLeader();
                if (m_SkipComboSkillPanel != null)
                {
                    m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.ArenaDefTeam, false);
                }
                return true;
            }
        }
        // id was not found in any slot.
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
        return false;
    }


    /// <summary>
    /// Binds the shared hero-list panel and the combo-skill panel from UIManager to this screen by
    /// reparenting them under it and passing them the defence team. The combo-skill panel starts
    /// hidden until its button opens it.
    /// </summary>
    private void createPanel(System.Action callback = null)
    {
        //初始化选择面板
        m_HeroPanel = UIManager.GetHeroFormation();
        m_HeroPanel.transform.parent = this.transform;
        m_HeroPanel.gameObject.SetActive(true);
        m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        m_HeroPanel.transform.Find("fanhui").gameObject.SetActive(true);
        m_HeroPanel.SetFormation(this, PlayerData.ArenaDefTeam);

        m_HeroPanel.InitHeroData(false);
        UIManager.CreateUIBg(-1, this.m_HeroPanel.gameObject, 0.001f);//只会掉一次
        UIManager.GrayShadeBg(-1, this.m_HeroPanel.gameObject, 0.7f);
        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();

        m_SkipComboSkillPanel.transform.parent = this.transform;
        m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.ArenaDefTeam, false);
        m_SkipComboSkillPanel.gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Saves the lineup only if it differs from the snapshot; no request is sent when the last
    /// scene name is empty or m_IsPlayerInfo is set. The callback runs only after success, or at
    /// once when nothing changed.
    /// </summary>
    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        if (SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }

        if (m_IsPlayerInfo)
        {
            return;
        }

        bool _isheroFormationChange = false;
        List<int> _llist = PlayerData.ArenaDefTeam;
        // Compares position by position over the snapshot's length; a slot past the end of the
        // current list also counts as a change. Example: snapshot [3,5,0,0,0,0] and current
        // [5,3,0,0,0,0] differ at slot 0.
        for (int i = 0; i < m_OldDefTeam.Count; i++)
        {
            if (i >= _llist.Count || _llist[i] != m_OldDefTeam[i])
            {
                _isheroFormationChange = true;
                break;
            }
        }

        //如果没有变化，直接退出
        if (!_isheroFormationChange)
        {
            if (PlayerData.ArenaDefTeamLeader != m_OldDefTeamLeader)//界面没保存!
            {
                // The server is sent the leader hero's index from HeroWrapper, not its id.
                HttpCmd _cmd = HttpCmd.CmdSetArenaTeamLead(HeroWrapper.GetHeroByID(PlayerData.ArenaDefTeamLeader).index);
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd, (_ret, _strJson) =>
                {

                    if (_ret == HttpResult.Success)
                    {
                        PELVATIA_Common _object = GameJson.ToObject<PELVATIA_Common>(_strJson);
                        if (_object.rt == (int)HttpResult.Success)
                        {
                            Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), 1);
                            // Only after the server accepts is the leader snapshot updated, so a
                            // failed request is sent again next time.
                            m_OldDefTeamLeader = PlayerData.ArenaDefTeamLeader;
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
                if (callback != null)
                {
                    callback();
                }
                return;
            }
        }
        else
        {
            var thisObj = gameObject;
            // The array always has six entries; empty slots stay 0 and filled slots hold the
            // hero's index.
            int[] cl = new int[6];
            for (int i = 0; i < 6 && i < PlayerData.ArenaDefTeam.Count; i++)
            {
                if (PlayerData.ArenaDefTeam[i] > 0)
                {
                    cl[i] = HeroWrapper.GetHeroByID(PlayerData.ArenaDefTeam[i]).index;
                }
            }
            HttpCmd _cmd = HttpCmd.CmdHeroOnArenaBattle(cl, HeroWrapper.GetHeroByID(PlayerData.ArenaDefTeamLeader).index);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd, (ret, strJson) =>
                {
                    Debug.Log("BattleOn: " + strJson);
                    if (ret == HttpResult.Success)
                    {
                        NTM_HeroOnBattle _object = GameJson.ToObject<NTM_HeroOnBattle>(strJson);
                        if (_object.rt == (int)HttpResult.Success)
                        {
                            //记得变化
                            m_OldDefTeam.Clear();
                            m_OldDefTeam.AddRange(PlayerData.ArenaDefTeam);
                            m_OldDefTeamLeader = PlayerData.ArenaDefTeamLeader;

                            if (callback != null)
                            {
                                callback.Invoke();
                            }
                        }
                        else
                        {
                            Debug.Log(_object.err);
                            UI_Tips.MessageHint(thisObj, GameData.GetLocalText("UI_Formation_ArenaDef", "RefreshLineup"));
                        }
                    }
                }, 0, 6f, true));
        }



    }

    /// <summary>
    /// Opens the formation panel, creates and binds both side panels, and moves them and all their
    /// children to layer 10 before the callback runs.
    /// </summary>
    public void ShowFormation(System.Action callback)
    {
        m_FormatPanel.SetActive(true);
        createPanel();
        m_HeroPanel.gameObject.SetActive(true);
        UICommon.SetLayerWithChild(m_HeroPanel.gameObject, 10);
        UICommon.SetLayerWithChild(m_SkipComboSkillPanel.gameObject, 10);
        if (callback != null)
        {
            callback();
        }
    }

    public void SetFormation()
    {//初始化布阵界面的大按钮
        transform.Find("anniu").gameObject.SetActive(true);
        ShowBtn(false);

        m_PetButton.SetActive(false);
        //形象
        m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject.SetActive(false);
        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);

        // The combo-skill button is first moved to the anchor's world position, then its local x
        // is forced to -330 while keeping the resulting local y.
        m_ComboSkillButton.transform.position = transform.Find("zhuijiji_pos").position;
        m_ComboSkillButton.transform.localPosition = new Vector3(-330, m_ComboSkillButton.transform.localPosition.y, 0);
        m_ComboSkillButton.transform.Find("zj_bg2").gameObject.SetActive(false);
        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.ArenaDefTeam);
        m_LeaderId = PlayerData.ArenaDefTeamLeader;

        m_Close.SetActive(false);
        m_FormatPanel.SetActive(true);
        m_FormatPanel.transform.localPosition = new Vector3(-340, -34, 0);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);

        // The label is configured while it can still be found under icon_wo; after the next line
        // reparents it, this path no longer resolves.
        transform.Find("zhengxiing/icon_wo/power_tag_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        // icon_wo is hidden in Awake, so the power label and picture are moved up to zhengxiing to
        // be shown while their old parent stays inactive.
        transform.Find("zhengxiing/icon_wo/power_tag_lbl").parent = transform.Find("zhengxiing");
        transform.Find("zhengxiing/icon_wo/power_pic").parent = transform.Find("zhengxiing");
        refreshFightPower();
        m_PlayerInfoType = UI_PlayerInfo.PlayerInfoType.ArenaDef;

    }

    void Update()
    {
        touchCloseTips();
    }

    void OnDestroy()
    {
        // The side panels are destroyed explicitly, this screen is removed from UIManager's
        // registry, and the assets named by GetResName are released.
        base.OnDestroy();
        if (m_HeroPanel != null)
        {
            Destroy(m_HeroPanel.gameObject);
        }
        if (m_SkipComboSkillPanel != null)
        {
            Destroy(m_SkipComboSkillPanel.gameObject);
        }
        UIManager.RemoveDict<UI_Formation_ArenaDef>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Handles both the formation button and the combo-skill button. m_BtnLock ignores clicks while
    /// a slide animation runs; each animation clears the lock in its final callback.
    /// </summary>
    protected void BtnClick(GameObject obj)
    {
        if (m_BtnLock)
        {
            return;
        }

        if (obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject) || obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject))
        {
            if (m_HeroPanel == null)
            {
                return;
            }

            // true means the hero panel is closed, as the next comment says, so this branch opens
            // it.
            if (m_HeroPanel.CheckOpenOrClose())
            {
                //现在是关闭状态
                m_BtnLock = true;
                m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                // The panel part is reset to x -17 and slides to x 170 over 0.1 s after a 0.01 s
                // delay.
                m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17f, -32f, 0f);
                iAction.AddAction(m_HeroPanel.transform.Find("fang").gameObject, new ActionSequence(new ActionBase[] 
                {
                    new ActionInterval(0.01f),
                    new ActionMoveTo(0.1f, new Vector3(170f, -32f, 0f)), 
                    new ActionCallback(delegate
                    {
                        m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                        m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                        m_BtnLock = false;
                    })
                }));


                // With the combo-skill panel open, the two panels switch: the combo panel is
                // closed and the battle-choose content, already shifted, stays where it is.
                if (m_SkipComboSkillPanel != null && m_SkipComboSkillPanel.gameObject.activeInHierarchy)
                {
                    m_SkipComboSkillPanel.gameObject.SetActive(false);
                    m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
                    m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
                }
                else
                {
                    //判断ui_battlechose是否存在
                    Transform uibattlechoose = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                    // With neither panel open, every child of the battle-choose screen except
                    // grayObj slides 751 units right over 0.2 s, making room for the panel.
                    if (uibattlechoose != null)
                    {
                        for (int i = 0; i < uibattlechoose.GetChildCount(); i++)
                        {
                            if (uibattlechoose.GetChild(i).name != "grayObj")
                            {
                                iAction.AddAction(uibattlechoose.GetChild(i).gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0, 0)));
                            }
                            if (uibattlechoose.GetChild(i).name == "UI3D")
                            {
                                uibattlechoose.GetChild(i).gameObject.SetActive(true);
                            }
                        }
                    }
                }
                m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(false);
                m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(true);

                moveBtnBattleChoose(true);
            }
            else
            {
                //打开着的，关闭它
                m_HeroPanel.ClickOpenAndClose(null, null);
                m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
                m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
                moveBtnBattleChoose(false);
                ResetState();
            }
        }

        if (obj.Equals(m_ComboSkillButton.transform.Find("zj_bg").gameObject) || obj.Equals(m_ComboSkillButton.transform.Find("zj_bg2").gameObject))
        {
            if (m_SkipComboSkillPanel == null)
            {
                return;
            }
            //判断是否关闭
            if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                //打开着的，关闭它
                m_SkipComboSkillPanel.gameObject.SetActive(false);
                m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
                m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
                moveBtnBattleChoose(false);
                Transform uibattlechoose = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                if (uibattlechoose != null)
                {
                    for (int i = 0; i < uibattlechoose.GetChildCount(); i++)
                    {
                        if (uibattlechoose.GetChild(i).name != "grayObj")
                        {
                            iAction.AddAction(uibattlechoose.GetChild(i).gameObject, new ActionMoveBy(0.2f, new Vector3(-751f, 0, 0)));
                        }
                        if (uibattlechoose.GetChild(i).name == "UI3D")
                        {
                            uibattlechoose.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                //现在是关闭状态
                if (!m_HeroPanel.CheckOpenOrClose())
                {
                    m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
                    m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17f, -32f, 0f);
                    m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
                    m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
                }
                else
                {
                    Transform uibattlechoose = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                    if (uibattlechoose != null)
                    {
                        for (int i = 0; i < uibattlechoose.GetChildCount(); i++)
                        {
                            if (uibattlechoose.GetChild(i).name != "grayObj")
                            {
                                iAction.AddAction(uibattlechoose.GetChild(i).gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0, 0)));
                            }
                            if (uibattlechoose.GetChild(i).name == "UI3D")
                            {
                                uibattlechoose.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                    }
                }

                m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(false);
                m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(true);
                moveBtnBattleChoose(true);
                // The info part starts at x -170 and slides to x 170, keeping its y, and clicks
                // are locked until the slide ends.
                m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
                m_SkipComboSkillPanel.gameObject.SetActive(true);
                m_BtnLock = true;
                iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(new ActionBase[] 
                {
                    new ActionInterval(0.01f),
                    new ActionMoveTo(0.1f, new Vector3(170f, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)),
                    new ActionCallback(delegate
                    {
                        m_BtnLock = false;
                    })
                }));
            }
        }
    }

    /// <summary>
    /// 交换i、j位置的英雄
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        List<int> ids = PlayerData.ArenaDefTeam;
        int temp = ids[index1 - 1];
        ids[index1 - 1] = ids[index2 - 1];
        ids[index2 - 1] = temp;


        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.ArenaDefTeam);
        m_LeaderId = PlayerData.ArenaDefTeamLeader;
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);

    }
}
