/*
 * Shows a scrollable list of guild item send log entries, one cloned row per entry, with a tooltip
 * on each item icon. GetSendLog fetches the log, loads this screen and passes a copy of the
 * entries to InitData. InitData builds the rows and keeps them index-aligned with the entry list,
 * and OnPress uses that alignment to find the pressed entry. The close button and the escape key
 * both destroy the screen through UIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_UnionItemRewardLog : MonoBehaviour 
{
	private GameObject m_BtnBack;
	private GameObject m_uiItem;				//克隆对象
	private List<GameObject> m_uiItemList;

    private List<NTM_GetSendLog> m_LogList;
	
	// Use this for initialization
	void Awake () 
	{
        UICommon.ScreenAutoFit(gameObject);

		UIManager.GrayShade(-1, gameObject, 0.7f);
		
		m_BtnBack = transform.Find ("close").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		
		// The template row stays inactive and is only copied, so it never shows as an entry
		// itself.
		m_uiItem = transform.Find ("items/ScrollView/item").gameObject;		
		m_uiItem.SetActive(false);
	}

    void Start()
    {
        UIScrollView scrollView = m_uiItem.transform.parent.GetComponent<UIScrollView>();
        scrollView.movement = UIScrollView.Movement.Vertical;
        UIManager.SetDepth(scrollView.gameObject);
    }

    public void InitData(List<NTM_GetSendLog> LogList)
    {
        m_LogList = LogList;

        m_uiItemList = new List<GameObject>();

        // Rows are spaced by the gap between the template and the pos marker. With the template at
        // y 100 and pos at y 20, dis is -80, so rows land at 100, 20 and -60.
        float dis = transform.Find("items/ScrollView/pos").localPosition.y - m_uiItem.transform.localPosition.y;
        for (int i = 0; i < m_LogList.Count; ++i)
        {
            GameObject obj = NGuiHelper.CopyObj(m_uiItem, "log" + i);
            obj.SetActive(true);
            obj.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(0f, dis * i, 0f);
            SetItemInfo(obj, m_LogList[i]);

            m_uiItemList.Add(obj);
        }

        // The empty-list tip stays visible only when the log has no entries.
        if (m_uiItemList.Count > 0)
        {
            transform.Find("tips").gameObject.SetActive(false);
        }

    }

    private void SetItemInfo(GameObject obj, NTM_GetSendLog log)
    {
        UILabel levelLbl = obj.transform.Find("level_lbl").GetComponent<UILabel>();
        levelLbl.alignment = NGUIText.Alignment.Left;
        List<int> nowDay = GlobalTools.GetYearMonthDayHourMinSec(log.send_time);
        // Uses elements 1 to 3 of the time list, and shows a localized label in place of the
        // sender name "sys".
        levelLbl.text = string.Format(GameData.GetLocalText("UI_UnionItemRewardLog", "time"), log.player_name, nowDay[1], nowDay[2] , nowDay[3], log.send_name.Equals("sys") ? GameData.GetLocalText("UI_UnionItemRewardLog", "sys") : log.send_name);


        UISprite icon = obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, log.item_id, "", false);
        // The collider sized to the icon lets the icon receive the press events that OnPress
        // handles.
        icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1);
        UISprite kuang = obj.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>();
        NGuiHelper.ChangeSmallFrameByID(kuang, log.item_id);
        UISprite back = obj.transform.Find("touxiang2/touxiang1").GetComponent<UISprite>();
        NGuiHelper.ChangeIconBackground(back, log.item_id);

        UIEventListener.Get(icon.gameObject).onPress = OnPress;
    }

    void OnPress(GameObject obj, bool state)
    {
        if (state)
        {
            // m_uiItemList and m_LogList share indexes because InitData fills both in the same
            // loop, so i selects the log entry for the pressed icon.
            for (int i = 0; i < m_uiItemList.Count; i++)
            {
                if (m_uiItemList[i].transform.Find("touxiang2/duizhangtouxiang_icon").gameObject == obj)
                {
                    PicTipsBgType type = PicTipsBgType.VerticalBottomRight;
                    Vector3 pos = new Vector3(0f, -30f, 0f);
                    UI_PicTips.ShowSimpleTips(obj, m_LogList[i].item_id, 1, type, pos);
                }
            }
        }
        else
        {
            // Releasing a press hides every tip, not just the one that was opened.
            UI_PicTips.OffAllTips();
        }
    }

    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
    }
	
	private void returnBack()
	{
        UIManager.DestroyUnionItemRewardLog();
	}
	
	void Update()
	{
		UIManager.SetEscapeCallback<UI_UnionItemRewardLog>(delegate{
			returnBack();
		});
	}

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnionItemRewardLog>();
		UICommon.ReleaseAssetFromDict(UI_UnionItemRewardLog.GetResName());
    }
	
	public static List<string> GetResName()
	{
        return new List<string>(){"Union/UI_UnionItemRewardLog"};
	}

    public static void GetSendLog(Action CallBack = null)
    {
        HttpCmd temp = HttpCmd.CmdGetSendLog();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(temp, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdGetSendLog: " + strJson);
            PELVATIA_GetSendLog result = GameJson.ToObject<PELVATIA_GetSendLog>(strJson);
            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate
                    {
                        UI_UnionItemRewardLog UI_itemRewardLog = UIManager.GetUnionItemRewardLog();
                        // The reply's log is copied into a new list before being handed to
                        // InitData.
                        UI_itemRewardLog.InitData(new List<NTM_GetSendLog>(result.log));
                        if (CallBack != null)
                            CallBack();
                    }));
                }
            }
            else
            {
                Debug.Log(result.err);
            }
        }));
    }

}
