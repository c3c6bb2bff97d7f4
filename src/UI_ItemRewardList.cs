/*
 * Shows a guild reward item list in which the player can apply for one item or withdraw.
 * OpenItemRewardList fetches the list for a stage ID, loads the screen's assets, copies the
 * player's current application into the instance and calls Init. Init clones one row per queue
 * entry from a hidden template, and SetItemInfo binds each row's buttons to apply or cancel
 * requests. A successful reply replaces m_ItemsInfo, and RefreshApply rewrites the existing rows
 * in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ItemRewardList : MonoBehaviour
{
    private GameObject m_BtnColse;
    private GameObject m_GoItem;

    /// <summary>
    /// Queue entries in row order. Each successful apply or cancel reply replaces the whole list,
    /// while m_Items keeps the rows built by Init.
    /// </summary>
    public List<NTM_GuildItem> m_ItemsInfo = new List<NTM_GuildItem>();
    private List<GameObject> m_Items = new List<GameObject>();

    /// <summary>
    /// The player's current application: rank, item and stage. A row counts as the player's own
    /// when its item_id equals m_ApplyItemID and m_Stageid equals m_ApplyStageID. Cancel sets the
    /// item to 0, and the handlers treat 0 as no application and skip the confirmation.
    /// </summary>
    public int m_ApplyIndex;
    public int m_ApplyItemID;
    public int m_ApplyStageID;
    /// <summary>
    /// Stage shown in this list. Init sets it, and every apply and cancel request sends it.
    /// </summary>
    private int m_Stageid;
    /// <summary>
    /// Marker whose y distance from the template sets the row spacing in Init.
    /// </summary>
    private Transform m_Pos;

    private UISlider m_slider;
    private GameObject m_Bar;

    public static List<string> GetResName()
    {
        List<string> strAssetBundleNameList = new List<string>() { "Union/UI_ItemRewardList" };

        return strAssetBundleNameList;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);

        UIManager.GrayShadeBg(-1, gameObject);

        m_BtnColse = transform.Find("back").gameObject;

        m_GoItem = transform.Find("items/ScrollView/item").gameObject;
        // The template stays hidden; only its clones are shown.
        m_GoItem.SetActive(false);

        // The slider is added at runtime and given to the scroll view as its vertical scroll bar.
        // Scrolling drives its value, which Update reads.
        m_slider = transform.Find("huatiao").gameObject.AddComponent<UISlider>();
        m_Bar = transform.Find("huatiao/huabiao").gameObject;

        transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().verticalScrollBar = m_slider;

        m_Pos = transform.Find("items/ScrollView/pos");

        UIEventListener.Get(m_BtnColse).onClick = (GameObject _btn) =>
        {
            returnBack();
        };

        UICommon.SetGameObjToCurtain(gameObject);
    }

    void returnBack()
    {
        UIManager.DestroyGuildItemRewardList();
    }

    // Use this for initialization
    void Start()
    {
        // The scroll view's panel sits one depth above this screen's panel, so the rows draw over
        // it.
        transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        m_slider.value = 0;
    }

    /// <summary>
    /// Nothing opens when the transport or rt fails. On success the assets load first, and the
    /// instance is filled only in the load callback.
    /// </summary>
    public static void OpenItemRewardList(int ID)
    {
        HttpCmd httpCmd = HttpCmd.CmdGetGuildRewardList(ID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) =>
        {
            UnityEngine.Debug.Log("GetGuildRewardItemList: " + strJson);
            
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildRewardItems result = GameJson.ToObject<PELVATIA_GuildRewardItems>(strJson);
                if(result.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                    {
                        UI_ItemRewardList itemRewardList = UIManager.GetGuildItemRewardList();

                        itemRewardList.m_ApplyIndex = result.apply_rank;  //save apply index
                        itemRewardList.m_ApplyItemID = result.item_id;    //save apply item id
                        itemRewardList.m_ApplyStageID = result.stageid;   //save apply stage id

                        // These fields are set before Init because SetItemInfo reads them to mark
                        // the player's own row.
                        itemRewardList.m_ItemsInfo = new List<NTM_GuildItem>(result.apply_queue);
                        itemRewardList.Init(ID);
                    }));
                }
            }
        }));
    }

    /// <summary>
    /// Builds one row per queue entry and appends each to m_Items, so each call adds rows beside
    /// any that already exist.
    /// </summary>
    void Init(int id)
    {
        m_Stageid = id;

        for (int index = 0; index < m_ItemsInfo.Count; ++index)
        {
            GameObject item = Instantiate(m_GoItem);
            item.name = index.ToString();
            item.transform.parent = m_GoItem.transform.parent;
            item.transform.localScale = new Vector3(1, 1, 1);
			// Rows step down by the template-to-marker distance. With the template at y 100 and
			// the marker at y 20, rows land at 100, 20, -60 and so on.
			item.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, -index * (m_GoItem.transform.localPosition.y - m_Pos.localPosition.y) + m_GoItem.transform.localPosition.y, 0);

            item.SetActive(true);

            SetItemInfo(item, m_ItemsInfo[index]);

            m_Items.Add(item);
        }
    }

    /// <summary>
    /// Rewrites rows by position, not by item_id, so m_Items[index] must exist for each queue
    /// entry. Button handlers stay as SetItemInfo bound them.
    /// </summary>
    public void RefreshApply()
    {
        for (int index = 0; index < m_ItemsInfo.Count; ++index)
        {
            UILabel applyNumLab = m_Items[index].transform.Find("shenqing_shuzi").GetComponent<UILabel>();
            GameObject detailsBtn = m_Items[index].transform.Find("xiangqing/xiangqing_btn").gameObject;
            GameObject cancelBtn = m_Items[index].transform.Find("shenqing/cance_btn").gameObject;
            GameObject applyBtn = m_Items[index].transform.Find("shenqing/ok_btn").gameObject;
            UILabel applyLab = m_Items[index].transform.Find("shenqing/ok_lbl").GetComponent<UILabel>();

            if (m_ApplyItemID == m_ItemsInfo[index].item_id && m_Stageid == m_ApplyStageID)   //itemID
            {
                applyNumLab.text = GameData.GetLocalText("UI_ItemRewardList", "SelfApplyIndex") + m_ApplyIndex;

                cancelBtn.SetActive(false);
                applyBtn.SetActive(true);
                applyLab.text = GameData.GetLocalText("UI_ItemRewardList", "Cance");
            }
            else
            {
                applyNumLab.text = string.Format(GameData.GetLocalText("UI_ItemRewardList", "ApplyNum"), m_ItemsInfo[index].item_count,m_ItemsInfo[index].apply_count);

                cancelBtn.SetActive(true);
                applyBtn.SetActive(false);
                applyLab.text = GameData.GetLocalText("UI_ItemRewardList", "Apply");
            }


            // The details group is shown only when at least one application exists for the item.
            if(m_ItemsInfo[index].apply_count > 0)
            {
                detailsBtn.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                detailsBtn.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one row and binds its three buttons. Its state logic matches RefreshApply.
    /// </summary>
    void SetItemInfo(GameObject go, NTM_GuildItem itemInfo)
    {
        UISprite iconSp = go.transform.Find("touxiang2/icon").GetComponent<UISprite>();
        UISprite frameSp = go.transform.Find("touxiang2/frame").GetComponent<UISprite>();
        UILabel itemNameLab = go.transform.Find("wupinmingcheng").GetComponent<UILabel>();
        UILabel applyNumLab = go.transform.Find("shenqing_shuzi").GetComponent<UILabel>();
        GameObject detailsBtn = go.transform.Find("xiangqing/xiangqing_btn").gameObject;
        GameObject cancelBtn = go.transform.Find("shenqing/cance_btn").gameObject;
        GameObject applyBtn = go.transform.Find("shenqing/ok_btn").gameObject;
        UILabel applyLab = go.transform.Find("shenqing/ok_lbl").GetComponent<UILabel>();

        NGuiHelper.ChangeIconByID(iconSp, itemInfo.item_id, string.Empty, false);

        NGuiHelper.ChangeSmallFrameByID(frameSp,itemInfo.item_id,-1);
        NGuiHelper.ChangeIconBackground(go.transform.Find("touxiang2/icon_bg").GetComponent<UISprite>(),itemInfo.item_id);


        itemNameLab.text = ItemWrapper.FindItemInfo(itemInfo.item_id).Name;


        // The player's own row shows the rank, the object named applyBtn and the "Cance" text.
        // Other rows show item and apply counts and the object named cancelBtn.
        if (m_ApplyItemID == itemInfo.item_id && m_Stageid == m_ApplyStageID)
        {
            applyNumLab.text = GameData.GetLocalText("UI_ItemRewardList", "SelfApplyIndex") + m_ApplyIndex;

            cancelBtn.SetActive(false);
            applyBtn.SetActive(true);
            applyLab.text = GameData.GetLocalText("UI_ItemRewardList", "Cance");
        }
        else
        {
            applyNumLab.text = string.Format(GameData.GetLocalText("UI_ItemRewardList", "ApplyNum"), itemInfo.item_count,itemInfo.apply_count);

            cancelBtn.SetActive(true);
            applyBtn.SetActive(false);
            applyLab.text = GameData.GetLocalText("UI_ItemRewardList", "Apply");
        }

        if(itemInfo.apply_count > 0)
        {
            detailsBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            detailsBtn.transform.parent.gameObject.SetActive(false);
        }


        // The handlers capture this row's itemInfo, so they keep its item_id after later
        // refreshes.
        UIEventListener.Get(detailsBtn).onClick = (GameObject _btn) =>
        {
            Debug.Log("Details");

            UI_PlayerRewardList.OpenPlayerRewardList(m_Stageid,itemInfo.item_id);
        };

        // This button sends an apply for the row's item. If an application already exists, a
        // confirm dialog naming the current item and rank comes first.
        UIEventListener.Get(cancelBtn).onClick = (GameObject _btn) =>
        {
            if(m_ApplyItemID > 0)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () =>
                {
                    UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChange"),string.Format(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChangeContent"), ItemWrapper.FindItemInfo(m_ApplyItemID).Name,m_ApplyIndex)
                    , GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), () =>
                    {
                        SendMsgApply(itemInfo.item_id);
                    });
                }));
            }
            else
            {
                SendMsgApply(itemInfo.item_id);
            }
        };

        // This button cancels m_ApplyItemID, read at click time, with the same confirm dialog when
        // the value is above zero.
        UIEventListener.Get(applyBtn).onClick = (GameObject _btn) =>
        {
            if(m_ApplyItemID > 0)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () =>
                {
                    UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChange"),string.Format(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChangeContent"), ItemWrapper.FindItemInfo(m_ApplyItemID).Name,m_ApplyIndex)
                    , GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), () =>
                    {
                        SendMsgCancel(m_ApplyItemID);
                    });
                }));
            }
            else
            {
                SendMsgCancel(m_ApplyItemID);
            }
        };
    }


    /// <summary>
    /// On success the new item, rank and stage are stored and the rows redrawn. rt 3 shows the
    /// localized hint, and other codes do nothing.
    /// </summary>
    private void SendMsgApply(int ItemID)
    {
        HttpCmd httpCmd = HttpCmd.CmdGetGuildApplyItem(m_Stageid, ItemID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) =>
        {
            UnityEngine.Debug.Log("GetGuildApplyItem: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildApplyItem result = GameJson.ToObject<PELVATIA_GuildApplyItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    m_ApplyItemID = ItemID;
                    m_ApplyIndex = result.apply_rank;
                    m_ApplyStageID = result.stageid;

                    m_ItemsInfo = new List<NTM_GuildItem>(result.apply_queue);
                    RefreshApply();
                }
                else if(result.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ItemRewardList", "LvNotEnough"));
                }
            }
        }));
    }

    /// <summary>
    /// Success clears the item and rank but keeps m_ApplyStageID. Once m_ApplyItemID is 0, no row
    /// with a nonzero item_id matches as the player's own.
    /// </summary>
    private void SendMsgCancel(int ItemID)
    {
        HttpCmd httpCmd = HttpCmd.CmdGetGuildCancelItem(m_Stageid, ItemID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) =>
        {
            UnityEngine.Debug.Log("GetGuildCancelItem: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildCanceItem result = GameJson.ToObject<PELVATIA_GuildCanceItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    m_ApplyItemID = 0;
                    m_ApplyIndex = 0;

                    m_ItemsInfo = new List<NTM_GuildItem>(result.apply_queue);
                    RefreshApply();
                }
            }
        }));
    }

	// Update is called once per frame
	void Update () 
    {
        //上下滑动滑条的方向
        m_Bar.transform.localPosition = new Vector3(0,160 - transform.Find("huatiao/huabiao").parent.GetComponent<UISlider>().value * 320, 0);

        // The thumb position above maps slider value 0 to y 160, 0.5 to 0 and 1 to -160. This line
        // registers escape again every frame so it closes the list.
        UIManager.SetEscapeCallback<UI_ItemRewardList>( () => {
            returnBack();
        } );
    }
}
