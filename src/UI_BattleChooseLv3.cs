/*
 * Shows the detail panel for one stage before a battle and runs every action started from it:
 * rewards, stars, challenge counts, boss model, formation, attack, mop-up, buying extra attempts,
 * and guild attacks. Awake finds the child widgets, routes every button to BtnClick and moves the
 * panel under the shared "UI Curtain" object. A caller must then run initInfo: it points
 * StageWrapper at the stage, fills m_GameLvInfo and lays out the panel. Update reads m_GameLvInfo
 * on every frame, so initInfo has to run before the first Update. BtnClick is guarded by
 * m_BtnLock, and each path it takes must clear that lock. Server requests run as coroutines
 * through HttpBase.SendMsg, and their replies update PlayerData, Battle_Manager and the labels, so
 * counts stay in step through refreshChallengeTimes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour for the third-level stage panel; several members are static, so continuous-fight
/// state and the entrust flag outlive any one instance.
/// </summary>
public class UI_BattleChooseLv3 : MonoBehaviour
{
    private UIButton            m_buyBtn;               //buy time button
    private UIButton            m_mopUpMaxBtn;          //max mop up button
    private UIButton            m_mopUpBtn;             //mop up button
    private UIButton            m_attackBtn;            //attack button
    private UIButton            m_closeBtn;             //close button
    private UIButton            m_attackBtn2;           // guild attack button
    private GameObject          m_BtnGuildRank;           // guild's players kill damage rank list btn

    private UILabel             m_expLbl;
    private UILabel             m_moneyLbl;
    private UILabel             m_costEnergyLbl;
    private UILabel             m_gameLvNameLbl;
    private UILabel             m_storyLbl;             //instance story
    private GameObject          m_chanllengeTimeObj;    //The number of challenges
    private GameObject          m_ItemInfoObj;          //itemtips

    /// <summary>
    /// Holds the loot-icon buttons that initInfo creates, one for each loot slot whose item ID is
    /// positive.
    /// </summary>
    private List<UIButton>      m_Item = new List<UIButton>();
    /// <summary>
    /// Holds the stage data copied by initInfo. Update, refreshChallengeTimes, OnPress, TagPress
    /// and initItemInfo all read it without a null check.
    /// </summary>
    private GameLvInfo          m_GameLvInfo;

    private GameObject          m_ModelParent;          //ui model root obj
    private GameObject          m_BossPosObj;           //boss pos parent obj
    /// <summary>
    /// CreateBossModel adds entries to this list, and ShowModel passes the whole list to
    /// UICommon.CreateUI3DModel.
    /// </summary>
    private List<UICommon.UI3DData>    m_ModelSourceList = new List<UICommon.UI3DData>();     //model data list

    /// <summary>
    /// ShowFormation sets this field. EnterBattle sends its start requests only through it, and
    /// OnDestroy destroys its GameObject.
    /// </summary>
    private UI_Formation_Hero   m_Formation;

    /// <summary>
    /// Optional callback from initInfo. When set, it runs after a successful battle start in place
    /// of the default routing through UIManager.AddLastUI.
    /// </summary>
    private System.Action m_AtkCallback;
    /// <summary>
    /// Optional callback from initInfo, run at the end of a successful mop-up reply.
    /// </summary>
    private System.Action m_DesCallback;
    /// <summary>
    /// Guards against clicks landing again while a request or dialog is pending. BtnClick sets it
    /// before it dispatches, and every exit path has to clear it through lockBtn(false), or all
    /// later clicks are dropped.
    /// </summary>
    private bool m_BtnLock;
    /// <summary>
    /// Set by refreshChallengeTimes when the daily attempts are used up on Hard and item 55006 is
    /// held. In that state the mop-up buttons count item 55006 instead of the remaining daily
    /// attempts.
    /// </summary>
    private bool m_cardstate;
    /// <summary>
    /// Static flag that SendMopUpMsg sets when a mop-up returns an entrust whose kind has Rare
    /// &gt;= 10. Nothing in this class clears it.
    /// </summary>
    public static bool m_EntrustFlag;

    /// <summary>
    /// Passed unchanged from initInfo into UI_MopUpResult.init.
    /// </summary>
    private int m_FromID;

    /// <summary>
    /// Lists the assets to load before the panel opens, including those of UI_Formation_Hero.
    /// OnDestroy releases the same list.
    /// </summary>
    static public List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("BattleChoose/UI_BattleChooseLv3");
        list.AddRange(UI_Formation_Hero.GetResName());
        return list;
    }

    void Awake()
    {
        // Adds a gray shade behind this panel at 0.7 alpha.
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        // The background is created under the parent and moved under the curtain further down.
        // Because it is not a child of this object, OnDestroy has to destroy it on its own.
        m_bg = UIManager.CreateUIBg(-1, transform.parent.gameObject, 1f);

        // Gives the map backdrop a BoxCollider sized to its sprite, with the width and height cast
        // to int and a depth of 1, so the backdrop receives touches.
        transform.Find("3cengditu_di").gameObject.AddComponent<BoxCollider>().size = new Vector3(
            (int)transform.Find("3cengditu_di").GetComponent<UISprite>().width, (int)transform.Find("3cengditu_di").GetComponent<UISprite>().height, 1);
        transform.Find("renwuneirong/renwuhuode/zi_huode").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("renwuneirong/renwuhuode/kenenghuode").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;

        // boss_icon is kept only as a position anchor. Its sprite is removed, and CreateBossModel
        // reads its world position.
        m_BossPosObj = transform.Find("boss_icon").gameObject;
        Destroy(m_BossPosObj.GetComponent<UISprite>());

        // m_uiMopUp must be assigned here, because initInfo and refreshChallengeTimes use it
        // without a check.
        m_uiMopUp = transform.Find("shaodang").gameObject;
        m_mopUpMaxBtn = m_uiMopUp.transform.Find("saodang10ci").gameObject.GetComponent<UIButton>();
        // All buttons share BtnClick, which tells them apart by comparing the clicked GameObject
        // with each stored button.
        UIEventListener.Get(m_mopUpMaxBtn.gameObject).onClick = BtnClick;
        m_mopUpBtn = m_uiMopUp.transform.Find("saodang1ci").gameObject.GetComponent<UIButton>();
        UIEventListener.Get(m_mopUpBtn.gameObject).onClick = BtnClick;
        m_attackBtn = transform.Find("chuji_button").gameObject.GetComponent<UIButton>();
        UIEventListener.Get(m_attackBtn.gameObject).onClick = BtnClick;
        m_buyBtn = transform.Find("renwuneirong/xiaohaotili/tiaozhancishu/plus").gameObject.GetComponent<UIButton>();
        UIEventListener.Get(m_buyBtn.gameObject).onClick = BtnClick;
        m_closeBtn = transform.Find("guanbi").gameObject.GetComponent<UIButton>();
        UIEventListener.Get(m_closeBtn.gameObject).onClick = BtnClick;
        m_BtnShowTopTeam = transform.Find("dwzh_zu/dwzh").gameObject;
        m_chanllengeTimeObj = transform.Find("renwuneirong/xiaohaotili/tiaozhancishu").gameObject;
        // The icon starts hidden. refreshChallengeTimes shows it only in the card state.
        m_chanllengeTimeObj.transform.Find("jinyin_icon").gameObject.SetActive(false);
        m_ItemInfoObj = transform.Find("xingxitishi").gameObject;
        // Both tip labels resize freely and are left-pivoted so the tip text grows to the right.
        // The panel stays hidden until initItemInfo fills it.
        m_ItemInfoObj.transform.Find("xingxitishi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_ItemInfoObj.transform.Find("xingxitishi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        m_ItemInfoObj.transform.Find("xingxitishi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        m_ItemInfoObj.transform.Find("daojumingzii").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_ItemInfoObj.transform.Find("daojumingzii").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        m_ItemInfoObj.transform.Find("daojumingzii").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        m_ItemInfoObj.transform.Find("daojumingzii").GetComponent<UILabel>().fontSize = 14;
        m_ItemInfoObj.SetActive(false);
        // Turns the activation tag by -45 degrees about Z.
        transform.Find("zhufu/jihuobiaoqian/jihuo").Rotate(0, 0, -45);

        GameObject UICurtain;
        // Reuses the curtain found by name, or instantiates and names it so later lookups by name
        // find it.
        if (GameObject.Find("UI Curtain") == null)
        {
            UICurtain = GameObject.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            UICurtain.name = "UI Curtain";
        }
        else
        {
            UICurtain = GameObject.Find("UI Curtain").gameObject;
        }

        // Both the panel and its background are moved under the curtain. Screen fitting and the
        // layer change below run after this move.
        transform.parent = UICurtain.transform;
        m_bg.transform.parent = UICurtain.transform;

        UICommon.ScreenAutoFit(gameObject);
        // Layer 10 is applied to the panel and all its children.
        UICommon.SetLayerWithChild(gameObject, 10);

        //记录最后玩过关卡
        if (StageWrapper.Difficulty < HardLevel.Guild)
        {
            PlayerData.LastStage = StageWrapper.StageID;
        }

        // The guild section stays hidden until initInfo receives HardLevel.Guild, but its attack
        // button is wired to BtnClick now.
        transform.Find("gonghui").gameObject.SetActive(false);
        m_attackBtn2 = transform.Find("gonghui/chuji/chuji_button2").gameObject.GetComponent<UIButton>();
        UIEventListener.Get(m_attackBtn2.gameObject).onClick = BtnClick;

        // The top-team group starts hidden. Start turns it on through SetTopOneTeam for every
        // difficulty except Guild.
        transform.Find("dwzh_zu").gameObject.SetActive(false);

        //ADD SHINING EFFECT
        ActionBase action1 = new ActionFadeOutNGUI(0.5f, 1);
        ActionInterval action2 = new ActionInterval(0.2f);
        ActionBase action3 = new ActionFadeInNGUI(0.5f, 1, 0);
        ActionInterval action4 = new ActionInterval(0.3f);
        iAction.ClearAction(transform.Find("zhufu/light").gameObject, false);
        iAction.AddAction(transform.Find("zhufu/light").gameObject, new ActionForever(new ActionSequence(new ActionBase[] { action1, action2, action3, action4 })));
    }

    void Start()
    {
        // Rebinds every label to one font, then rebinds the countdown subtree to a second font.
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(transform.Find("tiaozhan_cd"), "Fonts/FZHTJW");
        if (StageWrapper.Difficulty != HardLevel.Guild)
        {
            SetTopOneTeam();
        }
    }

    /// <summary>
    /// Retries a continuous fight through EnterBattle2 with hints and the dialog form of its
    /// messages, but only while s_IsContinuousFight is still set.
    /// </summary>
    public void EnterContinuousFightError()
    {
        if (s_IsContinuousFight)
        {
            EnterBattle2(true, true);
        }
    }

    void OnDestroy()
    {
        // The formation lives under the curtain and not under this panel, so it is destroyed here
        // explicitly.
        if (m_Formation != null)
            Destroy(m_Formation.gameObject);

        // Passes -1 to ResetData on the gem level-up UI when that UI is open.
        if (UIManager.UIExist<UI_GemLevelUp>())
            UIManager.GetGemLevelUp().ResetData(-1);

        // Unregisters this panel and releases the assets listed by GetResName.
        UIManager.RemoveDict<UI_BattleChooseLv3>();
        UICommon.ReleaseAssetFromDict(GetResName());

        if (m_bg)
            Destroy(m_bg);
    }

    public void returnBack()
    {
        // Returns to the previous UI and clears the click lock so a reopened panel accepts input.
        UIManager.ReturnLastUI(this);
        lockBtn(false);
    }

    void Update()
    {
        // Registers the escape callback again on every frame, so Escape always maps to returnBack
        // while this panel updates.
        UIManager.SetEscapeCallback<UI_BattleChooseLv3>(() => { returnBack(); });

        // Hides the boss model while any of the listed overlays is open. ShowModel gives the model
        // camera a depth above UI_3DEffect, so the model would otherwise draw over those dialogs.
        // The skip-combo check needs that UI to exist and its object under UI_Formation_Hero to be
        // active in the hierarchy.
        if (UIManager.UIExist<UI_HeroLvUp>() || UIManager.UIExist<UI_GuildPlayerKillDamageList>() || 
            UIManager.UIExist<UI_MopUpResult>() || UIManager.UIExist<UI_ConfirmDialogModel3>() ||
            ((UIManager.UIExist<UI_HeroFormation>() && !UIManager.GetHeroFormation().CheckOpenOrClose())) ||
            (UIManager.UIExist<UI_Recharge>() || (UIManager.UIExist<UI_SkipComboSkill>() && UIManager.GetCurtain().transform.Find("UI_Formation_Hero/UI_SkipComboSkill") != null && UIManager.GetCurtain().transform.Find("UI_Formation_Hero/UI_SkipComboSkill").gameObject.activeInHierarchy)))
        {
            if (m_ModelParent != null)
                m_ModelParent.SetActive(false);
        }
        else
        {
            if (m_ModelParent != null)
            {
                // Turns the model on again only when it is inactive, which avoids calling
                // SetActive on every frame.
                if (!m_ModelParent.activeInHierarchy)
                    m_ModelParent.SetActive(true);
            }
        }

        // Called every frame so the activity cooldown text counts down and the attack buttons
        // switch back when it ends.
        refreshActivityCD();

        // Entries from index 2 of BUFF are hero-tag IDs, so the light and the activation tag
        // appear only when at least one tag exists and the current team matches one of them.
        if (m_GameLvInfo.staticInfo.BUFF.Length >= 3)
        {
            transform.Find("zhufu/light").gameObject.SetActive(CheckHeroTagActive());
            transform.Find("zhufu/jihuobiaoqian").gameObject.SetActive(CheckHeroTagActive());
        }
    }

    /// <summary>
    /// Walks the team slots and skips those &lt;= 0. It returns true as soon as any hero's Tag list
    /// contains any BUFF value from index 2 on. Example: BUFF {x, y, 7, 9} with a hero tagged {9}
    /// returns true; an empty team returns false.
    /// </summary>
    private bool CheckHeroTagActive()
    {
        var teamList = PlayerData.Team;
        var stage = StageWrapper.GetStageStatic();
        for (int i = 0; i < teamList.Count; i++)
        {
            if (teamList[i] > 0)
            {
                var hero = HeroWrapper.GetHeroInfoByIndex(teamList[i]);
                for (int j = 2; j < stage.BUFF.Length; j++)
                {
                    var tag = new List<int>(hero.Tag);
                    if (tag.Contains(stage.BUFF[j]))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Gives the seconds part of a millisecond duration, zero-padded to two digits. Example: 125000
    /// gives 125000 % 60000 = 5000, then 5000 / 1000 = 5, then "05".
    /// </summary>
    public static string GetLeftTimeSec(long longTime)
    {
        long sec = (longTime % (60 * 1000)) / 1000;

        string tmp = sec.ToString();
        if (sec < 10)
            tmp = "0" + tmp;
        return tmp;
    }

    void lockBtn(bool isLock)
    {
        Debug.Log("islock: " + isLock);
        m_BtnLock = isLock;
    }
    #region mop up
    /// <summary>
    /// type 0 mops up once and type 1 runs the multi mop-up. After a reply, the client works out
    /// how many attempts the mop-up used, adjusts tickets and play counts, and opens the result UI.
    /// </summary>
    void SendMopUpMsg(int type)
    {
        HttpCmd cmd = HttpCmd.CmdBattleSecKill(StageWrapper.StageID, type);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("PveBattleResult: " + strJson);
            if (ret == HttpResult.Success)
            {
                int cost = 0;
                // Single mop-up costs 1. The multi cost is the lower of 3 and the remaining daily
                // attempts when DailyTimeLimit > 0, and otherwise 10. Example: limit 5, event
                // bonus 0, bought 0, played 3 gives 2 remaining, so the cost is 2.
                if (type == 0)
                    cost = 1;
                else
                {
                    if (StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit > 0)
                    {
                        int buylimitCount = 0;
                        int usedtimes = 0;
                        if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.StageID))
                            buylimitCount = PlayerData.BuyLimitCount[StageWrapper.StageID];
                        if (PlayerData.AllStages.ContainsKey(StageWrapper.StageID))
                            usedtimes = PlayerData.AllStages[StageWrapper.StageID].timesPlayed;
                        int remainTimes = StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit + GetActiveAddedTime() + buylimitCount - usedtimes;
                        cost = remainTimes >= 3 ? 3 : remainTimes;
                    }
                    else
                    {
                        cost = 10;
                    }
                }

                if (cost <= PlayerData.MopupTickets)
                    ItemWrapper.AddItem(55002, -cost);
                else
                    ItemWrapper.AddItem(55002, PlayerData.MopupTickets);

                // The transport result is checked above. rt is the game-level result code inside
                // the JSON and is checked separately.
                PELVATIA_CommonReward result = GameJson.ToObject<PELVATIA_CommonReward>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.UpdateQuests(result.missions, result.MissionsToAccept);
                    PlayerData.PvEPower = result.CurPvEPower;
                    // A returned entrust is stored, and kinds with Rare >= 10 raise the static
                    // m_EntrustFlag.
                    if (result.Entrust != null)
                    {
                        PlayerData.CurrEntrusts.Add(result.Entrust);
                        var kind = GameData.GetConsignationInfo(result.Entrust.ID);
                        if (kind.Rare >= 10)
                        {
                            m_EntrustFlag = true;
                        }
                    }
                    int stageID = StageWrapper.StageID;
                    // timesPlayed grows by the computed cost only when BattleRewardData.Items has
                    // no entry for item 55006.
                    if (!PlayerData.BattleRewardData.Items.ContainsKey(55006))
                    {
                        StageDynamic s = PlayerData.AllStages[stageID];
                        s.timesPlayed += cost;
                    }
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "MopupSuc"));
                    // The lock is cleared before the result popup, so the panel accepts input even
                    // if the popup is skipped.
                    lockBtn(false);

                    // When the result UI already exists, this return also skips the ticket label,
                    // the challenge-count refresh and m_DesCallback below.
                    if (UIManager.UIExist<UI_MopUpResult>())
                        return;
                    this.StartCoroutine(UICommon.LoadUIRes(UI_MopUpResult.GetResName(), () =>
                    {
                        var mopUpResult = UIManager.GetMopUpResult();
                        // GoblinShopFirst is true only when the shop time from the server differs
                        // from the stored one, and the stored time is then replaced.
                        if (PlayerData.GoblinShopTime == result.GoblinShopTime)
                            PlayerData.GoblinShopFirst = false;
                        else
                            PlayerData.GoblinShopFirst = true;

                        PlayerData.GoblinShopTime = result.GoblinShopTime;

                        mopUpResult.init(result.Loots, result.GoblinShopTime, m_FromID);
                        // Pops up the result UI, then plays its animation with an empty completion
                        // callback.
                        NGuiHelper.NGuiPopup(UIManager.GetMopUpResult().gameObject, new ActionCallback(() =>
                        {
                            mopUpResult.StartCoroutine(mopUpResult.PlayAnim(() =>
                            {
                            }
                            ));
                        }));
                    }));
                    // Refreshes the ticket label and the challenge counts from PlayerData, which
                    // was updated above, and then runs the caller's mop-up callback.
                    m_uiMopUp.transform.Find("sapdangjuan_shuzi").GetComponent<UILabel>().text = PlayerData.MopupTickets.ToString();
                    refreshChallengeTimes(stageID, StageWrapper.FindStage(stageID).StageIndex);
                    if (m_DesCallback != null)
                    {
                        m_DesCallback();
                    }
                }
                else
                {
                    // A non-success rt only unlocks the buttons and shows the failure hint. No
                    // counts are changed.
                    lockBtn(false);
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "MopupFail"));
                }
            }
        }));
    }
    #endregion

    #region enter fight
    /// <summary>
    /// Picks between a single battle and a continuous battle. A single battle is used when stage
    /// 110202 has no star or the current stage has fewer than 3 stars; otherwise EnterBattle(true)
    /// starts continuous mode.
    /// </summary>
    void AutoFight()
    {
        if (StageWrapper.GetStageStar(110202) <= 0)
        {
            // A single entry clears s_IsContinuousFight. Guild stages go to StageEnterGuild.
            // Without a login, StageEnterPvE is called directly with no server request.
            s_IsContinuousFight = false;
            if (PlayerData.IsLogined)
            {
                if (StageWrapper.Difficulty == HardLevel.Guild)
                {
                    StageWrapper.StageEnterGuild(StageWrapper.StageID);
                }
                else
                {
                    EnterBattle(false);
                }
            }
            else
            {
                lockBtn(false);
                StageWrapper.StageEnterPvE();
            }
        }
        else if (PlayerData.AllStages[StageWrapper.StageID].stars < 3)
        {
            s_IsContinuousFight = false;
            if (PlayerData.IsLogined)
            {
                if (StageWrapper.Difficulty == HardLevel.Guild)
                {
                    StageWrapper.StageEnterGuild(StageWrapper.StageID);
                }
                else
                {
                    EnterBattle(false);
                }
            }
            else
            {
                lockBtn(false);
                StageWrapper.StageEnterPvE();
            }
        }
        else
        {
            EnterBattle(true);
            // The lock is cleared right after starting the request. EnterBattle clears it again
            // when the reply arrives.
            lockBtn(false);
        }
    }
    //button callback function
    void BtnClick(GameObject button)
    {
        // Drops the click while a previous action is still pending. Otherwise it locks first, and
        // each branch below must unlock on every return path.
        if (m_BtnLock)
            return;
        lockBtn(true);
        if (m_mopUpMaxBtn.gameObject == button)
        {
            //mop up max times
            if (PlayerData.AllStages[StageWrapper.StageID].stars < 3)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "MopupCondition"));
                lockBtn(false);
                return;
            }
            else
            {
                if (!GameData.CheckCanMopup(PlayerData.VipLevel))
                {
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "VipCondition"), GameData.MopupVipLv()));
                    lockBtn(false);
                    return;
                }
                else
                {
                    if (m_cardstate)
                    {
                        // In the card state the run count is the lower of 3 and the count of item
                        // 55006. Example: 2 items gives times = 2.
                        int times = 3;
                        if (ItemWrapper.GetItemCount(55006) < 3)
                            times = ItemWrapper.GetItemCount(55006);
                        // Needs CostPower * times power. Example: CostPower 12 with times 3 needs
                        // 36.
                        if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower * times)
                        {
                            int[] strengthItemIds = new int[] { 57001, 57002 }; //missing strength, normal and hard
                            // Holding either of items 57001 or 57002 opens the add-manual UI
                            // instead of a purchase.
                            if (ItemWrapper.GetItemCount(strengthItemIds[0]) > 0 || ItemWrapper.GetItemCount(strengthItemIds[1]) > 0)
                            {
                                AddMabual(true);
                                lockBtn(false);
                                return;
                            }
                            else
                            {
                                lockBtn(false);

                                // CreateBuyPVEPowerUI returns false when the purchase dialog
                                // cannot open; the hint then depends on whether the VIP level is
                                // below the maximum. After a purchase, the callback checks tickets
                                // again and either sends the mop-up or opens the ticket purchase.
                                if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(() =>
                                {
                                    if (PlayerData.MopupTickets <= times)
                                    {
                                        UI_ConfirmDialog.CreateBuyMopupTicketUI(times - PlayerData.MopupTickets, () => {
                                            lockBtn(true);
                                            SendMopUpMsg(1);
                                        }, () => {
                                            // The second callback of the ticket dialog destroys
                                            // this panel and registers UI_BattleChooseLv3 again
                                            // through AddLastUI.
                                            UIManager.DestroyBattleChooseUILv3();
                                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                                        });
                                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                                    }
                                    else
                                    {
                                        lockBtn(true);
                                        SendMopUpMsg(1);
                                    }
                                }))
                                {
                                    if (PlayerData.VipLevel < GameData.GetVipLvMax())
                                    {
                                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                                    }
                                    else
                                    {
                                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                                    }
                                }
                                return;
                            }
                        }
                        var mopTicket = PlayerData.MopupTickets;
                        // Buys exactly the shortfall. Example: times 3 with 1 ticket asks to buy
                        // 2. Confirming locks again and sends the multi mop-up.
                        if (mopTicket < times)
                        {
                            //To buy
                            lockBtn(false);
                            UI_ConfirmDialog.CreateBuyMopupTicketUI(times - mopTicket, () => {
                                lockBtn(true);
                                SendMopUpMsg(1);
                            }, () => {
                                UIManager.DestroyBattleChooseUILv3();
                                UIManager.AddLastUI<UI_BattleChooseLv3>();
                            });
                            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                            return;
                        } 
                        SendMopUpMsg(1);
                    }
                    else
                    {
                        var times = 0;
                        // DailyTimeLimit of -1 means no daily limit, and then the run count is 10.
                        // Otherwise it is the lower of 3 and the remaining attempts, bonus
                        // included. Example: limit 10, event 2, bought 3, played 12 gives 3
                        // remaining, so times = 3.
                        if (StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit > -1)
                        {
                            var buylimitCount = 0;
                            var usedtimes = 0;
                            if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.StageID))
                                buylimitCount = PlayerData.BuyLimitCount[StageWrapper.StageID];
                            if (PlayerData.AllStages.ContainsKey(StageWrapper.StageID))
                                usedtimes = PlayerData.AllStages[StageWrapper.StageID].timesPlayed;
                            var remainTimes = StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit + GetActiveAddedTime() + buylimitCount - usedtimes;
                            times = remainTimes >= 3 ? 3 : remainTimes;
                        }
                        else
                        {
                            times = 10;
                        }

                        if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower * times)
                        {
                            int[] strengthItemIds = new int[] { 57001, 57002 }; //missing strength, normal and hard
                            if (ItemWrapper.GetItemCount(strengthItemIds[0]) > 0 || ItemWrapper.GetItemCount(strengthItemIds[1]) > 0)
                            {
                                AddMabual(true);
                                lockBtn(false);
                                return;
                            }
                            else
                            {
                                lockBtn(false);

                                if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(() =>
                                {
                                    if (PlayerData.MopupTickets <= times)
                                    {
                                        UI_ConfirmDialog.CreateBuyMopupTicketUI(times - PlayerData.MopupTickets, () => {
                                            lockBtn(true);
                                            SendMopUpMsg(1);
                                        }, () => {
                                            UIManager.DestroyBattleChooseUILv3();
                                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                                        });
                                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                                    }
                                    else
                                    {
                                        lockBtn(true);
                                        SendMopUpMsg(1);
                                    }
                                }))
                                {
                                    if (PlayerData.VipLevel < GameData.GetVipLvMax())
                                    {
                                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                                    }
                                    else
                                    {
                                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                                    }
                                }
                                return;
                            }
                        }
                        var mopTicket = PlayerData.MopupTickets;
                        if (mopTicket < times)
                        {
                            //To buy
                            lockBtn(false);
                            UI_ConfirmDialog.CreateBuyMopupTicketUI(times - mopTicket, () => {
                                lockBtn(true);
                                SendMopUpMsg(1);
                            }, () => {
                                UIManager.DestroyBattleChooseUILv3();
                                UIManager.AddLastUI<UI_BattleChooseLv3>();
                            });
                            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                            return;
                        }
                        SendMopUpMsg(1);
                    }
                }
            }
        }
        else if (m_mopUpBtn.gameObject == button)
        {
            //mop up once
            if (PlayerData.AllStages[StageWrapper.StageID].stars < 3)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "MopupCondition"));
                lockBtn(false);
                return;
            }
            else
            {
                if (m_cardstate)
                {
                    // A single run always uses times = 1, so the power check compares against one
                    // CostPower.
                    int times = 1;

                    if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower)
                    {
                        int[] strengthItemIds = new int[] { 57001, 57002 }; //missing strength, normal and hard
                        if (ItemWrapper.GetItemCount(strengthItemIds[0]) > 0 || ItemWrapper.GetItemCount(strengthItemIds[1]) > 0)
                        {
                            AddMabual(true);
                            lockBtn(false);
                            return;
                        }
                        else
                        {
                            lockBtn(false);
                            if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(() =>
                            {
                                if (PlayerData.MopupTickets <= times)
                                {
                                    UI_ConfirmDialog.CreateBuyMopupTicketUI(times - PlayerData.MopupTickets, () => {
                                        lockBtn(true);
                                        SendMopUpMsg(0);
                                    }, () => {
                                        UIManager.DestroyBattleChooseUILv3();
                                        UIManager.AddLastUI<UI_BattleChooseLv3>();
                                    });
                                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                                }
                                else
                                {
                                    lockBtn(true);
                                    SendMopUpMsg(0);
                                }
                            }))
                            {
                                if (PlayerData.VipLevel < GameData.GetVipLvMax())
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                                }
                                else
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                                }
                            }
                            return;
                        }
                    }
                    // With no tickets, the purchase asks for exactly one ticket before sending the
                    // single mop-up.
                    if (PlayerData.MopupTickets <= 0)
                    {
                        //To buy
                        lockBtn(false);
                        UI_ConfirmDialog.CreateBuyMopupTicketUI(1, () => {
                            lockBtn(true);
                            SendMopUpMsg(0);
                        }, () => {
                            UIManager.DestroyBattleChooseUILv3();
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                        });
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                        return;
                    }
                    
                    SendMopUpMsg(0);
                    
                }
                else
                {
                    // Outside the card state the flow is the same, except the ticket check after
                    // buying power tests for <= 0.
                    if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower)
                    {
                        int[] strengthItemIds = new int[] { 57001, 57002 }; //missing strength, normal and hard
                        if (ItemWrapper.GetItemCount(strengthItemIds[0]) > 0 || ItemWrapper.GetItemCount(strengthItemIds[1]) > 0)
                        {
                            AddMabual(true);
                            lockBtn(false);
                            return;
                        }
                        else
                        {
                            lockBtn(false);
                            if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(() =>
                            {
                                if (PlayerData.MopupTickets <= 0)
                                {
                                    lockBtn(false);
                                    UI_ConfirmDialog.CreateBuyMopupTicketUI(1, () => {
                                        lockBtn(true);
                                        SendMopUpMsg(0);
                                    }, () => {
                                        UIManager.DestroyBattleChooseUILv3();
                                        UIManager.AddLastUI<UI_BattleChooseLv3>();
                                    });
                                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                                }
                                else
                                {
                                    lockBtn(true);
                                    SendMopUpMsg(0);
                                }
                            }))
                            {
                                if (PlayerData.VipLevel < GameData.GetVipLvMax())
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                                }
                                else
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                                }
                            }
                            return;
                        }
                    }
                    if (PlayerData.MopupTickets <= 0)
                    {
                        //To buy
                        lockBtn(false);
                        UI_ConfirmDialog.CreateBuyMopupTicketUI(1, () => {
                            lockBtn(true);
                            SendMopUpMsg(0);
                        }, () => {
                            UIManager.DestroyBattleChooseUILv3();
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                        });
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleChooseLv3", "NoTicket"));
                        return;
                    }
                    SendMopUpMsg(0);
                }
            }
        }
        else if (m_attackBtn.gameObject == button)
        {
            Debug.Log("m_attackBtn");
            // IsKorea starts true in its field initializer, so attacks go through AutoFight, which
            // can start continuous fighting.
            if (IsKorea)
            {
                AutoFight();
            }
            else
            {
                // Without a login the stage is entered locally through StageEnterPvE, and the lock
                // is cleared because no reply will clear it.
                if (PlayerData.IsLogined)
                {
                    if (StageWrapper.Difficulty == HardLevel.Guild)
                    {
                        StageWrapper.StageEnterGuild(StageWrapper.StageID);
                    }
                    else
                    {
                        EnterBattle(false);
                    }
                }
                else
                {
                    lockBtn(false);
                    StageWrapper.StageEnterPvE();
                }
            }
        }
        //guild attack event
        else if (m_attackBtn2.gameObject == button)
        {
            Debug.Log("m_attackBtn2");
            // Unlocks at once, since every outcome below is a hint or a hand-off to
            // StageEnterGuild.
            lockBtn(false);
            if (StageWrapper.Difficulty == HardLevel.Guild)
            {
                // A TeamLeader <= 0 means no hero is available to attack.
                if (PlayerData.TeamLeader <= 0)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive"));
                    return;
                }
                float stageHpscale = UI_GuildBattle.GetGuildStageHpScale(StageWrapper.GetStageStatic().StageID);
                // The guild dungeon ID is the stage ID divided by 100 in integer division.
                // Example: 120305 gives 1203.
                NTM_GetGuildStage info = UI_GuildBattle.GetGuildStageByDungeonID(StageWrapper.GetStageStatic().StageID / 100);
                // An HP scale of 1 or more is treated as a cleared stage. An attack_count <= 0
                // blocks the attack.
                if (stageHpscale >= 1)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleChooseLv3", "passStage"));
                    return;
                }
                if (info.attack_count <= 0)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleChooseLv3", "noAtkCnt"));
                    return;
                }
                StageWrapper.StageEnterGuild(StageWrapper.StageID);
            }
        }
        //guild rank kill event
        else if (m_BtnGuildRank == button)
        {
            Debug.Log("m_BtnGuildRank");
            lockBtn(false);
            if (StageWrapper.Difficulty == HardLevel.Guild)
            {
                UI_GuildPlayerKillDamageList.OpenGuildPlayerDamageRankList(StageWrapper.StageID);
            }
        }
        //buy challenge times button
        else if (m_buyBtn.gameObject == button)
        {
            lockBtn(false);
            BuyDungeonTimes();
        }
        //exit button
        else if (m_closeBtn.gameObject == button)
        {
            // returnBack clears the lock itself.
            returnBack();
        }
    }
    /// <summary>
    /// Static so it survives this panel being destroyed while a battle runs. It is set after a
    /// successful continuous start and cleared whenever a check fails with hints on.
    /// </summary>
    public static bool s_IsContinuousFight = false;

    /// <summary>
    /// Static form of the battle start used for continuous fights. Checks run in order: 3 stars,
    /// enough power, daily attempts left. It returns true as soon as the request is sent, not when
    /// it succeeds. isShowHint shows messages and clears the continuous flag; isShowTask shows them
    /// as a one-button dialog instead of a brief hint.
    /// </summary>
    public static bool EnterBattle2(bool isShowHint,bool isShowTask = false)
    {
        if (PlayerData.AllStages[StageWrapper.StageID].stars < 3)
        {
            if (isShowHint)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleChooseLv3", "ContinouesFightCondition"));
                s_IsContinuousFight = false;
            }
            return false;
        }
        if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower)
        {
            if (isShowHint)
            {
                if (isShowTask)
                {
                    // Loads the dialog assets, then attaches the dialog to the curtain and sets
                    // its depth before filling it.
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate ()
                     {
                         var dialog = UIManager.GetConfirmDialogModel2();
                         UICommon.SetGameObjToCurtain(dialog.gameObject);
                         UIManager.SetDepth(dialog.gameObject);
                         dialog.DiffHandle();
                         dialog.InitUIWithOneButton(GameData.GetLocalText("UI_BattleChooseLv3", "StopContinouesFight"), GameData.GetLocalText("UI_BattleChooseLv3", "LackPower"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), false);
                     }));
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleChooseLv3", "LackPowerTitle"));
                }
                s_IsContinuousFight = false;
            }

            return false;
        }

        int type = 0;
        int id = StageWrapper.StageID;

        Debug.Log("EnterFight:type=" + type + "  id:" + id);

        StageDynamic sd = null;
        if (PlayerData.AllStages.ContainsKey(id))
        {
            sd = PlayerData.AllStages[id];
        }
        int buyTime = 0;
        int timesPlayed = 0;
        // Purchased attempts are keyed by stage ID when StageIndex is 0 and by StageIndex
        // otherwise, matching how AddActivityTimes and AddPveTimes store them.
        if (StageWrapper.FindStage(id).StageIndex == 0)
        {
            if (PlayerData.BuyLimitCount.ContainsKey(id))
                buyTime = PlayerData.BuyLimitCount[id];
        }
        else
        {
            if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.FindStage(id).StageIndex))
                buyTime = PlayerData.BuyLimitCount[StageWrapper.FindStage(id).StageIndex];
        }
        timesPlayed = sd.timesPlayed;
        // This limit check adds no event bonus from GetActiveAddedTime, unlike EnterBattle and
        // refreshChallengeTimes.
        if (sd != null && StageWrapper.FindStage(id).DailyTimeLimit > -1
            && timesPlayed >= StageWrapper.FindStage(id).DailyTimeLimit + buyTime)
        {
            if (isShowHint)
            {
                if (isShowTask)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate ()
                    {
                        var dialog = UIManager.GetConfirmDialogModel2();
                        UICommon.SetGameObjToCurtain(dialog.gameObject);
                        UIManager.SetDepth(dialog.gameObject);
                        dialog.DiffHandle();
                        dialog.InitUIWithOneButton(GameData.GetLocalText("UI_BattleChooseLv3", "StopContinouesFight"), GameData.GetLocalText("UI_BattleChooseLv3", "LackTimes"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), false);
                    }));
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleChooseLv3", "LackTimesTitle"));
                }

                s_IsContinuousFight = false;
            }

            return false;
        }

        HttpCmd cmd = HttpCmd.CmdPveBattleStart(type, id);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("PveBattleStart:" + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EnterFight result = GameJson.ToObject<PELVATIA_EnterFight>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // The continuous flag is set only after the server accepts the start.
                    s_IsContinuousFight = true;
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // Loot tables are copied into Battle_Manager, or cleared to null when absent,
                    // so loot from an earlier battle is not carried over.
                    if (result.LootInfo != null)
                    {
                        Battle_Manager.StageLoots = result.LootInfo.stageLoots;
                        Battle_Manager.EnemyLoots = result.LootInfo.EnemyLoots;
                        Battle_Manager.GoblinLoot = result.LootInfo.GoblinLoot;
                    }
                    else
                    {
                        Battle_Manager.StageLoots = null;
                        Battle_Manager.EnemyLoots = null;
                        Battle_Manager.GoblinLoot = null;
                    }
                    Battle_Manager.GoblinRound = result.GoblinRound;

                    // The seed comes from the server reply, so the battle is driven by the
                    // server's Code.
                    Battle_Manager.BattleSeed = result.Code;

                    if (isShowHint)
                    {
                        // With hints on, the return target is chosen before entering: limited
                        // group 1 goes back to UI_Activity, other indexed stages to
                        // UI_KingdomMission, and the rest to this panel.
                        var stage = StageWrapper.FindStage(StageWrapper.StageID);
                        if (stage.StageIndex > 0)
                        {
                            int group = GameData.GetLimitedGroupIDByStageID(stage.StageID);
                            if (group == 1)//交叉密码挑战
                                UIManager.AddLastUI<UI_Activity>();
                            else
                                UIManager.AddLastUI<UI_KingdomMission>();
                        }
                        else
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                    }
                    StageWrapper.StageEnterPvE();
                }
                else
                {
                    Debug.LogError(result.err);
                }
            }
            else
            {
                Debug.LogError("EnterFight Failed");
            }
        }));
        return true;
    }

    /// <summary>
    /// Normal entry: check power, check the daily limit (bonus included), apply the activity
    /// cooldown cost, then send the formation and the start request through m_Formation. With
    /// IsContinoues the continuous flag is set and this panel is registered as the return UI.
    /// </summary>
    void EnterBattle(bool IsContinoues = false)
    {
        // Lacking power opens the add-manual UI when item 57001 or 57002 is held, or else a power
        // purchase with no follow-up callback.
        if (PlayerData.PvEPower < StageWrapper.FindStage(StageWrapper.StageID).CostPower)
        {
            int[] strengthItemIds = new int[] { 57001, 57002 }; //missing strength, normal and hard
            if (ItemWrapper.GetItemCount(strengthItemIds[0]) > 0 || ItemWrapper.GetItemCount(strengthItemIds[1]) > 0)
            {
                AddMabual(true);
                lockBtn(false);
                return;
            }
            else
            {
                lockBtn(false);
                if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(null))
                {
                    if (PlayerData.VipLevel < GameData.GetVipLvMax())
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                    }
                }
                return;
            }
        }
        

        int type = 0;
        int id = StageWrapper.StageID;

        Debug.Log("EnterFight:type=" + type + "  id:" + id);

        StageDynamic sd = null;
        if (PlayerData.AllStages.ContainsKey(id))
        {
            sd = PlayerData.AllStages[id];
        }
        int buyTime = 0;
        int timesPlayed = 0;
        if (StageWrapper.FindStage(id).StageIndex == 0)
        {
            if (PlayerData.BuyLimitCount.ContainsKey(id))
                buyTime = PlayerData.BuyLimitCount[id];
        }
        else
        {
            if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.FindStage(id).StageIndex))
                buyTime = PlayerData.BuyLimitCount[StageWrapper.FindStage(id).StageIndex];
        }
        if (sd != null)
            timesPlayed = sd.timesPlayed;
        // A stage with no StageDynamic entry never counts as exhausted.
        if (sd != null && StageWrapper.FindStage(id).DailyTimeLimit > -1
            && timesPlayed >= StageWrapper.FindStage(id).DailyTimeLimit + GetActiveAddedTime() + buyTime)
        {
            // On Hard with item 55006 held, an alert offers to use the item. Confirming sends the
            // formation and then the start request. In every other case the purchase dialog for
            // attempts opens.
            if (ItemWrapper.GetItemCount(55006) > 0 && StageWrapper.Difficulty == HardLevel.Hard)
            {
                lockBtn(false);
                
                this.StartCoroutine(UICommon.LoadUIRes(UI_Alert.GetResName(), () =>
                {
                    // The alert's cancel callback is null.
                    UIManager.GetAlert().Show(AlertType.OK_CANCEL_SHOWITEM,
                        new AlertParam(GameData.GetLocalText("UI_BattleChooseLv3", "LackChallengeTimes"), GameData.GetLocalText("UI_BattleChooseLv3", "UseItemAddTimes"), 55006,
                            () =>
                            {
                                if (m_Formation != null)
                                {
                                    m_Formation.SendCmdHeroOnBattle(() =>
                                    {
                                        HttpCmd cmd = HttpCmd.CmdPveBattleStart(type, id);
                                        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                                        {
                                            Debug.Log("PveBattleStart:" + strJson);
                                            if (ret == HttpResult.Success)
                                            {
                                                PELVATIA_EnterFight result = GameJson.ToObject<PELVATIA_EnterFight>(strJson);
                                                if (result.rt == (int)HttpResult.Success)
                                                {
                                                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                                                    if (result.LootInfo != null)
                                                    {
                                                        Battle_Manager.StageLoots = result.LootInfo.stageLoots;
                                                        Battle_Manager.EnemyLoots = result.LootInfo.EnemyLoots;
                                                        Battle_Manager.GoblinLoot = result.LootInfo.GoblinLoot;
                                                    }
                                                    else
                                                    {
                                                        Battle_Manager.StageLoots = null;
                                                        Battle_Manager.EnemyLoots = null;
                                                        Battle_Manager.GoblinLoot = null;
                                                    }
                                                    Battle_Manager.GoblinRound = result.GoblinRound;

                                                    Battle_Manager.BattleSeed = result.Code;

                                                    // This path never sets s_IsContinuousFight, even
                                                    // when it was reached from continuous mode.
                                                    if (m_AtkCallback != null)
                                                    {
                                                        m_AtkCallback();
                                                    }
                                                    else
                                                    {
                                                        var stage = StageWrapper.FindStage(StageWrapper.StageID);
                                                        if (stage.StageIndex > 0)
                                                        {
                                                            int group = GameData.GetLimitedGroupIDByStageID(stage.StageID);
                                                            if (group == 1)//交叉密码挑战
                                                                UIManager.AddLastUI<UI_Activity>();
                                                            else
                                                                UIManager.AddLastUI<UI_KingdomMission>();
                                                        }
                                                        else
                                                            UIManager.AddLastUI<UI_BattleChoose_New>();
                                                    }
                                                    StageWrapper.StageEnterPvE();
                                                }
                                                else
                                                {
                                                    Debug.LogError(result.err);
                                                }
                                            }
                                            else
                                            {
                                                Debug.LogError("EnterFight Failed");
                                            }
                                        }));
                                    });
                                }
                            }, null
                        ));
                }));
            }
            else
            {
                lockBtn(false);
                BuyDungeonTimes();
            }
            return;
        }

        // Activity stages send type 1. While a cooldown is active, entering costs diamonds priced
        // by VIP counter 19: after c earlier uses the price is GetCostByTypeAndTimes(19, c + 1).
        // With too few diamonds the recharge prompt opens.
        if (StageWrapper.Difficulty == HardLevel.Activity)
        {
            type = 1;

            int c = PlayerData.GetVipCountByKey(19);
            int cost = GameData.GetCostByTypeAndTimes(19, c + 1);
            if (refreshActivityCD() && cost > PlayerData.Diamond)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(() =>
                {
                    UIManager.DestroyBattleChooseUILv3(); 
                    UIManager.AddLastUI<UI_BattleChooseLv3>();
                }); 
                lockBtn(false);
                return;
            }
        }


        // The formation is sent first and the start request only from its callback, so the server
        // has the lineup before the battle begins. No request is sent when m_Formation is null.
        if (m_Formation != null)
        {
            m_Formation.SendCmdHeroOnBattle(() =>
            {
                HttpCmd cmd = HttpCmd.CmdPveBattleStart(type, id);
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                {
                    // Unlocks on every reply, whatever its result.
                    lockBtn(false);
                    Debug.Log("PveBattleStart:" + strJson);
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_EnterFight result = GameJson.ToObject<PELVATIA_EnterFight>(strJson);
                        if (result.rt == (int)HttpResult.Success)
                        {
                            PlayerData.UpdateItemChange(result.ItemChange, strJson);
                            if (result.LootInfo != null)
                            {
                                Battle_Manager.StageLoots = result.LootInfo.stageLoots;
                                Battle_Manager.EnemyLoots = result.LootInfo.EnemyLoots;
                                Battle_Manager.GoblinLoot = result.LootInfo.GoblinLoot;
                            }
                            else
                            {
                                Battle_Manager.StageLoots = null;
                                Battle_Manager.EnemyLoots = null;
                                Battle_Manager.GoblinLoot = null;
                            }
                            Battle_Manager.GoblinRound = result.GoblinRound;

                            Battle_Manager.BattleSeed = result.Code;

                            if (m_AtkCallback != null)
                            {
                                // With a callback set, continuous mode still registers this panel
                                // as the return UI before the callback runs.
                                if(IsContinoues)
                                {
                                    s_IsContinuousFight = true;
                                    UIManager.AddLastUI<UI_BattleChooseLv3>();
                                }
                                m_AtkCallback();
                            }
                            else
                            {
                                var stage = StageWrapper.FindStage(StageWrapper.StageID);
                                if (stage.StageIndex > 0)
                                {
                                    int group = GameData.GetLimitedGroupIDByStageID(stage.StageID);
                                    if (group == 1)//交叉密码挑战
                                        UIManager.AddLastUI<UI_Activity>();
                                    else
                                        UIManager.AddLastUI<UI_KingdomMission>();
                                }
                                else if (IsContinoues)
                                {
                                    s_IsContinuousFight = true;
                                    UIManager.AddLastUI<UI_BattleChooseLv3>();
                                }
                                else
                                    UIManager.AddLastUI<UI_BattleChoose_New>();
                            }
                            StageWrapper.StageEnterPvE();
                        }
                        else
                        {
                            Debug.LogError(result.err);
                        }
                    }
                    else
                    {
                        Debug.LogError("EnterFight Failed");
                    }
                }));
            });
        }
    }
    #endregion

    /// <summary>
    /// true hides UI3D/CameraMain and loads the add-manual dialog. false only shows the camera
    /// again. Every power-shortage path here passes true.
    /// </summary>
    public void AddMabual(bool isUI3d)
    {
        if (isUI3d)
        {
            if (transform.Find("UI3D/CameraMain") != null)
            {
                transform.Find("UI3D/CameraMain").gameObject.SetActive(false);
            }
            this.StartCoroutine(UICommon.LoadUIRes(UI_AddManual.GetResName(), () =>
            {
                UIManager.GetAddManual().InitData();
            }));
        }
        else
        {
            if (transform.Find("UI3D/CameraMain") != null)
            {
                transform.Find("UI3D/CameraMain").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Maps the current difficulty to the VIP setting that limits purchases. Activity stages split
    /// into kingdom-mission or activity refresh. Any other case, including an Activity stage that
    /// is neither, returns None.
    /// </summary>
    VipConfigType getCurChallengeType()
    {
        switch (StageWrapper.Difficulty)
        {
            case HardLevel.Hard:
                return VipConfigType.BuyEliteDungeon;
            case HardLevel.Hell:
                return VipConfigType.BuyAbyssDungeon;
            case HardLevel.Activity:
                {
                    if (GameData.GetLimitedStageIsKingdomMission(StageWrapper.StageID) == true)
                    {
                        return VipConfigType.ActiveDungeonRefresh;
                    }
                    else if (GameData.GetLimitedStageIsActivity(StageWrapper.StageID) == true)
                    {
                        return VipConfigType.ActiveDungeonRefresh2;
                    }
                    break;
                }
        }
        return VipConfigType.None;
    }
    /// <summary>
    /// Gives the key used by GetVipCountByKey and GetCostByTypeAndTimes, in the same cases as
    /// getCurChallengeType. Unmatched cases return -1.
    /// </summary>
    int getCurChallengeItem()
    {
        switch (StageWrapper.Difficulty)
        {
            case HardLevel.Hard:
                return 17;
            case HardLevel.Hell:
                return 18;
            case HardLevel.Activity:
                {
                    if (GameData.GetLimitedStageIsKingdomMission(StageWrapper.StageID) == true)
                    {
                        return 16;
                    }
                    else if (GameData.GetLimitedStageIsActivity(StageWrapper.StageID) == true)
                    {
                        return 24;
                    }
                    break;
                }
        }
        return -1;
    }
    //buy challenge times
    void BuyDungeonTimes()
    {
        int itemId = getCurChallengeItem();
        VipConfigType vipType = getCurChallengeType();
        int count = 0;
        int cost = 0;
        string content = string.Empty;
        // Activity purchases count against the item key. Hard and Hell count against the stage ID.
        // In both cases the price is for purchase number count + 1.
        if (vipType == VipConfigType.ActiveDungeonRefresh || vipType == VipConfigType.ActiveDungeonRefresh2)
        {
            count = PlayerData.GetVipCountByKey(itemId);
            cost = GameData.GetCostByTypeAndTimes(itemId, count + 1);
            content = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "BuyTip1"), cost, count);
        }
        else
        {
            count = PlayerData.GetVipCountByKey(StageWrapper.StageID);
            cost = GameData.GetCostByTypeAndTimes(itemId, count + 1);
            if (StageWrapper.Difficulty == HardLevel.Hard)
                content = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "BuyTip2"), cost, count);
            else
                content = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "BuyTip3"), cost, count);
        }

        int timeLimit = GameData.GetVipTimes(PlayerData.VipLevel, vipType);
        // The allowance is the VIP config value for the current level. Once count reaches it, only
        // a hint is shown.
        if (timeLimit <= count)
        {
            if (vipType == VipConfigType.ActiveDungeonRefresh || vipType == VipConfigType.ActiveDungeonRefresh2)
            {
                // For activity stages the hint depends only on whether the VIP level is below 15.
                if (PlayerData.VipLevel < 15)
                {
                    //upgrade ,more times
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyActivityTips1"));
                }
                else
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyActivityTips2"));
                }
            }
            else
            {
                // Compares the allowance in the last VIP config row (index Count - 1) with the
                // current one, so the hint reflects whether a higher VIP level would allow more.
                if (GameData.GetVipTimes(GameDataBase.GetData<tbl_VipConfig>().Count - 1, vipType) > timeLimit)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyEliteTimesTips1"));
                }
                else
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyEliteTimesTips2"));
                }
            }
        }
        else
        {
            this.StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), () =>
            {
                UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_BattleChooseLv3", "BuyAtkTime"), content,
                    GameData.GetLocalText("UI_BattleChooseLv3", "Buy"), cost, CoinTypeInfo.diamond,
                    () =>
                    {
                        if (cost > PlayerData.Diamond)
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(() =>
                            {
                                UIManager.DestroyBattleChooseUILv3();
                                UIManager.AddLastUI<UI_BattleChooseLv3>();
                            });
                            return;
                        }

                        // Only Hard, Hell and Activity send a purchase request. Other difficulties
                        // close nothing and do nothing on confirm.
                        switch (StageWrapper.Difficulty)
                        {
                            case HardLevel.Hard:
                            case HardLevel.Hell:
                                {
                                    AddPveTimes(itemId);
                                    break;
                                }
                            case HardLevel.Activity:
                                {
                                    AddActivityTimes(itemId);
                                    break;
                                }
                        }
                    });
            }));
        }
    }
    /// <summary>
    /// Buys activity attempts for the stage's StageIndex. On success the purchase count stored
    /// under StageIndex goes up by 1, which is the key the limit checks use for indexed stages. The
    /// open activity or kingdom-mission list is then refreshed for that index.
    /// </summary>
    void AddActivityTimes(int item)
    {
        HttpCmd cmd = HttpCmd.CmdBuyActivityStageTimeItem(item, StageWrapper.FindStage(StageWrapper.StageID).StageIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("AddActivityTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPveTime result = GameJson.ToObject<PELVATIA_BuyPveTime>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyAtkTimeSuc"));
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // Records one more purchase under the item key used for pricing in
                    // BuyDungeonTimes.
                    PlayerData.AddVipCountByKey(item);

                    UIManager.DestroyConfirmDialogModel3();
                    if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.FindStage(StageWrapper.StageID).StageIndex))
                    {
                        PlayerData.BuyLimitCount[StageWrapper.FindStage(StageWrapper.StageID).StageIndex] += 1;
                    }
                    else
                    {
                        PlayerData.BuyLimitCount[StageWrapper.FindStage(StageWrapper.StageID).StageIndex] = 1;
                    }

                    refreshChallengeTimes(StageWrapper.StageID, StageWrapper.FindStage(StageWrapper.StageID).StageIndex);
                    int index = StageWrapper.FindStage(StageWrapper.StageID).StageIndex;
                    if (UIManager.UIExist<UI_Activity>())
                        UIManager.GetActivity().ResetItemObj(index);
                    else if (UIManager.UIExist<UI_KingdomMission>())
                        UIManager.GetKingdomMission().ResetItemObj(index);
                }
            }
        }));
    }
    /// <summary>
    /// Buys PvE attempts for the current stage. On success BuyLimitCount under the stage ID grows
    /// by 3 on Hard and by 2 on Hell. Other difficulties leave it unchanged, while the VIP purchase
    /// counter is still increased.
    /// </summary>
    void AddPveTimes(int item)
    {
        HttpCmd cmd = HttpCmd.CmdBuyPveStageTimeItem(item, StageWrapper.StageID);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("AddPveTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPveTime result = GameJson.ToObject<PELVATIA_BuyPveTime>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyAtkTimeSuc"));
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.AddVipCountByKey(StageWrapper.StageID);

                    UIManager.DestroyConfirmDialogModel3();
                    if (PlayerData.BuyLimitCount.ContainsKey(StageWrapper.StageID))
                    {
                        switch (StageWrapper.Difficulty)
                        {
                            case HardLevel.Hard:
                                PlayerData.BuyLimitCount[StageWrapper.StageID] += 3;
                                break;
                            case HardLevel.Hell:
                                PlayerData.BuyLimitCount[StageWrapper.StageID] += 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (StageWrapper.Difficulty)
                        {
                            case HardLevel.Hard:
                                PlayerData.BuyLimitCount[StageWrapper.StageID] = 3;
                                break;
                            case HardLevel.Hell:
                                PlayerData.BuyLimitCount[StageWrapper.StageID] = 2;
                                break;
                        }

                    }

                    refreshChallengeTimes(StageWrapper.StageID, StageWrapper.FindStage(StageWrapper.StageID).StageIndex);
                }
            }
        }));
    }
    //Display itemtips
    private void initItemInfo(int index)
    {
        UI_PicTips.ShowSimpleTips(m_ItemInfoObj, m_GameLvInfo.staticInfo.itemArr[index], 1, PicTipsBgType.HorizontalBottomLeft, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Extra daily attempts from a live event, on Hard only. It returns Param of the first
    /// ExtraChallengeTime event whose start is before and whose end is after SystemTime; both
    /// bounds are exclusive. Example: Param 2 allows two more attempts, and with no such event it
    /// returns 0.
    /// </summary>
    int GetActiveAddedTime()
    {
        if (StageWrapper.Difficulty != HardLevel.Hard)
            return 0;

        for (int i = 0; i < PlayerData.EventsD.Length; i++)
        {
            if (PlayerData.EventsD[i].EventID == (int)ActEventType.ExtraChallengeTime &&
            PlayerData.EventsD[i].StartTime < PlayerData.SystemTime &&  PlayerData.EventsD[i].EndTime > PlayerData.SystemTime)
                return PlayerData.EventsD[i].Param;
        }

        return 0;
    }

    //刷新挑战次数
    void refreshChallengeTimes(int stageID, int index = 0)
    {
        StageDynamic sd = null;
        int buyTime = 0;
        int timesPlayed = 0;
        // index 0 reads purchases by stage ID, and a non-zero StageIndex reads them by that index,
        // as in EnterBattle.
        if (index == 0)
        {
            if (PlayerData.BuyLimitCount.ContainsKey(stageID))
                buyTime = PlayerData.BuyLimitCount[stageID];
        }
        else
        {
            if (PlayerData.BuyLimitCount.ContainsKey(index))
                buyTime = PlayerData.BuyLimitCount[index];
        }

        if (PlayerData.AllStages.ContainsKey(stageID))
        {
            sd = PlayerData.AllStages[stageID];
        }
        if (sd != null)
            timesPlayed = sd.timesPlayed;

        // Default layout, which only the IsKorea branches below change by swapping the chuji1 and
        // lxzd_wenzi objects.
        transform.Find("chuji/chuji1").gameObject.SetActive(true);
        transform.Find("chuji/lxzd_wenzi").gameObject.SetActive(false);
        if (sd != null && StageWrapper.FindStage(stageID).DailyTimeLimit > -1
            && timesPlayed >= StageWrapper.FindStage(stageID).DailyTimeLimit + GetActiveAddedTime() + buyTime)
        {
            var tmp = m_chanllengeTimeObj.transform.Find("tianzhaocishu").GetComponent<UILabel>();
            tmp.overflowMethod = UILabel.Overflow.ResizeFreely;
            tmp.alignment = NGUIText.Alignment.Center;

            m_attackBtn.gameObject.SetActive(true);

            // The card state needs Hard and at least one item 55006. The sweep label shows the
            // lower of 3 and that item's count. Example: 5 items shows "3".
            if (ItemWrapper.GetItemCount(55006) > 0 && StageWrapper.Difficulty == HardLevel.Hard)
            {
                m_cardstate = true;
                m_chanllengeTimeObj.transform.Find("jinyin_icon").gameObject.SetActive(true);
                tmp.text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "EliteMesNum"), ItemWrapper.GetItemCount(55006));
                if (IsKorea && StageWrapper.GetStageStar(110203) >0 && PlayerData.AllStages[StageWrapper.StageID].stars >= 3)
                {
                    m_uiMopUp.SetActive(true);
                    if (ItemWrapper.GetItemCount(55006) >= 3)
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "SweepingTimes"), "3");
                    else
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "SweepingTimes"), ItemWrapper.GetItemCount(55006).ToString());
                    transform.Find("chuji/chuji1").gameObject.SetActive(false);
                    transform.Find("chuji/lxzd_wenzi").gameObject.SetActive(true);
                }
                else
                {
                    m_uiMopUp.SetActive(true);
                    if (ItemWrapper.GetItemCount(55006) >= 3)
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "SweepingTimes"), "3");
                    else
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "SweepingTimes"), ItemWrapper.GetItemCount(55006).ToString());
                }
                m_buyBtn.gameObject.SetActive(false);
            }
            else
            {
                // Without the card option, sweeping is hidden and the buy button is shown.
                m_uiMopUp.SetActive(false);
                tmp.text = GameData.GetLocalText("UI_BattleChooseLv3", "SurplusTime");

                m_buyBtn.gameObject.SetActive(true);
                m_chanllengeTimeObj.transform.Find("jinyin_icon").gameObject.SetActive(false);
            }
            transform.Find("renwuneirong/xiaohaotili/tianzhaocishu1").gameObject.SetActive(false);
        }
        else
        {
            // Attempts remain, so the card state is cleared and buying is hidden. Activity stages
            // leave the sweep panel as initInfo set it.
            m_cardstate = false;
            m_buyBtn.gameObject.SetActive(false);
            if (StageWrapper.Difficulty != HardLevel.Activity)
            {
                if (IsKorea && StageWrapper.GetStageStar(110203) > 0 && PlayerData.AllStages[StageWrapper.StageID].stars >= 3)
                {
                    m_uiMopUp.SetActive(true);
                    // The label shows the lower of 3 and the remaining attempts when limited, and
                    // 10 when unlimited. Example: 7 remaining shows 3.
                    int remianTimes = StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit + GetActiveAddedTime() + buyTime - timesPlayed;
                    if(StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit > -1)
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "MopTimes"), (remianTimes >= 3 ? 3 : remianTimes).ToString());
                    else
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "MopTimes"), "10");
                    transform.Find("chuji/chuji1").gameObject.SetActive(false);
                    transform.Find("chuji/lxzd_wenzi").gameObject.SetActive(true);
                }
                else
                {
                    m_uiMopUp.SetActive(true);
                    int remianTimes = StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit + GetActiveAddedTime() + buyTime - timesPlayed;
                    if (StageWrapper.FindStage(StageWrapper.StageID).DailyTimeLimit > -1)
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "MopTimes"), (remianTimes >= 3 ? 3 : remianTimes).ToString());
                    else
                        m_uiMopUp.transform.Find("saodang10ci1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "MopTimes"), "10");
                }
            }
            transform.Find("renwuneirong/xiaohaotili/tianzhaocishu1").gameObject.SetActive(false);
            var tmp = m_chanllengeTimeObj.transform.Find("tianzhaocishu").GetComponent<UILabel>();
            tmp.overflowMethod = UILabel.Overflow.ResizeFreely;
            tmp.alignment = NGUIText.Alignment.Center;
            // challengeMaxTime is the same DailyTimeLimit copied in initInfo, and -1 shows the
            // no-limit text.
            if (m_GameLvInfo.staticInfo.challengeMaxTime > -1)
            {
                tmp.text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "AtkTime"), (StageWrapper.FindStage(stageID).DailyTimeLimit + GetActiveAddedTime() + buyTime - timesPlayed).ToString());
            }
            else
            {
                tmp.text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "AtkTime"), GameData.GetLocalText("UI_BattleChooseLv3", "NoLimit"));
            }
        }
    }
    /// <summary>
    /// Returns true while an activity stage's cooldown stored under StageIndex lies in the future.
    /// It then shows the paid attack button and a minutes:seconds countdown. Example: 125 s left
    /// gives 2 and 5. In any other case it restores the normal attack button and returns false.
    /// </summary>
    private bool refreshActivityCD()
    {
        if (StageWrapper.Difficulty == HardLevel.Activity)
        {
            int index = StageWrapper.FindStage(StageWrapper.StageID).StageIndex;
            if (PlayerData.StageCD.ContainsKey(index) && PlayerData.StageCD[index] > GlobalTools.GetNowTime())
            {
                transform.Find("chujihuaqian").gameObject.SetActive(true);
                transform.Find("chuji").gameObject.SetActive(false);
                transform.Find("tiaozhan_cd").gameObject.SetActive(true);
                int span = GlobalTools.GetSpanTimeSec(PlayerData.StageCD[index]);
                transform.Find("tiaozhan_cd").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                transform.Find("tiaozhan_cd").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "CountDown"), (span / 60).ToString(), (span % 60).ToString());
                return true;
            }
        }
        transform.Find("chujihuaqian").gameObject.SetActive(false);
        transform.Find("chuji").gameObject.SetActive(true);
        transform.Find("tiaozhan_cd").gameObject.SetActive(false);
        return false;
    }

    /// <summary>
    /// Builds the boss model only for stages with BossId &gt; 0, from the data that CreateBossModel
    /// queued. The model camera is placed one depth above UI_3DEffect.
    /// </summary>
    public void ShowModel()
    {
        if (m_GameLvInfo.staticInfo.BossId > 0)
        {
            UICommon.CreateUI3DModel(m_ModelSourceList, this, (GameObject obj) =>
            {
                m_ModelParent = obj;
                m_ModelParent.transform.Find("CameraMain").GetComponent<Camera>().depth = (int)UIManager.UIZ.UI_3DEffect + 1;
            });
        }
    }

    /// <summary>
    /// Fetches the formation UI, moves it under the curtain, fits it and sets layer 10, then shows
    /// it in battle-choose mode. It reads m_IsGuild, so it belongs after initInfo.
    /// </summary>
    public void ShowFormation()
    {
        m_Formation = UIManager.GetUIFormation();
        UICommon.SetGameObjToCurtain(m_Formation.gameObject);
        UICommon.ScreenAutoFit(m_Formation.gameObject);
        UICommon.SetLayerWithChild(m_Formation.gameObject, 10);
        m_Formation.ShowFormationWithBattleChoose(() =>
        {
            m_Formation.SetFormationWithBattleChoose();
            m_Formation.SetScrollViewDepth();
        }, m_IsGuild);
    }

    /// <summary>
    /// Handles press and release on a loot icon, whose name is its item ID (set in initInfo) and
    /// must parse as an int. Of up to four items, the first two anchor the tip bottom-left at -35
    /// and the rest bottom-right at +35.
    /// </summary>
    void OnPress(GameObject _obj, bool _state)
    {
        PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
        Vector3 pos = new Vector3(-35, 0, 0);

        for (int i = 0; i < 4 && i < m_GameLvInfo.staticInfo.itemArr.Length; i++)
        {
            if (m_GameLvInfo.staticInfo.itemArr[i] == int.Parse(_obj.name))
            {
                if (i < 2)
                {
                    type = PicTipsBgType.HorizontalBottomLeft;
                    pos = new Vector3(-35, 0, 0);
                }
                else
                {
                    type = PicTipsBgType.HorizontalBottomRight;
                    pos = new Vector3(35, 0, 0);
                }
            }
        }

        if (_state)
            UI_PicTips.ItemCommonTips(_obj.transform.Find("Background").gameObject, int.Parse(_obj.name), 1, type, pos);
        else
            UI_PicTips.OffTips();
    }

    /// <summary>
    /// Tag icons are named by tag ID in initInfo. The matching BUFF index j places the tip at x =
    /// -120 + 43 * (j - 2). Example: j = 4 gives -34. Release hides all tips.
    /// </summary>
    void TagPress(GameObject obj, bool state)
    {
        if (state)
        {
            for (int j = 2; j < m_GameLvInfo.staticInfo.BUFF.Length; j++)
            {
                if (m_GameLvInfo.staticInfo.BUFF[j] == int.Parse(obj.name))
                {
                    var tag = GameData.GetHeroTagByID(m_GameLvInfo.staticInfo.BUFF[j]);
                    if (tag != null)
                    {
                        UI_PicTips.HeroTagTips(transform.Find("zhufu/zhaungbei_di").gameObject, tag.LookID, tag.TagName, tag.TagTips, PicTipsBgType.HorizontalTopRight, new Vector3(-120 + 43 * (j - 2), 0, 0), new Vector3(-120, -70, 0));
                        break;
                    }
                }
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Call after Awake, since it uses m_uiMopUp and m_chanllengeTimeObj. Callbacks are replaced
    /// only when non-null, so a later call with nulls keeps the earlier ones. It sets the global
    /// current stage, then reads its static row and its dynamic entry; the dynamic entry is
    /// dereferenced at once.
    /// </summary>
    public void initInfo(int gameLvId, HardLevel state, System.Action atkCallback = null, System.Action MopUpCall = null, int FromID = 0)
    {
        m_FromID = FromID;
        if (atkCallback != null)
        {
            m_AtkCallback = atkCallback;
        }
        if (MopUpCall != null)
        {
            m_DesCallback = MopUpCall;
        }

        StageWrapper.SetFullStageID(gameLvId);
        m_GameLvInfo = new GameLvInfo();
        tbl_StageInfo stage = StageWrapper.GetStageStatic();
        StageDynamic sd = StageWrapper.GetStageDynamic();

        m_GameLvInfo.staticInfo = new GameLvStaticInfo();
        m_GameLvInfo.dynamicInfo = new GameLvdynamicInfo();

        m_GameLvInfo.staticInfo.name = stage.StageName;                                                     //stageName
        m_GameLvInfo.staticInfo.BossId = stage.BossID;                                                      //Boss icon
        m_GameLvInfo.staticInfo.bossZ = stage.BossZ;
        // Only queues the boss model data. ShowModel builds it later.
        if (m_GameLvInfo.staticInfo.BossId > 0)
        {
            CreateBossModel(m_GameLvInfo.staticInfo.BossId,m_BossPosObj,m_GameLvInfo.staticInfo.bossZ);
        }
        m_GameLvInfo.staticInfo.exp = stage.Show_Exp;                                                       //stage exp
        m_GameLvInfo.staticInfo.money = stage.Show_Gold;                                                    //stage money
        m_GameLvInfo.staticInfo.costEnergy = stage.CostPower;                                               //need Strength value
        m_GameLvInfo.staticInfo.story = stage.Description;                                                  //story
        m_GameLvInfo.staticInfo.itemArr = stage.Show_Loot;                                                  //Array of items that can be obtained 
        m_GameLvInfo.staticInfo.challengeMaxTime = stage.DailyTimeLimit;                                    //Maximum Challenge,-1: no restrict 
        m_GameLvInfo.staticInfo.BUFF = stage.BUFF;
        m_GameLvInfo.staticInfo.BUFF_UI = stage.BUFF_UI;
        m_GameLvInfo.dynamicInfo.starNum = sd.stars;                                                        //number of stars  
        m_GameLvInfo.dynamicInfo.challengeNum = sd.timesPlayed;                                             //Have Challenge Times  

        var tmp_exp = transform.Find("renwuneirong/renwuhuode/jinyanjingbi/jingyan_shuzii").GetComponent<UILabel>();
        tmp_exp.overflowMethod = UILabel.Overflow.ResizeFreely;
        tmp_exp.alignment = NGUIText.Alignment.Left;
        tmp_exp.text = "+" + m_GameLvInfo.staticInfo.exp.ToString();                                                      //EXP

        var tmp_money = transform.Find("renwuneirong/renwuhuode/jinyanjingbi/jingbi_shuzi").GetComponent<UILabel>();
        tmp_money.overflowMethod = UILabel.Overflow.ResizeFreely;
        tmp_money.alignment = NGUIText.Alignment.Left;
        tmp_money.text = "+" + m_GameLvInfo.staticInfo.money.ToString();                                                 //Money

        var tmp_costEnergy = transform.Find("renwuneirong/xiaohaotili/xiaohaotili_shuzi").GetComponent<UILabel>();
        tmp_costEnergy.overflowMethod = UILabel.Overflow.ResizeFreely;
        tmp_costEnergy.alignment = NGUIText.Alignment.Right;
        tmp_costEnergy.text = m_GameLvInfo.staticInfo.costEnergy.ToString();                                              //Strength

        var tmp_gameLvName = transform.Find("di3cengrenwu_biaoti/meiguankabiaoti").GetComponent<UILabel>();
        tmp_gameLvName.overflowMethod = UILabel.Overflow.ResizeFreely;
        tmp_gameLvName.alignment = NGUIText.Alignment.Left;
        tmp_gameLvName.text = m_GameLvInfo.staticInfo.name;                                                                //stage Name

        var tmp_story = transform.Find("renwuneirong/guankashuomingwenzii").GetComponent<UILabel>();
        tmp_story.overflowMethod = UILabel.Overflow.ResizeHeight;
        tmp_story.alignment = NGUIText.Alignment.Left;
        tmp_story.text = m_GameLvInfo.staticInfo.story;                                                                   //stage description 

        UnityEngine.GameObject zfs_icon = transform.Find("zhufu/zfs_icon").gameObject;
        zfs_icon.gameObject.SetActive(false);
        UILabel sxxg = transform.Find("zhufu/sxxg").GetComponent<UILabel>();
        sxxg.pivot = UIWidget.Pivot.Left;
        // With at least 3 BUFF entries, the tag row replaces the story text. Tag icons are copied
        // from a hidden template and spaced by the distance from the template to zfs_pos.
        if (m_GameLvInfo.staticInfo.BUFF.Length >= 3)
        {
            tmp_story.gameObject.SetActive(false);
            float width = transform.Find("zhufu/zfs_pos").localPosition.x - zfs_icon.transform.localPosition.x;

            int j = 0;
            for (int i = 2; i < m_GameLvInfo.staticInfo.BUFF.Length; i++)
            {
                // A negative entry ends the tag list. Unknown tag IDs leave a gap, because
                // positions use i - 2 while j counts only the icons created.
                if (m_GameLvInfo.staticInfo.BUFF[i] < 0)
                    break;
                var tag = GameData.GetHeroTagByID(m_GameLvInfo.staticInfo.BUFF[i]);
                if (tag != null)
                {
                    j += 1;
                    GameObject tagIcon = NGuiHelper.CopyObj(zfs_icon, "" + tag.TagID);
                    tagIcon.gameObject.SetActive(true);
                    tagIcon.transform.localPosition = zfs_icon.transform.localPosition + new Vector3(width * (i - 2), 0, 0);
                    NGuiHelper.ChangeButtonSpriteByLookID(tagIcon, tag.LookID);
                    UIEventListener.Get(tagIcon).onPress = TagPress;
                }
            }
            sxxg.gameObject.SetActive(true);
            // The effect text sits after the last created icon. Example: width 40 with j = 2
            // places it 60 to the right of the template.
            sxxg.transform.localPosition = zfs_icon.transform.localPosition + new Vector3(width * j - 20, 0, 0);
            sxxg.text = m_GameLvInfo.staticInfo.BUFF_UI;
        }
        else
        {
            tmp_story.gameObject.SetActive(true);
            transform.Find("zhufu").gameObject.SetActive(false);
        }

        transform.Find("tiaozhan_cd").gameObject.SetActive(false);

        refreshChallengeTimes(gameLvId, StageWrapper.FindStage(gameLvId).StageIndex);

        // Shows the normal attack button before the difficulty-specific layout. The Activity
        // branch may swap it again through refreshActivityCD.
        transform.Find("chujihuaqian").gameObject.SetActive(false);
        transform.Find("chuji").gameObject.SetActive(true);
        if (state == HardLevel.Normal)      //normal
        {
            m_chanllengeTimeObj.SetActive(false);
            transform.Find("shenyuan").gameObject.SetActive(false);
            transform.Find("jingying").gameObject.SetActive(false);
            transform.Find("tiaozhan_cd").gameObject.SetActive(false);
        }
        else if (state == HardLevel.Activity)
        {
            transform.Find("putong").gameObject.SetActive(false);
            transform.Find("shenyuan").gameObject.SetActive(false);
            transform.Find("jingying").gameObject.SetActive(false);
            //活动关卡无获得金钱 --> 隐藏
            if (m_GameLvInfo.staticInfo.money <= 0)
            {
                transform.Find("renwuneirong/renwuhuode/jinyanjingbi/jingbi_shuzi").gameObject.SetActive(false);
                transform.Find("renwuneirong/renwuhuode/jinyanjingbi/jingbi_icon").gameObject.SetActive(false);
                transform.Find("renwuneirong/renwuhuode/jinyanjingbi/jingbi_wenzi").gameObject.SetActive(false);
            }
            m_uiMopUp.SetActive(false);
            transform.Find("di3cengrenwu_biaoti/yizuxinxin").gameObject.SetActive(false);
            // While a cooldown runs, the paid button shows the price of the next use of VIP
            // counter 19.
            if (refreshActivityCD())
            {
                transform.Find("chujihuaqian").gameObject.SetActive(true);
                transform.Find("chuji").gameObject.SetActive(false);
                int c = PlayerData.GetVipCountByKey(19);
                int cost = GameData.GetCostByTypeAndTimes(19, c + 1);
                transform.Find("chujihuaqian/1350").GetComponent<UILabel>().text = cost.ToString();
            }
            m_chanllengeTimeObj.SetActive(true);
            // Moves the top-team group down by 63 units on activity stages.
            m_BtnShowTopTeam.transform.parent.localPosition += new Vector3(0, -63, 0);
        }
        else if (state == HardLevel.Guild)
        {
            transform.Find("putong").gameObject.SetActive(false);
            transform.Find("shenyuan").gameObject.SetActive(false);
            transform.Find("jingying").gameObject.SetActive(false);
            transform.Find("tiaozhan_cd").gameObject.SetActive(false);
            transform.Find("renwuneirong").gameObject.SetActive(false);
            transform.Find("tuijiandengji").gameObject.SetActive(false);
            transform.Find("shaodang").gameObject.SetActive(false);
            transform.Find("di3cengrenwu_biaoti/yizuxinxin").gameObject.SetActive(false);
            m_attackBtn.gameObject.SetActive(false);
            transform.Find("gonghui").gameObject.SetActive(true);
            GuildUISet();
            // ShowFormation reads this flag when it passes guild mode to the formation.
            m_IsGuild = true;
        }
        else//hard
        {
            m_chanllengeTimeObj.SetActive(true);
            if (state == HardLevel.Hard)
            {
                transform.Find("putong").gameObject.SetActive(false);
                transform.Find("shenyuan").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("putong").gameObject.SetActive(false);
                transform.Find("jingying").gameObject.SetActive(false);
            }
        }

        if (state != HardLevel.Activity)
        {
            UnityEngine.GameObject xingxing1 = transform.Find("di3cengrenwu_biaoti/yizuxinxin/yikexinxin1/xingxing1").gameObject;
            xingxing1.SetActive(false);
            GameObject xingxing1_hui = transform.Find("di3cengrenwu_biaoti/yizuxinxin/yikexinxin1/xingxing1_hui").gameObject;
            xingxing1_hui.SetActive(false);
            transform.Find("di3cengrenwu_biaoti/yizuxinxin/yikexinxin2/xingxing2_hui").gameObject.SetActive(false);
            // Lights the first starNum of the three stars by copying the lit template's atlas and
            // sprite, and grays the rest from the gray template. The middle star (index 1) keeps
            // its own size. Example: starNum 2 lights stars 1 and 2.
            for (int i = 0; i < 3; i++)//star
            {
                UnityEngine.GameObject xingxing = transform.Find("di3cengrenwu_biaoti/yizuxinxin/yikexinxin" + (i + 1).ToString() + "/xingxing" + (i + 1).ToString()).gameObject;
                if (i < m_GameLvInfo.dynamicInfo.starNum)
                {
                    xingxing.GetComponent<UISprite>().atlas = xingxing1.GetComponent<UISprite>().atlas;
                    xingxing.GetComponent<UISprite>().spriteName = xingxing1.GetComponent<UISprite>().spriteName;
                    if (i != 1)
                    {
                        xingxing.GetComponent<UISprite>().SetDimensions(xingxing1.GetComponent<UISprite>().width, xingxing1.GetComponent<UISprite>().height);
                    }
                }
                else
                {
                    xingxing.GetComponent<UISprite>().atlas = xingxing1_hui.GetComponent<UISprite>().atlas;
                    xingxing.GetComponent<UISprite>().spriteName = xingxing1_hui.GetComponent<UISprite>().spriteName;
                    if (i != 1)
                    {
                        xingxing.GetComponent<UISprite>().SetDimensions(xingxing1_hui.GetComponent<UISprite>().width, xingxing1_hui.GetComponent<UISprite>().height);
                    }
                }
                xingxing.SetActive(true);
            }
        }

        UnityEngine.GameObject firstSlot = transform.Find("renwuneirong/renwuhuode/zhuangbei_icon/zhuangbei1").gameObject;
        UnityEngine.GameObject secondSlot = transform.Find("renwuneirong/renwuhuode/zhuangbei_icon/zhuangbei2").gameObject;
        if(state == HardLevel.Guild)
        {
            firstSlot = transform.Find("gonghui/renwuneirong/renwuhuode/zhuangbei_icon/zhuangbei1").gameObject;
            secondSlot = transform.Find("gonghui/renwuneirong/renwuhuode/zhuangbei_icon/zhuangbei_first").gameObject;
        }

        firstSlot.SetActive(false);
        secondSlot.SetActive(false);
        // Clones at most four loot slots. Clone i sits at first + i * (second - first), so the two
        // template slots set the spacing. The clone is named itemID * 100 + 1 (3005 gives
        // "300501"), and its button is renamed to the plain ID for OnPress. Slots with IDs <= 0
        // stay hidden.
        for (int i = 0; i < 4 && i < m_GameLvInfo.staticInfo.itemArr.Length; i++)
        {
            UnityEngine.GameObject equip = GameObject.Instantiate(firstSlot);
            equip.name = (m_GameLvInfo.staticInfo.itemArr[i] * 100 + 1).ToString();

            equip.transform.Find("meiguankabiaoti").gameObject.SetActive(false);
            UISprite equpImg = equip.transform.Find("zhuangbei").GetComponent<UISprite>();
            equip.transform.parent = firstSlot.transform.parent;
            equip.transform.localScale = new Vector3(1, 1, 1);
            equip.transform.localPosition = firstSlot.transform.localPosition + (i * (secondSlot.transform.localPosition - firstSlot.transform.localPosition));

            //load ui picure
            if (m_GameLvInfo.staticInfo.itemArr[i] > 0)
            {
                NGuiHelper.ChangeIconByID(equpImg, m_GameLvInfo.staticInfo.itemArr[i]);
                UISprite equpFrame = equip.transform.Find("zhuangbeikuang").GetComponent<UISprite>();
                NGuiHelper.ChangeSmallFrameByID(equpFrame, m_GameLvInfo.staticInfo.itemArr[i]);
                UIButton equpBtn = equip.transform.Find("zhuangbei4_icon").GetComponent<UIButton>();
                NGuiHelper.ChangeIconBackground(equpBtn.transform.Find("Background").GetComponent<UISprite>(), m_GameLvInfo.staticInfo.itemArr[i]);
                equpBtn.name = m_GameLvInfo.staticInfo.itemArr[i].ToString();
                equpBtn.GetComponent<BoxCollider>().size = new Vector3(equpBtn.transform.Find("Background").GetComponent<UISprite>().width, equpBtn.transform.Find("Background").GetComponent<UISprite>().height, 1);
                equip.SetActive(true);
                UIEventListener.Get(equpBtn.gameObject).onPress = OnPress;
                m_Item.Add(equpBtn);
            }
            else
            {
                equip.SetActive(false);
            }
        }


        // Ticket count shown beside the mop-up buttons. SendMopUpMsg refreshes it after a mop-up.
        m_uiMopUp.transform.Find("sapdangjuan_shuzi").GetComponent<UILabel>().text = PlayerData.MopupTickets.ToString();                              //mop up tickets

        transform.Find("tuijiandengji/tuijiandengji_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("tuijiandengji/tuijiandengji_shuzi").GetComponent<UILabel>().text = stage.RecLv.ToString();            //recommend level
    }

    /// <summary>
    /// Shows the top-team group and wires its button to request the stage replay. A successful
    /// reply loads UI_TopTeam with the result, and a non-success rt shows the no-record hint.
    /// </summary>
    void SetTopOneTeam()
    {
        transform.Find("dwzh_zu").gameObject.SetActive(true);

        UIEventListener.Get(m_BtnShowTopTeam).onClick = (GameObject obj) =>
        {
            HttpCmd cmd = HttpCmd.CmdStageReplay(StageWrapper.StageID);
            this.StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
            {
                Debug.Log("StageReplay: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_PvEBattleReplayResult result = GameJson.ToObject<PELVATIA_PvEBattleReplayResult>(strJson);
                    if (result.rt == (int)HttpResult.Success)
                    {
                        this.StartCoroutine(UICommon.LoadUIRes(UI_TopTeam.GetResName(), () =>
                            {
                                UIManager.GetTopTeam().InitData(result);
                            }
                        ));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleFailure", "NoRecord"));
                    }
                }
            }));

        };
    }
    /// <summary>
    /// Queues a looping boss model at the anchor's world position, using the first Model3D entry of
    /// the boss's look. A BossZ of 0 falls back to 200 on activity stages and 400 elsewhere. The
    /// model turns -45 degrees about Y and plays standZD twice, then attack.
    /// </summary>
    void CreateBossModel(int bossId, GameObject pos, int bossZ)
    {
        UICommon.UI3DData model = new UICommon.UI3DData();
        model.name = bossId.ToString();
        model.ModelPath = GameData.FindResInfo(ResWrapper.GetLookID(bossId)).Model3D[0];
        Debug.Log("data.ModelPath: " + model.ModelPath);
        model.Pos = pos.transform.position;
        model.IsLoop = true;
        model.Z = bossZ;
        if (model.Z == 0)
        {
            if (StageWrapper.Difficulty == HardLevel.Activity)
            {
                model.Z = 200;
            }
            else
            {
                model.Z = 400;
            }
        }
        model.WeaponID = HeroWrapper.FindHeroInfo(bossId).WeaponLookID;
        model.Rot = new Vector3(0, -45, 0);
        model.ActionName = new List<string>();
        model.ActionName.Add("standZD");
        model.ActionName.Add("standZD");
        model.ActionName.Add("attack");
        m_ModelSourceList.Add(model);
    }

    /// <summary>
    /// Created in Awake and moved under the curtain, so OnDestroy destroys it separately.
    /// </summary>
    GameObject m_bg;
    /// <summary>
    /// Mop-up group found in Awake, then shown or hidden by initInfo and refreshChallengeTimes.
    /// </summary>
    GameObject m_uiMopUp;
    GameObject m_BtnShowTopTeam;
    /// <summary>
    /// Set only by a guild initInfo.
    /// </summary>
    bool m_IsGuild = false;
    /// <summary>
    /// Starts true. It routes attacks through AutoFight and chooses the sweep-label layout in
    /// refreshChallengeTimes.
    /// </summary>
    bool IsKorea = true;
    #region guild UI
    /// <summary>
    /// Fills the guild section: recommended level, remaining attacks from the guild dungeon (stage
    /// ID / 100) and a boss HP bar. Bar width is 241 * scale, so 0.5 gives 120.5, and the label
    /// shows scale * 100 followed by "%". It also wires the rank button that BtnClick checks.
    /// </summary>
    void GuildUISet()
    {
        tbl_StageInfo stage = StageWrapper.GetStageStatic();
        transform.Find("gonghui/renwuneirong/tuijiandengji/tuijiandengji_shuzi").GetComponent<UILabel>().text = stage.RecLv.ToString();
        NTM_GetGuildStage info = UI_GuildBattle.GetGuildStageByDungeonID(stage.StageID / 100);
        UILabel countLabel = transform.Find("gonghui/chuji/tzcs").GetComponent<UILabel>();
        countLabel.text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "guildStagetimes"), info.attack_count);
        float hpscale = UI_GuildBattle.GetGuildStageHpScale(stage.StageID);
        UISprite hpsprite = transform.Find("gonghui/renwuneirong/renwuhuode/process_bar").GetComponent<UISprite>();
        hpsprite.pivot = UIWidget.Pivot.Left;
        UILabel hpLabel = transform.Find("gonghui/renwuneirong/renwuhuode/process").GetComponent<UILabel>();
        hpLabel.text = hpscale * 100 + "%";
        NGuiHelper.SetSpriteWidth(hpsprite, 241 * hpscale, 20);
        m_BtnGuildRank = transform.Find("gonghui/cancel_btn/cancel").gameObject;
        UIEventListener.Get(m_BtnGuildRank).onClick = BtnClick;

        transform.Find("gonghui/chuji/tiaozhanshijian").gameObject.SetActive(false);
    }
    #endregion
}
