/*
 * Runs a four-page friend screen: the player's friends, recommended players, incoming friend
 * applications, and a page of KK friends. HTTP commands fetch each list, and InitData (pages 0 to
 * 2) or initData (page 3) redraws the screen from it. BtnClick is the one click handler, and it
 * dispatches by comparing the clicked object with stored buttons. The static m_FriendsList keeps
 * the first three lists across instances, and m_BtnIndex picks which one is shown. Long lists on
 * pages 0 to 2 keep only a window of rows alive, which Update moves as the view scrolls. The KK
 * page instead reuses a pool of six rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// <summary>
/// Every transform.Find path below is relative to this component's object, so renaming or moving a
/// prefab child makes the matching lookup return null and the next member access throw, most of
/// them inside Awake.
/// </summary>
public class UI_Friend : MonoBehaviour
{
    /// <summary>
    /// Each inner list holds two objects, indexed by BTN_PAGE_LIGHT_SWITCH: LIGHT_OFF is 0 and
    /// LIGHT_ON is 1. setBtnLightSwitch reads this list and does nothing for a page index at or
    /// beyond its count.
    /// </summary>
    List<List<GameObject>> m_BtnPageLightList = new List<List<GameObject>>();
    GameObject m_BtnBack;
    UIScrollView m_uiScrv;
    /// <summary>
    /// Local position of the scroll view as captured in Awake. InitData writes it back, together
    /// with a zero clip offset, to return the list to its top.
    /// </summary>
    Vector3 m_ScrvPosition;

    /// <summary>
    /// After initStuff runs, this is the same list object as m_FriendsList[m_BtnIndex]. Remove or
    /// Add on it therefore also changes the cached list for the current page.
    /// </summary>
    List<PELVATIA_FriendInfo> m_Friends = new List<PELVATIA_FriendInfo>();
    /// <summary>
    /// Hidden template row. Every visible row is a clone placed at the template's position plus i
    /// times m_OffsetY.
    /// </summary>
    GameObject m_ItemObj;
    UILabel m_uiLabelFriendNum;
    UILabel m_uiLabelMyId;
    int m_SceenItemCount = 6;
    /// <summary>
    /// Number of rows kept alive at once on pages 0 to 2. A list longer than this turns on windowed
    /// row creation, which Update drives.
    /// </summary>
    public static int ITEM_SHOW_MAX = 8;
    /// <summary>
    /// Buttons per row, used as the CButtonBase array size. Slot 0 is the "go" button, slot 1 the
    /// "get" button and slot 2 the icon.
    /// </summary>
    public static int ITEM_BTN_MAX = 3;
    /// <summary>
    /// Evaluated once when the component is created, from the player's level at that moment. It is
    /// shown as the denominator of the friend count label.
    /// </summary>
    private int m_FriendMax = HeroWrapper.GetFriendMaxByLv(HeroWrapper.Player.level);

    GameObject m_BtnRefresh;
    GameObject m_BtnSearch;
    GameObject m_BtnOneKeyGet;
    GameObject m_OneKeyPoint;
    GameObject m_BtnOneKeyGive;
    UILabel m_uiLabelOneKeyGive;
    GameObject m_BtnRefuseAll;
    GameObject m_BtnHelp;

    List<GameObject> m_TopUIPanel = new List<GameObject>();

    List<GameObject> m_FriendPageList;
    List<GameObject> m_BtnPageList;
    List<GameObject> m_BottomBtnList;

    List<GameObject> m_BtnGiveList;
    List<GameObject> m_BtnAgreeList;
    List<GameObject> m_BtnRefuseList;
    List<GameObject> m_BtnApplyList;
    
    /// <summary>
    /// Static, so it outlives this component. Awake fills it with three null slots only the first
    /// time. A null slot means that page has not been fetched yet, and BtnClick uses that to decide
    /// whether page 1 needs a request.
    /// </summary>
    public static List<List<PELVATIA_FriendInfo>> m_FriendsList; //0 - my friends 1 - recommand friends 2 - friend apply list
    /// <summary>
    /// Ids of friends already sent a gift. Page 0 rows and IsGiveAll read it, gift actions append
    /// to it, and OnDestroy copies it back into PlayerData.
    /// </summary>
    static List<int> m_GiftList;
    /// <summary>
    /// Count of gifts waiting to be collected on page 0. The one-key get button sends a request
    /// only while it is above zero.
    /// </summary>
    static int m_GiftCount;
    /// <summary>
    /// Count of applications not yet refused. It sets PlayerData.ApplyFriendState to 1 when
    /// positive and to 0 otherwise.
    /// </summary>
    static int m_ApplyCount;
    /// <summary>
    /// One slot per entry of m_Friends, in the same order as m_ButtonBaseList for the current page.
    /// A null slot is a row that is not instantiated at the moment.
    /// </summary>
    List<GameObject> m_ItemObjs;
    List<GameObject> m_SortItemObjs;
    List<List<GameObject>> m_StarObjsList;

    /// <summary>
    /// One caption per tab. Its length, four, sets how many tab buttons initBtnTypeList clones, and
    /// a tab's position equals the page index stored in m_BtnIndex.
    /// </summary>
    string[] pageDes = new string[4] {
        GameData.GetLocalText("UI_Friend", "myFriend"),
        GameData.GetLocalText("UI_Friend", "addFriend"),
        GameData.GetLocalText("UI_Friend", "applyForFriend"),
        GameData.GetLocalText("UI_Friend", "KaKaoFriend")};

    /// <summary>
    /// The values double as indices into each inner list of m_BtnPageLightList.
    /// </summary>
    enum BTN_PAGE_LIGHT_SWITCH
    {
        LIGHT_OFF = 0,
        LIGHT_ON = 1,
    }

    /// <summary>
    /// Shows exactly one of the page's two objects: the LIGHT_ON object when status is LIGHT_ON,
    /// otherwise the LIGHT_OFF object.
    /// </summary>
    void setBtnLightSwitch(int index, BTN_PAGE_LIGHT_SWITCH status)
    {
        if (m_BtnPageLightList.Count() > index)
        {
            if (status == BTN_PAGE_LIGHT_SWITCH.LIGHT_ON)
            {
                m_BtnPageLightList[index][(int)BTN_PAGE_LIGHT_SWITCH.LIGHT_OFF].SetActive(false);
                m_BtnPageLightList[index][(int)BTN_PAGE_LIGHT_SWITCH.LIGHT_ON].SetActive(true);
            }
            else
            {
                m_BtnPageLightList[index][(int)BTN_PAGE_LIGHT_SWITCH.LIGHT_OFF].SetActive(true);
                m_BtnPageLightList[index][(int)BTN_PAGE_LIGHT_SWITCH.LIGHT_ON].SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// True from startColdCountdown until endColdCountdown. BtnClick refuses a refresh while it is
    /// true.
    /// </summary>
    bool IsStartColdCountdown()
    {
        return m_bStartColdCountdown;
    }

    /// <summary>
    /// The action a row button triggers in BtnClick. NONE, SENDSTR_DONE and REFUSE_DONE are matched
    /// there but only log, so setting a slot to one of them makes that button inert.
    /// </summary>
    public enum ITEM_BTN_TYPE
    {
        NONE = 0,
        VIEW,
        SENDSTR,
        SENDSTR_DONE,
        APPLY,
        AGREE,
        REFUSE,
        REFUSE_DONE,
        MAX,
    };

    /// <summary>
    /// Per-row record that pairs each of the ITEM_BTN_MAX slots with its clickable object and its
    /// action. BtnClick finds the clicked row by comparing the clicked object with GetBtnObj for
    /// every slot.
    /// </summary>
    public class CButtonBase
    {
        ITEM_BTN_TYPE[] m_BtnItemType = new ITEM_BTN_TYPE[ITEM_BTN_MAX];
        GameObject[] m_BtnObj = new GameObject[ITEM_BTN_MAX];

        public ITEM_BTN_TYPE GetBtnType(int index) {
            return m_BtnItemType[index];
        }
        public void SetBtnType(int index, ITEM_BTN_TYPE type) {
            m_BtnItemType[index] = type;
        }
        public GameObject GetBtnObj(int index) {
            return m_BtnObj[index];
        }
        public void SetBtnObj(int index, GameObject obj) {
            m_BtnObj[index] = obj;
        }
    };

    /// <summary>
    /// One inner list per page 0 to 2, kept parallel to m_ItemObjs. An entry is null wherever its
    /// row is not instantiated. Page 3 has no inner list.
    /// </summary>
    private List<List<CButtonBase>> m_ButtonBaseList = new List<List<CButtonBase>>();

    /// <summary>
    /// A negative time means the cooldown is over: the refresh button gets the yellow sprite and
    /// the normal caption. Otherwise it gets the dark sprite and a caption with the rounded seconds
    /// left, so 3.4 shows as 3.
    /// </summary>
    void updateColdCountdownButton(float time)
    {
        if (time < 0.0f)
        {
            m_BtnRefresh.GetComponent<UIButton>().normalSprite = "yellow_btn@button";
            transform.Find("uicom/refresh_and_search/refresh_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Friend", "refreshPlayer");
        }
        else
        {
            m_BtnRefresh.GetComponent<UIButton>().normalSprite = "hei1_btn@button";
            transform.Find("uicom/refresh_and_search/refresh_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Friend", "coldCountdown"), Mathf.RoundToInt(time));
        }
    }

    /// <summary>
    /// Time.realtimeSinceStartup at the moment the cooldown began.
    /// </summary>
    float m_ColdCountdown;
    bool m_bStartColdCountdown = false;
    /// <summary>
    /// Cooldown length in seconds.
    /// </summary>
    float COLD_COUNT_DOWN = 5.0f;

    /// <summary>
    /// Uses realtimeSinceStartup, so the cooldown is not affected by Time.timeScale. The button
    /// shows the full five seconds at once instead of waiting for the next Update.
    /// </summary>
    void startColdCountdown()
    {
        m_ColdCountdown = Time.realtimeSinceStartup;
        m_bStartColdCountdown = true;
        updateColdCountdownButton(COLD_COUNT_DOWN);
    }

    /// <summary>
    /// Called every frame from Update. For example, with a start at 100.0 the button reads 5 − 2.6
    /// = 2.4, shown as 2, at 102.6, and the cooldown ends at the first frame at or after 105.0.
    /// </summary>
    void updateColdCountdown()
    {
        if (m_bStartColdCountdown)
        {
            float time = Time.realtimeSinceStartup;
            if (time - m_ColdCountdown >= COLD_COUNT_DOWN)
            {
                endColdCountdown();
            }
            else
            {
                updateColdCountdownButton(COLD_COUNT_DOWN - (time - m_ColdCountdown));
            }
        }
    }

    /// <summary>
    /// Passes −1 so updateColdCountdownButton restores the ready look.
    /// </summary>
    void endColdCountdown()
    {
        m_ColdCountdown = Time.realtimeSinceStartup;
        m_bStartColdCountdown = false;
        updateColdCountdownButton(-1.0f);
    }

    /// <summary>
    /// obj is a tab's "anniu" child. Its sibling "anniu_di" is the selected look, so true shows the
    /// selected look and hides the normal button, and false does the reverse.
    /// </summary>
    void switchBtnOnOff(GameObject obj, bool flag)
    {
        obj.transform.parent.Find("anniu_di").gameObject.SetActive(flag);
        obj.transform.parent.Find("anniu").gameObject.SetActive(!flag);
    }

    GameObject m_LastBtn;
    /// <summary>
    /// Keeps exactly one tab highlighted: the previous tab is switched back first, then the new one
    /// is switched on and remembered. An index past the tab list logs and returns, leaving the old
    /// highlight in place.
    /// </summary>
    void updateBtn(int btnIndex)
    {
        if (m_BtnPageList.Count <= btnIndex)
        {
            Debug.LogError("btn overflow");
            return;
        }

        if (m_LastBtn != null)
        {
            switchBtnOnOff(m_LastBtn, false);
        }

        switchBtnOnOff(m_BtnPageList[btnIndex], true);
        m_LastBtn = m_BtnPageList[btnIndex];
    }

    /// <summary>
    /// Builds the tab row from a hidden template. Tab i is placed at the template's position plus i
    /// times the gap between the template and the "pos1" marker, so tab 2 sits two gaps away. Each
    /// tab's "anniu" child goes into m_BtnPageList in order, which makes its list index equal to
    /// its page index. Awake must create m_BtnPageList before calling this.
    /// </summary>
    void initBtnTypeList()
    {
        GameObject typeItemObj = transform.Find("uicom/tag/myfriend").gameObject;
        // The template stays hidden so that only the clones are visible.
        typeItemObj.SetActive(false);

        Vector3 offset = transform.Find("uicom/tag/pos1").localPosition - typeItemObj.transform.localPosition;

        if (typeItemObj == null)
        {
            Debug.LogError("m_TypeItemObj is null");
        }

        for (int i = 0; i < pageDes.Length; i++)
        {
            // The clones are activated one by one because they are copied from the now-inactive
            // template.
            GameObject btnItem = createObj(typeItemObj, i * offset);
            btnItem.SetActive(true);
            btnItem.name = "BtnType" + i;

            UILabel lbl = btnItem.transform.Find("myfriend_lbl").GetComponent<UILabel>();
            lbl.text = pageDes[i];
            NGuiHelper.NGuiRebindFont(lbl.transform, "Fonts/FZYHJT");

            GameObject btn = btnItem.transform.Find("anniu").gameObject;
            // Every tab starts with the normal look and its "point" marker hidden. updateBtn
            // applies the highlight later, when a page is shown.
            btnItem.transform.Find("anniu_di").gameObject.SetActive(false);
            btnItem.transform.Find("point").gameObject.SetActive(false);

            // Tabs share BtnClick with every other button. BtnClick tells them apart by finding
            // the object in m_BtnPageList.
            UIEventListener.Get(btn).onClick = BtnClick;
            m_BtnPageList.Add(btn);
        }
    }
    #region ui_init
    /// <summary>
    /// With the defaults, a label is anchored on its left edge and grows to the right as its text
    /// changes. The row labels are set up this way before any row is cloned.
    /// </summary>
    void setLblStyle(UILabel lbl, UIWidget.Pivot pivot = UIWidget.Pivot.Left, UILabel.Overflow overflow = UILabel.Overflow.ResizeFreely, NGUIText.Alignment align = NGUIText.Alignment.Left)
    {
        lbl.pivot = pivot;
        lbl.overflowMethod = overflow;
        lbl.alignment = align;
    }

    /// <summary>
    /// Looks up every child by path, captures positions and spacings, and wires the fixed buttons.
    /// It also creates the lists that the later calls depend on: the tab list before
    /// initBtnTypeList, the row lists, and the static cache on first use. InitData can therefore
    /// run only after Awake.
    /// </summary>
    void Awake()
    {
		// Anchors the back button, the title tag and the help button to the screen, relative to
		// this UI.
		UICommon.SetAnchorPosByScreen(new System.Collections.Generic.List<UIAnchor>() {
			this.transform.Find("back").gameObject.GetComponent<UIAnchor>(),
			this.transform.Find("friend_tag").gameObject.GetComponent<UIAnchor>(),
			this.transform.Find("guide").gameObject.GetComponent<UIAnchor>()
		}, this.gameObject);
    
        UIManager.CreateUIBg(-1, gameObject, 1.0f);

        // 1 background 2 button 3 tag

        // 1 background
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        UILabel uiLabelTag = transform.Find("friend_tag/friend_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLabelTag, 2, Color.black, "FZHTJW");

        //regulation
        m_BtnHelp = transform.Find("guide/guide_btn").gameObject;
        UIEventListener.Get(m_BtnHelp).onClick = clickBtnWiki;

        // 2 position
        m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        // Saved so that InitData can return the list to its starting position.
        m_ScrvPosition = m_uiScrv.transform.localPosition;

        // The KK page has its own scroll view and a hidden template row. m_KKDeltaY is the
        // vertical gap from the template to its "pos1" marker. m_KKY1 and m_KKY2 are the recycling
        // limits checked in refreshKKFriendIconList. With the template at y 0 and a gap of −100,
        // the rows sit at 0 to −500 and the limits are 150 and −550.
        m_uiKKScrv = transform.Find("kakaoview/items/ScrollView").GetComponent<UIScrollView>();
        m_KKScrvPosition = m_uiKKScrv.transform.localPosition;
        m_KKObj = m_uiKKScrv.transform.Find("item").gameObject;
        m_KKObj.SetActive(false);
        m_KKDeltaY = m_uiKKScrv.transform.Find("pos1").localPosition.y - m_KKObj.transform.localPosition.y;
        m_KKY1 = m_KKObj.transform.localPosition.y - m_KKDeltaY * 1.5f;
        m_KKY2 = m_KKObj.transform.localPosition.y + 5.5f * m_KKDeltaY;
        m_uiKKScrv.movement = UIScrollView.Movement.Vertical;
        // The three slot positions of a KK row's buttons, taken from the template. setKKIcon moves
        // the gift and view buttons between these slots depending on whether the apply button is
        // shown.
        m_ObjBtnPos1 = m_KKObj.transform.Find("chakan").localPosition;
        m_ObjBtnPos2 = m_KKObj.transform.Find("yicengsong").localPosition;
        m_ObjBtnPos3 = m_KKObj.transform.Find("shenqinghaoyou").localPosition;

        // Opens the KK invite dialog from a button outside both scroll views.
        UIEventListener.Get(transform.Find("yoaqing_btn/but_hua").gameObject).onClick = OpenKKInvite;


        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_ItemObj = m_uiScrv.transform.Find("item").gameObject;

        // The drag component is added to the template before any row is cloned, so every clone
        // inherits it and dragging a row scrolls the list.
        m_ItemObj.transform.Find("bg2").gameObject.AddComponent<UIDragScrollView>().scrollView = m_uiScrv;
        // The hidden go button, the hidden fight power and the label styles are also set on the
        // template so that every clone starts in this state.
        m_ItemObj.transform.Find("go/hei_btn").gameObject.SetActive(false);
        m_ItemObj.transform.Find("fightPower").gameObject.SetActive(false);
        setLblStyle(m_ItemObj.transform.Find("vip_lbl").GetComponent<UILabel>());
        setLblStyle(m_ItemObj.transform.Find("haoyouID_lbl").GetComponent<UILabel>());
        setLblStyle(m_ItemObj.transform.Find("name_lbl").GetComponent<UILabel>());


        m_ItemObj.SetActive(false);
        // Offset from the template row to the next row position. Row i sits at i times this
        // vector, and Update divides the clip offset by its y to find the first visible row.
        m_OffsetY = m_uiScrv.transform.Find("pos1").localPosition - m_ItemObj.transform.localPosition;

        m_uiLabelFriendNum = transform.Find("uicom/friendnumber/friend_number_lbl").GetComponent<UILabel>();
        UILabel uiLabelFriendNumTag = transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>();
        m_uiLabelMyId = transform.Find("uicom/myID/myID_lbl").GetComponent<UILabel>();
        // This text is captured in m_OldStr1 at the end of Awake, so InitData can restore it after
        // the KK page has changed the header.
        m_uiLabelMyId.text = GameData.GetLocalText("UI_Friend", "myId") + PlayerData.PID;

        UILabel lbl = transform.Find("items/ScrollView/item/fightPower/power_tag_lbl").GetComponent<UILabel>();
        lbl.gameObject.SetActive(false);

        // Only the yellow refresh button is used. The cooldown state is shown by swapping that
        // button's normalSprite instead of switching to the dark button.
        transform.Find("uicom/refresh_and_search/hei1_btn").gameObject.SetActive(false);
        m_BtnRefresh = transform.Find("uicom/refresh_and_search/yellow_btn").gameObject;
        UIEventListener.Get(m_BtnRefresh).onClick = BtnClick;
        UILabel uiLabelRefresh = transform.Find("uicom/refresh_and_search/refresh_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLabelRefresh, 2, Color.black, "FZHTJW");

        m_BtnSearch = transform.Find("uicom/refresh_and_search/green_btn").gameObject;
        UIEventListener.Get(m_BtnSearch).onClick = BtnClick;
        UILabel uiLabelSearch = transform.Find("uicom/refresh_and_search/search_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLabelSearch, 2, Color.black, "FZHTJW");
        

        m_BtnOneKeyGet = transform.Find("uicom/onekeyget/green_btn").gameObject;
        UIEventListener.Get(m_BtnOneKeyGet).onClick = BtnClick;
        UILabel uiLabelOneKeyGet = transform.Find("uicom/onekeyget/onekey_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLabelOneKeyGet, 2, Color.black, "FZHTJW");

        m_BtnOneKeyGive = transform.Find("uicom/onekeyget/yellow_btn").gameObject;
        UIEventListener.Get(m_BtnOneKeyGive).onClick = BtnClick;
        m_uiLabelOneKeyGive = transform.Find("uicom/onekeyget/give_lbl").GetComponent<UILabel>();

        // The refuse-all button belongs to the bottom group that is shown only on page 2.
        m_BtnRefuseAll = transform.Find("uicom/refuse/yellow_btn").gameObject;
        UIEventListener.Get(m_BtnRefuseAll).onClick = BtnClick;
        UILabel uiLabelRefuseAll = transform.Find("uicom/refuse/refuse_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLabelRefuseAll, 2, Color.black, "FZHTJW");

        // Bottom button groups in page order: page 0 gets one-key get and give, page 1 gets
        // refresh and search, page 2 gets refuse-all. All are hidden here until a page's data is
        // shown.
        m_BottomBtnList = new List<GameObject>();
        m_BottomBtnList.Add(transform.Find("uicom/onekeyget").gameObject);
        m_BottomBtnList.Add(transform.Find("uicom/refresh_and_search").gameObject);
        m_BottomBtnList.Add(transform.Find("uicom/refuse").gameObject);

        foreach (GameObject obj in m_BottomBtnList)
        {
            obj.SetActive(false);

        }

        // 3 tag
        GameObject typeItemObj = transform.Find("uicom/tag/myfriend").gameObject;
        Vector3 offset = new Vector3(transform.Find("uicom/tag/pos1").localPosition.x - typeItemObj.transform.localPosition.x, 0, 0);

        m_FriendPageList = new List<GameObject>();
        m_BtnPageList = new List<GameObject>();

        List<UILabel> lblList = new List<UILabel>();
        // Must come after m_BtnPageList is created above, since initBtnTypeList appends the tab
        // buttons to it.
        initBtnTypeList();


        m_ItemObjs = new List<GameObject>();
        m_SortItemObjs = new List<GameObject>();
        m_StarObjsList = new List<List<GameObject>>();

        // item btn list
        m_BtnGiveList = new List<GameObject>();
        m_BtnAgreeList = new List<GameObject>();
        m_BtnRefuseList = new List<GameObject>();
        m_BtnApplyList = new List<GameObject>();

        // Created only when no earlier instance has done so, so a later visit still finds the
        // previous recommended and application lists in their slots.
        if (m_FriendsList == null)
        {
            m_FriendsList = new List<List<PELVATIA_FriendInfo>>();
            m_FriendsList.Add(null);
            m_FriendsList.Add(null);
            m_FriendsList.Add(null);
        }
        // m_ButtonBaseList starts empty for each new instance, so three inner lists for pages 0 to
        // 2 are always built here. BtnClick reads them only while m_BtnIndex is below 3.
        if (m_ButtonBaseList.Count == 0)
        {
            m_ButtonBaseList = new List<List<CButtonBase>>();
            for (int i = 0; i < 3; i++)
            {
                m_ButtonBaseList.Add(new List<CButtonBase>());
            }
        }

        // Snapshots of the two header texts, which initData overwrites for the KK page and
        // InitData writes back.
        m_OldStr1 = transform.Find("uicom/myID/myID_lbl").GetComponent<UILabel>().text;
        m_OldStr2 = transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Builds one invite entry per friend in PlayerData.InvitedableFriends.AllFriend, or none when
    /// that array is null, plus one reward entry per configured invite reward. It passes these and
    /// the two invite counters from PlayerData.MyFriendList to the invite dialog.
    /// </summary>
    public static void OpenKKInvite(GameObject _obj)
    {
        List<InviteData> _list = new List<InviteData>();
        for (int i = 0; PlayerData.InvitedableFriends.AllFriend != null && i < PlayerData.InvitedableFriends.AllFriend.Length; i++)
        {
            _list.Add(InviteData.CreateData(PlayerData.InvitedableFriends.AllFriend[i]));
        }

        List<RewardData> _rewardList = new List<RewardData>();
        List<tbl_KK_InviteReward> _KKRewardList = GameData.GetKKInviteReward();
        for (int i = 0; i < _KKRewardList.Count; i++)
        {
            _rewardList.Add(RewardData.CreateData(_KKRewardList[i]));
        }

        UI_InviteKKFriend.CreateKKInvite(_list, _rewardList, PlayerData.MyFriendList.KKTdInviteNum, PlayerData.MyFriendList.KKInviteNum);
    }

    /// <summary>
    /// Measures the world x a row would have at slot index by creating a temporary clone, reading
    /// its world position and destroying it again.
    /// </summary>
    float GetObjPosX(int index)
    {
        GameObject go = Instantiate(m_ItemObj);
        go.transform.parent = m_ItemObj.transform.parent;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(m_OffsetX, 0, 0);
        float posX = go.transform.position.x;
        Destroy(go);
        return posX;
    }

    /// <summary>
    /// Clones obj under the same parent. Assigning transform.parent keeps world scale, so the local
    /// scale is reset to 1 afterwards. The clone is placed at obj's local position plus pos.
    /// </summary>
    GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject item = Instantiate(obj);
        item.transform.parent = obj.transform.parent;
        item.transform.localScale = new Vector3(1, 1, 1);
        item.transform.localPosition = obj.transform.localPosition + pos;
        return item;
    }
    #endregion

    /// <summary>
    /// Hides the town scene while this screen is open. OnDestroy shows it again.
    /// </summary>
    void Start()
    {
        UIManager.SetDepth(m_uiScrv.gameObject);

        UIManager.SetDepth(m_uiKKScrv.gameObject);

        Town_Manager.SceneCtrl.ShowScene(false);
    }

    /// <summary>
    /// First row of the live window. −1 means the whole list fits and windowing is off, so Update
    /// leaves the rows alone. initItemList sets it to 0 when the list is longer than ITEM_SHOW_MAX.
    /// </summary>
    int m_CurDispIndex = -1;
    /// <summary>
    /// Keeps rows alive only for indices index to index + ITEM_SHOW_MAX − 1. With 20 friends and
    /// index 3, rows 3 to 10 exist and the rest are null. A repeated index returns at once, so
    /// frames without scrolling do no work. Every newly created row gets a fresh CButtonBase and
    /// its three click handlers.
    /// </summary>
    void updateItem(int index)
    {
        if (index < 0 || index > m_Friends.Count)
        {
            Debug.LogError("updateItem overflow");
            return;
        }

        if (index == m_CurDispIndex)
        {
            return;
        }
        m_CurDispIndex = index;
        for (int i = 0; i < m_Friends.Count; i++)
        {
            // Rows outside the window are destroyed, along with their button entry.
            if (i < index || i >= index + ITEM_SHOW_MAX)
            {
                if (m_ItemObjs[i] != null)
                {
                    Destroy(m_ItemObjs[i]);
                    // Clearing the button entry makes BtnClick skip this row, since it checks each
                    // entry for null before comparing objects.
                    m_ButtonBaseList[m_BtnIndex][i] = null;
                    m_ItemObjs[i] = null;
                }
            }
            else if (m_ItemObjs[i] == null)
            {
                GameObject item = createObj(m_ItemObj, m_OffsetY * i);
                item.SetActive(true);
                item.name = "Item" + i;
                // The button entry is stored before updateFriendInfo runs because that method
                // writes button types into this same entry.
                m_ButtonBaseList[m_BtnIndex][i] = createCButtonBase(item, m_BtnIndex);
                updateFriendInfo(item, i);
                UIEventListener.Get(m_ButtonBaseList[m_BtnIndex][i].GetBtnObj(0)).onClick = BtnClick;
                UIEventListener.Get(m_ButtonBaseList[m_BtnIndex][i].GetBtnObj(1)).onClick = BtnClick;
                UIEventListener.Get(m_ButtonBaseList[m_BtnIndex][i].GetBtnObj(2)).onClick = BtnClick;
                m_ItemObjs[i] = item;
            }
        }
    }

    /// <summary>
    /// OnDestroy copies m_BtnIndex into the static BtnIndex. If it runs after this line, the next
    /// opening of the screen starts on page 0.
    /// </summary>
    void returnBack()
    {
        UIManager.ReturnLastUI(this, null);
        m_BtnIndex = 0;
    }

    /// <summary>
    /// Registers the escape-key callback again on every frame, then advances the refresh cooldown.
    /// While windowing is on, it maps a negative clip offset to a row index: −250 divided by a row
    /// step of −100 is 2.5, floored to 2, so the window starts at row 2. A positive offset, such as
    /// over-scrolling past the top, does not move the window.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_Friend>(() => { returnBack(); });
        // 冷却计时器
        updateColdCountdown();

        if (m_CurDispIndex >= 0)
        {
            if (m_uiScrv.GetComponent<UIPanel>().clipOffset.y < 0.0f)
            {
                int deltaIndex = Mathf.FloorToInt(m_uiScrv.GetComponent<UIPanel>().clipOffset.y / m_OffsetY.y);
                updateItem(deltaIndex);
            }
        }

        // Runs every frame on every page. With an empty pool the loop inside has nothing to do.
        refreshKKFriendIconList();
    }

    /// <summary>
    /// Entry point for opening the screen. It requests the player's friend list and, on success,
    /// loads the screen's resources. The data is stored in PlayerData and InitFriendListData is
    /// called only inside the load callback, after the screen exists. callback2 runs only when the
    /// server returns an error code, not when the request itself fails.
    /// </summary>
    public static void GoFriendUI(Action callback = null, Action callback2 = null)
    {
        HttpCmd cmd = HttpCmd.CmdGetMyFriendList();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_MyFriendListInfo rankInfo = GameJson.ToObject<PELVATIA_MyFriendListInfo>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                    {
                        PlayerData.MyFriendList = rankInfo;
                        PlayerData.LastGetMyFriendTime = Time.realtimeSinceStartup;
                        UIManager.GetFriend().InitFriendListData();

                        if (callback != null)
                        {
                            callback();
                        }
                    }));
                }
                else
                {
                    Debug.Log(rankInfo.err);
                    if (callback2 != null)
                    {
                        callback2();
                    }
                }
            }
        }));
    }

    //直接使用GoFriendUI2刷新好友信息，而隐藏好友界面
    public static void GoFriendUI2(Action callback = null)
    {
        HttpCmd cmd = HttpCmd.CmdGetMyFriendList();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {            
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_MyFriendListInfo rankInfo = GameJson.ToObject<PELVATIA_MyFriendListInfo>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    PlayerData.MyFriendList = rankInfo;
                    PlayerData.LastGetMyFriendTime = Time.realtimeSinceStartup;
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Current page: 0 is my friends, 1 recommended, 2 applications, 3 KK friends.
    /// </summary>
    int m_BtnIndex = 0;
    public int GetBtnIndex()
    {
        return m_BtnIndex;
    }
    /// <summary>
    /// Page remembered across instances. OnDestroy writes it and InitFriendListData reads it. A
    /// stored 0 leaves m_BtnIndex at its default.
    /// </summary>
    static int BtnIndex = 0;

    /// <summary>
    /// True when every shown friend's id is in m_GiftList. An empty list also gives true, so the
    /// one-key give button is greyed out when there are no friends.
    /// </summary>
    bool IsGiveAll()
    {
        for (int i = 0; i < m_Friends.Count; i++)
        {
            if (!m_GiftList.Contains(m_Friends[i].id))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Redraws the remembered page after GoFriendUI has stored fresh data. Page 0 copies the server
    /// arrays into lists, pages 1 and 2 use the static cache, and page 3 uses
    /// PlayerData.RegisteredFriends and the KK gift count.
    /// </summary>
    public void InitFriendListData()
    {

        if (BtnIndex != 0)
        {
            m_BtnIndex = BtnIndex;
        }

        PELVATIA_MyFriendListInfo rankInfo = PlayerData.MyFriendList;

        if (m_BtnIndex == 0)
        {
            InitData(rankInfo.Friends.ToList(), rankInfo.GiftList.ToList(), rankInfo.GiftCount, rankInfo.ApplyCount);
        }
        else if (m_BtnIndex == 1 || m_BtnIndex == 2)
        {
            InitData(m_FriendsList[m_BtnIndex]);
        }
        else if(m_BtnIndex == 3)
        {
            initData(PlayerData.RegisteredFriends, PlayerData.MyFriendList.KKGiftCount);
            
        }
    }


    #region recallback
    /// <summary>
    /// Another entry point that does the same as InitFriendListData.
    /// </summary>
    public void InitFriendListData2()
    {
        InitFriendListData();
    }
    #endregion


    /// <summary>
    /// Slot 0 is the go button, slot 1 the get button and slot 2 the icon. The icon gets a
    /// BoxCollider sized to its sprite so it can be clicked. The actions by page are: 0 is VIEW,
    /// SENDSTR, VIEW; 1 is VIEW, APPLY, VIEW; 2 is REFUSE, AGREE, VIEW. Any other page leaves all
    /// three at NONE. updateFriendInfo may later change slot 1, and slot 0 for refused
    /// applications.
    /// </summary>
    CButtonBase createCButtonBase(GameObject obj, int btnIndex)
    {
        CButtonBase buttonBase = new CButtonBase();

        buttonBase.SetBtnObj(1, obj.transform.Find("get/get_btn").gameObject);
        buttonBase.SetBtnObj(0, obj.transform.Find("go/yellow1_btn").gameObject);

        // all
        UISprite icon = obj.transform.Find("iconInfo/icon").GetComponent<UISprite>();
        obj.transform.Find("iconInfo/icon").gameObject.AddComponent<BoxCollider>().size = new Vector2(icon.width, icon.height);
        buttonBase.SetBtnObj(2, obj.transform.Find("iconInfo/icon").gameObject);

        // set type
        if (btnIndex == 0)
        {
            buttonBase.SetBtnType(0, ITEM_BTN_TYPE.VIEW);
            buttonBase.SetBtnType(1, ITEM_BTN_TYPE.SENDSTR);
            buttonBase.SetBtnType(2, ITEM_BTN_TYPE.VIEW);

        }
        else if (btnIndex == 1)
        {
            buttonBase.SetBtnType(0, ITEM_BTN_TYPE.VIEW);
            buttonBase.SetBtnType(1, ITEM_BTN_TYPE.APPLY);
            buttonBase.SetBtnType(2, ITEM_BTN_TYPE.VIEW);
        }
        else if (btnIndex == 2)
        {
            buttonBase.SetBtnType(0, ITEM_BTN_TYPE.REFUSE);
            buttonBase.SetBtnType(1, ITEM_BTN_TYPE.AGREE);
            buttonBase.SetBtnType(2, ITEM_BTN_TYPE.VIEW);
        }

        return buttonBase;
    }

    /// <summary>
    /// Destroys each object and then empties the list, so the list's count is 0 afterwards.
    /// </summary>
    void destroyGameobjectList(List<GameObject> objList)
    {
        if (objList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < objList.Count; i++)
        {
            Destroy(objList[i]);
        }
        objList.Clear();
    }

    /// <summary>
    /// Rebuilds the rows for the current list. The first min(count, ITEM_SHOW_MAX) rows are
    /// created, and the rest get null placeholders, so that m_ItemObjs and the button list both
    /// hold exactly m_Friends.Count entries. With 12 friends, rows 0 to 7 exist, 8 to 11 are null
    /// and m_CurDispIndex is 0. With 5 friends, all exist and it is −1.
    /// </summary>
    void initItemList(int btnIndex)
    {
        //list base
        m_ButtonBaseList[btnIndex].Clear();
        // item
        destroyGameobjectList(m_ItemObjs);
       
        
        int itemCount = m_Friends.Count > ITEM_SHOW_MAX ? ITEM_SHOW_MAX : m_Friends.Count;
        if (m_Friends.Count > ITEM_SHOW_MAX)
        {
            m_CurDispIndex = 0;
        }
        else
        {
            m_CurDispIndex = -1;
        }

        GameObject go = null;
        for (int i = 0; i < m_Friends.Count; i++)
        {
            // Placeholders keep the indices aligned, so updateItem can later fill slot i for
            // m_Friends[i].
            if (i >= itemCount)
            {
                go = null;

                m_ButtonBaseList[btnIndex].Add(null);
                m_ItemObjs.Add(go);
                continue;
            }
            go = createObj(m_ItemObj, m_OffsetY * i);
            go.SetActive(true);
            go.name = "Item" + i;
            // Added before updateFriendInfo runs, since updateFriendInfo sets button types through
            // m_ButtonBaseList[m_BtnIndex][index].
            m_ButtonBaseList[btnIndex].Add(createCButtonBase(go, btnIndex));
            updateFriendInfo(go, i);
            UIEventListener.Get(m_ButtonBaseList[btnIndex][i].GetBtnObj(0)).onClick = BtnClick;
            UIEventListener.Get(m_ButtonBaseList[btnIndex][i].GetBtnObj(1)).onClick = BtnClick;
            UIEventListener.Get(m_ButtonBaseList[btnIndex][i].GetBtnObj(2)).onClick = BtnClick;

            m_ItemObjs.Add(go);
        }
    }

    /// <summary>
    /// State for the highlighted search result shown by SetFriendData.
    /// </summary>
    UILabel m_uiLabelSearchName;
    string m_SearchName;
    string m_SearchId;

    /// <summary>
    /// Only a page 0 call that includes a gift list updates the gift and apply data and sorts the
    /// list. Redraw calls pass null, so they keep the earlier gift state and order. The list then
    /// becomes the page's cache entry and m_Friends. The count label always shows the size of
    /// m_FriendsList[0] over m_FriendMax, whatever page is current, so slot 0 must already be
    /// filled.
    /// </summary>
    void initStuff(List<PELVATIA_FriendInfo> Friends, List<int> GiftList = null, int GiftCount = 0, int ApplyCount = 0)
    {
        if (m_BtnIndex == 0 && GiftList != null)
        {            
            m_GiftList = GiftList;
            m_GiftCount = GiftCount;
            m_ApplyCount = ApplyCount;
            if (m_ApplyCount > 0)
            {
                PlayerData.ApplyFriendState = 1;
            }
            else
            {
                PlayerData.ApplyFriendState = 0;
            }
            // Sorting happens before the list is cached, so the cached page 0 list stays in
            // sortedFunc order.
            Friends.Sort(sortedFunc);
        }
        m_FriendsList[m_BtnIndex] = Friends;

        m_Friends = m_FriendsList[m_BtnIndex];

        m_uiLabelFriendNum.text = m_FriendsList[0].Count + "/" + m_FriendMax;

        // Shows only the bottom group that belongs to the current page.
        if (m_BtnIndex == 0)
        {
            transform.Find("uicom/onekeyget").gameObject.SetActive(true);
            transform.Find("uicom/refresh_and_search").gameObject.SetActive(false);
            transform.Find("uicom/refuse").gameObject.SetActive(false);

            // The give button is greyed and its UIButton disabled once everyone has a gift.
            // BtnClick checks that enabled flag before acting.
            if (IsGiveAll())
            {
                m_uiLabelOneKeyGive.color = Color.gray;
                m_BtnOneKeyGive.GetComponent<UIButton>().enabled = false;
                m_BtnOneKeyGive.transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                m_uiLabelOneKeyGive.color = Color.white;
                m_BtnOneKeyGive.GetComponent<UIButton>().enabled = true;
                m_BtnOneKeyGive.transform.Find("Background").GetComponent<UISprite>().color = Color.white;
            }

            NGuiHelper.SetLabelFont(m_uiLabelOneKeyGive, 2, Color.black, "FZHTJW");
        }
        else if (m_BtnIndex == 1)
        {
            transform.Find("uicom/onekeyget").gameObject.SetActive(false);
            transform.Find("uicom/refresh_and_search").gameObject.SetActive(true);
            transform.Find("uicom/refuse").gameObject.SetActive(false);
        }
        else if (m_BtnIndex == 2)
        {
            transform.Find("uicom/onekeyget").gameObject.SetActive(false);
            transform.Find("uicom/refresh_and_search").gameObject.SetActive(false);
            transform.Find("uicom/refuse").gameObject.SetActive(true);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////kkgame ui//////////////////////////////////////////
    GameObject m_KKObj;
    UIScrollView m_uiKKScrv;
    Vector3 m_KKScrvPosition;

    float m_KKDeltaY;

    KK_FriendInfoArr m_KKFriends;
    int m_DataIndex1;
    int m_DataIndex2;

    float m_KKY1;
    float m_KKY2;
    Vector3 m_KKObj1Y;
    Vector3 m_KKObj2Y;

    int m_KKGiftCount;
    int m_KKApplyCount;

    List<GameObject> m_KKObjList = new List<GameObject>();

    Vector3 m_ObjBtnPos1;
    Vector3 m_ObjBtnPos2;
    Vector3 m_ObjBtnPos3;

    /// <summary>
    /// Set after the game data for registered friends has been fetched once. Later visits to the KK
    /// page redraw from PlayerData without a request.
    /// </summary>
    bool IsGetKKFriendInfo = false;

    /// <summary>
    /// Switches the screen to the KK page. It resets that scroll view, highlights the tab and
    /// destroys the regular rows. It also hides the friend count and id, shows the sent-gift count,
    /// and swaps the items view for the KK view with an empty-list hint. The one-key give button is
    /// enabled whenever at least one friend is listed. Finally it rebuilds the pool of at most six
    /// rows bound to entries 0 upward.
    /// </summary>
    void initData(KK_FriendInfoArr friends, int giftCount)
    {
        m_uiKKScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
        m_uiKKScrv.gameObject.transform.localPosition = m_KKScrvPosition;

        updateBtn(m_BtnIndex);
        destroyGameobjectList(m_ItemObjs);

        transform.Find("uicom/friendnumber/friend_number_lbl").gameObject.SetActive(false);

        transform.Find("uicom/myID/myID_lbl").gameObject.SetActive(false);
        transform.Find("wenzi/name_lbl").gameObject.SetActive(true);

		// The number shown is the length of KKGiftList. The gift handler in setKKIcon updates it
		// after each single gift.
		transform.Find("wenzi/name_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Friend", "kkinviteNum"), PlayerData.MyFriendList.KKGiftList.Length);

        transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().pivot =  UIWidget.Pivot.Left;
        transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Friend", "giftNumReset");


        transform.Find("uicom/refresh_and_search").gameObject.SetActive(false);
        transform.Find("uicom/refuse").gameObject.SetActive(false);
        transform.Find("items").gameObject.SetActive(false);
        transform.Find("kakaoview").gameObject.SetActive(true);

        if (friends.AllFriend != null && friends.AllFriend.Length > 0)
        {
            transform.Find("kakaoview/nofriendhint").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("kakaoview/nofriendhint").gameObject.SetActive(true);
        }

        transform.Find("uicom/onekeyget").gameObject.SetActive(true);
        if (friends.AllFriend != null && friends.AllFriend.Length > 0)
        {
            m_uiLabelOneKeyGive.color = Color.white;
            m_BtnOneKeyGive.GetComponent<UIButton>().enabled = true;
            m_BtnOneKeyGive.transform.Find("Background").GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            m_uiLabelOneKeyGive.color = Color.gray;
            m_BtnOneKeyGive.GetComponent<UIButton>().enabled = false;
            m_BtnOneKeyGive.transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
        }

        // Read by BtnClick to decide whether one-key get on this page sends a request.
        m_KKGiftCount = giftCount;

        m_KKFriends = friends;
        // The old pool is destroyed, so rows from an earlier visit never stay bound to stale
        // indices.
        for (int i = 0; i < m_KKObjList.Count; i++)
        {
            Destroy(m_KKObjList[i]);
        }
        m_KKObjList.Clear();

        // The pool starts bound to entries 0 to 5, or up to the last entry when there are fewer,
        // matching the rows created below.
        m_DataIndex1 = 0;
        m_DataIndex2 = friends.AllFriend != null ? Mathf.Min(5, friends.AllFriend.Length - 1) : 5;
        // The top slot starts at the template's own position, the same position row 0 gets below.
        m_KKObj1Y = m_KKObj.transform.localPosition;

        for (int i = 0; friends.AllFriend != null && i < 6 && i < friends.AllFriend.Length; i++)
        {
            GameObject iconObj = Instantiate(m_KKObj);
            iconObj.transform.parent = m_KKObj.transform.parent;
            iconObj.transform.localScale = new Vector3(1, 1, 1);
            iconObj.transform.localPosition = m_KKObj.transform.localPosition + new Vector3(0, i * m_KKDeltaY, 0);
            iconObj.SetActive(true);
            m_KKObjList.Add(iconObj);

            setKKIcon(iconObj, i);

            // Records the position of the last pooled row, which is where the recycling in
            // refreshKKFriendIconList measures from.
            if (i == 5 ||
				i == friends.AllFriend.Length - 1)
            {
                m_KKObj2Y = m_KKObj.transform.localPosition + new Vector3(0, i * m_KKDeltaY, 0);
            }

        }
    }

    /// <summary>
    /// Binds a pooled row to data entry dataIndex. The row's name is set to the index, so the click
    /// handlers can recover it by parsing the name two parents above the button. The login age is
    /// the negated span from GetSpanTimeMin, in minutes. Under 60 uses the first text, under 1440
    /// shows hours (150 gives 2), and otherwise days (3000 gives 3000/60/24 = 2).
    /// </summary>
    void setKKIcon(GameObject obj, int dataIndex)
    {
        obj.name = dataIndex.ToString();

        obj.transform.Find("name_lbl").GetComponent<UILabel>().text = m_KKFriends.AllFriend[dataIndex].profileNickname;

		obj.transform.Find("kakao_touxiang/hero_frame").gameObject.SetActive(false);
		obj.transform.Find("kakao_touxiang/hero_icon_bg").gameObject.SetActive(false);

        UISprite heroIcon = obj.transform.Find("kakao_touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.SetKaKaoIcon(heroIcon, m_KKFriends.AllFriend[dataIndex].profileThumbnailImage);

        Debug.Log("friend login time: " + m_KKFriends.AllFriend[dataIndex].UserInfos.logintime);

        int timeSpan = -GlobalTools.GetSpanTimeMin(m_KKFriends.AllFriend[dataIndex].UserInfos.logintime);
        if (timeSpan < 60)
        {
            obj.transform.Find("time_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Friend", "lastLoginTime1");
        }
        else if (timeSpan < 60 * 24)
        {
            obj.transform.Find("time_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Friend", "lastLoginTime2"), timeSpan / 60);
        }
        else
        {
            obj.transform.Find("time_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Friend", "lastLoginTime3"), timeSpan / 60 / 24);
        }


		obj.transform.Find("zengtili").gameObject.SetActive(false);

        // If the player has already applied to this friend, or the friend is already in
        // MyFriendList.Friends, the apply button is hidden and the gift and view buttons move to
        // the last two slots. Otherwise all three show, with gift in the middle slot and view in
        // the first.
        if (PlayerData.MyFriendList.KKApplyList.Contains(m_KKFriends.AllFriend[dataIndex].UserInfos.pid))
        {
            obj.transform.Find("shenqinghaoyou").gameObject.SetActive(false);

            obj.transform.Find("yicengsong").localPosition = m_ObjBtnPos3;
            obj.transform.Find("chakan").localPosition = m_ObjBtnPos2;
        }
        else
        {
            bool bIsFriend = false;
            for(int i = 0; PlayerData.MyFriendList.Friends != null && i < PlayerData.MyFriendList.Friends.Length; i++)
            {
                if (PlayerData.MyFriendList.Friends[i].id == m_KKFriends.AllFriend[dataIndex].UserInfos.pid)
                {
                    obj.transform.Find("shenqinghaoyou").gameObject.SetActive(false);

                    obj.transform.Find("yicengsong").localPosition = m_ObjBtnPos3;
                    obj.transform.Find("chakan").localPosition = m_ObjBtnPos2;
                    bIsFriend = true;
                    break;
                }
            }

            if (!bIsFriend)
            {
                obj.transform.Find("shenqinghaoyou").gameObject.SetActive(true);
                obj.transform.Find("yicengsong").localPosition = m_ObjBtnPos2;
                obj.transform.Find("chakan").localPosition = m_ObjBtnPos1;
            }
        }
        
        // Each pass makes the same membership test, so the result depends only on whether this pid
        // is in KKGiftList. The body runs only when that list has at least one entry.
        for (int i = 0; PlayerData.MyFriendList.KKGiftList != null && i < PlayerData.MyFriendList.KKGiftList.Length; i++)
        {
            if (PlayerData.MyFriendList.KKGiftList.Contains(m_KKFriends.AllFriend[dataIndex].UserInfos.pid))
            {
                obj.transform.Find("yicengsong/get_lbl").GetComponent<UILabel>().color = Color.gray;
                obj.transform.Find("yicengsong/get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Friend", "hasSend");
                obj.transform.Find("yicengsong/get_btn").GetComponent<UIButton>().enabled = false;
                obj.transform.Find("yicengsong/get_btn/Background").GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                obj.transform.Find("yicengsong/get_lbl").GetComponent<UILabel>().color = Color.white;
                obj.transform.Find("yicengsong/get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Friend", "sendGift");
                obj.transform.Find("yicengsong/get_btn").GetComponent<UIButton>().enabled = true;
                obj.transform.Find("yicengsong/get_btn/Background").GetComponent<UISprite>().color = Color.white;
            }
        }

        // Assigning onClick replaces the earlier delegate, so rebinding a recycled row does not
        // stack handlers. On success the pid is appended to a copy of KKApplyList, and the row is
        // rebound so that its apply button hides.
        UIEventListener.Get(obj.transform.Find("shenqinghaoyou/get_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            int _index = int.Parse(_obj.transform.parent.parent.name);

            this.sendApplyFriend(m_KKFriends.AllFriend[_index].UserInfos.pid, m_KKFriends.AllFriend[_index].profileNickname, 1, delegate()
            {
                List<int> temp = new List<int>(PlayerData.MyFriendList.KKApplyList);
                temp.Add(m_KKFriends.AllFriend[_index].UserInfos.pid);
                PlayerData.MyFriendList.KKApplyList = temp.ToArray();

                setKKIcon(obj, _index);
            });
        };

        // A gift is allowed when KKGiftList is null, or when this pid is not yet in it and it has
        // fewer than 50 entries. Otherwise the row shows the limit hint, which also appears for a
        // friend already gifted. After the player confirms, a successful send increments the KK
        // gift count, records the pid, updates the counter label, rebinds the row and notifies the
        // friend through SDKScript by uuid.
        UIEventListener.Get(obj.transform.Find("yicengsong/get_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            int _index = int.Parse(_obj.transform.parent.parent.name);

            if (PlayerData.MyFriendList.KKGiftList == null ||
                (!PlayerData.MyFriendList.KKGiftList.Contains(m_KKFriends.AllFriend[_index].UserInfos.pid) && PlayerData.MyFriendList.KKGiftList.Length < 50))
            {
                string description = string.Empty;
                // The confirm text depends on whether the friend's isAllowedMsg is 0.
                if (m_KKFriends.AllFriend[_index].isAllowedMsg == 0)
                {
                    description = string.Format(GameData.GetLocalText("UI_Friend", "sendGiftContent2"), m_KKFriends.AllFriend[_index].profileNickname, m_KKFriends.AllFriend[_index].UserInfos.name);
                }
                else
                {
                    description = string.Format(GameData.GetLocalText("UI_Friend", "sendGiftContent"), m_KKFriends.AllFriend[_index].profileNickname, m_KKFriends.AllFriend[_index].UserInfos.name);
                }
                
                StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () => 
                {
                    UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_Friend", "sendGiftTitle"), description,
                                GameData.GetLocalText("UI_Friend", "sendGiftConfirm"), GameData.GetLocalText("UI_Friend", "sendGiftNo"),
                                () =>
                                {

                                    this.GiveFriendGift(m_KKFriends.AllFriend[_index].UserInfos.pid, m_KKFriends.AllFriend[_index].profileNickname, 1, () =>
                                    {
                                        PlayerData.MyFriendList.KKGiftCount++;

                                        List<int> temp = new List<int>(PlayerData.MyFriendList.KKGiftList);
                                        temp.Add(m_KKFriends.AllFriend[_index].UserInfos.pid);
                                        PlayerData.MyFriendList.KKGiftList = temp.ToArray();

                                        transform.Find("wenzi/name_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Friend", "kkinviteNum"), PlayerData.MyFriendList.KKGiftList.Length);

                                        setKKIcon(obj, _index);

                                        List<string> ids = new List<string>();
                                        Debug.Log("uuid :" + m_KKFriends.AllFriend[_index].uuid);
                                        ids.Add(m_KKFriends.AllFriend[_index].uuid);
                                        SDKScript.SendMsgToFriends(ids.ToArray());
                                        
                                    });

                                }, null);
                }));               
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "sendGiftMax"));
            }
        };

        // btn open camp
        UIEventListener.Get(obj.transform.Find("chakan/yellow1_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            int _index = int.Parse(_obj.transform.parent.parent.name);
            viewFriendCamp(m_KKFriends.AllFriend[_index].UserInfos.pid);
        };
    }

    /// <summary>
    /// Runs every frame. Each pooled row's position inside the view is its local y plus the scroll
    /// view's local y. A row beyond m_KKY1 moves one gap past the bottom slot and shows the next
    /// entry, unless the last entry is already bound. A row beyond m_KKY2 moves one gap before the
    /// top slot and shows the previous entry, unless entry 0 is bound. Both indices move together,
    /// so the pool always spans the same number of entries.
    /// </summary>
    void refreshKKFriendIconList()
    {
        for (int i = 0; i < m_KKObjList.Count; i++)
        {
            if (m_KKObjList[i].transform.localPosition.y + m_uiKKScrv.transform.localPosition.y > m_KKY1)
            {
                if (m_DataIndex2 == m_KKFriends.AllFriend.Length - 1)
                {
                    continue;
                }

                // With 20 friends and entries 0 to 5 bound, this step binds 1 to 6, and the row
                // that crossed the limit shows entry 6.
                ++m_DataIndex1;
                ++m_DataIndex2;

                m_KKObj1Y += new Vector3(0, m_KKDeltaY, 0);
                m_KKObj2Y += new Vector3(0, m_KKDeltaY, 0);
                m_KKObjList[i].transform.localPosition = new Vector3(m_KKObj2Y.x, m_KKObj2Y.y, m_KKObj2Y.z);

                setKKIcon(m_KKObjList[i], m_DataIndex2);
            }
            else if (m_KKObjList[i].transform.localPosition.y + m_uiKKScrv.transform.localPosition.y < m_KKY2)
            {
                if (m_DataIndex1 == 0)
                {
                    continue;
                }

                --m_DataIndex1;
                --m_DataIndex2;

                m_KKObj1Y -= new Vector3(0, m_KKDeltaY, 0);
                m_KKObj2Y -= new Vector3(0, m_KKDeltaY, 0);

                m_KKObjList[i].transform.localPosition = new Vector3(m_KKObj1Y.x, m_KKObj1Y.y, m_KKObj1Y.z);

                setKKIcon(m_KKObjList[i], m_DataIndex1);
            }
        }
    }

    /// <summary>
    /// Shows pages 0 to 2. It first restores the widgets the KK page changed. IsInitScr false keeps
    /// the scroll position, which redraws after a gift use. It then highlights the tab, runs
    /// initStuff, which sets m_Friends, and initItemList, which reads it, in that order.
    /// initItemList resets the window to 0, so on a scrolled list the next Update moves the rows
    /// back to the scrolled range.
    /// </summary>
    void InitData(List<PELVATIA_FriendInfo> Friends, List<int> GiftList = null, int GiftCount = 0, int ApplyCount = 0, bool IsInitScr = true)
    {


        transform.Find("uicom/myID/myID_lbl").gameObject.SetActive(true);
        transform.Find("items").gameObject.SetActive(true);
        transform.Find("kakaoview").gameObject.SetActive(false);
        transform.Find("wenzi/name_lbl").gameObject.SetActive(false);
        
        if (IsInitScr)
        {
            m_uiScrv.gameObject.SetActive(true);
            m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
            m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
        }


        transform.Find("uicom/friendnumber/friend_number_lbl").gameObject.SetActive(true);
        transform.Find("uicom/myID/myID_lbl").GetComponent<UILabel>().text = m_OldStr1;
        transform.Find("uicom/friendnumber/friend_number_tag_lbl").GetComponent<UILabel>().text = m_OldStr2;


        updateBtn(m_BtnIndex);


        initStuff(Friends, GiftList, GiftCount, ApplyCount);
        initItemList(m_BtnIndex);
    }
    //depth
    IEnumerator SetPanelDepth()
    {
        yield return null;
        for (int i = 0; i < m_TopUIPanel.Count; i++)
        {
            m_TopUIPanel[i].GetComponent<UIPanel>().depth = m_uiScrv.GetComponent<UIPanel>().depth + 2;
        }

        if (m_TopUIPanel.Count > 0)
        {
            StaticData.s_UIManagerDepth = m_TopUIPanel[0].GetComponent<UIPanel>().depth;
        }
    }

    /// <summary>
    /// Clones the template row sideways, index times m_OffsetX. Five star copies are placed in
    /// reverse order, star i at (4 − i) steps, so star 0 ends up farthest from the template star,
    /// which is then hidden. The icon is resized, the card's top panel joins m_TopUIPanel, and drag
    /// and click handlers are attached.
    /// </summary>
    void CloneItemObj(int index)
    {
        GameObject item = Instantiate(m_ItemObj);
        item.transform.parent = m_ItemObj.transform.parent;
        item.transform.localScale = new Vector3(1, 1, 1);
        item.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(m_OffsetX, 0, 0);
        item.SetActive(true);

        //star
        GameObject m_StarObj = item.transform.Find("friendinfo/top/star_tag/star").gameObject;
        Vector3 starObjOffset = item.transform.Find("friendinfo/top/star_tag/pos").localPosition - m_StarObj.transform.localPosition;
        List<GameObject> starobjlist = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            GameObject star = Instantiate(m_StarObj);
            star.transform.parent = m_StarObj.transform.parent;
            star.transform.localScale = new Vector3(1, 1, 1);
            star.transform.localPosition = m_StarObj.transform.localPosition + (4 - i) * starObjOffset;
            starobjlist.Add(star);
        }

        m_StarObj.SetActive(false);
        m_StarObjsList.Add(starobjlist);

        // icon resize
        UISprite icon = item.transform.Find("friendinfo/iconparent/icon").GetComponent<UISprite>();
        icon.SetDimensions(140, 210);
        icon.transform.localPosition = new Vector3(-5, -16, 0);

        item.transform.Find("friendinfo/icon_bg").gameObject.SetActive(false);

        m_TopUIPanel.Add(item.transform.Find("friendinfo/top").gameObject);



        updateFriendInfo(item, index);

        m_ItemObjs.Add(item);
        m_SortItemObjs.Add(item);

        UIEventListener.Get(item).onDrag = OnScrvDrag;
        UIEventListener.Get(item).onClick = BtnClick;


    }

    /// <summary>
    /// Fills a row from m_Friends[index]: name with rarity outline, level, VIP, id, fight power,
    /// and the VIP or normal icon background. It also sets the page's button captions and states
    /// and writes button types into m_ButtonBaseList[m_BtnIndex][index], so that entry must exist
    /// before the call.
    /// </summary>
    void updateFriendInfo(GameObject item, int index)
    {
        if (index >= m_Friends.Count)
        {
            Debug.LogError("update friend info overflow");
        }
        PELVATIA_FriendInfo heroInfo = m_Friends[index];
        tbl_HeroInfo heroData = HeroWrapper.FindHeroInfo(heroInfo.Leader);

        UILabel lblName = item.transform.Find("name_lbl").GetComponent<UILabel>();
        lblName.text = heroInfo.Name;
        NGuiHelper.SetItemRareWithOutline(lblName, heroInfo.Rare, true);
        NGuiHelper.SetLabelFont(lblName, 2, Color.black, "FZHTJW");

        UILabel lblLv = item.transform.Find("level_lbl").GetComponent<UILabel>();
        lblLv.text = "Lv." + heroInfo.Lv;

        UILabel lblVip = item.transform.Find("vip_lbl").GetComponent<UILabel>();
        NGuiHelper.SetVipNum(lblVip, heroInfo.Viplv);

        UILabel lblId = item.transform.Find("haoyouID_lbl").GetComponent<UILabel>();
        lblId.text = "ID: " + heroInfo.id;

        UILabel lbl = item.transform.Find("fightPower/power_lbl").GetComponent<UILabel>();
        lbl.text = heroInfo.FightPoint.ToString();

        GameObject objIcon = item.transform.Find("iconInfo").gameObject;

        if (heroInfo.Viplv > 0)
        {
            objIcon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
            objIcon.transform.Find("icon_bg").gameObject.SetActive(false);
        }
        else
        {
            objIcon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
            objIcon.transform.Find("icon_bg").gameObject.SetActive(true);
        }
        NGuiHelper.ChangeIconByID(objIcon.transform.Find("icon").GetComponent<UISprite>(), heroInfo.Leader, string.Empty, false, false);
        NGuiHelper.SetSpriteMask2(objIcon.transform.Find("icon").GetComponent<UISprite>(), "mask_MainUI");

        GameObject btnGet = item.transform.Find("get").gameObject;
        UIButton btnGetComp = btnGet.transform.Find("get_btn").GetComponent<UIButton>();
        UILabel lblGet = btnGet.transform.Find("get_lbl").GetComponent<UILabel>();

        GameObject btnGo = item.transform.Find("go").gameObject;
        UIButton btnGoComp = btnGo.transform.Find("yellow1_btn").GetComponent<UIButton>();
        UILabel lblGo = btnGo.transform.Find("go_lbl").GetComponent<UILabel>();
        if (m_BtnIndex == 0)
        {
            item.transform.Find("refused_lbl").gameObject.SetActive(false);
            // A friend already gifted gets a disabled dark button and type SENDSTR_DONE, so
            // BtnClick ignores further clicks on it.
            if (m_GiftList.Contains(heroInfo.id))
            {
                btnGetComp.enabled = false;
                btnGetComp.normalSprite = "hei_btn@button";
                lblGet.text = GameData.GetLocalText("UI_Friend", "alreadySend");
                lblGo.text = GameData.GetLocalText("UI_BackpackList", "check");
                m_ButtonBaseList[m_BtnIndex][index].SetBtnType(1, ITEM_BTN_TYPE.SENDSTR_DONE);
            }
            else
            {
                btnGetComp.enabled = true;

                lblGet.text = GameData.GetLocalText("UI_Friend", "sendStr");
                lblGo.text = GameData.GetLocalText("UI_BackpackList", "check");
                m_ButtonBaseList[m_BtnIndex][index].SetBtnType(1, ITEM_BTN_TYPE.SENDSTR);
            }
        }
        else if (m_BtnIndex == 1)
        {
            item.transform.Find("refused_lbl").gameObject.SetActive(false);
            btnGoComp.enabled = true;
            btnGoComp.normalSprite = "yellow1_btn@button";
            lblGet.text = GameData.GetLocalText("UI_Friend", "applyFriend");
            lblGo.text = GameData.GetLocalText("UI_BackpackList", "check");
        }
        else if (m_BtnIndex == 2)
        {
            // A refused application hides both buttons and marks slots 0 and 1 as REFUSE_DONE.
            // Slot 2, the icon, still opens the player view.
            if (heroInfo.isRefused == 0)
            {
                item.transform.Find("refused_lbl").gameObject.SetActive(false);
                btnGoComp.enabled = true;
                btnGoComp.normalSprite = "yellow1_btn@button";
                lblGo.text = GameData.GetLocalText("UI_Friend", "refuse");
                lblGet.text = GameData.GetLocalText("UI_Friend", "agree");
                m_ButtonBaseList[m_BtnIndex][index].SetBtnType(1, ITEM_BTN_TYPE.AGREE);
            }
            else
            {
                item.transform.Find("refused_lbl").gameObject.SetActive(true);
                btnGet.SetActive(false);
                btnGo.SetActive(false);
                m_ButtonBaseList[m_BtnIndex][index].SetBtnType(0, ITEM_BTN_TYPE.REFUSE_DONE);
                m_ButtonBaseList[m_BtnIndex][index].SetBtnType(1, ITEM_BTN_TYPE.REFUSE_DONE);
            }
        }
    }

    /// <summary>
    /// Shows a single search result on the current page. After any InitData on this page, m_Friends
    /// is the page's cached list, so clearing it and adding the friend makes that cache entry a
    /// one-entry list. The first row's name label then alternates with "ID：" and the id through
    /// SetSearchNameAim.
    /// </summary>
    public void SetFriendData(PELVATIA_FriendInfo friend)
    {
        m_Friends.Clear();
        m_Friends.Add(friend);
        InitData(m_FriendsList[m_BtnIndex]);
        m_uiLabelSearchName = m_ItemObjs[0].transform.Find("name_lbl").GetComponent<UILabel>();
        m_SearchName = m_uiLabelSearchName.text;
        m_SearchId = "ID：" + friend.id;
        SetSearchNameAim();
    }

    /// <summary>
    /// Starts two endless sequences. Each child widget of the name label fades out and in twice per
    /// cycle. The label itself fades out, switches to the id text, fades in, and later fades out
    /// again, switches back to the name and fades in. Both sequences use the same interval and fade
    /// steps in the same order, so the children fade together with the label.
    /// </summary>
    void SetSearchNameAim()
    {
        if (m_uiLabelSearchName != null)
        {
            float half = 0.5f;
            float normal = 1f;

            for (int i = 0; i < m_uiLabelSearchName.transform.childCount; i++)
            {
                Transform ch = m_uiLabelSearchName.transform.GetChild(i);
                UIWidget uiWidget = ch.GetComponent<UIWidget>();
                if (uiWidget != null)
                {
                    ActionInterval itv1 = new ActionInterval(normal);
                    ActionFadeOutNGUI fadeOut = new ActionFadeOutNGUI(half, 1);
                    ActionFadeInNGUI fadeIn = new ActionFadeInNGUI(half, 1, 0);

                    ActionInterval itv2 = new ActionInterval(normal);
                    ActionFadeOutNGUI fadeOut1 = new ActionFadeOutNGUI(half, 1);
                    ActionFadeInNGUI fadeIn1 = new ActionFadeInNGUI(half, 1, 0);

                    ActionSequence sequence = new ActionSequence(itv1, fadeOut, fadeIn, itv2, fadeOut1, fadeIn1);
                    ActionForever repeatForever = new ActionForever(sequence);
                    iAction.AddAction(ch.gameObject, repeatForever);
                }
            }

            //out
            ActionInterval itv1_1 = new ActionInterval(normal);
            ActionFadeOutNGUI fadeOut_1 = new ActionFadeOutNGUI(half, 1);
            ActionCallback callback = new ActionCallback(delegate()
            {
                m_uiLabelSearchName.text = m_SearchId;
            });
            ActionFadeInNGUI fadeIn_1 = new ActionFadeInNGUI(half, 1, 0);

            ActionInterval itv2_2 = new ActionInterval(normal);
            ActionFadeOutNGUI fadeOut1_1 = new ActionFadeOutNGUI(half, 1);
            ActionCallback callback1 = new ActionCallback(delegate()
            {
                m_uiLabelSearchName.text = m_SearchName;
            });
            ActionFadeInNGUI fadeIn1_1 = new ActionFadeInNGUI(half, 1, 0);

            ActionSequence sequence1 = new ActionSequence(itv1_1, fadeOut_1, callback, fadeIn_1, itv2_2, fadeOut1_1, callback1, fadeIn1_1);
            ActionForever repeatForever1 = new ActionForever(sequence1);
            iAction.AddAction(m_uiLabelSearchName.gameObject, repeatForever1);
        }
    }

    /// <summary>
    /// Appends an evolution suffix by rarity (2, 4, 7, 11 give +1; 5, 8, 12 give +2; 9, 13 give +3;
    /// 14 gives +4) and colours the label by tier: 0 white, 1 to 2 green, 3 to 5 blue, 6 to 9
    /// purple, 10 to 14 orange. Rarity 8 gives " +2" in purple. A value outside 0 to 14 leaves the
    /// colour unchanged.
    /// </summary>
    void SetLabelEvo(UILabel lbl, int Rare)
    {
        Debug.Log("SetLabelEvo");
        switch (Rare)
        {
            case 2:
            case 4:
            case 7:
            case 11:
                lbl.text = lbl.text + " +1";
                break;
            case 5:
            case 8:
            case 12:
                lbl.text = lbl.text + " +2";
                break;
            case 9:
            case 13:
                lbl.text = lbl.text + " +3";
                break;
            case 14:
                lbl.text = lbl.text + " +4";
                break;
        }
        switch (Rare)
        {
            case 0:
                lbl.color = Color.white;
                break;
            case 1:
            case 2:
                lbl.color = new Color(66.0f / 255, 188.0f / 255, 0.0f / 255, 1.0f);
                break;
            case 3:
            case 4:
            case 5:
                lbl.color = new Color(0.0f / 255.0f, 204.0f / 255.0f, 1.0f);
                break;
            case 6:
            case 7:
            case 8:
            case 9:
                lbl.color = new Color(196f / 255f, 68f / 255f, 1f, 1.0f);
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                lbl.color = new Color(255f / 255f, 144f / 255f, 0f / 255f, 1.0f);
                break;
        }
    }

    /// <summary>
    /// Orders by level from high to low, then VIP from high to low, then id from low to high. A
    /// friend at level 30 with VIP 2 and id 9 comes before one at level 30 with VIP 1 and id 3.
    /// </summary>
    static int sortedFunc(PELVATIA_FriendInfo friend1, PELVATIA_FriendInfo friend2)
    {
        if (friend1.Lv < friend2.Lv)
        {
            return 1;
        }
        if (friend1.Lv > friend2.Lv)
        {
            return -1;
        }
        if (friend1.Viplv < friend2.Viplv)
        {
            return 1;
        }
        if (friend1.Viplv > friend2.Viplv)
        {
            return -1;
        }
        if (friend1.id > friend2.id)
        {
            return 1;
        }
        else if (friend1.id < friend2.id)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Shows or hides the current page's bottom group and the page's "biaoqian" marker. Page 0 also
    /// toggles the one-key group.
    /// </summary>
    void SetCurBtn(bool isActive)
    {
        m_BottomBtnList[m_BtnIndex].SetActive(isActive);

        // pagelight
        if (m_BtnIndex == 0)
        {
            m_FriendPageList[m_BtnIndex].transform.Find("biaoqian1").gameObject.SetActive(isActive);
            m_BtnOneKeyGet.transform.parent.gameObject.SetActive(isActive);
        }
        else if (m_BtnIndex == 1)
        {
            m_FriendPageList[m_BtnIndex].transform.Find("biaoqian2").gameObject.SetActive(isActive);
        }
        else if (m_BtnIndex == 2)
        {
            m_FriendPageList[m_BtnIndex].transform.Find("biaoqian2").gameObject.SetActive(isActive);
        }
    }

    #region http callback
    /// <summary>
    /// After the server accepts, every shown friend not yet in m_GiftList is added to it, and the
    /// hint counts 2 per such friend, so 3 new friends give 6. The redraw passes a null gift list
    /// and keeps the scroll position.
    /// </summary>
    void OneKeyGiveFriendGift(int type = 0)
    {
        sendOneKeyGiveFriendGift(type, () => {
            int count = 0;

            for (int i = 0; i < m_Friends.Count; i++)
            {
                if (!m_GiftList.Contains(m_Friends[i].id))
                {
                    m_GiftList.Add(m_Friends[i].id);
                    count += 2;
                }
            }


            InitData(m_Friends, null, 0, 0, false);

            UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successSendHp"), count));
        });

    }

    /// <summary>
    /// Type 0 sends one command for the regular friends. Otherwise it collects the pids of
    /// registered KK friends not yet in KKGiftList and sends them in one command. m_KKFriends is
    /// assigned PlayerData.RegisteredFriends by initData, so the same index selects the same friend
    /// in both. callback runs only when the server returns success.
    /// </summary>
    void sendOneKeyGiveFriendGift(int type = 0, Action callback = null)
    {
        if (type == 0)
        {
            HttpCmd cmd = HttpCmd.CmdOneKeyGiveFriendGift(0);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("CmdOneKeyGiveFriendGift: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                    if (result.rt == (int)HttpResult.Success)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        Debug.Log(result.err);
                    }
                }
            }));
        }
        else
        {
            List<int> giftList = new List<int>(PlayerData.MyFriendList.KKGiftList);
            List<int> kkFriendPidList = new List<int>();
            for (int i = 0; PlayerData.RegisteredFriends.AllFriend != null && i < PlayerData.RegisteredFriends.AllFriend.Length; i++)
            {
                if (!giftList.Contains(PlayerData.RegisteredFriends.AllFriend[i].UserInfos.pid))
                {
                    kkFriendPidList.Add(m_KKFriends.AllFriend[i].UserInfos.pid);
                }
            }

            HttpCmd cmd = HttpCmd.CmdOneKeyGiveKKFriendGift(kkFriendPidList.ToArray());
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("CmdOneKeyGiveKKFriendGift: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                    if (result.rt == (int)HttpResult.Success)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        Debug.Log(result.err);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// The server returns the new power total, so the amount gained is new minus old: 120 − 100
    /// shows 20. The pending count for the page used is set to 0, so a second click shows the
    /// "cantGetHp" hint without a request.
    /// </summary>
    void OneKeyGetFriendGift(int type = 0)
    {
        HttpCmd cmd = HttpCmd.CmdOneKeyGetFriendGift(type);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdOneKeyGetFriendGift: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Worship rankInfo = GameJson.ToObject<PELVATIA_Worship>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    int num = rankInfo.CurPvEPower - PlayerData.PvEPower;
                    PlayerData.PvEPower = rankInfo.CurPvEPower;
                    if (type == 0)
                    {
                        m_GiftCount = 0;
                    }
                    else
                    {
                        m_KKGiftCount = 0;
                    }
                    PlayerData.GetFriendPVEPowerState = 0;

                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successGetHp"), num));
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Fetches recommended players and shows them through InitData, which caches them in
    /// m_FriendsList, so a later tab click on page 1 reuses the list without a request.
    /// </summary>
    void GetAddFriendList()
    {
        HttpCmd cmd = HttpCmd.CmdGetAddFriendList();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_AddFriendListInfo rankInfo = GameJson.ToObject<PELVATIA_AddFriendListInfo>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    PELVATIA_FriendInfo[] infos = rankInfo.RecommandFriends;

                    List<PELVATIA_FriendInfo> Friends = infos.ToList();

                    InitData(Friends);
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Refills PlayerData.FriendApplyList in place, pending applications first with isRefused 0 and
    /// rejected ones after with 1, and records the fetch time. GetApplyCount counts the first
    /// group.
    /// </summary>
    void GetFriendApplyList()
    {
        HttpCmd cmd = HttpCmd.CmdGetFriendApplyList();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_FriendApplyListInfo rankInfo = GameJson.ToObject<PELVATIA_FriendApplyListInfo>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    PELVATIA_FriendInfo[] applyInfos = rankInfo.ApplyList;
                    PELVATIA_FriendInfo[] refusedInfos = rankInfo.RejectList;


                    List<PELVATIA_FriendInfo> Friends = PlayerData.FriendApplyList;
                    PlayerData.LastGetFriendApplyTime = Time.realtimeSinceStartup;

                    Friends.Clear();
                    for (int i = 0; i < applyInfos.Length; i++)
                    {
                        applyInfos[i].isRefused = 0;
                        Friends.Add(applyInfos[i]);
                    }

                    for (int i = 0; i < refusedInfos.Length; i++)
                    {
                        refusedInfos[i].isRefused = 1;
                        Friends.Add(refusedInfos[i]);
                    }

                    InitData(Friends);
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Type 0 redraws page 0 so that the row shows the sent state, and type 1 leaves the update to
    /// the callback. The id goes into m_GiftList for either type.
    /// </summary>
    void GiveFriendGift(int id, string name, int type = 0, Action callback = null)
    {
        HttpCmd cmd = HttpCmd.CmdGiveFriendGift(id, type);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // Added before the redraw because updateFriendInfo decides the sent state from
                    // m_GiftList.
                    m_GiftList.Add(id);
                    if (type == 0)
                    {
                        InitData(m_Friends, null, 0, 0, false);
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successSendHpToFriend"), name));
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    /// <summary>
    /// On success the player is removed from the shown list, which is also the page 1 cache, and
    /// the page is redrawn without them.
    /// </summary>
    void ApplyFriend(PELVATIA_FriendInfo friend)
    {
        sendApplyFriend(friend.id, friend.Name, 0, () => {
            m_Friends.Remove(friend);

            InitData(m_Friends);
        });
    }

    /// <summary>
    /// Sends a friend request and shows a hint for each known result. Code 0 is success and runs
    /// callback first. Codes 1 to 4 show the friend limit, missing player, already friends and the
    /// other side's limit. Any other code is only logged.
    /// </summary>
    void sendApplyFriend(int id, string name, int type = 0, Action callback = null)
    {
        HttpCmd cmd = HttpCmd.CmdApplyFriend(id);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common rankInfo = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successApplyForFriend"), name));
                }
                else if(rankInfo.rt == 1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "friendNumMax"));
                }
                else if (rankInfo.rt == 2)
                {
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendNotExist"), name));
                }
                else if (rankInfo.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendExist"), name));
                }
                else if (rankInfo.rt == 4)
                {
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendOwnMax"), name));
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Re-fetches the player's friend list after an application is accepted. The result is stored
    /// in PlayerData.MyFriendList inside the resource-load callback.
    /// </summary>
    private void updatePlayDataMyFriendList()
    {
        HttpCmd cmd = HttpCmd.CmdGetMyFriendList();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("updatePlayDataMyFriendList: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_MyFriendListInfo rankInfo = GameJson.ToObject<PELVATIA_MyFriendListInfo>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                    {
                        PlayerData.MyFriendList = rankInfo;
                    }));
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }
            }
        }));
    }

    /// <summary>
    /// Reply 0 marks the application refused and keeps it in the list. Reply 1 moves the player
    /// into the page 0 cache, sorts it again and refreshes PlayerData. Result codes 1 to 4 drop the
    /// application and show the reason. For any server answer, ApplyFriendState is then updated
    /// from m_ApplyCount.
    /// </summary>
    void ReplyFriend(PELVATIA_FriendInfo friend, int reply) //0 - refused 1 - accepted
    {
        HttpCmd cmd = HttpCmd.CmdReplyFriend(friend.id, reply);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common rankInfo = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (rankInfo.rt == (int)HttpResult.Success)
                {
                    if (reply == 0)
                    {
                        friend.isRefused = 1;
                    }
                    else if (reply == 1)
                    {
                        m_Friends.Remove(friend);
                        m_FriendsList[0].Add(friend);
                        // Sorting again keeps the page 0 cache in sortedFunc order without a new
                        // fetch.
                        m_FriendsList[0].Sort(sortedFunc);

                        updatePlayDataMyFriendList();
                    }

                    // m_Friends is still the application list here, so this recount gives the
                    // pending applications.
                    m_ApplyCount = GetApplyCount();
                    InitData(m_Friends);
                    if (reply == 1)
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successAddFriend"), friend.Name));
                    }
                }
                else if (rankInfo.rt == 1 || rankInfo.rt == 2 || rankInfo.rt == 3 || rankInfo.rt == 4)
                {
                    m_Friends.Remove(friend);
                    m_ApplyCount = GetApplyCount();
                    InitData(m_Friends);
                    if (rankInfo.rt == 1)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "friendNumMax"));
                    }
                    else if (rankInfo.rt == 2)
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendNotExist"), friend.Name));
                    }
                    else if (rankInfo.rt == 3)
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendExist"), friend.Name));
                    }
                    else if (rankInfo.rt == 4)
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "friendOwnMax"), friend.Name));
                    }
                }
                else
                {
                    Debug.Log(rankInfo.err);
                }

                if (m_ApplyCount > 0)
                {
                    PlayerData.ApplyFriendState = 1;
                }
                else
                {
                    PlayerData.ApplyFriendState = 0;
                }
            }
        }));
    }

    /// <summary>
    /// Counts entries of m_Friends that are not refused, which means pending applications while
    /// page 2 is shown. Three pending and two refused give 3.
    /// </summary>
    int GetApplyCount()
    {
        int count = 0;
        for (int i = 0; i < m_Friends.Count; i++)
        {
            if (m_Friends[i].isRefused == 0)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// On success every shown application is marked refused and the pending count becomes 0 before
    /// the redraw.
    /// </summary>
    void RefuseAllFriend()
    {
        HttpCmd cmd = HttpCmd.CmdRefuseAllFriend();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdRefuseAllFriend: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    for (int i = 0; i < m_Friends.Count; i++)
                    {
                        m_Friends[i].isRefused = 1;
                    }
                    m_ApplyCount = 0;
                    InitData(m_Friends);
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    /// <summary>
    /// Collects the user ids of registered KK friends. The first time, it requests their game data.
    /// The server's UserInfos array is read by the same index as AllFriend, and entries with no
    /// data are dropped, so AllFriend keeps only players who have game data. Later calls, or a list
    /// with no ids, draw the page straight away.
    /// </summary>
    private void GetKaKaoFriendList()
    {
        List<string> friendIds = new List<string>();

        for (int i = 0; PlayerData.RegisteredFriends.AllFriend != null && i < PlayerData.RegisteredFriends.AllFriend.Length; i++)
        {
            friendIds.Add(PlayerData.RegisteredFriends.AllFriend[i].userId);
        }

        if (!IsGetKKFriendInfo && friendIds.Count > 0)
        {
            HttpCmd cmd = HttpCmd.CmdGetuserinfo(friendIds.ToArray());
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("CmdGetuserinfo: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_KKFriendGameInfo result = GameJson.ToObject<PELVATIA_KKFriendGameInfo>(strJson);
                    if (result.rt == (int)HttpResult.Success)
                    {
                        List<KK_FriendInfo> kk_FriendInfoList = new List<KK_FriendInfo>();
                        for (int i = 0; PlayerData.RegisteredFriends.AllFriend != null && i < PlayerData.RegisteredFriends.AllFriend.Length; i++)
                        {
                            if (result.UserInfos[i] != null)
                            {
                                PlayerData.RegisteredFriends.AllFriend[i].UserInfos = result.UserInfos[i];
                                kk_FriendInfoList.Add(PlayerData.RegisteredFriends.AllFriend[i]);
                            }
                        }
                        PlayerData.RegisteredFriends.AllFriend = kk_FriendInfoList.ToArray();                       
                        initData(PlayerData.RegisteredFriends, PlayerData.MyFriendList.KKGiftCount);
                        IsGetKKFriendInfo = true;
                    }
                }
            }));
        }
        else
        {
            initData(PlayerData.RegisteredFriends, PlayerData.MyFriendList.KKGiftCount);
        }
    }
    #endregion

    #region button callback
    /// <summary>
    /// Single click handler for every button on the screen. Fixed buttons are matched first.
    /// Otherwise the clicked object is compared with the tab buttons and then with each live row's
    /// three button slots.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnRefresh)
        {
            // A refresh while the cooldown runs only shows a hint, so requests are at least
            // COLD_COUNT_DOWN seconds apart.
            if (!IsStartColdCountdown())
            {
                GetAddFriendList();
                startColdCountdown();
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "refreshTooFrequent"));
            }
        }
        else if (obj == m_BtnSearch)
        {
            //search

            StartCoroutine(UICommon.LoadUIRes(UI_SearchId.GetResName(), () =>
            {
                UIManager.GetSearchId().Init();
            }));
        }
        else if (obj == m_BtnOneKeyGet)
        {
            // Page 0 collects regular gifts when m_GiftCount is positive. Every other page
            // collects KK gifts, as type 1, when m_KKGiftCount is positive.
            if (m_BtnIndex == 0)
            {
                if (m_GiftCount > 0)
                {
                    OneKeyGetFriendGift(0);

                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "cantGetHp"));
                }
            }
            else
            {
                if (m_KKGiftCount > 0)
                {
                    OneKeyGetFriendGift(1);
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "cantGetHp"));
                }
            }
        }
        else if (obj == m_BtnOneKeyGive)
        {
            // UIEventListener still reports clicks on a greyed button, so the enabled flag set by
            // initStuff or initData is checked here.
            if (m_BtnOneKeyGive.GetComponent<UIButton>().enabled == true)
            {
                // Pages 0 to 2 send the regular one-key gift at once. The KK page asks for
                // confirmation first.
                if (m_BtnIndex < 3)
                {
                    OneKeyGiveFriendGift(0);
                }
                else
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () => 
                    {
                        UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_Friend", "onekeyGiftTitle"), GameData.GetLocalText("UI_Friend", "onekeyGiftTContent"),
                            GameData.GetLocalText("UI_Friend", "onekeyGiftConfirm"), GameData.GetLocalText("UI_Friend", "onekeyGiftNo"),
                            () =>
                            {
                                sendOneKeyGiveFriendGift(1, () =>
                                {
                                    // After a KK one-key gift, every registered friend not yet in
                                    // KKGiftList is added to it, counting 2 per friend for the
                                    // hint, and the page is redrawn.
                                    int count = 0;
                                    List<int> tempListd = new List<int>(PlayerData.MyFriendList.KKGiftList);
                                    for (int i = 0; PlayerData.RegisteredFriends.AllFriend != null && i < PlayerData.RegisteredFriends.AllFriend.Length; i++)
                                    {
                                        if (!tempListd.Contains(PlayerData.RegisteredFriends.AllFriend[i].UserInfos.pid))
                                        {
                                            tempListd.Add(m_KKFriends.AllFriend[i].UserInfos.pid);
                                            count += 2;
                                        }
                                    }
                                    PlayerData.MyFriendList.KKGiftList = tempListd.ToArray();

                                    initData(PlayerData.RegisteredFriends, PlayerData.MyFriendList.KKGiftCount);
                                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Friend", "successSendHp"), count));
                                 });
                            }, null);
                    }));                    
                }
            }
        }
        else if (obj == m_BtnRefuseAll)
        {
            RefuseAllFriend();
        }
        else
        {
            // top button
            for (int i = 0; i < m_BtnPageList.Count; i++)
            {
                if (obj == m_BtnPageList[i])
                {
                    m_BtnIndex = i;
                    m_BtnOneKeyGet.name = "green_btn";

                    // Page 0 always uses the cache. Page 1 uses the cache when present and
                    // otherwise fetches. Page 2 always fetches. Page 3 loads the KK friends.
                    if (m_BtnIndex == 0)
                    {
                        InitData(m_FriendsList[m_BtnIndex]);
                    }
                    else if (m_BtnIndex == 1)
                    {
                        if (m_FriendsList[m_BtnIndex] != null)
                        {
                            InitData(m_FriendsList[m_BtnIndex]);
                        }
                        else
                        {
                            GetAddFriendList();
                        }
                    }
                    else if (m_BtnIndex == 2)
                    {
                        //请求好友申请列表
                        GetFriendApplyList();
                    }
                    else if (m_BtnIndex == 3)
                    {
                        //请求KK好友列表
                        GetKaKaoFriendList();
                        m_BtnOneKeyGet.name = "kk_green_btn";
                    }
                }

            }
            // item button
            if (m_BtnIndex < 3)
            {
                for (int index = 0; index < m_ButtonBaseList[m_BtnIndex].Count; index++)
                {
                    for (int idxBtn = 0; idxBtn < ITEM_BTN_MAX; idxBtn++)
                    {
                        if (m_ButtonBaseList[m_BtnIndex][index] != null)
                        {
                            if (obj == m_ButtonBaseList[m_BtnIndex][index].GetBtnObj(idxBtn))
                            {
                                if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.NONE)
                                {
                                    Debug.LogError("click NONE" + index);

                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.VIEW)
                                {
                                    Debug.LogError("click VIEW" + index);
                                    int _index = index;
                                    viewFriendCamp(m_Friends[_index].id);
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.SENDSTR)
                                {
                                    Debug.LogError("click SENDSTR" + index);
                                    GiveFriendGift(m_Friends[index].id, m_Friends[index].Name);
                                    return;
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.SENDSTR_DONE)
                                {
                                    Debug.LogError("click SENDSTR_DONE" + index);
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.APPLY)
                                {
                                    Debug.LogError("click APPLY" + index);
                                    // Applying to oneself is blocked here with a hint, without
                                    // sending a request.
                                    if (m_Friends[index].id == PlayerData.PID)
                                    {

                                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Friend", "cantAddMyself"));
                                        return;
                                    }
                                    ApplyFriend(m_Friends[index]);
                                    return;
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.AGREE)
                                {
                                    Debug.LogError("click AGREE" + index);
                                    ReplyFriend(m_Friends[index], 1);
                                    return;
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.REFUSE)
                                {
                                    Debug.LogError("click REFUSE" + index);
                                    ReplyFriend(m_Friends[index], 0);
                                    return;
                                }
                                else if (m_ButtonBaseList[m_BtnIndex][index].GetBtnType(idxBtn) == ITEM_BTN_TYPE.REFUSE_DONE)
                                {
                                    Debug.LogError("click REFUSE_DONE" + index);
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Loads the player view and uses the player's own panel when id is the player's pid. Once that
    /// view initialises, the friend screen is recorded as the last UI and destroyed, so it is
    /// rebuilt on return, and OnDestroy remembers the page.
    /// </summary>
    void viewFriendCamp(int id)
    {
        StartCoroutine(UICommon.LoadUIRes(UI_FriendInfo.GetResName(), () =>
        {
            UI_PlayerInfo playerInfo;
            if (PlayerData.PID == id)
            {
                playerInfo = UIManager.GetMyPlayerInfo();
            }
            else
            {
                playerInfo = UIManager.GetFriendInfo();
            }

            playerInfo.SetInitCallback(() =>
            {
                UIManager.AddLastUI<UI_Friend>();
                UIManager.DestroyFriend();
            });

            playerInfo.SetPlayerID(id);
        }));
    }

    DirectionInfo m_Direction;
    float m_MinPositionX;
    float m_MaxPositionX;

    /// <summary>
    /// Only drags of more than 10 units sideways change the direction. A drag toward negative x
    /// sets Right and one toward positive x sets Left. Smaller moves keep the previous value.
    /// </summary>
    void OnScrvDrag(GameObject go, Vector2 delta)
    {
        if (delta.x < -10.0f)
        {
            m_Direction = DirectionInfo.Right;
        }

        if (delta.x > 10.0f)
        {
            m_Direction = DirectionInfo.Left;
        }
    }

    GameObject m_ScrvGuardObj;

    /// <summary>
    /// The prefab path plus the small card resource. GoFriendUI loads these and OnDestroy releases
    /// the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Prefabs/UI/Friend/UI_Friend", UICommon.Get3DSmallCardResPath() };
    }

    static int m_FrontItemIndex = 0;
    static Vector3 m_FrontItemPos = new Vector3();
    float m_OffsetX;
    Vector3 m_OffsetY;

    #endregion

    /// <summary>
    /// Remembers the page for the next opening and writes the apply count, gift list and gift count
    /// back into PlayerData.MyFriendList, so that state outlives this object. It also shows the
    /// town scene again and releases the screen's resources.
    /// </summary>
    void OnDestroy()
    {
        BtnIndex = m_BtnIndex;

        if (m_ApplyCount > 0)
        {
            PlayerData.ApplyFriendState = 1;
        }
        else
        {
            PlayerData.ApplyFriendState = 0;
        }
        PlayerData.MyFriendList.ApplyCount = m_ApplyCount;
        PlayerData.MyFriendList.GiftList = m_GiftList.ToArray();
        PlayerData.MyFriendList.GiftCount = m_GiftCount;

        Town_Manager.SceneCtrl.ShowScene(true);
        UIManager.RemoveDict<UI_Friend>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Header texts captured at the end of Awake, which InitData writes back after the KK page has
    /// changed them.
    /// </summary>
    string m_OldStr1 = string.Empty;
    string m_OldStr2 = string.Empty;

    /// <summary>
    /// Opens the game introduction popup with the "UI_Friend" entry.
    /// </summary>
    void clickBtnWiki(GameObject Btn)
    {
        StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), () =>
        {
            UI_GameIntroduction ins = UIManager.GetGameIntroduction();
            ins.InitData("UI_Friend");
            NGuiHelper.NGuiPopup(ins.gameObject, null);
        }));
    }
}
