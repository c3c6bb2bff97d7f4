/*
 * Shows the login gift-bag event as a popup, and Init must run after Awake because it uses the
 * template set there. Init finds the login gift event and clones the hidden item template once per
 * reward in a single row. It then shows either the claim button or a text label depending on the
 * date. Pressing the button sends an award request; on success it records the claim, applies item
 * changes, hides the matching main-UI top button and destroys the popup. Each clone's icon shows a
 * tip while held.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_LoginPackage : MonoBehaviour {

    private GameObject m_GoItem;//道具模版

    private GameObject m_Btn;//兑换按钮

    private GameObject m_LabText;

    private Dictionary<GameObject, int> m_ItemDic = new Dictionary<GameObject, int>();//道具及ID字典

    private Transform m_TranItemPos;//道具1的坐标用于计算间隔

    private NTM_EventA m_Event; //活动

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Active/UI_LoginPackage"
            , 
        };
    }
    void Awake()
    {
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        UICommon.ScreenAutoFit(this.gameObject);
        UI_PubsBackground.GetLight(transform.Find("duandai").gameObject, 0.3f);
        
        // The template stays inactive and only its clones are shown; item_pos marks where the
        // second item sits, which gives the spacing used in CreatItem.
        m_GoItem = transform.Find("items/item").gameObject;
        m_GoItem.SetActive(false);
        m_Btn = transform.Find("get/qukankan").gameObject;
        m_LabText = transform.Find("lucky_wenzi").gameObject;
        m_TranItemPos = transform.Find("items/item_pos");

        UIEventListener.Get(m_Btn).onClick = Reward;
    }

    void Start()
    {

    }


    void Reward(GameObject go)
    {
        // Past the event end time no request is sent and only a hint is shown.
        if (PlayerData.SystemTime > m_Event.EndTime)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Events", "event_over"));
            return;
        }
        HttpCmd cmd = HttpCmd.CmdEventAward(m_Event.EventIndex, 0);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("EventAward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EventAward r = GameJson.ToObject<PELVATIA_EventAward>(strJson);
                if (r.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ReadMail", "GetSuc"));
                    string key = string.Empty;
                    List<tbl_MainUIControl> list = GameDataBase.GetData<tbl_MainUIControl>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The loop does not stop at a match, so the last row with OpenType 4 and
                        // OpenParam 13 supplies the key naming the top-bar child to hide.
                        if (list[i].OpenType == 4 && list[i].OpenParam == 13)
                        {
                            key = list[i].ID.ToString();
                            
                        }
                    }
                    // Sets the event's flag to 0 before applying the item changes from the
                    // response.
                    PlayerData.SetFlagByKeyAndId(m_Event.EventIndex, 0);
                    PlayerData.UpdateItemChange(r.ItemChange, strJson);
                    UIManager.GetMainUI().transform.FindChild("top/" + key).gameObject.SetActive(false);
                    UIManager.DestroyLoginPackage();
                }
            }
        }, 0, 6.0f, true));
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < PlayerData.EventsA.Length; i++)
        {
            // If several events match, the last one in the array is kept.
            if (PlayerData.EventsA[i].EventID == (int)NewActionType.LoginGifeBag)
            {
                m_Event = PlayerData.EventsA[i];
            }
        }

      
        // index runs across every Param group, so all rewards land in one row rather than
        // restarting per group.
        int index = 0;
        for (int i = 0; i < m_Event.Param.Length; i++)
        {
            for (int j = 0; j < m_Event.Param[i].Reward.Length; j++)
            {
                CreatItem(m_Event.Param[i].Reward[j].id, m_Event.Param[i].Reward[j].count, index);
                index++;
            }
        }
        // Elements 0 to 2 of each date list are compared together, so the whole date must match;
        // the button shows only when today is neither the account creation day nor the event
        // start day, otherwise the text label shows instead.
        var crtTime = GlobalTools.GetMonthAndDay(PlayerData.CreateTime);
        var now = GlobalTools.GetNowMonthAndDay();
        var startTime = GlobalTools.GetMonthAndDay(m_Event.StartTime);
        bool crtToday = crtTime[0] == now[0] && crtTime[1] == now[1] && crtTime[2] == now[2];
        bool startToday = startTime[0] == now[0] && startTime[1] == now[1] && startTime[2] == now[2];
        if (!crtToday && !startToday)
        {
            m_LabText.SetActive(false);
            m_Btn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_LabText.SetActive(true);
            m_Btn.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 创建道具
    /// </summary>
    private void CreatItem(int id, int num, int index)
    {
        GameObject go = Instantiate(m_GoItem);
        go.transform.parent = m_GoItem.transform.parent;
        go.transform.localScale = new Vector3(1,1,1);
        // x grows by the gap between item_pos and the template: with template x -200 and item_pos
        // x -100, index 2 lands at 2 * 100 - 200 = 0.
        go.transform.localPosition = new Vector3(index * (m_TranItemPos.localPosition.x - m_GoItem.transform.localPosition.x) + m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y, 0);

        UISprite icon = go.transform.Find("icon/Background").GetComponent<UISprite>();
        UISprite iconBg = go.transform.Find("icon_bg").GetComponent<UISprite>();
        UISprite frame = go.transform.Find("frame").GetComponent<UISprite>();
        UILabel labNum = go.transform.Find("num").GetComponent<UILabel>();
        // Lets the count label widen to fit longer counts instead of staying at its set size.
        labNum.overflowMethod = UILabel.Overflow.ResizeFreely;

        NGuiHelper.ChangeIconBackground(iconBg, id);
        NGuiHelper.ChangeIconByID(icon, id);
        NGuiHelper.ChangeSmallFrameByID(frame, id);

        labNum.text = "X" + num;
        go.SetActive(true);
        // Holding the icon shows a tip for this item and count, anchored at its background;
        // releasing hides all tips.
        UIEventListener.Get(go.transform.Find("icon").gameObject).onPress = (_btn, pressed)=>
                        {
                            if (pressed)
                            {
                                UI_PicTips.ShowSimpleTips(go.transform.Find("icon/Background").gameObject, id, num, PicTipsBgType.HorizontalBottomLeft, go.transform.Find("icon/Background").localPosition);
                            }
                            else
                            {
                                UI_PicTips.OffAllTips();
                            }
                        };

        // Each clone is a fresh key, so Add cannot hit a duplicate.
        m_ItemDic.Add(go, id);
    }


    void Update()
    {

    }
}
