/*
 * Drives the world boss screen: it fetches the boss state from the server, decides from the
 * weekday and hour whether the boss is open, and switches the scene and panels between a closed
 * state (door effect and countdown to opening) and an open state (boss model, buffs, challenge
 * count, revive cooldown). The fetched info, the open flag and the active buff ids are static, so
 * other screens read them through the static members and they outlive this component. Update polls
 * the clock every frame to run the countdowns and flips state when a boundary is crossed. Button
 * clicks route through BtnClick, and most actions either load another UI's resources and then
 * initialise it, or send an HTTP command whose callback updates the cached info. All times are
 * milliseconds in the same units as PlayerData.SystemTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_WorldBoss : MonoBehaviour
{
    // No table of the first commit names the ghost's look; the ghost model is looked up under this id.
    const int GhostLookID = 0;
    /// <summary>
    /// Resource paths that must be loaded before this screen is shown; OnDestroy releases the same
    /// list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = new List<string>
        {
            "WorldBoss/UI_WorldBoss",
            "Prefabs/Effects/Battle/effect_bianshen_nan_guangmang",
        };
        return res;
    }
    #region PrivateVar

    /// <summary>
    /// Tracks which button group SetBtnFightAndBtnClearCD last showed; Update reads false as
    /// "waiting out the revive cooldown" and restores the fight button once the cooldown ends.
    /// </summary>
    private bool m_IsFight = true;

    [SerializeField] private GameObject m_BtnBack;
    [SerializeField] private GameObject m_BtnFight;
    [SerializeField] private GameObject m_BtnClearCD;
    [SerializeField] private GameObject m_BtnTeam;
    [SerializeField] private GameObject m_BtnAward;
    [SerializeField] private GameObject m_BtnActiveHero;
    [SerializeField] private GameObject m_BtnDamage;
    [SerializeField] private GameObject m_BtnDescription;
    [SerializeField] private GameObject m_BtnAddTimes;
    [SerializeField] private GameObject m_BtnActiveBuff;
    [SerializeField] private GameObject m_BtnTolDamadge;
    [SerializeField] private GameObject m_BtnExchange;
    [SerializeField] private GameObject m_BtnStrategy;
    [SerializeField] private GameObject m_ItemBuff;
    [SerializeField] private GameObject m_EffectLight;
    [SerializeField] private GameObject m_EffectDoor;
    [SerializeField] private UILabel m_CDTime;
    [SerializeField] private UILabel m_ClearCDCost;
    [SerializeField] private UILabel m_BossLeaveTime;
    [SerializeField] private UILabel m_Label1;
    [SerializeField] private UILabel m_Label2;

    /// <summary>
    /// Last successful GetBossInfo reply; null until EnterWorldBoss succeeds, and Update sets it
    /// back to null when the open window closes.
    /// </summary>
    private static PELVATIA_WorldBossInfo s_WorldBossInfo;
    private List<GameObject> m_BuffList = new List<GameObject>();

    /// <summary>
    /// Static open flag read by other code through IsBossOpen; set by EnterWorldBoss, SetBossUnopen
    /// and by Update when the opening countdown reaches zero.
    /// </summary>
    private static bool m_IsBossOpen = false;
    /// <summary>
    /// Absolute opening timestamp computed by SetBossUnopen; only meaningful while the boss is
    /// closed.
    /// </summary>
    private long m_OpenTime;

    #endregion

    #region PublicMethod

    public static PELVATIA_WorldBossInfo WorldBossInfo
    {
        get { return s_WorldBossInfo; }
    }

    public static bool IsBossOpen
    {
        get { return m_IsBossOpen; }
    }

    private static bool m_TriggerFlag = false;

    public static bool TriggerFlag
    {
        get { return m_TriggerFlag; }
        set { m_TriggerFlag = value; }
    }

    /// <summary>
    /// Boss model placed in the scene while open; null when closed, which makes PlayBossAction do
    /// nothing.
    /// </summary>
    private GameObject m_BossMod;

    /// <summary>
    /// Ids of the active buffs (not indices); EnterWorldBoss refills it from the server reply and
    /// AddBuff appends to it.
    /// </summary>
    public static List<int> s_WorldBossBuffIDs = new List<int>();

    public static int WorldBossTag
    {
        get
        {
            // Returns -1 when no boss info has been fetched yet; otherwise the Tag is read from
            // the table row of the boss's open weekday.
            if (s_WorldBossInfo == null)
            {
                return -1;
            }
            tbl_WorldBossInfo worldBosssInfoTb = GameData.GetWorldBossInfo(s_WorldBossInfo.BossInfo.OpenWeek);
            return worldBosssInfoTb.Tag;
        }
    }

    private void OnDestroy()
    {
        UIManager.RemoveDict<UI_WorldBoss>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void AddBuff(int buffID)
    {
        // SetBuffs lays out the whole list it is given, not only the new id.
        s_WorldBossBuffIDs.Add(buffID);
        SetBuffs(s_WorldBossBuffIDs);
    }

    private void Awake()
    {
        // Anchored children are repositioned for the current screen size before any child is
        // looked up; every Find path must exist or the lookup fails.
        List<UIAnchor> uiAnchorList = new List<UIAnchor>
        {
            this.transform.Find("Buff").GetComponent<UIAnchor>(),
            this.transform.Find("chapaihang").GetComponent<UIAnchor>(),
            this.transform.Find("fanhui").GetComponent<UIAnchor>(),
            this.transform.Find("fuhuo_bouttom").GetComponent<UIAnchor>(),
            this.transform.Find("notice").GetComponent<UIAnchor>(),
            this.transform.Find("right").GetComponent<UIAnchor>(),
            this.transform.Find("shuoming").GetComponent<UIAnchor>(),
            this.transform.Find("tiaozhancizhu").GetComponent<UIAnchor>(),
            this.transform.Find("title").GetComponent<UIAnchor>(),
            this.transform.Find("arouseten").GetComponent<UIAnchor>(),
            this.transform.Find("strategy").GetComponent<UIAnchor>(),
        };
        UICommon.SetAnchorPosByScreen(uiAnchorList, gameObject);

        this.transform.Find("notice").gameObject.SetActive(false);

        // Most buttons share BtnClick, which tells them apart by comparing the clicked object with
        // these fields.
        m_BtnBack = this.transform.Find("fanhui/btn_fanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnFight = this.transform.Find("fuhuo_bouttom/chuji/ksjg").gameObject;
        UIEventListener.Get(m_BtnFight).onClick = BtnClick;

        m_BtnClearCD = this.transform.Find("fuhuo_bouttom/fuhuo_zu/fuhuo").gameObject;
        UIEventListener.Get(m_BtnClearCD).onClick = BtnClick;

        m_BtnTeam = this.transform.Find("arouseten/arouseten_btn").gameObject;
        UIEventListener.Get(m_BtnTeam).onClick = BtnClick;

        m_BtnAward = this.transform.Find("right/jiangli/jiangli").gameObject;
        UIEventListener.Get(m_BtnAward).onClick = BtnClick;

        m_BtnExchange = this.transform.Find("right/duihuanjiangli").gameObject;
        UIEventListener.Get(m_BtnExchange).onClick = BtnClick;
        // The exchange button and the add-times button start hidden.
        m_BtnExchange.SetActive(false);

        this.transform.Find("right/zhankuang_lbl").gameObject.SetActive(false);
        m_BtnActiveHero = this.transform.Find("right/hero/hero").gameObject;
        UIEventListener.Get(m_BtnActiveHero).onClick = BtnClick;

        m_BtnDamage = this.transform.Find("right/zhankuang/zhanbao").gameObject;
        UIEventListener.Get(m_BtnDamage).onClick = BtnClick;

        m_BtnDescription = this.transform.Find("shuoming/shuoming_icon").gameObject;
        UIEventListener.Get(m_BtnDescription).onClick = BtnClick;

        m_BtnAddTimes = this.transform.Find("tiaozhancizhu/plus").gameObject;
        UIEventListener.Get(m_BtnAddTimes).onClick = BtnClick;
        m_BtnAddTimes.SetActive(false);

        m_BtnActiveBuff = this.transform.Find("Buff/zhufu/zhufu").gameObject;
        UIEventListener.Get(m_BtnActiveBuff).onClick = BtnClick;

        // The damage magnifier uses press and release instead of click so its tooltip shows only
        // while held; the added 50x50 collider makes it hit-testable.
        m_BtnTolDamadge = this.transform.Find("chapaihang/fangdajing_icon").gameObject;
        UIEventListener.Get(m_BtnTolDamadge).onPress = OnPress;
        m_BtnTolDamadge.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);

        m_BtnStrategy = this.transform.Find("strategy/strategy_btn").gameObject;
        UIEventListener.Get(m_BtnStrategy).onClick = BtnClick;

        this.transform.Find("fuhuo_bouttom/fuhuo_zu/zhujie_shuzi").gameObject.SetActive(false);
        m_CDTime = this.transform.Find("fuhuo_bouttom/fuhuo_zu/zhujie_weizi").GetComponent<UILabel>();
        m_CDTime.pivot = UIWidget.Pivot.Left;
        m_ClearCDCost = this.transform.Find("fuhuo_bouttom/fuhuo_zu/1350").GetComponent<UILabel>();

        m_ItemBuff = this.transform.Find("Buff/Buff_cion").gameObject;
        m_ItemBuff.SetActive(false);
        var bg = this.transform.Find("Buff/bg_bottom").GetComponent<UISprite>();  
        bg.pivot = UIWidget.Pivot.Left;

        // Both effects are looked up in the loaded scene, not under this UI; a root object named
        // "Scene" must exist.
        m_EffectLight = GameObject.Find("effect_echochrome_guang");
        m_EffectDoor = GameObject.Find("Scene").transform.Find("effect_worldboss_meng").gameObject;

        m_Label1 = this.transform.Find("chapaihang/chakan_zi").GetComponent<UILabel>();
        m_Label1.pivot = UIWidget.Pivot.Left;
        m_Label1.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_Label2 = this.transform.Find("chapaihang/paiming_zi").GetComponent<UILabel>();
        m_Label2.pivot = UIWidget.Pivot.Left;
        m_Label2.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_BossLeaveTime = this.transform.Find("chapaihang/jishi_zi").GetComponent<UILabel>();
        m_BossLeaveTime.pivot = UIWidget.Pivot.Left;
        m_BossLeaveTime.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_BossLeaveTime.color = Color.white;
    }

    public void SetBuffs(List<int> BuffIDs)
    {
        // Spacing between buff icons is the x offset between the hidden template icon and the
        // "cion_pos" marker; icon i sits at template position plus i times that spacing.
        float distance = transform.Find("Buff/cion_pos").localPosition.x - m_ItemBuff.transform.localPosition.x;
        for (int i = 0; i < BuffIDs.Count; i++)
        {
            tbl_WorldBossBuff worldBossBuffTb = GameData.GetWorldBossBuff(BuffIDs[i]);

            // Each buff icon is a copy of the hidden template, reparented next to it and reset to
            // unit scale.
            var go = UnityEngine.Object.Instantiate(m_ItemBuff);
            go.transform.parent = m_ItemBuff.transform.parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = m_ItemBuff.transform.localPosition + new Vector3(distance * i, 0, 0);
            // The "buff_" prefix is what lets BtnClick route a click on any buff icon to the buff
            // handling.
            go.name = "buff_" + worldBossBuffTb.ID;
            go.SetActive(true);

            m_BuffList.Add(go);

            UISprite buffIcon = go.transform.Find("jineng").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByLookID(buffIcon, worldBossBuffTb.LookID);
            // The collider is sized from the icon sprite so the whole icon is clickable.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(buffIcon.width, buffIcon.height, 1);

            UIEventListener.Get(go).onClick = BtnClick;
        }

        // The background is resized from the count of ids passed in.
        SetBuffsBg(BuffIDs.Count);
    }

    private void SetBuffsBg(int num)
    {
        UISprite bg = transform.Find("Buff/bg_bottom").GetComponent<UISprite>();
        if (num > 0)
        {
            bg.gameObject.SetActive(true);
            transform.Find("Buff/state_tag").gameObject.SetActive(true);
            // Width grows by 65 per buff from a base of 62; for example 3 buffs give 62 + 195 =
            // 257 wide by 47 high.
            bg.SetDimensions(62 + num * 65, 47);
        }
        else
        {
            bg.gameObject.SetActive(false);
            transform.Find("Buff/state_tag").gameObject.SetActive(false);
        }
    }

    private void CheckIsMoveToBattleExit(bool isToBattleExit)
    {
        // Only when asked, the player is walked to the scene's battle exit and the static trigger
        // flag is cleared; the fight button passes false, so that path leaves the player where
        // they are.
        if (isToBattleExit)
        {
            Town_Manager.PlayerCtrl.MoveToBattleExit("SceneStaticRoot/BattleExit");
            m_TriggerFlag = false;
        }
    }

    public void EnterBattle(bool isToBattleExit = true)
    {
        // timeList[1] is the current hour; OpenTime[0] is the opening hour and OpenTime[1] the
        // closing hour, as the checks in EnterWorldBoss show.
        List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
        // Once the closing hour has been reached while the open flag is still set, the boss info
        // is refetched instead of entering battle, which lets the reply switch the screen to the
        // closed state.
        if (s_WorldBossInfo != null && timeList[1] >= s_WorldBossInfo.BossInfo.OpenTime[1] && m_IsBossOpen)
        {
            CheckIsMoveToBattleExit(isToBattleExit);
            EnterWorldBoss();
            return;
        }

        int vipCount = PlayerData.GetVipCountByKey((int)VipConfigType.WorldBossTime);
        int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.WorldBossTime);
        int itemTimes = PlayerData.GetVipCountByKey((int)VipConfigType.BuyWorldBossTime);
        // Remaining challenges: base VIP allowance minus used, plus 5 per purchase (key BuyWorldBossTime).
        // Example: allowance 10, used 12, two purchases gives 10 - 12 + 10 = 8. Only exactly zero
        // leads to the purchase path.
        if ((vipTimes - vipCount + itemTimes * 5) == 0)
        {
            BuyChanllengeTimes(isToBattleExit);
            return;
        }

        // With the boss closed, the hint shows the time left until m_OpenTime.
        if (m_IsBossOpen == false)
        {
            long openTime = m_OpenTime - PlayerData.SystemTime;
            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_WorldBoss", "OpenTime"), GlobalTools.FormatTime(openTime)));
            CheckIsMoveToBattleExit(isToBattleExit);
            return;
        }

        // Only the first team slot holding a positive value matters; the loop returns after
        // handling it, and the hint below shows only when no slot is positive.
        for (int i = 0; i < PlayerData.WorldBossTeam.Count; i++)
        {
            if (PlayerData.WorldBossTeam[i] > 0)
            {
                // Remaining revive cooldown; zero or less means the player can fight at once.
                long time = s_WorldBossInfo.CD - PlayerData.SystemTime;
                if (time <= 0)
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate()
                    {
                        UIManager.GetConfirmDialogModel2().DiffHandle();
                        UIManager.GetConfirmDialogModel2().InitUI(GameData.GetLocalText("UI_WorldBoss", "WorldBoss"), GameData.GetLocalText("UI_WorldBoss", "FightWorldBoss"), GameData.GetLocalText("UI_WorldBoss", "strike"), delegate
                        {
                            // Entering the stage uses the stage of the table row for the boss's
                            // open weekday, and this screen is destroyed afterwards.
                            tbl_WorldBossInfo worldBossInfoTb = GameData.GetWorldBossInfo(WorldBossInfo.BossInfo.OpenWeek);
                            StageWrapper.StageEnter(CampaignType.CAMPAIGN_TYPE_WORLDBOSS, worldBossInfoTb.StageID);
                            UIManager.DestroyWorldBoss();
                        }, 2, -1, delegate
                        {
                            CheckIsMoveToBattleExit(isToBattleExit);
                        });
                    }));
                }
                else
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate()
                    {
                        // Cost is 3 diamonds per started minute of the remainder inside the hour:
                        // 125000 ms gives 125000 / 60000 = 2, plus 1 is 3, times 3 is 9.
                        int cost = (int)((time % (3600 * 1000) / (60 * 1000) + 1) * 3);
                        UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_WorldBoss", "WorldBoss"), GameData.GetLocalText("UI_WorldBoss", "FightWorldBoss"), GameData.GetLocalText("UI_WorldBoss", "strike"), cost, CoinTypeInfo.diamond, delegate
                        {
                            // The cooldown is cleared on the server first; the stage is entered
                            // only from the success callback.
                            ClearBossCD(delegate()
                            {
                                tbl_WorldBossInfo worldBossInfoTb = GameData.GetWorldBossInfo(WorldBossInfo.BossInfo.OpenWeek);
                                StageWrapper.StageEnter(CampaignType.CAMPAIGN_TYPE_WORLDBOSS, worldBossInfoTb.StageID);
                                UIManager.DestroyWorldBoss();
                            });
                        }, delegate
                        {
                            CheckIsMoveToBattleExit(isToBattleExit);
                        });
                    }));
                }

                return;
            }
        }

        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_WorldBoss", "SetHeroOnBattle"));
        CheckIsMoveToBattleExit(isToBattleExit);
    }

    public void SetRankAndDamadge(int damadge, int rank)
    {
        m_Label1.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "HightestDamage"), GlobalTools.GetDamadgeString(damadge));

        // A rank is shown only when both rank and damage are positive; otherwise the "RankNum2"
        // text is shown.
        if (rank > 0 && damadge > 0)
        {
            m_Label2.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "RankNum"), rank);
        }
        else
        {
            m_Label2.text = GameData.GetLocalText("UI_WorldBoss", "RankNum2");
        }
    }

    private void SetChanllengeTimes()
    {
        int vipCount = PlayerData.GetVipCountByKey((int)VipConfigType.WorldBossTime);
        int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.WorldBossTime);
        int itemTimes = PlayerData.GetVipCountByKey((int)VipConfigType.BuyWorldBossTime);
        UILabel cost1Lbl = this.transform.Find("tiaozhancizhu/cost1").GetComponent<UILabel>();
        cost1Lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Shown as remaining/allowance, computed the same way as in EnterBattle; allowance 10,
        // used 2 and one purchase give "13/10".
        cost1Lbl.text = (vipTimes - vipCount + itemTimes * 5) + "/" + vipTimes;
    }

    private void BuyChanllengeTimes(bool isToBattleExit = true)
    {
        // Buying is refused while the VIP level is below the level the table requires; at VIP 15
        // the "BuyTimesMax" text is shown instead of the required level.
        if (GameData.GetPvPAddTimeOpenVipLevel() > PlayerData.VipLevel)
        {
            if (PlayerData.VipLevel == 15)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Arena", "BuyTimesMax"));
            }
            else
            {
                UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Arena", "NeedVip"), GameData.GetPvPAddTimeOpenVipLevel()));
            }

            CheckIsMoveToBattleExit(isToBattleExit);
            return;
        }

        int vipCount = PlayerData.GetVipCountByKey((int)VipConfigType.WorldBossTime);
        int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.WorldBossTime);
        int itemTimes = PlayerData.GetVipCountByKey((int)VipConfigType.BuyWorldBossTime);
        // Buying is also refused once the remaining count reaches 20.
        if ((vipTimes - vipCount + itemTimes * 5) >= 20)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Arena", "TimesMax"));
            CheckIsMoveToBattleExit(isToBattleExit);
            return;
        }

        int cost = GameData.GetCostByTypeAndTimes(22, (itemTimes + 1));//Type为22的
        StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(),
            delegate()
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_WorldBoss", "TimesOut"));
            }));
    }

    private void AddTimes()
    {
        // The purchase limit is the BuyWorldBossTime value of the player's VIP config row.
        int buyCount = PlayerData.GetVipCountByKey((int)VipConfigType.BuyWorldBossTime);
        tbl_VipConfig vipConfigTb = GameData.GetVipConfig(PlayerData.VipLevel);
        if (buyCount >= vipConfigTb.BuyWorldBossTime)
        {
            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Arena", "VipLevelLack"));
            return;
        }

        // On success the purchase counter is raised by one, so SetChanllengeTimes then shows 5
        // more remaining challenges.
        HttpCmd cmd = HttpCmd.CmdBuyItem(22);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("AddTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPVPTimes result = GameJson.ToObject<PELVATIA_BuyPVPTimes>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Arena", "BuyTimeSuccese"));
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.AddVipCountByKey((int)VipConfigType.BuyWorldBossTime);
                    SetChanllengeTimes();
                    UIManager.DestroyConfirmDialogModel3();
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    #endregion //PublicMethod

    #region PrivateMethod

    /// <summary>
    /// Clicks are matched against the button fields in order; anything left over is checked for the
    /// buff button or a "buff_" icon.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnFight)
        {
            Debug.Log("m_BtnFight");
            // Each action stops the player's movement before opening its window.
            Town_Manager.PlayerCtrl.Stop();
            EnterBattle(false);
        }
        else if (obj == m_BtnAward)
        {
            Debug.Log("m_BtnAward");
            Town_Manager.PlayerCtrl.Stop();
            StartCoroutine(UICommon.LoadUIRes(UI_WorldBossWeekAward.GetResName(), delegate()
            {
                int weekDay = (int)GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
                UIManager.GetWorldBossWeekAward().Init(s_WorldBossInfo.TotalDamage, s_WorldBossInfo.WeeklyDamage, weekDay);
            }));
        }
        else if (obj == m_BtnActiveHero)
        {
            Debug.Log("m_BtnActiveHero");
            Town_Manager.PlayerCtrl.Stop();
            StartCoroutine(UICommon.LoadUIRes(UI_WorldBossBless.GetResName(), delegate()
            {
                UIManager.GetWorldBossBless().Init(s_WorldBossInfo.BossInfo);
            }));
        }
        else if (obj == m_BtnDamage)
        {
            Debug.Log("m_BtnDamage");
            Town_Manager.PlayerCtrl.Stop();
            GetBossRankList();
        }
        else if (obj == m_BtnDescription)
        {
            Debug.Log("m_BtnDescription");
            Town_Manager.PlayerCtrl.Stop();
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate()
            {
                UIManager.GetGameIntroduction().InitData("UI_WorldBoss");
            }));
        }
        else if (obj == m_BtnAddTimes)
        {
            Debug.Log("m_BtnAddTimes");
            Town_Manager.PlayerCtrl.Stop();
            BuyChanllengeTimes(false);
        }
        else if (obj == m_BtnClearCD)
        {
            Debug.Log("m_BtnClearCD");
            Town_Manager.PlayerCtrl.Stop();
            ClearBossCD();
        }
        else if (obj == m_BtnTeam)
        {
            Debug.Log("m_BtnTeam");
            Town_Manager.PlayerCtrl.Stop();
            List<string> resPath = UI_Formation_AttackWorldBoss.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resPath, delegate()
            {
                UI_Formation_AttackWorldBoss m_Formation = UIManager.GetFormation_AttackWorldBoss();
                UI_SkipComboSkill.s_FromType = FromType.WorldBoss;
                m_Formation.ShowFormation(delegate()
                {
                    m_Formation.SetFormation();
                    m_Formation.SetScrollViewDepth();
                });
            }));
        }
        else if (obj == m_BtnStrategy)
        {
            Debug.Log("m_BtnStrategy");
            BossStrategy(s_WorldBossInfo.BossInfo.BossID);
        }
        else if (obj == m_BtnExchange)
        {
            return;
        }
        else
        {
            bool needCheckActiveBuff = false;
            // Generated buff icons have no field of their own, so they are recognised by name.
            if (obj.name.IndexOf("buff_") != -1)
            {
                needCheckActiveBuff = true;
            }

            if (obj == m_BtnActiveBuff || needCheckActiveBuff)
            {
                Debug.Log("m_BtnActiveBuff");
                Town_Manager.PlayerCtrl.Stop();

                List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
                // After the closing hour the boss info is refetched rather than opening the buff
                // window.
                if (s_WorldBossInfo != null && timeList[1] >= s_WorldBossInfo.BossInfo.OpenTime[1])
                {
                    EnterWorldBoss();
                }
                else
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ActiveBuff.GetResName(), delegate()
                    {
                        UIManager.GetActiveBuff().InitData(s_WorldBossInfo.BossInfo.Buffs, s_WorldBossInfo.BossInfo.FreeBuff);
                    }));
                }

                return;
            }
        }
    }

    private void OnPress(GameObject obj, bool state)
    {
        if (state)
        {
            if (obj == m_BtnTolDamadge)
            {
                Debug.Log("m_BtnTolDamadge");
                PicTipsBgType bgType = PicTipsBgType.HorizontalTopLeft;
                Vector3 pos = new Vector3(0f, 0f, 0f);
                // A rank of 0 is looked up as 99999 in the rank reward table; no tooltip is shown
                // when the table returns no row.
                int rank = s_WorldBossInfo.Rank == 0 ? 99999 : s_WorldBossInfo.Rank;
                tbl_WorldBossRankReward rankRewardTb = GameData.GetWorldBossRankReward(rank);
                if (rankRewardTb != null)
                {
                    DayOfWeek dayOfWeek = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
                    List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
                    // True when today is the open weekday and the hour is past 5.
                    bool isTwoDay = ((int)dayOfWeek == s_WorldBossInfo.BossInfo.OpenWeek && timeList[1] > 5);
                    UI_PicTips.WorldBossMainUITips(obj, s_WorldBossInfo.Damage, rankRewardTb, bgType, pos, isTwoDay);
                }
            }
        }
        else
        {
            // Releasing the press hides every tooltip.
            UI_PicTips.OffAllTips();
        }
    }

    private void BossStrategy(int BossID)
    {
        StartCoroutine(UICommon.LoadUIRes(UI_Strategy.GetResName(), delegate()
        {
            UI_Strategy uiStrategy = UIManager.GetStrategy();
            uiStrategy.InitData(BossID);
            NGuiHelper.NGuiPopup(uiStrategy.gameObject);
        }));
    }

    private string FormatTime(long longTime)
    {
        // Splits milliseconds into minutes within the hour and seconds, each padded to two digits:
        // 125000 ms gives "02:05"; hours are dropped by the modulo.
        long m = longTime % (3600 * 1000) / (60 * 1000);
        long s = longTime % (60 * 1000) / 1000;
        string tempM = m.ToString();
        string tempS = s.ToString();
        if (m < 10)
        {
            tempM = "0" + m;
        }

        if (s < 10)
        {
            tempS = "0" + s;
        }

        return tempM + ":" + tempS;
    }

    private void returnBack()
    {
        Battle_Manager.OpenHome();
    }

    #endregion //PrivateMethod

    private void Update()
    {
        // The escape callback is set again every frame, so escape always leads home through
        // returnBack.
        UIManager.SetEscapeCallback<UI_WorldBoss>(delegate()
        {
            returnBack();
        });

        if (s_WorldBossInfo != null)
        {
            // Revive cooldown countdown: while positive, both this screen's label and the player's
            // overhead label show it along with the clear cost.
            long time = s_WorldBossInfo.CD - PlayerData.SystemTime;
            if (time > 0)
            {
                string stime = FormatTime(time);
                m_CDTime.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "ResurrectionTime2"), stime);
                m_ClearCDCost.text = ((time % (3600 * 1000) / (60 * 1000) + 1) * 3).ToString();

                if (Town_Manager.PlayerCtrl.WorldBossTimeLabel != null)
                {
                    Town_Manager.PlayerCtrl.WorldBossTimeLabel.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "ResurrectionTime"), stime);
                }
            }
            else
            {
                // The reset runs once per cooldown, since SetBtnFightAndBtnClearCD(true) sets
                // m_IsFight to true and this branch then stops matching.
                if (m_IsFight == false)
                {
                    SetBtnFightAndBtnClearCD(true);
                    GameObject effect = Town_Manager.PlayerCtrl.transform.Find("NPC_Servant/Effect").gameObject;
                    effect.SetActive(true);
                    // After 1 second the player's ghost label is dropped, the normal model is
                    // restored and the speed goes back to 8, after the 11 set for ghost mode in
                    // EnterWorldBoss.
                    iAction.AddActionWithCallback(effect,
                                                  new ActionInterval(1.0f),
                                                  delegate()
                                                  {
                                                      Town_Manager.PlayerCtrl.WorldBossTimeLabel = null;
                                                      Town_Manager.PlayerCtrl.UpdatePlayerModel(true);
                                                      Town_Manager.PlayerCtrl.SetPlayerSpeed(8.0f);
                                                  });
                }
            }
        }

        if (m_IsBossOpen)
        {
            List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
            if (s_WorldBossInfo != null)
            {
                if (timeList[1] < s_WorldBossInfo.BossInfo.OpenTime[1])
                {
                    // Time left until the closing hour, built from the clock parts: closing hour
                    // 21 at 19:45:30 gives 1, 14 and 29.
                    int hour = s_WorldBossInfo.BossInfo.OpenTime[1] - timeList[1] - 1;
                    int minute = 60 - timeList[2] - 1;
                    int second = 60 - timeList[3] - 1;
                    string minuteStr = minute < 10 ? "0" + minute : minute.ToString();
                    string secondStr = second < 10 ? "0" + second : second.ToString();
                    // The "Time_2" text is used only in the last hour with under 10 minutes left.
                    if (hour < 1 && minute < 10)
                    {
                        m_BossLeaveTime.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "Time_2"), hour, minuteStr, secondStr);
                    }
                    else
                    {
                        m_BossLeaveTime.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "Time_1"), hour, minuteStr, secondStr);
                    }
                }
                else
                {
                    // Clearing the info before refetching stops this branch from sending another
                    // request every frame while the reply is pending; the reply then sets the new
                    // state.
                    s_WorldBossInfo = null;
                    EnterWorldBoss();
                }
            }
        }
        else
        {
            if (s_WorldBossInfo != null)
            {
                // Closed state: m_Label2 shows the time to opening, and the screen switches itself
                // to the open state once it reaches zero.
                long openTime = m_OpenTime - PlayerData.SystemTime;
                if (openTime > 0)
                {
                    m_Label2.text = string.Format(GameData.GetLocalText("UI_WorldBoss", "OpenTime"), "\n" + GlobalTools.FormatTime(openTime));
                }
                else
                {
                    m_IsBossOpen = true;
                    SetBtnFightAndBtnClearCD(true);
                    CreateBossModel(m_EffectDoor, s_WorldBossInfo.BossInfo.BossID);
                    m_EffectDoor.SetActive(false);
                    this.transform.Find("Buff").gameObject.SetActive(true);
                    this.transform.Find("fuhuo_bouttom").gameObject.SetActive(true);
                    this.transform.Find("tiaozhancizhu").gameObject.SetActive(true);
                    SetRankAndDamadge(WorldBossInfo.Damage, WorldBossInfo.Rank);
                    m_BossLeaveTime.gameObject.SetActive(true);
                    m_Label1.gameObject.SetActive(true);
                    m_BtnTolDamadge.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns the live static list, so callers see later changes and can change it.
    /// </summary>
    public static List<int> GetActiveBuff()
    {
        return s_WorldBossBuffIDs;
    }

    private void CreateBossModel(GameObject pos, int ID)
    {
        // Nothing is placed when no model is created for the id.
        m_BossMod = ModelHelper.CreateModel(ID);
        if (m_BossMod != null)
        {
            m_BossMod.transform.parent = Town_Manager.SceneCtrl.GetCharacter().transform;
            // The x scale is negated to mirror the model, and it is placed at the door effect's
            // position facing -90 degrees around y.
            m_BossMod.transform.localScale = new Vector3(m_BossMod.transform.localScale.x * (-1),
                                                         m_BossMod.transform.localScale.y,
                                                         m_BossMod.transform.localScale.z);
            m_BossMod.transform.position = pos.transform.position;
            m_BossMod.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
            m_BossMod.name = "Boss" + ID;
                
            // Automatic playback is turned off and "standZD" is looped forever instead.
            m_BossMod.animation.playAutomatically = false;
            List<string> actList = new List<string>();
            actList.Add("standZD");
            iAction.AddAction(m_BossMod,
                              new ActionSequence(new ActionForever(new ActionPlayModelAnim(m_BossMod, actList))));

            // Moves the model and all its children to layer 0.
            UICommon.SetLayerWithChild(m_BossMod, 0);
        }
    }

    public void PlayBossAction(string actionName)
    {
        if (m_BossMod != null)
        {
            m_BossMod.animation.Play(actionName);
        }
    }

    public void EnterWorldBoss()
    {
        // Fetches the boss state, caches it statically, then picks the open or closed layout from
        // the weekday and hour.
        HttpCmd cmd = HttpCmd.CmdGetBossInfo();
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("GetBossInfo: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_WorldBossInfo result = GameJson.ToObject<PELVATIA_WorldBossInfo>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    s_WorldBossInfo = result;

                    LightMapMgr.SetLightMaps(new List<string>()
                    {
                        "LightMap/LV_Battle_boss/LightmapFar-0",
                        "LightMap/LV_Battle_boss/LightmapFar-1",
                    });
                    
                    // Rank is counted from the end of the list: in a list of 5, index 4 gives rank
                    // 1 and index 0 gives rank 5. If the player is absent, the cached rank and
                    // damage are shown.
                    for (int i = 0; i < result.RankList.Length; i++)
                    {
                        if (result.RankList[i].id == PlayerData.PID)
                        {
                            WorldBossInfo.Rank = (result.RankList.Length - i);
                            WorldBossInfo.Damage = result.RankList[i].Damage;
                            break;
                        }
                    }
                    SetRankAndDamadge(WorldBossInfo.Damage, WorldBossInfo.Rank);

                    DayOfWeek dayOfWeek = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
                    List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
                    // Open only on the boss's weekday with the hour in the half-open range from
                    // OpenTime[0] to OpenTime[1]; at 20 to 22, hour 21 is open and hour 22 is not.
                    if ((int)dayOfWeek == result.BossInfo.OpenWeek && timeList[1] >= s_WorldBossInfo.BossInfo.OpenTime[0] && timeList[1] < s_WorldBossInfo.BossInfo.OpenTime[1])
                    {
                        m_IsBossOpen = true;
                        // CurBuff holds indices into BossInfo.Buffs, which are mapped to buff ids;
                        // when the reply has no CurBuff the previous list is kept.
                        if (result.CurBuff != null)
                        {
                            s_WorldBossBuffIDs.Clear();
                            for (int i = 0; i < result.CurBuff.Length; i++)
                            {
                                s_WorldBossBuffIDs.Add(result.BossInfo.Buffs[result.CurBuff[i]]);
                            }
                        }
                        SetBuffs(s_WorldBossBuffIDs);
                        SetChanllengeTimes();

                        // A revive cooldown still running puts the player into ghost mode, with
                        // the clear-cooldown button shown and speed 11.
                        if (PlayerData.SystemTime < s_WorldBossInfo.CD)
                        {
                            SetBtnFightAndBtnClearCD(false);
                            Town_Manager.PlayerCtrl.ChangeLeaderModToGhost(GhostLookID);
                            Town_Manager.PlayerCtrl.SetPlayerSpeed(11f);
                        }
                        else
                        {
                            SetBtnFightAndBtnClearCD(true);
                        }

                        List<int> modIDList = new List<int>();
                        modIDList.Add(s_WorldBossInfo.BossInfo.BossID);
                        List<string> resPath = ModelHelper.GetPrefabPathList(modIDList);

                        // The boss model is created only after its prefab bundle is loaded, at the
                        // door effect's position; the door is hidden at once.
                        StartCoroutine(ResourceMgr.LoadResBundle(resPath, delegate()
                        {
                            CreateBossModel(m_EffectDoor, s_WorldBossInfo.BossInfo.BossID);
                        }));
                        m_EffectDoor.SetActive(false);
                    }
                    else
                    {
                        SetBossUnopen(timeList);
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    private void SetBossUnopen(List<int> CurTime)
    {
        // Resets to the closed layout, computes the opening time and removes any boss model.
        m_IsBossOpen = false;
        
        DayOfWeek dayOfWeek = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
        int curDay = (int)dayOfWeek;
        long diffTime = 0;
        if (s_WorldBossInfo != null)
        {
            // The opening is this week when the open weekday is later than today, or is today and
            // the opening hour has not come yet.
            if (s_WorldBossInfo.BossInfo.OpenWeek > curDay || (s_WorldBossInfo.BossInfo.OpenWeek == curDay && CurTime[1] < s_WorldBossInfo.BossInfo.OpenTime[0]))
            {
                // Example: open on day 3 at hour 20 and today is day 1 gives 2 * 86400000 + 20 *
                // 3600000 = 244800000 ms from midnight today; at 10:00:00 that leaves 208800000 ms
                // from now.
                diffTime = ((s_WorldBossInfo.BossInfo.OpenWeek - curDay) * 24 * 60 * 60 * 1000) + (s_WorldBossInfo.BossInfo.OpenTime[0] * 60 * 60 * 1000);
            }
            else
            {
                // The open weekday, or today's opening hour, has already passed this week, so 7 days
                // are added to reach next week's opening.
                diffTime = ((s_WorldBossInfo.BossInfo.OpenWeek - curDay + 7) * 24 * 60 * 60 * 1000) + (s_WorldBossInfo.BossInfo.OpenTime[0] * 60 * 60 * 1000);
            }
            // Subtracting the time already elapsed today and adding the current time turns the
            // offset from midnight into an absolute timestamp in the same units as SystemTime. If
            // today is the open day and the opening hour has passed, next week's opening is used.
            m_OpenTime = diffTime - (CurTime[1] * 60 * 60 + CurTime[2] * 60 + CurTime[3]) * 1000 + PlayerData.SystemTime;    
        }
        
        // The door effect replaces the boss, and the buff, revive and challenge-count panels and
        // the rank labels are hidden.
        m_EffectDoor.SetActive(true);
        this.transform.Find("Buff").gameObject.SetActive(false);
        this.transform.Find("fuhuo_bouttom").gameObject.SetActive(false);
        this.transform.Find("tiaozhancizhu").gameObject.SetActive(false);
        m_BtnTolDamadge.SetActive(false);

        m_BossLeaveTime.gameObject.SetActive(false);
        m_Label1.gameObject.SetActive(false);

        if (m_BossMod != null)
        {
            Destroy(m_BossMod);
            m_BossMod = null;
        }
    }

    public static bool WorldBossIsGhost()
    {
        // True only in the "LV_Battle_boss" scene, with boss info fetched and its revive cooldown
        // still in the future.
        if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss") && s_WorldBossInfo != null)
        {
            if (PlayerData.SystemTime < s_WorldBossInfo.CD)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Exactly one of the two button groups is visible: the fight group when true, the
    /// clear-cooldown group when false.
    /// </summary>
    private void SetBtnFightAndBtnClearCD(bool isFight)
    {
        m_IsFight = isFight;
        m_BtnFight.transform.parent.gameObject.SetActive(isFight);
        m_BtnClearCD.transform.parent.gameObject.SetActive(!isFight);
    }

    private void ClearBossCD(Action callBack = null)
    {
        // The diamond check is local and runs only while cooldown remains; a short balance opens
        // the recharge prompt and sends nothing.
        long time = s_WorldBossInfo.CD - PlayerData.SystemTime;
        if (time > 0)
        {
            int cost = (int)((time % (3600 * 1000) / (60 * 1000) + 1) * 3);
            if (cost > PlayerData.Diamond)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                return;
            }
        }

        HttpCmd cmd = HttpCmd.CmdClearBossCD();
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("ClearBossCD: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // Setting CD to 0 makes Update see an expired cooldown on the next frame and
                    // restore the normal player model.
                    WorldBossInfo.CD = 0;
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    private void GetBossRankList()
    {
        HttpCmd cmd = HttpCmd.CmdGetBossRankList();
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("GetBossRankList: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BossRankList result = GameJson.ToObject<PELVATIA_BossRankList>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    if (result.RankList.Length > 0)
                    {
                        // A non-empty list replaces the cached ranking before the damage window
                        // opens; an empty one shows the "NoRankList" hint.
                        s_WorldBossInfo.RankList = result.RankList;
                        StartCoroutine(UICommon.LoadUIRes(UI_WorldBossDamadge.GetResName(), delegate()
                        {
                            UI_WorldBossDamadge uiWorldBossDamage = UIManager.GetWorldBossDamadge();
                            uiWorldBossDamage.InitData(result);
                        }));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_WorldBoss", "NoRankList"));
                        return;
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    public static bool CheckBossOpen()
    {
        // Reads the table row for today's weekday instead of the fetched info, so it works before
        // EnterWorldBoss has run; a BossID of 0 or less means no boss that day.
        if (GameData.GetSystemIsOpen<UI_WorldBoss>(-1))
        {
            DayOfWeek dayOfWeek = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
            List<int> timeList = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
            tbl_WorldBossInfo dayWorldBossInfo = GameData.GetWorldBossInfoByWeekDay((int)dayOfWeek);
            if (dayWorldBossInfo.BossID > 0 && timeList[1] >= dayWorldBossInfo.OpenTime[0] && timeList[1] < dayWorldBossInfo.OpenTime[1])
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsFreeBufferRedDot()
    {
        if (s_WorldBossInfo == null)
        {
            return false;
        }

        for (int i = 0; i < s_WorldBossInfo.BossInfo.Buffs.Length; i++)
        {
            int buffID = s_WorldBossInfo.BossInfo.Buffs[i];
            // The red dot is shown when the entry at index FreeBuff holds a positive id that is
            // not yet among the active buffs.
            if (buffID > 0 && i == s_WorldBossInfo.BossInfo.FreeBuff && !s_WorldBossBuffIDs.Contains(buffID))
            {
                return true;
            }
        }

        return false;
    }
}
