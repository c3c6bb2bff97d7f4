/*
 * Shows the rewards of the event whose EventID is 17 and whose time window contains
 * PlayerData.SystemTime, with one copy of a hidden template item for each entry of the event's
 * Param[0].Reward. Pressing an item shows a tip for that reward and releasing hides all tips. The
 * second button opens the recharge screen and closes this panel and the main UI. Static helpers
 * let other code find the active event, ask whether its claim flag is still unset, and grant the
 * rewards once s_CurReChargeNum reaches the threshold in Param[0].Param.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BigEvent : MonoBehaviour {

	private GameObject m_BtnBack = null ;
	
	private GameObject m_BtnRefer = null;
	
	private NTM_EventA m_Event = null;
	
	private GameObject m_Item = null;
	
	private List<GameObject> m_ItemList = new List<GameObject>();
	
	/// <summary>
	/// Compared with the threshold in GetBigEventReward and set back to 0 when the rewards are
	/// granted.
	/// </summary>
	public static float s_CurReChargeNum = 0;

	/// <summary>
	/// Cleared after the first Start, and nothing here sets it back to true.
	/// </summary>
	public static bool s_IsFirstShow = true;
	#region 读取资源
	public static List<string> GetResName()
	{
		return new List<string>{"MainUI/" + "UI_BigEvent"};
	}
	#endregion

	/// <summary>
	/// Loads the new-hero UI through UIManager's coroutine host, because coroutines on this
	/// component stop when it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(UI_NewHero.IsShowNewHeroUI())
		{
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_NewHero.GetResName(), ()=>{
				UIManager.GetNewHero().Init();
			}));
		}

		UIManager.RemoveDict<UI_BigEvent>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);
		
		m_BtnBack = transform.Find("X").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		
		m_BtnRefer = transform.Find("btn4").gameObject;
		UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
		
		m_Item = transform.Find("dahong").gameObject;
		// The template stays hidden so that only its positioned copies are visible.
		m_Item.SetActive(false);
	}
	
	void Start()
	{
		InitData();
		s_IsFirstShow = false;
	}
	
	void InitData()
	{
		#region 活动处理
		// Takes the first event that matches, with the same test as GetBigEvent; if none matches,
		// m_Event stays null and no items are built.
		for(int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if(PlayerData.EventsA[i].EventID == 17 
				&& PlayerData.EventsA[i].StartTime < PlayerData.SystemTime
				&& PlayerData.EventsA[i].EndTime > PlayerData.SystemTime)
			{
				m_Event= PlayerData.EventsA[i];
				break;
			}
		}
		
		if(m_Event != null)
		{
			// The spacing is the x gap between the "dot" marker and the template, and item i sits
			// at template plus i × spacing. For example, template at -200 and dot at -100 give
			// items at -200, -100 and 0.
			float distance = transform.Find("dot").localPosition.x - m_Item.transform.localPosition.x;
			for(int i = 0; i < m_Event.Param[0].Reward.Length; i++)
			{
				GameObject obj = NGuiHelper.CopyObj(m_Item, "Item" + i);
				obj.SetActive(true);
				
				obj.transform.localPosition = m_Item.transform.localPosition +  new Vector3(distance * i, 0,0);
				
				SetItemInfo(obj, i);
				
				m_ItemList.Add(obj);
			}
		}
		#endregion
	}
	
	void SetItemInfo(GameObject obj, int index)
	{
		int m_ItemID = m_Event.Param[0].Reward[index].id;
		UISprite m_Icon = obj.transform.Find("icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(m_Icon, m_ItemID,string.Empty, false, false);
		
		UISprite m_Frame = obj.transform.Find("kuang").GetComponent<UISprite>();
		NGuiHelper.ChangeSmallFrameByID(m_Frame, m_ItemID, -1);
		
		UILabel m_Count = obj.transform.Find("num").GetComponent<UILabel>();
		m_Count.text = "x" + m_Event.Param[0].Reward[index].count;
		
		UIButton uiButton = obj.transform.Find("icon_bg").GetComponent<UIButton>();
		NGuiHelper.ChangeIconBackground(uiButton.transform.Find("Background").GetComponent<UISprite>(),m_ItemID);
		
		// Copies the background's sprite into the button's normal state so the button does not
		// switch back to its old sprite.
		if(uiButton.normalSprite != uiButton.transform.Find("Background").GetComponent<UISprite>().spriteName)
		{
			uiButton.normalSprite = uiButton.transform.Find("Background").GetComponent<UISprite>().spriteName;
		}
		
		UIEventListener.Get(uiButton.gameObject).onPress = OnPress;
	}
	
	/// <summary>
	/// Finds the pressed item by its icon_bg child. The list index equals the reward index because
	/// InitData adds the items in reward order.
	/// </summary>
	void OnPress(GameObject obj, bool state)
	{
		if(state)
		{
			for(int i = 0; i < m_ItemList.Count; i++)
			{
				if(obj == m_ItemList[i].transform.Find("icon_bg").gameObject)
				{
					int itemId = m_Event.Param[0].Reward[i].id;
					int count = m_Event.Param[0].Reward[i].count;
					
					PicTipsBgType type = PicTipsBgType.VerticalBottomRight;
					Vector3 offset = new Vector3(0f, -30f, 0f);
					//英雄
					if(itemId > 10000 && itemId < 20000)
					{
						UI_PicTips.ShowSignInHeroTips(obj.transform.Find("Background").gameObject, itemId, string.Empty, type, offset);
					}
					else
					{
						UI_PicTips.ShowSimpleTips(obj.transform.Find("Background").gameObject, itemId, count, type, offset);
					}
					break;
				}
			}
		}
		else
		{
			UI_PicTips.OffAllTips();
		}
	}
	
	void BtnClick( GameObject obj )
	{
		if ( obj == m_BtnBack )
		{
			Debug.Log ("m_BtnBack");
			returnBack();
		}
		else if ( obj == m_BtnRefer )
		{
			Debug.Log ("m_BtnRefer");
			if (GameData.GetSystemIsOpen<UI_Recharge>(-1, true)) {
				StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), ()=>{
					UI_Recharge.SetReturnFlag(false);
					UIManager.AddLastUI<UI_MainUI>();
					UI_Recharge re = UIManager.GetRecharge();
					re.InitData(1);
					UIManager.DestroyBigEvent();
					UIManager.DestroyMainUI();
				}));
			}
		}
	}
	
	void returnBack()
	{
		UIManager.DestroyBigEvent();
	}
	
	/// <summary>
	/// Re-registers the escape callback every frame so the back key closes this panel.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback<UI_BigEvent>(returnBack);
	}

	#region 静态获取当前活动数据
	/// <summary>
	/// The bounds are strict, so an event whose start or end equals SystemTime is not active.
	/// </summary>
	public static NTM_EventA GetBigEvent()
	{
		for(int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if(PlayerData.EventsA[i].EventID == 17 
				&& PlayerData.EventsA[i].StartTime < PlayerData.SystemTime
				&& PlayerData.EventsA[i].EndTime > PlayerData.SystemTime)
			{
				return PlayerData.EventsA[i];
			}
		}
		return null;
	}
	#endregion

	#region 充值达标领取大额礼包
	public static void GetBigEventReward()
	{
		NTM_EventA nta = GetBigEvent();
		if(nta != null)
		{
			// The flag is keyed by the event index and the threshold, and it is set before the
			// dialog opens, together with the counter reset, so a repeated call does not grant
			// again. For example, with threshold 500 and counter 600 the rewards are granted and
			// the counter becomes 0.
			if(!PlayerData.GetFlagByKeyAndId(nta.EventIndex, nta.Param[0].Param) && s_CurReChargeNum >= nta.Param[0].Param)
			{
				s_CurReChargeNum = 0;
				PlayerData.SetFlagByKeyAndId(nta.EventIndex, nta.Param[0].Param);
				
				List<int> itemlist = new List<int>();
				List<int> countList = new List<int>();
				for(int j = 0; j < nta.Param[0].Reward.Length; j++)
				{
					itemlist.Add(nta.Param[0].Reward[j].id);
					countList.Add(nta.Param[0].Reward[j].count);
				}
				UI_ConfirmDialog.RewardDialog(itemlist, countList, GameData.GetLocalText("UI_BackpackList", "GetAward"));
			}
		}
	}
	#endregion

	#region 外部是否有活动进行
	/// <summary>
	/// Unlike GetBigEvent, this checks every matching active event and returns true if any of them
	/// still has its flag unset.
	/// </summary>
	public static bool CheckEvents()
	{
		for(int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if(PlayerData.EventsA[i].EventID == 17 
				&& PlayerData.EventsA[i].StartTime < PlayerData.SystemTime
				&& PlayerData.EventsA[i].EndTime > PlayerData.SystemTime)
			{
				if(!PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[i].EventIndex, PlayerData.EventsA[i].Param[0].Param))
					return true;
			}
		}
		return false;
	}
	#endregion
}
