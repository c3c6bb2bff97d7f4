/*
 * Builds and drives an NGUI events panel: a left column of tab buttons, one per visible event, and
 * a right scroll view that shows the selected event's reward rows, a fund page or a separate
 * elite-stage panel. InitData gathers events from PlayerData.EventsA, B, D and E plus up to two
 * synthetic fund entries, sorts them by Priority, rebuilds the tabs and calls SetDataByIndex,
 * which clears the old rows and dispatches on EventID to a per-type row builder. Rows are cloned
 * from templates prepared in Awake, so Awake must run first, and each row is renamed to its index
 * in m_EventParamList so the click and press handlers can map back to data. Claim, buy and
 * fund-reward buttons send HTTP commands and, on success, update PlayerData flags or exchange
 * counts and the affected rows in place. Static helpers such as CheckEvent, CheckFund and
 * IsCanGetAward read the same PlayerData flags without an instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_Events : MonoBehaviour
{
	/// <summary>
	/// Visible events in display order; tab i, m_BtnList[i] and m_CurIndex all index into this
	/// list, so it is rebuilt together with the tabs in InitData.
	/// </summary>
	List<NTM_EventA> m_Events = new List<NTM_EventA>();
	private int m_AddedTimes; //精英副本次数已加
	/// <summary>
	/// One EventParam per reward row on the current page; each row GameObject is named with its
	/// index here, and BtnPress and BtnClick parse that name back to find the entry.
	/// </summary>
	List<EventParam> m_EventParamList = new List<EventParam>();

	private GameObject m_BtnBack;
	private GameObject m_ObjBtn;
	private GameObject m_ObjItems;
	private GameObject m_ObjTitle;

	private GameObject m_ObjOneItem;
	private GameObject m_ObjLvUpTitle;
	private GameObject m_BtnFundBuy;
	private GameObject m_BtnGo;

	/// <summary>
	/// Vertical step between reward rows: row i sits at i * -120 from the template, and
	/// SetDataByIndex also uses it as the per-row height when sizing the scroll range.
	/// </summary>
	private float m_ObjHeight = -120;
	/// <summary>
	/// Clip offset of the scroll panel at the moment a reward tip opened; 99 means no tip is
	/// tracked, and Update only checks for scrolling while the value is below 20.
	/// </summary>
	private float m_TipsHeight = 99;

	/// <summary>
	/// Index in m_EventParamList of the row that gets the go button on level-gift pages, or -1 for
	/// none; recomputed in SetContentByIndex.
	/// </summary>
	private int m_ObjIndex = -1;

	List<GameObject> m_ObjItemList = new List<GameObject>();
	/// <summary>
	/// Inner click targets of the tab rows (weixuanzhong_but/btn); the tab root is two parents up,
	/// which is what InitData destroys and what SetBtnShow searches for xuanzhong_but.
	/// </summary>
	List<GameObject> m_BtnList = new List<GameObject>();
	/// <summary>
	/// Every row cloned for the current page; EventParamListClear destroys them, their count drives
	/// the scroll bar, and on fund pages entry i pairs with m_FundInfoList[i + 1].
	/// </summary>
	List<GameObject> m_UsedObj = new List<GameObject>();
    private UIScrollView m_BtnScrollView;

	private UIScrollView m_ScrollView;
	private UISprite m_SprBar;
	private GameObject m_EliteStageTimesUpActive;

	/// <summary>
	/// Scroll distance mapped onto the full bar travel in Update; 0 hides the bar and stops Update
	/// from moving it.
	/// </summary>
	private float m_uiScrvMaxOffset;
	/// <summary>
	/// Height of the description background as laid out in the prefab, read once in Awake before
	/// SetContentByIndex resizes that sprite.
	/// </summary>
	private float m_BgHeight;
	/// <summary>
	/// Vertical shift for the content below the description, derived in SetContentByIndex from
	/// m_BgHeight and the wrapped text height.
	/// </summary>
	private float m_DeltaHeight;

	/// <summary>
	/// Rows built for the page minus rows whose claim button was shown by SetLvGiftObj,
	/// SetLvGiftObj2 or SetSevenDayObj.
	/// </summary>
	private int m_ObjMaxNum = 0;

    #region Add UI Adapter
    private UIAtlas m_atlasMask;
    #endregion

	/// <summary>
	/// Fund rows for the open group: entry 0 is the group's first table row, read for VIP, price
	/// and ratio, followed by unclaimed levels and then claimed ones.
	/// </summary>
	private List< tbl_FundInfo > m_FundInfoList;
	/// <summary>
	/// 1 or 2 while a fund page is shown, otherwise 0; the buy button and FoundationAward subtract
	/// one to get the type sent to the server.
	/// </summary>
	private int m_CurFundGroup = 0;
	/// <summary>
	/// Static, so the selected tab survives closing and reopening the panel; returnBack resets it
	/// to 0 and ResetData reopens on it.
	/// </summary>
	private static int m_CurIndex;

	/// <summary>
	/// 资源路径
	/// </summary>
	/// <returns>The res name.</returns>
	public static List<string> GetResName()
	{
		// Resources the caller must load before the panel exists; Awake fetches Events_Atlas from
		// the loaded asset dictionary, so it has to stay in this list.
		List<string> strList = new List<string>();
		strList.Add("Active/" + "UI_Events");
		strList.Add("Icons/Common/" + "Events_Atlas");
		strList.AddRange(UI_PubsBackground.GetResName());
		return strList;
	}

	#region 初始化界面
	/// <summary>
	/// Prepares the templates that later methods clone (tab button, reward row with four icon
	/// slots, fund row, title blocks) and hides them. Handlers for the back, fund-buy and
	/// elite-panel buttons are wired here; every other button is wired on its clone.
	/// </summary>
	void Awake()
	{
        UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade( -1, gameObject , 0.7f );
		m_BtnScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ObjBtn = m_BtnScrollView.transform.Find("btn1").gameObject;
		UILabel lblBtn = m_ObjBtn.transform.Find("lbl").GetComponent<UILabel>();
		// Long event names shrink to fit the fixed 148 by 48 tab label instead of overflowing.
		lblBtn.overflowMethod = UILabel.Overflow.ShrinkContent;
		lblBtn.SetDimensions(148, 48);

		UISprite Box = m_ObjBtn.transform.Find("baoxiang1").GetComponent<UISprite>();
		UIAtlas icons_atlas = UICommon.GetAssetFromDict("Icons/Common/" + "Events_Atlas").GetComponent<UIAtlas>();
		Box.atlas = icons_atlas;

		// The tab template stays hidden; createObj activates each clone.
		m_ObjBtn.SetActive(false);
		//---------------------
		m_ScrollView = transform.Find("items1/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		m_ObjItems = m_ScrollView.transform.Find("tongguoditu/item").gameObject;
		UILabel LblNum = m_ObjItems.transform.Find("icon1/icon/num").GetComponent<UILabel>();
		LblNum.pivot = UIWidget.Pivot.Right;
		LblNum.SetDimensions(60, 22);
		UILabel LblName = m_ObjItems.transform.Find("name").GetComponent<UILabel>();
		LblName.pivot = UIWidget.Pivot.Left;
		LblName.overflowMethod = UILabel.Overflow.ResizeFreely;
		UILabel lblYiLingQu = m_ObjItems.transform.Find("yilingqu").GetComponent<UILabel>();
		// The tilt is applied to the template, so every cloned row inherits it.
		lblYiLingQu.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 18));

		GameObject IconObj = m_ObjItems.transform.Find("icon1/icon").gameObject;
		// The original slot is renamed icon0 and hidden, and the clones made below are icon1 to
		// icon3; the row setters look slots up by these names for indices 0 to 3.
		IconObj.SetActive(false);
		IconObj.name = "icon0";
		GameObject GetBtnObj = IconObj.transform.Find("icon").gameObject;
		// The 55 by 55 collider lets press events reach the icon, which the row setters route to
		// BtnPress.
		BoxCollider boxCollider = GetBtnObj.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(55, 55, 1);

		// x is the distance from the slot to the icon_pos marker; clone i is placed i * x to the
		// right, giving four evenly spaced slots.
		float x = IconObj.transform.parent.Find("icon_pos").localPosition.x - IconObj.transform.localPosition.x;
		for (int i = 1; i < 4; i++)
		{
			GameObject obj = createObj(IconObj, "icon" + i);
			obj.transform.localPosition = IconObj.transform.localPosition + new Vector3(i * x, 0, 0);
		}

		GameObject BtnGetBtn = m_ObjItems.transform.Find("get/get_btn").gameObject;
		// Drag scroll views on the get and go buttons let a drag that starts on a button still
		// scroll the reward list.
		UIDragScrollView GetDragScrollView = BtnGetBtn.AddComponent<UIDragScrollView>();
		GetDragScrollView.scrollView = m_ScrollView;

		GameObject BtnGoBtn = m_ObjItems.transform.Find("go/go_btn").gameObject;
		UIDragScrollView GoDragScrollView = BtnGoBtn.AddComponent<UIDragScrollView>();
		GoDragScrollView.scrollView = m_ScrollView;
		
		m_ObjItems.SetActive(false);


        m_ObjOneItem = m_ScrollView.transform.Find("dengji/item2").gameObject;
		m_ObjOneItem.transform.Find("yilingqu/yilingqu").localRotation = Quaternion.Euler(new Vector3(0, 0, 18));
		m_ObjOneItem.SetActive(false);
		m_ObjLvUpTitle = m_ScrollView.transform.Find("chengzhangjijin").gameObject;

		// 因为BoxCollider内的bug，在新创建的scrollView当中无法正常滚动，所以把这个组件去掉，测试功能无极影响。
		// Festival中有些基金也正常滚动
		GameObject.Destroy(m_ObjLvUpTitle.GetComponent<BoxCollider>());

		m_ObjLvUpTitle.SetActive(false);

		m_SprBar = transform.Find("barcom/bar").GetComponent<UISprite>();

		m_ObjTitle = m_ScrollView.transform.Find("huodongshuoming").gameObject;
		GameObject.Destroy(m_ObjTitle.GetComponent<BoxCollider>());

		m_EliteStageTimesUpActive = transform.Find("zisezu").gameObject;
		m_EliteStageTimesUpActive.SetActive( false );
		// The elite panel's button loads the stage-selection resources first and sets the stage
		// and mission values inside the callback, just before that UI is created.
		UIEventListener.Get( m_EliteStageTimesUpActive.transform.Find("but_hua").gameObject ).onClick = delegate(GameObject btn)
		{
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(), delegate() {
				PlayerData.LastStage = 210101;
				QuestWrapper.IsMission = true;
				UIManager.GetBattleChooseUINew();
			}, null));
		};
		UILabel lbltime = m_ObjTitle.transform.Find("time/jiezhishijian_wenzi").GetComponent<UILabel>();
		lbltime.pivot = UIWidget.Pivot.Left;

		UISprite Bg = m_ObjTitle.transform.Find("huangdi_bg_FBarH").GetComponent<UISprite>();
		Bg.pivot = UIWidget.Pivot.Top;
		// The top pivot is set before the height is read, so resizing this sprite later keeps its
		// top edge fixed.
		m_BgHeight = Bg.height;

		m_BtnBack = transform.Find("back").gameObject;
		// The back and fund-buy buttons share BtnClick, which tells them apart by reference.
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		m_BtnFundBuy = m_ObjLvUpTitle.transform.Find("goumai_btn").gameObject;
		UIEventListener.Get(m_BtnFundBuy).onClick = BtnClick;

        #region Add UI Adapter
        m_atlasMask = UICommon.GetAssetFromDict( "Icons/Common/" + "Mask_Atlas" ).GetComponent<UIAtlas>();
        #endregion

	}
	#endregion

	/// <summary>
	/// Clones a template under the same parent, resets its scale to 1, names it and activates it;
	/// callers set the position. Scale is reset because assigning transform.parent keeps the world
	/// transform.
	/// </summary>
	GameObject createObj(GameObject obj, string name)
	{
		GameObject ret = Instantiate(obj);
		ret.transform.parent = obj.transform.parent;
		ret.transform.localScale = new Vector3(1, 1, 1);
		ret.name = name;
		ret.SetActive(true);
		return ret;
	}

	/// <summary>
	/// Ascending Priority; the synthetic fund entries use 500 and 501, so they follow any event
	/// with a lower Priority. List.Sort is not stable, so events with equal Priority can come out
	/// in any order.
	/// </summary>
	int SortEventFunc(NTM_EventA item1, NTM_EventA item2)
	{
		if (item1.Priority > item2.Priority)
			return 1;
		else if (item1.Priority < item2.Priority)
			return -1;

		return 0;
	}

	/// <summary>
	/// 刷新列表
	/// </summary>
	public void ResetData()
	{
		// Rebuilds from PlayerData and reopens the tab held in the static m_CurIndex; InitData
		// clamps it if the list has shrunk.
		InitData( m_CurIndex );
	}

	/// <summary>
	/// Returns true when the event still has something to show: for most IDs, as soon as any Param
	/// entry lacks its claimed flag (key EventIndex, id Param). For EventID 23 the first entry
	/// returns true while SystemTime is at or before EndTime; after that an entry counts only if it
	/// is unclaimed and flag map 126 has reached its Param. An empty Param array returns false.
	/// </summary>
	public static bool CheckEvent(NTM_EventA _event)
	{
		for (int i = 0; i < _event.Param.Length; i++)
		{
			bool haveAward = PlayerData.GetFlagByKeyAndId(_event.EventIndex, _event.Param[i].Param);

			if (_event.EventID == 23)
			{
				if (PlayerData.SystemTime > _event.EndTime)
				{
					bool is111accepted = PlayerData.GetFlagByKeyAndId(_event.EventIndex, _event.Param[i].Param);
					bool is111Ready = PlayerData.GetFlagMapByKey(126) >= _event.Param[i].Param;
					if ( !is111accepted && is111Ready )
					{
						return true;
					}
				}
				else return true;
			}
			else if ( !haveAward )
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when EventsA contains a FundRecharge event and some level row of the group, from table
	/// index 1 on, lacks its claimed flag under key 99 + Group. Row 0 is skipped; SetFundContent
	/// reads VIP and Input from it. The break limits the check to the first FundRecharge event.
	/// </summary>
	public static bool CheckFund(int Group)
	{
		for (int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if ((int)CE_EventAType.FundRecharge == PlayerData.EventsA[i].EventID)
			{
				List<tbl_FundInfo> infoList = GameData.GetFundInfoListByGroup(Group);
				for (int t = 1; t < infoList.Count; t ++)
				{
					if (!PlayerData.GetFlagByKeyAndId(99 + Group, infoList[t].Level))
					{
						return true;
					}
				}
				break;
			}
		}

		return false;
	}

	/// <summary>
	/// Whitelist of EventIDs that may get a tab; every EventsA, B, D and E entry passes through it
	/// in InitData, while 100 and 101 are added separately for the funds.
	/// </summary>
	public static bool CheckEventIsShow(int EventID)
	{
		if (EventID == 0 || EventID == 1 || EventID == 3 || EventID == 4 || EventID == 5 || EventID == 21 || EventID == 22 || EventID == 23)
			return true;
		
		return false;
	}

    /// <summary>
    /// Returns whether an EventID 23 entry is running now, using the same window InitData derives
    /// from CreateTime, and writes that window into the EventsA entry as a side effect.
    /// </summary>
    public static bool IsHavePlayerSelfLvGeftActive()
    {
        for (int i = 0; i < PlayerData.EventsA.Length; i++)
        {
            if (PlayerData.EventsA[i].EventID == 23)
            {
                int diffHour = 0;
                int nowHour = GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Hour];
                int minutes = 60 - GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Minute];
                int seconds = 60 - GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Second];
                // diffHour counts hours from the creation hour to hour 5: created at 08:20:10
                // gives 24 - 3 = 21, created at 02:xx gives 3, and created at 05:xx gives 0, which
                // becomes 24.
                if (nowHour > 5)
                {
                    diffHour = 24 - (nowHour - 5);
                }
                else
                {
                    diffHour = 5 - nowHour;
                }
                if (diffHour <= 0)
                {
                    diffHour = 24;
                }
                // For 08:20:10, minutes = 40 and seconds = 50, so diffHour drops to 20 and the
                // remaining minutes and seconds are added back below.
                if (minutes > 0)
                {
                    diffHour--;
                }
                // 604800000 equals the 7 * 24 * 60 * 60 * 1000 written in InitData; for the
                // 08:20:10 example EndTime becomes CreateTime + 6 days + 20 h 40 min 50 s.
                PlayerData.EventsA[i].EndTime = PlayerData.CreateTime + 604800000 - (24 * 60 * 60 * 1000) + diffHour * 60 * 60 * 1000 + minutes * 60 * 1000 + seconds * 1000;
                PlayerData.EventsA[i].StartTime = PlayerData.CreateTime;

                if (PlayerData.SystemTime >= PlayerData.EventsA[i].StartTime && PlayerData.SystemTime <= PlayerData.EventsA[i].EndTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

	public void InitData( int index = 0 )
	{
		// Rebuilds the visible event list from scratch on every call, so the tab buttons and the
		// selected page always reflect the current PlayerData state. An index past the end of the
		// rebuilt list is moved to its last entry before SetDataByIndex indexes m_Events with it.
		m_Events = new List<NTM_EventA>();
		// EventsA entries need a StartTime before now and a whitelisted ID; ID 23 gets through
		// even when CheckEvent fails, because its window is recomputed first and CheckEvent then
		// runs again on the new EndTime.
		for ( int i = 0; i < PlayerData.EventsA.Length; i++ )
		{
			if ( PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && CheckEventIsShow( PlayerData.EventsA[i].EventID ) )
			{
				if (CheckEvent(PlayerData.EventsA[i]) || PlayerData.EventsA[i].EventID == 23)
				{
					if (PlayerData.EventsA[i].EventID == 23)
					{
						int diffHour = 0;
						int nowHour = GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Hour];
						int minutes = 60 - GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Minute];
						int seconds = 60 - GlobalTools.GetDayHourMinSec(PlayerData.CreateTime)[(int)CE_DayHourMinSec.Second];
						if (nowHour > 5)
						{
							diffHour = 24 - (nowHour - 5);
						}
						else
						{
							diffHour = 5 - nowHour;
						}
						if (diffHour <= 0)
						{
							diffHour = 24;
						}
						if (minutes > 0)
						{
							diffHour--;
						}
						// Same computation as IsHavePlayerSelfLvGeftActive; the window is written
						// back to PlayerData, so later checks in this and other methods see it.
						PlayerData.EventsA[i].EndTime = PlayerData.CreateTime + 7 * 24 * 60 * 60 * 1000 - 24 * 60 * 60 * 1000 + diffHour * 60 * 60 * 1000 + minutes * 60 * 1000 + seconds * 1000;
						PlayerData.EventsA[i].StartTime = PlayerData.CreateTime;
					}

					if (CheckEvent(PlayerData.EventsA[i]))
					{
						m_Events.Add( PlayerData.EventsA[i] );
					}
				}
			}
		}
		// EventsB, D and E are copied into new NTM_EventA objects with Param null, so they skip
		// CheckEvent here and SetContentByIndex skips its Param loop for them.
		for ( int i = 0; i < PlayerData.EventsB.Length; i++ )
		{
			if ( PlayerData.EventsB[i].StartTime < PlayerData.SystemTime && CheckEventIsShow( PlayerData.EventsB[i].EventID ) )
			{
				NTM_EventA eventA = new NTM_EventA();
				eventA.Desc = PlayerData.EventsB[i].Desc;
				eventA.EndTime = PlayerData.EventsB[i].EndTime;
				eventA.EventID = PlayerData.EventsB[i].EventID;
				eventA.EventIndex = PlayerData.EventsB[i].EventIndex;
				eventA.Icon = PlayerData.EventsB[i].Icon;
				eventA.Name = PlayerData.EventsB[i].Name;
				eventA.Param = null;
				eventA.Priority = PlayerData.EventsB[i].Priority;
				eventA.StartTime = PlayerData.EventsB[i].StartTime;

				m_Events.Add( eventA );
			}
		}
		for ( int i = 0; i < PlayerData.EventsD.Length; i++ )
		{
			if ( PlayerData.EventsD[i].StartTime < PlayerData.SystemTime && CheckEventIsShow( PlayerData.EventsD[i].EventID ) )
			{
				NTM_EventA eventA = new NTM_EventA();
				eventA.Desc = PlayerData.EventsD[i].Desc;
				eventA.EndTime = PlayerData.EventsD[i].EndTime;
				eventA.EventID = PlayerData.EventsD[i].EventID;
				eventA.EventIndex = PlayerData.EventsD[i].EventIndex;
				eventA.Icon = PlayerData.EventsD[i].Icon;
				eventA.Name = PlayerData.EventsD[i].Name;
				eventA.Param = null;
				eventA.Priority = PlayerData.EventsD[i].Priority;
				eventA.StartTime = PlayerData.EventsD[i].StartTime;
				// SetEliteStageTimesUpActive later copies this into m_AddedTimes.
				eventA.AddedTimes = PlayerData.EventsD[i].Param;//额外加的精英副本次数

				m_Events.Add( eventA );
			}
		}

		for ( int i = 0; i < PlayerData.EventsE.Length; i++ )
		{
			if ( PlayerData.EventsE[i].StartTime < PlayerData.SystemTime && CheckEventIsShow( PlayerData.EventsE[i].EventID ) )
			{
				NTM_EventA eventA = new NTM_EventA();
				eventA.Desc = PlayerData.EventsE[i].Desc;
				eventA.EndTime = PlayerData.EventsE[i].EndTime;
				eventA.EventID = PlayerData.EventsE[i].EventID;
				eventA.EventIndex = PlayerData.EventsE[i].EventIndex;
				eventA.Icon = PlayerData.EventsE[i].Icon;
				eventA.Name = PlayerData.EventsE[i].Name;
				eventA.Param = null;
				eventA.Priority = PlayerData.EventsE[i].Priority;
				eventA.StartTime = PlayerData.EventsE[i].StartTime;
				eventA.AddedTimes = 0;

				// EventEParam carries the exchange entries that SetContentByIndex turns into rows.
				eventA.EventEParam = PlayerData.EventsE[i].Param;

				m_Events.Add( eventA );
			}
		}

		// Fund groups 1 and 2 become synthetic tabs with EventID and EventIndex 100 and 101;
		// SetDataByIndex routes these IDs to SetFundContent, and IsCanGetAward maps the index back
		// to the group by subtracting 99.
		if (CheckFund(1))
		{
			NTM_EventA btnfund = new NTM_EventA();
			btnfund.EventID = 100;
			btnfund.EventIndex = 100;
			btnfund.Name = GameData.GetLocalText("UI_Events", "Found1");
			btnfund.Icon = "Gold1";
			btnfund.Priority = 500;
			m_Events.Add(btnfund);
		}

		if (CheckFund(2))
		{
			NTM_EventA btnfund = new NTM_EventA();
			btnfund.EventID = 101;
			btnfund.EventIndex = 101;
			btnfund.Name = GameData.GetLocalText("UI_Events", "Found2");
			btnfund.Icon = "Gold2";
			btnfund.Priority = 501;
			m_Events.Add(btnfund);
		}

		m_Events.Sort( SortEventFunc );

		//添加btn
		for ( int i = 0; i < m_BtnList.Count; i++ )
		{
			// Each old tab is destroyed through the stored button's grandparent, which is the
			// cloned tab root.
			Destroy( m_BtnList[i].transform.parent.parent.gameObject );
		}
		m_BtnList = new List<GameObject>();
		// offset is the distance from the template to btn_pos; tab i sits i * offset lower, so
		// with the marker 70 units below, the third tab is 140 below the template.
		float offset = m_ObjBtn.transform.localPosition.y - m_ObjBtn.transform.parent.Find("btn_pos").localPosition.y;
		for ( int i = 0; i < m_Events.Count; i++ )
		{
			// Tabs are named after EventIndex; SetBtnObj appends their buttons to m_BtnList in
			// m_Events order, which is what lets BtnClick map a click to a tab index.
			GameObject _Obj = createObj( m_ObjBtn , m_Events[i].EventIndex.ToString() );
			_Obj.SetActive( true );
			SetBtnObj( _Obj , m_Events[i] );
			_Obj.transform.localPosition = m_ObjBtn.transform.localPosition - new Vector3( 0 , i * offset , 0 );
		}

		if ( index >= m_Events.Count )
			index = m_Events.Count - 1;
		SetDataByIndex( index );
	}

	/// <summary>
	/// Fills one tab row and registers its inner button in m_BtnList. The tab root's own
	/// BoxCollider is removed, leaving the inner button as the click and drag target.
	/// </summary>
	void SetBtnObj( GameObject obj , NTM_EventA Event )
	{
		// 设置名称
		UILabel name = obj.transform.Find("lbl").GetComponent<UILabel>();
		name.text = Event.Name;

		//---------------------
		UISprite icon = obj.transform.Find("baoxiang1").GetComponent<UISprite>();
		icon.spriteName = Event.Icon;

		GameObject BtnObj = obj.transform.Find("weixuanzhong_but/btn").gameObject;
		UIEventListener.Get( BtnObj ).onClick = BtnClick;

		// 添加 拖拽支持
		UIDragScrollView dragScrollView = BtnObj.AddComponent< UIDragScrollView >();
		dragScrollView.scrollView = m_BtnScrollView;

		m_BtnList.Add( BtnObj );

		GameObject.Destroy( obj.GetComponent<BoxCollider>() );
	}
	/// <summary>
	/// Shows the standalone panel used for EventID 21 in place of the scroll view and bar, and
	/// fills in the activity dates, a countdown to EndTime and the description. The countdown text
	/// is set once here; Update does not refresh this label.
	/// </summary>
	void SetEliteStageTimesUpActive(NTM_EventA eventd)
	{
		//设置按钮可见性
		m_SprBar.gameObject.SetActive( false );
		m_ScrollView.gameObject.SetActive( false );
		m_EliteStageTimesUpActive.SetActive( true );
		m_AddedTimes = eventd.AddedTimes;
		//设置活动时间
		UILabel hdsj = m_EliteStageTimesUpActive.transform.Find("hdsj").GetComponent<UILabel>();
		//设置额外精英副本挑战次数
		UILabel daojishi = m_EliteStageTimesUpActive.transform.Find("daojishi").GetComponent<UILabel>();
		//设置额外精英副本次数使用说明
		UILabel tishi = m_EliteStageTimesUpActive.transform.Find("tishi").GetComponent<UILabel>();

		List<int> StartTimeList = GlobalTools.GetMonthAndDay(eventd.StartTime);
		List<int> EndTimeList = GlobalTools.GetMonthAndDay(eventd.EndTime);

		// GetMonthAndDay results are read at indices 1 and 2 for both the start and the end date.
		hdsj.text = string.Format(GameData.GetLocalText("UI_LuckeyCat", "activetime"), StartTimeList[1], StartTimeList[2], EndTimeList[1], EndTimeList[2]);
		daojishi.text = GlobalTools.FormatTime3(eventd.EndTime - PlayerData.SystemTime);
		tishi.text = eventd.Desc;
	}
	/// <summary>
	/// Makes index the current tab and rebuilds the right side for it. EventID 21 switches to the
	/// elite panel and returns before any scroll-range work; IDs below 100 build reward rows, and
	/// 100 and 101 build fund group 1 or 2. m_BtnGo and m_CurFundGroup are reset first, so a
	/// fund-buy click on a non-fund page is ignored.
	/// </summary>
	void SetDataByIndex( int index )
	{
		m_ScrollView.gameObject.SetActive( true );
		m_EliteStageTimesUpActive.SetActive( false );

		m_CurIndex = index;
		SetBtnShow( index );
		if (m_Events[index].EventID == 21)
		{
			SetEliteStageTimesUpActive(m_Events[index]);
			return;
		}
		float offset = 0;
		
		m_BtnGo = null;
		m_CurFundGroup = 0;
		if (m_Events[index].EventID < 100)
		{
			offset = m_ObjHeight;
			SetContentByIndex(index);
		}
		else if (m_Events[index].EventID == 100)
		{
			offset = m_ObjOneItem.transform.parent.Find("item2_pos").localPosition.y - m_ObjOneItem.transform.localPosition.y; 
			SetFundContent(1);
			m_CurFundGroup = 1;
		}
		else if (m_Events[index].EventID == 101)
		{
			offset = m_ObjOneItem.transform.parent.Find("item2_pos").localPosition.y - m_ObjOneItem.transform.localPosition.y; 
			SetFundContent(2);
			m_CurFundGroup = 2;
		}
		// The bar appears only with more than three rows. Example: five reward rows with offset
		// -120 give 5 * 120 - 340 = 260 scroll units for the full bar; fund pages use the
		// item2_pos spacing instead.
		if ( m_UsedObj.Count > 3)
		{
			m_uiScrvMaxOffset = - m_UsedObj.Count * offset - 340f;
			m_SprBar.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			m_uiScrvMaxOffset = 0;
			m_SprBar.transform.parent.gameObject.SetActive(false);
		}
		
		// Any running scroll action is cleared, then the list scrolls back to its fixed start
		// position over 0.15 s.
		iAction.ClearAction( m_ScrollView.gameObject , false );
		iAction.AddAction( m_ScrollView.gameObject , new ActionScrvMoveTo( 0.15f , new Vector3( 130f , -35f , 0f ) , Vector2.zero ) );
	}
	/// <summary>
	/// Each tab has a selected node (xuanzhong_but) and an unselected node, the parent of the
	/// stored button; all tabs are set to unselected, then the chosen one is flipped. btnIndex must
	/// be a valid index into m_BtnList.
	/// </summary>
	void SetBtnShow(int btnIndex)
	{
		for (int i = 0; i < m_BtnList.Count; i++)
		{
			m_BtnList[i].transform.parent.parent.Find("xuanzhong_but").gameObject.SetActive(false);
			m_BtnList[i].transform.parent.gameObject.SetActive(true);
		}
		m_BtnList[btnIndex].transform.parent.parent.Find("xuanzhong_but").gameObject.SetActive(true);
		m_BtnList[btnIndex].transform.parent.gameObject.SetActive(false);
	}
	/// <summary>
	/// Lays out the description block and builds one row per EventParam for a regular event. Rows
	/// come from Param (with claimed flags) and EventEParam, are sorted except on exchange pages,
	/// and are dispatched on EventID to a setter that fills the icons and chooses which of the get,
	/// go, weidacheng and yilingqu nodes to show.
	/// </summary>
	void SetContentByIndex(int index)
	{
		m_ObjOneItem.transform.parent.gameObject.SetActive(false);
		m_ObjLvUpTitle.transform.gameObject.SetActive(false);
		m_ObjItems.transform.parent.gameObject.SetActive(true);
		m_ObjTitle.transform.gameObject.SetActive(true);
		UILabel lblInfo = m_ObjTitle.transform.Find("direnzhenxin_wenzi").GetComponent<UILabel>();
		lblInfo.pivot = UIWidget.Pivot.TopLeft;

		lblInfo.overflowMethod = UILabel.Overflow.ResizeHeight;
		// The width is fixed at 509 and ResizeHeight lets the text wrap, so lblInfo.height is the
		// wrapped height when it is read below.
		lblInfo.SetDimensions( 509 , 30);

		lblInfo.text  = GameData.GetLocalText("UI_Events", "eventDes") + m_Events[index].Desc;

		// 活动说明背景高度计算
		// 背景 128
		m_DeltaHeight = m_BgHeight - lblInfo.height - 128f;


		// m_DeltaHeight, computed just above, is the room left in the prefab background after the
		// text: with m_BgHeight 300 and a 60-unit label it is 112, and the time row goes to 133.
		GameObject times = m_ObjTitle.transform.Find("time").gameObject;
		times.transform.localPosition = new Vector3(-60, m_DeltaHeight + 21, 0);
		// 达到一年显示结束时间
		if ((m_Events[index].EndTime - m_Events[index].StartTime) / 60 / 60 / 1000 / 24 / 365 >= 1)
		{
			// Durations are in milliseconds and the integer division truncates, so an event
			// lasting at least 365 days hides its end time; Update applies the same test before
			// writing the countdown.
			times.SetActive(false);
			// 因为隐藏了结束时间，所以+39.7
			m_DeltaHeight += 39.7f;
		}
		else
		{
			times.SetActive(true);
		}

		UISprite spr = m_ObjTitle.transform.Find("huangdi_bg_FBarH").GetComponent<UISprite>();
		// The sprite is resized to the text height plus 66, while m_BgHeight keeps its Awake
		// value, so repeated calls do not build on the previous size.
		spr.SetDimensions( 34 , lblInfo.height + 66 );

		// 显示容器清空
		EventParamListClear();

		// Each Param entry becomes a row with its claimed flag, read with the same key and id that
		// EventAward sets on success.
		if (m_Events[index].Param != null)
		{
			for (int i = 0; i < m_Events[index].Param.Length; i++)
			{
				bool flag = PlayerData.GetFlagByKeyAndId(m_Events[index].EventIndex, m_Events[index].Param[i].Param);
				m_EventParamList.Add( new EventParam( m_Events[index].Param[i] , flag ) );
			}
		}

		if (m_Events[index].EventEParam != null)
		{
			for (int i = 0; i < m_Events[index].EventEParam.Length; i++)
			{
				// Exchange entries get an empty NTM_EventParam as _Event and false for received;
				// SetExChangeEventObj later stores the combined icon list in that _Event.Reward.
				m_EventParamList.Add( new EventParam( new NTM_EventParam() , false , null , m_Events[index].EventEParam[i] ) );
			}
		}

		// Other pages are ordered by SortFun; exchange rows keep their EventEParam order.
		if ((int)CE_EventType.ExChange != m_Events[index].EventID)
			m_EventParamList.Sort( SortFun );
		m_ObjIndex = -1;
		// For the two level-gift types, m_ObjIndex becomes the first sorted row whose Param is
		// above the player's level. Example: claimed 10, unclaimed 20 and 30 sort to 20, 30, 10;
		// at level 15, row 0 (20) gets the go button.
		if ((int)CE_EventAType.LevelGift == m_Events[index].EventID || (int)CE_EventAType.SelfCreatNDLvGift == m_Events[index].EventID)
		{
			for (int i = 0; i < m_EventParamList.Count; i++)
			{
				if (HeroWrapper.Player.level < m_EventParamList[i]._Event.Param)
				{
					m_ObjIndex = i;
					break;
				}
			}
		}

		m_ObjMaxNum = 0;

		m_BtnGo = null;
		for (int i = 0; i < m_EventParamList.Count; i++)
		{
			m_ObjMaxNum ++;
			// Rows are created with the name 999, so the setters' comparison of index with the
			// parsed name does not match and the row gets filled; the setter then renames it to
			// its index.
			GameObject _Obj = createObj(m_ObjItems, "999");
			m_UsedObj.Add(_Obj);
			_Obj.SetActive(true);
			// An EventID with no branch below keeps the template contents and is only positioned.
			if ((int)CE_EventAType.LevelGift == m_Events[index].EventID)
			{
				SetLvGiftObj( _Obj , i );
			}
			else if ((int)CE_EventAType.SevenDayLogin == m_Events[index].EventID)
			{
				SetSevenDayObj( _Obj , i );
			}
			else if ((int)CE_EventAType.Recharge == m_Events[index].EventID)
			{
				SetRechargeObj( _Obj , i );
			}
			else if ((int)CE_EventAType.CumulativeRecharge == m_Events[index].EventID)
			{
				SetRechargeObj( _Obj , i );
			}
			else if ((int)CE_EventAType.CumulativeConsumption == m_Events[index].EventID)
			{
				SetRechargeObj(_Obj, i);
			}
			else if ((int)CE_EventType.ExChange == m_Events[index].EventID)
			{
				SetExChangeEventObj(_Obj, i);
			}
			else if ((int)CE_EventAType.SelfCreatNDLvGift == m_Events[index].EventID)
			{
				SetLvGiftObj2(_Obj, i);
			}
			// This runs after the setter, so this position, without m_DeltaHeight, is the one the
			// row keeps.
			_Obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3( 0 , i * m_ObjHeight , 0 );
		}
	}

	/// <summary>
	/// Shows the fund layout for group 1 or 2 and builds one row per fund level. The buy controls
	/// and each row's state depend on flag 39 + Group and on the per-level claimed flags (key 99 +
	/// Group, id Level), the same keys BuyFoundation and FoundationAward write.
	/// </summary>
	void SetFundContent(int Group)
	{
		m_ObjOneItem.transform.parent.gameObject.SetActive(true);
		m_ObjLvUpTitle.transform.gameObject.SetActive(true);
		m_ObjItems.transform.parent.gameObject.SetActive(false);
		m_ObjTitle.transform.gameObject.SetActive(false);

		if (Group == 1)
		{
			m_ObjLvUpTitle.transform.Find("shouyi/yin_di").gameObject.SetActive(true);
			m_ObjLvUpTitle.transform.Find("shouyi/jin_di").gameObject.SetActive(false);
		}
		else
		{
			m_ObjLvUpTitle.transform.Find("shouyi/yin_di").gameObject.SetActive(false);
			m_ObjLvUpTitle.transform.Find("shouyi/jin_di").gameObject.SetActive(true);
		}

		// m_FundInfoList is table row 0 followed by unclaimed levels and then claimed ones, each
		// part in table order. Example: levels 10, 20 and 30 with 10 claimed give [row 0, 20, 30,
		// 10].
		m_FundInfoList = new List<tbl_FundInfo>();
		List<tbl_FundInfo> DefaultInfoList = new List<tbl_FundInfo>();
		List<tbl_FundInfo> infoList = GameData.GetFundInfoListByGroup(Group);
		m_FundInfoList.Add(infoList[0]);
		int AllNum = 0;
		for (int i = 1; i < infoList.Count; i++)
		{
			AllNum += infoList[i].Income;
			if (!PlayerData.GetFlagByKeyAndId(99 + Group, infoList[i].Level))
			{
				m_FundInfoList.Add(infoList[i]);
			}
			else
			{
				DefaultInfoList.Add(infoList[i]);
			}
		}
		for (int i = 0; i < DefaultInfoList.Count; i++)
		{
			m_FundInfoList.Add(DefaultInfoList[i]);
		}

		UILabel vipNumber = m_ObjLvUpTitle.transform.Find("vip_lbl").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(vipNumber, m_FundInfoList[0].VIP);

		UILabel InputNm = m_ObjLvUpTitle.transform.Find("shuzi_lbl").GetComponent<UILabel>();
		InputNm.text = m_FundInfoList[0].Input.ToString();
		
		UILabel Ratio = m_ObjLvUpTitle.transform.Find("shouyi/500%_lbl").GetComponent<UILabel>();
		NGuiHelper.SetDoubleColorFont(Ratio, new Color(1, 1, 1), new Color(1, (float)193 / 255, (float)6 / 255), "FZHTJW", 2);
		// Integer division with 00% appended: total income 5000 over a price of 1000 shows 500%.
		// Input must be non-zero, and a fractional ratio is truncated.
		Ratio.text = (AllNum / m_FundInfoList[0].Input) + "00%";

		UILabel InputRatio = m_ObjLvUpTitle.transform.Find("shouyi/shouyi_lbl").GetComponent<UILabel>();
		NGuiHelper.SetDoubleColorFont(InputRatio, new Color(1, 1, 1), new Color(1, (float)193 / 255, (float)6 / 255), "FZHTJW", 2);
		UILabel DiamonNum = m_ObjLvUpTitle.transform.Find("shouyi/5000_lbl").GetComponent<UILabel>();
		DiamonNum.text = string.Format(GameData.GetLocalText("UI_Events", "Diamon"), AllNum);

		// Flag 39 + Group is set by BuyFoundation after a successful purchase, as 40 + (Group -
		// 1).
		if (PlayerData.GetFlagValueEx(39 + Group))
		{
			m_BtnFundBuy.SetActive(false);
			m_ObjLvUpTitle.transform.Find("goumai_lbl").gameObject.SetActive(false);
			m_ObjLvUpTitle.transform.Find("zuanshi").gameObject.SetActive(false);
			InputNm.gameObject.SetActive(false);
			m_ObjLvUpTitle.transform.Find("yiujingoumai").gameObject.SetActive(true);
		}
		else
		{
			m_BtnFundBuy.SetActive(true);
			m_ObjLvUpTitle.transform.Find("goumai_lbl").gameObject.SetActive(true);
			m_ObjLvUpTitle.transform.Find("zuanshi").gameObject.SetActive(true);
			InputNm.gameObject.SetActive(true);
			m_ObjLvUpTitle.transform.Find("yiujingoumai").gameObject.SetActive(false);
		}

		// 显示容器清空
		EventParamListClear();

		float offset = m_ObjOneItem.transform.parent.Find("item2_pos").localPosition.y - m_ObjOneItem.transform.localPosition.y; 
		// Fund rows start at list index 1, so row i is placed (i - 1) * offset from the template
		// and m_UsedObj[k] pairs with m_FundInfoList[k + 1], here and in BtnFundClick and
		// FoundationAward.
		for (int i = 1; i < m_FundInfoList.Count; i++)
		{
			GameObject _Obj = createObj(m_ObjOneItem, "Fund" + i);
			m_UsedObj.Add(_Obj);
			SetFundObj(_Obj, m_FundInfoList[i]);
			_Obj.transform.localPosition = m_ObjOneItem.transform.localPosition + new Vector3(0, (i - 1) * offset , 0);
		}

		m_BtnGo = null;
		// While flag 39 + Group is unset, reachable levels show a disabled get button and higher
		// levels show weidacheng; once it is set, claimed levels show yilingqu and reachable ones
		// get an enabled button wired to BtnFundClick.
		for (int i = 0; i < m_UsedObj.Count; i++)
		{
			if (!PlayerData.GetFlagValueEx(39 + Group))
			{
				m_UsedObj[i].transform.Find("go").gameObject.SetActive(false);
				m_UsedObj[i].transform.Find("yilingqu").gameObject.SetActive(false);

				if (HeroWrapper.Player.level < m_FundInfoList[i+1].Level)
				{
					m_UsedObj[i].transform.Find("get").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("weidacheng").gameObject.SetActive(true);
				}
				else
				{
					m_UsedObj[i].transform.Find("weidacheng").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("get/get_btn").GetComponent<UIButton>().isEnabled = false;
				}
			}
			else
			{
				if (PlayerData.GetFlagByKeyAndId(99 + Group, m_FundInfoList[i+1].Level))
				{
					m_UsedObj[i].transform.Find("get").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("go").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("weidacheng").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("yilingqu").gameObject.SetActive(true);
				}
				else
				{
					m_UsedObj[i].transform.Find("go").gameObject.SetActive(false);
					m_UsedObj[i].transform.Find("yilingqu").gameObject.SetActive(false);

					if (HeroWrapper.Player.level < m_FundInfoList[i+1].Level)
					{
						m_UsedObj[i].transform.Find("get").gameObject.SetActive(false);
						m_UsedObj[i].transform.Find("weidacheng").gameObject.SetActive(true);
					}
					else
					{
						m_UsedObj[i].transform.Find("weidacheng").gameObject.SetActive(false);
						m_UsedObj[i].transform.Find("get/get_btn").GetComponent<UIButton>().isEnabled = true;
						UIEventListener.Get(m_UsedObj[i].transform.Find("get/get_btn").gameObject).onClick = BtnFundClick;
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the fund row's income, level text and icon; the icon and its frame always use item id
	/// 50003, the same id FoundationAward shows in its reward dialog.
	/// </summary>
	void SetFundObj(GameObject obj, tbl_FundInfo info)
	{
		UILabel DiamonNum = obj.transform.Find("100zuan").GetComponent<UILabel>();
		DiamonNum.pivot = UIWidget.Pivot.Left;
		DiamonNum.text = string.Format(GameData.GetLocalText("UI_Events", "Diamon"), info.Income);

		//添加名称
		UILabel name = obj.transform.Find("name").GetComponent<UILabel>();
		name.text = string.Format(GameData.GetLocalText("UI_Events", "limit_level"), info.Level);

		//设置图标
		UISprite Icon = obj.transform.Find("icon/icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(Icon, 50003);
		UISprite Frame = obj.transform.Find("icon/kuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(Frame, ItemWrapper.FindItemInfo(50003).Rare);
	}

	/// <summary>
	/// Unreceived rows come before received ones, and within each group rows go by ascending Param.
	/// </summary>
	static int SortFun(EventParam item1, EventParam item2)
	{
		if (item1._HaveReceive && (!item2._HaveReceive))
			return 1;
		if ((!item1._HaveReceive) && item2._HaveReceive)
			return -1;

		if (item1._Event.Param > item2._Event.Param)
			return 1;
		else if (item1._Event.Param < item2._Event.Param)
			return -1;

		return 0;
	}
	/// <summary>
	/// Fills a level-gift row: progress is player level over the row's Param, up to four reward
	/// icons, then one of yilingqu (received), get (level reached, counted off m_ObjMaxNum) or
	/// weidacheng. The m_ObjIndex row also shows go, stored in m_BtnGo for BtnClick. The early
	/// return leaves a row that already shows this index untouched.
	/// </summary>
	void SetLvGiftObj( GameObject obj , int index )
	{
		if (index == int.Parse(obj.name))
		{
			return;
		}
		obj.name = index.ToString();
		UILabel Name = obj.transform.Find("name").GetComponent<UILabel>();
		Name.text = m_EventParamList[ index ]._Event.Desc;

		UILabel Jindu = obj.transform.Find("jindu").GetComponent<UILabel>();
		Jindu.text = HeroWrapper.Player.level + "/" + m_EventParamList[ index ]._Event.Param;

		PELVATIA_MailItem[] rwList = m_EventParamList[ index ]._Event.Reward;

		// RewardList is rebuilt in slot order, so position b in it matches Reward[b], which
		// BtnPress relies on.
		m_EventParamList[ index ].RewardList.Clear();
		for (int i = 0; i < 4; i++)
		{
			GameObject Icon = obj.transform.Find("icon1/icon" + i).gameObject;
			if (i < rwList.Length)
			{
				int rwID = rwList[i].id;
				Icon.SetActive(true);

				GameObject jiahao = Icon.transform.Find("jiahao").gameObject;
				GameObject jianhao = Icon.transform.Find("jianhao").gameObject;
				jiahao.SetActive(false);
				jianhao.SetActive(false);

				UILabel sumlabel = Icon.transform.Find("num").GetComponent<UILabel>();
				sumlabel.text = "x" + rwList[i].count;

				UISprite iconBg = Icon.transform.Find("kuang").GetComponent<UISprite>();
				// IDs strictly between 10000 and 20000 take a rarity-0 frame; BtnPress sends the
				// same range to ShowSignInHeroTips.
				if (rwID > 10000 && rwID < 20000)
				{
					NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(iconBg, 0);
				}
				else
				{
					NGuiHelper.ChangeSmallFrameByID(iconBg, rwID, -1);
				}

				UISprite iconBk = Icon.transform.Find("di").GetComponent<UISprite>();
				NGuiHelper.ChangeIconBackground(iconBk, rwID);

				UISprite IconImage = Icon.transform.Find("icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(IconImage, rwID);
				NGuiHelper.CreateEventEffect(rwID, iconBg.gameObject);
				UIEventListener.Get(IconImage.gameObject).onPress = BtnPress;

				m_EventParamList[ index ].RewardList.Add(IconImage.gameObject);
			}
			else
			{
				Icon.SetActive(false);
			}
		}

		GameObject weiDaCheng = obj.transform.Find("weidacheng").gameObject;
		weiDaCheng.SetActive(false);

		GameObject GoObj = obj.transform.Find("go").gameObject;
		GoObj.SetActive(false);

		GameObject GetObj = obj.transform.Find("get").gameObject;
		GetObj.SetActive(false);

		bool haveReceive =  m_EventParamList[ index ]._HaveReceive;
		if (haveReceive)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			if (HeroWrapper.Player.level >= m_EventParamList[ index ]._Event.Param)
			{
				GetObj.SetActive(true);
				UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
				m_ObjMaxNum --;
			}
			else
			{
				weiDaCheng.SetActive(true);
			}
		}
		obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3( 0 , index * m_ObjHeight + m_DeltaHeight , 0 );
		m_EventParamList[ index ]._Item = obj;
		// On that row the go button replaces weidacheng; m_BtnGo holds the single go target that
		// BtnClick compares against.
		if (index == m_ObjIndex)
		{
			UILabel goLabel = obj.transform.Find("go/go_lbl").GetComponent<UILabel>();
			goLabel.text = GameData.GetLocalText("UI_Events", "Go");
			GameObject ObjGo = obj.transform.Find("go").gameObject;
			ObjGo.SetActive(true);
			m_BtnGo = ObjGo.transform.Find("go_btn").gameObject;
			UIEventListener.Get(m_BtnGo).onClick = BtnClick;
			weiDaCheng.SetActive(false);
		}
	}

	/// <summary>
	/// Same layout as SetLvGiftObj with two EndTime rules: the go row is marked only while
	/// SystemTime is at or before EndTime, and after EndTime a row whose Param is above flag map
	/// 126 keeps a disabled get button with the overtime text. This matches the post-EndTime test
	/// in CheckEvent.
	/// </summary>
	void SetLvGiftObj2(GameObject obj, int index)
	{
		if (index == int.Parse(obj.name))
		{
			return;
		}
		obj.name = index.ToString();
		UILabel Name = obj.transform.Find("name").GetComponent<UILabel>();
		Name.text = m_EventParamList[index]._Event.Desc;

		UILabel Jindu = obj.transform.Find("jindu").GetComponent<UILabel>();
		Jindu.text = HeroWrapper.Player.level + "/" + m_EventParamList[index]._Event.Param;

		PELVATIA_MailItem[] rwList = m_EventParamList[index]._Event.Reward;

		m_EventParamList[index].RewardList.Clear();
		for (int i = 0; i < 4; i++)
		{
			GameObject Icon = obj.transform.Find("icon1/icon" + i).gameObject;
			if (i < rwList.Length)
			{
				int rwID = rwList[i].id;
				Icon.SetActive(true);

				GameObject jiahao = Icon.transform.Find("jiahao").gameObject;
				GameObject jianhao = Icon.transform.Find("jianhao").gameObject;
				jiahao.SetActive(false);
				jianhao.SetActive(false);

				UILabel sumlabel = Icon.transform.Find("num").GetComponent<UILabel>();
				sumlabel.text = "x" + rwList[i].count;

				UISprite iconBg = Icon.transform.Find("kuang").GetComponent<UISprite>();
				if (rwID > 10000 && rwID < 20000)
				{
					NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(iconBg, 0);
				}
				else
				{
					NGuiHelper.ChangeSmallFrameByID(iconBg, rwID, -1);
				}

				UISprite iconBk = Icon.transform.Find("di").GetComponent<UISprite>();
				NGuiHelper.ChangeIconBackground(iconBk, rwID);

				UISprite IconImage = Icon.transform.Find("icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(IconImage, rwID);
				NGuiHelper.CreateEventEffect(rwID, iconBg.gameObject);
				UIEventListener.Get(IconImage.gameObject).onPress = BtnPress;

				m_EventParamList[index].RewardList.Add(IconImage.gameObject);
			}
			else
			{
				Icon.SetActive(false);
			}
		}

		GameObject weiDaCheng = obj.transform.Find("weidacheng").gameObject;
		weiDaCheng.SetActive(false);

		GameObject GoObj = obj.transform.Find("go").gameObject;
		GoObj.SetActive(false);

		GameObject GetObj = obj.transform.Find("get").gameObject;
		GetObj.SetActive(false);

		bool haveReceive = m_EventParamList[index]._HaveReceive;
		if (haveReceive)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			if (HeroWrapper.Player.level >= m_EventParamList[index]._Event.Param)
			{
				GetObj.SetActive(true);
				GetObj.transform.Find("get_btn").GetComponent<UIButton>().isEnabled = true;
				GetObj.transform.Find("get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Events", "reward");
				UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
				m_ObjMaxNum--;
			}
			else
			{
				weiDaCheng.SetActive(true);
			}
		}
		obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3(0, index * m_ObjHeight + m_DeltaHeight, 0);
		m_EventParamList[index]._Item = obj;
		// endtime comes from the current tab, so m_CurIndex must already be set, which
		// SetDataByIndex does before any row is built.
		long endtime = m_Events[m_CurIndex].EndTime;

		if (index == m_ObjIndex && (PlayerData.SystemTime <= endtime))
		{
			UILabel goLabel = obj.transform.Find("go/go_lbl").GetComponent<UILabel>();
			goLabel.text = GameData.GetLocalText("UI_Events", "Go");
			GameObject ObjGo = obj.transform.Find("go").gameObject;
			ObjGo.SetActive(true);
			m_BtnGo = ObjGo.transform.Find("go_btn").gameObject;
			UIEventListener.Get(m_BtnGo).onClick = BtnClick;
			weiDaCheng.SetActive(false);
		}
		else if (PlayerData.SystemTime > endtime && PlayerData.GetFlagMapByKey(126) < m_EventParamList[index]._Event.Param)
		{
			GetObj.transform.Find("get_btn").GetComponent<UIButton>().isEnabled = false;
			GetObj.transform.Find("get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Events", "overtime");
		}
	}

	/// <summary>
	/// Fills an exchange row from its EventEParam: the exchange record is looked up by Key, with
	/// the last match winning, progress is ExchangeCount over ExchangeLimit (0 without a record),
	/// and the icons list the consumed items followed by the rewards.
	/// </summary>
	void SetExChangeEventObj(GameObject obj, int index)
	{
		if (index == int.Parse(obj.name))
		{
			return;
		}
		obj.name = index.ToString();

		NTM_Exchange item = null;
		for (int i = 0; i < PlayerData.ExChangeEvents.Count; i++)
		{
			if (PlayerData.ExChangeEvents[i].Key == m_EventParamList[index]._EventEParam.Param.Key)
			{
				item = PlayerData.ExChangeEvents[i];
			}
		}

		UILabel Name = obj.transform.Find("name").GetComponent<UILabel>();
		// The condition's text template is formatted with ConditionParam.
		Name.text = string.Format(GameData.GetExChangeConditionByIndex(m_EventParamList[index]._EventEParam.Param.Condition).Content, m_EventParamList[index]._EventEParam.Param.ConditionParam);

		UILabel Jindu = obj.transform.Find("jindu").GetComponent<UILabel>();
		Jindu.text = item == null ? "0/" + m_EventParamList[index]._EventEParam.Param.ExchangeLimit : item.ExchangeCount + "/" + m_EventParamList[index]._EventEParam.Param.ExchangeLimit;
		
		List<PELVATIA_MailItem> list = new List<PELVATIA_MailItem>();
		PELVATIA_MailItem[] rewards = m_EventParamList[index]._EventEParam.Reward;

		for (int i = 0; i < m_EventParamList[index]._EventEParam.Param.ExchangeConsume.Length; i++)
		{
			list.Add(new PELVATIA_MailItem(m_EventParamList[index]._EventEParam.Param.ExchangeConsume[i][0], m_EventParamList[index]._EventEParam.Param.ExchangeConsume[i][1]));
		}
		for (int i = 0; i < rewards.Length; i++)
		{
			list.Add(rewards[i]);
		}
		PELVATIA_MailItem[] rwList = list.ToArray();
		// The combined consume-plus-reward list is stored in _Event.Reward so BtnPress can find
		// the item under a pressed slot; EventAward still reads the rewards from _EventEParam.
		m_EventParamList[index]._Event.Reward = rwList;

		m_EventParamList[index].RewardList.Clear();
		for (int i = 0; i < 4; i++)
		{
			GameObject Icon = obj.transform.Find("icon1/icon" + i).gameObject;
			if (i < rwList.Length)
			{
				int rwID = rwList[i].id;
				Icon.SetActive(true);

				GameObject jiahao = Icon.transform.Find("jiahao").gameObject;
				GameObject jianhao = Icon.transform.Find("jianhao").gameObject;
				jiahao.SetActive(false);
				jianhao.SetActive(false);

				UILabel sumlabel = Icon.transform.Find("num").GetComponent<UILabel>();
				sumlabel.text = "x" + rwList[i].count;

				// Marker example with two consumed items and two rewards (length 4, boundary 4 - 2
				// - 1 = 1): slot 0 gets jiahao, slot 1 jianhao, slot 2 jiahao, slot 3 none. With
				// no consumed items the boundary is -1, so every slot but the last gets jiahao.
				// Only four slots exist, so items past the fourth are not shown.
				if (i < rwList.Length - rewards.Length - 1)
				{
					jiahao.SetActive(true);
				}
				else if (i == rwList.Length - rewards.Length - 1)
				{
					jianhao.SetActive(true);
				}
				else if (i < rwList.Length - 1)
				{
					jiahao.SetActive(true);
				}

				UISprite iconBg = Icon.transform.Find("kuang").GetComponent<UISprite>();
				if (rwList[i].id > 10000 && rwList[i].id < 20000)
				{
					NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(iconBg, 0);
				}
				else
				{
					NGuiHelper.ChangeSmallFrameByID(iconBg, rwList[i].id, -1);
				}

				UISprite iconBk = Icon.transform.Find("di").GetComponent<UISprite>();
				NGuiHelper.ChangeIconBackground(iconBk, rwList[i].id);

				UISprite IconImage = Icon.transform.Find("icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(IconImage, rwID);
				NGuiHelper.CreateEventEffect(rwID, iconBg.gameObject);

				IconImage.gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView;

				UIEventListener.Get(IconImage.gameObject).onPress = BtnPress;

				m_EventParamList[index].RewardList.Add(IconImage.gameObject);
			}
			else
			{
				Icon.SetActive(false);
			}
		}

		GameObject weiDaCheng = obj.transform.Find("weidacheng").gameObject;
		weiDaCheng.SetActive(false);

		GameObject GoObj = obj.transform.Find("go").gameObject;
		GoObj.SetActive(false);

		GameObject GetObj = obj.transform.Find("get").gameObject;
		GetObj.SetActive(false);

		GameObject btn = GetObj.transform.Find("get_btn").gameObject;
		UIEventListener.Get(btn).onClick = BtnClick;

		// A row is finished once its count reaches ExchangeLimit; without a record it is never
		// finished.
		bool isLimited = (item == null ? false : item.ExchangeCount >= m_EventParamList[index]._EventEParam.Param.ExchangeLimit);

		if (m_EventParamList[index]._EventEParam.Param.ExchangeConsume.Length > 0)
		{
			GetObj.transform.Find("get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Events", "exchange");
		}
		else
		{
			GetObj.transform.Find("get_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Events", "reward");
		}

		if (isLimited)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			GetObj.SetActive(true);

			// The claim button needs the record's Param to reach ConditionParam, except under the
			// AlwaysTime condition, where it is always offered; with no record and any other
			// condition, weidacheng shows.
			bool canGet = item == null ? false : item.Param >= m_EventParamList[index]._EventEParam.Param.ConditionParam;
			if (m_EventParamList[index]._EventEParam.Param.Condition == (int)EExchangeCondition.AlwaysTime)
			{
				canGet = true;
			}
			GetObj.SetActive(canGet);
			weiDaCheng.SetActive( !canGet );
		}

		obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3(0, index * m_ObjHeight + m_DeltaHeight, 0);
		m_EventParamList[index]._Item = obj;
	}
	
	/// <summary>
	/// Fills a row for the three recharge-style types. Recharge rows show no progress and become
	/// claimable when flag key EventIndex * 10 holds the row's Param; cumulative recharge and
	/// consumption compare flag map EventIndex with Param. Unreceived rows that are not claimable
	/// show go, except consumption rows, which show weidacheng.
	/// </summary>
	void SetRechargeObj( GameObject obj , int index )
	{
		if (index == int.Parse(obj.name))
		{
			return;
		}
		obj.name = index.ToString();
		UILabel Name = obj.transform.Find("name").GetComponent<UILabel>();
		Name.text = m_EventParamList[ index ]._Event.Desc;

		UILabel Jindu = obj.transform.Find("jindu").GetComponent<UILabel>();
		if (CE_EventAType.Recharge == (CE_EventAType)m_Events[m_CurIndex].EventID)
		{
			Jindu.text = string.Empty;
		}
		else
		{
			Jindu.text = PlayerData.GetFlagMapByKey( m_Events[m_CurIndex].EventIndex ) + "/" + m_EventParamList[ index ]._Event.Param;
		}

		PELVATIA_MailItem[] rwList = m_EventParamList[ index ]._Event.Reward;

		m_EventParamList[ index ].RewardList.Clear();
		for (int i = 0; i < 4; i++)
		{
			GameObject Icon = obj.transform.Find("icon1/icon" + i).gameObject;
			if (i < rwList.Length)
			{
				int rwID = rwList[i].id;
				Icon.SetActive(true);

				GameObject jiahao = Icon.transform.Find("jiahao").gameObject;
				GameObject jianhao = Icon.transform.Find("jianhao").gameObject;
				jiahao.SetActive(false);
				jianhao.SetActive(false);

				UILabel sumlabel = Icon.transform.Find("num").GetComponent<UILabel>();
				sumlabel.text = "x" + rwList[i].count;

				UISprite iconBg = Icon.transform.Find("kuang").GetComponent<UISprite>();
				if (rwList[i].id > 10000 && rwList[i].id < 20000)
				{
					NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(iconBg, 0);
				}
				else
				{
					NGuiHelper.ChangeSmallFrameByID(iconBg, rwList[i].id, -1);
				}

				UISprite iconBk = Icon.transform.Find("di").GetComponent<UISprite>();
				NGuiHelper.ChangeIconBackground(iconBk, rwID);

				UISprite IconImage = Icon.transform.Find("icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(IconImage, rwID);
				NGuiHelper.CreateEventEffect(rwID, iconBg.gameObject);
				IconImage.gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView;

				UIEventListener.Get(IconImage.gameObject).onPress = BtnPress;

				m_EventParamList[ index ].RewardList.Add(IconImage.gameObject);
			}
			else
			{
				Icon.SetActive(false);
			}
		}

		GameObject weiDaCheng = obj.transform.Find("weidacheng").gameObject;
		weiDaCheng.SetActive(false);

		GameObject GoObj = obj.transform.Find("go").gameObject;
		GoObj.SetActive(false);

		GameObject GetObj = obj.transform.Find("get").gameObject;
		GetObj.SetActive(false);

		bool haveReceive =  m_EventParamList[ index ]._HaveReceive;
		if (haveReceive)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			if (m_Events[m_CurIndex].EventID == (int)CE_EventAType.Recharge && PlayerData.GetFlagByKeyAndId(m_Events[m_CurIndex].EventIndex * 10, m_EventParamList[ index ]._Event.Param))
			{
				GetObj.SetActive(true);
				UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
			}
			else if (m_Events[m_CurIndex].EventID == (int)CE_EventAType.CumulativeRecharge && PlayerData.GetFlagMapByKey(m_Events[m_CurIndex].EventIndex) >= m_EventParamList[ index ]._Event.Param)
			{
				GetObj.SetActive(true);
				UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
			}
			else if (m_Events[m_CurIndex].EventID == (int)CE_EventAType.CumulativeConsumption)
			{
				if (PlayerData.GetFlagMapByKey(m_Events[m_CurIndex].EventIndex) >= m_EventParamList[index]._Event.Param)
				{
					GetObj.SetActive(true);
					UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
				}
				else
				{
					weiDaCheng.SetActive(true);
				}
			}
			else 
			{
				// This go_btn is not m_BtnGo; BtnClick finds it through its row loop and opens the
				// recharge UI only for the two recharge types.
				GoObj.SetActive(true);
				UIEventListener.Get(GoObj.transform.Find("go_btn").gameObject).onClick = BtnClick;
			}
		}
		obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3( 0 , index * m_ObjHeight + m_DeltaHeight , 0 );
		m_EventParamList[ index ]._Item = obj;
	}

	/// <summary>
	/// Seven-day rows compare flag map EventIndex with each row's Param for both the progress text
	/// and the claim button; claimable rows are counted off m_ObjMaxNum.
	/// </summary>
	void SetSevenDayObj( GameObject obj , int index )
	{
		if (index == int.Parse(obj.name))
		{
			return;
		}
		obj.name = index.ToString();
		UILabel Name = obj.transform.Find("name").GetComponent<UILabel>();
		Name.text = m_EventParamList[ index ]._Event.Desc;

		UILabel Jindu = obj.transform.Find("jindu").GetComponent<UILabel>();
		Jindu.text = PlayerData.GetFlagMapByKey( m_Events[m_CurIndex].EventIndex ) + "/" + m_EventParamList[ index ]._Event.Param;

		PELVATIA_MailItem[] rwList = m_EventParamList[ index ]._Event.Reward;

		m_EventParamList[ index ].RewardList.Clear();
		for (int i = 0; i < 4; i++)
		{
			GameObject Icon = obj.transform.Find("icon1/icon" + i).gameObject;
			if (i < rwList.Length)
			{
				int rwID = rwList[i].id;
				Icon.SetActive(true);

				GameObject jiahao = Icon.transform.Find("jiahao").gameObject;
				GameObject jianhao = Icon.transform.Find("jianhao").gameObject;
				jiahao.SetActive(false);
				jianhao.SetActive(false);

				UILabel sumlabel = Icon.transform.Find("num").GetComponent<UILabel>();
				sumlabel.text = "x" + rwList[i].count;

				UISprite iconBg = Icon.transform.Find("kuang").GetComponent<UISprite>();
				if (rwList[i].id > 10000 && rwList[i].id < 20000)
				{
					NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(iconBg, 0);
				}
				else
				{
					NGuiHelper.ChangeSmallFrameByID(iconBg, rwList[i].id, -1);
				}

				UISprite iconBk = Icon.transform.Find("di").GetComponent<UISprite>();
				NGuiHelper.ChangeIconBackground(iconBk, rwID);

				UISprite IconImage = Icon.transform.Find("icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(IconImage, rwID);
				NGuiHelper.CreateEventEffect(rwID, iconBg.gameObject);
				UIEventListener.Get(IconImage.gameObject).onPress = BtnPress;

				m_EventParamList[ index ].RewardList.Add(IconImage.gameObject);
			}
			else
			{
				Icon.SetActive(false);
			}
		}

		GameObject goObj = obj.transform.Find("go").gameObject;
		goObj.SetActive(false);

		GameObject weiDaCheng = obj.transform.Find("weidacheng").gameObject;
		weiDaCheng.SetActive(false);

		GameObject GetObj = obj.transform.Find("get").gameObject;
		GetObj.SetActive(false);

		bool haveReceive =  m_EventParamList[ index ]._HaveReceive;
		if (haveReceive)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			if (PlayerData.GetFlagMapByKey(m_Events[m_CurIndex].EventIndex) >= m_EventParamList[ index ]._Event.Param)
			{
				GetObj.SetActive(true);
				UIEventListener.Get(GetObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
				m_ObjMaxNum --;
			}
			else
			{
				weiDaCheng.SetActive(true);
			}
		}
		obj.transform.localPosition = m_ObjItems.transform.localPosition + new Vector3( 0 , index * m_ObjHeight + m_DeltaHeight , 0 );
		m_EventParamList[ index ]._Item = obj;
	}

	/// <summary>
	/// Destroys the previous page's rows and empties both lists; it must run before new rows are
	/// built, since m_UsedObj's count sets the scroll range and the fund loops index m_UsedObj
	/// alongside m_FundInfoList. Destroy takes effect at the end of the frame, but the list entries
	/// are dropped at once.
	/// </summary>
	void EventParamListClear()
	{
		for (int i = 0; i < m_UsedObj.Count; i++)
		{
			Destroy(m_UsedObj[i]);
		}
		m_EventParamList.Clear();
		m_UsedObj.Clear();
	}

	/// <summary>
	/// On press, finds the row whose RewardList holds the pressed icon; b is its slot, so Reward[b]
	/// is the pressed item. The row index is read back from the row's name, set by the setters to
	/// its m_EventParamList index. On release every tip closes.
	/// </summary>
	void BtnPress( GameObject obj , bool state )
	{
		Debug.Log(obj.name);
		if (state)
		{
			for (int a = 0; a < m_EventParamList.Count; a++)
			{
				for (int b = 0; b < m_EventParamList[a].RewardList.Count; b++)
				{
					if (m_EventParamList[a]._Item != null && m_EventParamList[a].RewardList[b] == obj)
					{
						PicTipsBgType tipsType = PicTipsBgType.VerticalBottomRight;
						Vector3 relPosition = new Vector3( 0 , -30 , 0 );
						int i = int.Parse(m_EventParamList[a]._Item.name);
						int id = m_EventParamList[i]._Event.Reward[b].id;

						// 装备、英雄使用 不同的回调
						if (id > 10000 && id < 20000)
						{
							UI_PicTips.ShowSignInHeroTips( obj , id , string.Empty , tipsType , relPosition);
						}
						else
						{
							UI_PicTips.ShowSimpleTips( obj , id , m_EventParamList[i]._Event.Reward[b].count , tipsType , relPosition );
						}
						
						// Saving the clip offset arms the check in Update: for a tip opened at
						// -40, scrolling to -50 moves more than 5 and closes it. An offset of 20
						// or more stays outside the range Update checks.
						m_TipsHeight = m_ScrollView.GetComponent<UIPanel>().clipOffset.y;
						return;
					}
				}
			}
		}
		else
		{
			UI_PicTips.OffAllTips();
			m_TipsHeight = 99;
		}
	}

	/// <summary>
	/// Handles fund row buttons: get_btn on m_UsedObj[i] claims level m_FundInfoList[i + 1]. The go
	/// branch needs m_BtnGo, which SetDataByIndex and SetFundContent set to null when a fund page
	/// is built.
	/// </summary>
	void BtnFundClick( GameObject obj )
	{
		if (m_BtnGo != null && obj == m_BtnGo)
		{
			Debug.Log("Btn Go");
			StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(), delegate() {
				UIManager.GetBattleChooseUINew();
				UIManager.DestroyEvents();
			}, null));
			return;
		}
		for (int i = 0; i < m_UsedObj.Count; i++)
		{
			if (obj == m_UsedObj[i].transform.Find("get/get_btn").gameObject)
			{
				Debug.Log("get_btn" + i);
				FoundationAward(m_FundInfoList[i + 1]);
				return;
			}
		}
	}
	
	/// <summary>
	/// Shared click handler; it checks, in order, the back button, the fund-buy button, m_BtnGo,
	/// tab buttons named btn and finally each row's get and go buttons. Every branch returns, so an
	/// object matched early never reaches the row loop.
	/// </summary>
	void BtnClick( GameObject obj )
	{
		if(obj == m_BtnBack)
		{
			Debug.Log("Back");
			returnBack();
			return;
		}
		if (obj == m_BtnFundBuy)
		{
			Debug.Log("m_BtnFundBuy");
			// m_CurFundGroup 1 or 2 becomes type 0 or 1 for the server; 0 means no fund page, and
			// the click does nothing.
			if (m_CurFundGroup > 0)
			{
				BuyFoundation(m_CurFundGroup - 1);
			}
			return;
		}
		if (m_BtnGo != null && obj == m_BtnGo)
		{
			Debug.Log("Btn Go");
			if (CheckOverTips())
			{
				StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(), delegate() {
					UIManager.GetBattleChooseUINew();
					UIManager.DestroyEvents();
				}, null));
				
			}
			return;
		}
		// Tab buttons are matched by reference against m_BtnList, whose order follows m_Events, so
		// i is the tab index.
		if (obj.name.Equals("btn"))
		{
			for (int i = 0; i < m_BtnList.Count; i++)
			{
				if (obj == m_BtnList[i])
				{
					Debug.Log("Btn" + i);
					SetDataByIndex(i);
					return;
				}
			}
			return;
		}
		for (int i = 0; i < m_EventParamList.Count; i++)
		{
			if (m_EventParamList[i]._Item != null)
			{
				if (obj == m_EventParamList[ i ]._Item.transform.Find("get/get_btn").gameObject)
				{
					Debug.Log("Btn Get" + i);
					if (CheckOverTips())
					{
						// index is parsed from the row's name and equals i; consumed item counts
						// are checked locally first, so a short exchange shows a hint and sends no
						// request.
						int index = int.Parse(m_EventParamList[ i ]._Item.name);
						if (m_EventParamList[i]._EventEParam != null && m_EventParamList[i]._EventEParam.Param.ExchangeConsume.Length > 0)
						{
							for (int ind = 0; ind < m_EventParamList[i]._EventEParam.Param.ExchangeConsume.Length; ind++)
							{
								int itemID = m_EventParamList[i]._EventEParam.Param.ExchangeConsume[ind][0];
								int	rNum = m_EventParamList[i]._EventEParam.Param.ExchangeConsume[ind][1];

								if (ItemWrapper.GetItemCount(itemID) < rNum)
								{
									UI_Tips.MessageHint(null , GameData.GetLocalText("UI_Events", "ItemNotenough"));
									return;
								}
							}
						}
						EventAward( m_Events[ m_CurIndex ].EventIndex , m_EventParamList[ index ] );
					}
					return;
				}
				if (obj == m_EventParamList[ i ]._Item.transform.Find("go/go_btn").gameObject)
				{
					Debug.Log("Btn Go" + i);
					// The row go button needs the event still running and the recharge system
					// open, and acts only on Recharge and CumulativeRecharge pages; UI_Events is
					// registered as the last UI before both panels are destroyed.
					if (CheckOverTips() && GameData.GetSystemIsOpen< UI_Recharge >(-1))
					{
						if (m_Events[ m_CurIndex ].EventID == (int)CE_EventAType.Recharge || m_Events[ m_CurIndex ].EventID == (int)CE_EventAType.CumulativeRecharge)
						{
							StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate() {
								UI_Recharge.SetReturnFlag(false);
								UIManager.GetRecharge().InitData(1);
								UIManager.AddLastUI< UI_Events >();
								UIManager.DestroyMainUI();
								UIManager.DestroyEvents();
							}, null));
						}
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Shows the event_over hint and returns false once SystemTime is past the current event's
	/// EndTime; EventID 23 always passes, as its rows deal with EndTime in SetLvGiftObj2.
	/// </summary>
	bool CheckOverTips()
	{
		if (m_Events[m_CurIndex].EventID == 23)
		{
			return true;
		}
		long diff = m_Events[m_CurIndex].EndTime - PlayerData.SystemTime;
		if (diff < 0)
		{
			UI_Tips.MessageHint( null , GameData.GetLocalText("UI_Events", "event_over"));
			return false;
		}
		return true;
	}

	void Start()
	{
		UIManager.SetDepth( m_ScrollView.gameObject );
		UIManager.SetDepth( m_BtnScrollView.gameObject );
	}
	
	/// <summary>
	/// Each frame: re-registers the escape handler, moves the bar to follow the scroll position,
	/// closes a reward tip once the list scrolls away from where it opened, and refreshes the
	/// current event's countdown.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback< UI_Events >( delegate() {
			returnBack();
		} );
		// 滚动条 -》 进度条
		if (m_uiScrvMaxOffset > 0f)
		{
			float nY = m_ScrollView.transform.GetComponent<UIPanel>().clipOffset.y;
			// Bar example: with m_uiScrvMaxOffset 260 and clip offset -130, nST is 0.5 and the bar
			// sits at 200 - 190 = 10; offsets beyond the range clamp to 200 at the top and -180 at
			// the bottom.
			float nST = Mathf.Max( 0.0f , Mathf.Min( -nY / m_uiScrvMaxOffset , 1f ) );
			m_SprBar.transform.localPosition = new Vector3( 0f , 200f - 380f * nST , 0f );
		}

		if (m_TipsHeight < 20)
		{
		
			float clipY = m_ScrollView.transform.GetComponent<UIPanel>().clipOffset.y;
			if (Mathf.Abs(clipY - m_TipsHeight) > 5)
			{
				UI_PicTips.OffAllTips();
				m_TipsHeight = 99;
			}
		}
		
		// The countdown label is written even while the title block is hidden, as on fund pages;
		// for events lasting a year or more it is left as it is.
		if (m_Events.Count > 0 && m_CurIndex >= 0)
		{
			UILabel lbltimes = m_ObjTitle.transform.Find("time/jiezhishijian_wenzi").GetComponent<UILabel>();
			if ((m_Events[m_CurIndex].EndTime - m_Events[m_CurIndex].StartTime) / 60 / 60 / 1000 / 24 / 365 < 1)
			{
				lbltimes.color = new Color(0.9176470588235294f, 0.0f, 0.0f);
				long diff = m_Events[m_CurIndex].EndTime - PlayerData.SystemTime;
				if (diff > 0)
				{
					lbltimes.text = GlobalTools.FormatTime(diff);
				}
				else
				{
					lbltimes.text = GameData.GetLocalText("UI_Events", "event_over");
				}
			}
		}
	}

	/// <summary>
	/// Claims one row: exchange events send the entry's Key, others send the row's Param, under the
	/// event index. On success the reward dialog opens, item changes are applied, and then either
	/// the exchange count is incremented and the row refreshed, or the claimed flag (index, Param)
	/// is set, the flag CheckEvent and SetContentByIndex read. Server errors are only logged.
	/// </summary>
	void EventAward( int index , EventParam EventParam)
	{
		HttpCmd cmd;
		if ((CE_EventType)m_Events[m_CurIndex].EventID == CE_EventType.ExChange)
		{
			cmd = HttpCmd.CmdEventAward( index , EventParam._EventEParam.Param.Key);
		}
		else
		{
			cmd = HttpCmd.CmdEventAward( index , EventParam._Event.Param);
		}
		
		StartCoroutine(HttpBase.SendMsg(cmd ,  delegate( HttpResult ret , string strJson ){
			Debug.Log("EventAward: " + strJson);
			if( ret == HttpResult.Success )
			{
				PELVATIA_EventAward response = GameJson.ToObject< PELVATIA_EventAward >( strJson );
				if( response.rt == (int)HttpResult.Success)
				{
					// The hero lookup runs before PlayerData.UpdateItemChange applies this
					// response, so it reflects the state before the award; a null result makes the
					// animation use the table's InitStar, otherwise NewHero.Star.
					NTM_Hero NewHero = null;
					if (response.Heros.Length > 0)
					{
						NewHero = HeroWrapper.GetHeroByID(response.Heros[0]);
					}
					bool bNewHero = NewHero == null?true:false;
					StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate() {
						UI_MissionDialog MissionDialog = UIManager.GetMissionDialog();
						int[] Type;
						int[] Num;

						// For exchange events the dialog lists only the rewards, not the consumed
						// items that SetExChangeEventObj shows in the row.
						if ((CE_EventType)m_Events[m_CurIndex].EventID == CE_EventType.ExChange)
						{
							Type = new int[EventParam._EventEParam.Reward.Length];
							Num = new int[EventParam._EventEParam.Reward.Length];
						}
						else
						{
							Type = new int[EventParam._Event.Reward.Length];
							Num = new int[EventParam._Event.Reward.Length];
						}

						if ((CE_EventType)m_Events[m_CurIndex].EventID == CE_EventType.ExChange)
						{
							for (int i = 0; i < EventParam._EventEParam.Reward.Length; i++)
							{
								Type[i] = EventParam._EventEParam.Reward[i].id;
								Num[i] = EventParam._EventEParam.Reward[i].count;
							}
						}
						else
						{
							for (int i = 0; i < EventParam._Event.Reward.Length; i++)
							{
								Type[i] = EventParam._Event.Reward[i].id;
								Num[i] = EventParam._Event.Reward[i].count;
							}
						}
						// _HaveReceive is set inside the dialog's load callback, not when the
						// response arrives.
						EventParam._HaveReceive = true;

						MissionDialog.InitData(Type , Num , GameData.GetLocalText("UI_DailyAwardGet", "GetAward") );
						UICommon.SetUILayerCurtain( MissionDialog.gameObject );

						// 新英雄PUB动画播放
						iAction.AddActionCallbackDelay( MissionDialog.gameObject , 0.5f , delegate () {
							// Half a second after the dialog opens, if the response names heroes,
							// the dialog is closed and the pub animation plays for the first one.
							if (response.Heros.Length > 0)
							{
								List<string> reslist = UI_PubsBg.GetResName();
								reslist.AddRange(UI_PubsBackground.GetResName());
								StartCoroutine( UICommon.LoadUIRes( reslist , delegate () {
									UIManager.DestroyMissionDialog();
									UIManager.GetPubsBg().initData(null);
									
									tbl_HeroInfo info = HeroWrapper.FindHeroInfo( response.Heros[0] );;
									if( bNewHero )
									{
										UI_PubsBg.PlayAnim2( response.Heros[0] , info.InitStar , false , 0 , null , false , false );
									}
									else
									{
										UI_PubsBg.PlayAnim2( response.Heros[0] , NewHero.Star , true , 0 , null , false , false );
									}
								}));
							}
						});
					}));

					PlayerData.UpdateItemChange( response.ItemChange , strJson );

					if ((CE_EventType)m_Events[m_CurIndex].EventID == CE_EventType.ExChange)
					{
						// The count is incremented locally, then the record is found again by Key
						// to refresh the progress text and hide get once the limit is reached.
						PlayerData.AddExChangeTimes(EventParam._EventEParam.Param.Key);
						NTM_Exchange item = null;
						for (int i = 0; i < PlayerData.ExChangeEvents.Count; i++)
						{
							if (PlayerData.ExChangeEvents[i].Key == EventParam._EventEParam.Param.Key)
							{
								item = PlayerData.ExChangeEvents[i];
							}
						}

						bool isLimited = (item == null ? false : item.ExchangeCount >= EventParam._EventEParam.Param.ExchangeLimit);
						UILabel Jindu = EventParam._Item.transform.Find("jindu").GetComponent<UILabel>();
						Jindu.text = item.ExchangeCount + "/" + EventParam._EventEParam.Param.ExchangeLimit;

						if (isLimited)
						{
							EventParam._Item.transform.Find("yilingqu").gameObject.SetActive(true);
							EventParam._Item.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
							EventParam._Item.transform.Find("get").gameObject.SetActive(false);
						}
					}
					else
					{
						// The same key and id that CheckEvent and SetContentByIndex read, so the
						// row stays marked as received after the next rebuild.
						PlayerData.SetFlagByKeyAndId( index , EventParam._Event.Param);
						EventParam._Item.transform.Find("yilingqu").gameObject.SetActive(true);
						EventParam._Item.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
						EventParam._Item.transform.Find("get").gameObject.SetActive(false);
					}
				}
				else
				{
					Debug.Log( response.err );
				}
			}
		} , 0 , 6f));
	}

	/// <summary>
	/// Resets the static tab index so the next opening starts at the first tab, then closes the
	/// panel.
	/// </summary>
	void returnBack()
	{
		m_CurIndex = 0;
		// 关闭界面
		UIManager.DestroyEvents();
	}

	/// <summary>
	/// type is the group minus one. The VIP level and diamonds are checked against the group's
	/// first fund row before sending; on success flag 40 + type is set, the flag SetFundContent
	/// reads as 39 + Group, and the page is redrawn.
	/// </summary>
	void BuyFoundation(int type)
	{
		if (PlayerData.VipLevel < m_FundInfoList[0].VIP)
		{
			UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Events", "need_vip"), m_FundInfoList[0].VIP));
		}
		else if (PlayerData.Diamond < m_FundInfoList[ 0 ].Input)
		{
			// 钻石不足直接定向到充值界面
			UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
		}
		else
		{
			HttpCmd cmd = HttpCmd.CmdBuyFoundation(type);
		
			StartCoroutine(HttpBase.SendMsg(cmd ,  delegate( HttpResult ret , string strJson ){
				Debug.Log("BuyFoundation: " + strJson);
				if( ret == HttpResult.Success )
				{
					PELVATIA_EventAward response = GameJson.ToObject< PELVATIA_EventAward >( strJson );
					if( response.rt == (int)HttpResult.Success)
					{
						PlayerData.UpdateItemChange( response.ItemChange , strJson );
						PlayerData.SetFlagValueEx(40 + type, true);
						SetDataByIndex(m_CurIndex);
					}
					else
					{
						Debug.Log( response.err );
					}
				}
			} , 0 , 6f));
		}
	}

	/// <summary>
	/// Claims one fund level for the current group; on success sets key 100 + type, equal to the 99
	/// + Group key read by CheckFund, SetFundContent and IsCanGetAward (group 2: type 1, key 101),
	/// marks the matching row and shows a dialog with Income of item 50003.
	/// </summary>
	void FoundationAward(tbl_FundInfo info)
	{
		int type = m_CurFundGroup - 1;
		int level = info.Level;
		Debug.Log("type: " + type + "   lv:" + level);
		HttpCmd cmd = HttpCmd.CmdFoundationAward(type, level);
		
		StartCoroutine(HttpBase.SendMsg(cmd ,  delegate( HttpResult ret , string strJson ){
			Debug.Log("FoundationAward: " + strJson);
			if( ret == HttpResult.Success )
			{
				PELVATIA_CommonItem response = GameJson.ToObject< PELVATIA_CommonItem >( strJson );
				if( response.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange( response.ItemChange , strJson );
					PlayerData.SetFlagByKeyAndId(100 + type, level);
					for (int i = 0; i < m_UsedObj.Count; i++)
					{
						// Rows are matched by Level through the m_UsedObj[i] to m_FundInfoList[i +
						// 1] pairing, and only the first match is updated.
						if (m_FundInfoList[i + 1].Level == level)
						{
							m_UsedObj[i].transform.Find("get").gameObject.SetActive(false);
							m_UsedObj[i].transform.Find("go").gameObject.SetActive(false);
							m_UsedObj[i].transform.Find("yilingqu").gameObject.SetActive(true);
							break;
						}
					}

					StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate() {
						List<int> Type = new List<int>();
						Type.Add(50003);
						List<int> Num = new List<int>();
						Num.Add(info.Income);

						UI_MissionDialog MissionDialog = UIManager.GetMissionDialog();
						MissionDialog.InitData(Type , Num , GameData.GetLocalText("UI_Arena", "GetReward"));
						NGuiHelper.NGuiPopup(MissionDialog.gameObject);
					}));
				}
				else
				{
					Debug.Log( response.err );
				}
			}
		} , 0 , 6f));
	}

	// 是否可领取 此函数用在UI_Events.cs以外，所以设为static
	public static bool IsCanGetAward( int EventIndex )
	{
		// Indices 100 and 101 map to fund groups 1 and 2 and need flag 39 + group set plus a
		// reached, unclaimed level; other indices are looked up in EventsA by type, then among the
		// EventsE exchange entries, and anything else returns false.
		if (EventIndex == 101 || EventIndex == 100)
		{
			int flagE = EventIndex - 99;
			if (CheckFund(flagE) && PlayerData.GetFlagValueEx(39 + flagE))
			{
				List<tbl_FundInfo> infoList = GameData.GetFundInfoListByGroup(flagE);
				for (int i = 1; i < infoList.Count; i++)
				{
					if (HeroWrapper.Player.level >= infoList[i].Level && !PlayerData.GetFlagByKeyAndId(99 + flagE, infoList[i].Level))
					{
						return true;
					}
				}
			}
			return false;
		}

		for (int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if ( PlayerData.EventsA[i].EventIndex == EventIndex )
			{
				if ((int)CE_EventAType.LevelGift == PlayerData.EventsA[i].EventID)
				{
					for (int k = 0; k < PlayerData.EventsA[i].Param.Length; k++)
					{
						bool haveAward = PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[k].Param);
						if (!haveAward && HeroWrapper.Player.level >= PlayerData.EventsA[i].Param[k].Param)
						{
							return true;
						}
					}
				}
				else if ((int)CE_EventAType.SevenDayLogin == PlayerData.EventsA[i].EventID)
				{
					{
						for (int k = 0; k < PlayerData.EventsA[i].Param.Length; k++)
						{
							bool haveAward = PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[k].Param);
							// The flag map value plus one is compared, so a value of 3 already
							// admits Param 4.
							if (!haveAward && PlayerData.GetFlagMapByKey(PlayerData.EventsA[i].EventIndex) + 1 >= PlayerData.EventsA[i].Param[k].Param)
							{
								return true;
							}
						}
					}
				}
				else if ((int)CE_EventAType.Recharge == PlayerData.EventsA[i].EventID)
				{
					for (int k = 0; k < PlayerData.EventsA[i].Param.Length; k++)
					{
						bool haveAward = PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[k].Param);
						// Claimable means the EventIndex * 10 flag holds this Param, the same test
						// SetRechargeObj uses.
						if (!haveAward && PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex * 10, PlayerData.EventsA[i].Param[k].Param))
						{
							return true;
						}
					}
				}
				else if ((int)CE_EventAType.CumulativeRecharge == PlayerData.EventsA[i].EventID || (int)CE_EventAType.CumulativeConsumption == PlayerData.EventsA[i].EventID)
				{
					for (int k = 0; k < PlayerData.EventsA[i].Param.Length; k++)
					{
						bool haveAward = PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[k].Param);
						if (!haveAward && PlayerData.GetFlagMapByKey(PlayerData.EventsA[i].EventIndex) >= PlayerData.EventsA[i].Param[k].Param)
						{
							return true;
						}
					}
				}
                else if ((int)CE_EventAType.SelfCreatNDLvGift == PlayerData.EventsA[i].EventID)
                {
                    for (int k = 0; k < PlayerData.EventsA[i].Param.Length; k++)
                    {
                        bool haveAward = PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[k].Param);

						// Uses flag map 126 rather than the player's level, as CheckEvent does
						// after EndTime.
						bool is111Ready = PlayerData.GetFlagMapByKey(126) >= PlayerData.EventsA[i].Param[k].Param;
						if ( !haveAward && is111Ready )
						{
							return true;
						}
                    }
                }
			}
		}
		// Exchange entries follow the same record lookup, limit and AlwaysTime rules as
		// SetExChangeEventObj.
		for (int j = 0; j < PlayerData.EventsE.Length; j++)
		{
			if ((int)CE_EventType.ExChange == PlayerData.EventsE[j].EventID && EventIndex == PlayerData.EventsE[j].EventIndex)
			{
				for (int k = 0; k < PlayerData.EventsE[j].Param.Length; k++)
				{
					NTM_EventParamE param = PlayerData.EventsE[j].Param[k];

					NTM_Exchange item = null;
					for (int i = 0; i < PlayerData.ExChangeEvents.Count; i++)
					{
						if (PlayerData.ExChangeEvents[i].Key == param.Param.Key)
						{
							item = PlayerData.ExChangeEvents[i];
						}
					}

					bool isLimited = (item == null ? false : item.ExchangeCount >= param.Param.ExchangeLimit);
					bool canGet = item == null ? false : item.Param >= param.Param.ConditionParam;

					if (param.Param.Condition == (int)EExchangeCondition.AlwaysTime)
					{
						canGet = true;
					}
					if (!isLimited && canGet)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

}
