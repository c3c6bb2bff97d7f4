/*
 * Shows a paged, horizontally scrolling list of milestone rewards in one of two modes, arena rank
 * (m_Type 0) or expedition honor (m_Type 1), lets the player claim entries through a server
 * request, and sums the claimed entries into a row of totals. One of the InitData overloads picks
 * the mode: it copies table rows into a common RrankReward list and sets m_MyPoint and m_Type. It
 * then builds six recycled cells, jumps to the page after the last claimed entry and rebuilds the
 * totals. Each frame, Update derives the current page from the panel's clip offset, and
 * refreshIcon moves cells that leave the window to the far end and rebinds them, so six cells can
 * cover a longer list. A claim maps a cell back to its list index through x1 and xobj1, and a
 * successful reply sets the claim flag and refreshes the cell, the totals and a reward dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ArenaRankReward : MonoBehaviour 
{
    /// <summary>
    /// Flag key for arena claims in PlayerData.GetFlagByKeyAndId/SetFlagByKeyAndId; the flag id is
    /// the entry's index in m_RankRewardList, the same index sent to the server.
    /// </summary>
    const int ARENA_TOP_REWARD = 103;
    /// <summary>
    /// Flag key for expedition claims, used the same way as ARENA_TOP_REWARD.
    /// </summary>
    const int EXPEDITION_TOP_REWARD = 106;

    GameObject m_BtnBack;
    GameObject m_BtnLeft;
    GameObject m_BtnRight;
    GameObject m_ObjItem;
    /// <summary>
    /// The six recycled cells built in initData; SetRewardObj renames each cell to the list index
    /// it currently shows.
    /// </summary>
    GameObject[] m_ObjItemList;
    /// <summary>
    /// Copies shown in the totals row; SetTotalRewardItem destroys and rebuilds them on every call.
    /// </summary>
    List<GameObject> m_TotalRewardItems = new List<GameObject>();

    UIScrollView m_ScrollView;
    /// <summary>
    /// Captured in Awake before any movement and used as the origin for every scroll animation.
    /// </summary>
    Vector3 m_ScrollViewPos;
    List<RrankReward> m_RankRewardList;
    /// <summary>
    /// Page number, three entries per page, so page p scrolls to an offset of m_Width * 3 * p;
    /// SetCurIndexAndBtnShow clamps it.
    /// </summary>
    int m_CurIndex = 0;
    /// <summary>
    /// True while the scroll animation runs; it blocks arrow clicks and stops Update from
    /// overwriting m_CurIndex from the clip offset.
    /// </summary>
    bool m_MoveFlag = false;
    /// <summary>
    /// Also selects the claim comparison, the flag key, the label texts and what returnBack does.
    /// </summary>
    int m_Type = 0; // 0=Rank 1=Honor

    /// <summary>
    /// Parallel to m_RewardNums: m_RewardNums[i] is the summed count for item m_RewardIDs[i], and
    /// AddRewardNum keeps the two aligned.
    /// </summary>
    List<int> m_RewardIDs = new List<int>();
    List<int> m_RewardNums = new List<int>();

    /// <summary>
    /// In mode 0 the player's best arena rank, where lower is better; in mode 1 the honor score
    /// Honor + TotalHonor * 0.08.
    /// </summary>
    int m_MyPoint = 0;
    /// <summary>
    /// Cell spacing; initData overwrites this default before any cell is placed.
    /// </summary>
    float m_Width = 200f;

    #region steup
    /// <summary>
    /// Asset paths for this window; OnDestroy passes the same list to ReleaseAssetFromDict.
    /// </summary>
    public static new List<string> GetResName()
    {
        List<string> ListPath = new List<string>();
        ListPath.Add("Arena/UI_ArenaRankReward");
        return ListPath;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ArenaRankReward>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        List<UIAnchor> anchor = new List<UIAnchor>();
        anchor.Add(transform.Find("friend_tag").GetComponent<UIAnchor>());
        anchor.Add(transform.Find("back").GetComponent<UIAnchor>());
        anchor.Add(transform.Find("left_arrow").GetComponent<UIAnchor>());
        anchor.Add(transform.Find("right_arrow").GetComponent<UIAnchor>());
        UICommon.SetAnchorPosByScreen(anchor, gameObject);

        UIManager.CreateUIBg(-1, this.gameObject);
        // Scales the background sprite to 1.5 times its prefab height, e.g. 400 becomes 600.
        transform.Find("hero_bg02").GetComponent<UISprite>().height = (int)(transform.Find("hero_bg02").GetComponent<UISprite>().height * 1.5f);
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnLeft = transform.Find("left_arrow").gameObject;
        UIEventListener.Get(m_BtnLeft).onClick = BtnClick;
        m_BtnRight = transform.Find("right_arrow").gameObject;
        UIEventListener.Get(m_BtnRight).onClick = BtnClick;

        m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        // Saved before the first MoveScrollView, so every page offset is measured from this
        // resting position.
        m_ScrollViewPos = m_ScrollView.transform.localPosition;
        // The template cell stays hidden with all colour bars off; only the clones made in
        // initData are shown, and SetRewardObj turns on one bar per clone.
        m_ObjItem = m_ScrollView.transform.Find("item").gameObject;
        m_ObjItem.transform.Find("lb_zu/jianbian1_FBarH").gameObject.SetActive(false);
        m_ObjItem.transform.Find("lb_zu/jianbian2_FBarH").gameObject.SetActive(false);
        m_ObjItem.transform.Find("lb_zu/jianbian3_FBarH").gameObject.SetActive(false);
        m_ObjItem.transform.Find("lb_zu/jianbian4_FBarH").gameObject.SetActive(false);
        m_ObjItem.transform.Find("lb_zu/jianbian5_FBarH").gameObject.SetActive(false);
        m_ObjItem.SetActive(false);

        // The honor-formula tooltip starts hidden; the expedition InitData shows it only while the
        // honor frame is held.
        transform.Find("tips").gameObject.SetActive(false);
    }

    void Start()
    {
        UIManager.SetDepth(m_ScrollView.gameObject);

        // Clears any running arrow animation and restores full alpha first, so both fades start
        // from an opaque arrow.
        iAction.ClearAction(m_BtnLeft.transform.Find("Background").gameObject);
        iAction.ClearAction(m_BtnRight.transform.Find("Background").gameObject);
        m_BtnLeft.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
        m_BtnRight.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
        NGuiHelper.SetArrowFade(m_BtnLeft);
        NGuiHelper.SetArrowFade(m_BtnRight);
    }

    /// <summary>
    /// Needs m_MyPoint set beforehand, which the expedition InitData does before calling this.
    /// </summary>
    void SetTopHonor()
    {
        transform.Find("friend_tag/friend_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ArenaRankReward", "honorreward1");
        transform.Find("sy/inputID").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ArenaRankReward", "honorreward2"), m_MyPoint);
    }

    /// <summary>
    /// Writes only the rank line; in arena mode the title label keeps its prefab text.
    /// </summary>
    void SetTopRank()
    {
        UILabel labelRank = transform.Find("sy/inputID").GetComponent<UILabel>();
        labelRank.text = string.Format(GameData.GetLocalText("UI_ArenaRankReward", "TopRank"), m_MyPoint);
    }
    #endregion

    /// <summary>
    /// Arena entry point. Order matters: m_Type must be set before initData, because the flag key
    /// and label texts depend on it, and SetTotalRewardItem consumes the lists that GetAllRewards
    /// fills.
    /// </summary>
    public void InitData(List<tbl_ArenaRankReward> allReward)
    {
        List<RrankReward> allPvpReward = new List<RrankReward>();
        for (int i = 0; i < allReward.Count; i++)
        {
            RrankReward reward = new RrankReward();
            reward.Reward1 = allReward[i].Reward1;
            reward.Reward2 = allReward[i].Reward2;
            reward.Reward3 = allReward[i].Reward3;
            reward.Reward4 = allReward[i].Reward4;
            reward.PlayerRank = allReward[i].PlayerRank;
            reward.TotalrevenueNum = allReward[i].TotalrevenueNum;
            reward.TotalrevenueID = allReward[i].TotalrevenueID;
            reward.Templatecolour = allReward[i].Templatecolour;
            allPvpReward.Add(reward);
        }
        // Rank 1 is best, so an entry is claimable when m_MyPoint <= its PlayerRank.
        m_MyPoint = PlayerData.ArenaTopRank;
        m_Type = 0;

        initData(allPvpReward);
        SetTopRank();
        GetAllRewards();
        SetTotalRewardItem();
    }

    /// <summary>
    /// Expedition entry point; the threshold comes from the table's Rank column and is compared
    /// against the honor score instead of an arena rank.
    /// </summary>
    public void InitData(List<tbl_ExpeditionRrankReward> allReward)
    {
        List<RrankReward> allPvpReward = new List<RrankReward>();
        for (int i = 0; i < allReward.Count; i++)
        {
            RrankReward reward = new RrankReward();
            reward.Reward1 = allReward[i].Reward1;
            reward.Reward2 = allReward[i].Reward2;
            reward.Reward3 = allReward[i].Reward3;
            reward.Reward4 = allReward[i].Reward4;
            reward.PlayerRank = allReward[i].Rank;
            reward.TotalrevenueNum = allReward[i].TotalrevenueNum;
            reward.TotalrevenueID = allReward[i].TotalrevenueID;
            reward.Templatecolour = allReward[i].Templatecolour;
            allPvpReward.Add(reward);
        }
        // Example: Honor 500 and TotalHonor 1005 give 500 + (int)80.4 = 580; the cast truncates.
        // HasExpeditionRewardGet repeats this formula, so the two must stay in sync.
        m_MyPoint = PlayerData.Honor + (int)(PlayerData.TotalHonor * 0.08f);
        m_Type = 1;
        
        initData(allPvpReward);
        SetTopHonor();
        GetAllRewards2();
        SetTotalRewardItem();

        // Shows the formula with live values, e.g. "580=500+1005* 0.08".
        transform.Find("tips/shuzi_lbl").GetComponent<UILabel>().text = m_MyPoint + "=" + PlayerData.Honor + "+" + PlayerData.TotalHonor + "* 0.08";
        // Pressing the honor frame shows the tips panel and releasing it hides the panel again.
        UIEventListener.Get(transform.Find("sy/disframe").gameObject).onPress = (_obj, _state) =>
        {
            transform.Find("tips").gameObject.SetActive(_state);
        };

    }

    /// <summary>
    /// x1 and x2 are the list indices shown by the leftmost and rightmost cells; xobj1 and xobj2
    /// hold those cells' local positions; f1 and f2 are the recycle thresholds.
    /// </summary>
    int x1 = 0;
    int x2 = 5;
    float f1;
    float f2;
    Vector3 xobj1;
    Vector3 xobj2;
    /// <summary>
    /// Binds cell i to entry i for i from 0 to 5, so the list must hold at least six entries. It
    /// resets the window bookkeeping, then scrolls to the page after the last claimed entry.
    /// </summary>
    void initData(List<RrankReward> allReward)
    {
        x1 = 0;
        x2 = 5;
        m_RankRewardList = allReward;
        m_ObjItemList = new GameObject[6];
        // Spacing is the x distance from the template cell to the pos2 marker.
        m_Width = base.transform.Find("items/ScrollView/pos2").localPosition.x - m_ObjItem.transform.localPosition.x;
        m_ScrollView.name = m_Type.ToString(); //位置滚动标记
        // With the template at x 0 and a width of 200, f1 is -300 and f2 is 900. These are
        // compared against cell x plus scroll x, i.e. the position inside the clip area.
        f1 = m_ObjItem.transform.localPosition.x - m_Width * 1.5f;
        f2 = m_ObjItem.transform.localPosition.x + 4.5f * m_Width;
        for (int i = 0; i < 6; ++i)
        {
            GameObject item = NGuiHelper.CopyObj(m_ObjItem, "Item" + i);
            item.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(m_Width * i, 0, 0);
            SetRewardObj(item, m_RankRewardList[i], (x1 + i));
            item.SetActive(true);
            m_ObjItemList[i] = item;
        }

        // Both outer positions shift by one width whenever refreshIcon recycles a cell, so they
        // keep tracking the ends of the row.
        xobj1 = m_ObjItemList[0].transform.localPosition;
        xobj2 = m_ObjItemList[5].transform.localPosition;

        // 引导到最近没有的奖励页面
        getLastGet();
        // The target page is the one holding the entry after the last claimed one: a last claim at
        // index 4 gives (4 + 1) / 3 = page 1 (entries 3 to 5). With no claims, m_LastHasGet stays
        // 0 and the page is 0.
        m_CurIndex = (m_LastHasGet + 1) / 3;
        MoveScrollView();
    }

    //向左循环，刷新显示内容
    void refreshIcon()
    {
        for (int i = 0; i < m_ObjItemList.Length; i++)
        {
            if (m_ObjItemList[i].transform.localPosition.x + m_ScrollView.transform.localPosition.x < f1)
            {
                // The last entry is already on screen, so the cell stays where it is.
                if (x2 == m_RankRewardList.Count - 1)
                    continue;

                //循环
                m_ObjItemList[i].transform.localPosition = (xobj2 + new Vector3(m_Width, 0, 0));
                x1++;
                x2++;
                xobj1 = xobj1 + new Vector3(m_Width, 0, 0);
                xobj2 = xobj2 + new Vector3(m_Width, 0, 0);
                SetRewardObj(m_ObjItemList[i], m_RankRewardList[x2], x2);
            }
            else if (m_ObjItemList[i].transform.localPosition.x + m_ScrollView.transform.localPosition.x > f2)
            {
                // The first entry is already on screen; at start, cell 5 sits at 1000 > f2 and is
                // kept by this check.
                if (x1 == 0)
                    continue;

                m_ObjItemList[i].transform.localPosition = (xobj1 - new Vector3(m_Width, 0, 0));
                x1--;
                x2--;
                xobj1 = xobj1 - new Vector3(m_Width, 0, 0);
                xobj2 = xobj2 - new Vector3(m_Width, 0, 0);
                SetRewardObj(m_ObjItemList[i], m_RankRewardList[x1], x1);
            }
        }
    }

    /// <summary>
    /// Clamps the page, updates the arrows, then animates the scroll over 0.5 seconds; the callback
    /// clears m_MoveFlag. Example: page 2 with width 200 targets an offset of 1200.
    /// </summary>
    public void MoveScrollView()
    {
        SetCurIndexAndBtnShow();
        iAction.ClearAction(m_ScrollView.gameObject);
        m_MoveFlag = true;
        iAction.AddActionWithCallback(m_ScrollView.gameObject, new ActionScrvMoveTo(0.5f, m_ScrollViewPos, new Vector2(m_Width * m_CurIndex * 3, 0)), () =>
            {
                m_MoveFlag = false;
            });
    }

    int m_LastHasGet = 0;
    /// <summary>
    /// Leaves the highest index whose claim flag is set, scanning the whole list, so unclaimed gaps
    /// before it do not matter.
    /// </summary>
    void getLastGet()
    {
        int key;
        if (m_Type == 0)
            key = ARENA_TOP_REWARD;
        else
            key = EXPEDITION_TOP_REWARD;

        for (int i = 0; i < m_RankRewardList.Count; ++i)
        {
            if (PlayerData.GetFlagByKeyAndId(key, i))
                m_LastHasGet = i;
        }
    }

    /// <summary>
    /// Binds a cell to one entry; index is the list position, used as the cell name and as the
    /// claim flag id. A cell ends up claimed, claimable (claim button wired) or locked.
    /// </summary>
    void SetRewardObj(GameObject obj, RrankReward info, int index)
    {
        obj.name = index.ToString();

        UILabel labelRank = obj.transform.Find("lb_zu/sj_wenzi").GetComponent<UILabel>();
        if (m_Type == 0)
            labelRank.text = string.Format(GameData.GetLocalText("UI_ArenaRankReward", "NeedRank"), info.PlayerRank);
        else
            labelRank.text = string.Format(GameData.GetLocalText("UI_ArenaRankReward", "NeedHonor"), info.PlayerRank);

        obj.transform.Find("lb_zu/jianbian1_FBarH").gameObject.SetActive(false);
        obj.transform.Find("lb_zu/jianbian2_FBarH").gameObject.SetActive(false);
        obj.transform.Find("lb_zu/jianbian3_FBarH").gameObject.SetActive(false);
        obj.transform.Find("lb_zu/jianbian4_FBarH").gameObject.SetActive(false);
        obj.transform.Find("lb_zu/jianbian5_FBarH").gameObject.SetActive(false);
        // Templatecolour 0 to 4 turns on bars 1 to 5; the other four bars are switched off first
        // because recycled cells keep their last state.
        obj.transform.Find("lb_zu/jianbian" + (info.Templatecolour + 1) + "_FBarH").gameObject.SetActive(true);

        int key;
        if (m_Type == 0)
            key = ARENA_TOP_REWARD;
        else
            key = EXPEDITION_TOP_REWARD;

        // Claimed state shows the bld and lqtz markers and hides the claim button.
        if (PlayerData.GetFlagByKeyAndId(key, index))         // Hasget
        {
            obj.transform.Find("bld").gameObject.SetActive(true);
            obj.transform.Find("lqtz").gameObject.SetActive(true);
            obj.transform.Find("anhd").gameObject.SetActive(true);
            obj.transform.Find("weidacheng").gameObject.SetActive(false);
            obj.transform.Find("anhd").gameObject.SetActive(false);
            obj.transform.Find("lqbut").gameObject.SetActive(false);
        }
        else
        {
            obj.transform.Find("weidacheng").gameObject.SetActive(true);
            obj.transform.Find("lqbut").gameObject.SetActive(true);
            obj.transform.Find("lqtz").gameObject.SetActive(false);
            obj.transform.Find("anhd").gameObject.SetActive(false);

            // The comparison flips with the mode: rank 3 qualifies for an entry needing 10 (3 <=
            // 10), and honor 580 qualifies for one needing 500 (580 >= 500).
            bool bCanGet = false;
            if (m_Type == 0)
            {
                if (m_MyPoint <= info.PlayerRank)
                    bCanGet = true;
            }
            else
            {
                if (m_MyPoint >= info.PlayerRank)
                    bCanGet = true;
            }
            if (bCanGet)// Can get
            {
                obj.transform.Find("lqbut").gameObject.SetActive(true);
                obj.transform.Find("bld").gameObject.SetActive(false);
                // BtnClick finds the cell that owns this button by searching m_ObjItemList.
                UIEventListener.Get(obj.transform.Find("lqbut/lqjl").gameObject).onClick = BtnClick;
            }
            else
            {
                obj.transform.Find("lqbut").gameObject.SetActive(false);
                obj.transform.Find("bld").gameObject.SetActive(false);
            }
        }

        // Reward slots form a 2x2 grid around icon1: slot 2 is one pos1 step right, slot 3 one
        // pos2 step down, and slot 4 is diagonal.
        GameObject rewardObj = obj.transform.Find("lb_zu/icon1").gameObject;
        float pos1PosDistanceWidth = obj.transform.Find("lb_zu/pos1").localPosition.x - rewardObj.transform.localPosition.x;
        float pos2PosDistanceHeight = obj.transform.Find("lb_zu/pos2").localPosition.y - rewardObj.transform.localPosition.y;
        // icon1 only serves as a template; clones named reward1 to reward4 are created once per
        // cell and reused on later rebinds.
        rewardObj.SetActive(false);
        // Each reward is [item id, count]; an id of 0 or less means the slot is empty.
        if (info.Reward1[0] > 0)
        {
            Transform trans = rewardObj.transform.parent.Find("reward1");
            GameObject reward1Obj;
            if (trans == null)
                reward1Obj = NGuiHelper.CopyObj(rewardObj, "reward1");
            else
                reward1Obj = trans.gameObject;

            reward1Obj.SetActive(true);
            reward1Obj.transform.localPosition = rewardObj.transform.localPosition;
            setRewardItemObj(reward1Obj, info.Reward1[0], info.Reward1[1]);
        }
        if (info.Reward2[0] > 0)
        {
            Transform trans = rewardObj.transform.parent.Find("reward2");
            GameObject reward2Obj;
            if (trans == null)
                reward2Obj = NGuiHelper.CopyObj(rewardObj, "reward2");
            else
                reward2Obj = trans.gameObject;

            reward2Obj.SetActive(true);
            reward2Obj.transform.localPosition = rewardObj.transform.localPosition + new Vector3(pos1PosDistanceWidth, 0, 0);
            setRewardItemObj(reward2Obj, info.Reward2[0], info.Reward2[1]);
        }
        else if (rewardObj.transform.parent.Find("reward2") != null)
            rewardObj.transform.parent.Find("reward2").gameObject.SetActive(false);
        if (info.Reward3[0] > 0)
        {
            Transform trans = rewardObj.transform.parent.Find("reward3");
            GameObject reward3Obj;
            if (trans == null)
                reward3Obj = NGuiHelper.CopyObj(rewardObj, "reward3");
            else
                reward3Obj = trans.gameObject;

            reward3Obj.SetActive(true);
            reward3Obj.transform.localPosition = rewardObj.transform.localPosition + new Vector3(0, pos2PosDistanceHeight, 0);
            setRewardItemObj(reward3Obj, info.Reward3[0], info.Reward3[1]);
        }
        else if (rewardObj.transform.parent.Find("reward3") != null)
            rewardObj.transform.parent.Find("reward3").gameObject.SetActive(false);
        if (info.Reward4[0] > 0)
        {
            Transform trans = rewardObj.transform.parent.Find("reward4");
            GameObject reward4Obj;
            if (trans == null)
                reward4Obj = NGuiHelper.CopyObj(rewardObj, "reward4");
            else
                reward4Obj = trans.gameObject;

            reward4Obj.SetActive(true);
            reward4Obj.transform.localPosition = rewardObj.transform.localPosition + new Vector3(pos1PosDistanceWidth, pos2PosDistanceHeight, 0);
            setRewardItemObj(reward4Obj, info.Reward4[0], info.Reward4[1]);
        }
        else if (rewardObj.transform.parent.Find("reward4") != null)
            rewardObj.transform.parent.Find("reward4").gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts above 10000 use the localized ten-thousands format with num / 10000f, so 25000 shows
    /// as 2.5 in it, while exactly 10000 shows "x10000". The collider is sized to the icon so that
    /// presses reach OnPress.
    /// </summary>
    void setRewardItemObj(GameObject obj, int ID, int num)
    {
        UILabel labelNum = obj.transform.Find("num").GetComponent<UILabel>();
        if (num > 10000) labelNum.text = "x" + string.Format(GameData.GetLocalText("UI_WorldBossWeekAward", "TenThousand"), num / 10000f);
        else labelNum.text = "x" + num;
        UISprite sprite = obj.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(sprite, ID);

        UISprite smallFrame = obj.transform.Find("kuang").GetComponent<UISprite>();
        NGuiHelper.ChangeSmallFrameByID(smallFrame, ID);

        UISprite background = obj.transform.Find("di").GetComponent<UISprite>();
        NGuiHelper.ChangeIconBackground(background, ID);
        BoxCollider bc = sprite.gameObject.AddComponent<BoxCollider>();
        bc.size = new Vector3(sprite.width, sprite.height, 1);
        UIEventListener.Get(sprite.gameObject).onPress = OnPress;
    }

    /// <summary>
    /// On press, searches every cell and slot for the pressed icon and shows its item tip; on
    /// release, it hides all tips.
    /// </summary>
    void OnPress(GameObject obj, bool state)
    {
        if (state == true)
        {
            for (int i = 0; i < m_ObjItemList.Length; ++i)
            {
                for (int j = 1; j <= 4; ++j)
                {
                    Transform rewardObj = m_ObjItemList[i].transform.Find("lb_zu/reward" + j);
                    if (rewardObj != null &&
                        m_ObjItemList[i].transform.Find("lb_zu/reward" + j + "/icon").gameObject == obj)
                    {
                        // Show item tips
                        PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
                        Vector3 offset = new Vector3(-35f, 0, 0);
                        // Icons past world x 0.9 open the tip to the other side, presumably to
                        // keep it on screen.
                        if (obj.transform.position.x > 0.9)
                        {
                            type = PicTipsBgType.HorizontalBottomRight;
                            offset = new Vector3(35f, 0, 0);
                        }
                        // Recovers the list index from the cell's position: with xobj1.x 200, cell
                        // x 800, width 200 and x1 1, the index is 3 + 1 = 4.
                        int index = (int)((m_ObjItemList[i].transform.localPosition.x - xobj1.x) / m_Width) + x1;
                        if (j == 1)
                        {
                            UI_PicTips.ItemCommonTips(obj, m_RankRewardList[index].Reward1[0], m_RankRewardList[index].Reward1[1], type, offset);
                        }
                        else if (j == 2)
                        {
                            UI_PicTips.ItemCommonTips(obj, m_RankRewardList[index].Reward2[0], m_RankRewardList[index].Reward2[1], type, offset);
                        }
                        else if (j == 3)
                        {
                            UI_PicTips.ItemCommonTips(obj, m_RankRewardList[index].Reward3[0], m_RankRewardList[index].Reward3[1], type, offset);
                        }
                        else if (j == 4)
                        {
                            UI_PicTips.ItemCommonTips(obj, m_RankRewardList[index].Reward4[0], m_RankRewardList[index].Reward4[1], type, offset);
                        }
                    }
                }
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    #region Get Reward
    /// <summary>
    /// Merges counts by item id and skips ids of 0 or less: two claimed entries giving item 5 x100
    /// each produce one total of 200.
    /// </summary>
    void AddRewardNum(int ID, int num)
    {
        if (ID > 0)
        {
            int index = m_RewardIDs.IndexOf(ID);
            if (index > -1)
                m_RewardNums[index] += num;
            else
            {
                m_RewardIDs.Add(ID);
                m_RewardNums.Add(num);
            }
        }
    }

    /// <summary>
    /// Rebuilds the totals from scratch using the arena claim flags.
    /// </summary>
    void GetAllRewards()
    {
        m_RewardIDs.Clear();
        m_RewardNums.Clear();
        for (int i = 0; i < m_RankRewardList.Count; ++i)
        {
            if (PlayerData.GetFlagByKeyAndId(ARENA_TOP_REWARD, i))
            {
                // Add rewards
                AddRewardNum(m_RankRewardList[i].Reward1[0], m_RankRewardList[i].Reward1[1]);
                AddRewardNum(m_RankRewardList[i].Reward2[0], m_RankRewardList[i].Reward2[1]);
                AddRewardNum(m_RankRewardList[i].Reward3[0], m_RankRewardList[i].Reward3[1]);
                AddRewardNum(m_RankRewardList[i].Reward4[0], m_RankRewardList[i].Reward4[1]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the totals from scratch using the expedition claim flags.
    /// </summary>
    void GetAllRewards2()
    {
        m_RewardIDs.Clear();
        m_RewardNums.Clear();
        for (int i = 0; i < m_RankRewardList.Count; ++i)
        {
            if (PlayerData.GetFlagByKeyAndId(EXPEDITION_TOP_REWARD, i))
            {
                // Add rewards
                AddRewardNum(m_RankRewardList[i].Reward1[0], m_RankRewardList[i].Reward1[1]);
                AddRewardNum(m_RankRewardList[i].Reward2[0], m_RankRewardList[i].Reward2[1]);
                AddRewardNum(m_RankRewardList[i].Reward3[0], m_RankRewardList[i].Reward3[1]);
                AddRewardNum(m_RankRewardList[i].Reward4[0], m_RankRewardList[i].Reward4[1]);
            }
        }
    }

    /// <summary>
    /// Lays out one copy per distinct item id, spaced by the distance from sy/icon to sy/pos, after
    /// removing the previous copies.
    /// </summary>
    void SetTotalRewardItem()
    {
        for (int i = 0; i < m_TotalRewardItems.Count; ++i)
            GameObject.Destroy(m_TotalRewardItems[i]);
        m_TotalRewardItems.Clear();

        GameObject itemObj = transform.Find("sy/icon").gameObject;
        itemObj.SetActive(false);
        float posdistance = transform.Find("sy/pos").localPosition.x - itemObj.transform.localPosition.x;
        for (int i = 0; i < m_RewardIDs.Count; ++i)
        {
            GameObject newObj = NGuiHelper.CopyObj(itemObj, "Item" + i);
            newObj.transform.localPosition = itemObj.transform.localPosition + new Vector3(posdistance * i, 0, 0);
            setRewardItemObj(newObj, m_RewardIDs[i], m_RewardNums[i]);
            newObj.SetActive(true);
            m_TotalRewardItems.Add(newObj);
        }
    }
    #endregion

    /// <summary>
    /// The last page is Count / 3 - 1 with integer division, so 10 entries give pages 0 to 2. The
    /// left arrow hides on the first page and the right arrow on the last.
    /// </summary>
    void SetCurIndexAndBtnShow()
    {
        if (m_CurIndex < 0) m_CurIndex = 0;
        if (m_CurIndex > ( (m_RankRewardList.Count / 3) - 1) ) m_CurIndex = ( (m_RankRewardList.Count / 3) - 1);
        if (m_CurIndex == 0)
            m_BtnLeft.gameObject.SetActive(false);
        else
            m_BtnLeft.gameObject.SetActive(true);
        if (m_CurIndex == ( (m_RankRewardList.Count / 3) - 1) )
            m_BtnRight.gameObject.SetActive(false);
        else
            m_BtnRight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Arrow clicks are ignored while the scroll is animating, which keeps m_CurIndex and the
    /// running animation consistent.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnLeft)
        {
            Debug.Log("m_BtnLeft");
            if (!m_MoveFlag)
            {
                m_CurIndex--;
                MoveScrollView();
            }
        }
        else if (obj == m_BtnRight)
        {
            Debug.Log("m_BtnRight");
            if (!m_MoveFlag)
            {
                m_CurIndex++;
                MoveScrollView();
            }
        }
        else
        {
            for (int i = 0; i < m_ObjItemList.Length; i++)
            {
                // i is the cell slot, not the list index; GetRankReward and GetHonorReward convert
                // it.
                if (m_ObjItemList[i] != null && obj == m_ObjItemList[i].transform.Find("lqbut/lqjl").gameObject)
                {
                    Debug.Log("m_ObjItemList:" + i);
                    if (m_Type == 0)
                        GetRankReward(i);
                    else
                        GetHonorReward(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Arena mode returns to the previous UI, while expedition mode destroys this window.
    /// </summary>
    void returnBack()
    {
        if (m_Type == 0)
            UIManager.ReturnLastUI(this);
        else
            UIManager.DestroyArenaRankReward();
    }

    /// <summary>
    /// Re-registers the escape callback every frame, then syncs the page and recycles cells.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_ArenaRankReward>(() =>
        {
            returnBack();
        });
        // 修改滚动条界限，控制当前按钮的显示
        if (!m_MoveFlag)
        {
            // The clip offset grows as the content scrolls right, and the page is its ceiling over
            // three widths: offset 700 with width 200 gives ceil(1.17) = page 2.
            float curx = m_ScrollView.GetComponent<UIPanel>().clipOffset.x;
            m_CurIndex = Mathf.CeilToInt(curx / 3 / m_Width); SetCurIndexAndBtnShow();
        }

        // Runs during animations too, so cells recycle while the scroll is tweening.
        refreshIcon();
    }

    /// <summary>
    /// Maps the cell to its list index the same way OnPress does. On success it applies the item
    /// changes, sets the flag locally, rebinds the cell, rebuilds the totals and lists the nonempty
    /// rewards in a dialog; any failure is only logged.
    /// </summary>
    void GetHonorReward(int index)
    {
        int rewardIndex = (int)((m_ObjItemList[index].transform.localPosition.x - xobj1.x) / m_Width) + x1;
        HttpCmd cmd = HttpCmd.CmdGetHonorReward(rewardIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdGetRankReward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem rankReward = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (rankReward.rt == (int)HttpResult.Success)
                {
                    // Add Items
                    PlayerData.UpdateItemChange(rankReward.ItemChange, strJson);
                    // Refresh
                    PlayerData.SetFlagByKeyAndId(EXPEDITION_TOP_REWARD, rewardIndex);
                    SetRewardObj(m_ObjItemList[index], m_RankRewardList[rewardIndex], rewardIndex);
                    GetAllRewards2(); SetTotalRewardItem();

                    List<int> iteminidlist = new List<int>();
                    List<int> itemnumlist = new List<int>();
                    if (m_RankRewardList[rewardIndex].Reward1[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward1[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward1[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward2[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward2[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward2[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward3[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward3[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward3[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward4[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward4[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward4[1]);
                    }
                    UI_ConfirmDialog.RewardDialog(iteminidlist, itemnumlist, GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));
                }
                else
                    Debug.Log(rankReward.err);
            }
        }));
    }

    /// <summary>
    /// Arena counterpart of GetHonorReward, using the rank command and ARENA_TOP_REWARD.
    /// </summary>
    void GetRankReward(int index)
    {
        int rewardIndex = (int)((m_ObjItemList[index].transform.localPosition.x - xobj1.x) / m_Width) + x1;
        HttpCmd cmd = HttpCmd.CmdGetRankReward(rewardIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdGetRankReward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem rankReward = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (rankReward.rt == (int)HttpResult.Success)
                {
                    // Add Items
                    PlayerData.UpdateItemChange(rankReward.ItemChange, strJson);
                    // Refresh
                    PlayerData.SetFlagByKeyAndId(ARENA_TOP_REWARD, rewardIndex);
                    SetRewardObj(m_ObjItemList[index], m_RankRewardList[rewardIndex], rewardIndex);
                    GetAllRewards(); SetTotalRewardItem();

                    List<int> iteminidlist = new List<int>();
                    List<int> itemnumlist = new List<int>();
                    if (m_RankRewardList[rewardIndex].Reward1[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward1[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward1[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward2[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward2[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward2[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward3[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward3[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward3[1]);
                    }
                    if (m_RankRewardList[rewardIndex].Reward4[0] > 0)
                    {
                        iteminidlist.Add(m_RankRewardList[rewardIndex].Reward4[0]);
                        itemnumlist.Add(m_RankRewardList[rewardIndex].Reward4[1]);
                    }
                    UI_ConfirmDialog.RewardDialog(iteminidlist, itemnumlist, GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));
                }
                else
                    Debug.Log(rankReward.err);
            }
        }));
    }

    //===========================
    // 判断是否有可以领取的奖励
    //===========================
    public static bool HasArenaRewardGet(int index)
    {
        // Usable without an open window; returns true only when index is inside the table, the
        // best rank qualifies and the entry is not yet flagged, matching SetRewardObj's claimable
        // test.
        List<tbl_ArenaRankReward> allPvpReward = GameData.GetAllArenaRankReward();
        if (index >= allPvpReward.Count)
            return false;

        if (PlayerData.ArenaTopRank <= allPvpReward[index].PlayerRank)
        {
            if (!PlayerData.GetFlagByKeyAndId(ARENA_TOP_REWARD, index))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same check for expedition, with the honor formula repeated from InitData.
    /// </summary>
    public static bool HasExpeditionRewardGet(int index)
    {
        List<tbl_ExpeditionRrankReward> allPvpReward = GameData.GetAllExpeditionRankReward();
        if (index >= allPvpReward.Count)
            return false;

        int honor = PlayerData.Honor + (int)(PlayerData.TotalHonor * 0.08f);
        if (honor >= allPvpReward[index].Rank)
        {
            if (!PlayerData.GetFlagByKeyAndId(EXPEDITION_TOP_REWARD, index))
            {
                return true;
            }
        }

        return false;
    }
}
