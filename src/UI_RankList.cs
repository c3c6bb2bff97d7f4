/*
 * Shows a ranking window with two parts: a left menu of category buttons built from the rank
 * table, and a right scrolling list of rows filled from a server rank list. Init builds the menu
 * and opens the starting category. Menu clicks set m_RankType and m_ID, then GetRankList either
 * reuses a preloaded m_RankList or requests one over HTTP. RefreshRanklist rebuilds the player's
 * own row and up to ten list rows, one per frame. SetItemInfo routes each row to a per-type
 * filler, and Update drives the custom scroll bar and recycles rows for longer lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component needs a UIPanel on its own GameObject and a fixed child hierarchy, which it
/// reaches by path strings throughout. If a child is renamed, Transform.Find returns null and the
/// chained GetComponent or gameObject access throws.
/// </summary>
public class UI_RankList : MonoBehaviour
{
	/// <summary>
	/// Selected category. Its integer value is the BigID from the rank table and also the index
	/// into m_RankInfoBtnList and m_BigBtnlist. RankListType.Null means no category is selected;
	/// CloseSmallBtns leaves it in that state.
	/// </summary>
	public RankListType m_RankType;
	public RankInfo m_RankInfo;
	/// <summary>
	/// One entry per BigID, appended by Init in BigID order. Closed or hidden categories hold null,
	/// so the list length always equals the number of groups Init loops over.
	/// </summary>
	public List<RankInfo> m_RankInfoBtnList = new List<RankInfo>();
	GameObject m_BtnBig;
	Transform m_TranBigBtnPos;
	GameObject m_BtnSmall;
	Transform m_TranSmallBtnPos;
	/// <summary>
	/// Vertical step between stacked big buttons, measured in Awake as the template's y minus the
	/// pos1 marker's y. For example, a template at y 100 and a marker at y 30 give 70, so the third
	/// visible button sits at 100 - 2 * 70 = -40.
	/// </summary>
	float m_BigBtnDis;
	/// <summary>
	/// Vertical step between sub-buttons, measured from the xiao template to the pos2 marker.
	/// OpenSmallBtns slides sub-button i down by (i + 1) of these steps, and CloseSmallBtns slides
	/// it back up by the same amount.
	/// </summary>
	float m_SmallBtmDis;
	/// <summary>
	/// Table ID of the list being shown. It is sent to the server and used with m_RankType to look
	/// up Desc1 and Desc2. Several branches test specific values: 0 and 10 in the power case, 5 for
	/// the boss check, and 8 and 9 in the guild case.
	/// </summary>
	int m_ID;
	/// <summary>
	/// Rows to display. Either the caller sets it before Init with isfirst true, or GetRankList
	/// replaces it after a successful fetch. RefreshRanklist reverses it in place, so after a
	/// refresh index i is the row shown as rank i + 1.
	/// </summary>
	public List<NTM_Ranklist> m_RankList;
	/// <summary>
	/// Hidden template row. Every list row is an Instantiate copy of it, parented to the same
	/// scroll view.
	/// </summary>
	GameObject m_GoItem;
	/// <summary>
	/// Marker whose y distance from the template row sets the row spacing in RefreshRanklist.
	/// </summary>
	Transform m_TranItemPos;
	/// <summary>
	/// Hint label showing the selected list's Desc2 text. It is rewritten on every refresh and by
	/// most row fillers.
	/// </summary>
	UILabel m_Tip;
	/// <summary>
	/// Slider added to barcom in Awake and linked to the list scroll view in Start. Update also
	/// moves its bar child by hand.
	/// </summary>
	UISlider m_Bar;
	/// <summary>
	/// Self-row variant with the rank-change arrows and number. It is shown only when
	/// RefreshSelfInfo passes isShowUpDown as true.
	/// </summary>
	GameObject m_SelfInfo1;
	/// <summary>
	/// Self-row variant without arrows, used for every other case.
	/// </summary>
	GameObject m_SelfInfo2;
	/// <summary>
	/// Damage value from the last server response. The world-boss self row formats it with
	/// GetDamadgeString.
	/// </summary>
	public int m_LastDamage;
	/// <summary>
	/// Previous rank from the server. Zero makes RefreshSelfInfo choose the variant without arrows.
	/// </summary>
	public int m_LastRank;
	/// <summary>
	/// The player's guild damage from the last response, shown in the self row when m_ID is 8.
	/// </summary>
	int m_GuildDamage;
	/// <summary>
	/// The player's guild activity from the last response, shown in the self row when m_ID is 9.
	/// </summary>
	int m_GuildActive;
	/// <summary>
	/// Big-button clones indexed by BigID. The null entries copied from m_RankInfoBtnList keep the
	/// indices aligned, so any code that indexes it with m_RankType must avoid a null slot.
	/// </summary>
	List<GameObject> m_BigBtnlist = new List<GameObject>();
	/// <summary>
	/// Sub-button clones for each category, keyed by the same RankInfo objects stored in
	/// m_RankInfoBtnList and m_BigbtnsDic. Categories without sub-items map to an empty list.
	/// </summary>
	Dictionary<RankInfo, List<GameObject>> m_SmallbtnsDic = new Dictionary<RankInfo, List<GameObject>>();
	/// <summary>
	/// Maps a big-button root to its category. Click handlers receive a child two levels down, so
	/// they look up the entry with go.transform.parent.parent.gameObject.
	/// </summary>
	Dictionary<GameObject, RankInfo> m_BigbtnsDic = new Dictionary<GameObject, RankInfo>();
	/// <summary>
	/// Live row objects, ordered from top to bottom, with at most ten of them. Update rotates this
	/// list when it recycles rows, so index 0 is always the topmost row.
	/// </summary>
	List<GameObject> m_Itemslist = new List<GameObject>();
	float m_maxOffsety = 3f;
	UIScrollView m_BtnScrollView;
	/// <summary>
	/// True while menu clicks are accepted. RefreshRanklist sets it false during a rebuild and back
	/// to true when the last row is built.
	/// </summary>
	bool m_BtnLock = true;
	/// <summary>
	/// When true, the next GetRankList draws the current m_RankList without a request, then clears
	/// the flag so every later call fetches from the server.
	/// </summary>
	bool m_IsFirst;
	bool m_IsFirstOpenBtn;
    bool mBoo_IsRefresh;            //防反复调用

    /// <summary>
    /// Returns the resource paths that UICommon.LoadUIRes needs to bring this window in, in the
    /// same way this file loads the add-friend dialog through UI_AddFriendsDialog.GetResName.
    /// </summary>
    public static List<string> GetResName()
	{
		List<string> tempGOList = new List<string>();
		tempGOList.Add("MainUI/UI_RankList");
		return tempGOList;        
	}
    /// <summary>
    /// Inclusive index bounds into m_RankList for row recycling in Update. The maximum is reset to
    /// Count - 1 on every refresh, and recycling stops at either bound.
    /// </summary>
    int mItemMaxIndex;
    int mItemMinIndex;
	// Use this for initialization
	void Awake ()
	{
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		UI_PubsBackground.GetLight(transform.Find("caidai").gameObject);

		// The templates are found by fixed paths. The small-button template is a child of the
		// big-button template, so each Instantiate of a big button also copies an inactive small
		// template inside it.
		m_BtnBig = transform.Find("items1/ScrollView/myfriend").gameObject;
		m_TranBigBtnPos = transform.Find("items1/ScrollView/pos1");
		m_BtnSmall = transform.Find("items1/ScrollView/myfriend/xiao").gameObject;
		m_TranSmallBtnPos = transform.Find("items1/ScrollView/myfriend/pos2");
		// Both spacings are read from local positions before the templates are hidden. The layout
		// code steps downward with negative multiples of these values, so a marker placed below
		// its template gives a positive step.
		m_BigBtnDis = m_BtnBig.transform.localPosition.y - m_TranBigBtnPos.localPosition.y;
		m_SmallBtmDis = m_BtnSmall.transform.localPosition.y - m_TranSmallBtnPos.localPosition.y;

		// Only clones are ever shown. The templates stay inactive, so their clones start inactive
		// until code activates them.
		m_BtnBig.SetActive(false);
		m_BtnSmall.SetActive(false);
		transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		m_GoItem = transform.Find("items/ScrollView/item").gameObject;
		// The label styles are applied to the template row before it is hidden, so each clone made
		// in RefreshRanklist inherits them and the row fillers only restyle the labels they
		// change.
		SetItemLabs();
		m_GoItem.SetActive(false);

		m_TranItemPos = transform.Find("items/ScrollView/pos");
		m_Tip = transform.Find("shuax").GetComponent<UILabel>();
		SetLableC(m_Tip);
		m_BtnScrollView = transform.Find("items1/ScrollView").GetComponent<UIScrollView>();
		// UISlider is added at runtime and then fetched back. Start hands it to the list scroll
		// view as its vertical scroll bar.
		transform.Find("barcom").gameObject.AddComponent<UISlider>();
		m_Bar = transform.Find("barcom").GetComponent<UISlider>();

		m_SelfInfo1 = transform.Find("shouci").gameObject;
		m_SelfInfo2 = transform.Find("shouci1").gameObject;

        // The close button and the escape callback registered in Update both go through
        // returnBack.
        UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = (GameObject _btn) =>
        {
            returnBack();
        };
    }

	/// <summary>
	/// Sets the pivot and the ResizeFreely overflow on the template row's shared labels: centered
	/// for rank and scores, left for name, level and VIP, right for the titles. It also seeds the
	/// VIP number with 1, and each filler overwrites that per row.
	/// </summary>
	void SetItemLabs()
	{
		//公共
		SetLableC(m_GoItem.transform.Find("mingci_shuzi").GetComponent<UILabel>());
		SetLableC(m_GoItem.transform.Find("you2/tongguanshijian_shuzi1").GetComponent<UILabel>());
		SetLableC(m_GoItem.transform.Find("you2/tongguanshijian_wenzi3").GetComponent<UILabel>());
		SetLableC(m_GoItem.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>());
		SetLableL(m_GoItem.transform.Find("gonghuiming1").GetComponent<UILabel>());
		SetLableL(m_GoItem.transform.Find("huizhangmingzi1").GetComponent<UILabel>());
		SetLableL(m_GoItem.transform.Find("LV1").GetComponent<UILabel>());
		NGuiHelper.SetVipNum(m_GoItem.transform.Find("LV1").GetComponent<UILabel>(), 1);
		SetLableR(m_GoItem.transform.Find("you2/tongguanshijian_wenzi1").GetComponent<UILabel>());
		SetLableR(m_GoItem.transform.Find("you2/tongguanshijian_wenzi2").GetComponent<UILabel>());
		SetLableR(m_GoItem.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>());

	}
	// Use this for initialization
	void Start ()
	{
		// The two inner scroll panels render one depth above the window panel so that they draw on
		// top of it.
		transform.Find("items1/ScrollView").GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
		transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
		// The list scroll view gets m_Bar as its vertical scroll bar here. Update separately
		// positions the bar's child from the panel clip offset.
		transform.Find("items/ScrollView").GetComponent<UIScrollView>().verticalScrollBar = m_Bar;
	}

	/// <summary>
	/// Builds the category menu and opens the category given by type. isfirst = true makes the
	/// first GetRankList show whatever m_RankList already holds instead of requesting it from the
	/// server.
	/// </summary>
	public void Init (RankListType type, bool isfirst = true)
	{
		// The flag is stored before the menu is built, because the OpenBigBtn call at the end of
		// Init reaches GetRankList synchronously for categories without sub-items, or through
		// OpenSmallBtns for those with sub-items.
		m_IsFirst = isfirst;
		m_IsFirstOpenBtn = true;
		// The big-button count is fixed at 6 and must match the number of BigID groups in the rank
		// table; the existing note says to update it when the table grows.
		int bigbtncount = 6;
		// This must be set before the closing OpenBigBtn call. That call uses it to pick which
		// category's state to reset and which big button to press.
		m_RankType = type;
		//表里dm_RankInfo的类型增多则修改6的个数
		for (int i = 0; i < bigbtncount; i++) {
			// Only the first entry of each group decides visibility. A null FuncName hides the
			// whole group, and so does a system that is not yet open.
			string functionname = GameData.GetRankInfoByBigID(i) [0].FuncName;
			if (functionname == null || !GameData.SystemIsOpen(functionname)) {
				// A null placeholder keeps list index equal to BigID, so (int)m_RankType can index
				// m_RankInfoBtnList and m_BigBtnlist directly.
				m_RankInfoBtnList.Add(null);
				continue;
			}
			// RankInfo(i) builds the category for BigID i. Later code reads its m_RankInfo (Name,
			// Priority, BigID, ID) and its m_SmallRankInfo sub-items.
			m_RankInfoBtnList.Add(new RankInfo(i));
		}
		// sortedFunc puts nulls last, so hidden categories after the open ones keep their places.
		// The index-equals-BigID rule above depends on the sort leaving element positions
		// unchanged.
		m_RankInfoBtnList.Sort(sortedFunc);
		// Each open category's sub-items are ordered by descending Priority. The first one after
		// sorting is the one OpenSmallBtn(null) selects automatically.
		for (int i = 0; i < m_RankInfoBtnList.Count; i++) {
			if (m_RankInfoBtnList[i] != null) {
				m_RankInfoBtnList[i].m_SmallRankInfo.Sort(sortedFunc2);
			}
		}
		// The big buttons, together with their hidden sub-buttons, must exist before the
		// OpenBigBtn call below, which indexes m_BigBtnlist.
		CreatBigBtn();
		// The starting category is opened by simulating a click on its big button, so that
		// category must be open (its entry non-null) or this line throws.
		OpenBigBtn(m_BigBtnlist[(int)m_RankType].transform.Find("da/anniu").gameObject);
	}

    /// <summary>
    /// Coroutine that redraws the player's own row and the list rows for the current m_RankType and
    /// m_ID from m_RankList. GetRankList starts it on this component, either for the preloaded
    /// first view or after a successful fetch.
    /// </summary>
    IEnumerator RefreshRanklist()
	{
		// Menu buttons are locked while rows are created across frames. OpenBigBtn, OpenSmallBtn
		// and OpenSmallBtns return early until the lock is released at the end.
		m_BtnLock = false;
		// Old rows are destroyed before they are rebuilt. Update only recycles when at least 5
		// rows exist, so it is idle during the rebuild.
		for (int i = 0; i < m_Itemslist.Count; i++) {
			// Rows are destroyed, not reused, on every refresh. A row's handlers and label state
			// therefore never carry over into the new list, except through the recycling done in
			// Update.
			GameObject.Destroy(m_Itemslist[i]);
		}
		m_Itemslist.Clear();
		// The server list is reversed once on each refresh. Every index used later (ranks, self
		// lookup, row recycling) refers to this reversed order, so calling this coroutine twice on
		// the same list would flip it back.
		m_RankList.Reverse();
		//设置自己的信息
		RefreshSelfInfo();
		// Upper bound for row recycling in Update; it must be reset on each refresh because the
		// list length changes.
		mItemMaxIndex = m_RankList.Count - 1;
		// Scroll range used by Update's bar math: 85 units per entry beyond the first four. For
		// example, 12 entries give (12-4)*-85 = -680. With fewer than 4 entries the value is
		// positive, but the bar is hidden below 5 entries anyway.
		m_minOffsety = (m_RankList.Count - 4) * -85;
		//创建新的条目
		if (m_ID == 5 && UI_WorldBoss.CheckBossOpen())
        {
            // While the world-boss list (m_ID 5) is selected and the boss check passes, the
            // empty-list message reads WordBossing; otherwise it reads Nobody. In both cases it is
            // shown only when the list is empty.
            transform.Find("tips").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RankList", "WordBossing");
		} else {
			transform.Find("tips").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RankList", "Nobody");
		}
		if (m_RankList.Count <= 0) {
			transform.Find("tips").gameObject.SetActive(true);
		} else {
			transform.Find("tips").gameObject.SetActive(false);
		}
		// The hint comes from the table row for this BigID and ID. If the table has no such row,
		// the Desc2 access throws before any rows are built.
		m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc2;
		// The custom scroll bar is shown only when there are 5 or more entries, which matches the
		// recycling threshold in Update.
		if (m_RankList.Count >= 5) {
			transform.Find("barcom").gameObject.SetActive(true);
		} else {
			transform.Find("barcom").gameObject.SetActive(false);
		}
		// The bar value and the scroll position are reset before new rows exist, so a list opened
		// after scrolling another one starts at the top.
		m_Bar.GetComponent<UISlider>().value = 0;
		// ResetPosition runs first, then the panel is forced to the fixed clip offset and local y
		// below. The later assignment is the one that stays.
		transform.Find("items/ScrollView").GetComponent<UIScrollView>().ResetPosition();
        // The scroll panel is reset to a fixed start (clip y 3, local y -38) so that row 0 is at
        // the top and Update's clipOffset-based bar starts at 0.
        transform.Find("items/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0, 3);
        transform.Find("items/ScrollView").GetComponent<UIPanel>().transform.localPosition = new Vector3(transform.Find("items/ScrollView").GetComponent<UIPanel>().transform.localPosition.x, -38f, 0f);

        // At most 10 rows are created. Longer lists rely on Update to recycle those rows as the
        // user scrolls.
        if (m_RankList.Count<=10) {
			// For short lists one row is made per entry. Update then never needs to recycle,
			// because the bottom row already shows the last index.
			for (int i = 0; i < m_RankList.Count; i++) {
				// Each clone is parented beside the template, so it sits inside the list scroll
				// view and is clipped by its panel.
				GameObject go = Instantiate(m_GoItem);
				go.transform.parent = m_GoItem.transform.parent;
				// The zero-based index is stored in the GameObject name. Update parses these names
				// to decide which entry a recycled row shows.
				go.name = i.ToString();
				// The scale is reset after re-parenting so that a clone keeps unit scale relative
				// to the scroll view.
				go.transform.localScale = new Vector3(1, 1, 1);
				// Rows are stacked at the spacing between the template and the "pos" marker; row i
				// sits i spacings below the template.
				go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - ((m_GoItem.transform.localPosition.y - m_TranItemPos.localPosition.y) * i), 0f);
				go.gameObject.SetActive(true);
				m_Itemslist.Add(go);
				// The display rank is the position plus one, so row 0 shows rank 1 and the medal
				// switch in each filler fires for rows 0 to 2.
				SetItemInfo(go, i + 1, m_RankList[i]);
				// One row is built per frame to spread the work out. The button lock stays off
				// until the loop ends.
				yield return null;
			}

		} else {
			// For lists longer than ten, only rows 0 to 9 are built here. Update fills the higher
			// indices as the user scrolls. For example, with 25 entries, names range over 0 to 24
			// by recycling these ten objects.
			for (int i = 0; i < 10; i++) {
				GameObject go = Instantiate(m_GoItem);
				go.transform.parent = m_GoItem.transform.parent;
				go.name = i.ToString();
				go.transform.localScale = new Vector3(1, 1, 1);
				go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - ((m_GoItem.transform.localPosition.y - m_TranItemPos.localPosition.y) * i), 0f);
				go.gameObject.SetActive(true);
				m_Itemslist.Add(go);
				SetItemInfo(go, i + 1, m_RankList[i]);
				yield return null;
			}
		}
		// The menu unlocks only after the final yield. If the window is closed or the coroutine
		// stops earlier, m_BtnLock stays false on this instance.
		m_BtnLock = true;
		Debug.Log("finish");
	}

	/// <summary>
	/// Routes one row to the filler for the current m_RankType. Arena writes a guild name into the
	/// you1 score label and is the only type given font size 18; the others use 40. Null and
	/// unknown types leave the row as cloned.
	/// </summary>
	void SetItemInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		switch (m_RankType) {
		case RankListType.Null:
			break;
		case RankListType.Power:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 40;
			SetPowerRankInfo(go, index, rankinfo);
			break;
		case RankListType.Arena:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 18;
			SetArenaRankInfo(go, index, rankinfo);
			break;
		case RankListType.RobGold:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 40;
			SetRobGoldRankInfo(go, index, rankinfo);
			break;
		case RankListType.EchoChrome:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 40;
			SetTowerRankInfo(go, index, rankinfo);
			break;
		case RankListType.WorldBoss:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 40;
			SetWorldBossRankInfo(go, index, rankinfo);
			break;
		case RankListType.Guild:
			go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>().fontSize = 40;
			SetGuildRankInfo(go, index, rankinfo);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Picks which self-row variant to show and fills it. The score font size is set only on
	/// m_SelfInfo2, mirroring the sizes SetItemInfo uses for list rows.
	/// </summary>
	void RefreshSelfInfo ()
	{
		if (m_RankType == RankListType.Arena) {
			m_SelfInfo2.transform.Find("tongguanshijian_shuzi1").GetComponent<UILabel>().fontSize = 18;
		} else {
			m_SelfInfo2.transform.Find("tongguanshijian_shuzi1").GetComponent<UILabel>().fontSize = 40;
		}
		// Only these types show the up/down rank change, and only when the server reported a
		// previous rank (non-zero).
		if ((m_RankType == RankListType.Arena || m_RankType == RankListType.RobGold || m_RankType == RankListType.WorldBoss) && m_LastRank != 0) {
			m_SelfInfo1.SetActive(true);
			m_SelfInfo2.SetActive(false);
			SetSelfInfo(m_SelfInfo1, true);
		} else {
			m_SelfInfo1.SetActive(false);
			m_SelfInfo2.SetActive(true);
			SetSelfInfo(m_SelfInfo2, false);
		}

	}
	//设置自己的信息
	void SetSelfInfo (GameObject go, bool isShowUpDown)
	{
        // Fills the player's own row: the rank or NotOnRank text, the Desc1 title, and a score
        // chosen by m_RankType and m_ID. Each case switches the row's nodes on again, because the
        // Guild case may have hidden them for a player without a guild.
        UILabel lab_myrankvalue = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();
		//设置自己排名
		SetLableC(lab_myrankvalue);
		int rank = 0;
		// Guild lists rank guilds, so the player's position is found by guild ID instead of player
		// ID.
		if (m_RankType == RankListType.Guild) {
			rank = SelfGuildIsOnTheRank();
		} else {
			rank = SelfIsOnTheRank();
		}
        // Both rank lookups return 0 when the player or the player's guild is absent, and 0
        // selects the localized NotOnRank text.
        if (rank != 0)
        {
            lab_myrankvalue.text = rank.ToString();
        } 
        else 
        {
            lab_myrankvalue.text = GameData.GetLocalText("UI_RankList", "NotOnRank");
        }
		//设置自己的成绩信息
		go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
		SetLableR(go.transform.Find("tongguanshijian_wenzi1").GetComponent<UILabel>());
		// Desc1 is looked up again from the table for the current BigID and ID, matching the title
		// the list rows use.
		go.transform.Find("tongguanshijian_wenzi1").GetComponent<UILabel>().text = GameData.GetRankInfoByBigIDAndID((int)m_RankType, m_ID).Desc1;
		UILabel ownscore = go.transform.Find("tongguanshijian_shuzi1").GetComponent<UILabel>();
		SetLableC(ownscore);
		ownscore.gameObject.SetActive(true);
		switch (m_RankType) {
		case RankListType.Null:
			break;
		case RankListType.Power:
			// Only IDs 0 and 10 set the power value. Any other ID leaves ownscore with whatever
			// text it last had.
			if (m_ID == 0) {
				ownscore.text = HeroWrapper.GetTeamCombatPower(false).ToString();
			} else if (m_ID == 10) {
				ownscore.text = HeroWrapper.GetAllHeroCombatPower(false).ToString();
			}
			go.transform.Find("swjr").gameObject.SetActive(false);
			go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
			go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "RankNum");
			break;
		case RankListType.Arena:
				// The arena self row shows the player's guild name, or NullGuild when GuildId is
				// not positive, in the same spot where arena list rows show each entry's guild
				// name.
				if (PlayerData.GuildInfo.GuildId > 0) {
					ownscore.text = PlayerData.GuildInfo.GuildName;
				} else {
                    ownscore.text = GameData.GetLocalText("UI_RankList", "NullGuild");
				}	
			go.transform.Find("swjr").gameObject.SetActive(false);
			go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
			go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "RankNum");
            break;
		case RankListType.RobGold:
			// SelfHonor scans the list for the player's row and returns its Exploit. A value of 0,
			// whether the player is absent or scored 0, blanks the score and hides its title.
			if (SelfHonor() > 0) {
				ownscore.text = SelfHonor().ToString();
				go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
			} else {
				ownscore.text = string.Empty;
				go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(false);
			}
			go.transform.Find("swjr").gameObject.SetActive(false);
			go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
			go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "RankNum");
            break;
		case RankListType.EchoChrome:
			int layer = 0;
			// The tower layer is stored with a 300000 offset. If the top layer has fewer than 3
			// stars it is not counted as cleared, e.g. 300012 at 2 stars shows 11.
			if (PlayerData.MaxTowerLayer - 300000 > 0) {
				layer = PlayerData.MaxTowerLayer - 300000;
				if (PlayerData.MaxTowerStar != 3) {
					layer--;
				}
             }
			ownscore.text = layer.ToString();
			go.transform.Find("swjr").gameObject.SetActive(false);
			go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
			go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "RankNum");
            break;
		case RankListType.WorldBoss:
			// The world-boss self score comes from the response field LastDamage, not from the
			// player's row in the list.
			ownscore.text = GlobalTools.GetDamadgeString(m_LastDamage);
			go.transform.Find("swjr").gameObject.SetActive(false);
			go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
			go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
			go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "RankNum");
            break;
		case RankListType.Guild:
			// IDs 8 and 9 pick the player's guild damage or activity from the response. Any other
			// guild ID leaves ownscore unchanged.
			if (m_ID == 8) {
                ownscore.text = GlobalTools.GetDamadgeString(m_GuildDamage);
			} else if (m_ID == 9) {
				ownscore.text = m_GuildActive.ToString();
			}
            go.transform.Find("mingci_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Ranklist", "urguild");
			// Players without a guild see only the "swjr" node instead of rank and score.
			if (PlayerData.GuildInfo.GuildId > 0) {
				go.transform.Find("swjr").gameObject.SetActive(false);
				go.transform.Find("mingci_wenzi").gameObject.SetActive(true);
				go.transform.Find("mingci_shuzi").gameObject.SetActive(true);
				go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(true);
				go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(true);
			} else {
				go.transform.Find("swjr").gameObject.SetActive(true);
				go.transform.Find("mingci_wenzi").gameObject.SetActive(false);
				go.transform.Find("mingci_shuzi").gameObject.SetActive(false);
				go.transform.Find("tongguanshijian_wenzi1").gameObject.SetActive(false);
				go.transform.Find("tongguanshijian_shuzi1").gameObject.SetActive(false);
			}
			break;
		default:
			break;
		}
		// The arrow and number show the distance between the current rank and m_LastRank. Note
		// that a larger rank number selects jiantou2.
		if (isShowUpDown) {
			// For example, with m_LastRank 5, a current position of 3 shows jiantou1 with 2, and a
			// current position of 8 shows jiantou2 with 3. If the player is not on the list, s is
			// 0, which takes the else branch and shows m_LastRank itself.
			int s = SelfIsOnTheRank();
            if (s >= m_LastRank)
            {
                go.transform.Find("jiantou1").gameObject.SetActive(false);
                go.transform.Find("jiantou2").gameObject.SetActive(true);
                go.transform.Find("wodepaiming1").GetComponent<UILabel>().text = (s - m_LastRank).ToString();
            } else
            {
                go.transform.Find("jiantou1").gameObject.SetActive(true);
                go.transform.Find("jiantou2").gameObject.SetActive(false);
                go.transform.Find("wodepaiming1").GetComponent<UILabel>().text = (m_LastRank - s).ToString();
            }
		}
	}
	//检查自己是否在该排行中
	int SelfIsOnTheRank ()
	{
		// Returns a 1-based position or 0 when absent, and 0 means "not on rank" to the callers.
		for (int i = 0; i < m_RankList.Count; i++) {
			if (PlayerData.PID == m_RankList[i].id) {
				return i + 1;
			}
		}
		return 0;
	}

	int SelfHonor ()
	{
		// Linear scan by player ID. It returns the first matching row's Exploit, or 0 when there
		// is no match, and SetSelfInfo treats 0 as "no score to show".
		for (int i = 0; i < m_RankList.Count; i++) {
			if (PlayerData.PID == m_RankList[i].id) {
				return m_RankList[i].Exploit;
			}
		}
		return 0;
	}

	int SelfGuildIsOnTheRank ()
	{
		// Returns the 1-based position of the first row whose GuildId equals the player's guild
		// ID, or 0. As with players, the position is taken from the reversed list.
		for (int i = 0; i < m_RankList.Count; i++) {
			if (PlayerData.GuildInfo.GuildId == m_RankList[i].GuildId) {
				return i + 1;
			}
		}
		return 0;
	}

	void SetRobGoldRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
			// Fills one RobGold row: rank, name, Lv, VIP number, Exploit under the Desc1 title,
			// the medal objects for ranks 1 to 3, and the click handlers that open the add-friend
			// dialog. Only the you1 score block is shown.
			m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc2;
		// Every medal object and its background start hidden, so a row recycled from ranks 1 to 3
		// loses its medal. The switch below then turns on at most one pair.
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		// The guild icon belongs to guild rows. A row that last showed a guild entry would
		// otherwise keep it.
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		guildIcon.gameObject.SetActive(false);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		// Player rows restyle the name and level labels to left pivot and free resize, because
		// their text length varies per entry.
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_VipLv = go.transform.Find("LV1").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(lab_VipLv, rankinfo.VipLv);

		go.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>().text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc1;
		UILabel lab_OwnScore = go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>();
		// The score is the entry's raw Exploit value, printed with ToString and no formatting.
		lab_OwnScore.text = rankinfo.Exploit.ToString();
		go.transform.Find("you2").gameObject.SetActive(false);
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.Name;
		lab_LevelOrID.text = "Lv." + rankinfo.Lv.ToString();

		// index is the display rank (position plus one), not the position in m_RankList.
		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		}

		// A positive VIP level shows the VIP avatar background, and its handler is the one
		// assigned; non-VIP rows use the plain background. The whole row gets the same handler in
		// both branches.
		if (rankinfo.VipLv > 0) {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
			icon.transform.Find("icon_bg").gameObject.SetActive(false);
            // Assigning onClick with = replaces any handler left from an earlier fill. A recycled
            // row therefore opens the dialog for the entry it now shows, since the lambda captures
            // this call's rankinfo.
            UIEventListener.Get(icon.transform.Find("icon_bg_vip").gameObject).onClick = (GameObject obj) =>
            {
                // Clicking the player's own row does nothing, because there is no dialog for
                // oneself.
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                // The dialog data is copied from the entry: pId takes the player ID, id takes
                // Leader (the same value ChangeIconByID uses for the avatar), and pos is a fixed
                // offset of (0, 110, 0).
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                // The load runs on UIManager's coroutine host, not on this component. InitData is
                // called only in the callback, after LoadUIRes has finished with the dialog's
                // resource paths.
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
                
            };
            // The whole row opens the same dialog, so clicks outside the avatar also work.
            UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		} else {
			// On non-VIP rows the VIP background is hidden. Any handler an earlier fill put on it
			// stays attached but cannot be clicked while it is hidden.
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
			icon.transform.Find("icon_bg").gameObject.SetActive(true);
			UIEventListener.Get(icon.transform.Find("icon_bg").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		}
		// The avatar sprite is chosen from the Leader value and then given the mask_MainUI mask.
		// This runs for every row regardless of VIP level.
		NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
		NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");
	}

	void SetWorldBossRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		// Fills one world-boss row. It has the same layout as the RobGold filler, but the score is
		// the entry's Damage formatted by GlobalTools.GetDamadgeString.
		m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc2;
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		guildIcon.gameObject.SetActive(false);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_VipLv = go.transform.Find("LV1").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(lab_VipLv, rankinfo.VipLv);

		go.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>().text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc1;
		UILabel lab_OwnScore = go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>();
		// Damage goes through the shared formatter rather than ToString, which matches how the
		// self row formats m_LastDamage.
		lab_OwnScore.text = GlobalTools.GetDamadgeString(rankinfo.Damage);
		go.transform.Find("you2").gameObject.SetActive(false);
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.Name;
		lab_LevelOrID.text = "Lv." + rankinfo.Lv.ToString();

		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			// The default case leaves the background objects alone. They were already hidden at
			// the top of this method, so rows ranked 4 and below show none of them.
			break;
		}

		if (rankinfo.VipLv > 0) {
            icon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
            icon.transform.Find("icon_bg").gameObject.SetActive(false);
            // The handlers are identical to the RobGold ones. Each captures this call's rankinfo
            // and replaces any earlier onClick on the same object.
            UIEventListener.Get(icon.transform.Find("icon_bg_vip").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
            UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
        }
        else
        {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
			icon.transform.Find("icon_bg").gameObject.SetActive(true);
			UIEventListener.Get(icon.transform.Find("icon_bg").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		}
		// The avatar is set from Leader in both the VIP and non-VIP branches.
		NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
		NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");
	}

	void SetTowerRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		// Fills one tower row. Unlike the other player types, it shows the you2 block (layer
		// number and time) and hides you1.
		m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc2;
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		guildIcon.gameObject.SetActive(false);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_VipLv = go.transform.Find("LV1").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(lab_VipLv, rankinfo.VipLv);

		// The layer label is right-pivoted here, unlike the template's center pivot, so its right
		// edge stays fixed as the digit count changes.
		UILabel lab_OwnScore = go.transform.Find("you2/tongguanshijian_shuzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_OwnScore, UIWidget.Pivot.Right, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		// Layer values carry the same 300000 offset as PlayerData.MaxTowerLayer.
		lab_OwnScore.text = (rankinfo.Layer - 300000).ToString();
		UILabel lab_Time = go.transform.Find("you2/tongguanshijian_wenzi3").GetComponent<UILabel>();
		// The row's Time value is formatted by GlobalTools.GetDate and shown next to the layer.
		string date = GlobalTools.GetDate(rankinfo.Time);
		lab_Time.text = date;
		// Hiding you1 keeps the Desc1 score block from showing behind you2. Other fillers do the
		// reverse, hiding you2.
		go.transform.Find("you1").gameObject.SetActive(false);
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.Name;
		lab_LevelOrID.text = "Lv." + rankinfo.Lv.ToString();

		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			// As in the other fillers, the background objects were hidden at the top, so only the
			// medal icons need to be switched off here.
			break;
		}

		if (rankinfo.VipLv > 0) {
            icon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
            icon.transform.Find("icon_bg").gameObject.SetActive(false);
            UIEventListener.Get(icon.transform.Find("icon_bg_vip").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
            UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		} else {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
			icon.transform.Find("icon_bg").gameObject.SetActive(true);
			UIEventListener.Get(icon.transform.Find("icon_bg").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		}
		NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
		NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");
	}
	void SetPowerRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		// Fills one power row with Point as the score. Unlike the other player fillers, it does
		// not rewrite m_Tip, relying on the text RefreshRanklist already set.
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		guildIcon.gameObject.SetActive(false);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_VipLv = go.transform.Find("LV1").GetComponent<UILabel>();
		// Power rows load the VipFont bitmap font from the asset dictionary before the VIP number
		// is written. A recycled row keeps this font if it later shows another type.
		lab_VipLv.bitmapFont = UICommon.GetAssetFromDict<GameObject>("Font/VipFont").GetComponent<UIFont>();
		NGuiHelper.SetVipNum(lab_VipLv, rankinfo.VipLv);

		go.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>().text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc1;
		UILabel lab_OwnScore = go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>();
		// Point is printed as a plain integer string. The self row, by contrast, takes the value
		// from HeroWrapper for IDs 0 and 10.
		lab_OwnScore.text = rankinfo.Point.ToString();
		go.transform.Find("you2").gameObject.SetActive(false);
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.Name;
		lab_LevelOrID.text = "Lv." + rankinfo.Lv.ToString();

		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			break;
		}

		if (rankinfo.VipLv > 0) {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
			icon.transform.Find("icon_bg").gameObject.SetActive(false);
            UIEventListener.Get(icon.transform.Find("icon_bg_vip").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
            // Only VIP rows in the power list forward drags to the scroll view.
            UIEventListener.Get(go).onDrag = (GameObject obj, Vector2 delta) =>
            {
                // The drag is forwarded to the list scroll view, so dragging on a VIP row scrolls
                // the list.
                transform.Find("items/ScrollView").GetComponent<UIScrollView>().Drag();
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		} else {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
			icon.transform.Find("icon_bg").gameObject.SetActive(true);
			UIEventListener.Get(icon.transform.Find("icon_bg").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
			UIEventListener.Get(go).onDrag = (GameObject obj, Vector2 delta) =>
            {
                Debug.Log("aaaa");
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		}

		NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
		NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");
	}

	void SetArenaRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		// Fills one arena row. The score slot shows the entry's guild name instead of a number,
		// which is why SetItemInfo uses a smaller font for this type.
		m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc2;
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		guildIcon.gameObject.SetActive(false);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_VipLv = go.transform.Find("LV1").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(lab_VipLv, rankinfo.VipLv);

		// you2 is hidden before you1 is filled, so only the guild-name block shows.
		go.transform.Find("you2").gameObject.SetActive(false);
		go.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>().text = GameData.GetRankInfoByBigIDAndID((int)m_RankType,m_ID).Desc1;
		UILabel lab_OwnScore = go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>();
		// An empty guild name falls back to the localized no-guild text.
		if (rankinfo.GuildName != string.Empty) {
			lab_OwnScore.text = rankinfo.GuildName;
		} else {
            lab_OwnScore.text = GameData.GetLocalText("UI_RankList", "NullGuild");
		}
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.Name;
		lab_LevelOrID.text = "Lv." + rankinfo.Lv.ToString();

		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			break;
		}
		if (rankinfo.VipLv > 0) {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(true);
			icon.transform.Find("icon_bg").gameObject.SetActive(false);
            UIEventListener.Get(icon.transform.Find("icon_bg_vip").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
            UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		} else {
			icon.transform.Find("icon_bg_vip").gameObject.SetActive(false);
			icon.transform.Find("icon_bg").gameObject.SetActive(true);
			UIEventListener.Get(icon.transform.Find("icon_bg").gameObject).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
			UIEventListener.Get(go).onClick = (GameObject obj) =>
            {
                if (rankinfo.id == PlayerData.PID)
                {
                    return;
                }
                FriendPlayerInfo friendInfo = new FriendPlayerInfo();
                friendInfo.pId = rankinfo.id;
                friendInfo.id = rankinfo.Leader;
                friendInfo.name = rankinfo.Name;
                friendInfo.rare = rankinfo.Rare;
                friendInfo.level = rankinfo.Lv;
                friendInfo.vipLv = rankinfo.VipLv;
                friendInfo.GuildName = rankinfo.GuildName;
                friendInfo.pos = new Vector3(0, 110, 0);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), delegate
                {
                    UIManager.GetAddFriendDialog().InitData(friendInfo);
                }));
            };
		}
		NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
		NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");
	}

	/// <summary>
	/// One big button is created per open category and stacked by a visible count, so hidden
	/// categories leave no gap. m_BigBtnlist keeps null entries so that its indices still equal
	/// BigID.
	/// </summary>
	void CreatBigBtn ()
	{
		int count = 0;
		for (int i = 0; i < m_RankInfoBtnList.Count; i++) {
			if (m_RankInfoBtnList[i] == null) {
				m_BigBtnlist.Add(null);
			} else {
				GameObject gob = Instantiate(m_BtnBig);
				// The clone is named after its BigID, but lookups go through m_BigbtnsDic and
				// m_BigBtnlist, not through this name.
				gob.name = i.ToString();
				gob.transform.parent = m_BtnBig.transform.parent;
				gob.transform.localScale = new Vector3(1, 1, 1);
				// Stacks by visible count. For example, with a step of 70 and a template at y 100,
				// open categories 0, 2 and 3 land at 100, 30 and -40, leaving no gap for hidden
				// category 1.
				gob.transform.localPosition = new Vector3(m_BtnBig.transform.localPosition.x, -count * m_BigBtnDis + m_BtnBig.transform.localPosition.y , 0f);
				gob.transform.Find("da/myfriend_lbl").GetComponent<UILabel>().text = m_RankInfoBtnList[i].m_RankInfo.Name;
				// Drag forwarders let the menu scroll even when a drag starts on a button.
				gob.transform.Find("da/anniu").gameObject.AddComponent<UIDragScrollView>().scrollView = m_BtnScrollView;
				gob.transform.Find("da/anniu_di").gameObject.AddComponent<UIDragScrollView>().scrollView = m_BtnScrollView;
				gob.SetActive(true);
				// The button root is the key. The click handlers reach it from da/anniu or
				// da/anniu_di through two parent steps.
				m_BigbtnsDic.Add(gob, m_RankInfoBtnList[i]);
				m_BigBtnlist.Add(gob);
				// The sub-buttons are parented under this big button, so they move with it when
				// the later buttons are pushed down.
				CreatSmallBtn(m_RankInfoBtnList[i], gob.transform);
				// Categories with sub-items open a sub-menu when clicked; the others load their
				// list directly.
				if (m_RankInfoBtnList[i].m_SmallRankInfo.Count > 0) {
					// A category with sub-items is expanded on click, and OpenSmallBtns then
					// auto-selects its first sub-item. Other categories load their list directly
					// through OpenBigBtn.
					UIEventListener.Get(gob.transform.Find("da/anniu").gameObject).onClick = OpenSmallBtns;
				} else {
					UIEventListener.Get(gob.transform.Find("da/anniu").gameObject).onClick = OpenBigBtn;
				}
				// count advances only for created buttons, which is what closes the gaps left by
				// hidden categories.
				count++;
			}

		}
	}

	void SetGuildRankInfo (GameObject go, int index, NTM_Ranklist rankinfo)
	{
		// Fills one guild row: guild icon, guild name, "ID." plus the guild ID, and a score chosen
		// by m_ID. It assigns no click or drag handlers.
		m_Tip.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType, m_ID).Desc2;
		GameObject gold = go.transform.Find("jinhuangguan").gameObject;
		GameObject gold_di = go.transform.Find("meishi_bg1").gameObject;
		gold.SetActive(false);
		gold_di.SetActive(false);
		GameObject silver = go.transform.Find("yinhuangguan_icon").gameObject;
		GameObject silver_di = go.transform.Find("dierming_di").gameObject;
		silver.SetActive(false);
		silver_di.SetActive(false);
		GameObject cooper = go.transform.Find("tonghuangguan_icon").gameObject;
		GameObject cooper_di = go.transform.Find("disanming_di").gameObject;
		cooper.SetActive(false);
		cooper_di.SetActive(false);
		UISprite guildIcon = go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		// Unlike the player fillers, which hide this icon, guild rows set it from the entry's
		// GuildIcon value.
		NGuiHelper.SetGuildIcon(guildIcon.gameObject, rankinfo.GuildIcon);

		UILabel lab_RankNum = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();

		UILabel lab_NameOrGuildName = go.transform.Find("gonghuiming1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_NameOrGuildName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		UILabel lab_LevelOrID = go.transform.Find("huizhangmingzi1").GetComponent<UILabel>();
		NGuiHelper.setLabelStyle(lab_LevelOrID, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
		go.transform.Find("you2").gameObject.SetActive(false);

		UILabel lab_OwnScore = go.transform.Find("you1/tongguanshijian_shuzi").GetComponent<UILabel>();
		UILabel lab_OwnScore_title = go.transform.Find("you1/tongguanshijian_wenzi").GetComponent<UILabel>();
		lab_OwnScore_title.text = GameData.GetRankInfoByBigIDAndID((int)m_RankType, m_ID).Desc1;
		// ID 8 is the guild damage list and ID 9 the guild activity list. Any other ID leaves the
		// score label as it was.
		if (m_ID == 8) {
			lab_OwnScore.text = GlobalTools.GetDamadgeString(rankinfo.Damage);
		} else if (m_ID == 9) {
			lab_OwnScore.text = rankinfo.ActiveThreeDay.ToString();
		}
		// Guild rows hide the player avatar and VIP label, which recycled rows may still show from
		// other types.
		go.transform.Find("LV1").gameObject.SetActive(false);
		GameObject icon = go.transform.Find("iconInfo").gameObject;
		icon.gameObject.SetActive(false);
		UISprite icon_sp = icon.transform.Find("icon").GetComponent<UISprite>();
		icon_sp.gameObject.SetActive(false);

		lab_RankNum.text = index.ToString();
		lab_NameOrGuildName.text = rankinfo.GuildName;
		// The level slot is reused for the guild ID, so the row reads, for example, "ID.1024"
		// instead of "Lv.45".
		lab_LevelOrID.text = "ID." + rankinfo.GuildId.ToString();

		switch (index) {
		case 1:
			gold.SetActive(true);
			silver.SetActive(false);
			cooper.SetActive(false);
			gold_di.SetActive(true);
			silver_di.SetActive(false);
			cooper_di.SetActive(false);
			break;
		case 2:
			gold.SetActive(false);
			silver.SetActive(true);
			cooper.SetActive(false);
			gold_di.SetActive(false);
			silver_di.SetActive(true);
			cooper_di.SetActive(false);
			break;
		case 3:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(true);
			gold_di.SetActive(false);
			silver_di.SetActive(false);
			cooper_di.SetActive(true);
			break;
		default:
			gold.SetActive(false);
			silver.SetActive(false);
			cooper.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Handles a click on a big button. It first collapses or resets the previously selected
	/// category, then either expands this category's sub-buttons or, when it has none, loads its
	/// list directly.
	/// </summary>
	void OpenBigBtn (GameObject go)
	{
		if (!m_BtnLock) {
			return;
		}
		// Only these three categories have sub-buttons in this layout, so only they need their
		// expanded sub-menu collapsed; the others just show their big button again.
		if (m_RankType == RankListType.WorldBoss || m_RankType == RankListType.Guild || m_RankType == RankListType.Power) {
			CloseSmallBtns(m_BigBtnlist[(int)m_RankType].transform.Find("da/anniu_di").gameObject);
		} else if(m_RankType != RankListType.Null){
			CloseBigBtn();
		}
		// The pressed button is hidden to mark it as selected. The button's grandparent is the
		// big-button root that keys m_BigbtnsDic.
		go.gameObject.SetActive(false);
		// A category's RankInfo is found from the clicked child's grandparent, the button root
		// stored by CreatBigBtn.
		if (m_BigbtnsDic[go.transform.parent.parent.gameObject].m_SmallRankInfo.Count > 0) {
			OpenSmallBtns(go);
		} else {
			// For a category without sub-buttons, the list is chosen by the category's own BigID
			// and ID.
			m_RankType = (RankListType)m_BigbtnsDic[go.transform.parent.parent.gameObject].m_RankInfo.BigID;
			m_ID = m_BigbtnsDic[go.transform.parent.parent.gameObject].m_RankInfo.ID;
			// In the Init path this is the first call, so with isfirst true it draws the preloaded
			// list instead of fetching.
			GetRankList();
		}
	}

	//创建小按钮并绑定相应信息
	void CreatSmallBtn (RankInfo rankinfo, Transform parent)
	{
		// Sub-buttons are created inactive, because the template is inactive. They all start at
		// the template position and appear only when OpenSmallBtns activates them and slides them
		// into place.
		List<GameObject> smallbtnlist = new List<GameObject>();
		for (int i = 0; i < rankinfo.m_SmallRankInfo.Count; i++) {
			GameObject gob = Instantiate(m_BtnSmall);
			// The clone is named after the sub-item's table ID. OpenSmallBtn later parses this
			// name with int.Parse to set m_ID, so it must stay numeric.
			gob.name = rankinfo.m_SmallRankInfo[i].ID.ToString();
			gob.transform.parent = parent;
			gob.transform.localScale = new Vector3(1, 1, 1);
			gob.transform.localPosition = m_BtnSmall.transform.localPosition;
			gob.transform.Find("myfriend_lbl").GetComponent<UILabel>().text = rankinfo.m_SmallRankInfo[i].Name;
			// Both parts of the sub-button forward drags to the menu scroll view, like the big
			// buttons do.
			gob.transform.Find("anniu_xiao").gameObject.AddComponent<UIDragScrollView>().scrollView = m_BtnScrollView;
			gob.transform.Find("anniu_xiaodi").gameObject.AddComponent<UIDragScrollView>().scrollView = m_BtnScrollView;
			smallbtnlist.Add(gob);
			// Only anniu_xiao is clickable. It is also the part hidden to mark a selection and
			// shown again by CloseSmallBtn.
			UIEventListener.Get(gob.transform.Find("anniu_xiao").gameObject).onClick = OpenSmallBtn;
		}
		m_SmallbtnsDic.Add(rankinfo, smallbtnlist);
	}
	//用于点击小按钮关闭其他按钮
	void OpenSmallBtn (GameObject go)
	{
		// Handles a sub-button click, or an automatic selection when go is null. In both cases it
		// marks one sub-button as selected and loads that list through GetRankList.
		if (!m_BtnLock) {
			return;
		}
		// A sub-button's parent is named after its rank ID (set in CreatSmallBtn), and ID 5 is the
		// world-boss list. That list is blocked while the boss is running.
		if(go != null && int.Parse( go.transform.parent.name) == 5)
		{
			if(UI_WorldBoss.CheckBossOpen())
			{
				UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RankList", "WordBossing"));
				return;
			}
		}
		// All sub-buttons are first returned to the unselected state, then the chosen one is
		// hidden as selected.
		CloseSmallBtn();
		// A real click reads m_ID from the sub-button root's name. With null, the first sorted
		// sub-item of the category in m_RankType is used, which OpenSmallBtns has just set.
		if (go != null) {
			go.SetActive(false);
			m_ID = int.Parse(go.transform.parent.name);
		} else {
			m_ID = m_RankInfoBtnList[(int)m_RankType].m_SmallRankInfo[0].ID;
			// The chain goes from BigID to the big button, then its RankInfo, then its sub-button
			// list, then the first sub-button, whose clickable part is hidden to show it as
			// selected.
			m_SmallbtnsDic[m_BigbtnsDic[m_BigBtnlist[(int)m_RankType]]][0].transform.Find("anniu_xiao").gameObject.SetActive(false);
		}

		GetRankList();
	}

	void CloseSmallBtn ()
	{
		// Every category's sub-buttons are reset, not only the open one's, so no stale selection
		// survives a switch between categories.
		foreach (RankInfo key in m_SmallbtnsDic.Keys) {
			for (int i = 0; i < m_SmallbtnsDic[key].Count; i++) {
				m_SmallbtnsDic[key][i].transform.Find("anniu_xiao").gameObject.SetActive(true);
			}
		}
	}

	void CloseBigBtn ()
	{
		// The current category's big button is shown again. This expects m_RankType to index a
		// non-null slot in m_BigBtnlist.
		m_BigBtnlist[(int)m_RankType].transform.Find("da/anniu").gameObject.SetActive(true);
	}

	/// <summary>
	/// Expands a category: it collapses the previous one, slides this category's sub-buttons out,
	/// and pushes the later big buttons down to make room.
	/// </summary>
	void OpenSmallBtns (GameObject go)
	{
		if (!m_BtnLock) {
			return;
		}
		if (m_RankType == RankListType.WorldBoss || m_RankType == RankListType.Guild || m_RankType == RankListType.Power) {
			CloseSmallBtns(m_BigBtnlist[(int)m_RankType].transform.Find("da/anniu_di").gameObject);
		} else if(m_RankType!=RankListType.Null)
		{
			CloseBigBtn();
		}
		go.gameObject.SetActive(false);
		// m_RankType has to be set before the loops below, because they use it as the index of the
		// first big button to move.
		m_RankType = (RankListType)(m_BigbtnsDic[go.transform.parent.parent.gameObject].m_RankInfo.BigID);
		// Each sub-button slides to a slot below the template. For example, with a step of 55 and
		// a template at y -20, the first lands at -75 and the second at -130.
		for (int i = 0; i < m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]].Count; i++) {
			Vector3 v = new Vector3(m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].transform.localPosition.x
			                 , -(i + 1) * m_SmallBtmDis + m_BtnSmall.transform.localPosition.y
			                 , 0);
			// The move is handed to iAction with ActionMoveTo and a duration argument of 0.2.
			// Activation happens in the next loop, so the sub-buttons are visible while they move.
			iAction.AddAction(m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].gameObject,
			                  new ActionMoveTo(0.2f, v));
		}
		for (int i = 0; i < m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]].Count; i++)
		{
			m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].gameObject.SetActive(true);
		}

		int allsmallbtncount = m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]].Count;
		// num counts visible positions. Because it starts at this category's index plus one, null
		// gaps are not skipped in the layout, while CreatBigBtn packs visible buttons with no
		// gaps.
		int num = (int)m_RankType + 1;
		for (int i = (int)m_RankType + 1; i < m_BigBtnlist.Count; i++) {
			if (m_BigBtnlist[i] == null) {
				continue;
			}
			// bigheight is the button's collapsed slot. The push below adds a fixed 55 per
			// sub-button, independent of m_SmallBtmDis. For example, with 3 sub-buttons a slot at
			// y -40 becomes -205.
			float bigheight = -num * m_BigBtnDis + m_BtnBig.transform.localPosition.y;
			Vector3 v = new Vector3(m_BigBtnlist[i].transform.localPosition.x
			                 , -allsmallbtncount * 55 + bigheight
			                 , 0);
			iAction.AddAction(m_BigBtnlist[i].gameObject,
			                  new ActionMoveTo(0.2f, v));
			num++;
		}
		// A sub-list is auto-selected so that opening a category always loads data.
		OpenSmallBtn(null);
	}

	/// <summary>
	/// Collapses the category that owns go. It hides the sub-buttons, slides them back, and lifts
	/// the later big buttons by 55 units per sub-button, which undoes the offset from
	/// OpenSmallBtns.
	/// </summary>
	void CloseSmallBtns (GameObject go)
	{
		// go is the da/anniu_di part, so its parent's anniu child is the category's big button,
		// shown again to clear the selected look.
		go.transform.parent.Find("anniu").gameObject.SetActive(true);
		m_RankType = (RankListType)(m_BigbtnsDic[go.transform.parent.parent.gameObject].m_RankInfo.BigID);
		for (int i = 0; i < m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]].Count; i++) {
			// Sub-buttons are hidden first and then moved back to (i + 1) steps above the
			// template, which mirrors the downward slide in OpenSmallBtns.
			m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].gameObject.SetActive(false);
			Vector3 v = new Vector3(m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].transform.localPosition.x
			                 , (i + 1) * m_SmallBtmDis + m_BtnSmall.transform.localPosition.y
			                 , 0);
			iAction.AddAction(m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]][i].gameObject,
			                  new ActionMoveTo(0.2f, v));

		}
		int allsmallbtncount = m_SmallbtnsDic[m_BigbtnsDic[go.transform.parent.parent.gameObject]].Count;
		for (int i = (int)m_RankType + 1; i < m_BigBtnlist.Count; i++) {
			if (m_BigBtnlist[i] == null) {
				continue;
			}
			Vector3 v = new Vector3(m_BigBtnlist[i].transform.localPosition.x
			                 , allsmallbtncount * 55 + m_BigBtnlist[i].transform.localPosition.y
			                 , 0);
			iAction.AddAction(m_BigBtnlist[i].gameObject,
			                  new ActionMoveTo(0.2f, v));
		}
		// Leaves no category selected; the open call that follows sets m_RankType again.
		m_RankType = RankListType.Null;
	}

	/// <summary>
	/// Higher Priority sorts first. Null entries sort after all others.
	/// </summary>
	static int sortedFunc (RankInfo item1, RankInfo item2)
	{
		if (item1 == null || item2 == null) {
			// Two nulls compare equal (0), a null first gives 1, and a null second gives -1, so
			// every non-null entry sorts ahead of every null.
			return (item1 == null ? 1 : 0) - (item2 == null ? 1 : 0);
		}
		// Equal priorities return 0, so the comparer imposes no order between them.
		if (item1.m_RankInfo.Priority > item2.m_RankInfo.Priority) {
			return -1;
		} else if (item1.m_RankInfo.Priority == item2.m_RankInfo.Priority) {
			return 0;
		} else {
			return 1;
		}
	}

    /// <summary>
    /// Orders a category's sub-items by descending Priority, with ties returning 0. Init applies it
    /// to each open category's m_SmallRankInfo.
    /// </summary>
    static int sortedFunc2 (tbl_RankInfo item1, tbl_RankInfo item2)
    {
        if (item1.Priority > item2.Priority)
        {
            return -1;
        }
        else if (item1.Priority == item2.Priority)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    //获取排行榜的数据
    void GetRankList()
	{
		// The preloaded path skips the network entirely and draws whatever m_RankList holds at
		// that moment.
		if (m_IsFirst) {
			m_IsFirst = false;
			StartCoroutine(RefreshRanklist());
		} else {
			// The request carries m_ID. IDs 0 and 10 are rebuilt below with the player's current
			// power value as an extra argument.
			HttpCmd cmd = HttpCmd.CmdGetRanklist(m_ID);
			// For the team power (ID 0) and all-hero power (ID 10) lists, the client sends its own
			// current power along with the request.
			if (m_ID == 0) {
				cmd = HttpCmd.CmdGetRanklist(m_ID, HeroWrapper.GetTeamCombatPower(true));
			} else if (m_ID == 10) {
				cmd = HttpCmd.CmdGetRanklist(m_ID, HeroWrapper.GetAllHeroCombatPower(true));
			}
			// The request runs on UIManager's coroutine host, and the callback receives the result
			// code and the raw JSON text.
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult res, string strJson) {
				// A transport failure does nothing here, so the previous rows and the self row
				// stay on screen.
				if (res == HttpResult.Success) {
					Debug.Log("ranklist:" + strJson);
					PELVATIA_Ranklist ranklist = GameJson.ToObject<PELVATIA_Ranklist>(strJson);
					// Only rt == 0 replaces the data and redraws. Any other result leaves the
					// previous list on screen.
					if (ranklist.rt == (int)HttpResult.Success) {
						// The response list replaces the old one whole. RefreshRanklist then
						// reverses this new list before drawing it.
						m_RankList = ranklist.RankList;
						m_LastDamage = ranklist.LastDamage;
						m_LastRank = ranklist.LastRank;
						m_GuildDamage = ranklist.SelfDamage;
						m_GuildActive = ranklist.SelfActive;
						// The redraw starts on this component, and each successful response
						// rebuilds all rows from scratch.
						StartCoroutine(RefreshRanklist());
					}
				}
			}, 0, 6.0f, true));
		}
	}

	/// <summary>
	/// This helper and the two after it set a label's pivot to left, right or center and its
	/// overflow to ResizeFreely, so the label sizes itself to its text around that pivot.
	/// </summary>
	void SetLableL (UILabel lab)
	{
		lab.pivot = UIWidget.Pivot.Left;
		lab.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	void SetLableR (UILabel lab)
	{
		lab.pivot = UIWidget.Pivot.Right;
		lab.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	void SetLableC (UILabel lab)
	{
		lab.pivot = UIWidget.Pivot.Center;
		lab.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

    void returnBack()
    {
        // Closing goes through UIManager, and OnDestroy on this component then clears the cached
        // collections.
        UIManager.DestroyRankList();
    }

    // Update is called once per frame
    float m_minOffsety;

	void Update ()
	{
        // The escape callback is registered again every frame, so the back key always closes this
        // screen while it exists.
        UIManager.SetEscapeCallback<UI_RankList>(delegate() {
            returnBack();
        });

        // The bar is active only for lists of five or more entries (set in RefreshRanklist), so
        // shorter lists skip the bar math.
        if (m_Bar.gameObject.activeInHierarchy) {
			//更新滚动条
			float v;
			// The bar is driven by hand from the panel's clipOffset, which is 0 at the top and
			// m_minOffsety at the bottom. The result is clamped to the range 0..1.
			float y = transform.Find("items/ScrollView").GetComponent<UIPanel>().clipOffset.y;
			if (y >= 0) {
				v = 0.0f;
			} else if (y <= m_minOffsety) {
				v = 1f;
			} else {
				// Both values are negative here, so v is positive. For example, with 14 entries
				// m_minOffsety = (14-4)*-85 = -850, and y = -425 gives v = 0.5.
				v = y / m_minOffsety;
			}
			// The thumb slides across 310 units, from +155 at v = 0 to -155 at v = 1; with v = 0.5
			// it sits at 0.
			float scrollbary = 155.0f - v * (310.0f);
			m_Bar.transform.Find("bar").localPosition = new Vector3(0f, scrollbary, 0);
		}

        // Item recycling for long lists: only up to 10 row objects exist, and rows that scroll off
        // one edge are moved to the other edge and refilled from m_RankList. Each row's GameObject
        // name holds its zero-based index into m_RankList, so names must stay numeric.
        if (m_Itemslist.Count >= 5)
        {
            // World-space y above 1.2 means the first row has scrolled off the top; it is moved
            // below the last row and shows the next entry.
            if (m_Itemslist[0].transform.position.y > 1.2)
            {

                // The flag is set and tested on consecutive lines, so at most one row is recycled
                // per frame in this direction.
                mBoo_IsRefresh = true;

                if (mBoo_IsRefresh)
                {
                    // Stop once the last row already shows the final entry (mItemMaxIndex = Count
                    // - 1); otherwise the next lookup would run past the end of m_RankList.
                    if (int.Parse(m_Itemslist[m_Itemslist.Count - 1].name.ToString()) >= mItemMaxIndex)
                    {
                        return;
                    }

                    // The row is placed 90 units below the current last row. This spacing is fixed
                    // here and is separate from the prefab spacing used in RefreshRanklist, so
                    // both must match for rows to line up.
                    m_Itemslist[0].transform.localPosition = new Vector3(m_Itemslist[0].transform.localPosition.x, m_Itemslist[m_Itemslist.Count - 1].transform.localPosition.y - 90f, 0f);
                    // The recycled row takes the index after the bottom row's index. For example,
                    // a bottom row named "9" makes the moved row "10".
                    m_Itemslist[0].name = (int.Parse(m_Itemslist[m_Itemslist.Count - 1].name.ToString()) + 1).ToString();
                    // Display rank is the index plus one, e.g. name "10" shows rank 11 and reads
                    // m_RankList[10].
                    SetItemInfo(m_Itemslist[0], int.Parse(m_Itemslist[0].name.ToString()) + 1, m_RankList[int.Parse(m_Itemslist[0].name.ToString())]);
                    // The list is rotated left so that m_Itemslist stays ordered top to bottom.
                    // Both edge checks above depend on index 0 being the topmost row.
                    GameObject swapGO = m_Itemslist[0];
                    // The loop shifts each row up by one slot and puts the moved row last. For
                    // example, [A, B, C, D] becomes [B, C, D, A].
                    for (int i = 0; i < m_Itemslist.Count - 1; i++)
                    {
                        m_Itemslist[i] = m_Itemslist[i + 1];
                    }

                    m_Itemslist[m_Itemslist.Count - 1] = swapGO;

                    mBoo_IsRefresh = false;
                }

            }

            else if (m_Itemslist[m_Itemslist.Count - 1].transform.position.y < -1.6)
            {
                mBoo_IsRefresh = true;

                if (mBoo_IsRefresh)
                {
                    // Stop once the first row already shows entry mItemMinIndex (0 unless it is
                    // set elsewhere), so the index never drops below it.
                    if (int.Parse(m_Itemslist[0].name.ToString()) <= mItemMinIndex)
                    {
                        return;
                    }

                    // The bottom row moves 90 units above the current top row and takes the top
                    // row's x, which keeps the fixed spacing that downward recycling uses.
                    m_Itemslist[m_Itemslist.Count - 1].transform.localPosition = new Vector3(m_Itemslist[0].transform.localPosition.x, m_Itemslist[0].transform.localPosition.y + 90f, 0f);
                    // The recycled row takes the first row's index minus one. For example, if the
                    // first row is "5", this row becomes "4".
                    m_Itemslist[m_Itemslist.Count - 1].name = (int.Parse(m_Itemslist[0].name.ToString()) - 1).ToString();

                    // The rank passed is the old first row's name, which equals the new index plus
                    // one, because the rotation below has not yet happened. Moving the rotation
                    // above this line would shift the rank by one.
                    SetItemInfo(m_Itemslist[m_Itemslist.Count - 1], int.Parse(m_Itemslist[0].name.ToString()), m_RankList[int.Parse(m_Itemslist[m_Itemslist.Count - 1].name.ToString())]);


                    // The list is rotated right so that the recycled row becomes index 0 and
                    // top-to-bottom order is kept.
                    GameObject swapGO = m_Itemslist[m_Itemslist.Count - 1];
                    for (int i = 0; i < m_Itemslist.Count - 1; i++)
                    {
                        // The loop shifts each row down by one slot, from the end backward, so no
                        // entry is overwritten before it is copied. For example, [A, B, C, D]
                        // becomes [D, A, B, C].
                        m_Itemslist[m_Itemslist.Count - 1 - i] = m_Itemslist[m_Itemslist.Count - 2 - i];
                    }

                    m_Itemslist[0] = swapGO;

                    mBoo_IsRefresh = false;
                }
            }
        }
    }

	/// <summary>
	/// Only the collections are emptied; the row and button objects are children of this window and
	/// are destroyed with it. m_RankList may be the same list the caller assigned before Init, so
	/// that list object is emptied too.
	/// </summary>
	void ClearData ()
	{
		m_BigBtnlist.Clear();
		m_SmallbtnsDic.Clear();
		m_BigbtnsDic.Clear();
		m_RankList.Clear();
		m_Itemslist.Clear();

	}

	void OnDestroy ()
	{
		// This runs when the window is destroyed, including the close path through returnBack.
		ClearData();
	}
}
