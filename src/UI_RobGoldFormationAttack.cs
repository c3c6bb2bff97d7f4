/*
 * Runs the attacker's formation screen for the gold raid, in either a real raid or a practice mode
 * chosen by UI_Formation_AttackRobGold.s_AttackMode. Awake reshapes the inherited layout into a
 * clipped, sliding hero panel with three formation-switch buttons. A caller then supplies the 3D
 * formation through SetUIFormation and calls InitHeroData plus one of the Init*Attack methods,
 * which set m_State to 0 (preparation) or 1 (between rounds). The start button leads to attack,
 * which sends the lineup to the server and merges its reply, or to attackSimulate, which builds
 * the enemy from the player's own defence lineups. On success both reach startAttack, which
 * flattens both sides into BattleMember slots, stores the defenders in statics and loads the
 * battle scene. Heal and revive requests change hero HP and death timers through HeroWrapper and
 * tell the formation view to restore models.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extends UI_RobGoldFormation and reuses its hero button list, job buttons, m_Panel, m_Treat and
/// relationship widget. It overrides the hooks for team on/off, treating, reviving and icon refresh
/// so they act on PlayerData.RobGoldAttackTeam.
/// </summary>
public class UI_RobGoldFormationAttack : UI_RobGoldFormation
{
    /// <summary>
    /// Because of `new`, code that reads UI_RobGoldFormation.s_DefLineUp sees a separate field. The
    /// three-row array made here is replaced wholesale by startAttack, so once a battle starts its
    /// length is whatever the defender data had.
    /// </summary>
    public static new NTM_LineUp[][] s_DefLineUp = new NTM_LineUp[3][];
    /// <summary>
    /// Null until startAttack copies the defender pet array into it; it keeps that reference after
    /// this screen is gone.
    /// </summary>
    public static NTM_Pet[] s_DefPets;

    /// <summary>
    /// Container with soft clipping, built in Awake. m_Panel lives inside it, so the slide in
    /// ClickOpenAndClose is cut at its edge, and SetScrollViewDepth reorders its depth.
    /// </summary>
    protected GameObject m_PanelParen;
    /// <summary>
    /// Reparented to the screen root at the end of Awake, so it stays visible outside the clipped
    /// panel.
    /// </summary>
    protected GameObject m_StartAttack;
    protected GameObject m_ContinueAttack;
    /// <summary>
    /// Shown only by InitContinueAttack; its inner 'cheyui' child calls returnBack.
    /// </summary>
    protected GameObject m_Withdraw;

    /// <summary>
    /// Set through SetUIFormation. The start, switch, return, heal and revive paths all call it
    /// directly, so it must be assigned before any of those buttons can be pressed.
    /// </summary>
    protected UI_Formation_AttackRobGold m_Formation;
    /// <summary>
    /// Stays -1 until InitStartAttack stores the raid target. attack sends it to the server, and
    /// startAttack checks it against PlayerData.DriftBottle.
    /// </summary>
    protected int m_TargetIndex = -1;
    /// <summary>
    /// Three button groups in order 0..2, filled in Awake. Index i pairs with the child names
    /// zhen{i+1}_1 and zhen{i+1}_2, which refreshFormation and switchFormation build from i.
    /// </summary>
    protected List<GameObject> m_FormationSwitchBtn = new List<GameObject>();

    protected int m_WithdrawPoint;
    /// <summary>
    /// Revive total rebuilt from zero by every refreshDeadHero call, with the count-based discount
    /// already applied.
    /// </summary>
    protected int m_TotGold;
    /// <summary>
    /// Maps a countdown label to the id of the hero it tracks. refreshDeadHero updates and prunes
    /// it, and Update empties it every frame outside a real raid.
    /// </summary>
    protected Dictionary<UILabel, int> m_DeadHeroDict = new Dictionary<UILabel, int>();

    /// <summary>
    /// 0 is the preparation state, set by InitStartAttack and InitSimulateStartAttack. 1 is the
    /// between-rounds state, set by InitContinueAttack. clickStartAttack and returnBack branch on
    /// this value.
    /// </summary>
    public int m_State;
    /// <summary>
    /// Index 0..2 of the highlighted enemy formation; refreshFormation uses it directly as a list
    /// index.
    /// </summary>
    protected int m_FormationState;
    /// <summary>
    /// Number of formations already beaten; switchFormation refuses any index below it.
    /// </summary>
    protected int m_CurRound;

    /// <summary>
    /// 当前备战阵营按上阵，存活，战力排序
    /// </summary>
    private static int SortHero(NTM_Hero a, NTM_Hero b)
    {
        // Contains and IndexOf both scan the team list by id, so an id that appears twice is
        // ranked by its first slot only.
        bool aon = PlayerData.RobGoldAttackTeam.Contains(a.id);
        bool bon = PlayerData.RobGoldAttackTeam.Contains(b.id);
        int apowere = a.FightPower;
        int bpowere = b.FightPower;

        // Heroes on the attack team always come before heroes off it; heroes off the team use the
        // shared PlayerData ordering.
        if (bon && !aon)
        {
            // A positive result sorts a after b, so a hero off the team goes after one that is on
            // it.
            return 1;
        }
        else if (bon && aon)
        {
            // IndexOf gives the team slot 0..5, which the switches below turn into a rank.
            int aindex = PlayerData.RobGoldAttackTeam.IndexOf(a.id);
            int bindex = PlayerData.RobGoldAttackTeam.IndexOf(b.id);
            // Team slots 0..5 map to ranks 5,3,1,4,2,0, so slot 5 sorts first and slot 0 last
            // among heroes already on the team.
            switch (aindex)
            {
                case 0: aindex = 5; break;
                case 1: aindex = 3; break;
                case 2: aindex = 1; break;
                case 3: aindex = 4; break;
                case 4: aindex = 2; break;
                case 5: aindex = 0; break;
            }
            switch (bindex)
            {
                case 0: bindex = 5; break;
                case 1: bindex = 3; break;
                case 2: bindex = 1; break;
                case 3: bindex = 4; break;
                case 4: bindex = 2; break;
                case 5: bindex = 0; break;
            }
            // A smaller rank sorts first. Example: a in slot 0 (rank 5) and b in slot 2 (rank 1)
            // give 1 < 5, so 1 is returned and a goes after b. The overall order of team slots is
            // 5, 2, 4, 1, 3, 0.
            if (bindex < aindex)  //排序
            {
                return 1;
            }
            else if (bindex == aindex)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else if (!bon && !aon)
        {
            return PlayerData.SortHero(a, b);
        }
        else
        {
            // Only the case where a is on the team and b is not reaches here, so a sorts first.
            return -1;
        }
    }

    /// <summary>
    /// Steps run in this order: anchor the screen widgets, run the base setup, pull the team, job
    /// and hero nodes under m_Panel, clone the formation switch twice, then wrap m_Panel in the
    /// clipped container and shift it off to the left. It ends by wiring the button handlers and
    /// calling refreshFormation, which needs all three switch groups to exist.
    /// </summary>
    protected virtual void Awake()
    {
        // Escape-key handling is locked to this screen until OnDestroy releases it.
        UIManager.s_EscapeHolderClassLock = this.name;

        // The anchors are placed before the hierarchy is rearranged below, so the 'gong/...' paths
        // still resolve while the buttons are under that node.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
                transform.Find("fanhui").GetComponent<UIAnchor>(),
                transform.Find("shuoming").GetComponent<UIAnchor>(),
                transform.Find("gong/chetui_button").GetComponent<UIAnchor>(),
                transform.Find("gong/ksjg_button").GetComponent<UIAnchor>(),
                transform.Find("dazhengying_xiao").GetComponent<UIAnchor>()
            }, gameObject);

        // The base Awake runs after the anchors are set but before these nodes are moved under
        // m_Panel.
        base.Awake();

        // Adds a shade at 0.7 and a background at 0.01 to this object before the panels are
        // rearranged.
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        UIManager.CreateUIBg(-1, gameObject, 0.01f);

        // m_Panel is inherited and is pointed here at the 'gong' node, which holds the buttons
        // until they are moved back to the root at the end of Awake.
        m_Panel = transform.Find("gong").gameObject;

        // Moving this node under m_Panel makes it slide and clip together with the panel.
        transform.Find("duiwuzuhe").parent = m_Panel.transform;

        transform.Find("vs").gameObject.SetActive(true);
        transform.Find("dazhengying_xiao").gameObject.SetActive(true);
        transform.Find("vs/monizhan").gameObject.SetActive(false);

        // Left alignment is set once here; SetVsInfoNum fills in the values later.
        transform.Find("vs/zongzhanli/zzlp1_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("vs/zongzhanli/zzlp2_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("vs/huode/dyzl2_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;

        // Vertical scrolling matches the two-column grid that RefreshHeroIcon lays out.
        m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;

        transform.Find("zhiyebutton").parent = m_Panel.transform;
        // All job filter buttons are shown whatever state the base class left them in.
        for (int i = 0; i < m_JobBtnList.Count; i++)
        {
            m_JobBtnList[i].SetActive(true);
        }

        ///-------阵型窗口-----------
        transform.Find("dazhengying_xiao/zhen_pos").gameObject.SetActive(false);
        // The two position markers are hidden, but the cloned switch groups below still read them
        // as targets.
        transform.Find("dazhengying_xiao/zhen_pos1").gameObject.SetActive(false);
        GameObject formationSwitches = transform.Find("dazhengying_xiao/zhen").gameObject;
        // The number labels and both states of every button are hidden. refreshFormation turns the
        // right ones back on at the end of Awake.
        formationSwitches.transform.Find("1").gameObject.SetActive(false);
        formationSwitches.transform.Find("2").gameObject.SetActive(false);
        formationSwitches.transform.Find("3").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen1_1").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen1_2").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen2_1").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen2_2").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen3_1").gameObject.SetActive(false);
        formationSwitches.transform.Find("zhen_but/zhen3_2").gameObject.SetActive(false);

        //阵型1
        {
            // Only the template's first button is wired here; each clone below wires its own
            // zhen2_1 or zhen3_1.
            UIEventListener.Get(formationSwitches.transform.Find("zhen_but/zhen1_1").gameObject).onClick = switchFormation;
            m_FormationSwitchBtn.Add(formationSwitches.transform.Find("zhen_but").gameObject);
        }

        //阵型2
        for (int i = 1; i < 3; i++)
        {
            // Two copies of the formation-switch widget are made, so there are three buttons in
            // all (index 0..2), matching the three defender formation slots.
            GameObject tempBtn = Instantiate(transform.Find("dazhengying_xiao/zhen").gameObject);
            // The clones are made after the template's children were hidden, so they start with
            // the same hidden states.
            tempBtn.transform.parent = transform.Find("dazhengying_xiao");
            tempBtn.transform.localScale = new Vector3(1, 1, 1);
            // Clone 1 goes to zhen_pos and clone 2 goes to zhen_pos1.
            if (i == 1)
            {
                tempBtn.transform.localPosition = transform.Find("dazhengying_xiao/zhen_pos").localPosition;
            }
            else
            {
                tempBtn.transform.localPosition = transform.Find("dazhengying_xiao/zhen_pos1").localPosition;
            }
            // switchFormation finds the clicked group by this same zhen{i+1}_1 name, so the name
            // and the list index must stay in step.
            UIEventListener.Get(tempBtn.transform.Find("zhen_but/zhen" + (i + 1) + "_1").gameObject).onClick = switchFormation;
            m_FormationSwitchBtn.Add(tempBtn.transform.Find("zhen_but").gameObject);
        }

        formationSwitches = transform.Find("dazhengying_xiao/zhen").gameObject;

        string text1 = GameData.GetLocalText("UI_RobGoldAD", "zhen1");
        // Each group's parent holds a 'zhen' label. Rich text from the localized zhen1..zhen3
        // entries is attached there, in the same 0..2 order as the list.
        RichTextHelper.CreateRichText(m_FormationSwitchBtn[0].transform.parent.Find("zhen").transform.parent, text1, m_FormationSwitchBtn[0].transform.parent.transform.Find("zhen").GetComponent<UILabel>());
        string text2 = GameData.GetLocalText("UI_RobGoldAD", "zhen2");
        RichTextHelper.CreateRichText(m_FormationSwitchBtn[1].transform.parent.transform.Find("zhen").transform.parent, text2, m_FormationSwitchBtn[1].transform.parent.transform.Find("zhen").GetComponent<UILabel>());
        string text3 = GameData.GetLocalText("UI_RobGoldAD", "zhen3");
        RichTextHelper.CreateRichText(m_FormationSwitchBtn[2].transform.parent.transform.Find("zhen").transform.parent, text3, m_FormationSwitchBtn[2].transform.parent.transform.Find("zhen").GetComponent<UILabel>());

        // A soft-clipped parent panel of 800x700 hides m_Panel while it slides; the panel starts
        // shifted left by its own background width.
        m_PanelParen = new GameObject();
        m_PanelParen.name = "PanelParen";
        m_PanelParen.transform.parent = transform;
        m_PanelParen.transform.localScale = new Vector3(1f, 1f, 1f);
        // The container takes m_Panel's position first, so the panel keeps its place on screen
        // once it is zeroed inside the container.
        m_PanelParen.transform.localPosition = m_Panel.transform.localPosition;

        UIPanel panel = m_PanelParen.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.clipRange = new Vector4(0, 0, 800, 700);
        panel.clipOffset = new Vector2(0f, 0f);
        m_Panel.transform.parent = m_PanelParen.transform;
        m_Panel.transform.localPosition = new Vector3(0, 0, 0);

        // Runs after m_Panel has been moved in, so the layer change also reaches the panel's
        // children.
        UICommon.SetLayerWithChild(m_PanelParen, 8);

        int width = m_Panel.transform.Find("bg1/kuang_d").GetComponent<UISprite>().width;
        // The panel is moved left by the background width. ClickOpenAndClose later starts its
        // slide from a fixed x of -346 rather than from this width.
        m_Panel.transform.localPosition = new Vector3(m_Panel.transform.localPosition.x - width, m_Panel.transform.localPosition.y, m_Panel.transform.localPosition.z);

        m_StartAttack = m_Panel.transform.Find("ksjg_button").gameObject;
        // Hidden here; InitStartAttack, InitSimulateStartAttack or InitContinueAttack shows it and
        // sets its labels.
        m_StartAttack.SetActive(false);
        m_StartAttack.transform.Find("sanjiao_icon").gameObject.SetActive(false);
        m_StartAttack.transform.Find("tiaozhan_wenzi").gameObject.SetActive(false);

        // The start and continue buttons are the same object; the Init methods decide how it
        // looks.
        m_ContinueAttack = m_Panel.transform.Find("ksjg_button").gameObject;
        m_ContinueAttack.SetActive(false);

        m_Withdraw = m_Panel.transform.Find("chetui_button").gameObject;
        m_Withdraw.SetActive(false);

        refreshFormation();

        // Only the inner 'cheyui' child takes the click, not the button root.
        UIEventListener.Get(m_Panel.transform.Find("chetui_button/cheyui").gameObject).onClick = (GameObject _obj) =>
        {
            returnBack();
        };
        // The back button goes through the virtual clickReturn, while Escape and the withdraw
        // button call returnBack directly.
        UIEventListener.Get(transform.Find("fanhui/btn_fanhui").gameObject).onClick = clickReturn;
        // The handler is attached to the inner 'ksjg' child, so it still works after the button is
        // reparented below.
        UIEventListener.Get(m_StartAttack.transform.Find("ksjg").gameObject).onClick = clickStartAttack;
        UIEventListener.Get(transform.Find("shuoming/shuoming_icon").gameObject).onClick = clickIntroduction;
        // The help icon is wired and then hidden, so clickIntroduction only runs if something
        // shows the icon again.
        transform.Find("shuoming/shuoming_icon").gameObject.SetActive(false);
        transform.Find("shuoming/shuoming_wenzi").gameObject.SetActive(false);

        // These buttons are moved out of the clipped panel so they stay visible when the panel is
        // closed.
        m_StartAttack.transform.parent = transform;
        m_ContinueAttack.transform.parent = transform;
        m_Withdraw.transform.parent = transform;

        // Other screens that read the shared UI_RobGoldFormation.s_FormationType see RobAtt from
        // this point on.
        UI_RobGoldFormation.s_FormationType = FormationType.RobAtt;
    }

    /// <summary>
    /// Fonts are rebound in Start, after Awake has built and cloned every widget, so the clones get
    /// the font as well.
    /// </summary>
    void Start()
    {
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
    }

    /// <summary>
    /// Writes an empty name whatever the lock holds at that moment.
    /// </summary>
    protected void OnDestroy()
    {
        UIManager.s_EscapeHolderClassLock = string.Empty;
    }

    /// <summary>
    /// Shared by the back button, the withdraw button and Escape. In preparation it destroys the
    /// screen and hands control back to the raid map or, for practice, to the defence formation
    /// screen. Between rounds it first loads the reward UI resource, then either asks the server to
    /// give up (real raid) or closes at once (practice).
    /// </summary>
    private void returnBack()
    {
        // State 0 is the preparation screen and only closes it; any other state means mid-battle,
        // where leaving a real raid needs confirmation and a give-up request.
        if (m_State == 0)                       //备战界面返回
        {
            // Unity delays the actual destruction until the end of the current frame, so the code
            // below still runs on a live object.
            Destroy(gameObject);

            if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
            {
                // Real raid: shows the raid map again and resets its state to 0.
                UIManager.GetRobGold().ShowObjectUI();
                UI_RobGold.s_RobState = 0;
            }
            else if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
            {
                // Practice returns to the defence screen, with rob state 2 and the combo-skip
                // source set to RobDef.
                UI_RobGold.s_RobState = 2;
                UI_SkipComboSkill.s_FromType = FromType.RobDef;

                UIManager.GetRobGoldFormationDefence().gameObject.SetActive(true);
                UIManager.SetDepth(UIManager.GetRobGoldFormationDefence().m_PanelParen);
                // The scroll view's panel depth is set one above its container's depth, so the
                // list draws over the frame.
                UIManager.GetRobGoldFormationDefence().m_PanelParen.transform.Find("gong/xingxi/ScrollView").GetComponent<UIPanel>().depth = UIManager.GetRobGoldFormationDefence().m_PanelParen.GetComponent<UIPanel>().depth + 1;
                UIManager.GetRobGoldFormationDefence().SetScrollViewDepth();

                // With no defence lineups there is nothing to show, so this returns early.
                if (PlayerData.RobGoldDefenseTeam.Count == 0)
                {
                    return;
                }
                List<int> tampRobGoldDefenseTeam = new List<int>();
                // s_State + 1 <= Count is the same as s_State < Count. When that fails, the empty
                // list made just before is kept.
                if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    tampRobGoldDefenseTeam = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];

                int fightPowerDelta = 0;
                if (fightPowerDelta == 0)
                {
                    m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
                    m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
                }
                else
                {
                    m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
                    m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
                    m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                    m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + fightPowerDelta;
                }
            }
        }
        else                                    //战斗界面返回
        {
            // Both branches run only in the callback after UI_PlunderReward's resource has loaded.
            StartCoroutine(UICommon.LoadUIRes(UI_PlunderReward.GetResName(), (() =>
            {
                if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), (() =>
                    {
                        // The escape lock is released while the dialog is open and put back if it
                        // is cancelled.
                        UIManager.s_EscapeHolderClassLock = string.Empty;
                        UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RobGoldFormationAttack", "Retreat1"),
                            GameData.GetLocalText("UI_RobGoldFormationAttack", "Retreat2"),
                            GameData.GetLocalText("UI_RobGoldFormationAttack", "Retreat3"),
                            () =>
                            {
                                // The give-up request is sent only when the player confirms. Its
                                // reply is read as a battle result, and its item changes are
                                // applied.
                                HttpCmd cmd = HttpCmd.CmdGiveupplunder();
                                // Running on UIManager's coroutine host keeps the request alive
                                // even though this screen is destroyed inside its own callback.
                                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                                {
                                    if (ret == HttpResult.Success)
                                    {
                                        PELVATIA_RobGoldBattleResult back = GameJson.ToObject<PELVATIA_RobGoldBattleResult>(strJson);
                                        if (back.rt == (int)HttpResult.Success)
                                        {
                                            // The callback is set before this screen is destroyed,
                                            // so it returns home once the formation has closed.
                                            m_Formation.setCallBack(() =>
                                            {
                                                Battle_Manager.OpenHome();
                                            });
                                            PlayerData.UpdateItemChange(back.ItemChange, strJson);
                                            UIManager.DestroyRobGoldFormationAttack();

                                            // Clears any drift-bottle marking that startAttack
                                            // set, since the raid was given up.
                                            UI_PVPBattleEnd.s_DrifteBottleBattle = -1;
                                        }
                                    }
                                }, 0, 6f, true));
                            }
                            , () =>
                            {
                                UIManager.s_EscapeHolderClassLock = this.name;
                            }
                            );
                    })));
                }
                else
                {
                    // Practice closes at once with no server call. The home callback is set after
                    // the close, on the formation view that is still referenced.
                    UIManager.DestroyRobGoldFormationAttack();

                    m_Formation.setCallBack(() =>
                    {
                        Battle_Manager.OpenHome();
                    });
                }
            })));
        }
    }

    /// <summary>
    /// Runs every frame. It re-registers Escape and, outside real raids, clears the dead-hero
    /// labels.
    /// </summary>
    void Update()
    {
        // The escape callback is set again every frame.
        UIManager.SetEscapeCallback<UI_RobGoldFormationAttack>(() =>
        {
            returnBack();
        });

        // In practice mode all pending dead-hero labels are cleared every frame, because heroes
        // are never shown as dead there.
        if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
        {
        }
        else if (m_DeadHeroDict.Count > 0)
        {
            // Each label's parent is the countdown group. Hiding it and showing the 'mingzi',
            // 'xingxing' and 'info' siblings brings back the normal icon.
            foreach (KeyValuePair<UILabel, int> pair in m_DeadHeroDict)
            {
                pair.Key.transform.parent.gameObject.SetActive(false);
                pair.Key.transform.parent.parent.Find("mingzi").gameObject.SetActive(true);
                pair.Key.transform.parent.parent.Find("xingxing").gameObject.SetActive(true);
                pair.Key.transform.parent.parent.Find("info").gameObject.SetActive(true);
            }
            // Cleared after the loop, because a dictionary cannot change while it is being
            // enumerated.
            m_DeadHeroDict.Clear();
        }
    }

    protected virtual void clickReturn(GameObject _obj)
    {
        returnBack();
    }

    /// <summary>
    /// Needs all three entries of m_FormationSwitchBtn from Awake. The selected index comes only
    /// from m_FormationState.
    /// </summary>
    protected void refreshFormation()
    {
        m_FormationSwitchBtn[0].transform.Find("zhen1_1").gameObject.SetActive(true);
        m_FormationSwitchBtn[0].transform.Find("zhen1_2").gameObject.SetActive(false);
        m_FormationSwitchBtn[1].transform.Find("zhen2_1").gameObject.SetActive(true);
        m_FormationSwitchBtn[1].transform.Find("zhen2_2").gameObject.SetActive(false);
        m_FormationSwitchBtn[2].transform.Find("zhen3_1").gameObject.SetActive(true);
        m_FormationSwitchBtn[2].transform.Find("zhen3_2").gameObject.SetActive(false);
        // Resets all three buttons to normal, then highlights the selected one; m_FormationState
        // must be 0..2.
        m_FormationSwitchBtn[m_FormationState].transform.Find("zhen" + (m_FormationState + 1) + "_1").gameObject.SetActive(false);
        m_FormationSwitchBtn[m_FormationState].transform.Find("zhen" + (m_FormationState + 1) + "_2").gameObject.SetActive(true);
    }

    /// <summary>
    /// State 0 starts a new raid or practice fight. State 1 hands the battle a rebuilt attacker
    /// lineup between rounds. Any other state does nothing.
    /// </summary>
    protected virtual void clickStartAttack(GameObject _obj)
    {
        if (m_State == 0)  //进攻 开始备战
        {
            if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
            {
                attack();
            }
            else if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
            {
                attackSimulate();
            }
            // Set right after the call whichever mode ran, even when attack or attackSimulate then
            // stops on a failed check.
            UI_RobGold.s_backFromBattle = true;
        }
        else if (m_State == 1)  //开始战斗
        {
            // When the fight continues, members are rebuilt from the current team, with dead
            // heroes skipped outside practice mode.
            BattleMember[] members = new BattleMember[6];
            bool canAttack = false;
            if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
            {
                // Practice mode may always continue; a real raid needs at least one living hero on
                // the team.
                canAttack = true;
            }
            for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
            {
                if (HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]) != null)//有英雄
                {
                    // In practice mode neither HP branch applies, so every hero that exists is
                    // added whatever its HP.
                    if (HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).HP > 0 && UI_Formation_AttackRobGold.s_AttackMode != (int)FormationAttackMode.FormationOfSimulate)//有英雄血量大于0
                    {
                        canAttack = true;
                    }
                    else if (HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).HP <= 0 && UI_Formation_AttackRobGold.s_AttackMode != (int)FormationAttackMode.FormationOfSimulate)
                    {
                        continue;
                    }
                }

                // An id of 0 or less marks an empty slot and leaves members[i] null. The member is
                // built from the hero's index, not its id.
                if (PlayerData.RobGoldAttackTeam[i] > 0)
                {
                    members[i] = Battle_Manager.CreateBattleMember(HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).index);
                }
            }
            if (canAttack)
            {
                // Members keep their team slot positions, with null for empty or skipped slots.
                // The screen is then destroyed so the battle continues.
                BattleMain.ChangeAttackLineup(members);
                Destroy(this.gameObject);
            }
            else
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive"));
            }
        }
    }

    /// <summary>
    /// Finds the clicked group by comparing the clicked object with each group's zhen{i+1}_1 child.
    /// </summary>
    protected void switchFormation(GameObject obj)
    {
        for (int i = 0; i < m_FormationSwitchBtn.Count; ++i)
        {
            if (m_FormationSwitchBtn[i].transform.Find("zhen" + (i + 1) + "_1").gameObject == obj)
            {//选择的第几个阵
                // Formations that come before the current round are already won and cannot be
                // picked again.
                if (i < m_CurRound)
                {
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "WinAlready"));
                }
                else if (m_Formation.SwitchEnemyLineup(i))
                {
                    m_FormationState = i;
                    refreshFormation();
                }
            }
        }
    }

    /// <summary>
    /// Builds a practice fight entirely on the client, pitting the player's attack team against the
    /// player's own defence lineups, with no server call.
    /// </summary>
    private void attackSimulate()
    {
        bool canAttack = false;
        // Practice needs only one team slot that resolves to a hero; HP is not checked.
        for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
        {
            if (HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]) != null)
            {
                canAttack = true;
                break;
            }
        }
        if (!canAttack)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive"));
            return;
        }

        PELVATIA_RobGoldAttack robGoldAttack = new PELVATIA_RobGoldAttack();
        // The practice fight always runs with seed 0.
        robGoldAttack.BattleSeed = 0;
        robGoldAttack.lineupattacker = new PELVATIA_TargetInfo();

        #region attacker
        robGoldAttack.lineupattacker.ActiveStar = PlayerData.ActiveStar;

        // Leader keeps its default value when no leader is set (id 0 or less).
        if (PlayerData.RobGoldAttackTeamLeader > 0)
        {
            // The id is turned into the hero's index, which is what startAttack compares Leader
            // against for each lineup entry.
            robGoldAttack.lineupattacker.Leader = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader).index;
        }

        // The pet array keeps the pet lineup's length and slot order. Slots holding 0 or less stay
        // null.
        robGoldAttack.lineupattacker.Pets = new NTM_Pet[PlayerData.PetLineup.Count];
        for (int i = 0; i < PlayerData.PetLineup.Count; ++i)
        {
            if (PlayerData.PetLineup[i] > 0)
            {
                robGoldAttack.lineupattacker.Pets[i] = HeroWrapper.GetPetByIndex(PlayerData.PetLineup[i]);
            }
        }

        robGoldAttack.lineupattacker.lineup = new NTM_LineUp[6];
        // Assumes RobGoldAttackTeam has at least six entries.
        for (int i = 0; i < 6; ++i)
        {
            if (PlayerData.RobGoldAttackTeam[i] > 0)
            {
                // The boolean differs by side: true for attackers here, false for the defence rows
                // below.
                robGoldAttack.lineupattacker.lineup[i] = HeroWrapper.GetHeroLineupInfo(PlayerData.RobGoldAttackTeam[i], true);
            }
        }
        #endregion

        #region defenser
        robGoldAttack.lineupdefender = new PELVATIA_DefTargetInfo();
        // Practice uses all of the player's own defence lineups as the enemy, one row each.
        robGoldAttack.lineupdefender.lineup = new NTM_LineUp[PlayerData.RobGoldDefenseTeam.Count][];
        robGoldAttack.lineupdefender.Pets = HeroWrapper.GetPetLineup().ToArray();
        for (int j = 0; j < PlayerData.RobGoldDefenseTeam.Count; j++)
        {
            robGoldAttack.lineupdefender.lineup[j] = new NTM_LineUp[6];
            for(int i = 0; i < 6; ++i)
            {
                // Six entries are read from each defence row, so every row must hold at least six.
                if (PlayerData.RobGoldDefenseTeam[j][i] > 0)
                {
                    robGoldAttack.lineupdefender.lineup[j][i] = HeroWrapper.GetHeroLineupInfo(PlayerData.RobGoldDefenseTeam[j][i], false);
                }
            }
        }

        // This replaces the pets set a few lines above with the player's current pet lineup.
        robGoldAttack.lineupdefender.Pets = new NTM_Pet[PlayerData.PetLineup.Count];
        for (int i = 0; i < PlayerData.PetLineup.Count; ++i)
        {
            if (PlayerData.PetLineup[i] > 0)
            {
                robGoldAttack.lineupdefender.Pets[i] = HeroWrapper.GetPetByIndex(PlayerData.PetLineup[i]);
            }
        }

        robGoldAttack.lineupdefender.ActiveStar = PlayerData.ActiveStar;

        // One entry per defence leader, in order. startAttack reads Leader[row] for each defence
        // row, so this list must be at least as long as RobGoldDefenseTeam.
        robGoldAttack.lineupdefender.Leader = new int[PlayerData.RobGoldDefenseTeamLeader.Count];
        for (int i = 0; i < PlayerData.RobGoldDefenseTeamLeader.Count; i++)
        {
            if (PlayerData.RobGoldDefenseTeamLeader[i] > 0)
            {
                robGoldAttack.lineupdefender.Leader[i] = HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeamLeader[i]).index;
            }
        }
        #endregion

        // Passed as a simulate campaign, so startAttack resets the drift-bottle marker to -1.
        startAttack(robGoldAttack, CampaignType.CAMPAIGN_TYPE_SIMULATE);
    }

    /// <summary>
    /// All checks and the raid request run inside the callback given to SendCmdHeroOnBattle, so
    /// they happen only after the formation has been sent.
    /// </summary>
    protected void attack()
    {
        m_Formation.SendCmdHeroOnBattle(() =>
        {
            // With RobGoldCourse1 set, the raid costs coins based on the level of hero index 1; if there
            // are too few coins, the player is sent to the buy-coins screen.
            if (PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse1) && GameData.GetRobGoldConsume(HeroWrapper.GetHeroByIndex(1).level) > PlayerData.Coin)
            {
                UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
                return;
            }

            // A real raid needs at least one team hero that is alive.
            bool canAttack = false;
            for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
            {
                if (HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]) != null && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).HP > 0)
                {
                    canAttack = true;
                    break;
                }
            }
            if (!canAttack)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive"));
                return;
            }

            // The reply supplies rt, item changes, the battle seed, the defender lineups and the
            // attacker tags. Its attacker lineup is replaced below with local data.
            HttpCmd cmd = HttpCmd.CmdPlunderrequest(m_TargetIndex);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
            {
                Debug.Log("CmdPlunderrequest: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_RobGoldAttack robGoldAttack = GameJson.ToObject<PELVATIA_RobGoldAttack>(strJson);

                    // Overrides from any earlier fight are cleared first, so only this fight's
                    // names apply.
                    SkillWrapper.ClearEnemySkillNameChangeList();
                    // Only the first defender lineup has its enemy skill-name overrides
                    // registered.
                    for (int i = 0; i < robGoldAttack.lineupdefender.lineup[0].Length; i++)
                    {
                        if (robGoldAttack.lineupdefender.lineup[0][i] != null && robGoldAttack.lineupdefender.lineup[0][i].SkillName != null)
                        {
                            SkillWrapper.AddEnemySkillNameChange(robGoldAttack.lineupdefender.lineup[0][i].id, robGoldAttack.lineupdefender.lineup[0][i].SkillName);
                        }
                        if (robGoldAttack.lineupdefender.lineup[0][i] != null && robGoldAttack.lineupdefender.lineup[0][i].SkillNameEx != null)
                        {
                            // SkillNameEx is keyed by the morph id looked up from the hero id and
                            // SuperClass, not by the hero id itself.
                            tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(robGoldAttack.lineupdefender.lineup[0][i].id, robGoldAttack.lineupdefender.lineup[0][i].SuperClass);
                            SkillWrapper.AddEnemySkillNameChange(info.MorphID, robGoldAttack.lineupdefender.lineup[0][i].SkillNameEx);
                        }
                    }

                    // Server tags are copied out before lineupattacker is replaced with one
                    // rebuilt from local data.
                    Dictionary<string, int> temptags = new Dictionary<string, int>();
                    // Tags must be present in the reply, since its Keys are read directly.
                    foreach (string t in robGoldAttack.lineupattacker.Tags.Keys)
                    {
                        temptags.Add(t, robGoldAttack.lineupattacker.Tags[t]);
                    }
                    robGoldAttack.lineupattacker = new PELVATIA_TargetInfo();
                    robGoldAttack.lineupattacker.ActiveStar = PlayerData.ActiveStar;
                    robGoldAttack.lineupattacker.Tags = temptags;
                    if (PlayerData.RobGoldAttackTeamLeader > 0)
                    {
                        robGoldAttack.lineupattacker.Leader = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader).index;
                    }

                    robGoldAttack.lineupattacker.Pets = new NTM_Pet[PlayerData.PetLineup.Count];
                    for (int i = 0; i < PlayerData.PetLineup.Count; ++i)
                    {
                        if (PlayerData.PetLineup[i] > 0)
                        {
                            robGoldAttack.lineupattacker.Pets[i] = HeroWrapper.GetPetByIndex(PlayerData.PetLineup[i]);
                        }
                    }

                    // The attacker lineup is built from local team data with the same steps as
                    // attackSimulate.
                    robGoldAttack.lineupattacker.lineup = new NTM_LineUp[6];
                    for (int i = 0; i < 6; ++i)
                    {
                        // As in attackSimulate, the team list must hold at least six entries.
                        if (PlayerData.RobGoldAttackTeam[i] > 0)
                        {
                            robGoldAttack.lineupattacker.lineup[i] = HeroWrapper.GetHeroLineupInfo(PlayerData.RobGoldAttackTeam[i], true);
                        }
                    }

                    // When RobGoldCourse1 is off, the server's defenders are replaced by the fixed story
                    // team 10 as a single lineup.
                    if (!PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse1))
                    {
                        Debug.LogError("rob attack course");
                        PELVATIA_DefTargetInfo courseLineUp = new PELVATIA_DefTargetInfo();
                        courseLineUp.lineup = new NTM_LineUp[1][];
                        // Story team 10 supplies up to six hero ids with levels. Each present hero
                        // gets star 1, empty equipment and badge arrays, and skills 0..3 at level
                        // 1, with 4..7 left at 0.
                        tbl_StoryFightTeam storyFightTeam = StageWrapper.FindStoryFightTeam(10);
                        courseLineUp.lineup[0] = new NTM_LineUp[6];
                        // Hero1..Hero6 fill positions 0..5. A hero id of 0 or less leaves its slot
                        // null.
                        if (storyFightTeam.Hero1 > 0)
                        {
                            courseLineUp.lineup[0][0] = new NTM_LineUp();
                            courseLineUp.lineup[0][0].id = storyFightTeam.Hero1;
                            courseLineUp.lineup[0][0].level = storyFightTeam.LV1;
                            courseLineUp.lineup[0][0].SkillLevel = new int[8];
                            courseLineUp.lineup[0][0].Star = 1;
                            courseLineUp.lineup[0][0].Equipids = new int[6];
                            courseLineUp.lineup[0][0].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][0].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][0].Badge = new int[1][];
                            courseLineUp.lineup[0][0].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][0].SkillLevel[i] = 1;
                            }
                        }
                        if (storyFightTeam.Hero2 > 0)
                        {
                            courseLineUp.lineup[0][1] = new NTM_LineUp();
                            courseLineUp.lineup[0][1].id = storyFightTeam.Hero2;
                            courseLineUp.lineup[0][1].level = storyFightTeam.LV2;
                            courseLineUp.lineup[0][1].SkillLevel = new int[8];
                            courseLineUp.lineup[0][1].Star = 1;
                            courseLineUp.lineup[0][1].Equipids = new int[6];
                            courseLineUp.lineup[0][1].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][1].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][1].Badge = new int[1][];
                            courseLineUp.lineup[0][1].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][1].SkillLevel[i] = 1;
                            }
                        }
                        if (storyFightTeam.Hero3 > 0)
                        {
                            courseLineUp.lineup[0][2] = new NTM_LineUp();
                            courseLineUp.lineup[0][2].id = storyFightTeam.Hero3;
                            courseLineUp.lineup[0][2].level = storyFightTeam.LV3;
                            courseLineUp.lineup[0][2].SkillLevel = new int[8];
                            courseLineUp.lineup[0][2].Star = 1;
                            courseLineUp.lineup[0][2].Equipids = new int[6];
                            courseLineUp.lineup[0][2].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][2].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][2].Badge = new int[1][];
                            courseLineUp.lineup[0][2].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][2].SkillLevel[i] = 1;
                            }
                        }
                        if (storyFightTeam.Hero4 > 0)
                        {
                            courseLineUp.lineup[0][3] = new NTM_LineUp();
                            courseLineUp.lineup[0][3].id = storyFightTeam.Hero4;
                            courseLineUp.lineup[0][3].level = storyFightTeam.LV4;
                            courseLineUp.lineup[0][3].SkillLevel = new int[8];
                            courseLineUp.lineup[0][3].Star = 1;
                            courseLineUp.lineup[0][3].Equipids = new int[6];
                            courseLineUp.lineup[0][3].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][3].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][3].Badge = new int[1][];
                            courseLineUp.lineup[0][3].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][3].SkillLevel[i] = 1;
                            }
                        }
                        if (storyFightTeam.Hero5 > 0)
                        {
                            courseLineUp.lineup[0][4] = new NTM_LineUp();
                            courseLineUp.lineup[0][4].id = storyFightTeam.Hero5;
                            courseLineUp.lineup[0][4].level = storyFightTeam.LV5;
                            courseLineUp.lineup[0][4].SkillLevel = new int[8];
                            courseLineUp.lineup[0][4].Star = 1;
                            courseLineUp.lineup[0][4].Equipids = new int[6];
                            courseLineUp.lineup[0][4].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][4].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][4].Badge = new int[1][];
                            courseLineUp.lineup[0][4].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][4].SkillLevel[i] = 1;
                            }
                        }
                        if (storyFightTeam.Hero6 > 0)
                        {
                            courseLineUp.lineup[0][5] = new NTM_LineUp();
                            courseLineUp.lineup[0][5].id = storyFightTeam.Hero6;
                            courseLineUp.lineup[0][5].level = storyFightTeam.LV6;
                            courseLineUp.lineup[0][5].SkillLevel = new int[8];
                            courseLineUp.lineup[0][5].Star = 1;
                            courseLineUp.lineup[0][5].Equipids = new int[6];
                            courseLineUp.lineup[0][5].Equips = new NTM_Equipment[6];
                            courseLineUp.lineup[0][5].Badges = new NTM_Badge[3][];
                            courseLineUp.lineup[0][5].Badge = new int[1][];
                            courseLineUp.lineup[0][5].Badge[0] = new int[1];
                            for (int i = 0; i < 4; ++i)
                            {
                                courseLineUp.lineup[0][5].SkillLevel[i] = 1;
                            }
                        }
                        // Leader is given as a hero id here, while startAttack compares it with
                        // each member's index.
                        courseLineUp.Leader = new int[3];
                        // Only Leader[0] is set and entries 1 and 2 stay 0; this single-row lineup
                        // only ever reads entry 0.
                        courseLineUp.Leader[0] = storyFightTeam.Hero1;
                        // the story team enters at full health (a plunder leaves out heroes at 0%)
                        foreach (NTM_LineUp hero in courseLineUp.lineup[0])
                        {
                            if (hero != null)
                            {
                                hero.HP = 100;
                            }
                        }
                        // Replaces the server's defender object as a whole with this one.
                        robGoldAttack.lineupdefender = courseLineUp;
                    }

                    // rt 1 means the target cannot be robbed; only rt 0 applies item changes and
                    // starts the battle.
                    if (robGoldAttack.rt == 1)
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "CannotRob"));
                    }
                    else if (robGoldAttack.rt == (int)HttpResult.Success)
                    {
                        // Item changes are applied from the same reply text before the battle
                        // scene loads.
                        PlayerData.UpdateItemChange(robGoldAttack.ItemChange, strJson);
                        startAttack(robGoldAttack, CampaignType.CAMPAIGN_TYPE_PLUNDER);
                    }
                }
            }, 0, 6f, true));
        });
    }

    /// <summary>
    /// Flattens both sides into one BattleMember array, decodes tag levels, builds three pet slots
    /// per side, then hands everything to CampaignMain and loads the siege battle scene. attack
    /// calls it as a plunder and attackSimulate as a simulate fight.
    /// </summary>
    private void startAttack(PELVATIA_RobGoldAttack robGoldAttack, CampaignType type)
    {
        int len = 0;
 
        // These statics keep the defender lineups and pets after this screen is destroyed, so the
        // battle scene can still read them.
        s_DefLineUp = robGoldAttack.lineupdefender.lineup;

        s_DefPets = robGoldAttack.lineupdefender.Pets;
  
        // Slots 0..5 are the attacker; each defender lineup adds six more. Example: three defender
        // lineups give 6 + 3*6 = 24 members, and slot 14 is lineup (14-6)/6 = 1, position (14-6)%6
        // = 2.
        len = 6 + robGoldAttack.lineupdefender.lineup.Length * 6;
        // Empty slots stay null, so the battle receives fixed positions rather than a packed list.
        BattleMember[] members = new BattleMember[len];
        for (int i = 0; i < len; ++i)
        {
            NTM_LineUp info = null;
            if (i < 6)
            {
                info = robGoldAttack.lineupattacker.lineup[i];
            }
            else
            {
                info = robGoldAttack.lineupdefender.lineup[(i - 6) / 6][(i - 6) % 6];
            }
            if (info != null)
            {
                BattleMember member = new BattleMember();
   
                if (i < 6) 
                {
                    // An attacker with HP <= 0 leaves its slot null and never enters battle;
                    // defenders are not filtered this way.
                    if (info.HP <= 0)
                    {
                        continue;
                    }
                    // Marks the member whose hero index matches the attacker leader.
                    if (info.index == robGoldAttack.lineupattacker.Leader)
                    {
                        member.Leader = 1;
                    }
                    // Every attacker gets the attacker side's ActiveStar. The member is stored in
                    // the array before InitBattleMember fills it.
                    member.ActiveStar = robGoldAttack.lineupattacker.ActiveStar;
                    members[i] = member;
                    // The last argument is false for attackers and true for defenders.
                    InitBattleMember(member, info, false);

                    // Tags are converted again for each member, so each member gets its own
                    // five-entry lists.
                    foreach (KeyValuePair<int, int> pair in GlobalTools.ConvDicToDic<int>(robGoldAttack.lineupattacker.Tags))
                    {
                        int preTagValue = pair.Value;
                        // Tags.Add throws if a key is already present, so each key must appear
                        // only once in the converted dictionary.
                        members[i].Tags.Add(pair.Key, new List<int> { 0, 0, 0, 0, 0 });
                        for (int k = 0; k < 5; ++k)
                        {
                            // Each tag value packs five 6-bit fields, lowest bits first; a
                            // non-zero field is shifted right by 4, so only its top two bits
                            // (0..3) are kept. Example: 0x30 | (0x10 << 6) = 1072 gives { 3, 1, 0,
                            // 0, 0 }.
                            int value = preTagValue & 0x3F;
                            if (value > 0)
                            {
                                value = value >> 4;
                                members[i].Tags[pair.Key][k] = value;
                            }
                            preTagValue = preTagValue >> 6;
                        }
                    }
                }
                else 
                {
                    // Leader is indexed per defender lineup, so it must have at least as many
                    // entries as lineup has rows.
                    if (info.index == robGoldAttack.lineupdefender.Leader[(i - 6) / 6])
                    {
                        member.Leader = 1;
                    }
                    // Every defender gets the defender side's single ActiveStar, whichever row it
                    // is in.
                    member.ActiveStar = robGoldAttack.lineupdefender.ActiveStar;
                    members[i] = member;
                    InitBattleMember(member, info, true);

                    foreach (KeyValuePair<int, int> pair in GlobalTools.ConvDicToDic<int>(robGoldAttack.lineupattacker.Tags))
                    {
                        // Defender members are also decoded from the attacker's Tags, so both
                        // sides get the same tag levels.
                        int preTagValue = pair.Value;
                        members[i].Tags.Add(pair.Key, new List<int> { 0, 0, 0, 0, 0 });
                        for (int k = 0; k < 5; ++k)
                        {
                            int value = preTagValue & 0x3F;
                            if (value > 0)
                            {
                                value = value >> 4;
                                members[i].Tags[pair.Key][k] = value;
                            }
                            preTagValue = preTagValue >> 6;
                        }
                    }
                }
            }
        }

        //宠物
        NTM_Pet[][] pets = new NTM_Pet[2][];
        // Each side always gets exactly three pet slots; extra pets are dropped and missing ones
        // stay null.
        pets[0] = new NTM_Pet[3];
        // Null and short pet arrays both leave the remaining slots null.
        NTM_Pet[] attackPets = robGoldAttack.lineupattacker.Pets;
        if (attackPets == null)
        {
            pets[0][0] = null;
            pets[0][1] = null;
            pets[0][2] = null;
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                if (i < attackPets.Length)
                {
                    pets[0][i] = attackPets[i];
                }
                else
                {
                    pets[0][i] = null;
                }
            }
        }

        pets[1] = new NTM_Pet[3];
        NTM_Pet[] defPets = robGoldAttack.lineupdefender.Pets;
        if (defPets == null)
        {
            pets[1][0] = null;
            pets[1][1] = null;
            pets[1][2] = null;
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                if (i < defPets.Length)
                {
                    pets[1][i] = defPets[i];
                }
                else
                {
                    pets[1][i] = null;
                }
            }
        }

        // The formation is sent again with no callback before the battle starts, so it is saved
        // without waiting for a reply.
        m_Formation.SendCmdHeroOnBattle(null);
        // Members, campaign type, seed and pets are all passed in before the scene load that
        // follows.
        CampaignMain.Instance.SetInitialInfo(members, type, robGoldAttack.BattleSeed, pets);

        UIManager.AddLastUI<UI_RobGold>();
        // The scene is loaded after CampaignMain has its data, so the battle can read it once the
        // scene is up.
        StageWrapper.LoadBattleScene("LV_Battle_siege", true);

        // Only a real plunder of a target in DriftBottle marks the battle for the drift-bottle
        // result; every other battle resets it to -1.
        if (type == CampaignType.CAMPAIGN_TYPE_PLUNDER && PlayerData.DriftBottle.ContainsKey(m_TargetIndex))
        {
            UI_PVPBattleEnd.s_DrifteBottleBattle = m_TargetIndex;
        }
        else
        {
            UI_PVPBattleEnd.s_DrifteBottleBattle = -1;
        }
    }

    /// <summary>
    /// Adds or overwrites an entry, so one label tracks only the hero id it was most recently
    /// given.
    /// </summary>
    private void AddDeadHero(UILabel lbl, int id)
    {
        if (m_DeadHeroDict.ContainsKey(lbl))
        {
            m_DeadHeroDict[lbl] = id;
        }
        else
        {
            m_DeadHeroDict.Add(lbl, id);
        }
    }

    /// <summary>
    /// Walks every tracked label. A revived hero (HP &gt; 0) has its icon restored and its team
    /// model recovered, and its label is queued for removal. A hero still down has its countdown
    /// and revive price updated and is added to m_TotGold.
    /// </summary>
    private void refreshDeadHero()
    {
        // Labels to drop once the loop has finished.
        List<UILabel> list = new List<UILabel>();

        m_TotGold = 0;

        int aliveNum = 0;
        foreach (KeyValuePair<UILabel, int> pair in m_DeadHeroDict)
        {
            long curTime = GlobalTools.GetNowTime();

            // HP above 0 counts as revived, however the hero came back.
            if (HeroWrapper.GetHeroByID(pair.Value).HP > 0)
            {
                pair.Key.transform.parent.gameObject.SetActive(false);
                pair.Key.transform.parent.parent.Find("mingzi").gameObject.SetActive(true);
                pair.Key.transform.parent.parent.Find("xingxing").gameObject.SetActive(true);
                pair.Key.transform.parent.parent.Find("info").gameObject.SetActive(true);

                // The hero id is read from the name of the icon two levels above the label, not
                // from the dictionary value.
                int heroID = int.Parse(pair.Key.transform.parent.parent.name);
                BattleObject BO = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(heroID, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
                for(int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
                {
                    if (PlayerData.RobGoldAttackTeam[i] == heroID)
                    {
                        // A revived hero's label is dropped only when the formation view exists
                        // and the hero is on the attack team. Otherwise the label stays and is
                        // checked again on the next call.
                        if (m_Formation.IsCreated())
                        {
                            m_Formation.SetModelRecover(i,0);
                            list.Add(pair.Key);
                        }
                        break;
                    }
                }
            }
            else
            {
                //计时
                int min = GlobalTools.GetSpanTimeMin(HeroWrapper.GetHeroByID(pair.Value).DeadCD);
                // From one hour up the label shows hours and minutes; below that it shows minutes
                // and seconds worked out from the remaining seconds.
                if (min >= 60)
                {
                    // Example: 135 minutes passes 2 and 15 to the TimeLeft1 format.
                    pair.Key.text = string.Format(GameData.GetLocalText("UI_RobGoldFormationAttack", "TimeLeft1"), min / 60, min % 60);
                }
                else
                {
                    // Below an hour the remaining seconds are split into minutes and seconds: 330
                    // seconds passes 5 and 30.
                    int sec = GlobalTools.GetSpanTimeSec(HeroWrapper.GetHeroByID(pair.Value).DeadCD);
                    pair.Key.text = string.Format(GameData.GetLocalText("UI_RobGoldFormationAttack", "TimeLeft2"), sec / 60, sec % 60);
                }
                NGuiHelper.SetLabelFont(pair.Key, 1, Color.black, "FZHTJW");

                // Revive cost is two per started minute left: 59 minutes shows (59+1)*2 = 120, and
                // 0 minutes still costs 2.
                pair.Key.transform.parent.transform.Find("zhiyu_button/shuzhi").GetComponent<UILabel>().text = ((min + 1) * 2).ToString();
                NGuiHelper.SetLabelFont(pair.Key.transform.parent.transform.Find("zhiyu_button/shuzhi").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");

                // Each hero still down adds its own price. aliveNum counts these heroes, and the
                // discount below uses that count.
                m_TotGold += (min + 1) * 2;
                aliveNum++;
            }
        }

        // The total is discounted by how many heroes are still down: 10/10 for one, 9/10 for 2-3,
        // 8/10 for 4-7, 7/10 for more. Example: 4 heroes totalling 50 cost ceil(50*8/10) = 40.
        if (m_TotGold > 0)
        {
            int percent = 10;
            if (aliveNum > 7)
            {
                percent = 7;
            }
            else if (aliveNum > 3)
            {
                percent = 8;
            }
            else if (aliveNum > 1)
            {
                percent = 9;
            }
            m_TotGold = (int)Mathf.Ceil(((float)m_TotGold * percent) / 10);
        }

        // Revived labels are removed after the loop, because removing entries during the foreach
        // would break the enumeration.
        foreach (UILabel key in list)
        {
            m_DeadHeroDict.Remove(key);
        }
    }

    /// <summary>
    /// Shows the start button as free and sets the preparation state. No target is stored, so
    /// m_TargetIndex keeps its value.
    /// </summary>
    public void InitSimulateStartAttack()
    {
        m_StartAttack.SetActive(true);

        m_StartAttack.transform.Find("shuzhi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Pubs_New", "Free");
        m_StartAttack.transform.Find("zhandou").gameObject.SetActive(false);
        m_StartAttack.transform.Find("money").gameObject.SetActive(true);

        m_State = 0;
    }

    /// <summary>
    /// Shows the coin price when RobGoldCourse1 is set, or free otherwise, which matches the coin
    /// check in attack. It then stores the raid target and sets the preparation state.
    /// </summary>
    public virtual void InitStartAttack(int index)
    {
        m_StartAttack.SetActive(true);

        if (PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse1))
        {
            m_StartAttack.transform.Find("shuzhi").GetComponent<UILabel>().text = GameData.GetRobGoldConsume(HeroWrapper.GetHeroByIndex(1).level).ToString();
        }
        else
        {
            m_StartAttack.transform.Find("shuzhi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Pubs_New", "Free");
        }
        m_StartAttack.transform.Find("zhandou").gameObject.SetActive(false);
        m_StartAttack.transform.Find("money").gameObject.SetActive(true);

        m_TargetIndex = index;

        m_State = 0;
    }

    /// <summary>
    /// Switches the shared start button to its continue look and shows withdraw with a retreat or
    /// end-battle label depending on mode. It also hides the back button and sets state 1, so the
    /// next click runs the between-rounds branch of clickStartAttack.
    /// </summary>
    public void InitContinueAttack(int round)
    {
        m_ContinueAttack.transform.Find("shuzhi").gameObject.SetActive(false);
        m_ContinueAttack.transform.Find("money").gameObject.SetActive(false);
        m_ContinueAttack.transform.Find("ksjg_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormationAttack", "GoOnAttack");
        m_ContinueAttack.transform.Find("zhandou").gameObject.SetActive(true);
        m_ContinueAttack.transform.Find("money").gameObject.SetActive(false);

        if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
        {
            m_Withdraw.transform.Find("jieshu").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "Retreat");
        }
        else
        {
            m_Withdraw.transform.Find("jieshu").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormationAttack", "EndBattle");
        }

        m_ContinueAttack.SetActive(true);
        m_Withdraw.SetActive(true);
        // With the back button hidden, the screen can only be left through withdraw or Escape, and
        // both call returnBack.
        transform.Find("fanhui").gameObject.SetActive(false);

        m_State = 1;

        // round is 1-based; the formation index and the won-round count are 0-based.
        m_FormationState = round - 1;
        // Example: round 2 highlights formation 1 and makes switchFormation refuse formation 0.
        m_CurRound = round - 1;
        refreshFormation();
    }

    public void SetUIFormation(UI_Formation_AttackRobGold formation)
    {
        m_Formation = formation;
    }

    /// <summary>
    /// Button names hold hero ids. Only the first button whose name matches has its tick toggled,
    /// and int.Parse throws on any name that is not a number.
    /// </summary>
    public void SetHeroOnOrOff(int id, bool isOn)
    {
        for (int i = 0; i < m_HeroBtnList.Count; ++i)
        {
            if (int.Parse(m_HeroBtnList[i].name) == id)
            {
                m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(isOn);
                break;
            }
        }
    }

    protected override void OpenRelationShip(GameObject go)
    {
        if (PlayerData.RobGoldAttackTeam != null)
        {
            List<int> heroTeamList = new List<int>();

            if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
            {
                heroTeamList = PlayerData.RobGoldAttackTeam;
            }
            else
            {
                // Outside practice, a slot keeps its hero only if that hero's HP is above 0 and
                // gets 0 otherwise, so there is still one entry per team slot.
                for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; i++)
                {
                    if (PlayerData.RobGoldAttackTeam[i] > 0 && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).HP > 0)
                        heroTeamList.Add(PlayerData.RobGoldAttackTeam[i]);
                    else
                        heroTeamList.Add(0);
                }
            }
        }
    }

    #region 主界面英雄状态
    /// <summary>
    /// Lays out and restyles every hero button in the scroll list. Buttons are filtered by class
    /// into a two-column grid, ticked when on the attack team, and given an injured state or HP bar
    /// in a real raid, or a full bar in practice.
    /// </summary>
    protected override void RefreshHeroIcon()
    {
        if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
        {
            // The treat button is shown only in a real raid.
            m_Treat.gameObject.SetActive(true);
        }
        else
        {
            m_Treat.gameObject.SetActive(false);
        }

        // Example: a clip offset y of -120 moves the scroll view's transform by -120 and sets the
        // offset back to 0.
        float y = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
        // From the second refresh on, the scroll position is moved into the transform and the clip
        // offset reset to zero, so the list scrolls back to its start.
        if (m_isRefreshPanel)
        {
            m_Panel.transform.Find("xingxi/ScrollView").localPosition = m_Panel.transform.Find("xingxi/ScrollView").localPosition + new Vector3(0, y, 0);
            m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        }
        m_isRefreshPanel = true;

        Transform heroObj = m_Panel.transform.Find("xingxi/ScrollView/ixingxi");
        // The template icon is hidden. Its position, and its offsets to ixingxi_wenzhi1 and
        // ixingxi_wenzhi2, define the grid.
        heroObj.gameObject.SetActive(false);
        Transform heroObj2 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi1");
        Transform heroObj3 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi2");
        heroObj3.gameObject.SetActive(false);
        // Example: the fifth visible hero (num 4) sits at the template plus two row steps and no
        // column step.
        Vector3 pos = heroObj2.localPosition - heroObj.localPosition;
        Vector3 pos2 = heroObj3.localPosition - heroObj.localPosition;

        // num counts only visible heroes, so filtered-out buttons leave no gaps in the grid.
        int i = 0; int num = 0;
        for (; i < m_HeroBtnList.Count; i++)
        {
            // Class filter: the mode value is one higher than the hero Class it matches, with ALL
            // showing every hero.
            if (m_HeroClassMode == HeroClassMode.All || (int)HeroWrapper.FindHeroInfo(int.Parse(m_HeroBtnList[i].name)).Class == (int)m_HeroClassMode - 1)
            {
                m_HeroBtnList[i].SetActive(true);
                m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(false);


                m_HeroBtnList[i].GetComponent<UIDragScrollView>().scrollView = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>();
                // Buttons are moved into the scroll view on every refresh, so they move and clip
                // with it.
                m_HeroBtnList[i].transform.parent = m_Panel.transform.Find("xingxi/ScrollView");
                m_HeroBtnList[i].transform.localScale = new Vector3(1, 1, 1);
                m_HeroBtnList[i].SetActive(true);
                // Icons go in two columns: num % 2 picks the column (pos2 offset) and num / 2
                // picks the row (pos offset).
                m_HeroBtnList[i].transform.localPosition = heroObj.localPosition + pos2 * (num % 2) + pos * (num / 2);

                #region init
                m_HeroBtnList[i].transform.Find("sanzheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("liangzheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("yizheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("tuijian").gameObject.SetActive(false);
                #endregion
                #region refresh team
                if (PlayerData.RobGoldAttackTeam != null)
                {
                    for (int j = 0; j < PlayerData.RobGoldAttackTeam.Count; j++)
                    {
                        // This compares HeroWrapper.Heros[i] with the team, so it depends on
                        // m_HeroBtnList being in the same order as Heros.
                        if (PlayerData.RobGoldAttackTeam[j] == HeroWrapper.Heros[i].id)
                        {
                            m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(true);
                            break;
                        }
                    }
                }
                #endregion

                if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
                {
                    int heroID = int.Parse(m_HeroBtnList[i].name);
                    // A hero at 0 HP or below shows 'shoushang' and hides 'xuetiao' and
                    // 'nuqitiao'. 'jia1' is shown only while m_IsTreating is on.
                    if (HeroWrapper.GetHeroByID(heroID).HP <= 0 && UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfAttack)
                    {
                        m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(true);
                        if (m_IsTreating == true)
                        {
                            m_HeroBtnList[i].transform.Find("jia1").gameObject.SetActive(true);
                        }
                        else
                        {
                            m_HeroBtnList[i].transform.Find("jia1").gameObject.SetActive(false);
                        }
                        m_HeroBtnList[i].transform.Find("xuetiao").gameObject.SetActive(false);
                        m_HeroBtnList[i].transform.Find("nuqitiao").gameObject.SetActive(false);
                        m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
                        m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
                        m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);
                    }
                    else
                    {
                        m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(false);
                        // A living hero shows 'jia1' only when below 100 HP and m_IsTreating is
                        // on, since TreatHero turns away heroes at 100.
                        if (HeroWrapper.GetHeroByID(heroID).HP < 100 && m_IsTreating)
                        {
                            m_HeroBtnList[i].transform.Find("jia1").gameObject.SetActive(true);
                        }
                        else
                        {
                            m_HeroBtnList[i].transform.Find("jia1").gameObject.SetActive(false);
                        }
                        m_HeroBtnList[i].transform.Find("xuetiao/lv").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
                        // The full health bar is 79 pixels wide and HP is a percentage: 50 HP
                        // draws 39 pixels.
                        m_HeroBtnList[i].transform.Find("xuetiao/lv").GetComponent<UISprite>().width = (int)(79 * ((float)HeroWrapper.GetHeroByID(heroID).HP / 100.0f));
                        m_HeroBtnList[i].transform.Find("xuetiao").gameObject.SetActive(true);
                        m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
                        m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
                        m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);
                    }
                }
                else if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
                {
                    m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(false);
                    m_HeroBtnList[i].transform.Find("jia1").gameObject.SetActive(false);
                    m_HeroBtnList[i].transform.Find("xuetiao/lv").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
                    // Practice always draws the full 79-pixel bar, whatever the hero's HP.
                    m_HeroBtnList[i].transform.Find("xuetiao/lv").GetComponent<UISprite>().width = (int)(79);
                    m_HeroBtnList[i].transform.Find("xuetiao").gameObject.SetActive(true);
                    m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
                    m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
                    m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);
                }
                num++;
            }
            else
            {
                m_HeroBtnList[i].SetActive(false);
            }
        }
        #region point
        // The extra "point" marker is made only once, on the first refresh.
        if (heroObj2.parent.Find("point") == null)
        {
            GameObject picPoint = Instantiate(heroObj2.gameObject);
            picPoint.name = "point";
            picPoint.transform.parent = heroObj2.parent;
            picPoint.transform.localScale = new Vector3(1, 1, 1);
            // Placed at a fixed y of -190 inside the scroll view.
            picPoint.transform.localPosition = new Vector3(0, -190, 0);
            picPoint.SetActive(true);
        }
        #endregion

        List<int> heroTeamList = new List<int>();

        if (UI_Formation_AttackRobGold.s_AttackMode == (int)FormationAttackMode.FormationOfSimulate)
        {
            heroTeamList = PlayerData.RobGoldAttackTeam;
        }
        else
        {
            for (int j = 0; j < PlayerData.RobGoldAttackTeam.Count; j++)
            {
                if (PlayerData.RobGoldAttackTeam[j] > 0 && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[j]).HP > 0)
                    heroTeamList.Add(PlayerData.RobGoldAttackTeam[j]);
                else
                    heroTeamList.Add(0);
            }
        }

        int fightPowerDelta = 0;
        if (fightPowerDelta == 0)
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
        }
        else
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + fightPowerDelta;
        }
    }
    #endregion

    /// <summary>
    /// CheckOpenOrClose picks the direction. Closing hides the panel at once and flips the arrow
    /// back, and callback is never called on that path. On opening, callback runs only after the
    /// slide has finished.
    /// </summary>
    public override void ClickOpenAndClose(GameObject obj, System.Action callback = null)
    {
        if (CheckOpenOrClose())
        {
            int width = m_Panel.transform.Find("bg1/kuang_d").GetComponent<UISprite>().width;
            // The panel opens from x = -346 and slides to 0 after a 0.1 s delay.
            m_Panel.transform.localPosition = new Vector3(-346, 0, 0);

            m_Panel.SetActive(true);

            iAction.AddAction(m_Panel, new ActionSequence(new ActionBase[] {
                new ActionInterval(0.1f),
                new ActionMoveTo(0.1f, new Vector3(0, 0, 0)),
                new ActionCallback(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                })
                }));

            // While the panel is open, the formation view moves its buttons and the arrow is
            // mirrored with an x scale of -1.
            m_Formation.MoveBtn(true);
            m_Formation.transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_you").localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            int width = m_Panel.transform.Find("bg1/kuang_d").GetComponent<UISprite>().width;
            m_Panel.SetActive(false);
            m_Formation.transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_you").localScale = new Vector3(1, 1, 1);
            m_Formation.MoveBtn(false);
        }
    }

    /// <summary>
    /// Sets depth on the container first and then on the scroll view, in that order.
    /// </summary>
    public void SetScrollViewDepth()
    {
        UIManager.SetDepth(m_PanelParen);
        UIManager.SetDepth(m_Panel.transform.Find("xingxi/ScrollView").gameObject);
    }

    protected override void BattleTeamOff(GameObject obj)
    {
        // The clicked object's name is parsed as the hero id.
        m_Formation.HeroOffFormation(int.Parse(obj.name));
    }

    protected override void BattleTeamOn(int heroid)
    {
        m_Formation.PutHeroOnBattle(heroid);
    }

    #region treat hero

    /// <summary>
    /// Example: an allowance of 3 with 5 used gives -2, which is clamped to 0.
    /// </summary>
    public static int GetFreeTreatHeroCount()
    {
        // Free heals left are the VIP allowance minus heals already used, never below zero.
        int treatRemainTimes = GameData.GetVipConfig(PlayerData.VipLevel).FreeHealHero - PlayerData.GetVipCountByKey(107);
        if (treatRemainTimes < 0)
        {
            treatRemainTimes = 0;
        }
        return treatRemainTimes;
    }

    /// <summary>
    /// Heroes at full health are turned away. With free heals left the request is sent at once.
    /// Otherwise a diamond dialog shows the price and the paid count, and the request goes only
    /// after the player confirms with enough diamonds.
    /// </summary>
    protected override void TreatHero(int HeroID)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
        // HP is treated as a percentage, so 100 means full health and there is nothing to heal.
        if (hero.HP >= 100)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "NoNeed"));
            Debug.Log("NoNeed！");
            return;
        }

        if (GetFreeTreatHeroCount() <= 0)
        {
            int count = PlayerData.GetVipCountByKey((int)VipConfigType.TreatHero);
            // The price depends on how many paid heals were already bought; count + 1 is the
            // purchase about to be made.
            int cost = GameData.GetCostByTypeAndTimes(28, count + 1);

            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), (() =>
            {
                UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_RobGoldFormationAttack", "UseDiamond"), string.Format(GameData.GetLocalText("UI_RobGoldFormationAttack", "UseDiamondContent"), cost, count), GameData.GetLocalText("UI_Arena", "Buy"), cost,
                    CoinTypeInfo.diamond,
                    () =>
                    {
                        // Diamonds are checked when the confirm button is pressed, not when the
                        // dialog opened.
                        if (cost > PlayerData.Diamond)
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                            return;
                        }
                        TreatHeroSendMsg(HeroID);
                    }, null);
            })));
        }
        else
        {
            TreatHeroSendMsg(HeroID);
        }

    }

    /// <summary>
    /// Sends the heal by the hero's index and applies item changes. It brings a dead team hero's
    /// model back, raises the free or paid counter, and redraws the icons and the free-heal label.
    /// </summary>
    private void TreatHeroSendMsg(int ID)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(ID);
        // HP is captured before the request, so the callback can tell whether the hero was dead
        // (0) and needs its model brought back.
        float oldHp = hero.HP;
        HttpCmd cmd = HttpCmd.CmdTreatHero(28, hero.index);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult res, string strJson) =>
        {
            if (res == HttpResult.Success)
            {
                PELVATIA_TreatHero back = GameJson.ToObject<PELVATIA_TreatHero>(strJson);
                Debug.Log("treathero" + strJson);
                if (back.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(back.ItemChange, strJson);

                    for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
                    {
                        if (m_Formation.IsCreated() && PlayerData.RobGoldAttackTeam[i] == ID)
                        {
                            // Only a hero that was at exactly 0 HP gets SetModelRecover; a hero
                            // that was only hurt keeps its model.
                            if (oldHp == 0)
                            {
                                m_Formation.SetModelRecover(i, ID);
                            }
                            break;
                        }
                    }

                    // The free counter (key 107) is used while free heals remain; after that the
                    // paid counter (key 28) goes up, which raises the next diamond price.
                    if (GetFreeTreatHeroCount() <= 0) PlayerData.AddVipCountByKey((int)VipConfigType.TreatHero);
                    else PlayerData.AddVipCountByKey(107);

                    // Clearing the flag stops RefreshHeroIcon from moving the scroll view again,
                    // so the list stays where it was.
                    m_isRefreshPanel = false;
                    RefreshHeroIcon();
                    // The label shows free heals left over the allowance, such as (2/3).
                    m_Treat.transform.Find("jijiubao_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormationAttack", "UseFreeTimes") 
                        + "(" + GetFreeTreatHeroCount() + "/" + GameData.GetVipConfig(PlayerData.VipLevel).FreeHealHero + ")";
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RobGoldFormationAttack", "TreatHero"), HeroWrapper.FindHeroInfo(ID).Name));
                }
            }
        }, 0, 6f, true));
    }
    #endregion

    #region recover hero
    /// <summary>
    /// Revives the heroes whose indices are in heroList with a single request. On success each
    /// one's DeadCD is zeroed, its icon in the scroll view loses 'shoushang', and its team model is
    /// recovered.
    /// </summary>
    private void sendRecoverAllClick(List<int> heroList)
    {
        HttpCmd cmd = HttpCmd.CmdReviveAllHero(heroList.ToArray());
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdReviveAllHero: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_RobGoldRecover back = GameJson.ToObject<PELVATIA_RobGoldRecover>(strJson);
                if (back.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(back.ItemChange, strJson);

                    for (int tp = 0; tp < heroList.Count; ++tp)
                    {
                        int heroID = HeroWrapper.GetHeroByIndex(heroList[tp]).id;
                        // Icons are found by hero id under the scroll view, so every listed hero
                        // must have a button there.
                        GameObject heroPanel = m_Panel.transform.Find("xingxi/ScrollView/" + heroID).gameObject;
                        BattleObject BO = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(HeroWrapper.GetHeroByIndex(heroList[tp]).id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
                        HeroWrapper.GetHeroByID(heroID).DeadCD = 0;
                        heroPanel.transform.Find("shoushang").gameObject.SetActive(false);
                        heroPanel.transform.Find("mingzi").gameObject.SetActive(true);
                        heroPanel.transform.Find("info").gameObject.SetActive(true);
                        heroPanel.transform.Find("xingxing").gameObject.SetActive(true);
                        for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
                        {
                            if (m_Formation.IsCreated() && PlayerData.RobGoldAttackTeam[i] == heroID)
                            {
                                m_Formation.SetModelRecover(i, 0);
                                break;
                            }
                        }
                    }
                }
            }
        }, 0, 6f, true));
    }

    /// <summary>
    /// Checks that the clicked object's great-grandparent is one of the hero buttons before
    /// reviving, so clicks from anywhere else do nothing.
    /// </summary>
    protected override void RecoverClick(GameObject obj)
    {
        for (int i = 0; i < m_HeroBtnList.Count; ++i)
        {
            if (m_HeroBtnList[i] == obj.transform.parent.parent.parent.gameObject)
            {
                // The hero button's name is the hero id, three levels above the clicked object.
                int id = int.Parse(obj.transform.parent.parent.parent.gameObject.name);
                sendRecoverClick(id, obj, obj.transform.parent.parent.parent.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Checks diamonds locally, sends the revive by hero index, and on success clears DeadCD,
    /// restores the icon's normal children and recovers the team model.
    /// </summary>
    private void sendRecoverClick(int id, GameObject obj, GameObject parent)
    {
        // Example: 10 minutes left needs (10+1)*2 = 22 diamonds.
        int min = GlobalTools.GetSpanTimeMin(HeroWrapper.GetHeroByID(id).DeadCD);

        // This check uses the same (min + 1) * 2 price as the cost label; the server still decides
        // whether the revive succeeds.
        if (PlayerData.Diamond < (min + 1) * 2)
        {
            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
            return;
        }
        HttpCmd cmd = HttpCmd.CmdRevivehero(HeroWrapper.GetHeroByID(id).index);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdRevivehero: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_RobGoldRecover back = GameJson.ToObject<PELVATIA_RobGoldRecover>(strJson);
                if (back.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(back.ItemChange, strJson);

                    // heroID is parsed again from the same name path that RecoverClick already
                    // turned into id.
                    int heroID = int.Parse(obj.transform.parent.parent.parent.name);
                    BattleObject BO = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
                    HeroWrapper.GetHeroByID(heroID).DeadCD = 0;
                    parent.transform.Find("shoushang").gameObject.SetActive(false);
                    parent.transform.Find("mingzi").gameObject.SetActive(true);
                    parent.transform.Find("info").gameObject.SetActive(true);
                    parent.transform.Find("xingxing").gameObject.SetActive(true);

                    for (int i = 0; i < PlayerData.RobGoldAttackTeam.Count; ++i)
                    {
                        if (m_Formation.IsCreated() && PlayerData.RobGoldAttackTeam[i] == heroID)
                        {
                            m_Formation.SetModelRecover(i, 0);
                            break;
                        }
                    }
                }
            }
        }, 0, 6f, true));
    }
    #endregion

    #region vs info
    /// <summary>
    /// Practice header: shows the round text, both names and both honour values, and hides the
    /// totals and reward blocks.
    /// </summary>
    public void SetSimulateVsInfo(string name1, string name2, int myHonor, int enemyHonor, int round)
    {
        transform.Find("vs/monizhan").gameObject.SetActive(true);
        transform.Find("vs/monizhan/yizhen").gameObject.SetActive(true);
        transform.Find("vs/zongzhanli").gameObject.SetActive(false);
        transform.Find("vs/huode").gameObject.SetActive(false);
        transform.Find("vs/monizhan/yizhen").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGoldFormationAttack", "TheBattleNum"), round);

        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().text = name1;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().text = name2;
        // Also passes the enemy name to UI_PicTips.
        UI_PicTips.SetEnemyPlayerName(name2);
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().text = myHonor.ToString();
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().text = enemyHonor.ToString();
    }

    /// <summary>
    /// Raid header: sets the names, honour values, the two totals, and the reward item's name and
    /// icon. The item's info is used without a check, so itemID must exist in GameData.
    /// </summary>
    public void SetVsInfoNum(string name1, string name2, int totalMoney, int totalJade, int myHonor, int enemyHonor, int itemID)
    {
        transform.Find("vs/monizhan").gameObject.SetActive(false);

        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().text = name1;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().text = name2;
        UI_PicTips.SetEnemyPlayerName(name2);
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("vs/wodegongxun/wogongxun_shuzi").GetComponent<UILabel>().text = myHonor.ToString();
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        // The enemy value shown is the given value minus 1000.
        transform.Find("vs/direngongxun/gongxun_shuzi").GetComponent<UILabel>().text = (enemyHonor - 1000).ToString();

        // Example for the enemy value just above: 1250 is shown as 250.
        transform.Find("vs/zongzhanli/zzlp1_shuzi").GetComponent<UILabel>().text = totalMoney.ToString();
        transform.Find("vs/zongzhanli/zzlp2_shuzi").GetComponent<UILabel>().text = totalJade.ToString();

        tbl_ItemInfo itemInfo = GameData.FindItemInfo(itemID);
        transform.Find("vs/huode/dyzl2_shuzi").GetComponent<UILabel>().text = itemInfo.Name;

        NGuiHelper.ChangeIconByLookID(transform.Find("vs/huode/jiata_icon").GetComponent<UISprite>(), itemInfo.LookID);
    }
    #endregion

    /// <summary>
    /// Runs in order: refresh fight power, sort so team heroes come first in slot order, build the
    /// buttons, then lay them out. RefreshHeroIcon matches button i with Heros[i], so
    /// CreateHeroData must build from the sorted list.
    /// </summary>
    public void InitHeroData()
    {
        HeroWrapper.RefreshAllHeroFightPower(null);
        // Heroes are sorted so the team comes first before the buttons are built.
        HeroWrapper.Heros.Sort(SortHero);

        CreateHeroData(false);

        RefreshHeroIcon();
    }

    public void ShowBottomUI(bool isShow)
    {
        // Looks up ksjg_button at the root, where Awake moved it, along with the small formation
        // group.
        transform.Find("ksjg_button").gameObject.SetActive(isShow);
        transform.Find("dazhengying_xiao").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Loads the introduction UI's resource, then opens it on the 'UI_Plunder' page.
    /// </summary>
    private void clickIntroduction(GameObject _obj)
    {
        StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), () =>
        {
            UIManager.GetGameIntroduction().InitData("UI_Plunder");
        }));
    }

    /// <summary>
    /// Unlike clickIntroduction, this loads no resource, so the introduction UI must already exist.
    /// </summary>
    private static void showIntroduction()
    {
        UIManager.GetGameIntroduction().InitData("UI_Plunder");
    }
}
