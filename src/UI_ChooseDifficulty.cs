/*
 * A popup for choosing one of six difficulty levels in a limited activity stage group. It also
 * shows the group's description, the power cost, the remaining daily attempts and an optional
 * bonus chest. Awake finds the child widgets, lays the level buttons out in a grid and clones one
 * lock overlay per level. InitData must run before the first Update, because Update reads
 * m_LimitedInfo every frame to recount attempts. Clicking an open level loads and opens the stage
 * detail screen and closes the screens behind it; clicking a lock shows an unlock hint; the plus
 * button buys extra attempts with diamonds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ChooseDifficulty : MonoBehaviour
{
    /// <summary>
    /// Localized level names, built when the component is created; index i labels button btn{i}.
    /// </summary>
    string[] Difficulty = { GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_1"),  GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_2"), GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_3"),GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_4"),
       GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_5"), GameData.GetLocalText("UI_ChooseDifficulty","Difficulty_6")};

    /// <summary>
    /// Parallel to m_LockBtnList: index i in both lists is level i and matches
    /// m_LimitedInfo.StageID[i].
    /// </summary>
    List<GameObject> m_BtnList;
    List<GameObject> m_LockBtnList;
    GameObject m_BtnBack;
    GameObject m_BtnBuyTimes;
    UILabel m_LbDes;
    UILabel m_LbPowerCost;
    UILabel m_LbTimeLimit;
    tbl_LimitedInfo m_LimitedInfo;
    /// <summary>
    /// Index passed to InitData; Update uses it as the key into PlayerData.BuyLimitCount.
    /// </summary>
    int m_CurStageIndex;

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ChooseDifficulty>();
        // Releases exactly the list GetResName builds, so the panel prefab and the shared
        // background are freed together.
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Puts the panel's own prefab first and appends the background's resources, so one list serves
    /// both loading and releasing.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("Active/UI_ChooseDifficulty");
        resName.AddRange(UI_PubsBackground.GetResName());
        return resName;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        m_BtnBack = transform.Find("guanbi").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_LbDes = transform.Find("jieshao_wenzi").GetComponent<UILabel>();
        m_LbDes.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_LbDes.color = Color.white;
        m_LbPowerCost = transform.Find("tilixiaohao_shuzi").GetComponent<UILabel>();
        m_LbTimeLimit = transform.Find("shengyucishu_wenzi").GetComponent<UILabel>();
        // The chest and bonus text stay hidden unless InitData finds a bonus for the stage.
        transform.Find("baoxiang").gameObject.SetActive(false);
        transform.Find("jiangli_wenzi").gameObject.SetActive(false);
        UILabel tili = transform.Find("tilixiaohao_wenzi").GetComponent<UILabel>();
        tili.pivot = UIWidget.Pivot.Left;
        tili.overflowMethod = UILabel.Overflow.ResizeFreely;
        tili.text = GameData.GetLocalText("UI_ChooseDifficulty", "Cost");
        UILabel biaoti = transform.Find("xuanzenandu_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(biaoti, 1, Color.black, "FZHTJW");
        GameObject bgkuang = transform.Find("bgkuang").gameObject;
        // Gives the background frame a 470 by 480 collider so it receives touches.
        bgkuang.AddComponent<BoxCollider>().size = new Vector3(470, 480, 1);

        m_BtnBuyTimes = transform.Find("plus").gameObject;
        UIEventListener.Get(m_BtnBuyTimes).onClick = BtnClick;

        // Template for the lock overlays; it is moved and hidden, and only its clones are ever
        // shown.
        GameObject Lock = transform.Find("nandu_icon/nandu_weikaiqi").gameObject;
        Lock.transform.localPosition = new Vector3(-370, 0, 0);
        Lock.SetActive(false);

        m_BtnList = new List<GameObject>();
        m_LockBtnList = new List<GameObject>();
        for (int i = 0; i < 6; ++i)
        {
            // 难度按钮
            GameObject LvBtn = transform.Find("nandu_icon/btn" + i).gameObject;
            // Grid offset: the column is i % 3 at 125 units and the row is i / 3 at 110 units
            // downward. For example, i = 4 gives column 1 and row 1, so the button moves by (125,
            // -110).
            LvBtn.transform.localPosition += new Vector3(i % 3 * 125, -i / 3 * 110, 0);
            UILabel Text = LvBtn.transform.Find(i + "_wenzi").GetComponent<UILabel>();
            Text.text = Difficulty[i];
            NGuiHelper.SetLabelFont(Text, 1, Color.black, "FZHTJW");
            m_BtnList.Add(LvBtn);
            // The listener sits on the "{i}_bg" child, not on the button root, and BtnClick
            // compares against that same child.
            UIEventListener.Get(LvBtn.transform.Find(i + "_bg").gameObject).onClick = BtnClick;


            // 未开启难度按钮
            GameObject LockBtn = GameObject.Instantiate(Lock) as GameObject;
            LockBtn.transform.parent = Lock.transform.parent;
            LockBtn.transform.localPosition = LvBtn.transform.localPosition;
            LockBtn.transform.localScale = Lock.transform.localScale;
            LockBtn.name = "Lock" + i;
            Text = LockBtn.transform.Find("cainiao_wenzi1").GetComponent<UILabel>();
            Text.text = Difficulty[i];
            NGuiHelper.SetLabelFont(Text, 1, Color.black, "FZHTJW");
            m_LockBtnList.Add(LockBtn);
            UIEventListener.Get(LockBtn.transform.Find("shenhua_bg").gameObject).onClick = BtnClick;
        }
    }
    /// <summary>
    /// Index selects the limited-info entry; everything shown afterwards comes from that entry.
    /// </summary>
    public void InitData(int Index)
    {
        m_CurStageIndex = Index;
        m_LimitedInfo = GameData.GetLimitedInfoByIndex(Index);
        SetDescription(m_LimitedInfo.Description);

        //重置难度解锁按钮状态
        CheckIsOpen();

        // Cost and activity info come only from StageID[0], the first difficulty, and stand for
        // the whole panel.
        tbl_StageInfo stage = StageWrapper.FindStage(m_LimitedInfo.StageID[0]);
        StageDynamic sd = StageWrapper.FindDynamicStage(m_LimitedInfo.StageID[0]);
        StageWrapper.SetActivityInfo(sd);
        SetPowerCost(stage.CostPower);
        if (UI_Activity.GetItemBonus(sd.id) > 0)
        {
            //打开宝箱
            transform.Find("baoxiang").gameObject.SetActive(true);
            transform.Find("jiangli_wenzi").gameObject.SetActive(true);
            UI_PubsBackground.GetLight(transform.Find("baoxiang/Background").gameObject, 0.3f);

            transform.Find("jiangli_wenzi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ChooseDifficulty", "bonus"), UI_Activity.GetItemBonus(sd.id));
        }
    }
    /// <summary>
    /// Shows the lock overlay for every stage that is not open and hides it for every stage that
    /// is. StageID must have at most six entries, because m_LockBtnList holds six.
    /// </summary>
    void CheckIsOpen()
    {
        for (int i = 0; i < m_LimitedInfo.StageID.Length; i++)
        {
            if (StageWrapper.CheckStageIsOpen(m_LimitedInfo.StageID[i], false, null, null))
            {
                m_LockBtnList[i].SetActive(false);
            }
            else
            {
                m_LockBtnList[i].SetActive(true);
            }
        }
    }
    void SetPowerCost(int cost)
    {
        m_LbPowerCost.text = cost.ToString();
    }
    /// <summary>
    /// A positive count shows the LeftTimes text with the number; zero or below shows LackTimes.
    /// </summary>
    void SetTimeLimit(int cost)
    {
        if (cost > 0)
        {
            m_LbTimeLimit.text = string.Format(GameData.GetLocalText("UI_ChooseDifficulty", "LeftTimes"), cost);
        }
        else
        {
            m_LbTimeLimit.text = GameData.GetLocalText("UI_ChooseDifficulty", "LackTimes");
        }
    }
    void SetDescription(string des)
    {
        m_LbDes.pivot = UIWidget.Pivot.Left;
        m_LbDes.text = des;
    }
    /// <summary>
    /// Checks the back button first, then the buy button, then the level backgrounds, then the lock
    /// backgrounds; the first match acts and returns.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            UIManager.DestroyChooseDifficulty();
        }
        else if (obj == m_BtnBuyTimes)
        {
            Debug.Log("m_BtnBuyTimes");
            BuyDungeonTimes();
        }
        else
        {
            for (int i = 0; i < m_BtnList.Count; i++)
            {
                if (obj == m_BtnList[i].transform.Find(i + "_bg").gameObject)
                {
                    List<string> resName = UI_BattleChooseLv3.GetResName();
                    // The callback captures i, and the return right after this call keeps i from
                    // changing, so the callback sees the clicked level's index.
                    StartCoroutine(UICommon.LoadUIRes(resName, new LoadAssetBundle_Callback(() =>
                    {
                        // The chosen id, the stage and the Activity difficulty are stored before
                        // the level-3 screen is fetched and initialized.
                        UI_BattleChooseLv2_New.s_NowChooseID = m_LimitedInfo.StageID[i];
                        StageWrapper.StageID = m_LimitedInfo.StageID[i];
                        StageWrapper.Difficulty = HardLevel.Activity;

                        UI_BattleChooseLv3 UIlv3 = UIManager.GetBattleChooseUILv3();
                        UIlv3.initInfo(m_LimitedInfo.StageID[i], HardLevel.Activity, null, null, 0);
                        StageWrapper.LimitGroupID = m_LimitedInfo.GroupID;
                        // The model and formation are shown only after the popup callback fires.
                        NGuiHelper.NGuiPopup(UIlv3.gameObject, new ActionCallback(new Action_Callback(()=>{
                            UIlv3.ShowModel();
                            UIlv3.ShowFormation();
                        })));

                        if (UIManager.UIExist<UI_MainUI>())
                        {
                            UIManager.DestroyMainUI();
                        }
                        if (UIManager.UIExist<UI_WorldMap>())
                        {
                            UIManager.DestroyWorldMap();
                        }
                        // Records the Activity or KingdomMission screen as the one to go back to,
                        // then destroys it, and finally destroys this panel.
                        if (UI_Activity.m_CurMode == ActivityMode.Activity)
                        {
                            UIManager.AddLastUI<UI_Activity>();
                            UIManager.DestroyActivity();
                        }
                        else
                        {
                            UIManager.AddLastUI<UI_KingdomMission>();
                            UIManager.DestroyKingdomMission();
                        }
                        UIManager.DestroyChooseDifficulty();

                    }), null));
                    return;
                }
            }
            // Bounded by m_BtnList.Count but indexes m_LockBtnList; both lists hold six entries.
            for (int i = 0; i < m_BtnList.Count; i++)
            {
                if (obj == m_LockBtnList[i].transform.Find("shenhua_bg").gameObject)
                {
                    tbl_StageInfo stage = StageWrapper.FindStage(m_LimitedInfo.StageID[i]);
                    // When Unlock1[1] is below 150, it is shown as the required level in the
                    // OpenLevel text; larger values get the generic Unopen message.
                    if (stage.Unlock1[1] < 150)
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_ChooseDifficulty", "OpenLevel"), stage.Unlock1[1]));
                    }
                    else
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChooseDifficulty", "Unopen"));
                    }
                    return;
                }
            }
        }
    }
    // Use this for initialization
    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {
        // Registers the escape handler again on every frame.
        UIManager.SetEscapeCallback<UI_ChooseDifficulty>(new Escape_Callback(() =>
        {
            UIManager.DestroyChooseDifficulty();
        }));
        tbl_StageInfo stage = StageWrapper.FindStage(m_LimitedInfo.StageID[0]);
        StageDynamic sd = StageWrapper.FindDynamicStage(m_LimitedInfo.StageID[0]);
        int Extra = 0;
        if (PlayerData.BuyLimitCount.ContainsKey(m_CurStageIndex))
        {
            Extra = PlayerData.BuyLimitCount[m_CurStageIndex];
        }
        // Remaining attempts equal the daily limit minus attempts played plus attempts bought. For
        // example, limit 3, played 3 and bought 1 gives 1, so LeftTimes shows 1.
        int count = stage.DailyTimeLimit - sd.timesPlayed + Extra;
        SetTimeLimit(count);
        // The buy button appears only when the hook state is positive and no attempts are left.
        if (UI_Activity.GetHookState(m_LimitedInfo.StageID[0]) > 0 && count <= 0)
        {
            m_BtnBuyTimes.SetActive(true);
        }
        else
        {
            m_BtnBuyTimes.SetActive(false);
        }
    }
    //购买次数 ：拥有购买次数进行购买
    void BuyDungeonTimes()
    {
        int ItemId = 0;

        VipConfigType vipcfgType = VipConfigType.ActiveDungeonRefresh;
        // GroupID 2 uses ActiveDungeonRefresh and every other group uses ActiveDungeonRefresh2;
        // the enum value serves as both the item id and the VIP count key.
        if (m_LimitedInfo.GroupID == 2)
        {
            vipcfgType = VipConfigType.ActiveDungeonRefresh;
        }
        else
        {
            vipcfgType = VipConfigType.ActiveDungeonRefresh2;
        }
        ItemId = (int)vipcfgType;

        int Times = PlayerData.GetVipCountByKey(ItemId);
        // Times is the number of purchases already made, so the price asked is the one for
        // purchase Times + 1.
        int Cost = GameData.GetCostByTypeAndTimes(ItemId, Times + 1);

        string des = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "BuyTip1"), Cost, Times);
        StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            UI_ConfirmDialogModel3 BuyTimeUI = UIManager.GetConfirmDialogModel3();
            BuyTimeUI.InitUI(GameData.GetLocalText("UI_BattleChooseLv3", "BuyAtkTime"), des, GameData.GetLocalText("UI_BattleChooseLv3", "Buy"), Cost, CoinTypeInfo.diamond, new Confirm_Callback(() =>
            {
                // Diamonds are checked when the player confirms, not when the dialog opens; if
                // they fall short, the recharge prompt opens and no request is sent.
                if (Cost > PlayerData.Diamond)
                {
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                    return;
                }
                AddActivityTimes(ItemId);
            }), null);
        }), null));
    }

    /// <summary>
    /// 增加活动副本的次数
    /// </summary>
    /// <param name="item"></param>
    void AddActivityTimes(int item)
    {
        // The request sends the item id and this group's StageIndex.
        HttpCmd http = HttpCmd.CmdBuyActivityStageTimeItem(item, m_LimitedInfo.StageIndex);

        StartCoroutine(HttpBase.SendMsg(http, new HttpCallback((HttpResult ret, string strJson) =>
        {
            Debug.Log("AddActivityTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPveTime res = GameJson.ToObject<PELVATIA_BuyPveTime>(strJson);
                // An rt of 0 means success. The item changes are applied, the VIP purchase count
                // grows, and the dialog closes. The bought-attempts count for StageIndex goes up
                // by one, or starts at 1 if it had no entry.
                if (0 == res.rt)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_BattleChooseLv3", "BuyAtkTimeSuc"));

                    PlayerData.UpdateItemChange(res.ItemChange, strJson);
                    PlayerData.AddVipCountByKey(item);
                    UIManager.DestroyConfirmDialogModel3();
                    if (PlayerData.BuyLimitCount.ContainsKey(m_LimitedInfo.StageIndex))
                    {
                        PlayerData.BuyLimitCount[m_LimitedInfo.StageIndex] += 1;
                    }
                    else
                    {
                        PlayerData.BuyLimitCount[m_LimitedInfo.StageIndex] = 1;
                    }
                    // Refreshes the row for this stage in whichever list screen is open, checking
                    // Activity first.
                    if (UIManager.UIExist<UI_Activity>())
                    {
                        UIManager.GetActivity().ResetItemObj(m_LimitedInfo.StageIndex);
                    }
                    else if (UIManager.UIExist<UI_KingdomMission>())
                    {
                        UIManager.GetKingdomMission().ResetItemObj(m_LimitedInfo.StageIndex);
                    }
                }
            }

        }), 0, 6, true));

    }
}

/// <summary>
/// Holds an event's parameters, its received flag, an optional item object and optional extra
/// parameters; RewardList starts empty for each instance.
/// </summary>
public class EventParam
{
    public NTM_EventParam _Event;
    public NTM_EventParamE _EventEParam;
    public bool _HaveReceive;
    public GameObject _Item;
    public List<GameObject> RewardList = new List<GameObject>();
    public EventParam(NTM_EventParam Event, bool HaveReceive, GameObject Item = null, NTM_EventParamE eparam = null)
    {
        _Event = Event;
        _HaveReceive = HaveReceive;
        _Item = Item;
        _EventEParam = eparam;
    }
}
