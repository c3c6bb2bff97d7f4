/*
 * Builds and runs a scrolling mission panel with three tabs: quest type 2 (daily), type 1
 * (achievement) and type 5 (hero collect). InitUI reloads every quest from QuestWrapper into
 * m_AlllMissions, sorts it and puts extra daily entries in front of it (month card, world boss,
 * VIP gift, power meal). GetMissionInfoList then filters m_AlllMissions into m_Missions for the
 * selected tab. init() clones at most m_SceenItemCount + 2 rows, and Update recycles those rows as
 * the list scrolls, turning each row's local y back into a data index. Clicks either claim a
 * reward over HTTP, show UI_MissionDialog and rebuild the rows, or jump to another screen through
 * JumpInterFace; static fields keep the tab and scroll state between panel instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Mission : MonoBehaviour
{
    /// <summary>
    /// Back button; BtnClick compares the clicked object against it.
    /// </summary>
    private GameObject m_BtnBack;
    /// <summary>
    /// Scroll indicator sprite; Update moves it vertically in proportion to the scroll amount.
    /// </summary>
    private UISprite m_SprBar;
    private UIScrollView m_uiScrv;
    /// <summary>
    /// Local position of the scroll view captured in Awake; initData puts the view back here
    /// whenever the rows are rebuilt.
    /// </summary>
    private Vector3 m_ScrvPosition;
    /// <summary>
    /// Hidden template row. Every visible row is an Instantiate copy placed at template position +
    /// slot * m_OffsetY.
    /// </summary>
    private GameObject m_ItemObj;
    /// <summary>
    /// Inner button object of each of the three tabs; the list index equals m_BtnIndex (0 daily, 1
    /// achievement, 2 hero collect).
    /// </summary>
    private List<GameObject> m_BtnTypeList;
    /// <summary>
    /// Rows in creation order. m_BtnGets (and m_BtnGos on tabs other than 2) are parallel to this
    /// list by index.
    /// </summary>
    private List<GameObject> m_ItemObjs = new List<GameObject>();
    /// <summary>
    /// Reward icon clones, one list per pool slot. The slot is data index % (m_SceenItemCount + 2),
    /// which equals a row's creation index for as long as that row exists.
    /// </summary>
    private List<List<GameObject>> m_IconObjsList = new List<List<GameObject>>();
    /// <summary>
    /// The same rows as m_ItemObjs, kept sorted top to bottom by scroll order. Update rotates the
    /// first or last element to the other end.
    /// </summary>
    private List<GameObject> m_SortItemObjs = new List<GameObject>();
    /// <summary>
    /// World-space y thresholds measured in Awake at slots -1 and m_SceenItemCount + 1. A row that
    /// passes them is recycled.
    /// </summary>
    private float m_MinPositionY, m_MaxPositionY;
    /// <summary>
    /// Last drag direction recorded by OnScrvDrag; Update reads it to decide which end to recycle.
    /// </summary>
    private DirectionInfo m_Direction;
    /// <summary>
    /// Number of rows the screen shows. The pool holds this + 2 rows, which is 6 with the value 4.
    /// </summary>
    private int m_SceenItemCount = 4;

    /// <summary>
    /// Missions of the selected tab. Entry k belongs to the row whose local y maps to data index k.
    /// </summary>
    private List<MissionInfo> m_Missions = new List<MissionInfo>();
    /// <summary>
    /// All quests plus the extra daily entries. InitUI replaces it, and the claim callbacks remove
    /// entries from it.
    /// </summary>
    private List<MissionInfo> m_AlllMissions = new List<MissionInfo>();

    /// <summary>
    /// Clone of the "baitiao" strip that init moves below the last row, so its position tracks the
    /// list length.
    /// </summary>
    private GameObject m_ScrvGuardObj;

    private List<GameObject> m_BtnGos = new List<GameObject>();
    private List<GameObject> m_BtnGets = new List<GameObject>();

    /// <summary>
    /// The four statics below are shared by every instance: Update writes the front item values and
    /// QuestComplete writes the scroll values.
    /// </summary>
    private static Vector3 m_FrontItemPos;
    private static int m_FrontItemIndex = 0;
    private static Vector2 m_ScrvOffset;
    private static Vector3 m_ScrvPos;

    private GameObject m_Btn;
    /// <summary>
    /// Selected tab, static so reopening the panel comes back to the same tab.
    /// </summary>
    public static int m_BtnIndex = 0;

    /// <summary>
    /// Vertical distance between neighbouring rows, taken from the "item_pos" marker minus the
    /// template's y.
    /// </summary>
    private float m_OffsetY;
    /// <summary>
    /// Scroll extent used for the indicator. When it stays 0, Update leaves the bar where it is.
    /// </summary>
    private float m_uiScrvMaxOffset;

    /// <summary>
    /// Hour of the day (0–24, fractional) last seen by initPowerInfo or by a meal-window transition
    /// in Update.
    /// </summary>
    private float m_CurHour = 0;

    /// <summary>
    /// Set from outside before the panel opens. It picks the shade style, makes InitUI replace the
    /// hero list, and changes what back and some jumps do.
    /// </summary>
    public static bool s_IsFromHeroList = false;

    /// <summary>
    /// Sets up the layout once: it prepares the template row, creates the three tab buttons and two
    /// strips, and measures the recycle thresholds. No mission data is read until InitUI.
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);

        // Shade style depends on whether the panel was opened from the hero list.
        if (!s_IsFromHeroList)
        {
            UIManager.GrayShade(-1, gameObject, 0.7f);
        }
        else
        {
            UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        }
        UILabel title = transform.Find("mission_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(title, 2, Color.black, "FZHTJW");

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_SprBar = transform.Find("barcom/bar").GetComponent<UISprite>();

        // Vertical-only movement; the recycling in Update works on y alone.
        m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_ScrvPosition = m_uiScrv.transform.localPosition;

        // The template is set up before it is hidden, so every clone starts with the rotated
        // stamp, hidden claimed marks and the label settings below.
        m_ItemObj = transform.Find("items/ScrollView/item").gameObject;
        m_ItemObj.transform.Find("yilingqu").localEulerAngles = new Vector3(0, 0, 15.5f);
        switchGetKuangOn(m_ItemObj.transform, false);
        m_ItemObj.SetActive(false);

        // 给图标处理后面的屏蔽
        UISprite iconBg = transform.Find("items/ScrollView/item/icon/icon/icon").GetComponent<UISprite>();
        // A collider sized to the sprite plus UIDragScrollView lets a press on a reward icon still
        // drag the list. These components are added to the template, so each clone gets them too.
        iconBg.gameObject.AddComponent<BoxCollider>().size = new Vector3(iconBg.width, iconBg.height, 1);
        iconBg.gameObject.AddComponent<UIDragScrollView>();
        UISprite jiyiBg = transform.Find("items/ScrollView/item/cj/icon/icon/icon").GetComponent<UISprite>();
        jiyiBg.gameObject.AddComponent<BoxCollider>().size = new Vector3(iconBg.width, iconBg.height, 1);
        jiyiBg.gameObject.AddComponent<UIDragScrollView>();
        
        // ResizeFreely with a matching pivot makes each label grow away from its anchor: the name
        // from its centre, the rewards to the right, the count to the left.
        UILabel lblName = m_ItemObj.transform.Find("name").GetComponent<UILabel>();
        SetUILabel3(lblName);
        SetUILabel(m_ItemObj.transform.Find("reward/gold/gold_num").GetComponent<UILabel>());
        SetUILabel(m_ItemObj.transform.Find("reward/exp/exp_num").GetComponent<UILabel>());
        SetUILabel(m_ItemObj.transform.Find("get_power").GetComponent<UILabel>());
        SetUILabel2(m_ItemObj.transform.Find("icon/icon/num").GetComponent<UILabel>());

        UILabel lbl_get = m_ItemObj.transform.Find("get/get_lbl").GetComponent<UILabel>();
        UILabel lbl_go = m_ItemObj.transform.Find("go/go_lbl").GetComponent<UILabel>();

        NGuiHelper.SetLabelFont(lbl_get, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(lbl_go, 2, Color.black, "FZHTJW");

        // A left pivot makes the width changes in updateItemInfo fill the bar from the left edge.
        m_ItemObj.transform.Find("progress/progressbar").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;

        // For example, if the template sits at y 159 and item_pos at 39, the offset is -120 and
        // each next row sits 120 units lower.
        m_OffsetY = transform.Find("items/ScrollView/item_pos").localPosition.y - m_ItemObj.transform.localPosition.y;

        GameObject uiBtn = transform.Find("btn/btn").gameObject;
        // Tab spacing, measured the same way from the "btn_pos" marker.
        Vector3 OffsetY = new Vector3(0, transform.Find("btn/btn_pos").localPosition.y - uiBtn.transform.localPosition.y, 0);
        m_BtnTypeList = new List<GameObject>();
        List<UILabel> lblList = new List<UILabel>();
        string[] TypeLvText = new string[3] { GameData.GetLocalText("UI_Mission" ,"dailyQuest"),
            GameData.GetLocalText("UI_Mission" ,"achivementQuest"), GameData.GetLocalText("UI_Mission" ,"Herocollect")};
        string[] TypeStr = new string[3] { "daily", "achievement", "herocollect" };
        // Tab i gets name TypeStr[i] and label TypeLvText[i], and is stored at index i, so the
        // position in m_BtnTypeList is the tab index BtnClick writes to m_BtnIndex.
        for (int i = 0; i < 3; i++)
        {
            GameObject btn = createObj(uiBtn, uiBtn.transform.localPosition + i * OffsetY);
            btn.name = TypeStr[i];
            NGuiHelper.SetButtonChoose(btn.transform.Find("weixuanzhong_but/btn").gameObject, NGuiHelper.BTN_LIGHT.OFF);
            m_BtnTypeList.Add(btn.transform.Find("weixuanzhong_but/btn").gameObject);
            lblList.Add(btn.transform.Find("lbl").GetComponent<UILabel>());
            lblList[i].text = TypeLvText[i];
            NGuiHelper.SetLabelFont(lblList[i], 2, Color.black, "FZHTJW");
            // The listener is on the inner button, the same object stored in m_BtnTypeList, so
            // BtnClick can match it.
            UIEventListener.Get(m_BtnTypeList[i]).onClick = BtnClick;

            btn.transform.Find("xuanzhong_but/btn_di").gameObject.SetActive(false);

            btn.transform.Find("reddot").gameObject.SetActive(false);
        }
        // Only the clones are visible; the source button stays hidden.
        uiBtn.SetActive(false);

        GameObject baitiaoObj = transform.Find("items/ScrollView/baitiao").gameObject;
        // One strip is fixed 60 units above the first row. The second becomes m_ScrvGuardObj and
        // is repositioned by init.
        createObj(baitiaoObj, m_ItemObj.transform.localPosition + new Vector3(0, 60f, 0));
        m_ScrvGuardObj = createObj(baitiaoObj, baitiaoObj.transform.localPosition);

        // Slot -1 lies one spacing before row 0 and slot m_SceenItemCount + 1 (5) lies five
        // spacings after it; these world y values are the recycle thresholds.
        m_MinPositionY = GetObjPosY(-1);
        m_MaxPositionY = GetObjPosY(m_SceenItemCount + 1);
    }

    // 克隆预设件
    private GameObject createObj(GameObject obj, Vector3 pos)
    {
        // Clones obj as a sibling of itself, resets local scale to one and places it at local pos.
        // The caller activates the clone if needed.
        GameObject item = Instantiate(obj);
        item.transform.parent = obj.transform.parent;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = pos;
        return item;
    }

    /// <summary>
    /// Finds where a row at the given slot would be in world space: it places a temporary clone
    /// there, reads its world y and destroys it. Destroy is deferred to the end of the frame, so
    /// the value is read while the clone still exists.
    /// </summary>
    private float GetObjPosY(int index)
    {
        GameObject tempMission = Instantiate(m_ItemObj);
        tempMission.transform.parent = m_ItemObj.transform.parent;
        tempMission.transform.localScale = new Vector3(1, 1, 1);
        tempMission.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(0, m_OffsetY, 0);

        float posY = tempMission.transform.position.y;
        Destroy(tempMission);
        return posY;
    }

    void Start()
    {
        // Gives the scroll view's panel a depth through UIManager once the object has started.
        UIManager.SetDepth(m_uiScrv.gameObject);
    }

    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.Right;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.alignment = NGUIText.Alignment.Right;
    }

    private void SetUILabel3(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    /// <summary>
    /// Back handling: closes the panel normally, or returns to the previous UI when it was opened
    /// from the hero list.
    /// </summary>
    private void returnBack()
    {
        if(!s_IsFromHeroList)
        {
            UIManager.DestroyMission();
        }
        else
        {
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    /// <summary>
    /// Runs every frame. It re-registers escape, moves the scroll bar, keeps the power meal entry
    /// current, and recycles rows when there are more missions than pooled rows.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_Mission>(() =>
        {
            returnBack();
        });

        // posPercent = clamp(-clipOffset.y / m_uiScrvMaxOffset, 0, 1). With a max offset of 763
        // and clipOffset.y of -381.5, p is 0.5 and the bar moves to 185 - 380 * 0.5 = -5; at p = 0
        // it sits at 185.
        if (m_uiScrvMaxOffset > 0)
        {
            // pos值在51到-51之间，面板值在0到1之间，如果大于1，那就是pos小于-51
            float posPercent = Mathf.Max(0, Mathf.Min(-m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset, 1));
            // posX 范围 185 --> -185
            m_SprBar.transform.localPosition = new Vector3(0, 185 - 380 * posPercent, 0);
        }

        if (m_Missions != null)
        {
            // When the front of m_AlllMissions is no longer a power entry (DailyTaskType 1), for
            // example after GetPower gets rt 1 and removes it, a new one is inserted.
            // initPowerInfo always returns true, so on the daily tab it is also put at the front
            // of m_Missions and the rows are rebuilt.
            if (m_AlllMissions.Count == 0 || (m_AlllMissions.Count > 0 && m_AlllMissions[0].m_DailyTaskType != 1))
            {
                if (initPowerInfo() && m_BtnIndex == 0)
                {
                    m_Missions.Insert(0, m_AlllMissions[0]);
                    initData();
                }
            }
            else
            {
                // Local time of day in milliseconds; dividing by 3 600 000 gives the hour. A
                // remainder of 45 000 000 gives 12.5.
                long curTime = (PlayerData.SystemTime + PlayerData.SystemTimeArea) % 86400000L;
                float curHour = curTime / 3600000f;
                // Fires only when the stored hour was just before a meal window and the current
                // hour is inside it. For example, stored 11.9 and current 12.0 turns the meal
                // claimable; m_CurHour then becomes 12.0, so it does not fire again.
                if ((m_CurHour > 11 && m_CurHour < 12 && curHour >= 12 && curHour <= 14) ||
                    (m_CurHour > 17 && m_CurHour < 18 && curHour >= 18 && curHour <= 20))
                {
                    m_CurHour = curHour;
                    m_AlllMissions[0].m_PowerRewardState = 1;
                    if (m_BtnIndex == 0)
                    {
                        // Assumes entry 0 of the daily list is the power entry, as InitUI and the
                        // insert above arrange.
                        m_Missions[0].m_PowerRewardState = 1;
                        // Updates only the row showing data index 0 (top slot), switching its tips
                        // to the get button instead of rebuilding every row.
                        for (int i = 0; i < m_ItemObjs.Count; i++)
                        {
                            int index = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 159.0f) / m_OffsetY);
                            if (index == 0)
                            {
                                GameObject item = m_ItemObjs[i];
                                GameObject tipsObj = item.transform.Find("tips").gameObject;
                                GameObject getObj = item.transform.Find("get/get_btn").gameObject;
                                tipsObj.SetActive(false);
                                getObj.transform.parent.gameObject.SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }

            // Recycling applies only when missions outnumber the 6 pooled rows; with fewer, init
            // has created one row per mission.
            if (m_Missions.Count > m_SceenItemCount + 2)
            {
                // Skips frames where the pool is not yet complete.
                if (m_SortItemObjs.Count < m_SceenItemCount + 2)
                {
                    return;
                }
                GameObject min = m_SortItemObjs[0];
                GameObject max = m_SortItemObjs[m_SceenItemCount + 1];
                // Dragging up (Low): once the top row passes m_MinPositionY it moves below the
                // bottom row and shows the next data index. With offset -120 and the bottom row at
                // y -441, dataIndex = round((-441 - 120 - 159) / -120) = 6.
                if (m_Direction == DirectionInfo.Low)
                {
                    if (min.transform.position.y > m_MinPositionY)
                    {
                        int dataIndex = Mathf.RoundToInt((max.transform.localPosition.y + m_OffsetY - 159.0f) / m_OffsetY);
                        // No data past the end of the list, so the top row stays where it is.
                        if (dataIndex > m_Missions.Count - 1)
                        {
                            return;
                        }
                        min.transform.localPosition = max.transform.localPosition + new Vector3(0, m_OffsetY, 0);
                        m_SortItemObjs.RemoveAt(0);
                        m_SortItemObjs.Add(min);
                        updateItemInfo(min, dataIndex);
                        // The recycled row keeps its pool slot: index 6 % 6 = 0 matches the slot
                        // the row had when it showed index 0.
                        m_FrontItemIndex = dataIndex % (m_SceenItemCount + 2);
                        m_FrontItemPos = m_SortItemObjs[0].transform.localPosition;
                    }
                }
                else if (m_Direction == DirectionInfo.Top)
                {
                    // Dragging down (Top): once the bottom row drops below m_MaxPositionY it moves
                    // above the top row. With the top row at y 39 and offset -120, dataIndex =
                    // round((39 + 120 - 159) / -120) = 0.
                    if (max.transform.position.y < m_MaxPositionY)
                    {
                        int dataIndex = Mathf.RoundToInt((min.transform.localPosition.y - m_OffsetY - 159.0f) / m_OffsetY);
                        // Already at the first mission, so nothing moves.
                        if (dataIndex < 0)
                        {
                            return;
                        }
                        max.transform.localPosition = min.transform.localPosition - new Vector3(0, m_OffsetY, 0);
                        m_SortItemObjs.RemoveAt(m_SceenItemCount + 1);
                        m_SortItemObjs.Insert(0, max);
                        updateItemInfo(max, dataIndex);
                        m_FrontItemIndex = dataIndex % (m_SceenItemCount + 2);
                        m_FrontItemPos = m_SortItemObjs[0].transform.localPosition;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the meal entry for a time code: 1 and 4 set 120 power with different descriptions, 2
    /// sets 120, 3 sets 90. It writes m_RewardNums[0], so the list must already hold one element;
    /// any other code leaves info unchanged.
    /// </summary>
    private void updateGetPowerMissionInfo(MissionInfo info,int time)
    {
        if(time==1)
        {
            info.m_Name = GameData.GetLocalText("UI_Mission", "luxuryLunch");
            info.m_RewardNums[0] = 120;
            info.m_Power = 120;
            info.m_TaskDes = GameData.GetLocalText("UI_Mission", "dailyGetHp1");
        }
        else if (time==2)
        {
            info.m_Name = GameData.GetLocalText("UI_Mission", "luxuryDinner");
            info.m_RewardNums[0] = 120;
            info.m_Power = 120;
            info.m_TaskDes = GameData.GetLocalText("UI_Mission", "dailyGetHp2");
        }
        else if (time == 3)
        {
            info.m_Name =GameData.GetLocalText("UI_Mission", "deliciousSupper");
            info.m_RewardNums[0] = 90;
            info.m_Power = 90;
            info.m_TaskDes = GameData.GetLocalText("UI_Mission", "dailyGetHp3");
        }
        else if (time == 4)
        {
            info.m_Name = GameData.GetLocalText("UI_Mission", "luxuryLunch");
            info.m_RewardNums[0] = 120;
            info.m_Power = 120;
            info.m_TaskDes =GameData.GetLocalText("UI_Mission", "dailyGetHp1Next");
        }
    }

    /// <summary>
    /// After a month card claim, shows one day less: ceil((end - now) / 86 400 000) - 1. With 2.5
    /// days left that is 3 - 1 = 2. It also sets state 2 (claimed).
    /// </summary>
    private void updateMissionInfoAfterGetMonthreward(MissionInfo info)
    {
        long endTime = PlayerData.RechargeLimit[info.m_MonthID.ToString()];
        info.m_TaskDes = string.Format(GameData.GetLocalText("UI_Mission", "dayLeft"), Mathf.CeilToInt((endTime - PlayerData.SystemTime) / 86400000f) - 1);
        info.m_PowerRewardState = 2;
    }

    private void updateMissionInfoAfterGetVipreward(MissionInfo info)
    {
        info.m_PowerRewardState = 2;
    }

    private void updateMissionInfoAfterGetPower(MissionInfo info)
    {
        info.m_PowerRewardState = 2;
    }

    /// <summary>
    /// Builds the power meal entry from the local hour and inserts it at index 0 of m_AlllMissions.
    /// It returns true on every path. State 0 shows the tips, 1 the get button, and 2 the claimed
    /// stamp.
    /// </summary>
    private bool initPowerInfo()
    {
        bool flag = false;
        // Same local time-of-day calculation as in Update; it also seeds m_CurHour for Update's
        // transition check.
        long curTime = (PlayerData.SystemTime + PlayerData.SystemTimeArea) % 86400000L;
        m_CurHour = curTime / 3600000f;
        GlobalTools.GetNowTime();

        MissionInfo missionInfo = new MissionInfo();
        missionInfo.m_QuestType = 2;
        missionInfo.m_DailyTaskType = 1;
        missionInfo.m_RewardIds.Add(50007);
        missionInfo.m_JumpType = JumpInterfaceType.NoGo;
        // A placeholder count that updateGetPowerMissionInfo overwrites through m_RewardNums[0].
        missionInfo.m_RewardNums.Add(0);
        // The windows cover every hour: [0,12) lunch pending, [12,14] lunch open, (14,18) dinner
        // pending, [18,20] dinner open, above 20 next day's lunch pending.
        if (m_CurHour >= 0.0f && m_CurHour < 12.0f)
        {
            updateGetPowerMissionInfo(missionInfo,1);
            missionInfo.m_PowerRewardState = 0;
        }
        else if (m_CurHour >= 12.0f && m_CurHour <=14.0f)
        {
            // Flag 15 set means the lunch window's meal is already taken, so the entry shows as
            // claimed.
            if (!PlayerData.GetFlagValueEx(15))
            {
                updateGetPowerMissionInfo(missionInfo,1);
                missionInfo.m_PowerRewardState = 1;
            }
            else
            {
                updateGetPowerMissionInfo(missionInfo, 1);
                missionInfo.m_PowerRewardState = 2;
            }
        }
        else if (m_CurHour > 14.0f && m_CurHour < 18)
        {
            updateGetPowerMissionInfo(missionInfo, 2);
            missionInfo.m_PowerRewardState = 0;
        }
        else if ( m_CurHour >= 18 && m_CurHour <= 20)
        {
            // Flag 16 plays the same role for the evening window.
            if (!PlayerData.GetFlagValueEx(16))
            {
                updateGetPowerMissionInfo(missionInfo, 2);
                missionInfo.m_PowerRewardState = 1;
            }
            else
            {
                updateGetPowerMissionInfo(missionInfo, 2);
                missionInfo.m_PowerRewardState = 2;
            }
        }
        else if (m_CurHour > 20)
        {
            updateGetPowerMissionInfo(missionInfo, 4);
            missionInfo.m_PowerRewardState = 0;
        }
        m_AlllMissions.Insert(0, missionInfo);
        flag = true;
        return flag;
    }

    /// <summary>
    /// Adds a month card entry when a type-2 recharge has an end time in PlayerData.RechargeLimit.
    /// It inserts at index 0 and does nothing when RechargeLimit is empty.
    /// </summary>
    private void initMonthInfo()
    {
        if (PlayerData.RechargeLimit.Count == 0)
        {
            return;
        }
        
        long endTime = 0;
        tbl_Recharge tblMonthInfo = null;

        List<tbl_Recharge> rechargeList = GameData.GetRecharge(0);
        // Keeps the type-2 recharge with the latest end time among those the player has a limit
        // for.
        for (int i = 0; i < rechargeList.Count; i++)
        {
            if (rechargeList[i].Type == 2 
                && PlayerData.RechargeLimit.ContainsKey(rechargeList[i].ID.ToString())
                && endTime < PlayerData.RechargeLimit[rechargeList[i].ID.ToString()])
            {
                endTime = PlayerData.RechargeLimit[rechargeList[i].ID.ToString()];
                tblMonthInfo = rechargeList[i];
            }
        }

        // Active card and flag 18 unset: the entry can be claimed and shows ceil(days left). With
        // 1.5 days left it shows 2.
        if (endTime > PlayerData.SystemTime && !PlayerData.GetFlagValueEx(18))
        {
            //添加一个月卡入口到任务界面
            MissionInfo info = new MissionInfo();
            info.m_QuestType = 2;
            info.m_DailyTaskType = 2;
            info.m_RewardIds.Add(50008);
            info.m_RewardNums.Add(1);
            info.m_MonthID = tblMonthInfo.ID;
            info.m_Name = string.Format(GameData.GetLocalText("UI_Mission", "monthCardBonus"), tblMonthInfo.Extra1);
            info.m_TaskDes= string.Format(GameData.GetLocalText("UI_Mission", "dayLeft"), Mathf.CeilToInt((endTime - PlayerData.SystemTime) / 86400000f));
            info.m_PowerRewardState = 1;
            m_AlllMissions.Insert(0, info);
        }
        else if (endTime - PlayerData.SystemTime > 86400000L && PlayerData.GetFlagValueEx(18))
        {
            MissionInfo info = new MissionInfo();
            info.m_QuestType = 2;
            info.m_DailyTaskType = 2;
            info.m_RewardIds.Add(50008);
            info.m_RewardNums.Add(1);
            info.m_MonthID = tblMonthInfo.ID;
            info.m_Name = string.Format(GameData.GetLocalText("UI_Mission", "monthCardBonus"), tblMonthInfo.Extra1);
            info.m_TaskDes = string.Format(GameData.GetLocalText("UI_Mission", "dayLeft"), Mathf.CeilToInt((endTime - PlayerData.SystemTime) / 86400000f) - 1);
            info.m_PowerRewardState = 2;
            m_AlllMissions.Insert(0, info);
        }
    }

    /// <summary>
    /// Adds a VIP gift entry built from the VIP level's GiftItem pair (item id, count). It skips
    /// when the id is -1 or flag 37 is set, and returns whether it inserted.
    /// </summary>
    private bool initVipAward()
    {
        bool flag = false;
        if (PlayerData.VipLevel >= 0)
        {
            tbl_VipConfig key = GameData.GetVipConfig(PlayerData.VipLevel);
            if (key.GiftItem[0] == -1)
            {
                return false;
            }
            
            MissionInfo info = new MissionInfo();
            info.m_QuestType = 2;
            info.m_DailyTaskType = 3;
            info.m_Name = GameData.GetLocalText("UI_Mission","mopUp");
            // VIP level 0 uses a different description text from higher levels.
            if(PlayerData.VipLevel== 0)
            {
                info.m_TaskDes = GameData.GetLocalText("UI_Mission", "GetMopup");
            }
            else
            {
                info.m_TaskDes = GameData.GetLocalText("UI_Mission", "vipGetMopup");
            }
            info.m_RewardIds.Add(key.GiftItem[0]);
            info.m_RewardNums.Add(key.GiftItem[1]);
            info.m_Ticket = key.GiftItem[1];
            if (!PlayerData.GetFlagValueEx(37))
            {
                m_AlllMissions.Insert(0, info);
                flag = true; ;
            }
        }
        return flag;
    }

    /// <summary>
    /// Adds a world boss entry when the system is open (no tip shown) and today's boss id is
    /// positive. It returns whether an entry was inserted.
    /// </summary>
    private bool initWorldBossReward()
    {
        bool flag = false;
        bool openFlag = GameData.GetSystemIsOpen<UI_WorldBoss>(-1, false);
        if (openFlag)
        {
            DayOfWeek dayOfWeek = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
            List<int> curTime = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
            tbl_WorldBossInfo worldBossInfo = GameData.GetWorldBossInfoByWeekDay((int)dayOfWeek);
            if (worldBossInfo.BossID>0 )
            {
                // Element 1 of GetDayHourMinSec must have reached OpenTime[0], and flag 48 must be
                // unset.
                if (curTime[1] >= worldBossInfo.OpenTime[0]&&PlayerData.GetFlagValueEx(48)==false)
                {
                    MissionInfo info = new MissionInfo();
                    info.m_QuestType = 2;
                    info.m_DailyTaskType = 4;
                    info.m_Name = GameData.GetLocalText("UI_Mission", "ChallengeWorldBoss");
                    info.m_TaskDes = GameData.GetLocalText("UI_Mission", "vipGetMopup");
                    info.m_RewardIds.Add(50003);
                    info.m_RewardNums.Add(5);
                    info.m_Gold = 75000;
                    info.m_TotalSchedule = 1;
                    info.m_JumpType = JumpInterfaceType.WorldBoss;
                    info.m_CurSchedule = PlayerData.GetVipCountByKey(108);
                    // Progress comes from VIP count 108. One completion against a total of 1 makes
                    // the quest Finished.
                    if (info.m_CurSchedule >= info.m_TotalSchedule)
                    {
                        info.m_State = QuestState.Finished;
                    }                    
                    else
                    {
                        info.m_State = QuestState.Accepted;
                    }
                    // A finished entry is always shown. An unfinished one is shown only while
                    // element 1 is still below OpenTime[1].
                    if (curTime[1] < worldBossInfo.OpenTime[1] || info.m_CurSchedule >= info.m_TotalSchedule)
                    {
                        m_AlllMissions.Insert(0, info);
                        flag = true;
                    }
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Entry point after the panel is created, and also the reload used after QuestComplete. It
    /// rebuilds m_AlllMissions and then picks and fills a tab.
    /// </summary>
    public void InitUI(bool isNormalGo = true)
    {
        if(s_IsFromHeroList)
        {
            UIManager.AddLastUI<UI_HeroList>();
            UIManager.DestroyHeroList();
        }
        // Each init call below inserts at index 0, so the final order is power, VIP, world boss,
        // month card, then the sorted quests. The power entry ending up first is what Update and
        // GetPower rely on.
        m_AlllMissions = QuestWrapper.GetQuestInfoList(); ;
        m_AlllMissions.Sort(sortedFunc);
        initMonthInfo();
        initWorldBossReward();
        initVipAward();
        initPowerInfo();

        // With no daily-type entries and the first entry an achievement, the daily tab object is
        // hidden.
        if(!DailyMissionIsOpen())
        {
            if (m_AlllMissions.Count == 0 || (m_AlllMissions.Count > 0 && m_AlllMissions[0].m_QuestType == 1))
            {
                m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
            }
        }

        // 默认选中日常任务选项卡
        if(!DailyMissionIsOpen())
        {
            // Without daily content the selection moves to the achievement tab: SetLastBtn
            // releases the old button, then SetCurBtn builds tab 1.
            SetLastBtn();

            m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
            m_Btn = m_BtnTypeList[1];
            NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
            m_BtnIndex = 1;
            SetCurBtn();
        }
        else
        {
            // Daily content exists, so the static m_BtnIndex from the last visit picks the tab.
            m_Btn = m_BtnTypeList[m_BtnIndex];
            m_Btn.GetComponent<UIButton>().normalSprite = "btn_di@button";
            m_Btn.GetComponent<UIButton>().enabled = false;
            m_Missions = GetMissionInfoList();
            initData();
        }
    }

    /// <summary>
    /// Scrolls back to the top (clip offset zero, stored position) before init rebuilds the rows,
    /// so row positions and data indices start aligned.
    /// </summary>
    private void initData()
    {
        m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
        m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
        init();
    }


    /// <summary>
    /// Rebuilds the row pool for m_Missions. Destroying a row also destroys its reward icons,
    /// because CreateIconObj makes them children of the row.
    /// </summary>
    void init()
    {
        // The scroll bar is shown only for more than 4 missions.
        if (m_Missions.Count > 4)
        {
            m_SprBar.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_SprBar.transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        m_BtnGos.Clear();
        m_BtnGets.Clear();
        m_SortItemObjs.Clear();


        m_IconObjsList.Clear();
        // With fewer than 7 missions every mission gets a row; otherwise exactly 6 rows are
        // created and Update recycles them. For example, 3 missions give 3 rows and 20 give 6.
        if (m_Missions.Count < m_SceenItemCount + 3)
        {
            for (int i = 0; i < m_Missions.Count; i++)
            {
                m_IconObjsList.Add(new List<GameObject>());
                CloneItemObj(i);
            }
        }
        else
        {
            for (int i = 0; i < m_SceenItemCount + 2; i++)
            {
                m_IconObjsList.Add(new List<GameObject>());
                CloneItemObj(i);
            }
        }

        // Puts the guard strip 60 units beyond the last mission's slot, on the far side of the
        // list from the strip placed in Awake.
        m_ScrvGuardObj.transform.localPosition = m_ItemObj.transform.localPosition + (m_Missions.Count - 1) * new Vector3(0, m_OffsetY, 0) - new Vector3(0, 60f, 0);

        m_uiScrvMaxOffset = 0;
        if (m_Missions.Count > 4)
        {
            // For example, 10 missions with offset -120 give (1 - 10) * -120 - 317 = 763.
            m_uiScrvMaxOffset = (1 - m_Missions.Count) * m_OffsetY - 317.0f;
        }
    }

    // 克隆预设件
    private void CloneItemObj(int index)
    {
        // Creates the row for slot index, registers its buttons and drag handler, and fills it.
        // Rows must be created in slot order so m_ItemObjs, m_SortItemObjs, m_BtnGets and
        // m_IconObjsList line up by index.
        GameObject missionItem = Instantiate(m_ItemObj);
        missionItem.transform.parent = m_ItemObj.transform.parent;
        missionItem.transform.localScale = new Vector3(1, 1, 1);
        missionItem.transform.localPosition = m_ItemObj.transform.localPosition + new Vector3(0, index * m_OffsetY, 0);
        // Temporary name; updateItemInfo renames the row to the mission id.
        missionItem.name = index.ToString();
        missionItem.SetActive(true);

        m_ItemObjs.Add(missionItem);
        m_SortItemObjs.Add(missionItem);

        GameObject goObj;
        GameObject getObj;
        // The hero collect tab uses the "cj" layout, which has only a get button, so m_BtnGos
        // stays empty on that tab.
        if (m_BtnIndex == 2)
        {
            getObj = missionItem.transform.Find("cj/get/get_btn").gameObject;
        }
        else
        {
            goObj = missionItem.transform.Find("go/go_btn").gameObject;
            getObj = missionItem.transform.Find("get/get_btn").gameObject;
            m_BtnGos.Add(goObj);
            UIEventListener.Get(goObj).onClick = BtnClick;
        }

        m_BtnGets.Add(getObj);
        UIEventListener.Get(getObj).onClick = BtnClick;
        // A click anywhere on the row goes to BtnClick too, and its drag sets the recycle
        // direction.
        UIEventListener.Get(missionItem).onClick = BtnClick;
        UIEventListener.Get(missionItem).onDrag = OnScrvDrag;

        updateItemInfo(missionItem, index);
    }

    /// <summary>
    /// Clones the reward icon template at iconPos, sets its sprite, frame and background from
    /// itemId, and shows tips on press. A count of 5 shows "X5"; a count of 1 or less hides the
    /// number.
    /// </summary>
    private GameObject CreateIconObj(GameObject iconObj, Vector3 iconPos, int itemId, int count)
    {
        GameObject icon = createObj(iconObj, iconPos);
        icon.SetActive(true);
        UISprite iconIcon = icon.transform.Find("icon").GetComponent<UISprite>();
        UISprite iconKuang = icon.transform.Find("kuang").GetComponent<UISprite>();
        UISprite iconbg = icon.transform.Find("di").GetComponent<UISprite>();
        UILabel iconNum = icon.transform.Find("num").GetComponent<UILabel>();
        NGuiHelper.ChangeIconByID(iconIcon, itemId, string.Empty, false, false);
        
        UIEventListener.Get(iconIcon.gameObject).onPress = OnPress;
        UIEventListener.Get(iconIcon.gameObject).onDrag = OnScrvDrag;
        NGuiHelper.ChangeSmallFrameByID(iconKuang, itemId, -1);
        NGuiHelper.ChangeIconBackground(iconbg, itemId);
        if (count > 1)
        {
            iconNum.text = "X" + count;
        }
        else
        {
            iconNum.gameObject.SetActive(false);
        }
        return icon;
    }

    /// <summary>
    /// Shows or hides the claimed frame and stamp together.
    /// </summary>
    private void switchGetKuangOn(Transform t,bool status)
    {
        t.Find("yilingqu_kuang").gameObject.SetActive(status);
        t.Find("yilingqu").gameObject.SetActive(status);
    }

    /// <summary>
    /// Fills a row with m_Missions[index] and rebuilds its reward icons in the pool slot for index
    /// % 6. A row recycled from index 2 to 8 keeps slot 2, so only its own icons are destroyed.
    /// </summary>
    private void updateItemInfo(GameObject item, int index)
    {
        int iconListIndex = index % (m_SceenItemCount + 2);
        List<GameObject> iconList = m_IconObjsList[iconListIndex];
        foreach (var obj in iconList)
        {
            Destroy(obj);
        }
        iconList.Clear();

        MissionInfo info = m_Missions[index];
        item.name = info.m_Id.ToString();
        UILabel missionName = item.transform.Find("name").GetComponent<UILabel>();
        GameObject iconPos1 = item.transform.Find("icon/icon").gameObject;

        // 修改目标位置为0/100的问题
        iconPos1.SetActive(false);

        Vector3 iconPos1v3 = iconPos1.transform.localPosition;
        Vector3 iconPos2v3;
        Vector3 iconPos3v3;
        // Hero collect tab: hides the normal layout and fills the "cj" layout instead. The icon
        // template switches to the cj one.
        if (m_BtnIndex == 2)
        {
            SetItemActive(item, false);
            UISprite classIcon = item.transform.Find("cj/class_icon").GetComponent<UISprite>();
            GameObject cjIconObj = item.transform.Find("cj/cj_icon").gameObject;
            // A non-negative m_CompleteParam3 is shown as a class icon; otherwise the generic cj
            // icon is used.
            if (info.m_CompleteParam3 >= 0)
            {
                classIcon.gameObject.SetActive(true);
                cjIconObj.gameObject.SetActive(false);
                NGuiHelper.ChangeIconByClass(classIcon, info.m_CompleteParam3);
            }
            else
            {
                classIcon.gameObject.SetActive(false);
                cjIconObj.gameObject.SetActive(true);
            }
            iconPos1 = item.transform.Find("cj/icon/icon").gameObject;
            iconPos1.SetActive(false);
            item.transform.Find("cj").gameObject.SetActive(true);
            missionName = item.transform.Find("cj/name").GetComponent<UILabel>();

            iconPos2v3 = item.transform.Find("cj/icon/icon_pos").localPosition;
            iconPos3v3 = (iconPos1v3 + iconPos2v3) / 2.0f;

            UISprite proBar = item.transform.Find("cj/progress/progressbar").GetComponent<UISprite>();
            proBar.pivot = UIWidget.Pivot.Left;
            // Width is min(1, cur / total) * 218: progress 3/4 gives 163.5. The label caps the
            // current value, so 5/4 reads "4/4".
            NGuiHelper.SetSpriteWidth(proBar, Mathf.Min(1, info.m_CurSchedule / (float)info.m_TotalSchedule) * 218, 10);

            UILabel progress = item.transform.Find("cj/progress/jindu1").GetComponent<UILabel>();
            progress.text = Mathf.Min(info.m_CurSchedule, info.m_TotalSchedule) + "/" + info.m_TotalSchedule;

            GameObject getObj = item.transform.Find("cj/get/get_btn").gameObject;
            if (info.m_State == QuestState.Finished)
            {
                getObj.transform.parent.gameObject.SetActive(true);
                item.transform.Find("cj/weidacheng").gameObject.SetActive(false);
                
            }
            else if (info.m_State == QuestState.Accepted)
            {
                getObj.transform.parent.gameObject.SetActive(false);                
                item.transform.Find("cj/weidacheng").gameObject.SetActive(true) ; 
            }
        }
        else
        {
            SetItemActive(item, true);
            item.transform.Find("reward/reward_tag1").gameObject.SetActive(false);
            item.transform.Find("reward/reward_tag").gameObject.SetActive(true);
            item.transform.Find("cj").gameObject.SetActive(false);
            
            iconPos2v3 = item.transform.Find("icon/icon_pos").localPosition;
            iconPos3v3 = (iconPos1v3 + iconPos2v3) / 2.0f;

            // 赏金任务里的奖励内容
            UILabel lblGold = item.transform.Find("reward/gold/gold_num").GetComponent<UILabel>();
            // Removes any "rtRoot" child left from a previous fill of this recycled row before new
            // reward text is added.
            if (item.transform.Find("reward/gold/rtRoot") != null)
            {
                Destroy(item.transform.Find("reward/gold/rtRoot").gameObject);
            }
            
            // Only one reward line is shown, chosen in this order: gold, power, month card,
            // ticket.
            if (info.m_Gold > 0 || info.m_Power > 0 || info.m_MonthID > 0 || info.m_Ticket > 0)
            {
                lblGold.transform.parent.gameObject.SetActive(true);
                if (info.m_Gold > 0)
                {
                    item.transform.Find("reward/gold/power_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/diamond_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/gold_pic").gameObject.SetActive(true);
                    lblGold.text = string.Empty + info.m_Gold;
                }
                else if (info.m_Power > 0)
                {
                    item.transform.Find("reward/gold/power_pic").gameObject.SetActive(true);
                    item.transform.Find("reward/gold/diamond_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/gold_pic").gameObject.SetActive(false);
                    lblGold.text = string.Empty + info.m_Power;
                }
                else if (info.m_MonthID > 0)
                {
                    item.transform.Find("reward/gold/power_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/diamond_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/gold_pic").gameObject.SetActive(false);

                    // The month card line is a rich-text string joining these icon markup pieces
                    // with the recharge's Extra1, plus ExtarCoin and ExtarTicket when they are
                    // positive. It is rendered into a copy of the gold label at x -60, and the
                    // original label is cleared.
                    string[] tempstr = new string[3] { "$$[[Prefabs/UI/Icons/Item/Item01$icon_diamond$0.4]]$$"
                    , "$$[[Prefabs/UI/Icons/Item/Item01$icon_goldcoin$0.4]]$$", "$$[[Prefabs/UI/Icons/Item/Item01$Ticket_1$0.4]]$$" };
                    tbl_Recharge tblRechargeInfo = GameData.GetRechargeByID(info.m_MonthID);

                    string strCol = tempstr[0] + tblRechargeInfo.Extra1;
                    if (tblRechargeInfo.ExtarCoin > 0)
                    {
                        strCol = strCol + tempstr[1] + tblRechargeInfo.ExtarCoin;
                    }
                    if (tblRechargeInfo.ExtarTicket > 0)
                    {
                        strCol = strCol + tempstr[2] + tblRechargeInfo.ExtarTicket;
                    }
                    strCol = "[L]" + strCol + "$$";
                    GameObject lblGold2 = NGuiHelper.CopyObj(lblGold.gameObject, "RewardNum");
                    lblGold2.GetComponent<UILabel>().text = string.Empty;
                    lblGold2.transform.localPosition = new Vector3(-60, 0, 0);
                    RichTextHelper.CreateRichText(lblGold2.transform.parent, strCol, lblGold2.GetComponent<UILabel>());
                    lblGold.text = string.Empty; 
                    
                    
                }
                else if (info.m_Ticket > 0)
                {
                    item.transform.Find("reward/gold/power_pic").gameObject.SetActive(true);
                    item.transform.Find("reward/gold/diamond_pic").gameObject.SetActive(false);
                    item.transform.Find("reward/gold/gold_pic").gameObject.SetActive(false);
                    lblGold.text = string.Empty + info.m_Ticket;
                    // The ticket case reuses the power sprite slot and changes its icon to item
                    // 55002.
                    NGuiHelper.ChangeIconByID(item.transform.Find("reward/gold/power_pic").GetComponent<UISprite>(), 55002, string.Empty, false, false);
                }
            }
            else
            {
                lblGold.transform.parent.gameObject.SetActive(false);
            }

            UILabel lblExp = item.transform.Find("reward/exp/exp_num").GetComponent<UILabel>();
            if (info.m_Exp > 0)
            {
                lblExp.transform.parent.gameObject.SetActive(true);
                lblExp.text = string.Empty + info.m_Exp;
            }
            else
            {
                lblExp.transform.parent.gameObject.SetActive(false);
            }

            UILabel getPower = item.transform.Find("get_power").GetComponent<UILabel>();
            UISprite tipsObj = item.transform.Find("tips").GetComponent<UISprite>();
            GameObject goObj = item.transform.Find("go/go_btn").gameObject;
            GameObject getObj = item.transform.Find("get/get_btn").gameObject;
            // The extra daily entries (DailyTaskType 1 to 3) show their description and never a go
            // button. World boss (4) and type 0 go through the normal quest path below.
            if (info.m_QuestType == 2 && info.m_DailyTaskType != 0 && info.m_DailyTaskType != 4)
            {
                getPower.gameObject.SetActive(true);
                getPower.text = info.m_TaskDes;
                goObj.transform.parent.gameObject.SetActive(false);
                // Power entry: state 0 shows the tips, 1 the get button, 2 the claimed stamp.
                if (info.m_DailyTaskType == 1)
                {
                    if (info.m_PowerRewardState == 0)
                    {
                        tipsObj.gameObject.SetActive(true);
                        getObj.transform.parent.gameObject.SetActive(false);
                        switchGetKuangOn(item.transform, false);
                    }
                    else if (info.m_PowerRewardState == 1)
                    {
                        tipsObj.gameObject.SetActive(false);
                        getObj.transform.parent.gameObject.SetActive(true);
                        switchGetKuangOn(item.transform, false);
                    }
                    else if (info.m_PowerRewardState == 2)
                    {
                        tipsObj.gameObject.SetActive(false);
                        getObj.transform.parent.gameObject.SetActive(false);
                        switchGetKuangOn(item.transform, true);
                    }
                }
                else if (info.m_DailyTaskType == 2)
                {
                    if (info.m_PowerRewardState == 1)
                    {
                        tipsObj.gameObject.SetActive(false);
                        getObj.transform.parent.gameObject.SetActive(true);
                        switchGetKuangOn(item.transform, false);
                    }
                    else if (info.m_PowerRewardState == 2)
                    {
                        tipsObj.gameObject.SetActive(false);
                        getObj.transform.parent.gameObject.SetActive(false);
                        switchGetKuangOn(item.transform, true);
                    }
                }
                else
                {
                    tipsObj.gameObject.SetActive(false);
                    getObj.transform.parent.gameObject.SetActive(true);
                    switchGetKuangOn(item.transform, false);
                }
            }
            else
            {
                getPower.gameObject.SetActive(false);
                tipsObj.gameObject.SetActive(false);
                // Quest type 53 uses the alternate reward tag.
                if (info.m_Type == 53)
                {
                    item.transform.Find("reward/reward_tag1").gameObject.SetActive(true);
                    item.transform.Find("reward/reward_tag").gameObject.SetActive(false);
                }
                else
                {
                    item.transform.Find("reward/reward_tag").gameObject.SetActive(true);
                }
                switchGetKuangOn(item.transform, false);
                // Jumpable quests show go while Accepted and get once Finished; NoGo quests never
                // show go.
                if (info.m_JumpType != JumpInterfaceType.NoGo)
                {
                    if (info.m_State == QuestState.Finished)
                    {
                        getObj.transform.parent.gameObject.SetActive(true);
                        goObj.transform.parent.gameObject.SetActive(false);
                    }
                    else if (info.m_State == QuestState.Accepted)
                    {
                        goObj.transform.parent.gameObject.SetActive(true);
                        getObj.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    goObj.transform.parent.gameObject.SetActive(false);
                    if (info.m_State == QuestState.Finished)
                    {
                        getObj.transform.parent.gameObject.SetActive(true);
                    }
                    else if (info.m_State == QuestState.Accepted)
                    {
                        getObj.transform.parent.gameObject.SetActive(false);
                    }
                }
            }

            // Progress is hidden for the extra daily entries and type 53; other quests use the
            // same 218-wide bar as the cj layout.
            if ((info.m_QuestType == 2 && info.m_DailyTaskType != 0 && info.m_DailyTaskType != 4) || info.m_Type == 53)
            {
                item.transform.Find("progress").gameObject.SetActive(false);
            }
            else
            {
                item.transform.Find("progress").gameObject.SetActive(true);
                UISprite proBar = item.transform.Find("progress/progressbar").GetComponent<UISprite>();
                NGuiHelper.SetSpriteWidth(proBar, Mathf.Min(1, info.m_CurSchedule / (float)info.m_TotalSchedule) * 218, 10);
                
                UILabel progress = item.transform.Find("progress/progress_lbl").GetComponent<UILabel>();
                progress.text = Mathf.Min(info.m_CurSchedule, info.m_TotalSchedule) + "/" + info.m_TotalSchedule;
            }
        }

        // One reward is centred at the midpoint of icon and icon_pos. Two rewards sit at those two
        // points. Three or more are spaced by the same step, at p1, p2, 2*p2 - p1 and so on, and
        // zero rewards create no icons.
        if (info.m_RewardIds.Count == 1)
        {
            iconList.Add(CreateIconObj(iconPos1, iconPos3v3, info.m_RewardIds[0], info.m_RewardNums[0]));
        }
        else if (info.m_RewardIds.Count == 2)
        {
            iconList.Add(CreateIconObj(iconPos1, iconPos1v3, info.m_RewardIds[0], info.m_RewardNums[0]));
            iconList.Add(CreateIconObj(iconPos1, iconPos2v3, info.m_RewardIds[1], info.m_RewardNums[1]));
        }
        else
        {
            for (int i = 0; i < info.m_RewardIds.Count; i++)
            {
                iconList.Add(CreateIconObj(iconPos1, i * (iconPos2v3 - iconPos1v3) + iconPos1v3, info.m_RewardIds[i], info.m_RewardNums[i]));
            }
        }
        missionName.text = info.m_Name;
        // The font is rebound on every fill because the label may have just changed to the cj name
        // label.
        NGuiHelper.NGuiRebindFont(missionName.transform, "Fonts/FZYHJT");
    }

    /// <summary>
    /// Turns the previously selected tab back to its normal sprite and re-enables it; it does
    /// nothing when there is none.
    /// </summary>
    private void SetLastBtn()
    {
        if (m_Btn == null)
        {
            return;
        }

        m_Btn.GetComponent<UIButton>().normalSprite = "btn@button";
        m_Btn.GetComponent<UIButton>().enabled = true;
    }

    // 设置当前选中
    private void SetCurBtn()
    {
        // Marks m_Btn as selected (highlight sprite, disabled) and rebuilds the rows for
        // m_BtnIndex. Callers must set m_Btn and m_BtnIndex first.
        if (m_Btn == null)
        {
            return;
        }

        m_Btn.GetComponent<UIButton>().normalSprite = "btn_di@button";
        m_Btn.GetComponent<UIButton>().enabled = false;

        m_Missions = GetMissionInfoList();
        initData();
    }

    /// <summary>
    /// Selects the entries of the current tab from m_AlllMissions. Achievement entries with
    /// m_MissionList 100 or above are chain steps: each chain shows at most one finished step and
    /// one in-progress step, the lowest id of each.
    /// </summary>
    private List<MissionInfo> GetMissionInfoList()
    {
        List<MissionInfo> missionInfos = new List<MissionInfo>();
        int questType = 0;
        // Tab 0 maps to quest type 2, tab 1 to type 1, and any other tab to type 5.
        if (m_BtnIndex == 0)
        {
            questType = 2;
        }
        else if (m_BtnIndex == 1)
        {
            questType = 1;
        }
        else
        {
            questType = 5;
        }
        List<MissionInfo> Meilist = new List<MissionInfo>();
        for (int i = 0; i < m_AlllMissions.Count; i++)
        {
            if (m_AlllMissions[i].m_QuestType == questType)
            {
                if (questType == 1 && m_AlllMissions[i].m_MissionList >= 100)
                {
                    Meilist.Add(m_AlllMissions[i]);
                }
                else
                {
                    missionInfos.Add(m_AlllMissions[i]);
                }
            }
        }
        // Sorting by ascending id makes the first match of each chain its earliest step.
        if (Meilist.Count > 0)
        {
            Meilist.Sort(sortmissionlist);
        }
        // Example: a chain with ids 5 (Finished), 6 (Finished) and 7 (Accepted) adds 5 in this
        // pass and 7 in the next.
        for (int i = 0; i < Meilist.Count; i++)
        {
            if (Meilist[i].m_State == QuestState.Finished && !hasChainStep(missionInfos, Meilist[i], true))
            {
                missionInfos.Add(Meilist[i]);
            }
        }
        for (int i = 0; i < Meilist.Count; i++)
        {
            // States whose integer value is 0 or 1 count as in progress.
            if ((int)Meilist[i].m_State <= 1 && (int)Meilist[i].m_State >= 0 && !hasChainStep(missionInfos, Meilist[i], false))
            {
                missionInfos.Add(Meilist[i]);
            }
        }
        // Only the achievement tab is re-sorted; the daily tab keeps m_AlllMissions order, so the
        // extra entries stay first.
        if (questType == 1)
        {
            missionInfos.Sort(sortedFunc);
        }
        return missionInfos;
    }

    /// <summary>
    /// Tells whether list already holds a step of the same chain in the matching state group:
    /// Finished, or integer state 0–1.
    /// </summary>
    private bool hasChainStep(List<MissionInfo> list, MissionInfo step, bool finished)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int state = (int)list[i].m_State;
            bool match = finished ? list[i].m_State == QuestState.Finished : (state >= 0 && state <= 1);
            if (list[i].m_MissionList == step.m_MissionList && match)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Orders missions by ascending id.
    /// </summary>
    private int sortmissionlist(MissionInfo a, MissionInfo b)
    {
        if (a.m_Id > b.m_Id)
        {
            return 1;
        }
        else if (a.m_Id < b.m_Id)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Sends quest completion. On rt success it applies item, quest and power changes, saves the
    /// scroll position into the statics, shows the dialog for info and reloads the panel through
    /// InitUI. Any other rt only logs err, and a failed transport does nothing.
    /// </summary>
    void QuestComplete(MissionInfo info)
    {
        HttpCmd cmd = HttpCmd.CmdQuestComplete(info.m_Id);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdQuestComplete: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonReward content = GameJson.ToObject<PELVATIA_CommonReward>(strJson);
                if (content.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(content.ItemChange, strJson);

                    PlayerData.UpdateQuests(content.missions, content.MissionsToAccept,false);
                    PlayerData.PvEPower = content.CurPvEPower;
                    m_ScrvPos = m_uiScrv.transform.localPosition;
                    m_ScrvOffset = m_uiScrv.GetComponent<UIPanel>().clipOffset;
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                    {
                        //最终调用
                        UIManager.GetMissionDialog().InitData(info);
                        NGuiHelper.NGuiPopup(UIManager.GetMissionDialog().gameObject, null);
                        InitUI(false);
                    }));
                    
                }
                else
                {
                    Debug.Log(content.err);
                }
            }
        }));
    }

    /// <summary>
    /// Sorts by m_State descending, so a higher state comes first, then by m_Priority ascending;
    /// equal pairs return 0. Used for the initial list and the achievement tab.
    /// </summary>
    static private int sortedFunc(MissionInfo item1, MissionInfo item2)
    {

        if (item1.m_State < item2.m_State)
        {
            return 1;
        }
        else if (item1.m_State > item2.m_State)
        {
            return -1;
        }
        else//一样的等级时
        {
            if (item1.m_Priority > item2.m_Priority)
            {
                return 1;
            }
            else if (item1.m_Priority < item2.m_Priority)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Uses the same latest-end-time search as initMonthInfo. It returns true when ceil(days left)
    /// - 1 is 0, meaning the end is more than 0 and at most 1 day away: 0.4 days gives 1 - 1 = 0.
    /// </summary>
    bool isLastMonthreward()
    {
        long endTime = 0;
        List<tbl_Recharge> rechargeList = GameData.GetRecharge(0);
        for (int i = 0; i < rechargeList.Count; i++)
        {
            if (rechargeList[i].Type == 2
                && PlayerData.RechargeLimit.ContainsKey(rechargeList[i].ID.ToString())
                && endTime < PlayerData.RechargeLimit[rechargeList[i].ID.ToString()])
            {
                endTime = PlayerData.RechargeLimit[rechargeList[i].ID.ToString()];
            }
        }
        return (Mathf.CeilToInt((endTime - PlayerData.SystemTime) / 86400000f) - 1==0);
    }

    /// <summary>
    /// Claims the month card reward. After the dialog, a DailyTaskType of 0 or a last-day card
    /// removes the entry; otherwise the entry turns into its claimed state. If the daily list is
    /// then empty and no daily content remains, it switches to the achievement tab, otherwise it
    /// rebuilds the rows.
    /// </summary>
    void GetMonthReward(MissionInfo info,int DailyTaskType =2)
    {
        HttpCmd cmd = HttpCmd.CmdGetMonthReward(info.m_MonthID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                PELVATIA_GetPowerInfo content = GameJson.ToObject<PELVATIA_GetPowerInfo>(strJson);
                if (content.rt == (int)HttpResult.Success)
                {
                    // The server's flag set replaces the local one, so flag 18 is current before
                    // initMonthInfo next runs.
                    PlayerData.FlagValueEx = content.FlagValueEx;
                    PlayerData.UpdateItemChange(content.ItemChange, strJson);
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                        {
                            //最终调用
                            UIManager.GetMissionDialog().InitData(info);
                            NGuiHelper.NGuiPopup(UIManager.GetMissionDialog().gameObject, null);
                            if(DailyTaskType==0)
                            {
                                m_AlllMissions.Remove(info);
                                m_Missions.Remove(info);
                            }
                            else
                            {
                                if (isLastMonthreward())
                                {
                                    m_AlllMissions.Remove(info);
                                    m_Missions.Remove(info);
                                }
                                else
                                {
                                    updateMissionInfoAfterGetMonthreward(info);
                                }
                            }
                            if (m_Missions.Count == 0 && !DailyMissionIsOpen())
                            {
                                SetLastBtn();
                                m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
                                m_Btn = m_BtnTypeList[1];
                                NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                                m_BtnIndex = 1;
                                SetCurBtn();
                            }
                            else
                            {
                                initData();
                            }
                        }));
                    
                }
                else
                {
                    Debug.Log(content.err);
                }
            }
        }));
    }

    /// <summary>
    /// Claims the power meal. It works on index 0 of both lists, which holds the power entry only
    /// on the daily tab.
    /// </summary>
    void GetPower()
    {
        HttpCmd cmd = HttpCmd.CmdGetPower();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdGetPower: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GetPowerInfo content = GameJson.ToObject<PELVATIA_GetPowerInfo>(strJson);
                if (content.rt == (int)HttpResult.Success)
                {
                    PlayerData.PvEPower = content.CurPvEPower;
                    PlayerData.FlagValueEx = content.FlagValueEx;
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                        {
                            //最终调用
                            UIManager.GetMissionDialog().InitData(m_Missions[0]);
                            NGuiHelper.NGuiPopup(UIManager.GetMissionDialog().gameObject, null);

                            // The entry stays in the lists as claimed (state 2) rather than being
                            // removed.
                            updateMissionInfoAfterGetPower(m_AlllMissions[0]);
                            updateMissionInfoAfterGetPower(m_Missions[0]);
                            if (m_Missions.Count == 0 && !DailyMissionIsOpen())
                            {
                                SetLastBtn();
                                m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
                                m_Btn = m_BtnTypeList[1];
                                NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                                m_BtnIndex = 1;
                                SetCurBtn();
                            }
                            else
                            {
                                initData();
                            }
                        }));

                }
                else if (content.rt == 1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SevenDay", "TimeOver"));
                    m_AlllMissions.Remove(m_AlllMissions[0]);
                    m_Missions.Remove(m_Missions[0]);
                    SetCurBtn();
                }
                else
                {
                    Debug.Log(content.err);
                }
            }
        }));
    }

    /// <summary>
    /// Claims the world boss reward. After the dialog it sets flag 48 locally, so
    /// initWorldBossReward won't add the entry again, and removes the entry; rt 1 shows a time-over
    /// tip and also removes it.
    /// </summary>
    void GetWorldBossReward(MissionInfo info)
    {
        HttpCmd cmd = HttpCmd.CmdBossReward();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdGetPower: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GetPowerInfo content = GameJson.ToObject<PELVATIA_GetPowerInfo>(strJson);
                if (content.rt == (int)HttpResult.Success)
                {
                    PlayerData.PvEPower = content.CurPvEPower;
                    PlayerData.UpdateItemChange(content.ItemChange, strJson);
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                    {
                        //最终调用
                        UIManager.GetMissionDialog().InitData(info);
                        NGuiHelper.NGuiPopup(UIManager.GetMissionDialog().gameObject, null);
                        PlayerData.SetFlagValueEx(48, true);
                        m_AlllMissions.Remove(info);
                        m_Missions.Remove(info);
                        if (m_Missions.Count == 0 && !DailyMissionIsOpen())
                        {
                            SetLastBtn();
                            m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
                            m_Btn = m_BtnTypeList[1];
                            NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                            m_BtnIndex = 1;
                            SetCurBtn();
                        }
                        else
                        {
                            initData();
                        }
                    }));

                }
                else if(content.rt==1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SevenDay", "TimeOver"));
                    m_AlllMissions.Remove(info);
                    m_Missions.Remove(info);
                    SetCurBtn();
                }
                else
                {
                    Debug.Log(content.err);
                }
            }
        }));
    }

    /// <summary>
    /// Claims the VIP gift. Setting flag 37 locally keeps initVipAward from adding the entry again
    /// on the next InitUI.
    /// </summary>
    void GetVipReward(MissionInfo info)
    {
        HttpCmd cmd = HttpCmd.CmdGetVipReward();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("GetVipReward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GetPowerInfo content = GameJson.ToObject<PELVATIA_GetPowerInfo>(strJson);
                if (content.rt == (int)HttpResult.Success)
                {
                    PlayerData.SetFlagValueEx(37, true);
                    PlayerData.UpdateItemChange(content.ItemChange, strJson);
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                    {
                        //最终调用
                        UIManager.GetMissionDialog().InitData(info);
                        NGuiHelper.NGuiPopup(UIManager.GetMissionDialog().gameObject, null);
                        m_AlllMissions.Remove(info);
                        m_Missions.Remove(info);
                        if (m_Missions.Count == 0 && !DailyMissionIsOpen())
                        {
                            SetLastBtn();
                            m_BtnTypeList[0].transform.parent.transform.parent.gameObject.SetActive(false);
                            m_Btn = m_BtnTypeList[1];
                            NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                            m_BtnIndex = 1;
                            SetCurBtn();
                        }
                        else
                        {
                            initData();
                        }
                    }));
                }
                else
                {
                    Debug.Log(content.err);
                }
            }
        }));
    }

    /// <summary>
    /// True when any entry in m_AlllMissions has quest type 2.
    /// </summary>
    private bool DailyMissionIsOpen()
    {
        for (int i = 0; i < m_AlllMissions.Count; i++)
        {
            if (m_AlllMissions[i].m_QuestType == 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Central click handler for back, tabs, rows and their go/get buttons.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else
        {
            for (int i = 0; i < m_BtnTypeList.Count; i++)
            {
                if (obj == m_BtnTypeList[i])
                {
                    // The daily tab is refused with a tip when there is no daily content and the
                    // first entry is missing or is an achievement.
                    if (i == 0 && !DailyMissionIsOpen())
                    {
                        if (m_AlllMissions.Count == 0 || (m_AlllMissions.Count > 0 && m_AlllMissions[0].m_QuestType == 1))
                        {
                            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Mission", "dailyQuestNotOpen"));
                            return;
                        }
                    }
                    SetLastBtn();
                    NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.OFF);
                    m_Btn = obj;

                    NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                    m_BtnIndex = i;
                    // Disabling and re-enabling the scroll view runs its OnDisable/OnEnable before
                    // the list is rebuilt.
                    m_uiScrv.enabled = false;
                    m_uiScrv.enabled = true;
                    SetCurBtn();
                    return;
                }
            }
            for (int i = 0; i < m_ItemObjs.Count; i++)
            {
                // The m_BtnGos count check covers the hero collect tab, where rows have no go
                // button.
                if (obj == m_ItemObjs[i] || (m_BtnGos.Count > 0 && obj == m_BtnGos[i]) || obj == m_BtnGets[i])
                {
                    int index = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 159.0f) / m_OffsetY);
                    // A visible get button means claim; otherwise the click is a jump. Extra daily
                    // entries are routed by DailyTaskType, while normal quests load the dialog
                    // resources before QuestComplete.
                    if (m_BtnGets[i].transform.parent.gameObject.activeInHierarchy)
                    {
                        if (m_Missions[index].m_QuestType == 2 && m_Missions[index].m_DailyTaskType != 0)
                        {
                            if (m_Missions[index].m_DailyTaskType == 1)
                            {
                                GetPower();
                            }
                            else if (m_Missions[index].m_DailyTaskType == 2)
                            {
                                GetMonthReward(m_Missions[index]);
                            }
                            else if (m_Missions[index].m_DailyTaskType == 3)
                            {
                                GetVipReward(m_Missions[index]);
                            }
                            else if (m_Missions[index].m_DailyTaskType == 4)
                            {
                                GetWorldBossReward(m_Missions[index]);
                            }
                            else if (m_Missions[index].m_DailyTaskType == 0)
                            {
                                GetMonthReward(m_Missions[index],m_Missions[index].m_DailyTaskType);
                            }
                        }
                        else
                        {
                            StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                                {
                                    // 最终调用
                                    QuestComplete(m_Missions[index]);
                                }));
                        }
                    }
                    else
                    {
                        // When the jump target runs the callback, both the main UI and this panel
                        // are closed.
                        Action callback = CloseMissionAndMainUI;
                        // Hero jumps, and gold stone or buy-power jumps made from the hero list,
                        // return to the previous UI. Other jumpable types register this panel as
                        // the last UI so the player can come back to it.
                        if ((s_IsFromHeroList && (m_Missions[index].m_JumpType == JumpInterfaceType.GoldStone || m_Missions[index].m_JumpType == JumpInterfaceType.BuyPower)) || m_Missions[index].m_JumpType == JumpInterfaceType.Hero)
                        {
                            UIManager.ReturnLastUI(this, null, true);
                        }
                        else if(m_Missions[index].m_JumpType != JumpInterfaceType.NoGo)
                        {
                            UIManager.AddLastUI<UI_Mission>();
                            
                        }
                        JumpInterFace(m_Missions[index], callback);
                    }
                }
            }
        }
    }

    // 跳转
    public static void JumpInterFace(MissionInfo Mission, Action callback)
    {
        // Opens the screen for a mission's jump type. Most cases check that the system is open
        // (with a tip), load its resources on UIManager's coroutine host, open the screen and then
        // call callback. Types with no case do nothing.
        switch (Mission.m_JumpType)
        {
            case JumpInterfaceType.Arena:// 竞技场
                if (GameData.GetSystemIsOpen<UI_Arena>(-1, true))
                {
                    UI_Arena.EnterArena(callback);
                }
                break;
            case JumpInterfaceType.Stage: // 换指定关卡进入
                if (GameData.GetSystemIsOpen<UI_BattleChoose_New>(-1, true))
                {
                    // A positive StageId is written to PlayerData.LastStage with
                    // QuestWrapper.IsMission set before the stage chooser opens; otherwise the
                    // chooser opens unchanged.
                    if (Mission.StageId > 0)
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(), () =>
                            {
                                PlayerData.LastStage = Mission.StageId;
                                QuestWrapper.IsMission = true;
                                UIManager.GetBattleChooseUINew();
                                callback();
                            }));
                    }
                    else
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(), () =>
                        {
                            UIManager.GetBattleChooseUINew();
                            callback();
                        }));
                    }
                }
                break;
            case JumpInterfaceType.Hero:// 英雄界面
                // Skipped when the panel came from the hero list, because BtnClick has already
                // returned there.
                if (!s_IsFromHeroList && GameData.GetSystemIsOpen<UI_Hero>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroList.GetResName(), () =>
                        {
                            UI_SkipComboSkill.s_FromType = FromType.Herolist;
                            UIManager.GetHeroList(); 
                            callback();
                        }));
                }
                break;   
            case JumpInterfaceType.Shapeshift:
                if (GameData.GetSystemIsOpen<UI_StarPanel>(-1, true))
                {
                    tbl_MainUIControl tblInfo = GameData.GetMainUIControlByID(6);
                    // Also requires main UI control entry 6 to be open, and preloads the player's
                    // morph model with the star panel resources.
                    bool flag= GameData.GetMainUISystemIsOpen<UI_StarPanel>(tblInfo.FuncParam,false);
                    if (flag)
                    {
                        List<int> ids = new List<int>();
                       tbl_MorphInfo tblMorphInfo= GameData.GetMorphInfoByIdAndRare(HeroWrapper.Player.id, HeroWrapper.Player.SuperClass);
                       ids.Add(tblMorphInfo.MorphID);
                        List<string> resNameList= ModelHelper.GetPrefabPathList(ids);
                        resNameList.AddRange(UI_StarPanel.GetResName());
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNameList, () =>
                        {
                            UIManager.GetStarPanel().InitData(false);
                            callback();
                        }));
                    }
                }
                break;
            case JumpInterfaceType.MakeHeraldry:// 打造徽章
                if (GameData.GetSystemIsOpen<UI_CoatOfArm>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_CoatOfArm.GetResName(), () =>
                        {
                            if (UIManager.GetCoatOfArm() != null)
                            {
                                callback();
                            }
                        }));
                }
                break;
            case JumpInterfaceType.HeraldryBag:// 徽章背包
                if (GameData.GetSystemIsOpen<UI_CoatOfArm>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BadgeBag.GetResName(), () =>
                        {
                            UIManager.GetBadgeBag().InitData(BadgeOpenType.SelecteOne, BadgeType.All);
                            callback();
                        }));
                }
                break;
            case JumpInterfaceType.ComboSkill:// 连携技
                if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkill.GetResName(), () =>
                        {
                            UIManager.GetComboSkill().InitData(true);
                            callback();
                        }));
                }
                break;
            case JumpInterfaceType.Equip:// 装备
                if (GameData.GetSystemIsOpen<UI_Equipment>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Equipment.GetResName(), () =>
                        {
                            UIManager.GetEquipment().InitUI(true);
                            callback();
                        }));
                }
                break;
            case JumpInterfaceType.Hook:// 委托
                if (GameData.GetSystemIsOpen<UI_Entrust>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Entrust.GetResName(), () =>
                        {
                            UIManager.GetEntrust().InitUI(true);
                            callback();
                        }));
                }
                break;
            case JumpInterfaceType.Friend://好友
                UI_Friend.GoFriendUI(callback);
                break;
            case JumpInterfaceType.Expedition://深入
                if (GameData.GetSystemIsOpen<UI_Expedition>(-1, true))
                {
                    UI_Expedition.CreateExpedition(() =>
                    {
                        callback();
                    });
                }
                break;
            case JumpInterfaceType.Pubs:// 酒馆
                if (GameData.GetSystemIsOpen<UI_Pubs_New>(-1, true))
                {
                    UI_Pubs_New.EnterBar(callback);
                }
                break;
            case JumpInterfaceType.TimesCave://试炼之地
                if (GameData.GetSystemIsOpen<UI_KingdomMission>(-1, true))
                {
                    // This case and HeroTrain close the panel themselves instead of using
                    // callback, after registering it as the last UI.
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(), () =>
                        {
                            UIManager.AddLastUI<UI_Mission>();
                            UIManager.GetKingdomMission().InitData(ActivityMode.KingdomMission);
                            UIManager.DestroyMission();
                        }));
                }
                break;
            case JumpInterfaceType.HeroTrain://英雄培养
                if (GameData.GetSystemIsOpen<UI_Activity>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(), () =>
                        {
                            UIManager.AddLastUI<UI_Mission>();
                            UIManager.GetActivity().InitData(ActivityMode.Activity);
                            UIManager.DestroyMission();
                        }));
                }
                break;
            case JumpInterfaceType.GoldStone: //跳转至黄金阵
                UI_GoldStone.GoGoldStoneUI(() =>
                {
                    UIManager.DestroyMission();
                });
                break;
            case JumpInterfaceType.EchoChrome: //跳转至时光外咒
                if (GameData.GetSystemIsOpen<UI_EchoChromeMain>(-1, true))
                {
                    // Loads the battle scene named after the current tower stage's map with a
                    // "_tower" suffix.
                    tbl_StageInfo stageInfo = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
                    string name = stageInfo.BattleMap + "_tower";

                    StageWrapper.LoadBattleScene(name, false);
                }
                break;
            case JumpInterfaceType.BackList://背包界面
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BackpackList.GetResName(), () =>
                {
                    UIManager.GetBackpackList().InitUI(BACKPACK_FROM_UI.NONE);
                    callback();
                }));
                break;
            case JumpInterfaceType.Recharge:// 充值
                if (GameData.GetSystemIsOpen<UI_Recharge>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), () =>
                        {
                            UI_Recharge.SetReturnFlag(false);
                            UI_Recharge rechargeScript = UIManager.GetRecharge();
                            rechargeScript.InitData(1);
                            callback();
                        }));
                }
                break;
            case JumpInterfaceType.WorldBoss://跳转世界boss
                if (GameData.GetSystemIsOpen<UI_WorldBoss>(-1, true))
                {
                    UIManager.AddLastUI<UI_WorldBoss>();
                    Debug.Log(GameData.GetLocalText("UI_MainUI", "worldboss"));
                    UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_boss", true));
                }
                break;
            case JumpInterfaceType.BuyPower:// 体力
                // When the buy-power dialog can't open, the tip depends on whether the VIP level
                // is below the maximum; when it opens, the panel is closed.
                if (!UI_ConfirmDialog.CreateBuyPVEPowerUI(null))
                {
                    if (PlayerData.VipLevel < GameData.GetVipLvMax())
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                    }
                }
                else
                {
                    UIManager.DestroyMission();
                }
                break;
            case JumpInterfaceType.Pet:// 小精灵
                if (GameData.GetSystemIsOpen<UI_Pet>(-1, true))
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Pet.GetResName(), () =>
                        {
                            UIManager.GetPet().InitUI(true);
                            callback();
                        }));
                }
                break;
        }
    }

    /// <summary>
    /// Default jump callback.
    /// </summary>
    private void CloseMissionAndMainUI()
    {
        UIManager.DestroyMainUI();
        UIManager.DestroyMission();
    }

    /// <summary>
    /// Shows the reward tip for a pressed icon. Icon slot i belongs to row i, because recycling
    /// changes a row's data index by multiples of 6, so row i's position gives the mission and j
    /// picks the reward in the order the icons were made.
    /// </summary>
    private void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_IconObjsList.Count; i++)
        {
            List<GameObject> iconList = m_IconObjsList[i];
            for (int j = 0; j < iconList.Count; j++)
            {
                GameObject iconIcon = iconList[j].transform.Find("icon").gameObject;
                if (go == iconIcon && state)
                {
                    int index = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 159.0f) / m_OffsetY);
                    MissionInfo info = m_Missions[index];

                    PicTipsBgType bgType = PicTipsBgType.HorizontalBottomLeft;
                    // Icons above world y 0 use the top-anchored tip background, others the bottom
                    // one.
                    if (iconIcon.transform.position.y > 0)
                    {
                        bgType = PicTipsBgType.HorizontalTopLeft;
                    }
                    UI_PicTips.ShowSimpleTips(iconList[j].transform.Find("icon").gameObject, info.m_RewardIds[j], info.m_RewardNums[j], bgType, new Vector3(-35,0,0));
                }
            }
        }

        // Releasing any press hides all tips.
        if (!state)
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Records the drag direction only for |delta.y| above 6; smaller movements keep the previous
    /// direction. For example, -10 sets Top and 3 changes nothing.
    /// </summary>
    private void OnScrvDrag(GameObject go, Vector2 delta)
    {
        if (delta.y < -6.0f)
        {
            m_Direction = DirectionInfo.Top;
        }

        if (delta.y > 6.0f)
        {
            m_Direction = DirectionInfo.Low;
        }
    }

    /// <summary>
    /// Resource list loaded before this panel is shown and released in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> temp = new List<string>();
        temp.Add("Task/UI_Mission");
        return temp;
    }

    /// <summary>
    /// Shows or hides every part of the normal row layout; the hero collect tab hides them all and
    /// uses "cj" instead.
    /// </summary>
    private void SetItemActive(GameObject go, bool active)
    {
        go.transform.Find("bg2").gameObject.SetActive(active);
        go.transform.Find("success_bg_FBarH").gameObject.SetActive(active);
        go.transform.Find("name").gameObject.SetActive(active);
        go.transform.Find("progress").gameObject.SetActive(active);
        go.transform.Find("get_power").gameObject.SetActive(active);
        go.transform.Find("reward").gameObject.SetActive(active);
        go.transform.Find("get").gameObject.SetActive(active);
        go.transform.Find("go").gameObject.SetActive(active);
        go.transform.Find("tips").gameObject.SetActive(active);
        go.transform.Find("yilingqu_kuang").gameObject.SetActive(active);
        go.transform.Find("yilingqu").gameObject.SetActive(active);       
        go.transform.Find("icon").gameObject.SetActive(active);         
    }

    /// <summary>
    /// Unregisters the panel from UIManager and releases the resources listed by GetResName.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_Mission>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
