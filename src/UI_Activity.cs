/*
 * Shows a paged, horizontally scrolling screen of limited stages for one ActivityMode, with three
 * stage cards per page. InitData loads the stage list for the mode and uses the weekly schedule
 * and the clock to work out which stages are open. It moves open stages to the front and builds
 * the first page. Cards are cloned from a hidden template only for the page in view, and cards off
 * the current page are destroyed when the scroll tween ends. Page changes come from the arrow
 * buttons or from a swipe seen in Update, and m_MoveFlag blocks a new change until the tween's
 * callback sets it again; each frame CheckTime restyles the visible cards as open or closed. The
 * static helpers report remaining attempts and whether a bonus event currently covers a stage's
 * world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Activity : MonoBehaviour
{
    /// <summary>
    /// Resource paths loaded for this screen; OnDestroy releases the same list, so the two stay in
    /// step.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Active/UI_Activity", UICommon.Get3DSmallCardResPath() };
    }

    /// <summary>
    /// Mode of the most recent InitData; it is static so that the static GetHookState can pick the
    /// VIP refresh type from it.
    /// </summary>
    public static ActivityMode m_CurMode;

    protected GameObject m_BtnBack;
    private GameObject m_BtnLeft;
    private GameObject m_BtnRight;

    protected GameObject m_Scrollview;
    private GameObject m_Item;
    private GameObject m_Point;
    /// <summary>
    /// Stage rows for the current mode; after SortLimitList it holds open stages first, and its
    /// indexes line up with m_StageItemList and m_StageIsOpen.
    /// </summary>
    private List<tbl_LimitedInfo> m_StageIDList;
    /// <summary>
    /// Card objects by stage index; an entry is null until CreateItem builds it and becomes null
    /// again after DestroyItem removes it.
    /// </summary>
    private GameObject[] m_StageItemList;
    /// <summary>
    /// Scroll view local position captured in Awake; every page tween starts from it.
    /// </summary>
    private Vector3 m_ScrvPosition;

    private int m_OpenStageNum;
    /// <summary>
    /// Open flag per stage index. Entries are only ever set to true, by SetStageOpenDay, and each
    /// new array starts all false. It is null until InitData runs, which CheckTime tests for.
    /// </summary>
    private bool[] m_StageIsOpen;
    /// <summary>
    /// One-based page number; CreateItem, DestroyItem and SetUnopen work with the zero-based value
    /// m_CurPage - 1.
    /// </summary>
    protected int m_CurPage;

    private GameObject m_EventObj;

    /// <summary>
    /// Stage index of the last open stage the player chose to enter.
    /// </summary>
    public static int s_ActiveIndex;

    /// <summary>
    /// True when InitData ran while the world map UI existed.
    /// </summary>
    public static bool s_IsFromWorldMap;

    /// <summary>
    /// Gate for page changes. It is cleared when a move starts and set again when the tween
    /// finishes or the requested page is clamped, so a swipe or arrow click cannot start a second
    /// move mid-tween.
    /// </summary>
    protected bool m_MoveFlag = true;

    /// <summary>
    /// 初始化
    /// </summary>
    protected void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        // The back button and both arrow buttons share BtnClick, which tells them apart by object
        // reference.
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnLeft = transform.Find("leftarrow").gameObject;
        UIEventListener.Get(m_BtnLeft).onClick = BtnClick;
        m_BtnRight = transform.Find("rightarrow").gameObject;
        UIEventListener.Get(m_BtnRight).onClick = BtnClick;

        m_Scrollview = transform.Find("fuben/ScrollView").gameObject;
        m_Point = m_Scrollview.transform.Find("pos1").gameObject;
        transform.Find("shiguangzhixue_bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(915, 485, 1);
        // Template card: it is kept hidden and only cloned by CreateItem, so it never shows
        // itself.
        m_Item = transform.Find("fuben/ScrollView/fuben1").gameObject;
        m_Item.SetActive(false);
        // Recorded before any tween moves the scroll view, so SetPageMove always starts from the
        // resting origin.
        m_ScrvPosition = m_Scrollview.transform.localPosition;
        setBG();
        // Bonus-event badge template, copied onto a card by CreateItem when an event covers its
        // stage.
        m_EventObj = transform.Find("fuben/ScrollView/duobeijiangli").gameObject;
        m_EventObj.SetActive(false);
        transform.Find("fuben/ScrollView/fuben2").gameObject.SetActive(false);
        transform.Find("gonghui").gameObject.SetActive(false);
    }

    /// <summary>
    /// Gathers the four numbered pattern sprites plus the plain one, five in all, and hands them to
    /// the helper so the background is restyled together.
    /// </summary>
    private void setBG()
    {
        List<UISprite> BgList = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            BgList.Add(transform.Find("huawen" + (i + 1)).GetComponent<UISprite>());
        }
        BgList.Add(transform.Find("huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(BgList);
    }

    /// <summary>
    /// 数据初始化
    /// </summary>
    public void InitData(ActivityMode mode)
    {
        // Set first, because GetHookState, reached through SetItemInfo later in this method, reads
        // the static mode.
        m_CurMode = mode;

        if (UIManager.UIExist<UI_WorldMap>())
        {
            s_IsFromWorldMap = true;
        }
        else
        {
            s_IsFromWorldMap = false;
        }
        // Any mode other than Activity is tagged as a kingdom mission for the combo-skill screen.
        if (mode == ActivityMode.Activity)
        {
            UI_SkipComboSkill.s_FromType = FromType.Activity;
        }
        else
        {
            UI_SkipComboSkill.s_FromType = FromType.KingdomMission;
        }
        string titleStr = string.Empty;
        // For a mode that is neither of the two, the title stays empty.
        if (mode == ActivityMode.KingdomMission)
        {
            titleStr = GameData.GetLocalText("UI_Activity", "KingdomMission");
        }
        else if (mode == ActivityMode.Activity)
        {
            titleStr = GameData.GetLocalText("UI_Activity", "Activity");
        }
        UILabel title = transform.Find("shuguang_wenzi").GetComponent<UILabel>();
        title.text = titleStr;
        NGuiHelper.SetLabelFont(title, 1, Color.black, "FZHTJW");

        // The mode's integer value is used as the group ID for the stage table.
        m_StageIDList = GameData.GetLimitedListByGroupID((int)mode);
        // The flag array must exist before SortLimitList, because GetOpenTime writes into it by
        // index.
        m_StageIsOpen = new bool[m_StageIDList.Count];
        SortLimitList();

        // Allocated after the sort so card slots follow the sorted order; all slots start null.
        m_StageItemList = new GameObject[m_StageIDList.Count];
        m_CurPage = 1;
        // Sets the page label and arrows and builds page 1's cards through CreateItem(0).
        SetCurPage();
        Town_Manager.SceneCtrl.TownLightActive(false);
        // Places the end marker after the last page. Each page is 850 wide, so with 7 stages there
        // are (6 / 3) + 1 = 3 pages and x = 850 * 3 - 425 = 2125.
        m_Point.transform.localPosition = new Vector3(850 * ((m_StageIDList.Count - 1) / 3 + 1) - 425, 0, 0);
    }

    /// <summary>
    /// Builds the missing cards for a zero-based page, meaning indexes page*3 to page*3+2, and
    /// keeps cards already present. Each clone sits 285 units right of the template per index, so
    /// index 4 lands at template x + 1140. This gives every card a fixed slot on the long scroll
    /// strip.
    /// </summary>
    private void CreateItem(int curPage)
    {
        for (int i = 0; i < m_StageIDList.Count; i++)
        {
            if (i >= curPage * 3 && i <= curPage * 3 + 2 && m_StageItemList[i] == null)
            {
                GameObject go = Instantiate(m_Item) as GameObject;
                go.transform.parent = m_Item.transform.parent;
                go.transform.localScale = m_Item.transform.localScale;
                go.transform.localPosition = m_Item.transform.localPosition + new Vector3(285 * i, 0, 0);
                go.SetActive(true);
                go.name = "item" + i;

                m_StageItemList[i] = go;
                SetItemInfo(go, m_StageIDList[i], i);

                // Only the row's first stage ID decides whether the event badge is shown.
                if (CheckStageEventByStageID(m_StageIDList[i].StageID[0]))
                {
                    GameObject goEvent = NGuiHelper.CopyObj(m_EventObj, "Event");
                    goEvent.transform.parent = go.transform;
                    goEvent.transform.localPosition = new Vector3(126, -66, 0);
                    goEvent.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every card outside the given zero-based page and nulls its slot, so CreateItem
    /// rebuilds it if the player returns. It runs from the tween callback, after the old page has
    /// scrolled away.
    /// </summary>
    private void DestroyItem(int curPage)
    {
        for (int i = 0; i < m_StageIDList.Count; i++)
        {
            if (i < curPage * 3 || i > curPage * 3 + 2)
            {
                if (m_StageItemList[i] != null)
                {
                    Destroy(m_StageItemList[i]);
                    m_StageItemList[i] = null;
                }
            }
        }
    }

	/// <summary>
	/// Rebuilds the card of the first stage with this StageIndex. The card at that index is passed
	/// on as it is, so it must exist, which means its page must be built.
	/// </summary>
	public void ResetItemObj(int stageIndex)
    {
        for (int i = 0; i < m_StageIDList.Count; i++)
        {
            if (m_StageIDList[i].StageIndex == stageIndex)
            {
                SetItemInfo(m_StageItemList[i], m_StageIDList[i], i);
                return;
            }
        }
    }

    /// <summary>
    /// 当这个UI被销毁的时候
    /// </summary>
    private void OnDestroy()
    {
        // The town light switched off in InitData is restored unless UI_BattleChooseLv3 is still
        // open.
        if (!UIManager.UIExist<UI_BattleChooseLv3>())
        {
            Town_Manager.SceneCtrl.TownLightActive(true);
        }
        // Unregisters the screen and frees the resources named by GetResName.
        UIManager.RemoveDict<UI_Activity>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Runs GetOpenTime on each row only to set m_StageIsOpen, then rebuilds the list with open
    /// stages first. Open rows are inserted at the front, so among themselves they come out
    /// reversed: open rows at 1 and 3 give [3, 1, then the closed rows in order].
    /// </summary>
    private void SortLimitList()
    {
        for (int i = 0; i < m_StageIDList.Count; i++)
        {
            // The row is looked up again by StageIndex, and GetOpenTime reads that looked-up row.
            tbl_LimitedInfo data = GameData.GetLimitedInfoByIndex(m_StageIDList[i].StageIndex);
            GetOpenTime(data, i);
        }

        List<tbl_LimitedInfo> newList = new List<tbl_LimitedInfo>();
        m_OpenStageNum = 0;
        for (int i = 0; i < m_StageIsOpen.Length; i++)
        {
            if (m_StageIsOpen[i])
            {
                newList.Insert(0, m_StageIDList[i]);
                m_OpenStageNum++;
            }
            else
            {
                newList.Add(m_StageIDList[i]);
            }
        }
        m_StageIDList = newList;
        // The reorder changed the indexes, so the old flags no longer match. The new array starts
        // all false, and SetItemInfo, through GetOpenTime, sets flags again for each card it
        // builds. A stage's flag therefore stays false until its page is built.
        m_StageIsOpen = new bool[m_StageIDList.Count];
        SetOpenStage(m_OpenStageNum);
    }

    /// <summary>
    /// Fills the header count with the open stages and then the total, through the localized format
    /// text.
    /// </summary>
    private void SetOpenStage(int times)
    {
        UILabel text = transform.Find("jinrikaiqifuben").GetComponent<UILabel>();
        text.text = string.Format(GameData.GetLocalText("UI_Activity", "OpenStageNum"), times, m_StageIDList.Count);
    }

    /// <summary>
    /// Fills one card from its row: name, schedule text, level requirement, attempt-state pictures,
    /// the boss 3D card and the loot icons. It also wires clicks to BtnClick. Calling GetOpenTime
    /// here also sets m_StageIsOpen[index] for this card.
    /// </summary>
    private void SetItemInfo(GameObject obj, tbl_LimitedInfo info, int index)
    {
        int StageIndex = info.StageIndex;
        UILabel FubenName = obj.transform.Find("fubenming_wenzi").GetComponent<UILabel>();
        FubenName.overflowMethod = UILabel.Overflow.ResizeFreely;
        FubenName.text = info.StageName;
        NGuiHelper.SetLabelStyle(FubenName, 2, new Color(0.38823529411764707f, 0.19215686274509805f, 0.015686274509803921f, 1), new Color(1, 0.91764705882352937f, 0, 1), new Color(1, 0.40000000000000002f, 0, 1), "FZHTJW");

        UILabel Time = obj.transform.Find("shuoming_wenzi").GetComponent<UILabel>();
        Time.overflowMethod = UILabel.Overflow.ResizeFreely;
        Time.text = GetOpenTime(info, index);
        Time.color = new Color(1, 0.58039215686274514f, 0.23921568627450981f, 1);

        UILabel NeedLv = obj.transform.Find("shuoming_wenzi2").GetComponent<UILabel>();
        NeedLv.text = string.Empty;
        NeedLv.overflowMethod = UILabel.Overflow.ResizeFreely;
        // The level line stays empty unless the player is below the stage's LimitLv.
        if (PlayerData.GetPlayerLv() < info.LimitLv)
        {
            NeedLv.text = string.Format(GameData.GetLocalText("UI_Activity", "needlv"), info.LimitLv);
        }

        UILabel FubenDiaoluo = obj.transform.Find("diaoluo_wenzi").GetComponent<UILabel>();
        FubenDiaoluo.overflowMethod = UILabel.Overflow.ResizeHeight;
        FubenDiaoluo.alignment = NGUIText.Alignment.Left;
        FubenDiaoluo.text = string.Empty;
        FubenDiaoluo.color = new Color(1, 0.58039215686274514f, 0.23921568627450981f, 1);

        UILabel PassTime = obj.transform.Find("weikaiqi_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(PassTime, 1, Color.black, "FZHTJW");
        UIEventListener.Get(obj).onClick = BtnClick;

        // From GetHookState: 2 shows the schedule text and hides both choice pictures; 1 shows
        // choiceone_pic1 and the drop label; 0 shows both pictures and the drop label.
        int hookState = GetHookState(info.StageID[0]);
        if (hookState == 2)
        {
            obj.transform.Find("choiceone_pic").gameObject.SetActive(false);
            obj.transform.Find("choiceone_pic1").gameObject.SetActive(false);
            Time.gameObject.SetActive(true);
            FubenDiaoluo.gameObject.SetActive(false);
        }
        else if (hookState == 1)
        {
            obj.transform.Find("choiceone_pic").gameObject.SetActive(false);
            obj.transform.Find("choiceone_pic1").gameObject.SetActive(true);
            Time.gameObject.SetActive(false);
            FubenDiaoluo.gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("choiceone_pic").gameObject.SetActive(true);
            obj.transform.Find("choiceone_pic1").gameObject.SetActive(true);
            Time.gameObject.SetActive(false);
            FubenDiaoluo.gameObject.SetActive(true);
        }

        UISprite picRace = obj.transform.Find("fuben_bg").GetComponent<UISprite>();
        // Only the boss ID and a zero badge are set; the helper builds the card from these.
        PELVATIA_OtherPlayerHeroInfo data = new PELVATIA_OtherPlayerHeroInfo();
        data.id = info.BOSSID;
        data.Badge = 0;
        UICommon.Create3DCardActivity(data, this.gameObject, picRace.gameObject, 14, 16384, info.BGP_perfab, false, index, true);
        
        GameObject BaoshiObj = obj.transform.Find("jl/jiangli_icon").gameObject;
        // The spacing between loot icons is the x distance from the template icon to the pos5
        // marker; icon i sits i times that distance from the template.
        float SpaceX = obj.transform.Find("jl/pos5").localPosition.x - obj.transform.Find("jl/jiangli_icon").localPosition.x;
        for (int i = 0; i < info.Loot.Length; i++)
        {
            GameObject go;
            if (i == 0)
            {
                // The first loot entry reuses the template icon in place; later entries are
                // clones.
                go = BaoshiObj;
            }
            else
            {
                go = Instantiate(BaoshiObj) as GameObject;
                go.transform.parent = BaoshiObj.transform.parent;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = BaoshiObj.transform.localPosition + i * new Vector3(SpaceX, 0, 0);
            }
            // The name holds the loot ID, which the press handler below parses back from the
            // frame's parent, so the name must stay a plain integer.
            go.name = info.Loot[i].ToString();
            NGuiHelper.ChangeIconByID(go.transform.Find("baoshi_icon").GetComponent<UISprite>(), info.Loot[i], string.Empty);
            NGuiHelper.ChangeSmallFrameByID(go.transform.Find("baoshiikuang").GetComponent<UISprite>(), info.Loot[i]);
            NGuiHelper.ChangeIconBackground(go.transform.Find("baoshi_bg").GetComponent<UISprite>(), info.Loot[i]);
            go.transform.Find("baoshiikuang").gameObject.AddComponent<BoxCollider>().size = new Vector3(go.transform.Find("baoshiikuang").GetComponent<UISprite>().width, go.transform.Find("baoshiikuang").GetComponent<UISprite>().height, 1);
            // Holding the frame shows the item tip for that ID, offset 35 units left; releasing it
            // closes all tips.
            UIEventListener.Get(go.transform.Find("baoshiikuang").gameObject).onPress = (GameObject tipObj, bool _state) =>
            {
                if (_state)
                {
                    PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
                    Vector3 offsetV3 = new Vector3(-35, 0, 0);
                    UI_PicTips.ItemCommonTips(tipObj, int.Parse(tipObj.transform.parent.name), 1, type, offsetV3);
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };
        }
    }

    /// <summary>
    /// Marks the stage open when the clock is inside a window that starts at hour OpenTime on week2
    /// and runs to the same hour the next day. With OpenTime 5 and Monday, the stage is open from
    /// Monday 05:00 to Tuesday 04:59. The third test covers Saturday's window running into Sunday,
    /// since Sunday is 0 and not Saturday + 1. The method only ever sets true.
    /// </summary>
    private void SetStageOpenDay(tbl_LimitedInfo info, DayOfWeek week2, int index)
    {
        DayOfWeek week1 = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
        int h = GlobalTools.GetDayHour(PlayerData.SystemTime);
        if (((week1 == week2) && (h >= info.OpenTime)) || (((int)week1 == (int)week2 + 1) && (h < info.OpenTime)) || ((week1 == DayOfWeek.Sunday) && (week2 == DayOfWeek.Saturday) && (h < info.OpenTime)))
        {
            m_StageIsOpen[index] = true;
        }
    }

    /// <summary>
    /// Builds the schedule text from OpenWeek, whose index 0 is Sunday and 1 to 6 are Monday to
    /// Saturday, matching DayOfWeek numbering. It calls SetStageOpenDay for each open day as it
    /// goes. Weekdays are joined with the Point text, and Sunday, if open, is appended after them.
    /// </summary>
    private string GetOpenTime(tbl_LimitedInfo info, int index)
    {
        string text = GameData.GetLocalText("UI_Activity", "Weekly");
        int times = 0;
        List<string> openWeek = new List<string>();
        // Starts at 1, so Sunday is handled after the loop and ends up last in the text.
        for (int i = 1; i < info.OpenWeek.Length; i++)
        {
            if (info.OpenWeek[i] > 0)
            {
                // Counts every positive entry, including any past index 6 that the switch ignores.
                times++;
                switch (i)
                {
                    case 1:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Monday"));
                        SetStageOpenDay(info, DayOfWeek.Monday, index);
                        break;
                    case 2:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Tuesday"));
                        SetStageOpenDay(info, DayOfWeek.Tuesday, index);
                        break;
                    case 3:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Wednesday"));
                        SetStageOpenDay(info, DayOfWeek.Wednesday, index);
                        break;
                    case 4:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Thursday"));
                        SetStageOpenDay(info, DayOfWeek.Thursday, index);
                        break;
                    case 5:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Friday"));
                        SetStageOpenDay(info, DayOfWeek.Friday, index);
                        break;
                    case 6:
                        openWeek.Add(GameData.GetLocalText("UI_Activity", "Saturday"));
                        SetStageOpenDay(info, DayOfWeek.Saturday, index);
                        break;
                    default:
                        break;
                }
            }
        }

        for (int i = 0; i < openWeek.Count; i++)
        {
            text += openWeek[i];
            if (i < openWeek.Count - 1)
            {
                text += GameData.GetLocalText("UI_Activity", "Point");
            }
        }
        if (info.OpenWeek[0] > 0)
        {
            times++;
            text += GameData.GetLocalText("UI_Activity", "Sunday");
            SetStageOpenDay(info, DayOfWeek.Sunday, index);
        }
        text += GameData.GetLocalText("UI_Activity", "Open");

        // When all seven days are open, the whole text is replaced with the every-day text; the
        // open flag was still set above.
        if (times == 7)
        {
            text = GameData.GetLocalText("UI_Activity", "DayOpen");
        }

        return text;
    }

    /// <summary>
    /// Over the world map, the activity screen is torn down through UIManager; otherwise control
    /// goes back to the previous UI.
    /// </summary>
    private void returnBack()
    {
        if (UIManager.UIExist<UI_WorldMap>())
        {
            UIManager.DestroyActivity();
        }
        else
        {
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    /// <summary>
    /// 按键响应
    /// </summary>
    protected void BtnClick(GameObject obj)
    {
        // Buttons are matched by reference; any other object is looked up among the card objects.
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnLeft)
        {
            setCurPageChange(m_CurPage - 1);
        }
        else if (obj == m_BtnRight)
        {
            setCurPageChange(m_CurPage + 1);
        }
		else
        {
            // Null slots never match, so only built cards respond.
            for (int i = 0; i < m_StageIDList.Count; i++)
            {
                if (obj == m_StageItemList[i])
                {
                    long systemTime = PlayerData.SystemTime;
                    int hour = GlobalTools.GetDayHour(systemTime);
                    // Level is checked before the open flag, so a player below the level sees the
                    // level hint even on an open stage.
                    if (PlayerData.GetPlayerLv() < m_StageIDList[i].LimitLv)
                    {
                        UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Activity", "needlv"), m_StageIDList[i].LimitLv));
                        return;
                    }
                    else if (m_StageIsOpen[i])
                    {
                        List<string> resList1 = UI_ChooseDifficulty.GetResName();
                        // The callback captures i, which still points at this card because the
                        // method returns straight after starting the load.
                        StartCoroutine(UICommon.LoadUIRes(resList1, () =>
                        {
                            UI_ChooseDifficulty ui = UIManager.GetChooseDifficulty();
                            // Stored before the difficulty screen is set up.
                            s_ActiveIndex = m_StageIDList[i].StageIndex;
                            ui.InitData(m_StageIDList[i].StageIndex);
                        }, null));
                        return;
                    }
                    else
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Activity", "Unopen"));
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clears running actions on the arrow backgrounds and resets their opacity before starting
    /// their fade.
    /// </summary>
    protected void Start()
    {
        UIManager.SetDepth(m_Scrollview);
        iAction.ClearAction(m_BtnLeft.transform.Find("Background").gameObject, false);
        iAction.ClearAction(m_BtnRight.transform.Find("Background").gameObject, false);
        m_BtnLeft.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
        m_BtnRight.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
        NGuiHelper.SetArrowFade(m_BtnLeft);
        NGuiHelper.SetArrowFade(m_BtnRight);
    }

    /// <summary>
    /// Registers the escape handler every frame, then turns a swipe into a page change. Page p
    /// rests at clip offset 850 * (p - 1), and drifting more than 50 units past that in either
    /// direction moves one page. On page 2 (resting at 850), an offset of 910 goes to page 3 and
    /// 790 goes to page 1.
    /// </summary>
    protected void Update()
    {
        UIManager.SetEscapeCallback<UI_Activity>(() => returnBack());

        if (m_MoveFlag)
        {
            UIPanel panel = m_Scrollview.GetComponent<UIPanel>();
            float clip_xy = panel.clipOffset.x;    // clip offset
            if (clip_xy - 850 * (m_CurPage - 1) > 50)
            {
                setCurPageChange(m_CurPage + 1);
            }
            else if (clip_xy - 850 * (m_CurPage - 1) < -50)
            {
                setCurPageChange(m_CurPage - 1);
            }
        }
        CheckTime();
    }

    /// <summary>
    /// Restyles cards every frame from m_StageIsOpen; SetUnopen skips all but the current page, and
    /// nothing happens before InitData allocates the flags.
    /// </summary>
    protected void CheckTime()
    {
        if (m_StageIsOpen == null)
        {
            return;
        }

        long systemTime = PlayerData.SystemTime;
        int hour = GlobalTools.GetDayHour(systemTime);
        for (int i = 0; i < m_StageIsOpen.Length; i++)
        {
            SetUnopen(i, m_StageIsOpen[i]);
        }
    }

    /// <summary>
    /// Styles a visible card as open, with the name gradient and time colour from SetItemInfo, a
    /// white background, the effect shown and the closed label hidden. Otherwise it styles it as
    /// closed, with grey name and background, the effect hidden and the closed label shown. The
    /// effect child is picked by index modulo 8, so index 9 uses effect _1; if that child is
    /// missing the card is left as it is.
    /// </summary>
    private void SetUnopen(int index, bool flag)
    {
        int page = m_CurPage - 1;
        if (index >= page * 3 && index <= page * 3 + 2)
        {
            UILabel FubenName = m_StageItemList[index].transform.Find("fubenming_wenzi").GetComponent<UILabel>();
            UILabel Time = m_StageItemList[index].transform.Find("shuoming_wenzi").GetComponent<UILabel>();
            UILabel PassTime = m_StageItemList[index].transform.Find("weikaiqi_wenzi").GetComponent<UILabel>();
            int j = index % 8;
            if (transform.Find("effect_uiherobook_3d_small/effect_uiherobook_3d_" + j) != null)
            {
                GameObject obj = transform.Find("effect_uiherobook_3d_small/effect_uiherobook_3d_" + j).gameObject;

                if (flag)
                {
                    FubenName.gradientTop = new Color(1, 0.91764705882352937f, 0, 1);
                    FubenName.gradientBottom = new Color(1, 0.40000000000000002f, 0, 1);
                    Time.color = new Color(1, 0.58039215686274514f, 0.23921568627450981f, 1);
                    m_StageItemList[index].transform.Find("fuben_bg").GetComponent<UITexture>().color = Color.white;
                    obj.SetActive(true);
                    PassTime.gameObject.SetActive(false);
                }
                else
                {
                    FubenName.gradientTop = new Color(0.63529411764705879f, 0.63529411764705879f, 0.63529411764705879f, 1);
                    FubenName.gradientBottom = new Color(0.63529411764705879f, 0.63529411764705879f, 0.63529411764705879f, 1);
                    Time.color = Color.white;
                    m_StageItemList[index].transform.Find("fuben_bg").GetComponent<UITexture>().color = Color.gray;
                    obj.SetActive(false);
                    PassTime.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a move is running or before the card array exists. An out-of-range request
    /// only clamps m_CurPage and reopens the gate, with no rebuild or tween. A valid page builds
    /// its cards first and then starts the tween, whose callback reopens the gate. With 4 stages
    /// there are (3 / 3) + 1 = 2 pages, so a request for page 3 clamps to 2.
    /// </summary>
    protected void setCurPageChange(int page)
    {
        if (!m_MoveFlag || m_StageItemList == null)
        {
            return;
        }
        m_MoveFlag = false;
        int totalPage = (m_StageIDList.Count - 1) / 3 + 1;
        if (page > totalPage)
        {
            m_CurPage = totalPage;
            m_MoveFlag = true;
        }
        else if (page < 1)
        {
            m_CurPage = 1;
            m_MoveFlag = true;
        }
        else
        {
            m_CurPage = page;
            SetCurPage();
            SetPageMove();
        }
    }

    /// <summary>
    /// Updates the current/total label and the arrows: both are hidden with one page, only left
    /// shows on the last page, only right on the first, and both otherwise. It then builds the
    /// current page's cards. An empty list still counts as one page, since (0 - 1) / 3 truncates to
    /// 0.
    /// </summary>
    private void SetCurPage()
    {
        int totalPage = (m_StageIDList.Count - 1) / 3 + 1;
        UILabel pageLabel = transform.Find("page/page_fonts1").GetComponent<UILabel>();
        pageLabel.text = m_CurPage + "/" + totalPage;

        if (totalPage < 2)
        {
            m_BtnLeft.SetActive(false);
            m_BtnRight.SetActive(false);
        }
        else if (m_CurPage == totalPage)
        {
            m_BtnLeft.SetActive(true);
            m_BtnRight.SetActive(false);
        }
        else if (m_CurPage == 1)
        {
            m_BtnLeft.SetActive(false);
            m_BtnRight.SetActive(true);
        }
        else
        {
            m_BtnLeft.SetActive(true);
            m_BtnRight.SetActive(true);
        }
        CreateItem(m_CurPage - 1);
    }

    /// <summary>
    /// Tweens the scroll view over 0.25 seconds from the position saved in Awake to x = 855 * (page
    /// - 1), so page 3 ends at 1710. When the tween ends, the gate opens and cards off the new page
    /// are destroyed, so both pages exist only during the move.
    /// </summary>
    private void SetPageMove()
    {
        Vector3 v3End = new Vector3(855 * (m_CurPage - 1), 0, 0);
        iAction.AddActionWithCallback(m_Scrollview, new ActionScrvMoveTo(0.25f, m_ScrvPosition, v3End), () =>
        {
            m_MoveFlag = true;
            DestroyItem(m_CurPage - 1);
        });
    }

    #region 共用静态方法
    /// <summary>
    /// Returns 2 while daily attempts remain, counted as DailyTimeLimit minus times played plus
    /// attempts bought for the stage. It returns 1 when none remain but the mode's VIP refresh
    /// count is below its limit, and 0 otherwise. With a limit of 3, 3 played and 1 bought, 1
    /// attempt remains and the result is 2. It reads the static m_CurMode, so it follows the mode
    /// of the last InitData.
    /// </summary>
    public static int GetHookState(int StageID)
    {
        tbl_StageInfo info = StageWrapper.FindStage(StageID);
        StageDynamic dyinfo = StageWrapper.FindDynamicStage(StageID);
        VipConfigType type;
        if (m_CurMode == ActivityMode.KingdomMission)
        {
            type = VipConfigType.ActiveDungeonRefresh;
        }
        else
        {
            type = VipConfigType.ActiveDungeonRefresh2;
        }

        int buycount = 0;
        if (PlayerData.BuyLimitCount.ContainsKey(info.StageIndex))
        {
            buycount = PlayerData.BuyLimitCount[info.StageIndex];
        }

        int WaitCount = info.DailyTimeLimit - dyinfo.timesPlayed + buycount;
        if (WaitCount > 0)
        {
            return 2;
        }
        else
        {
            int vipMaxCount = GameData.GetVipTimes(PlayerData.VipLevel, type);
            int vipCurCount = PlayerData.GetVipCountByKey((int)type);
            if (vipCurCount < vipMaxCount)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// True only when the activity system is open and some activity stage has a running bonus
    /// event.
    /// </summary>
    public static bool CheckActivityStageEvent()
    {
        if (GameData.GetSystemIsOpen<UI_Activity>())
        {
            return CheckStageEvent(ActivityMode.Activity);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The same check for the kingdom mission list, gated on its own system being open.
    /// </summary>
    public static bool CheckKingdomMissionStageEvent()
    {
        if (GameData.GetSystemIsOpen<UI_KingdomMission>())
        {
            return CheckStageEvent(ActivityMode.KingdomMission);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Stops at the first row whose first stage ID has a running event; an empty list gives false.
    /// </summary>
    private static bool CheckStageEvent(ActivityMode mode)
    {
        List<tbl_LimitedInfo> list = GameData.GetLimitedListByGroupID((int)mode);
        for (int i = 0; i < list.Count; i++)
        {
            if (CheckStageEventByStageID(list[i].StageID[0]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The world ID is the stage ID divided by 100 with the remainder dropped, so stage 10305
    /// belongs to world 103. An event counts while the system time is at or after StartTime and
    /// before EndTime.
    /// </summary>
    private static bool CheckStageEventByStageID(int stageID)
    {
        for (int i = 0; i < PlayerData.EventsB.Length; i++)
        {
            for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
            {
                int worldID = stageID / 100;
                if ((PlayerData.EventsB[i].Param[j].WorldID == worldID) && (PlayerData.SystemTime >= PlayerData.EventsB[i].StartTime) && (PlayerData.SystemTime < PlayerData.EventsB[i].EndTime))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same event match as CheckStageEventByStageID and returns the third Bonus value of
    /// the first match divided by 100 with truncation, so 250 gives 2. It returns 0 when no event
    /// covers the stage.
    /// </summary>
    public static int GetItemBonus(int stageID)
    {
        for (int i = 0; i < PlayerData.EventsB.Length; i++)
        {
            for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
            {
                int worldID = stageID / 100;
                if ((PlayerData.EventsB[i].Param[j].WorldID == worldID) && (PlayerData.SystemTime >= PlayerData.EventsB[i].StartTime) && (PlayerData.SystemTime < PlayerData.EventsB[i].EndTime))
                {
                    return (PlayerData.EventsB[i].Param[j].Bonus[2] / 100);
                }
            }
        }
        return 0;
    }
    #endregion
}
