/*
 * Runs the mercenary-battle formation screen. OpenFrame fetches the enemy lineup from the server,
 * loads UI resources, then fills the enemy side through SetEnemyAllFormation. That method caches
 * the lineup and leader in static fields that GetEnemyLineup and GetEnemyLeader return. Awake
 * snapshots and trims the player's team, parents this screen under the mercenary panel, and binds
 * two toggle buttons, with m_BtnLock blocking clicks during animations. Placement, removal, swap
 * and leader changes edit HeroWrapper's team list in place, then rewrite PlayerData and refresh
 * models, power and combo skills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Formation_Mercenary : UI_Formation_AttackRobGold
{
    /// <summary>
    /// Set only by SetEnemyAllFormation and kept static, so GetEnemyLineup can return it without an
    /// instance; it is null until the first server reply has been applied.
    /// </summary>
    public static NTM_LineUp[] s_EnemyLineup;
    /// <summary>
    /// Holds the enemy leader as a lineup index value, not a hero id; SetEnemyAllFormation turns it
    /// into an id by matching NTM_LineUp.index.
    /// </summary>
    private static int s_EnemyLeader = 0;

    /// <summary>
    /// This is the mercenary panel that Awake parents this formation under. It owns the open/close
    /// toggle, the VS names and the on/off markers for heroes.
    /// </summary>
    private UI_Mercenary_Panel m_ArenaAttack = null;
    private int m_OldPower = 0;

    /// <summary>
    /// Returns the base formation's list plus the rob-gold formation's and skip-combo-skill panel's
    /// lists, because this screen reuses all three; duplicates are kept.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resList = UI_Formation.GetResName();
        resList.AddRange(UI_RobGoldFormation.GetResName());
        resList.AddRange(UI_SkipComboSkill.GetResName());
        return resList;
    }

    /// <summary>
    /// enemyName only fills the right-hand VS label; the lineup itself comes from the server reply.
    /// </summary>
    public static void OpenFrame(string enemyName = "")
    {
        HttpCmd httpCmd = HttpCmd.CmdMercenaryBattle();
        httpCmd = HttpCmd.CmdMercenaryBattle();
        UIManager.GetCoroutineHost().StartCoroutine(
            HttpBase.SendMsg(httpCmd
                , delegate(HttpResult ret, string strJson)
                {
                    Debug.Log("CmdMercenaryBattle: " + strJson);
                    // The reply is handled later on the UIManager coroutine host; when the result
                    // is anything other than Success, nothing is opened.
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_MercenaryBattle info = GameJson.ToObject<PELVATIA_MercenaryBattle>(strJson);
                        UIManager.GetCoroutineHost().StartCoroutine(

                            UICommon.LoadUIRes(
                                GetResName()
                            , delegate()
                            {
                                // The formation is fetched only inside the load callback, after
                                // every resource from GetResName has loaded; info is captured by
                                // the closure.
                                UI_Formation_Mercenary uiFormation = UIManager.GetFormationMercenary();
                                // The pets argument is null here, so only the lineup feeds the
                                // enemy combat power.
                                uiFormation.SetEnemyAllFormation(info.Lineup, info.Leader, null);
                                uiFormation.SetVsInfoNum(PlayerData.NickName, enemyName);
                            }
                        ));
                    }
                }
                , 0
                , 6.0f
                , true
            )
            );
    }

    public static NTM_LineUp[] GetEnemyLineup()
    {
        return s_EnemyLineup;
    }

    public static int GetEnemyLeader()
    {
        return s_EnemyLeader;
    }

    void Awake()
    {
        base.Awake();
        // The snapshot must be taken before the loop below overwrites PlayerData.Team, because
        // SendCmdHeroOnBattle restores from it.
        saveOldData();
        
        // Keeps only entries equal to 1 and zeroes the rest, e.g. Team [1,4,-1,7,0,2] becomes
        // [1,0,0,0,0,0]. The leader is then set to index 1, the same hero HeroOffFormation refuses
        // to remove.
        for (int i = 0; i < PlayerData.Team.Count; i++)
        {
            if (PlayerData.Team[i] != 1)
            {
                PlayerData.Team[i] = 0;
            }
        }

        PlayerData.TeamLeader = 1;
        
        m_ArenaAttack = UIManager.GetMercenaryPanel();
        m_ArenaAttack.InitStartAttack(0);
        // The right-hand name starts empty; OpenFrame's load callback fills it in through
        // SetVsInfoNum.
        m_ArenaAttack.SetVsInfoNum(PlayerData.NickName, string.Empty);
        m_ArenaAttack.InitHeroData();
        m_ArenaAttack.SetUIFormation(this);

        // The skip-combo-skill panel starts hidden and is reparented under this formation; the
        // zj_bg handler below shows and hides it.
        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
        m_SkipComboSkillPanel.gameObject.SetActive(false);
        m_SkipComboSkillPanel.transform.parent = transform;

        transform.parent = m_ArenaAttack.transform;

        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        transform.Find("zhengxiing").gameObject.SetActive(true);
        transform.Find("zhengxiing").localPosition = new Vector3(-360.0f, -34.0f, 0.0f);

        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("guanbi").gameObject.SetActive(false);

        m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/hongk").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/zheban2").gameObject.SetActive(false);

        // These three run in this order over the team just trimmed: power label, then slot models
        // and leader, then combo panel.
        refreshFightPower();
        setHeroListAndLeader();
        refreshComboSkill();

        transform.Find("anniu").gameObject.SetActive(true);
        transform.Find("anniu/chongwu").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji").position = transform.Find("zhuijiji_pos").position;
        transform.Find("anniu/zhuijiji").localPosition += new Vector3(-27.0f, 0.0f, 0.0f);
        transform.Find("anniu/zhuijiji/zj_bg2").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);

        transform.Find("anniu/tiaozhangannoiu/anniu").localPosition = new Vector3(-350.0f, 0.0f, 0.0f);

        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_zuo").gameObject.SetActive(false);

        // Sets the shared static attack mode for any code that reads s_AttackMode.
        s_AttackMode = AttackMode.Mercenery;

        // 这里的event必须由自己独立，因为RobGold中没有该事件，现在的封装无法同时处理
        UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            // When the combo panel is hidden, this first clears the side area, then slides the
            // panel's info from x -66 to 170 over 0.1 s after a 0.01 s wait; the lock is released
            // only in the final action callback. When the panel is shown, it hides it, brings back
            // the enemy formation and resets state without taking the lock.
            if (m_BtnLock)
                return;

            if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                m_BtnLock = true;

                // CheckOpenOrClose decides whether the mercenary panel is toggled or the enemy
                // formation is slid out.
                if (!m_ArenaAttack.CheckOpenOrClose())
                    m_ArenaAttack.ClickOpenAndClose(_obj);
                else
                    CloseEnemyFormation();

                MoveBtn(true);

                transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);

                // Info is snapped back to x -66 before activation, so every opening replays the
                // same slide to 170.
                m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66.0f, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0.0f);
                m_SkipComboSkillPanel.gameObject.SetActive(true);

                iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(
                    new ActionInterval(0.01f),
                    new ActionMoveTo(0.1f, new Vector3(170.0f, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0.0f)),
                    new ActionCallback(delegate()
                    {
                        m_BtnLock = false;
                    })
                ));
            }
            else
            {
                MoveBtn(false);

                transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
                transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);

                m_SkipComboSkillPanel.gameObject.SetActive(false);

                ShowEnemyFormation();
                ResetState();
            }
        };

        // 这里的event必须由自己独立，因为RobGold中没有该事件，现在的封装无法同时处理
        UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            // When CheckOpenOrClose is true, this hides whichever of the combo panel or the enemy
            // formation is showing, then toggles the panel and frees the lock in its completion
            // callback. Otherwise it toggles without locking and restores the enemy formation.
            if (m_BtnLock)
                return;

            if (m_ArenaAttack.CheckOpenOrClose())
            {
                m_BtnLock = true;
                
                if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
                {
                    transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
                    transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
                    m_SkipComboSkillPanel.gameObject.SetActive(false);
                }
                else
                {
                    CloseEnemyFormation();
                }

                m_ArenaAttack.ClickOpenAndClose(_obj, delegate()
                {
                    m_BtnLock = false;
                });
            }
            else
            {
                m_ArenaAttack.ClickOpenAndClose(_obj);
                ShowEnemyFormation();
                ResetState();
            }
        };
    }

    void Start()
    {
        base.Start();

        // m_EnemyFormation is dereferenced here, so it must already be set by this point;
        // SetEnemyFormation creates it when it is null.
        m_ArenaAttack.SetScrollViewDepth();
        m_EnemyFormation.SetScrollViewDepth();

        UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        UIManager.SetDepth(m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(gameObject);
    }

    void Update()
    {
        base.Update();

        // Tip-closing touch handling runs every frame, after the base update.
        touchCloseTips();
    }

    /// <summary>
    /// Re-reads m_HeroIDList and m_LeaderId from HeroWrapper, then walks six slots. A slot with a
    /// hero keeps dragging enabled, but only the hero whose id equals putId gets a model loaded. An
    /// empty slot has its model deleted. With the default putId 0, no model is loaded, because
    /// filled slots need id &gt; 0.
    /// </summary>
    protected override void setHeroListAndLeader(int putId = 0)
    {
        if (null != m_HeroIDList)
            m_HeroIDList.Clear();

        m_LeaderId = -1;

        if (null != HeroWrapper.GetHeroTeamID())
            m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());

        m_LeaderId = HeroWrapper.GetTeamLeaderID();

        if (null != m_FormationCtrl)
        {
            // A non-positive leader id is applied at once, which hides the halo. A positive one is
            // applied from the model-loaded callback instead, once that hero's model exists.
            if (m_LeaderId <= 0)
                refreshTeamLeader(m_LeaderId);

            for (int i = 0; i < 6; i++)
            {
                if ((null != m_HeroIDList) && (m_HeroIDList.Count > i) && (m_HeroIDList[i].id > 0))
                {
                    LoadAssetBundle_Callback<int> puthTeamCallback = null;
                    puthTeamCallback = delegate(int index)
                    {
                        // The callback gets the slot index and compares that slot's hero with
                        // m_LeaderId as it stands when loading finishes.
                        if (m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    };

                    if (m_HeroIDList[i].id == putId)
                    {
                        // Slot numbers for m_FormationCtrl are 1-based and list indexes are
                        // 0-based: list index 2 is slot 3.
                        m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, puthTeamCallback);
                    }

                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }

    protected override void refreshFightPower()
    {
        // Shows HeroWrapper.GetTeamCombatPower(false) for the current team; ResizeFreely lets the
        // label widen for long numbers.
        m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().text =
            HeroWrapper.GetTeamCombatPower(false).ToString();
        m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Slot object names are 1-based numbers read with int.Parse, so a non-numeric name throws.
    /// There are three modes: picking a leader, placing m_CurHeroId into the clicked slot, or
    /// showing a tip for the slot's hero.
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        if (m_IsSetTeamLeader)
        {
            ChangeTeamLeader(int.Parse(obj.name));
        }
        else if (m_IsSetOnBattle)
        {
            // 佣兵特殊处理
            putModel(int.Parse(obj.name) - 1);
            // The placement hint is removed even when putModel returned early because the old hero
            // could not leave.
            OffFinger();

            int index = int.Parse(obj.name) - 1;
            List<int> heroteam = HeroWrapper.GetHeroTeamID();

            List<int> teamTemp = new List<int>();

            // The team source is chosen by the shared static s_FormationType; for RobDef, an
            // s_State past the end of the defence list leaves teamTemp as the new empty list.
            switch (UI_RobGoldFormation.s_FormationType)
            {
                case FormationType.RobAtt:
                    teamTemp = PlayerData.RobGoldAttackTeam;
                    break;
                case FormationType.RobDef:
                    if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    {
                        teamTemp = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                    }
                    break;
                case FormationType.ArenaAttack:
                    teamTemp = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.HeroFormation:
                    teamTemp = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.ArenaDef:
                    teamTemp = PlayerData.ArenaDefTeam;
                    break;
                case FormationType.WorldBoss:
                    teamTemp = PlayerData.WorldBossTeam;
                    break;
                default:
                    break;
            }

            int fight = 0;
            
            if(fight == 0)
            {
                transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
                transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
            }
            else
            {
                //增加条显示“+”（显示）
                transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
                transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat_pic").gameObject.SetActive(true);

                transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+"+fight.ToString();
            }

            string HintString = null;

            if (HintString != null)
            {
                UIManager.GetCoroutineHost().StartCoroutine(ShowTip(HintString));
            }
        }
        else
        {
            // In the tip branch, indexes 2 and 5 (slots 3 and 6) get a top-anchored background and
            // the others a bottom-anchored one.
            int index = int.Parse(obj.name) - 1;
            List<int> heroteam = HeroWrapper.GetHeroTeamID();
            NTM_LineUp line = HeroWrapper.GetHeroLineupInfo(heroteam[index]);
            GameObject gm = m_TouchObj[int.Parse(obj.name) - 1];
            Vector3 pos = UICommon.GetScreenPos(gm.transform.position);
            PicTipsBgType type;
            if (index == 2 || index == 5)
                type = PicTipsBgType.VerticalTopLeft;
            else
                type = PicTipsBgType.VerticalBottomLeft;

            // An empty slot returns here, after the tip position has been worked out but before
            // any tip is shown.
            if (heroteam[index] <= 0)
                return;

            List<NTM_LineUp> lineList = new List<NTM_LineUp>();

            int leaderIndex = -1;
            // leaderIndex is the position whose hero matches the hero at PlayerData.TeamLeader; it
            // stays -1 if none matches.
            for (int i = 0; i < heroteam.Count; i++)
            {
                lineList.Add(HeroWrapper.GetHeroLineupInfo(heroteam[i]));
                if (heroteam[i] == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
                    leaderIndex = i;
            }
            UI_PicTips.SetFormationHero(lineList, index, leaderIndex, type, pos, string.Empty);

            ShowHeroTeamHalo1(heroteam[index], heroteam);
        }
    }

    IEnumerator ShowTip(string Name)
    {
        // Waits half a second, then shows the localized activation hint with Name appended.
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
    }

    /// <summary>
    /// index is a 1-based slot. A null team or an empty slot leaves the leader unchanged. Otherwise
    /// refreshTeamLeader sets PlayerData.TeamLeader, the slots are rebuilt, and the cached list and
    /// leader id are re-read from that new value.
    /// </summary>
    protected override void ChangeTeamLeader(int index)
    {
        List<int> teamId = HeroWrapper.GetHeroTeamID();
        if (null == teamId)
            return;
        if (teamId[index - 1] == 0)
        {
            return;
        }

        refreshTeamLeader(teamId[index - 1]);
        setHeroListAndLeader();

        OffFingerSetLeader();

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(teamId);
        m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;

        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }

    /// <summary>
    /// An occupied slot must first be cleared by HeroOffFormation, and a refusal such as for the
    /// index-1 hero aborts the placement. m_CurHeroId is then written into HeroWrapper's list in
    /// place. Leadership moves to the new hero when the replaced hero led or no leader is set.
    /// PlayerData.Team is rebuilt as hero indexes, with -1 for empty slots.
    /// </summary>
    protected override void putModel(int index)
    {
        List<int> teamId = HeroWrapper.GetHeroTeamID();
        int oldheroid = teamId[index];
        // This is read before removal, because HeroOffFormation may hand PlayerData.TeamLeader to
        // another hero.
        bool wasLeader = oldheroid == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
        if (oldheroid > 0)
        {
            if (!HeroOffFormation(oldheroid))
                return;
        }

        if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1))
        {
            NTM_Hero hero = HeroWrapper.GetHeroByID(m_CurHeroId);
            tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_CurHeroId);
            // A Badge[0][0] of zero or less only triggers a warning naming the hero; placement
            // still goes ahead.
            if (null != hero && null != hero.Badge && 0 >= hero.Badge[0][0])
            {
                UI_Tips.MessageHint(null,
                    string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), info.Name));
            }
        }

        teamId[index] = m_CurHeroId;
        m_ArenaAttack.SetHeroOnOrOff(m_CurHeroId, true);

        if (wasLeader || PlayerData.TeamLeader == 0)
        {
            refreshTeamLeader(m_CurHeroId);
        }

        PlayerData.Team.Clear();
        // Example: teamId [12,0,35,0,0,0] gives Team [index of 12,-1,index of 35,-1,-1,-1].
        for (int i = 0; i < teamId.Count; i++)
        {
            if (teamId[i] > 0)
            {
                PlayerData.Team.Add(HeroWrapper.GetHeroByID(teamId[i]).index);
            }
            else
            {
                PlayerData.Team.Add(-1);
            }
        }
        // 修改队伍类型
        HeroWrapper.SetPlayerDataTeamByID(teamId);

        // Passing m_CurHeroId makes setHeroListAndLeader load a model only for the new hero; the
        // other slots keep theirs.
        setHeroListAndLeader(m_CurHeroId);
        refreshFightPower();
        refreshComboSkill();

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(teamId);
        m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
    }

    /// <summary>
    /// A second call while in placement mode cancels it. Otherwise a hero with Class below 2 takes
    /// the first empty slot from the front and any other hero the first from the back. E.g. team
    /// [7,0,0,0,0,9] gives slot index 1 for class 1 and index 4 for class 3. A full team falls
    /// through to the finger hint for a manual pick.
    /// </summary>
    public override void PutHeroOnBattle(int heroId)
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
        else
        {
            m_CurHeroId = heroId;
            List<int> heroTeam = HeroWrapper.GetHeroTeamID();
            // The six zeros are only for this scan; putModel reads HeroWrapper.GetHeroTeamID again
            // itself.
            if (null == heroTeam)
            {
                heroTeam = new List<int>();
                heroTeam.Add(0);
                heroTeam.Add(0);
                heroTeam.Add(0);
                heroTeam.Add(0);
                heroTeam.Add(0);
                heroTeam.Add(0);
            }
            if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
            {
                for (int i = 0; i < 6; ++i)
                {
                    if (heroTeam[i] <= 0)
                    {
                        putModel(i);
                        return;
                    }
                }
            }
            else
            {
                for (int i = 5; i > -1; --i)
                {
                    if (heroTeam[i] <= 0)
                    {
                        putModel(i);
                        return;
                    }
                }
            }

            showFingerOnBattle(heroId);
        }
    }

    private void refreshComboSkill()
    {
        List<NTM_Hero> heros = new List<NTM_Hero>();
        List<int> heroTeam = HeroWrapper.GetHeroTeamID();
        for (int i = 0; i < heroTeam.Count; ++i)
        {
            if (80000 > heroTeam[i])
                heros.Add(HeroWrapper.GetHeroByID(heroTeam[i]));
            else
                heros.Add(HeroWrapper.GetCannonById(heroTeam[i] / 100));
        }
        // Rebuilds the panel from the raw team id list with big models and false for the last
        // argument.
        m_SkipComboSkillPanel.InitData(ModelType.BigModel, heroTeam, false);
    }

    /// <summary>
    /// Handles three cases. With no team, the leader markers and halo are cleared. A positive id
    /// shows the halo name and icon from that hero's LeaderAura and stores its index in
    /// PlayerData.TeamLeader. Zero or less relabels the models and hides the halo, but leaves
    /// PlayerData.TeamLeader as it was.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
    {
        List<int> heroTeam = HeroWrapper.GetHeroTeamID();
        if (null == heroTeam)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);

            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
        }
        else
        {
            if (0 < leaderId)
            {
                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroTeam), leaderId);

                _refreshTeamLeader(leaderId);
                // 光环
                m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
                m_HaloLbl.gameObject.SetActive(true);

                NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
                m_HaloIcon.SetActive(true);
                
                PlayerData.TeamLeader = HeroWrapper.GetHeroByID(leaderId).index;
            }
            else
            {
                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroTeam), leaderId);

                m_HaloLbl.gameObject.SetActive(false);
                m_HaloIcon.SetActive(false);
            }
        }
    }

    public void ShowEnemyFormation()
    {
        // Show and Close move by 416 in opposite x directions over 0.25 s, relative to the current
        // position, so calls must alternate to keep the formation in place.
        iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(-416.0f, 0.0f, 0.0f)));
        m_ArenaAttack.ShowBottomUI(true);
    }

    public void CloseEnemyFormation()
    {
        iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(416.0f, 0.0f, 0.0f)));
        m_ArenaAttack.ShowBottomUI(false);
    }

    public void SetEnemyAllFormation(NTM_LineUp[] lineup, int leader, NTM_Pet[] pets)
    {
        s_EnemyLineup = lineup;
        s_EnemyLeader = leader;

        // Power is computed from the lineup as received, before SetEnemyFormation reorders the
        // hero list.
        int fp = HeroWrapper.GetTargetCombatPower(s_EnemyLineup, pets);

        int id = 0;
        // Null entries are skipped, and a leader with no matching index leaves id at 0.
        for (int i = 0; i < s_EnemyLineup.Length; ++i)
        {
            if (null == s_EnemyLineup[i])
                continue;
            if (leader == s_EnemyLineup[i].index)
            {
                id = s_EnemyLineup[i].id;
                break;
            }
        }

        SetEnemyFormation(HeroWrapper.GetTeamHeroInfoByLineup(s_EnemyLineup), id, fp);
    }

    /// <summary>
    /// Needs at least six entries. It swaps 0 with 3, 1 with 4 and 2 with 5, so [a,b,c,d,e,f]
    /// becomes [d,e,f,a,b,c]. The caller's list is changed in place.
    /// </summary>
    public override void SetEnemyFormation(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId, int fightPower)
    {
        if (m_EnemyFormation == null)
        {
            // The enemy formation is created on first use and parented under this formation.
            m_EnemyFormation = UIManager.GetUIFormation();
            m_EnemyFormation.transform.parent = transform;
        }

        PELVATIA_OtherPlayerHeroInfo tempTmp;

        tempTmp = heroIdList[0];
        heroIdList[0] = heroIdList[3];
        heroIdList[3] = tempTmp;

        tempTmp = heroIdList[1];
        heroIdList[1] = heroIdList[4];
        heroIdList[4] = tempTmp;

        tempTmp = heroIdList[2];
        heroIdList[2] = heroIdList[5];
        heroIdList[5] = tempTmp;


        m_EnemyFormation.PlayerInfoMode(heroIdList, leaderId, UI_PlayerInfo.PlayerInfoType.Mercenary);
        
        m_EnemyFormation.transform.Find("zhengxiing").localPosition = new Vector3(336.0f, -28.0f, 0.0f);

        m_EnemyFormation.SetFormationInArena();
        m_EnemyFormation.SetFightPower(fightPower, true);
    }

    public void SetVsInfoNum(string name1, string name2)
    {
        m_ArenaAttack.SetVsInfoNum(name1, name2);
    }

    public void SetTargetIndex(int index)
    {
        // Writes the shared UI_RobGold.s_RobState before starting the attack at index.
        UI_RobGold.s_RobState = 3;
        m_ArenaAttack.InitStartAttack(index);
    }

    /// <summary>
    /// Leader and placement modes are cancelled first. The call refuses with a tip when the team is
    /// null, when id is the index-1 hero, or when id is not in the team. On success the slot is
    /// zeroed in place. If that hero led, leadership passes to the first remaining hero in slot
    /// order, or to 0 when none remain.
    /// </summary>
    public override bool HeroOffFormation(int id)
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

        List<int> heroTeam = HeroWrapper.GetHeroTeamID();
        if (null == heroTeam)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
            return false;
        }
        // The hero at index 1 is the one Awake keeps in the team, so it cannot be taken off.
        if (HeroWrapper.GetHeroByIndex(1).id == id)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips2"));
            return false;
        }

        for (int i = 0; i < heroTeam.Count; ++i)
        {
            if (heroTeam[i] == id)
            {
                heroTeam[i] = 0;

                if (id == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
                {
                    bool hasTroop = false;
                    for (int j = 0; j < heroTeam.Count; ++j)
                    {
                        if (heroTeam[j] > 0)
                        {
                            refreshTeamLeader(heroTeam[j]);
                            hasTroop = true;
                            break;
                        }
                    }
                    if (!hasTroop)
                    {
                        refreshTeamLeader(0);
                    }
                }

                m_FormationCtrl.DeleteModel(i + 1);
                m_ArenaAttack.SetHeroOnOrOff(id, false);

                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroTeam), HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id);

                // 数据更新
                HeroWrapper.SetPlayerDataTeamByID(heroTeam);

                refreshFightPower();
                refreshComboSkill();
                m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroTeam);
                m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;

                return true;
            }
        }
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
        return false;
    }

    /// <summary>
    /// index1 and index2 are 1-based. The swap happens in the list from HeroWrapper.GetHeroTeam,
    /// and the cached list and leader are then re-read through the parameterless getters.
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        List<int> heroTeam = HeroWrapper.GetHeroTeam();
        int temp = heroTeam[index1 - 1];
        heroTeam[index1 - 1] = heroTeam[index2 - 1];
        heroTeam[index2 - 1] = temp;
        

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
        m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;

        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }

    protected override void saveOldData()
    {
        // Team is copied, so later Clear and Add calls on PlayerData.Team leave the snapshot
        // intact.
        m_OldAttackFormation = new List<int>(PlayerData.Team);
        m_OldAttackLeader = PlayerData.TeamLeader;
    }

    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        // When SceneMgr.m_LastSceneName is empty, this returns without restoring. Otherwise it
        // puts back the team and leader saved in Awake.
        if (SceneMgr.m_LastSceneName == string.Empty)
            return;

        PlayerData.TeamLeader = m_OldAttackLeader;
        // This assigns the snapshot list itself, so later edits to PlayerData.Team also change
        // m_OldAttackFormation.
        PlayerData.Team = m_OldAttackFormation;
    }
}
