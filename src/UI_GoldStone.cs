/*
 * Lets the player trade diamonds for gold, either once or as a batch, and lists each trade as a
 * row in a scrolling result panel. A static entry point fetches the current coin and count from
 * the server, loads the prefabs and pops the panel up through initData. Each purchase is then a
 * chain of HTTP callbacks: the buy request updates player data and starts the effect animation, a
 * follow-up info request gets fresh values, and MoveAnim adds rows and calls init to refresh the
 * labels. m_AimIsPlaying blocks further clicks from the moment a buy is sent until MoveAnim
 * finishes or the server rejects the buy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GoldStone : MonoBehaviour
{

    private GameObject m_BtnBack;
    private GameObject m_ResultObj;
    private UIScrollView m_uiScrv;
    private GameObject m_ItemObj;
    private List<GameObject> m_ItemObjList = new List<GameObject>();
    /// <summary>
    /// Vertical spacing between result rows; row i is placed at the template position plus i times
    /// this offset.
    /// </summary>
    private Vector3 m_Offset;
    private GameObject m_BtnStone;
    private GameObject m_BtnOneKeyStone;
    private UILabel m_uiLabelTimes;
    /// <summary>
    /// Uses so far today, read from PlayerData under key 8; compared against m_MaxTimes, which
    /// comes from the VIP level.
    /// </summary>
    private int m_CurTimes;
    private int m_MaxTimes;
    /// <summary>
    /// Diamond cost of the next single trade, i.e. of use number m_CurTimes + 1.
    /// </summary>
    private int m_Diamond;
    private int m_Gold;
    private int m_Count;
    private UILabel m_uiLabelDiamond;
    private UILabel m_uiLabelGold;
    /// <summary>
    /// Set when a buy request is sent and cleared at the end of MoveAnim or on a rejected buy;
    /// BtnClick ignores the trade buttons while it is set.
    /// </summary>
    private bool m_AimIsPlaying;
    GameObject m_Curtain = null;
    private UILabel m_uiLabelGoldTimes;
    private UILabel m_uiLabelRate;
    private UILabel m_uiLabelCurRate;
    /// <summary>
    /// Rate shown last; 0 means nothing shown yet, so the first init never raises the increase
    /// hint.
    /// </summary>
    private float m_CurRate;

    /// <summary>
    /// Run once in OnDestroy and then cleared.
    /// </summary>
    private static Action s_Callback;
    /// <summary>
    /// Run after the player accepts the recharge prompt; it is not cleared, so it stays set until
    /// the next CreateNoCoinGoGoldUI call.
    /// </summary>
    private static Action s_Callback2;

    /// <summary>
    /// Prefab paths loaded before the panel is shown and released again in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Prefabs/UI/MainUI/UI_GoldStone",
            "Prefabs/UI/Equipment/UI_EquipLvUpAim"
        };
    }

    /// <summary>
    /// Runs s_Callback at most once per assignment, since it is nulled right after being called.
    /// </summary>
    void OnDestroy()
    {
        UIManager.DestroyEquipLvUpAim();
        UIManager.RemoveDict<UI_GoldStone>();
        UICommon.ReleaseAssetFromDict(GetResName());
		if (s_Callback!=null)
		{
            s_Callback();
            s_Callback = null;
		}
    }

    /// <summary>
    /// Stores both callbacks in static fields, so a later call replaces earlier ones, then opens
    /// the panel after a 0.1 s delay on the shared coroutine host.
    /// </summary>
    public static void CreateNoCoinGoGoldUI(Action callback = null, Action callback2 = null)
    {
        s_Callback = callback;
        s_Callback2 = callback2;

        iAction.AddAction(UIManager.GetCoroutineHost().gameObject,
          new ActionSequence(
			  new ActionInterval(0.1f),
			  new ActionCallback(()=>{
			  	GoGoldStoneUI();
			  })
		  )
		);
    }

    /// <summary>
    /// The panel is built and shown only when both the transport and the server rt succeed; a
    /// rejected rt only logs the error, and callback runs only after the popup.
    /// </summary>
    public static void GoGoldStoneUI(System.Action callback = null)
    {
        HttpCmd http = HttpCmd.CmdGetGoldStoneInfo();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(http, (HttpResult ret, string strJson) =>
        {
            Debug.Log("DiamondCoin: " + strJson);
            if (HttpResult.Success == ret)
            {
                PELVATIA_GoldStoneInfo result = GameJson.ToObject<PELVATIA_GoldStoneInfo>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(GetResName(), () =>
                    {
                        UI_GoldStone ui = UIManager.GetGoldStone();
                        // Resets the scale before NGuiPopup so the popup animation starts from
                        // unit size.
                        ui.transform.localScale = new Vector3(1f, 1f, 1f);
                        ui.initData(result.Coin, result.Count);
                        NGuiHelper.NGuiPopup(ui.gameObject);
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        },0,6.0f));
    }

    // Use this for initialization
    void Awake()
    {
        // Every child is looked up by a fixed path, so renaming or moving a child in the prefab
        // breaks Awake.
        UICommon.ScreenAutoFit(gameObject, true);

        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_ResultObj = transform.Find("result").gameObject;

        GameObject goView = transform.Find("result/items/ScrollView").gameObject;
        m_uiScrv = goView.GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;

        m_ItemObj = transform.Find("result/items/ScrollView/item").gameObject;
        UILabel lblDiamond = transform.Find("result/items/ScrollView/item/use_lbl").GetComponent<UILabel>();
        UILabel lblGold = transform.Find("result/items/ScrollView/item/get_lbl").GetComponent<UILabel>();
        // Example: with pos1 at y = -60 and the template at y = 0 the offset is (0, -60, 0); a
        // clone starts at y = 60 and MoveAnim slides row i to y = -60 * i.
        m_Offset = new Vector3(0, transform.Find("result/items/ScrollView/pos1").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
        // The template stays hidden; only its clones are shown.
        m_ItemObj.SetActive(false);

        UILabel lblDes = transform.Find("des_lbl").GetComponent<UILabel>();
        UILabel lblTitle = transform.Find("title_lbl").GetComponent<UILabel>();
        m_uiLabelTimes = transform.Find("times_lbl").GetComponent<UILabel>();
        m_uiLabelTimes.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiLabelDiamond = transform.Find("diamond_num_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelDiamond);
        m_uiLabelGold = transform.Find("gold_num_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelGold);

        SetUILabel(transform.Find("result/items/ScrollView/item/diamond_lbl").GetComponent<UILabel>());
        SetUILabel(transform.Find("result/items/ScrollView/item/gold_lbl").GetComponent<UILabel>());

        m_BtnStone = transform.Find("stone/stone_btn").gameObject;
        m_BtnOneKeyStone = transform.Find("stone1/stone1_btn").gameObject;
        // Both trade buttons share BtnClick, which tells them apart by the sender.
        UIEventListener.Get(m_BtnOneKeyStone).onClick = BtnClick;

        UIEventListener.Get(m_BtnStone).onClick = BtnClick;

        UILabel l = transform.Find("stone/stone_lbl").GetComponent<UILabel>();
        NGuiHelper.NGuiRebindFont(l.transform, "Fonts/FZYHJT");

        transform.Find("gold_tag3").localPosition += new Vector3(8f,0f,0f);
        transform.Find("result/items/ScrollView/baitiao").localPosition = new Vector3(-5f, -75f, 0f);

        m_uiLabelGoldTimes = transform.Find("tips/times").GetComponent<UILabel>();
        m_uiLabelRate = transform.Find("tips/rate").GetComponent<UILabel>();
        m_uiLabelCurRate = transform.Find("cur_rate").GetComponent<UILabel>();

        SetUILabel(m_uiLabelGoldTimes);
        SetUILabel(m_uiLabelRate);
        SetUILabel2(m_uiLabelCurRate);


        UICommon.SetUILayerCurtain(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        UIManager.SetDepth(m_uiScrv.gameObject);
    }

    /// <summary>
    /// Centred, freely resizing label; SetUILabel2 below is the left-aligned variant.
    /// </summary>
    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// Hides the result list and fixes the daily limit from the current VIP level; called once when
    /// the panel opens.
    /// </summary>
    public void initData( int gold, int count)
    {
        m_ResultObj.SetActive(false);
        m_MaxTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.AlchemyTimes);
        init(gold, count);
    }

    /// <summary>
    /// Refreshes every label from gold and count; runs on open and again after each trade
    /// animation.
    /// </summary>
    private void init(int gold, int count)
    {
        m_Gold = gold;
        m_Count = count;
        tbl_GoldStoneConfig config = GameData.GetGoldStoneConfig(m_Count);
        // No config for this count hides the whole tips group, the parent of the times label.
        if (config == null)
        {
            m_uiLabelGoldTimes.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Shows how many more uses remain until config.Number; e.g. Number 10 and count 7 give
            // 3.
            m_uiLabelGoldTimes.text = (config.Number - m_Count) + GameData.GetLocalText("UI_GoldStone", "times");
            m_uiLabelRate.text = (config.Percent * 100) + "%";
            
        }

        float nowRate = ItemWrapper.GetCurGoldStonePervent(m_Count);
        // Hint only when a rate was shown before and it rose; e.g. 0.10 to 0.15 shows 5%.
        if (m_CurRate != 0f && nowRate>m_CurRate)
        {
            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GoldStone", "outputPlus") + Mathf.RoundToInt((nowRate - m_CurRate) * 100) + "%");
        }
        m_CurRate = nowRate;
        m_uiLabelCurRate.text = m_CurRate * 100f + "%";
        

        m_CurTimes = PlayerData.GetVipCountByKey(8);
        // Cost of the next use, one past the uses already made.
        m_Diamond = GameData.GetCostByTypeAndTimes(8, m_CurTimes + 1);
        m_uiLabelDiamond.text = m_Diamond.ToString();
        m_uiLabelGold.text = gold.ToString();
        m_uiLabelTimes.text = string.Format(GameData.GetLocalText("UI_GoldStone", "todayUse"), m_CurTimes, m_MaxTimes);
    }

    /// <summary>
    /// Clones the template one offset step above it and puts it at the front of m_ItemObjList, so
    /// the newest row is index 0.
    /// </summary>
    private void cloneItem(int crit,int goldgetnum, int cost)
    {
        GameObject newItemObj = Instantiate(m_ItemObj);
        newItemObj.transform.parent = m_ItemObj.transform.parent;
        newItemObj.transform.localScale = Vector3.one;
        newItemObj.transform.localPosition = m_ItemObj.transform.localPosition - m_Offset;
        newItemObj.SetActive(true);

        UILabel uiLabelCost = newItemObj.transform.Find("diamond_lbl").GetComponent<UILabel>();
        uiLabelCost.text = cost.ToString();

        UILabel uiLabelGold = newItemObj.transform.Find("gold_lbl").GetComponent<UILabel>();
        uiLabelGold.text = goldgetnum.ToString();

        UILabel uiLabelStrike = newItemObj.transform.Find("strike").GetComponent<UILabel>();
        SetStrikeColor(uiLabelStrike, crit);

        m_ItemObjList.Insert(0, newItemObj);
    }

    /// <summary>
    /// Crit 1 hides the label; 2, 3, 5 and 10 get their own colour and any other value keeps the
    /// prefab colour. The text is set in every case.
    /// </summary>
    private void SetStrikeColor(UILabel lbl, int crit)
    {
        switch (crit)
        {
            case 1:
                lbl.gameObject.SetActive(false);
                break;
            case 2://蓝色
                lbl.color = new Color(6f / 255, 134f / 255, 242f / 255);
                break;
            case 3://紫色
                lbl.color = new Color(244f / 255, 60f / 255, 225f / 255);
                break;
            case 5://橙色
                lbl.color = new Color(225f / 255, 114f / 255, 0f / 255);
                break;
            case 10://红色
                lbl.color = new Color(225f / 255, 1f / 255, 1f / 255);
                break;
            default:
                break;
        }
        lbl.text = GameData.GetLocalText("UI_GoldStone", "criticalHit") + crit;
    }


    /// <summary>
    /// All rows, old ones included, are moved to template plus index times offset, so each batch
    /// pushes earlier rows down by crit.Length steps. getgold and costs must hold at least
    /// crit.Length entries.
    /// </summary>
    private IEnumerator MoveAnim(int[] crit, int[] getgold, int[] costs, int gold, int count)
    {
        if (!m_ResultObj.activeInHierarchy)
        {
            m_ResultObj.SetActive(true);
        }
        for (int i = 0; i < crit.Length; ++i)
        {
            cloneItem(crit[i], getgold[i], costs[i]);
        }

        for (int i = 0; i < m_ItemObjList.Count; ++i)
        {
            ActionMoveTo actMoveTo = new ActionMoveTo(0.25F, m_ItemObj.transform.localPosition + i * m_Offset);
            iAction.AddAction(m_ItemObjList[i], actMoveTo);
        }
        // Waits slightly longer than the 0.25 s move before refreshing labels and releasing the
        // click guard.
        yield return new WaitForSeconds(0.3f);
        init(gold, count);
        m_AimIsPlaying = false;
    }



    //金币点石头
    private void GoldStone()
    {
        // The guard is set before sending so repeated clicks are ignored while the request is
        // pending.
        m_AimIsPlaying = true;
        HttpCmd http = HttpCmd.CmdBuyItem(8);
        StartCoroutine(HttpBase.SendMsg(http, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdBuyItem: " + strJson);
            if (HttpResult.Success == ret)
            {
                PELVATIA_GoldStoneItem result = GameJson.ToObject<PELVATIA_GoldStoneItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.AddVipCountByKey(8);

                    StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), () =>
                    {
                        UIManager.GetEquipLvUpAim2().GoldStone(m_Gold, result.Crit);
                    }));
                    
                    // The row uses m_Gold and m_Diamond as they stand before init refreshes them.
                    GetGoldStoneInfo(new int[] { result.Crit }, new int[] { m_Gold }, new int[] { m_Diamond });
                }
                else
                {
                    m_AimIsPlaying = false;
                    Debug.Log(result.err);
                }
            }
        }, 0, 6.0f));
    }

    //金币一键点压
    private void GoldOneKeyStone()
    {
        // Each entry of Results holds cost at index 0 and gold at index 1; the use counter is
        // raised once per entry.
        m_AimIsPlaying = true;
        HttpCmd http = HttpCmd.CmdOneKeyStone();
        StartCoroutine(HttpBase.SendMsg(http, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdOneKeyStone: " + strJson);
            if (HttpResult.Success == ret)
            {
                PELVATIA_GoldOneKeyStoneItem result = GameJson.ToObject<PELVATIA_GoldOneKeyStoneItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    int allgold = 0;
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    List<int> goldlist = new List<int>();
                    List<int> costlist = new List<int>();
                    for (int i = 0; i < result.Results.Length; ++i)
                    {
                        PlayerData.AddVipCountByKey(8);
                        allgold += result.Results[i][1];
                        goldlist.Add(result.Results[i][1]);
                        costlist.Add(result.Results[i][0]);
                    }

                    StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), () =>
                    {
                        // The effect shows the summed gold with crit 1 rather than one effect per
                        // trade.
                        UIManager.GetEquipLvUpAim2().GoldStone(allgold, 1);
                    }));
                    
                    // Crits is expected to have as many entries as Results, since MoveAnim indexes
                    // all three arrays together.
                    GetGoldStoneInfo(result.Crits, goldlist.ToArray(), costlist.ToArray());
                }
                else
                {
                    m_AimIsPlaying = false;
                    Debug.Log(result.err);
                }
            }
        }, 0, 6.0f));
    }


    /// <summary>
    /// Fetches fresh coin and count for the refresh after a trade; if the server rejects it, the
    /// old values are used so the animation still runs and clears the guard.
    /// </summary>
    private void GetGoldStoneInfo( int[] Crit, int[] getgold, int[] costs)
    {
        HttpCmd http = HttpCmd.CmdGetGoldStoneInfo();
        StartCoroutine(HttpBase.SendMsg(http, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdGetGoldStoneInfo: " + strJson);
            if (HttpResult.Success == ret)
            {
                PELVATIA_GoldStoneInfo result = GameJson.ToObject<PELVATIA_GoldStoneInfo>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("GetGoldStoneInfo");
                    StartCoroutine(MoveAnim(Crit, getgold, costs, result.Coin, result.Count));
                }
                else
                {
                    StartCoroutine(MoveAnim(Crit, getgold, costs, m_Gold, m_Count));
                    Debug.Log(result.err);
                }
            }
        }, 0, 6.0f));
    }

    private void returnBack()
    {
        UIManager.DestroyGoldStone();
    }
    /// <summary>
    /// Registers the escape-key handler again each frame.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_GoldStone>(() => returnBack());
    }

    /// <summary>
    /// Returns [times, totalCost] for a batch: starting from one trade, it adds up to nine more
    /// while the diamonds cover the running total plus the next cost and the next use stays within
    /// m_MaxTimes. Example: 0 uses, limit 3, each cost 10, 25 diamonds: 10, then 20 (25 &gt;= 20),
    /// then 30 &gt; 25 stops, giving [2, 20].
    /// </summary>
    private System.Collections.Generic.List<int> GetOneKeygetTimesendCosts()
    {
        List<int> list = new List<int>();
        int times = 1;
        int endCost = GameData.GetCostByTypeAndTimes(8, m_CurTimes + 1);
        for (int i = 0; i < 9; ++i)
        {
            if (PlayerData.Diamond < (endCost + GameData.GetCostByTypeAndTimes(8, m_CurTimes + times + 1))
                || m_CurTimes + times + 1 > m_MaxTimes)
            {
                break;
            }
            endCost += GameData.GetCostByTypeAndTimes(8, m_CurTimes + times + 1);
            times++;
        }
        list.Add(times);
        list.Add(endCost);
        return list;
    }

    /// <summary>
    /// Trade buttons do nothing while m_AimIsPlaying is set; otherwise they check the daily limit,
    /// then whether the diamonds cover one trade.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnStone || obj == m_BtnOneKeyStone)
        {
            if (!m_AimIsPlaying)
            {
                if (m_CurTimes < m_MaxTimes)
                {
                    if (PlayerData.Diamond < m_Diamond)
                    {
                        // Accepting the recharge prompt closes this panel and then runs
                        // s_Callback2.
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(() =>
                        {
                            UIManager.DestroyGoldStone();
                            if (s_Callback2 != null)
                            {
                                s_Callback2();
                            }
                        });
                    }
                    else
                    {
                        if (obj == m_BtnStone)
                        {
                            GoldStone();
                        }
                        else//点压
                        {
                            // The dialog shows the local estimate; the one-key request itself
                            // sends no count, and the rows come from the server's Results.
                            List<int> list = GetOneKeygetTimesendCosts();
                            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), () =>
                            {
                                UIManager.GetConfirmDialogModel3().InitUI(
                                    GameData.GetLocalText("UI_GoldStone", "Title"),
                                    string.Format(GameData.GetLocalText("UI_GoldStone", "Des"), list[0], list[1]),
                                    GameData.GetLocalText("UI_GoldStone", "Buy"),
                                    list[1],
                                    CoinTypeInfo.diamond,
                                    () => { GoldOneKeyStone(); }, null);
                            }));
                        }
                    }
                }
                else
                {
                    // Uses the last VIP config row as the highest level: if it allows more uses
                    // than the current limit, the hint asks for a VIP upgrade, otherwise it
                    // reports today's maximum.
                    if (GameData.GetVipTimes(GameDataBase.GetData<tbl_VipConfig>().Count - 1, VipConfigType.AlchemyTimes) > m_MaxTimes)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GoldStone", "NeedVipUp"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GoldStone", "todayMax"));
                    }
                }
            }
        }
    }
}
