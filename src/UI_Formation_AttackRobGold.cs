/*
 * Manages the player's attack lineup in PlayerData.RobGoldAttackTeam and shows it next to an enemy
 * lineup that is held in static fields. Awake first snapshots the current team and leader. It then
 * parents this object under the UI_RobGoldFormationAttack panel, builds the slot models and wires
 * two buttons. Those buttons slide between the skip-combo-skill panel, the attack panel and the
 * enemy formation, using the shared m_BtnLock so slides cannot overlap. Edits such as placing,
 * removing, swapping and choosing a leader change the PlayerData list in place, then refresh
 * models, combat power and combo data. SendCmdHeroOnBattle compares the team with the snapshot and
 * sends CmdSetatklineup only when something changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Formation_AttackRobGold : UI_Formation
{
    /// <summary>
    /// The attack panel that owns this formation. Awake fetches it, registers this formation with
    /// it and becomes its child; the button handlers ask it whether it is open.
    /// </summary>
    protected UI_RobGoldFormationAttack m_RobGold;
    /// <summary>
    /// Second formation that displays the enemy. SetEnemyFormation creates it on first use and
    /// parents it under this object. OnDestroy destroys it.
    /// </summary>
    protected UI_Formation_Hero m_EnemyFormation;
    /// <summary>
    /// Skip-combo-skill panel. Awake moves it under this object and hides it; the zhuijiji button
    /// slides it in and out.
    /// </summary>
    protected UI_SkipComboSkill m_SkipComboSkillPanel;

    /// <summary>
    /// Enemy pets, shared by every instance, combined with the selected enemy lineup when its
    /// combat power is computed.
    /// </summary>
    public static NTM_Pet[] s_EnemyPets;
    /// <summary>
    /// Hero chosen in PutHeroOnBattle; putModel writes this id into whichever slot it fills.
    /// </summary>
    protected int m_CurHeroId;
    /// <summary>
    /// Leader id at the last snapshot; a mismatch with the current leader triggers a send.
    /// </summary>
    protected int m_OldAttackLeader;
    /// <summary>
    /// Copy of the team at the last snapshot. It must be a separate list because edits change
    /// PlayerData.RobGoldAttackTeam in place.
    /// </summary>
    protected List<int> m_OldAttackFormation = new List<int>();
    /// <summary>
    /// Receives the base m_CallBack during Awake, so it reflects setCallBack only if that ran
    /// before Awake.
    /// </summary>
    public CmdResultCallback mCalback;

    public static System.Collections.Generic.Dictionary<int, int> s_EnemyTags;
    public static int s_EnemyLineNowRound;


    /// <summary>
    /// Enemy lineups, indexed first by lineup number and then by slot. Entries inside a lineup may
    /// be null and are skipped when the leader is searched for.
    /// </summary>
    public static NTM_LineUp[][] s_EnemyLineup = null;
    /// <summary>
    /// Leader per enemy lineup. Each value is compared with NTM_LineUp.index, not with the hero id.
    /// </summary>
    private static int[] s_Leader;
    /// <summary>
    /// refreshModelAnim marks dead heroes only while this is 0.
    /// </summary>
    public static int s_AttackMode;
    /// <summary>
    /// Passed to the skip-combo panel each time the combo data is refreshed.
    /// </summary>
    public static bool s_IsAttacking;
    private int m_OldPower;

    private List<GameObject> m_FormationBtnList = new List<GameObject>();

    public void setCallBack(CmdResultCallback callback)
    {
        m_CallBack = callback;
    }

    public static List<string> GetResName()
    {
        // OnDestroy releases this same combined list, so any asset added here is also freed there.
        List<string> list = UI_Formation.GetResName();
        list.AddRange(UI_RobGoldFormation.GetResName());
        list.AddRange(UI_SkipComboSkill.GetResName());
        return list;
    }

    public static NTM_LineUp[][] GetEnemyLineup()
    {
        return s_EnemyLineup;
    }

    public static NTM_Pet[] GetEnemyPets()
    {
        return s_EnemyPets;
    }

    public static int[] GetEnemyLeader()
    {
        return s_Leader;
    }



	void Awake()
    {
        
        // The base setup must run first, because the steps below use m_FormatPanel and other base
        // members.
        base.Awake();

        // The snapshot is taken before any edit, so later comparisons measure changes against the
        // team as it stood when the screen opened.
        saveOldData();
        mCalback = m_CallBack;
        m_RobGold = UIManager.GetRobGoldFormationAttack();
        m_RobGold.InitHeroData();
        m_RobGold.SetUIFormation(this);
		
        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
        m_SkipComboSkillPanel.gameObject.SetActive(false);
        m_SkipComboSkillPanel.transform.parent = this.transform;
		
	
        // This formation becomes a child of the attack panel, so it moves and is destroyed
        // together with that hierarchy.
        transform.parent = m_RobGold.transform;
		
		
        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        transform.Find("zhengxiing").gameObject.SetActive(true);
        transform.Find("zhengxiing").localPosition = new Vector3(-360, -34, 0);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("guanbi").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/hongk").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/zheban2").gameObject.SetActive(false);

        // With putId 0 no new model is placed here: empty slots lose their model and occupied
        // slots only get dragging enabled.
        setHeroListAndLeader();
        refreshFightPower();
        refreshComboSkill();

		transform.Find("anniu").gameObject.SetActive(true);
		transform.Find("anniu/chongwu").gameObject.SetActive(false); //关闭宠物入口
        // The world position is copied from the zhuijiji_pos marker first. The next line then
        // keeps that y and forces the local x to -350.
        transform.Find("anniu/zhuijiji").position = transform.Find("zhuijiji_pos").position;
        transform.Find("anniu/zhuijiji").localPosition = new Vector3(-350, transform.Find("anniu/zhuijiji").localPosition.y, 0);
        transform.Find("anniu/zhuijiji/zj_bg2").gameObject.SetActive(false);
        transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu").localPosition = new Vector3(-350, 0, 0);
        transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject.SetActive(false);
        transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_zuo").gameObject.SetActive(false);

        // Toggles the skip-combo panel. Opening sets m_BtnLock, which the ActionCallback releases
        // after the slide; closing does not set the lock.
        UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            //再次点击取消追击技
            if (m_BtnLock) return;
            if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
            {
                m_BtnLock = true;

                // When the attack panel reports closed, it is toggled through ClickOpenAndClose;
                // otherwise the enemy formation slides away to make room.
                if (!m_RobGold.CheckOpenOrClose())
                {
                    m_RobGold.ClickOpenAndClose(_obj);
                }
                else
                {
                    CloseEnemyFormation();
                }

                MoveBtn(true);
                transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
                transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);
                // The info block is reset to x -66 before the panel shows. It then waits 0.01 s
                // and slides to x 170 over 0.1 s, keeping its y.
                m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
                m_SkipComboSkillPanel.gameObject.SetActive(true);

                iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(new ActionBase[]{
                    new ActionInterval(0.01f),
                    new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)),
                    new ActionCallback(delegate(){ m_BtnLock = false; })
                }));
            }
            else
            {
                // Reverse path: the buttons return to x -350, the arrow icons flip back, the panel
                // hides and the enemy formation slides back in.
                MoveBtn(false);
                transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
                transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
                m_SkipComboSkillPanel.gameObject.SetActive(false);
                ShowEnemyFormation();
                ResetState();
            }
        };

        UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject).onClick = teamPanel;
	}

    /// <summary>
    /// Shared by the tiaozhang button and, from Start, by every slot's jiahao icon. When the attack
    /// panel reports open, the lock is held until ClickOpenAndClose's completion callback. The
    /// other branch toggles without locking and brings the enemy formation back.
    /// </summary>
    private void teamPanel(GameObject _obj)
    {
        if (m_BtnLock) return;

        if (m_RobGold.CheckOpenOrClose())
        {
            m_BtnLock = true;

            // Only one of the two sides is on screen at a time: the combo panel is hidden if
            // shown, otherwise the enemy formation is slid out.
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
            m_RobGold.ClickOpenAndClose(_obj, delegate()
            {
                m_BtnLock = false;
            });
        }
        else
        {
            m_RobGold.ClickOpenAndClose(_obj);
            ShowEnemyFormation();
            ResetState();
        }
    }

    public override void LoadModelCallback()
    {
        // The whole formation hierarchy goes to layer 13, then the ground subtree is set to 12.
        // The order matters because the first call also covers the ground.
        UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, 13);
        UICommon.SetLayerWithChild(m_FormationCtrl.gameObject.transform.Find("3Dbuzhen_ground").gameObject, 12);
    }
    
	void Start ()
    {
        base.Start();
        // Scroll-view depths are set here rather than in Awake, after the base Start has run.
        m_RobGold.SetScrollViewDepth();

        // Six formation slots; each plus icon opens the same panel as the tiaozhang button.
        for (int n = 0; n < 6; n++)
        {
            UIEventListener.Get(m_TouchObj[n].transform.Find("jiahao").gameObject).onClick = teamPanel;
        }
        // m_EnemyFormation is dereferenced here, so SetEnemyFormation must have created it before
        // Start runs.
        m_EnemyFormation.SetScrollViewDepth();
        UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        UIManager.SetDepth (m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(gameObject);
	}

    void Update()
    {
        base.Update();
        touchCloseTips();

        // m_IsCreated is set only in CreateModelCallback, so dead-model checks wait until the
        // models exist.
        if (m_IsCreated)
        {
            refreshModelAnim();
        }
    }

    /// <summary>
    /// true slides the tiaozhang and zhuijiji groups to local x 341; false returns them to -350.
    /// The y stays as it is and each slide takes 0.1 s.
    /// </summary>
    public void MoveBtn(bool isTo)
    {
        if (isTo)
        {
            iAction.AddAction(transform.Find("anniu/tiaozhangannoiu/anniu").gameObject, new ActionMoveTo(0.1f, new Vector3(341, transform.Find("anniu/tiaozhangannoiu/anniu").localPosition.y, 0)));
            iAction.AddAction(transform.Find("anniu/zhuijiji").gameObject, new ActionMoveTo(0.1f, new Vector3(341, transform.Find("anniu/zhuijiji").localPosition.y, 0)));
        }
        else
        {
            iAction.AddAction(transform.Find("anniu/tiaozhangannoiu/anniu").gameObject, new ActionMoveTo(0.1f, new Vector3(-350, transform.Find("anniu/tiaozhangannoiu/anniu").localPosition.y, 0)));
            iAction.AddAction(transform.Find("anniu/zhuijiji").gameObject, new ActionMoveTo(0.1f, new Vector3(-350, transform.Find("anniu/zhuijiji").localPosition.y, 0)));
        }
    }

    /// <summary>
    /// Runs every frame once models exist. Slot n of the team maps to model index n, and a hero
    /// found with HP at or below 0 gets SetModelDead(n), but only while s_AttackMode is 0.
    /// </summary>
    void refreshModelAnim()
    {
        for (int n = 0; n < PlayerData.RobGoldAttackTeam.Count; n++)
        {
            if (0 == s_AttackMode && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[n]) != null 
                && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[n]).HP <= 0)
            {
                SetModelDead(n);
            }
        }
    }

    protected virtual void refreshFightPower()
    {
        // The label shows the whole attack team's power as computed by HeroWrapper, not a sum
        // built here.
        m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().text = HeroWrapper.GetRobGoldAtkTeamCombatPower().ToString();
    }

    private void refreshComboSkill()
    {
        List<NTM_Hero> heros = new List<NTM_Hero>();
        for (int n = 0; n < PlayerData.RobGoldAttackTeam.Count; n++)
        {
            // Ids below 80000 are looked up as heroes. Larger ids are divided by 100 and looked up
            // as cannons, for example 8012345 becomes 80123.
            if (PlayerData.RobGoldAttackTeam[n] < 80000)
            {
                heros.Add(HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[n]));
            }
            else
            {
                heros.Add(HeroWrapper.GetCannonById(PlayerData.RobGoldAttackTeam[n] / 100));
            }
        }

        // The panel receives the raw team id list, including any 0 or -1 empty slots.
        m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.RobGoldAttackTeam, s_IsAttacking);
    }

	protected void OnDestroy()
    {
        // The base cleanup runs before the child panels are destroyed and this screen is removed
        // from UIManager's dictionary.
        base.OnDestroy();

        Destroy(m_EnemyFormation.gameObject);
        // The combo panel is checked for null, unlike m_EnemyFormation above.
        if (null != m_SkipComboSkillPanel)
        {
            Destroy(m_SkipComboSkillPanel.gameObject);
        }
        UIManager.RemoveDict<UI_Formation_AttackRobGold>();

        UICommon.ReleaseAssetFromDict(GetResName());
	}

    protected virtual void setHeroListAndLeader(int putId = 0)
    {
        if (null != m_HeroIDList)
        {
            // The id list and leader are reset first so they are rebuilt purely from PlayerData
            // below.
            m_HeroIDList.Clear();
        }
        m_LeaderId = -1;

        // While flag 11 is off, the team is forced to the first up to six owned heroes, with
        // Heros[0] as leader. A freshly created list starts with six -1 entries, so slots beyond
        // the hero count stay -1.
        if (!PlayerData.GetFlagValue(11))
        {
            if (null == PlayerData.RobGoldAttackTeam)
            {
                PlayerData.RobGoldAttackTeam = new List<int>();
                PlayerData.RobGoldAttackTeam.Add(-1);
                PlayerData.RobGoldAttackTeam.Add(-1);
                PlayerData.RobGoldAttackTeam.Add(-1);
                PlayerData.RobGoldAttackTeam.Add(-1);
                PlayerData.RobGoldAttackTeam.Add(-1);
                PlayerData.RobGoldAttackTeam.Add(-1);
            }
            for (int n = 0; n < 6 && n < PlayerData.Heros.Count; n++)
            {
                PlayerData.RobGoldAttackTeam[n] = PlayerData.Heros[n].id;
            }
            PlayerData.RobGoldAttackTeamLeader = PlayerData.Heros[0].id;
        }

        if (null != PlayerData.RobGoldAttackTeam)
        {
            // m_HeroIDList holds hero info in the same slot order as RobGoldAttackTeam, so
            // m_HeroIDList[n] matches slot n.
            m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.RobGoldAttackTeam);
        }
        m_LeaderId = PlayerData.RobGoldAttackTeamLeader;
        if (null != m_FormationCtrl)
        {
            // A leader of 0 or below is applied at once to clear the halo. A positive leader is
            // applied in the model-load callback once its model exists.
            if (m_LeaderId <= 0)
            {
                refreshTeamLeader(m_LeaderId);
            }

            for (int n = 0; n < 6; n++)
            {
                // A slot counts as occupied only when its info id is positive, so 0 and -1 both
                // count as empty.
                if (null != m_HeroIDList && m_HeroIDList.Count > n 
                    && m_HeroIDList[n].id > 0)
                {
                    LoadAssetBundle_Callback<int> CreateModel_Callback = null;
                    CreateModel_Callback = delegate(int index)
                    {
                        // The callback's index names the slot whose model just loaded; the leader
                        // marker is applied when that slot holds the leader.
                        if (m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    };

                    // Only the hero matching putId gets a new model. FormationCtrl numbers slots
                    // from 1, hence n + 1.
                    if (m_HeroIDList[n].id == putId)
                    {
                        m_FormationCtrl.PutNewModel(m_HeroIDList[n].HeroLineup, m_HeroIDList[n].Star, n + 1, CreateModel_Callback);
                    }

                    m_TouchObj[n].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    // Empty slots drop any model still standing in them, for example after a hero
                    // was removed.
                    m_FormationCtrl.DeleteModel(n + 1);
                }
            }
        }
    }

    protected virtual void saveOldData()
    {
        // A new list is built so later in-place edits to the team do not change the snapshot.
        m_OldAttackFormation = new List<int>(PlayerData.RobGoldAttackTeam);
        m_OldAttackLeader = PlayerData.RobGoldAttackTeamLeader;
    }

    /// <summary>
    /// Applies a leader to the models and to the halo label and icon, then writes it to
    /// PlayerData.RobGoldAttackTeamLeader. Passing 0 therefore clears the stored leader and hides
    /// the halo.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
    {
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;
        if (null == heroIDList)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
            return;
        }

        if (leaderId > 0)
        {
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroIDList), leaderId);
			_refreshTeamLeader(leaderId);
			// The halo text is the name of the skill referenced by the leader's LeaderAura in the
			// hero table.
			m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
            m_HaloLbl.gameObject.SetActive(true);
            // change icon
            NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
            m_HaloIcon.SetActive(true);
        }
        else
        {
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroIDList), leaderId);
            m_HaloLbl.gameObject.SetActive(false);
            m_HaloIcon.SetActive(false);
        }
        PlayerData.RobGoldAttackTeamLeader = leaderId;
    }

    /// <summary>
    /// index is 0-based here. Only slots holding exactly 0 are ignored. After the leader changes,
    /// the list is rebuilt, leader-pick mode ends and FormationCtrl receives the new list.
    /// </summary>
    protected override void ChangeTeamLeader(int index)
    {
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;
        if (null == heroIDList || heroIDList[index] == 0)
            return;

        refreshTeamLeader(heroIDList[index]);
        setHeroListAndLeader();

        OffFingerSetLeader();

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.RobGoldAttackTeam);
        m_LeaderId = PlayerData.RobGoldAttackTeamLeader;
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }

    /// <summary>
    /// obj.name holds the 1-based slot number, so each branch subtracts 1. The branch depends on
    /// the mode: leader picking, slot picking for a pending hero, or showing a hero tip.
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        if (m_IsSetTeamLeader)
        {
            ChangeTeamLeader(int.Parse(obj.name) - 1);
            refreshFightPower();
            refreshComboSkill();
        }
        else if (m_IsSetOnBattle)
        {
            // The pending hero goes into the clicked slot, then the pointing fingers are cleared.
            putModel(int.Parse(obj.name) - 1);
            OffFinger();

            List<int> battleIDList = new List<int>();
            switch (UI_RobGoldFormation.s_FormationType)
            {
                case FormationType.RobAtt:
                    battleIDList = PlayerData.RobGoldAttackTeam;
                    break;

                case FormationType.RobDef:
                    if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    {
                        battleIDList = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                    }
                    break;

                case FormationType.ArenaAttack:
                    battleIDList = HeroWrapper.GetHeroTeamID();
                    break;

                case FormationType.HeroFormation:
                    battleIDList = HeroWrapper.GetHeroTeamID();
                    break;

                case FormationType.ArenaDef:
                    battleIDList = PlayerData.ArenaDefTeam;
                    break;

                case FormationType.WorldBoss:
                    battleIDList = PlayerData.WorldBossTeam;
                    break;
            }
            if (true)
            {
                string friendName = null;
                List<int> heroIDList = PlayerData.RobGoldAttackTeam;
                if (null == heroIDList || heroIDList[int.Parse(obj.name) - 1] <= 0)
                    return;

                NTM_LineUp heroLineup = HeroWrapper.GetHeroLineupInfo(heroIDList[int.Parse(obj.name) - 1]);

                if (friendName != null)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(ShowTip(friendName));
                }

            }

        }
        else
        {
            //再次点击头像，隐藏小人
            if (m_CurClickIndex == int.Parse(obj.name) - 1)
            {
                m_CurClickIndex = -1;
                return;
            }

            // Clicking the same slot twice clears the selection instead of reopening the tip.
            m_CurClickIndex = int.Parse(obj.name) - 1;

            List<int> heroIDList = PlayerData.RobGoldAttackTeam;
            if (null == heroIDList || heroIDList[int.Parse(obj.name) - 1] <= 0)
                return;

            NTM_LineUp heroLineup = HeroWrapper.GetHeroLineupInfo(heroIDList[int.Parse(obj.name) - 1]);

            GameObject touchObj = m_TouchObj[int.Parse(obj.name) - 1];
            Vector3 dialogPos = UICommon.GetScreenPos(touchObj.transform.position);

            PicTipsBgType dialogType;
            // The third and sixth slots (indices 2 and 5) use a top-left tip background; all
            // others use bottom-left.
            if (2 == m_CurClickIndex || 5 == m_CurClickIndex)
                dialogType = PicTipsBgType.VerticalTopLeft;
            else
                dialogType = PicTipsBgType.VerticalBottomLeft;

            if (heroLineup.id <= 0)
                return;

			// The tip receives every slot's lineup, and leaderIndex is the slot holding the
			// current leader, or -1 when none does.
			List<NTM_LineUp> heros = new List<NTM_LineUp>();
            int leaderIndex = -1;
            for (int n = 0; n < heroIDList.Count; n++)
            {
                heros.Add(HeroWrapper.GetHeroLineupInfo(heroIDList[n]));
                if (heroIDList[n] == PlayerData.RobGoldAttackTeamLeader)
                {
                    leaderIndex = n;
                }
            }
			
            UI_PicTips.SetFormationHero(heros, m_CurClickIndex, leaderIndex, dialogType, dialogPos, PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
            ShowHeroTeamHalo1(heroLineup.id, heroIDList);
        }
    }

    private IEnumerator ShowTip(string Name)
    {
        // The hint appears 0.5 s later, with the name appended after the localized text.
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") +Name);
    }

    /// <summary>
    /// Fills a 0-based slot with m_CurHeroId. An occupant is removed first, and the method aborts
    /// if that removal fails. A hint appears when the combo system is open and the hero's first
    /// badge entry is 0 or below.
    /// </summary>
    protected virtual void putModel(int index)
    {
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;

        int oldID = heroIDList[index];
        // Read before removal, because HeroOffFormation may hand leadership to another hero. For
        // example, if the leader in slot 0 is replaced, HeroOffFormation picks a new leader, and
        // wasLeader then makes the new hero leader anyway.
        bool wasLeader = oldID == PlayerData.RobGoldAttackTeamLeader;
        if (oldID > 0)
        {
			if(!HeroOffFormation(oldID))
                return;
        }

        if (GameData.GetSystemIsOpen<UI_ComboSkill>())
        {
            NTM_Hero ntmhero = HeroWrapper.GetHeroByID(m_CurHeroId);
            tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_CurHeroId);
            if (ntmhero != null && ntmhero.Badge != null && ntmhero.Badge[0][0] <= 0)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), info.Name));
            }
        }

        heroIDList[index] = m_CurHeroId;
        m_RobGold.SetHeroOnOrOff(m_CurHeroId, true);

        // The new hero also becomes leader when the stored leader is 0.
        if (wasLeader || 0 == PlayerData.RobGoldAttackTeamLeader)
        {
            refreshTeamLeader(m_CurHeroId);
        }

        PlayerData.RobGoldAttackTeam = heroIDList;
        // Passing the new hero's id makes setHeroListAndLeader create only that hero's model.
        setHeroListAndLeader(m_CurHeroId);
        refreshFightPower();
        refreshComboSkill();
    }

    /// <summary>
    /// Places a hero automatically. If this is called again while slot picking is active, picking
    /// is cancelled instead. Class below 2 fills the first empty slot from the front, other classes
    /// fill from the back (slot 5 down), and empty means an id of 0 or below.
    /// </summary>
    public virtual void PutHeroOnBattle(int heroId)
    {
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

        m_CurHeroId = heroId;
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;
        if (null == heroIDList)
        {
            heroIDList = new List<int>();
            heroIDList.Add(0);
            heroIDList.Add(0);
            heroIDList.Add(0);
            heroIDList.Add(0);
            heroIDList.Add(0);
            heroIDList.Add(0);
        }

        if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
        {
            for (int n = 0; n < 6; n++)
            {
                if (heroIDList[n] <= 0)
                {
                    putModel(n);
                    return;
                }
            }
        }
        else
        {
            for (int n = 5; n > -1; n--)
            {
                if (heroIDList[n] <= 0)
                {
                    putModel(n);
                    return;
                }
            }
        }

        // With no empty slot, the fingers appear and the next slot click chooses which hero to
        // replace.
        showFingerOnBattle(heroId);
    }


    /// <summary>
    /// Sends the lineup only when it differs from the snapshot in length, in any slot or in leader;
    /// otherwise the callback runs directly. Old [5,7,0,0,0,0] against new [7,5,0,0,0,0] differs at
    /// slot 0 and sends. Nothing happens when the last scene name is empty or the team is empty,
    /// and the callback is not run either.
    /// </summary>
    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        if (SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }
        if (null == PlayerData.RobGoldAttackTeam || PlayerData.RobGoldAttackTeam.Count == 0)
            return;

        if (null != m_OldAttackFormation && m_OldAttackFormation.Count != PlayerData.RobGoldAttackTeam.Count)
        {
            doSendOnBattle(callback);
            return;
        }

        for (int n = 0; n < m_OldAttackFormation.Count; n++)
        {
            if (m_OldAttackFormation[n] != PlayerData.RobGoldAttackTeam[n])
            {
                doSendOnBattle(callback);
                return;
            }
        }

        if (m_OldAttackLeader != PlayerData.RobGoldAttackTeamLeader)
        {
            doSendOnBattle(callback);
            return;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void doSendOnBattle(CmdResultCallback callback = null)
    {
        // The snapshot is refreshed before the request, so another check made before the reply
        // sees no change.
        saveOldData();
        int[] teamHeroIDs = new int[PlayerData.RobGoldAttackTeam.Count];
        int attackLeaderIndex = 0;
        for (int n = 0; n < PlayerData.RobGoldAttackTeam.Count; n++)
        {
            // The server receives each hero's index field, not its id. Empty or unknown slots
            // become 0, and the leader index stays 0 when the leader is not found.
            if (null != HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[n]))
            {
                teamHeroIDs[n] = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[n]).index;
            }
            else
            {
                teamHeroIDs[n] = 0;
            }
        }
        if (null != HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader))
        {
            attackLeaderIndex = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader).index;
        }


        HttpCmd cmd = HttpCmd.CmdSetatklineup(teamHeroIDs, attackLeaderIndex);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdSetatklineup: " + strJson);
            // The callback runs only when both the transport and the result code succeed; on
            // failure nothing is reported.
            if (HttpResult.Success == ret)
            {
                PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (result.rt == (int)HttpResult.Success && null != callback)
                {
                    callback();
                }
            }
        }));
    }

    /// <summary>
    /// Toggles each slot's finger and the slot-picking flag together, so a second call undoes the
    /// first. The finger animation restarts on every call.
    /// </summary>
    protected void showFingerOnBattle(int id)
    {
        for (int n = 0; n < 6; n++)
        {
            Transform shouzhi = m_TouchObj[n].transform.Find("shouzhi/shouzhi");
            ActionHandler handler = shouzhi.GetComponent<ActionHandler>();
            handler.Restart();

            Transform shouzhi2 = m_TouchObj[n].transform.Find("shouzhi");
            shouzhi2.gameObject.SetActive(shouzhi2.gameObject.activeInHierarchy ? false : true);
        }
        m_IsSetOnBattle = m_IsSetOnBattle ? false : true;
    }

    /// <summary>
    /// Hides every slot's finger and ends leader-picking mode, restarting each finger animation.
    /// </summary>
    public void OffFingerSetLeader()
    {
        for (int n = 0; n < 6; n++)
        {
            Transform shouzhi = m_TouchObj[n].transform.Find("shouzhi/shouzhi");
            ActionHandler handler = shouzhi.GetComponent<ActionHandler>();
            handler.Restart();
            if (m_TouchObj[n].transform.Find("shouzhi").gameObject.activeInHierarchy)
            {
                m_TouchObj[n].transform.Find("shouzhi").gameObject.SetActive(false);
            }
        }
        m_IsSetTeamLeader = false;
    }

    /// <summary>
    /// Any picking modes are ended first. The first slot holding id is set to 0. If that hero led,
    /// leadership passes to the first remaining positive slot, or to 0 when none is left. Returns
    /// false with a hint when the team is null or lacks the hero.
    /// </summary>
    public virtual bool HeroOffFormation(int id)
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
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;
        if (null == heroIDList)
        {
            // The lineup don't have the hero
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_AttackRobGold", "OffLineTips1"));
            return false;
        }

        for (int n = 0; n < heroIDList.Count; n++)
        {
            if (heroIDList[n] == id)
            {
                heroIDList[n] = 0;
                if (id == PlayerData.RobGoldAttackTeamLeader)
                {
                    bool found = false;
                    for (int m = 0; m < heroIDList.Count; m++)
                    {
                        if (heroIDList[m] > 0)
                        {
                            refreshTeamLeader(heroIDList[m]);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        refreshTeamLeader(0);
                    }
                }
                // FormationCtrl slots are 1-based, so slot n's model is n + 1.
                m_FormationCtrl.DeleteModel(n + 1);
                m_RobGold.SetHeroOnOrOff(id, false);
                // The leader is re-applied because the model list changed even when leadership did
                // not.
                m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroIDList), PlayerData.RobGoldAttackTeamLeader);
                refreshFightPower();
                refreshComboSkill();
                return true;
            }
        }

        // The lineup don't have the hero
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_AttackRobGold", "OffLineTips1"));
        return false;
    }

    /// <summary>
    /// Both indices are 1-based, matching FormationCtrl's slot numbers. The leader is stored by id,
    /// so it follows its hero to the new slot.
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        List<int> heroIDList = PlayerData.RobGoldAttackTeam;

        int tempId = heroIDList[index1 - 1];
        heroIDList[index1 - 1] = heroIDList[index2 - 1];
        heroIDList[index2 - 1] = tempId;

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.RobGoldAttackTeam);
        m_LeaderId = PlayerData.RobGoldAttackTeamLeader;
        m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
    }

    /// <summary>
    /// Stores the enemy data in the static fields and shows lineup 0. Its leader id is the first
    /// non-null entry whose index equals s_Leader[0], or 0 when none matches.
    /// </summary>
    public void SetEnemyAllFormation(NTM_LineUp[][] lineup, int[] leader, NTM_Pet[] pets, Dictionary<int, List<int>> Tags)
    {
        s_EnemyLineup = lineup;
        s_Leader = leader;
        s_EnemyPets = pets;

        int power = HeroWrapper.GetTargetCombatPower(s_EnemyLineup[0], s_EnemyPets);
        int leaderId = 0;
        for (int n = 0; n < s_EnemyLineup[0].Length; n++)
        {
            if (s_EnemyLineup[0][n] == null)
            {
                continue;
            }
            if (s_Leader[0] == s_EnemyLineup[0][n].index)
            {
                leaderId = s_EnemyLineup[0][n].id;
                break;
            }
        }

        SetEnemyFormation(HeroWrapper.GetTeamHeroInfoByLineup(s_EnemyLineup[0]), leaderId, power);
    }

    public bool SwitchEnemyLineup(int index)
    {
        // The hint shows the lineup number 1-based, so index 2 is reported as 3.
        if (s_EnemyLineup.Length <= index || null == s_EnemyLineup[index])
        {
            UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Formation_AttackRobGold", "NoLineup"), (index + 1).ToString()));
            return false;
        }

        int power = HeroWrapper.GetTargetCombatPower(s_EnemyLineup[index], s_EnemyPets);
        int leaderId = 0;
        for (int n = 0; n < s_EnemyLineup[index].Length; n++)
        {
            if (s_EnemyLineup[index][n] == null)
            {
                continue;
            }

            // The same leader match as in SetEnemyAllFormation, using this lineup's entry in
            // s_Leader.
            if (s_Leader[index] == s_EnemyLineup[index][n].index)
            {
                leaderId = s_EnemyLineup[index][n].id;
                break;
            }
        }

        SetEnemyFormation(HeroWrapper.GetTeamHeroInfoByLineup(s_EnemyLineup[index]), leaderId, power);
        // Unlike the first display, a switch also asks the enemy formation to rebuild its list and
        // leader.
        m_EnemyFormation.RefreshHeroListAndLeader();
        return true;
    }


    public virtual void SetEnemyFormation(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId, int fightPower)
    {
        if (null == m_EnemyFormation)
        {
            m_EnemyFormation = UIManager.GetUIFormation();
            m_EnemyFormation.transform.parent = this.transform;
        }

        // While flag 11 is off, the given list is replaced by the six heroes of story fight team
        // 10. Each is paired with the matching slot of lineup 0, so lineup 0 needs at least six
        // entries.
        if (!PlayerData.GetFlagValue(11))
        {
            heroIdList.Clear();
            tbl_StoryFightTeam team = StageWrapper.FindStoryFightTeam(10);

            PELVATIA_OtherPlayerHeroInfo hero1 = new PELVATIA_OtherPlayerHeroInfo();
            hero1.id = team.Hero1;
            hero1.HeroLineup = s_EnemyLineup[0][0];
            heroIdList.Add(hero1);

            PELVATIA_OtherPlayerHeroInfo hero2 = new PELVATIA_OtherPlayerHeroInfo();
            hero2.id = team.Hero2;
            hero2.HeroLineup = s_EnemyLineup[0][1];
            heroIdList.Add(hero2);

            PELVATIA_OtherPlayerHeroInfo hero3 = new PELVATIA_OtherPlayerHeroInfo();
            hero3.id = team.Hero3;
            hero3.HeroLineup = s_EnemyLineup[0][2];
            heroIdList.Add(hero3);

            PELVATIA_OtherPlayerHeroInfo hero4 = new PELVATIA_OtherPlayerHeroInfo();
            hero4.id = team.Hero4;
            hero4.HeroLineup = s_EnemyLineup[0][3];
            heroIdList.Add(hero4);

            PELVATIA_OtherPlayerHeroInfo hero5 = new PELVATIA_OtherPlayerHeroInfo();
            hero5.id = team.Hero5;
            hero5.HeroLineup = s_EnemyLineup[0][4];
            heroIdList.Add(hero5);

            PELVATIA_OtherPlayerHeroInfo hero6 = new PELVATIA_OtherPlayerHeroInfo();
            hero6.id = team.Hero6;
            hero6.HeroLineup = s_EnemyLineup[0][5];
            heroIdList.Add(hero6);
        }

        // The three swaps exchange the first three entries with the last three: [a,b,c,d,e,f]
        // becomes [d,e,f,a,b,c]. The list therefore needs at least six entries.
        PELVATIA_OtherPlayerHeroInfo temp = heroIdList[0];
        heroIdList[0] = heroIdList[3];
        heroIdList[3] = temp;

        temp = heroIdList[1];
        heroIdList[1] = heroIdList[4];
        heroIdList[4] = temp;

        temp = heroIdList[2];
        heroIdList[2] = heroIdList[5];
        heroIdList[5] = temp;

        m_EnemyFormation.PlayerInfoMode(heroIdList, leaderId, UI_PlayerInfo.PlayerInfoType.RobGold);
        m_EnemyFormation.transform.Find("zhengxiing").localPosition = new Vector3(336, -28, 0);
        m_EnemyFormation.SetFormationInRobGold();
        m_EnemyFormation.SetFightPower(fightPower);
    }

    public void ShowEnemyFormation()
    {
        // The slide is relative (-416 over 0.25 s), so calls must alternate with
        // CloseEnemyFormation for the formation to end where it started.
        iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(-416, 0, 0)));

        m_RobGold.ShowBottomUI(true);
    }

    public void CloseEnemyFormation()
    {
        // The mirror of ShowEnemyFormation: +416 over the same 0.25 s, and the panel's bottom UI
        // is hidden.
        iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(416, 0, 0)));
        m_RobGold.ShowBottomUI(false);
    }

    public void InitSimulateStartAttack()
    {
        m_RobGold.InitSimulateStartAttack();
    }
    public void SetTargetIndex(int index)
    {
        // The static rob state is set before the attack panel starts the attack on the given
        // target.
        UI_RobGold.s_RobState = 1;
        m_RobGold.InitStartAttack(index);
    }
    //连续攻击轮数
    public void ContinueAtk(int round)
    {
        m_RobGold.InitContinueAttack(round);
    }

    public void SetSimulateVsInfo(string name1, string name2, int myHonor, int enemyHonor, int round)
    {
        m_RobGold.SetSimulateVsInfo(name1, name2, myHonor, enemyHonor, round);
    }

    public void SetVsInfoNum(string name1, string name2, int totalMoney, int totalJade, int myHonor, int enemyHonor, int itemID)
    {
        m_RobGold.SetVsInfoNum(name1, name2, totalMoney, totalJade, myHonor, enemyHonor, itemID);
    }

    public void SetModelDead(int index)
    {
        // index is the same 0-based slot index that refreshModelAnim uses; the coroutine runs on
        // this component.
        StartCoroutine(m_FormationCtrl.SetModelDead(index));
    }

    public void SetModelRecover(int index, int heroID = 0)
    {
        // Starts FormationCtrl's recovery coroutine for the slot on this component; heroID does
        // not affect it.
        StartCoroutine(m_FormationCtrl.SetModelRecover(index));

        string heroName = null;
        if (heroName != null)
        {
            UIManager.GetCoroutineHost().StartCoroutine(ShowTip(heroName));
        }
    }

    public FormationCtrl GetFormationCtrl()
    {
        return m_FormationCtrl;
    }

    public override void CreateModelCallback()
    {
        // The dead states are applied once right away, and setting the flag afterwards lets Update
        // repeat the check every frame.
        refreshModelAnim();
        m_IsCreated = true;
    }

}
