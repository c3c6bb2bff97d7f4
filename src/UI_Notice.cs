/*
 * Runs the in-game notice panel, which shows a column of tab buttons and the notice picked from
 * them. InitData takes PlayerData.LoginNotice, sorts it by priority, clones a hidden template
 * button once per notice and shows the first notice. InitContentData then fills in the notice at
 * m_BtnIndex. Through switchSprBg and initControlRefrence it chooses the short pane (items) or the
 * long pane (items2) and points the title, content and picture fields at that pane. It also works
 * out m_uiScrvMaxOffset, which Update reads every frame to move the scroll bar. Awake has to
 * gather its references before InitData is called, and OnDestroy may open one follow-up panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UI_Notice : MonoBehaviour
{
    /// <summary>
    /// Starts true and is set to false by Start, so it only reads true before any notice panel has
    /// started.
    /// </summary>
    public static bool m_IsFirstGoNoticeUI = true;

    List<GameObject> m_ItemObjs = new List<GameObject>();       //活动

    const float SCROLL_VIEW_OFFSET_Y = 38;
    const float SCROLL_VIEW_CLIPOFFSET_Y = 7;

    GameObject m_BtnBack;           //返回按钮
    UISprite m_uiSprBar;            //滚动条
    //==========================================================================
    GameObject m_BtnGo;             //前往前往公告按钮
    GameObject m_BtnKnown;          //知道了公告按钮
    UILabel m_uiLabelGo;            //领取按钮文本
    //==========================================================================
    UILabel m_uiLabelGold;          //奖励的的军令个数

    UIScrollView m_uiScrvBtn;       //按钮层
    GameObject m_BtnObj;            //按钮对象
    /// <summary>
    /// Vertical step between two adjacent tab buttons, worked out in Awake from the template and
    /// the "pos" marker.
    /// </summary>
    Vector3 m_BtnOffset;            //按钮间隔

    UIScrollView m_uiScrv;          //资讯层
    UILabel m_uiLabelTitle;         //资讯标题
    UILabel m_uiLabelContent1;      //资讯内容
    UILabel m_uiLabelContent2;      //资讯内容
    UISprite m_uiSprIcon;           //资讯大图
    Vector3 m_uiScrvPos;            //原始位置

    List<PELVATIA_Notice> m_Notices;     //资讯列表
    int m_BtnIndex = 0;             //当前按钮索引
    /// <summary>
    /// Distance the active pane can scroll, which the bar maps onto its track; 0 means the bar is
    /// hidden.
    /// </summary>
    float m_uiScrvMaxOffset = 0;    //滚动条的位置坐标

    UIScrollView m_uiScrvBig;       //长的资讯层
    Vector3 m_uiScrvBigPos;         //原始位置

    CScrollViewParam[] m_ScrvParam = new CScrollViewParam[] { new CScrollViewParam(), new CScrollViewParam() };    // [0]:短 [1]:长
    SPR_BG_TYPE m_ScrvType;
    List<List<GameObject>> m_BtnPageLightList = new List<List<GameObject>>();

    /// <summary>
    /// Turns on the "huawen" ornament for the short layout or "huawen2" for the long one, then
    /// rebinds the content controls to the matching pane.
    /// </summary>
    void switchSprBg(SPR_BG_TYPE type = SPR_BG_TYPE.SHORT)
    {
        if (type == SPR_BG_TYPE.SHORT)
        {
            transform.Find("huawen").gameObject.SetActive(true);
            transform.Find("huawen2").gameObject.SetActive(false);
        }
        else if (type == SPR_BG_TYPE.LONG)
        {
            transform.Find("huawen").gameObject.SetActive(false);
            transform.Find("huawen2").gameObject.SetActive(true);
        }

        initControlRefrence(type);
    }

    enum BTN_PAGE_LIGHT_SWITCH
    {
        LIGHT_OFF = 0,
        LIGHT_ON = 1,
    }

    void setBtnLightSwitch(int index, BTN_PAGE_LIGHT_SWITCH status)
    {
        return;
    }

    /// <summary>
    /// Resource paths that must be loaded before the panel is created, because Awake and
    /// initControlRefrence read the Events_Atlas entry from the asset dictionary; OnDestroy
    /// releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "MainUI/UI_Notice", "MainUI/pic_notice", "Icons/Common/Events_Atlas" };
    }

    /// <summary>
    /// Passes the escape lock back to UI_MyPlayerInfo if that panel is still open, and clears it
    /// otherwise.
    /// </summary>
    void OnDestroy()
    {
        if (UIManager.UIExist<UI_MyPlayerInfo>())
        {
            UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";
        }
        else
        {
            UIManager.s_EscapeHolderClassLock = string.Empty;
        }

        // At most one follow-up panel opens, checked in this order: shopping guide, big event, new
        // hero. The loads run on UIManager's coroutine host because coroutines on this component
        // stop once it is destroyed.
        if (PlayerData.GetFlagValue(34) && !GameCourse.GetCourseObj().IsDoingCourse() && UI_ShoppingGuide.IsShoppingGuideOpen())//打开商城引导
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShoppingGuide.GetResName(), () =>
            {
                UIManager.GetShoppingGuide();
            }));
        }
        //活动
        else if (UI_BigEvent.CheckEvents() && UI_BigEvent.s_IsFirstShow && !UIManager.UIExist<UI_MyPlayerInfo>() && !GameCourse.GetCourseObj().IsDoingCourse())
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigEvent.GetResName(), () =>
            {
                UIManager.GetBigEvent();
            }));
        }
        //刷新怨灵奖励
        else if (UI_NewHero.IsShowNewHeroUI())
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_NewHero.GetResName(), () =>
            {
                UIManager.GetNewHero().Init();
            }));
        }

        // Unregisters the panel and frees its resources whichever branch above was taken.
        UIManager.RemoveDict<UI_Notice>();
        UICommon.ReleaseAssetFromDict(UI_Notice.GetResName());
    }

    /// <summary>
    /// Collects every child reference by path and wires up the buttons; InitData needs these
    /// references to be in place.
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);

        UILabel tipsLabel = transform.Find("tag").GetComponent<UILabel>();
        // Gives the background a BoxCollider with the same width and height as its sprite.
        transform.Find("big_bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(transform.Find("big_bg").GetComponent<UISprite>().width, transform.Find("big_bg").GetComponent<UISprite>().height);
        NGuiHelper.NGuiRebindFont(tipsLabel.transform, "Fonts/FZYHJT");

        //==================================================================
        m_BtnBack = transform.Find("back").gameObject;/*建议不要使用NAME寻找控件下次可能更改字符*/
        UIEventListener.Get(m_BtnBack).onClick = (GameObject obj) => { returnBack(); };
        //==================================================================
        m_uiSprBar = transform.Find("bar/bar").GetComponent<UISprite>();
        //==================================================================
        m_BtnGo = transform.Find("btn/go_btn").gameObject;
        m_BtnGo.gameObject.SetActive(false);
        UIEventListener.Get(m_BtnGo).onClick = (GameObject obj) =>
        {
        };
        //==================================================================
        m_BtnKnown = transform.Find("btn/kown_btn").gameObject;
        // Claims the reward of the notice shown when the button is pressed; that notice is
        // captured at click time, so switching tabs while the request is pending does not change
        // which notice gets updated.
        UIEventListener.Get(m_BtnKnown).onClick = (GameObject obj) =>
        {
            PELVATIA_Notice notice = m_Notices[m_BtnIndex];
            HttpCmd cmd = HttpCmd.CmdNoticeAward(notice.id);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    PELVATIA_EquipBadge jsonRes = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                    // The reply is parsed as PELVATIA_EquipBadge for its rt, err and ItemChange fields.
                    if (jsonRes.rt == (uint)HttpResult.Success)
                    {
                        PlayerData.UpdateItemChange(jsonRes.ItemChange, strJson);
                        // This load runs on the panel itself rather than on the host, so closing
                        // the panel before it finishes stops the dialog and the follow-up steps.
                        StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                        {
                            UIManager.GetMissionDialog().InitNoticeData(notice);
                            // The flag key is the notice type minus two and the id is the notice
                            // id; InitContentData reads the same pair to decide whether the reward
                            // has already been claimed.
                            PlayerData.SetFlagByKeyAndId(notice.type - 2, notice.id);

                            // A claimed HINT_NOTICE hides the button row and is redrawn, and
                            // InitContentData now sees the flag and picks the long layout. A
                            // claimed HINT_EVENT keeps its button but greys it out.
                            if (notice.type == (int)UIPoint.HintType.HINT_NOTICE)
                            {
                                transform.Find("btn").gameObject.SetActive(false);
                                InitContentData();
                            }
                            else if (notice.type == (int)UIPoint.HintType.HINT_EVENT)
                            {
                                m_BtnKnown.GetComponent<UIButton>().isEnabled = false;
                                m_uiLabelGo.color = Color.gray;
                            }
                        }));
                    }
                    else
                    {
                        Debug.Log(jsonRes.err);
                    }
                }
            }, 0, 6f, true));
        };
        //==================================================================
        m_uiLabelGo = transform.Find("btn/btn_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelGo, 2, Color.black, "FZHTJW");
        //==================================================================
        UILabel m_uiLabelDaily = transform.Find("btn/daily/daily").GetComponent<UILabel>();
        UILabel m_uiLabelGet = transform.Find("btn/daily/get").GetComponent<UILabel>();
        m_uiLabelGold = transform.Find("btn/daily/gold").GetComponent<UILabel>();
        setLbl(m_uiLabelGold);
        //==================================================================
        m_uiScrvBtn = transform.Find("btns/ScrollView").GetComponent<UIScrollView>();
        m_uiScrvBtn.movement = UIScrollView.Movement.Vertical;

        m_BtnObj = transform.Find("btns/ScrollView/btn").gameObject;                                    //获取按键
        // Lets a drag that starts on a tab scroll the button list. The template's own button and
        // collider are turned off and the template is hidden, because clicks are handled on each
        // clone's root instead.
        UIDragScrollView dragBtn = m_BtnObj.transform.Find("btn").gameObject.AddComponent<UIDragScrollView>(); //播动条添加组件
        dragBtn.scrollView = m_uiScrvBtn;
        m_BtnObj.transform.Find("btn").GetComponent<UIButton>().enabled = false;
        m_BtnObj.transform.Find("btn").GetComponent<BoxCollider>().enabled = false;
        m_BtnObj.SetActive(false);                                                                      //关闭按键
        // For example, template at y=100 and marker at y=20 give a step of (0,-80,0), so the clone
        // at index 2 sits at y=-60.
        m_BtnOffset = new Vector3(0, (transform.Find("btns/ScrollView/pos").localPosition.y - m_BtnObj.transform.localPosition.y), 0);
        //==================================================================
        m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();   //获取主界面滚动条
        m_uiScrv.movement = UIScrollView.Movement.Vertical;                                 //改变滚动方向
        // Saved so InitContentData can put the pane back at its top for every notice shown.
        m_uiScrvPos = m_uiScrv.transform.localPosition;                                     //记下原始位置

        m_uiLabelTitle = transform.Find("items/ScrollView/title").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelTitle, 2, Color.black, "FZHTJW");
        m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiLabelContent1 = transform.Find("items/ScrollView/content").GetComponent<UILabel>();              //设置层的标题  
        m_uiLabelContent2 = transform.Find("items/ScrollView/content_pic/content").GetComponent<UILabel>();  //设置层的内容

        setLbl2(m_uiLabelContent1);
        setLbl2(m_uiLabelContent2);

        m_uiSprIcon = transform.Find("items/ScrollView/content_pic/pic_icon").GetComponent<UISprite>();
        //==================================================================

        m_uiScrvBig = transform.Find("items2/ScrollView").GetComponent<UIScrollView>();
        m_uiScrvBig.movement = UIScrollView.Movement.Vertical;

        m_uiScrvBigPos = m_uiScrvBig.transform.localPosition;

        //设置图标贴图
        UIAtlas uiAtlas = UICommon.GetAssetFromDict("Icons/Common/Events_Atlas").GetComponent<UIAtlas>();
        // Notice pictures are looked up by sprite name in this atlas.
        m_uiSprIcon.atlas = uiAtlas;
        //==================================================================
    }

    /// <summary>
    /// Left pivot with free resizing, so the reward count grows to the right from a fixed left
    /// edge.
    /// </summary>
    void setLbl(UILabel lbl)
    {
        lbl.pivot = UIWidget.Pivot.Left;
        lbl.alignment = NGUIText.Alignment.Left;
        lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Top-left pivot with fixed width and growing height, so text wraps and extends downward,
    /// which is what the scroll range calculation in InitContentData measures.
    /// </summary>
    void setLbl2(UILabel lbl)
    {
        lbl.pivot = UIWidget.Pivot.TopLeft;
        lbl.alignment = NGUIText.Alignment.Left;
        lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
    }

    /// <summary>
    /// Hands the escape lock to this object and raises the three scroll views' depth before the
    /// first frame.
    /// </summary>
    void Start()
    {
        UIManager.s_EscapeHolderClassLock = name;
        UIManager.SetDepth(m_uiScrvBtn.gameObject);
        UIManager.SetDepth(m_uiScrv.gameObject);
        UIManager.SetDepth(m_uiScrvBig.gameObject);


        m_IsFirstGoNoticeUI = false;
        if (PlayerData.GetFlagValue(33) == false)//如果没有打开过活动公告
        {
            // Records on the server that the panel has been opened; the local flag is set only
            // once the reply reports success, so a failed request is tried again on the next open.
            HttpCmd cmd = HttpCmd.CmdSetFlag(33);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
            {
                Debug.Log("SetFlag: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Common jsonRes = GameJson.ToObject<PELVATIA_Common>(strJson);
                    if (jsonRes.rt == (uint)HttpResult.Success)
                    {
                        PlayerData.SetFlagValue(33, true);
                    }
                }
            }, 0, 6f, true));
        }
    }

    void returnBack()
    {
        UIManager.DestroyNotice();
    }

    void Update()
    {
        // The escape callback is registered again every frame.
        UIManager.SetEscapeCallback<UI_Notice>(() =>
        {
            returnBack();
        });

        // Maps the pane's scroll onto the bar. The rate is -clipOffset.y divided by the max
        // offset, clamped to 0..1. For example, a clipOffset.y of -50 with a max of 100 gives 0.5,
        // so the bar sits at 200-324*0.5=38 in the short pane or 200-403*0.5=-1.5 in the long one.
        if (m_uiScrvMaxOffset > 0)
        {
            float fMoveRate = 0;

            if (m_ScrvType == SPR_BG_TYPE.SHORT)
            {
                fMoveRate = Mathf.Max(0, Mathf.Min((-m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset), 1));
                m_uiSprBar.transform.localPosition = new Vector3(0, 200 - 324 * fMoveRate, 0);
            }
            else if (m_ScrvType == SPR_BG_TYPE.LONG)
            {
                fMoveRate = Mathf.Max(0, Mathf.Min((-m_uiScrvBig.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset), 1));
                m_uiSprBar.transform.localPosition = new Vector3(0, 200 - 403 * fMoveRate, 0);
            }
        }
    }

    /// <summary>
    /// 创建公告资讯
    /// </summary>
    void createObj(int index)
    {
        // Clones the hidden template under the same parent, offset by index times m_BtnOffset, and
        // names the clone after the notice id. Its tab sprite comes from the notice's tab field.
        GameObject item = Instantiate(m_BtnObj);                              //实力化按钮
        item.transform.parent = m_BtnObj.transform.parent;
        item.transform.localScale = Vector3.one;                                            //填充原始值
        item.transform.localPosition = m_BtnObj.transform.localPosition + index * m_BtnOffset;//设置位置
        item.name = m_Notices[index].id.ToString();                                         //加名字
        item.SetActive(true);                                                               //启动实例
        m_ItemObjs.Add(item);                                                               //加入统一列表
        UIEventListener.Get(item).onClick = btnClick;                                       //加点击

        NGuiHelper.ChangeButtonSprite(item.transform.Find("btn"), m_Notices[index].tab, "UI_Notice", "Events_Atlas");
    }

    /// <summary>
    /// With notices present, sorts them, throws away the buttons from any earlier call, builds one
    /// button per notice, unmasks the first one and shows it. With none, shows tips1 and hides both
    /// panes, the button row and the ornament.
    /// </summary>
    public void InitData()
    {
        m_Notices = PlayerData.LoginNotice;

        if (m_Notices.Count > 0)
        {
            transform.Find("tips1").gameObject.SetActive(false);

            // After the sort the button index and the notice index line up, which btnClick and
            // InitContentData rely on.
            m_Notices.Sort(sortedFunc);     //排序
            m_BtnIndex = 0;
            //销毁原来资讯按钮
            for (int i = 0; i < m_ItemObjs.Count; i++)
            {
                Destroy(m_ItemObjs[i]);
            }
            m_ItemObjs.Clear();
            //实例化新资讯按钮
            for (int i = 0; i < m_Notices.Count; i++)
            {
                createObj(i);
            }
            //第一个按钮去掉黑色遮罩
            m_ItemObjs[m_BtnIndex].transform.Find("heipian").gameObject.SetActive(false);
            setBtnLightSwitch(m_BtnIndex, BTN_PAGE_LIGHT_SWITCH.LIGHT_ON);
            InitContentData();
        }
        else
        {
            transform.Find("tips1").gameObject.SetActive(true);

            transform.Find("items").gameObject.SetActive(false);
            transform.Find("items2").gameObject.SetActive(false);
            transform.Find("btn").gameObject.SetActive(false);
            transform.Find("huawen").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows one pane, hides the other and rebinds the title, both content labels and the picture
    /// sprite to the children of the visible pane. Everything InitContentData writes therefore
    /// lands in the pane on screen. It also swaps the bar background (bar_bg2 for short, bar_bg for
    /// long).
    /// </summary>
    void initControlRefrence(SPR_BG_TYPE type)                  //加载不同滚动层不同按钮位置 初始化UI控件 创立BOX COLLIDER
    {
        if (type == SPR_BG_TYPE.SHORT)                          //如果是1的短箭头滚动条 加载短按钮组件和滚动区域
        {
            transform.Find("items").gameObject.SetActive(true);
            transform.Find("items2").gameObject.SetActive(false);

            m_uiLabelTitle = transform.Find("items/ScrollView/title").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont(m_uiLabelTitle, 2, Color.black, "FZHTJW");
            m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;


            m_uiLabelContent1 = transform.Find("items/ScrollView/content").GetComponent<UILabel>();              //设置层的标题  
            m_uiLabelContent2 = transform.Find("items/ScrollView/content_pic/content").GetComponent<UILabel>();  //设置层的内容

            setLbl2(m_uiLabelContent1);
            setLbl2(m_uiLabelContent2);

            m_uiSprIcon = transform.Find("items/ScrollView/content_pic/pic_icon").GetComponent<UISprite>();
            //设置图标贴图
            UIAtlas uiAtlas = UICommon.GetAssetFromDict("Icons/Common/Events_Atlas").GetComponent<UIAtlas>();
            m_uiSprIcon.atlas = uiAtlas;

            transform.Find("bar/bar_bg").gameObject.SetActive(false);
            transform.Find("bar/bar_bg2").gameObject.SetActive(true);
        }
        else if (type == SPR_BG_TYPE.LONG)                      //如果是2的长箭头滚动条 加载长按钮组件和滚动区域
        {
            transform.Find("items").gameObject.SetActive(false);
            transform.Find("items2").gameObject.SetActive(true);

            m_uiLabelTitle = transform.Find("items2/ScrollView/title").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont(m_uiLabelTitle, 2, Color.black, "FZHTJW");
            m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;


            m_uiLabelContent1 = transform.Find("items2/ScrollView/content").GetComponent<UILabel>();              //设置层的标题  
            m_uiLabelContent2 = transform.Find("items2/ScrollView/content_pic/content").GetComponent<UILabel>();  //设置层的内容
            setLbl2(m_uiLabelContent1);
            setLbl2(m_uiLabelContent2);

            m_uiSprIcon = transform.Find("items2/ScrollView/content_pic/pic_icon").GetComponent<UISprite>();
            //设置图标贴图
            UIAtlas uiAtlas = UICommon.GetAssetFromDict("Icons/Common/Events_Atlas").GetComponent<UIAtlas>();
            m_uiSprIcon.atlas = uiAtlas;

            transform.Find("bar/bar_bg").gameObject.SetActive(true);
            transform.Find("bar/bar_bg2").gameObject.SetActive(false);
        }

        // Read by Update to choose which scroll view and which track length to use, and by
        // InitContentData to shorten the long scroll range.
        m_ScrvType = type;
    }

    /// <summary>
    /// 初始化浏览内容，进来和每次点击按钮的时候都会调用。
    /// </summary>
    void InitContentData()
    {
        // m_uiScrv always points at the short pane and is never rebound, so both panes are reset
        // here no matter which layout follows.
        m_uiScrv.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        m_uiScrv.transform.localPosition = m_uiScrvPos;

        PELVATIA_Notice notice = m_Notices[m_BtnIndex];

        //各种红点需求处理
        UIPoint.CreateIdObj(notice.id);
        // The first time an announcement or chat notice is shown, its id is saved under
        // "UI_Notice" as "old".
        if (notice.type == (int)UIPoint.HintType.HINT_ANOUCEMENT ||
            notice.type == (int)UIPoint.HintType.HINT_CHATBOX)
        {
            string strValue = GameSetting.GetValue("UI_Notice", notice.id.ToString());
            if (strValue == null)
            {
                GameSetting.SetValue("UI_Notice", notice.id.ToString(), "old", true); //如果第一次显示需要记录
            }
        }

        m_uiScrvBig.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        m_uiScrvBig.transform.localPosition = m_uiScrvBigPos;

        if (notice.type == (int)UIPoint.HintType.HINT_ANOUCEMENT)                                       //公告
        {
            switchSprBg(SPR_BG_TYPE.LONG);
        }
        else if (notice.type == (int)UIPoint.HintType.HINT_CHATBOX)                                     //如果是聊天区
        {
            switchSprBg(SPR_BG_TYPE.LONG);
        }
        else if (notice.type == (int)UIPoint.HintType.HINT_NOTICE || notice.type == (int)UIPoint.HintType.HINT_EVENT)   //如果是活动
        {
            // A notice or event whose reward is already claimed gets the long layout; an unclaimed
            // one gets the short layout, which leaves room for the claim button row.
            if (PlayerData.GetFlagByKeyAndId(notice.type - 2, notice.id)) //如果玩家不是第首次领取公告中的礼包
            {
                switchSprBg(SPR_BG_TYPE.LONG);              //大背景图
            }
            else
            {
                switchSprBg(SPR_BG_TYPE.SHORT);             //小背景图
            }
        }
        else
        {
            switchSprBg(SPR_BG_TYPE.LONG);                  //大背景图
        }

        m_uiLabelTitle.text = notice.title;

        m_uiLabelContent1.gameObject.SetActive(false);
        m_uiLabelContent2.transform.parent.gameObject.SetActive(false);
        m_uiSprIcon.gameObject.SetActive(false);

        // A notice with no picture shows only content1; one with a picture shows the content_pic
        // group with its sprite set by name from pic.
        if (notice.pic.Equals(string.Empty))
        {
            m_uiLabelContent1.gameObject.SetActive(true);
            m_uiLabelContent1.text = notice.content;
            // Changing the pivot to Bottom keeps the label in place but moves its transform to the
            // bottom edge, so localPosition.y reads that edge before the pivot goes back to
            // TopLeft. For example, a bottom edge at y=-300 gives an offset of 300-184=116, while
            // any edge above -184 gives 0.
            m_uiLabelContent1.pivot = UIWidget.Pivot.Bottom;
            m_uiScrvMaxOffset = Mathf.Max(0, -m_uiLabelContent1.transform.localPosition.y - 184);
            m_uiLabelContent1.pivot = UIWidget.Pivot.TopLeft;
        }
        else
        {
            m_uiLabelContent2.transform.parent.gameObject.SetActive(true);

            m_uiLabelContent2.text = notice.content;
            m_uiSprIcon.gameObject.SetActive(true);
            m_uiSprIcon.spriteName = notice.pic;
            m_uiLabelContent2.pivot = UIWidget.Pivot.Bottom;
            // The label sits inside content_pic, so the parent's y is added to get the bottom edge
            // in pane space. For example, -250 plus -100 gives 350-185=165.
            m_uiScrvMaxOffset = Mathf.Max(0, -(m_uiLabelContent2.transform.localPosition.y + m_uiLabelContent2.transform.parent.localPosition.y) - 185);
            m_uiLabelContent2.pivot = UIWidget.Pivot.TopLeft;
        }

        // When the content fits, the whole bar is hidden and Update skips moving it.
        if (m_uiScrvMaxOffset == 0)
        {
            m_uiSprBar.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_uiSprBar.transform.parent.gameObject.SetActive(true);

            // The long pane scrolls 38 units less, so 116 becomes 78.
            if (m_ScrvType == SPR_BG_TYPE.LONG)
            {
                m_uiScrvMaxOffset -= SCROLL_VIEW_OFFSET_Y;
            }
        }

        // The button row is first reset to its default state (known button visible and enabled,
        // white text, go button hidden), then each notice type hides or changes parts of it.
        transform.Find("btn").gameObject.SetActive(true);           //将资讯按钮显示出来

        transform.Find("btn/daily").gameObject.SetActive(true);
        transform.Find("btn/daily/daily").gameObject.SetActive(true);

        transform.Find("btn/go_btn").gameObject.SetActive(false);
        transform.Find("btn/kown_btn").gameObject.SetActive(true);
        m_BtnKnown.GetComponent<UIButton>().isEnabled = true;
        m_uiLabelGo.color = Color.white;

        if (notice.type == (int)UIPoint.HintType.HINT_ANOUCEMENT)                                       //公告
        {
            transform.Find("btn").gameObject.SetActive(false);
        }
        else if (notice.type == (int)UIPoint.HintType.HINT_CHATBOX)                                     //如果是聊天区
        {
            transform.Find("btn/daily").gameObject.SetActive(false);
            transform.Find("btn/kown_btn").gameObject.SetActive(false);
            m_uiLabelGo.text = string.Empty;
        }
        else if (notice.type == (int)UIPoint.HintType.HINT_NOTICE || notice.type == (int)UIPoint.HintType.HINT_EVENT)   //如果是活动
        {
            if (PlayerData.GetFlagByKeyAndId(notice.type - 2, notice.id)) //如果玩家不是第首次领取公告中的礼包
            {
                if (notice.type == (int)UIPoint.HintType.HINT_NOTICE)
                {
                    transform.Find("btn").gameObject.SetActive(false);            //将资讯按钮隐藏
                }
                else if (notice.type == (int)UIPoint.HintType.HINT_EVENT)
                {
                    m_BtnKnown.GetComponent<UIButton>().isEnabled = false;
                    m_uiLabelGo.color = Color.gray;
                }
            }
            if (notice.type == (int)UIPoint.HintType.HINT_NOTICE)
            {
                transform.Find("btn/daily/daily").gameObject.SetActive(false);
            }

            transform.Find("btn/go_btn").gameObject.SetActive(false);
            m_uiLabelGo.text = GameData.GetLocalText("UI_Notice", "iKnow");
            transform.Find("btn/daily/gold_pic").gameObject.SetActive(false);
            transform.Find("btn/daily/diamond_pic").gameObject.SetActive(false);
            transform.Find("btn/daily/jade_pic").gameObject.SetActive(false);
            // These two types must carry at least one item, since items[0] is read with no check.
            // Its id turns on one of the three icons (50002, 50003 or 50005), and its count fills
            // the reward label.
            if (notice.items[0].id == 50002)
            {
                transform.Find("btn/daily/gold_pic").gameObject.SetActive(true);
            }
            else if (notice.items[0].id == 50003)
            {
                transform.Find("btn/daily/diamond_pic").gameObject.SetActive(true);
            }
            else if (notice.items[0].id == 50005)
            {
                transform.Find("btn/daily/jade_pic").gameObject.SetActive(true);
            }
            m_uiLabelGold.text = notice.items[0].count.ToString();
        }
    }

    /// <summary>
    /// Finds which clone was clicked, masks the old tab, unmasks the new one and redraws the
    /// content. Clicking the tab already selected also redraws it.
    /// </summary>
    void btnClick(GameObject go)                                //判断当前点击的按钮是哪个按钮 同时改变BG的背景颜色
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            if (m_ItemObjs[i] == go)
            {
                m_ItemObjs[m_BtnIndex].transform.Find("heipian").gameObject.SetActive(true);
                setBtnLightSwitch(m_BtnIndex, BTN_PAGE_LIGHT_SWITCH.LIGHT_OFF);
                m_BtnIndex = i;
                m_ItemObjs[m_BtnIndex].transform.Find("heipian").gameObject.SetActive(false);
                setBtnLightSwitch(m_BtnIndex, BTN_PAGE_LIGHT_SWITCH.LIGHT_ON);
                InitContentData();
            }
        }
    }

    //排序方法
    int sortedFunc(PELVATIA_Notice item1, PELVATIA_Notice item2)
    {
        // Lower priority values come first: priorities 3, 1, 2 end up in the order 1, 2, 3.
        // List.Sort is not stable, so equal priorities may come out in any order.
        if (item1.priority > item2.priority)
        {
            return 1;
        }
        else if (item1.priority < item2.priority)
        {
            return -1;
        }
        return 0;
    }

    void CloseNoticeAndMainUI()
    {
        // Adds the main UI as the last UI before destroying the main UI and then this panel.
        UIManager.AddLastUI<UI_MainUI>();
        UIManager.DestroyMainUI();
        UIManager.DestroyNotice();
    }

    void CloseNoticeAndMyPlayerInfo()
    {
        // Destroys the player info panel before this one.
        UIManager.DestroyMyPlayerInfo();
        UIManager.DestroyNotice();
    }


    enum SPR_BG_TYPE : int
    {
        SHORT = 0,
        LONG = 1,
    }

    /// <summary>
    /// Size and maximum bar height for one scroll layout, both starting at zero.
    /// </summary>
    class CScrollViewParam
    {
        public Vector2 m_Size;
        public int m_BarHeightMax;
        public CScrollViewParam()
        {
            m_Size = new Vector2();
            m_BarHeightMax = 0;
        }
    }
}
