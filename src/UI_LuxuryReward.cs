/*
 * Runs a Unity NGUI panel with a 31-day luxury sign-in list and a cumulative sign-in gift block.
 * SetLuxuryRewardData stores the server data in static fields: m_time is a claimed-day bitmask
 * where bit i marks day i, and m_RechargeTimes is how many days are unlocked. init, which needs
 * that data first, builds five recycled rows; Update swaps rows in and out as the list scrolls,
 * and Receive claims a day, sets its bit and redraws that row through UpDateView. Start builds the
 * cumulative gift block, and TotalSignAward claims it and then rebuilds it for the next tier.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UI_LuxuryReward : MonoBehaviour
{
    /// <summary>
    /// Hidden template row; init and Update clone it for each visible day.
    /// </summary>
    private GameObject m_item;
    private GameObject m_itemIcon;
    /// <summary>
    /// Row holding the claim button pressed last; UpDateView redraws only this row.
    /// </summary>
    private GameObject m_btnitem;
    private UIScrollView mScrollView;
    private UIButton m_btnClose;
    private UIButton m_btnGuide;
    private UIButton m_btnDialy;
    private GameObject m_BtnGetSignGift;
    private UILabel m_labelTitle;
    /// <summary>
    /// Scroll view y recorded when tips were last hidden; Update compares against it with a 5-unit
    /// tolerance.
    /// </summary>
    float m_fscrollviewvalue;
    /// <summary>
    /// Scroll thresholds set in init: a row above m_indexstateMax or below m_indexstateMin is
    /// replaced by the day five positions away.
    /// </summary>
    public float m_indexstateMax;
    public float m_indexstateMin;
    /// <summary>
    /// Template's local position, used as the origin when Update places a recycled row.
    /// </summary>
    public Vector3 m_indexlp;
    /// <summary>
    /// True while a panel instance exists; set in Awake and cleared in OnDestroy.
    /// </summary>
    public static bool m_Luxurystate=false;
    /// <summary>
    /// Claimed-day bitmask; bit i set means day i has been claimed, and bit 0 is never read for a
    /// day.
    /// </summary>
    public static int m_time = 0;
    /// <summary>
    /// Day number of the last claim button pressed, read back by UpDateView and by the Receive
    /// response handler.
    /// </summary>
    static int m_index;
    /// <summary>
    /// Number of unlocked days; days 1 to this value can be claimed.
    /// </summary>
    public static int m_RechargeTimes;
    static string m_strTime;
    static PELVATIA_LuxuryAward m_LuxuryAward;
    /// <summary>
    /// Gift icon copies made by SetSignAccumulation, kept so the next rebuild can destroy them
    /// first.
    /// </summary>
    List<GameObject> m_SignGiftObj = new List<GameObject>();
    int m_CurSigonTimes;
    /// <summary>
    /// Current cumulative sign tier, or null when every tier is flagged as claimed.
    /// </summary>
    tbl_SignAccumulation m_CurSignAccumulationInfo;

    void Awake()
    {
        // The flag is set before initView so it reads true for the whole life of the panel.
        m_Luxurystate = true;
        initView();
        m_BtnGetSignGift = transform.Find("libaomokuai/btn/cz_but").gameObject;
        UIEventListener.Get(m_BtnGetSignGift).onClick = OnClick;

        // The gray button only has its GameObject shown or hidden in SetSignAccumulation; its
        // UIButton stays disabled so it never acts as a button.
        UIButton btn = transform.Find("libaomokuai/btn/huise_but").GetComponent<UIButton>();
        btn.enabled = false;
    }

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "LuxuryReward/UI_LuxuryReward",
        };
    }
    /// <summary>
    /// Has to run before init, since init and every row-state check read m_LuxuryAward, m_time and
    /// m_RechargeTimes.
    /// </summary>
    public static void SetLuxuryRewardData(PELVATIA_LuxuryAward Data)
    {
        m_LuxuryAward = Data;
        m_time = m_LuxuryAward.SignTimesEx;
        m_RechargeTimes = m_LuxuryAward.SignRechargeTimes;
    }
    /// <summary>
    /// 是否产生豪华签到提示
    /// </summary>
    /// <returns><c>true</c>, if reward state was luxuryed, <c>false</c> otherwise.</returns>
    public static bool LuxuryRewardState()
    {
        // Counts claimed bits among days 1 to m_RechargeTimes and reports true when any unlocked
        // day is still unclaimed. For example, m_RechargeTimes 3 with m_time 0b1010 (days 1 and 3
        // claimed) gives 2 claimed, and 3 > 2 returns true. With m_RechargeTimes 0 or less the
        // loop doesn't run and the result is false.
        int m_complete = 0;
        for (int i = 1; i <= m_RechargeTimes; i++)
        {
            if (getIntegerSomeBit(m_time, i) == 1)
            {
                m_complete++;
            }
        }
        if (m_RechargeTimes > m_complete)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    void initView()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        // The template is read, its position recorded and then it is hidden; init later moves it
        // out of the ScrollView so it isn't one of the scrolled children.
        m_item = transform.Find("haohuaqiandao/items/ScrollView/item").gameObject;
        m_indexlp = m_item.transform.localPosition;
        // Tilts the claimed stamp 18 degrees on the template, so every clone inherits the tilt.
        m_item.transform.Find("yilingqu").localRotation = Quaternion.Euler(new Vector3(0, 0, 18));
        m_item.SetActive(false);
        UI_PubsBackground.GetLight(transform.Find("guangxiao").gameObject, 0.3f);
        transform.Find("meiriqiandao").gameObject.SetActive(false);
        transform.Find("haohua/hero_press").gameObject.SetActive(false);
        m_btnClose = transform.Find("back").gameObject.GetComponent<UIButton>();
        m_btnGuide = transform.Find("guide_btn").gameObject.GetComponent<UIButton>();
        m_btnDialy = transform.Find("haohua/hero_btn").gameObject.GetComponent<UIButton>();
        m_labelTitle = transform.Find("qiandao_wenz").gameObject.GetComponent<UILabel>();
        
        UIEventListener.Get(m_btnClose.gameObject).onClick = OnClick;
        UIEventListener.Get(m_btnGuide.gameObject).onClick = OnClick;
        UIEventListener.Get(m_btnDialy.gameObject).onClick = OnClick;

        mScrollView = transform.Find("haohuaqiandao/items/ScrollView").GetComponent<UIScrollView>();
        // Releasing a drag turns the scroll offset into a day index.
        mScrollView.onDragFinished = OnDragFinished;
    }
    /// <summary>
    ///放下秒刷新 
    /// </summary>
    void OnDragFinished()
    {
        // Rows are spaced 122 units apart and the clip offset goes negative as the list scrolls
        // down. For example, clipOffset.y of -244 gives 2 + 1 = day 3. Convert.ToInt32 rounds a
        // float to the nearest integer, with halves going to even.
        float Pos = mScrollView.panel.clipOffset.y;
        int index = Convert.ToInt32(Pos / -122) + 1;
        UpDateList(index);
        
    }
    void OnClick(GameObject go)
    {
        if (go == m_btnDialy.gameObject)
        {
            // The daily panel's assets load first; only then is it reset and this panel destroyed,
            // so the screen is never left empty.
            StartCoroutine(UICommon.LoadUIRes(UI_DailyReward.GetResName(), () =>
            {
                UIManager.GetDailyReward().ReSetData();
                UIManager.DestroyLuxuryReward();
            }));
        }
        else if (go == m_BtnGetSignGift)
        {
            Debug.Log("m_BtnGetSignGift");
            // The button sits under libaomokuai, which SetSignAccumulation hides when no tier
            // remains, so while it can be clicked m_CurSignAccumulationInfo is set.
            TotalSignAward(m_CurSignAccumulationInfo.Index);
        }
        else if (go == m_btnClose.gameObject)
        {
            returnBack();
        }
        else if (go == m_btnGuide.gameObject)
        {
            UI_GameIntroduction dialog = UIManager.GetGameIntroduction();
            dialog.InitData("UI_Sign");
        }
    }

    void UpDateList(int index)
    {
    }
    void returnBack()
    {
        UIManager.DestroyLuxuryReward();
    }
    void Update()
    {
        // The escape-key callback is registered again every frame and routes to the same close
        // path as the back button.
        UIManager.SetEscapeCallback<UI_LuxuryReward>(delegate { returnBack(); });
        // Once the scroll view has moved more than 5 units since the last recorded y, any open
        // reward tip is closed and the new y becomes the reference.
        if (m_fscrollviewvalue > transform.Find("haohuaqiandao/items/ScrollView").localPosition.y + 5f ||
            m_fscrollviewvalue < transform.Find("haohuaqiandao/items/ScrollView").localPosition.y - 5f)
        {

            UI_PicTips.OffAllTips();
            m_fscrollviewvalue = transform.Find("haohuaqiandao/items/ScrollView").localPosition.y;
        }
        // Checks the first five ScrollView children, which are the five rows after init has
        // removed pos2 and moved the template out.
        for (int a = 0; a < 5; a++)
        {
            // Row y plus scroll view y gives the row's position in the item container; above
            // m_indexstateMax the row has scrolled off the top.
            if (transform.Find("haohuaqiandao/items/ScrollView").GetChild(a).localPosition.y + transform.Find("haohuaqiandao/items/ScrollView").localPosition.y > m_indexstateMax)
            {
                // Rows are named by their day number, so the name is parsed to learn which day
                // this row shows.
                int index = Convert.ToInt32(transform.Find("haohuaqiandao/items/ScrollView").GetChild(a).name);
                // Days go up to 31, so no row past day 31 is made. Day 27 would want day 32 and is
                // skipped.
                if (index + 5 > 31)
                {
                    continue;
                }
                // Example: day 1 scrolled off the top becomes day 6, placed at m_indexlp plus (0,
                // -5 * 122, 0), five rows below where day 1 sat.
                GameObject item = NGUITools.AddChild(transform.Find("haohuaqiandao/items/ScrollView").gameObject, m_item);
                item.SetActive(true);
                item.name = (index + 5).ToString();
                item.transform.localPosition = m_indexlp + new Vector3(0, -(index + 5 - 1) * 122, 0);
                // DestroyImmediate removes the old row right away, so the child list that GetChild
                // walks already holds the replacement later in this loop.
                UnityEngine.Object.DestroyImmediate(mScrollView.transform.Find(index.ToString()).gameObject);
                inititem(item, index + 5, index);
            }
            // Same recycling in the other direction: a row that dropped below m_indexstateMin is
            // replaced by the day five earlier, placed five rows higher.
            if (transform.Find("haohuaqiandao/items/ScrollView").GetChild(a).localPosition.y + transform.Find("haohuaqiandao/items/ScrollView").localPosition.y < m_indexstateMin)
            {
                int index = Convert.ToInt32(transform.Find("haohuaqiandao/items/ScrollView").GetChild(a).name);
                // Nothing before day 1 exists, so rows for days 1 to 5 are never replaced upward.
                if (index - 5 < 1)
                {
                    continue;
                }
                GameObject item = NGUITools.AddChild(transform.Find("haohuaqiandao/items/ScrollView").gameObject, m_item);
                item.SetActive(true);
                item.name = (index - 5).ToString();
                item.transform.localPosition = m_indexlp + new Vector3(0, -(index - 5 - 1) * 122, 0);
                UnityEngine.Object.DestroyImmediate(mScrollView.transform.Find(index.ToString()).gameObject);
                inititem(item, index - 5, index);
            }

        }
    }
    /// <summary>
    /// Sets up a recycled row the way init sets up its first five rows: day labels, one of four
    /// button states, and the reward icons for day i.
    /// </summary>
    void inititem(GameObject item,int i,int k )
    {
        item.transform.Find("rili/tian_").GetComponent<UILabel>().text = i.ToString();
        item.transform.Find("rili/tian_").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        item.transform.Find("diyitianjiang_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_LuxuryReward", "DayReward"), i.ToString());
        item.transform.Find("tips").gameObject.SetActive(false);
        // The claim buttons are renamed to the day number so Receive can parse the day from
        // go.name; the lookups "get/" + i and "lingqu/" + i below depend on this renaming.
        item.transform.Find("get/get_btn").GetComponent<UIButton>().gameObject.name = i.ToString();
        item.transform.Find("lingqu/go_btn").GetComponent<UIButton>().gameObject.name = i.ToString();
        // State order matters. An unlocked, unclaimed day shows the claim button (lingqu). A
        // claimed day shows the stamp. The first locked day, while player flag 39 is unset, shows
        // the get button. Every other day shows only the tips.
        if (getIntegerSomeBit(m_time, i) == 0 && m_RechargeTimes >= i)
        {
            item.transform.Find("get").gameObject.SetActive(false);
            item.transform.Find("lingqu").gameObject.SetActive(true);
            // The first two branches leave tips hidden because the line above has already turned
            // it off.
            item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            item.transform.Find("yilingqu").gameObject.SetActive(false);
        }
        else if (getIntegerSomeBit(m_time, i) == 1)
        {
            item.transform.Find("get").gameObject.SetActive(false);
            item.transform.Find("lingqu").gameObject.SetActive(false);
            item.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
            item.transform.Find("yilingqu").gameObject.SetActive(true);
        }
        else if (m_RechargeTimes + 1 == i &&! PlayerData.GetFlagValueEx(39))
        {
            item.transform.Find("get").gameObject.SetActive(true);
            item.transform.Find("lingqu").gameObject.SetActive(false);
            item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            item.transform.Find("yilingqu").gameObject.SetActive(false);
            item.transform.Find("tips").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("get").gameObject.SetActive(false);
            item.transform.Find("lingqu").gameObject.SetActive(false);
            item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            item.transform.Find("yilingqu").gameObject.SetActive(false);
            item.transform.Find("tips").gameObject.SetActive(true);
        }
        // The original icon stays hidden and is used only as the template for the clones below.
        item.transform.Find("icon1/icon").gameObject.SetActive(false);
        UIEventListener.Get(item.transform.Find("get/" + i).gameObject).onClick = Receive;
        UIEventListener.Get(item.transform.Find("lingqu/" + i).gameObject).onClick = Receive;
        item.transform.Find("lingqu/" + i).gameObject.AddComponent<UIDragScrollView>();
        // AwardEx is indexed by day number, so a day's rewards are AwardEx[i], and RewID and
        // RewNum run in parallel by slot j.
        for (int j = 0; j < m_LuxuryAward.AwardEx[i].RewID.Length; j++)
        {
            GameObject tempitem = NGUITools.AddChild(item.transform.Find("icon1").gameObject, item.transform.Find("icon1/icon").gameObject);
            // The collider lets the icon receive presses for tips, and UIDragScrollView lets a
            // drag that starts on an icon still scroll the list.
            tempitem.transform.Find("icon").gameObject.AddComponent<BoxCollider>().size = new Vector3(57, 57, 1);
            tempitem.transform.Find("icon").gameObject.AddComponent<UIDragScrollView>();
            // Slots are laid out left to right, 85 units apart, starting from the template icon's
            // position.
            tempitem.transform.localPosition = item.transform.Find("icon1/icon").transform.localPosition + new Vector3(j * 85, 0, 0);
            NGuiHelper.ChangeIconByID(tempitem.transform.Find("icon").gameObject.GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j], string.Empty, false, false);
            NGuiHelper.ChangeIconBackground(tempitem.transform.Find("di").gameObject.GetComponent<UISprite>().GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j]);
            NGuiHelper.ChangeSmallFrameByID(tempitem.transform.Find("kuang").gameObject.GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j], -1);
            NGuiHelper.CreateSignEffect(m_LuxuryAward.AwardEx[i].RewID[j], tempitem.transform.Find("kuang").gameObject);
            PicTipsBgType type;
            if (j < 3)
                type = PicTipsBgType.VerticalBottomLeft;
            else
                type = PicTipsBgType.VerticalBottomRight;
            Vector3 offset = new Vector3(0, -30, 0);
            String str = GetItemDes(m_LuxuryAward.AwardEx[i].RewID[j]);
            UIEventListener.Get(tempitem.transform.Find("icon").gameObject).onPress = OnPress;
            tempitem.transform.Find("num").gameObject.GetComponent<UILabel>().text = m_LuxuryAward.AwardEx[i].RewNum[j].ToString();
            // Naming the clone by slot index lets OnPress find the slot again from
            // obj.transform.parent.name.
            tempitem.name = j.ToString();
            tempitem.SetActive(true);
        }
    }
    /// <summary>
    /// Public entry that builds the first five day rows. It must follow SetLuxuryRewardData, and
    /// its thresholds drive the recycling in Update.
    /// </summary>
    public void init()
    {
        m_labelTitle.text = GameData.GetLocalText("UI_LuxuryReward", "Title2");
        for (int i = 1; i <= 5; i++)
        {
            GameObject item = NGUITools.AddChild(transform.Find("haohuaqiandao/items/ScrollView").gameObject, m_item);
            item.SetActive(true);
            item.name = i.ToString();
            item.transform.localPosition = m_item.transform.localPosition + new Vector3(0, -(i - 1) * 122, 0);
            if (i == 1)
            {
                // Day 1 counts as off the top once it rises one row (122) plus 70 units above its
                // starting spot in the container.
                m_indexstateMax = item.transform.localPosition.y + transform.Find("haohuaqiandao/items/ScrollView").localPosition.y + 70 + 122;
            }
            if (i == 5)
            {
                // The lower threshold is day 5's starting position, so at the start no row is
                // below it and nothing is recycled.
                m_indexstateMin = item.transform.localPosition.y + transform.Find("haohuaqiandao/items/ScrollView").localPosition.y;
            }
            item.transform.Find("rili/tian_").GetComponent<UILabel>().text = i.ToString();
            item.transform.Find("rili/tian_").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            item.transform.Find("diyitianjiang_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_LuxuryReward", "DayReward"), i.ToString());
            item.transform.Find("tips").gameObject.SetActive(false);
            item.transform.Find("get/get_btn").GetComponent<UIButton>().gameObject.name = i.ToString();
            item.transform.Find("lingqu/go_btn").GetComponent<UIButton>().gameObject.name = i.ToString();
            if (getIntegerSomeBit(m_time, i) == 0 && m_RechargeTimes >= i)
            {
                item.transform.Find("get").gameObject.SetActive(false);
                item.transform.Find("lingqu").gameObject.SetActive(true);
                item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
                item.transform.Find("yilingqu").gameObject.SetActive(false);
            }
            else if (getIntegerSomeBit(m_time, i) == 1)
            {
                item.transform.Find("get").gameObject.SetActive(false);
                item.transform.Find("lingqu").gameObject.SetActive(false);
                item.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
                item.transform.Find("yilingqu").gameObject.SetActive(true);
            }
            else if (m_RechargeTimes + 1 == i && !PlayerData.GetFlagValueEx(39))
            {
                item.transform.Find("get").gameObject.SetActive(true);
                item.transform.Find("lingqu").gameObject.SetActive(false);
                item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
                item.transform.Find("yilingqu").gameObject.SetActive(false);
                item.transform.Find("tips").gameObject.SetActive(false);
            }
            else
            {
                item.transform.Find("get").gameObject.SetActive(false);
                item.transform.Find("lingqu").gameObject.SetActive(false);
                item.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
                item.transform.Find("yilingqu").gameObject.SetActive(false);
                item.transform.Find("tips").gameObject.SetActive(true);
            }
            item.transform.Find("icon1/icon").gameObject.SetActive(false);
            UIEventListener.Get(item.transform.Find("get/" + i).gameObject).onClick = Receive;
            // Unlike inititem, init also adds UIDragScrollView to the get button, so drags
            // starting on it scroll the list in these first rows.
            item.transform.Find("get/" + i).gameObject.AddComponent<UIDragScrollView>();
            UIEventListener.Get(item.transform.Find("lingqu/" + i).gameObject).onClick = Receive;
            item.transform.Find("lingqu/" + i).gameObject.AddComponent<UIDragScrollView>();
            for (int j = 0; j < m_LuxuryAward.AwardEx[i].RewID.Length; j++)
            {
                GameObject tempitem = NGUITools.AddChild(item.transform.Find("icon1").gameObject, item.transform.Find("icon1/icon").gameObject);
                tempitem.transform.Find("icon").gameObject.AddComponent<BoxCollider>().size = new Vector3(57, 57, 1);
                tempitem.transform.Find("icon").gameObject.AddComponent<UIDragScrollView>();
                tempitem.transform.localPosition = item.transform.Find("icon1/icon").transform.localPosition + new Vector3(j * 85, 0, 0);
                NGuiHelper.ChangeIconByID(tempitem.transform.Find("icon").gameObject.GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j], string.Empty, false, false);
                NGuiHelper.ChangeIconBackground(tempitem.transform.Find("di").gameObject.GetComponent<UISprite>().GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j]);
                NGuiHelper.ChangeSmallFrameByID(tempitem.transform.Find("kuang").gameObject.GetComponent<UISprite>(), m_LuxuryAward.AwardEx[i].RewID[j], -1);
                NGuiHelper.CreateSignEffect(m_LuxuryAward.AwardEx[i].RewID[j], tempitem.transform.Find("kuang").gameObject);
                PicTipsBgType type;
                if (j < 3)
                    type = PicTipsBgType.VerticalBottomLeft;
                else
                    type = PicTipsBgType.VerticalBottomRight;
                Vector3 offset = new Vector3(0, -30, 0);
                String str = GetItemDes(m_LuxuryAward.AwardEx[i].RewID[j]);
                UIEventListener.Get(tempitem.transform.Find("icon").gameObject).onPress = OnPress;
                tempitem.transform.Find("num").gameObject.GetComponent<UILabel>().text = m_LuxuryAward.AwardEx[i].RewNum[j].ToString();
                tempitem.name = j.ToString();
                tempitem.SetActive(true);
            }
        }
        // pos2 is removed and the template is moved out of the ScrollView, leaving the five rows
        // as the children Update reaches through GetChild(0..4).
        UnityEngine.Object.Destroy(transform.Find("haohuaqiandao/items/ScrollView/pos2").gameObject);
        m_item.transform.parent = transform.Find("haohuaqiandao/items");
        // The list panel is drawn one depth above this panel so the rows render on top of the
        // background.
        transform.Find("haohuaqiandao/items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
        transform.Find("haohuaqiandao/items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // Records the starting scroll y as the reference for the tip-hiding check in Update.
        m_fscrollviewvalue = transform.Find("haohuaqiandao/items/ScrollView").localPosition.y;
    }
    /// <summary>
    /// Builds a text description for an item ID; only des is returned. IDs strictly between 59000
    /// and 60000 give an empty string.
    /// </summary>
    string GetItemDes(int id)
    {
        string des = string.Empty;
        List<string> listattr = new List<string>();
        List<string> listvalue = new List<string>();
        if (id > 59000 && id < 60000)
        {
        }
        else if (id > 51000 && id < 52000)
        {
            tbl_Recipe rec = ItemWrapper.FindRecipe(id);
            bool isfunction = false;
            // Recipe IDs read up to five description entries; an entry other than "null" is split
            // at its first '+'. For example, "Attack+20" gives "Attack" and "+20". Any such entry
            // leaves des empty.
            for (int a = 0; a < 5; a++)
            {
                string temp = rec.Description[a];
                if (!temp.Equals("null"))
                {
                    listattr.Add(temp.Substring(0, temp.IndexOf("+")));
                    listvalue.Add("+" + temp.Substring(temp.IndexOf("+") + 1));
                    isfunction = true;
                }
            }
            if (!isfunction)
            {
                tbl_ItemInfo itemOne = ItemWrapper.FindItemInfo(id);
                des = itemOne.Effect;
                // An Effect of "0" means there is no effect text, so the item's Description is
                // used instead.
                if (des.Equals("0"))
                {
                    des = itemOne.Description;
                }
            }
        }
        else
        {
            tbl_ItemInfo itemOne = ItemWrapper.FindItemInfo(id);
            des = itemOne.Effect;
            if (des.Equals("0"))
            {
                des = itemOne.Description;
            }
        }
        return des;
    }
    /// <summary>
    /// Redraws only the row of the last claimed day, using the same four-state rules as init and
    /// inititem. Before any claim, m_btnitem is null and nothing happens.
    /// </summary>
    public void UpDateView()
    {
        if (m_btnitem == null)
        {
            return;
        }
        if (getIntegerSomeBit(m_time, m_index) == 0 && m_RechargeTimes >= m_index)
        {
            m_btnitem.transform.Find("get").gameObject.SetActive(false);
            m_btnitem.transform.Find("lingqu").gameObject.SetActive(true);
            m_btnitem.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu").gameObject.SetActive(false);
        }
        else if (getIntegerSomeBit(m_time, m_index) == 1)
        {
            m_btnitem.transform.Find("get").gameObject.SetActive(false);
            m_btnitem.transform.Find("lingqu").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
            m_btnitem.transform.Find("yilingqu").gameObject.SetActive(true);
        }
        else if (m_RechargeTimes + 1 == m_index && !PlayerData.GetFlagValueEx(39))
        {
            m_btnitem.transform.Find("get").gameObject.SetActive(true);
            m_btnitem.transform.Find("lingqu").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu").gameObject.SetActive(false);
            m_btnitem.transform.Find("tips").gameObject.SetActive(false);
        }
        else
        {
            m_btnitem.transform.Find("get").gameObject.SetActive(false);
            m_btnitem.transform.Find("lingqu").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
            m_btnitem.transform.Find("yilingqu").gameObject.SetActive(false);
            m_btnitem.transform.Find("tips").gameObject.SetActive(true);
        }
    }

    void OnPress(GameObject obj, bool state)
    {
        if (state)
        {
            PicTipsBgType type;
            Vector3 offset = new Vector3(0, -30, 0);
            type = PicTipsBgType.VerticalBottomRight;
            // Goes up the hierarchy icon → slot clone → icon1 → row: the row's name gives the day
            // and the slot clone's name gives the reward slot, which together pick the ID and
            // count for the tip.
            UI_PicTips.ShowSimpleTips(obj, m_LuxuryAward.AwardEx[Convert.ToInt32(obj.transform.parent.parent.parent.name)].RewID[Convert.ToInt32(obj.transform.parent.name)], m_LuxuryAward.AwardEx[Convert.ToInt32(obj.transform.parent.parent.parent.name)].RewNum[Convert.ToInt32(obj.transform.parent.name)], type, offset);
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }
    void Receive(GameObject go)
    {
        // go.name is the day number given to the button in init or inititem, and its grandparent
        // is that day's row.
        m_index = Convert.ToInt32(go.name);
        m_btnitem = go.transform.parent.parent.gameObject;
        // Only an unlocked, unclaimed day sends a claim request; a claimed day does nothing, and
        // any other day opens the recharge panel if that system is open.
        if (getIntegerSomeBit(m_time, m_index) == 0 && m_RechargeTimes >= m_index)
        {
            HttpCmd cmd = HttpCmd.CmdLuxuryReward(m_index);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    // Of the parsed result only rt and ItemChange are read.
                    PELVATIA_RobGoldBattleResult ret_msg = GameJson.ToObject<PELVATIA_RobGoldBattleResult>(strJson);
                    if (ret_msg.rt == (int)HttpResult.Success)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
                        {
                            UI_MissionDialog dialog = UIManager.GetMissionDialog();
                            dialog.InitData(m_LuxuryAward.AwardEx[m_index].RewID, m_LuxuryAward.AwardEx[m_index].RewNum, GameData.GetLocalText("UI_LuxuryReward", "tips"));
                            PlayerData.UpdateItemChange(ret_msg.ItemChange, strJson);
                            // The bit is set locally after the server confirms, so m_time matches
                            // without a refetch and UpDateView then draws the claimed stamp.
                            m_time = setIntegerSomeBit(m_index, m_time, true);
                            UpDateView();
                        }));
                    }
                }
            }));



        }
        else if (getIntegerSomeBit(m_time, m_index) == 1 && m_RechargeTimes >= m_index)
        {
        }
        else
        {
            if (GameData.GetSystemIsOpen<UI_Recharge>())
            {
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate
                {
                    UIManager.GetRecharge().InitData(1);
                }));
            }
        }
    }
    /// <summary>
    /// Returns bit _Mask of _Resource. For example, (10 &gt;&gt; 3) &amp; 1 = 1, so day 3 counts as
    /// claimed when m_time is 0b1010. C# masks an int shift count to its low five bits.
    /// </summary>
    public static int getIntegerSomeBit(int _Resource, int _Mask)
    {
        return (_Resource >> _Mask) & 1;
    }

    /// <summary>
    /// The bit number comes first and the value second. For example, setIntegerSomeBit(4, 0b0010,
    /// true) returns 0b10010, which is 18. The &amp; 31 keeps the shift within an int.
    /// </summary>
    public static int setIntegerSomeBit(int _Mask, int a, bool flag)
    {
        if (flag)
        {
            a |= 1 << (_Mask & 31);
        }
        else
        {
            a &= ~(1 << (_Mask & 31));
        }
        return a;
    }
    void OnDestroy()
    {
        // Clears the presence flag, unregisters the panel from UIManager and releases its assets
        // so the panel can be opened again from scratch.
        m_Luxurystate = false;
        UIManager.RemoveDict<UI_LuxuryReward>();
        UICommon.ReleaseAssetFromDict(UI_LuxuryReward.GetResName());
    }

    /// <summary>
    /// Picks the first cumulative tier whose key-105 flag is unset and shows its progress and
    /// rewards, or hides the block when none is left. It is called from Start and again after each
    /// successful TotalSignAward.
    /// </summary>
    void SetSignAccumulation()
    {
        List<tbl_SignAccumulation> allInfo = GameData.GetAllSignAccumulation();
        m_CurSignAccumulationInfo = null;
        for (int i = 0; i < allInfo.Count; i++)
        {
            // The flag is looked up by list position i, while TotalSignAward sets it by the tier's
            // Index field, so the two have to agree for the next tier to be chosen.
            if (PlayerData.GetFlagByKeyAndId(105, i) == false)
            {
                m_CurSignAccumulationInfo = allInfo[i];
                break;
            }
        }
        if (m_CurSignAccumulationInfo == null)
        {
            transform.Find("libaomokuai").gameObject.SetActive(false);
            return;
        }
        UILabel lb_curtimes = transform.Find("libaomokuai/cishu_lbl").GetComponent<UILabel>();
        // Shows progress as total sign days over required days. For example, 5 signs with a 7-day
        // tier reads "5/7".
        lb_curtimes.text = UI_DailyReward.s_TotalSignTimes + "/" + m_CurSignAccumulationInfo.Days;
        GameObject go_Gray = transform.Find("libaomokuai/btn/huise_but").gameObject;
        GameObject go_GrayLb = transform.Find("libaomokuai/btn/huise_lbl").gameObject;

        // The gray cover is shown while the required days exceed total sign days; in the 5-of-7
        // example it stays on, and at 7 of 7 it goes away.
        if (m_CurSignAccumulationInfo.Days > UI_DailyReward.s_TotalSignTimes)
        {
            go_Gray.SetActive(true);
            go_GrayLb.SetActive(true);
        }
        else
        {
            go_Gray.SetActive(false);
            go_GrayLb.SetActive(false);
        }

        // Old gift copies are destroyed before rebuilding so repeated calls don't stack icons.
        for (int i = 0; i < m_SignGiftObj.Count; i++)
        {
            GameObject.Destroy(m_SignGiftObj[i]);
        }
        m_SignGiftObj.Clear();
        GameObject go_item = transform.Find("libaomokuai/icon").gameObject;
        go_item.SetActive(false);
        // rowStep is the vertical step between gift rows. Reward2 sits one step and Reward3 two steps
        // from the first.
        float rowStep = transform.Find("libaomokuai/pos1").localPosition.y - go_item.transform.localPosition.y;

        // Each RewardN array is [ID, count]; an ID of 0 or less means the slot is empty and no
        // icon is made for it.
        if (m_CurSignAccumulationInfo.Reward1[0] > 0)
        {
            GameObject tempGo = NGuiHelper.CopyObj(go_item, "Reward1");
            tempGo.SetActive(true);
            tempGo.transform.localPosition = go_item.transform.localPosition;
            SetRewardItemObj(tempGo, m_CurSignAccumulationInfo.Reward1[0], m_CurSignAccumulationInfo.Reward1[1]);
            m_SignGiftObj.Add(tempGo);
        }
        if (m_CurSignAccumulationInfo.Reward2[0] > 0)
        {
            GameObject tempGo = NGuiHelper.CopyObj(go_item, "Reward2");
            tempGo.SetActive(true);
            tempGo.transform.localPosition = go_item.transform.localPosition + new Vector3(0, rowStep, 0);
            SetRewardItemObj(tempGo, m_CurSignAccumulationInfo.Reward2[0], m_CurSignAccumulationInfo.Reward2[1]);
            m_SignGiftObj.Add(tempGo);
        }
        if (m_CurSignAccumulationInfo.Reward3[0] > 0)
        {
            GameObject tempGo = NGuiHelper.CopyObj(go_item, "Reward3");
            tempGo.SetActive(true);
            tempGo.transform.localPosition = go_item.transform.localPosition + new Vector3(0, rowStep * 2, 0);
            SetRewardItemObj(tempGo, m_CurSignAccumulationInfo.Reward3[0], m_CurSignAccumulationInfo.Reward3[1]);
            m_SignGiftObj.Add(tempGo);
        }
    }

    /// <summary>
    /// Fills one gift copy: count label, icon, frame, effect and background, plus a press handler
    /// that shows a tip for this ID and count.
    /// </summary>
    void SetRewardItemObj(GameObject obj, int ID, int num)
    {
        UILabel lb_num = obj.transform.Find("lv").GetComponent<UILabel>();
        // The label reads like "x3" for a count of 3.
        lb_num.text = "x" + num;

        UISprite sp_item = obj.transform.Find("hero_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(sp_item, ID, string.Empty);

        UISprite sp_item_kuang = obj.transform.Find("youxiangkuang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeSmallFrameByID(sp_item_kuang, ID, -1);
        NGuiHelper.CreateSignEffect(ID, sp_item_kuang.gameObject);

        UISprite sp_item_di = obj.transform.Find("yingxiangtouxiang_di").GetComponent<UISprite>();
        NGuiHelper.ChangeIconBackground(sp_item_di, ID);

        // The collider is sized after the icon is set, using the sprite's current width and
        // height.
        sp_item.gameObject.AddComponent<BoxCollider>().size = new Vector3(sp_item.width, sp_item.height, 1);
        UIEventListener.Get(sp_item.gameObject).onPress = (go, state) =>
        {
            if (state)
                UI_PicTips.ShowSimpleTips(go, ID, num, PicTipsBgType.VerticalBottomRight, new Vector3(0, -30, 0));
            else
                UI_PicTips.OffAllTips();
        };
    }

    void Start()
    {
        // Runs after Awake, so the button handlers and child lookups are already set up when the
        // gift block is built.
        SetSignAccumulation();
    }

    /// <summary>
    /// Claims cumulative tier index. On success it updates items, flags the tier, shows the rewards
    /// and rebuilds the block for the next tier.
    /// </summary>
    void TotalSignAward(int index)
    {
        HttpCmd cmd = HttpCmd.CmdTotalSignAward(index);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("TotalSignAward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem ret_msg = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (ret_msg.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(ret_msg.ItemChange, strJson);
                    // The tier is flagged before SetSignAccumulation runs, so the rebuild below
                    // skips it and moves on to the next unflagged tier.
                    PlayerData.SetFlagByKeyAndId(105, index);
                    // Rewards are collected from the tier just claimed, before SetSignAccumulation
                    // replaces m_CurSignAccumulationInfo; doing this after the rebuild would show
                    // the next tier's rewards.
                    List<int> IDs = new List<int>();
                    List<int> Nums = new List<int>();
                    if (m_CurSignAccumulationInfo.Reward1[0] > 0)
                    {
                        IDs.Add(m_CurSignAccumulationInfo.Reward1[0]);
                        Nums.Add(m_CurSignAccumulationInfo.Reward1[1]);                       
                    }
                    if (m_CurSignAccumulationInfo.Reward2[0] > 0)
                    {
                        IDs.Add(m_CurSignAccumulationInfo.Reward2[0]);
                        Nums.Add(m_CurSignAccumulationInfo.Reward2[1]);
                    }
                    if (m_CurSignAccumulationInfo.Reward3[0] > 0)
                    {
                        IDs.Add(m_CurSignAccumulationInfo.Reward3[0]);
                        Nums.Add(m_CurSignAccumulationInfo.Reward3[1]);
                    }
                    UI_ConfirmDialog.RewardDialog(IDs, Nums,
                            GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));
                    SetSignAccumulation();
                }
                else
                {
                    // A server rejection is only logged; the block and flags are left unchanged.
                    Debug.Log(ret_msg.err);
                }
            }
        }));
    }
}
