/*
 * Shows a seven-day event calendar with seven day tiles and four tabs per day: quest rows on tabs
 * 1 to 3 and a limited gift on tab 4. Awake wires the buttons and layout, then Create3dEffect
 * loads the 3D model, moves the calendar under a curtain object and picks the event. InitData or
 * SetData then sets the start time, day and tab, and CreateMissionList rebuilds either the quest
 * rows or the gift panel through SetQuestObj or SetLimitGift. Clicks go through BtnClick, and
 * claims go through QuestComplete, which sends an HTTP request and rebuilds the list on success.
 * The static day and tab outlive each instance, and the static Check methods compute day and tab
 * flags from PlayerData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_SevenDay : MonoBehaviour 
{
	/// <summary>
	/// Day tiles for days 1 to 7 in order, filled by Create3dEffect; BtnClick treats the tile at
	/// index i as day i+1.
	/// </summary>
	private	List<GameObject> 			m_BtnDayList = new List<GameObject>();
	private GameObject    				m_BtnDes;
	private GameObject    				m_BtnBack;
	private GameObject    				m_BtnAward;
	private List<GameObject> 			m_ObjQuestList = new List<GameObject>();
	private GameObject    				m_BtnTarget;
	private GameObject					m_BtnRecharge;
	private GameObject    				m_BtnHalf;
	private GameObject    				m_BtnHero;
	private UIScrollView 				m_ScrollView;
	private Vector3						m_ScrPos;
	private GameObject    				m_ScrollBar;
	private float         				m_ScrollHeight;
	private GameObject    				m_ObjQuest;
	private GameObject        			m_ModelParent;
	private GameObject        			m_Effect;
	private GameObject        			m_playerMod;
	private List<UICommon.UI3DData> 	m_ModelSourceList = new List<UICommon.UI3DData>();
	/// <summary>
	/// Quests for the shown day and tab; m_BtnGoList and m_BtnGetList are filled in the same order,
	/// so one index addresses a row's buttons and its MissionInfo.
	/// </summary>
	private List<MissionInfo> 			m_QuestInfoList;
	private GameObject 					m_CurtainItem;
	private GameObject					m_ObjLimit;
	private NTM_EventA					m_Event;
	private UILabel						m_LeftTime;
	private UILabel						m_LeftTime2;
	private GameObject					m_BtnBuyLimitGift;
	private GameObject					m_BtnBuyLimitGift2;

	/// <summary>
	/// Event start in milliseconds, compared with PlayerData.SystemTime; set by InitData or SetData
	/// and read by day unlocking, gift stock and the countdown.
	/// </summary>
	private long						m_StartTime;
	/// <summary>
	/// Parallel with m_RewardNumList: entry i there is the count for icon i here, which BtnPress
	/// relies on.
	/// </summary>
	private List<GameObject> 			m_RewardObjList = new List<GameObject>();
	private List<int> 					m_RewardNumList = new List<int>();
	private List<GameObject> 			m_BtnGoList = new List<GameObject>();
	private List<GameObject> 			m_BtnGetList = new List<GameObject>();
	/// <summary>
	/// Static, so the chosen day and tab survive when this screen is destroyed and built again, for
	/// example after a jump to another screen; returnBack puts both back to 1.
	/// </summary>
	private static int 					m_CurDay = 1;                      //当前日期
	private static int 					m_CurTab = 1;                      //当前标页
	public static List<string> GetResName()
	{
		return new List<string>(){"MainUI/UI_SevenDay",};
	}
	
	private void OnDestroy()
	{
		// The calendar was moved under the curtain in Create3dEffect, so it sits outside this
		// object and would outlive the screen unless destroyed here.
		if (m_CurtainItem != null) 
		{
			Destroy(m_CurtainItem);
			m_CurtainItem = null;
		}

		// Removes this screen's entry from the UI dictionary when it is destroyed.
		UIManager.RemoveDict<UI_SevenDay>();	

		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	private void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){transform.Find("fanhui").gameObject.GetComponent<UIAnchor>(),
															transform.Find("wenzhang").gameObject.GetComponent<UIAnchor>(),},
						gameObject);
		
		UIManager.CreateUIBg(-1, gameObject);
		
		transform.Find("chaozhidalibao/jiage_zu/lijigoumai/yilingqu/got").transform.Rotate(new Vector3(0,0,17));
		transform.Find("chaozhidalibao/jiage_zu/lijigoumai/yilingqu/got").GetComponent<UILabel>().SetDimensions(84, 36);
		transform.Find("items/ScrollView/item/yilingqu").transform.Rotate(new Vector3(0,0,17));
		transform.Find("items/ScrollView/item/yilingqu").GetComponent<UILabel>().SetDimensions(84, 36);
		m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		
		m_BtnDes = transform.Find("fanhui/guide/guide_btn").gameObject;
		UIEventListener.Get(m_BtnDes).onClick = BtnClick;
		
		m_BtnAward = transform.Find("rareup/denglu_button/anniu").gameObject;
		UIEventListener.Get(m_BtnAward).onClick = BtnClick;
		
		m_BtnTarget = transform.Find("rareup/huodongbubiao_button/anniu").gameObject;
		UIEventListener.Get(m_BtnTarget).onClick = BtnClick;
		
		m_BtnRecharge = transform.Find("rareup/banjia_button/anniu").gameObject;
		UIEventListener.Get(m_BtnRecharge).onClick = BtnClick;
		
		m_BtnHalf = transform.Find("rareup/chongzhi_button/anniu").gameObject;
		UIEventListener.Get(m_BtnHalf).onClick = BtnClick;
		
		m_BtnHero = transform.Find("skip").gameObject;
		UIEventListener.Get(m_BtnHero).onClick = BtnClick;
		// Gives the hero button a fixed hit box and offset, independent of its visible size.
		BoxCollider bClliber = m_BtnHero.GetComponent<BoxCollider>();
		bClliber.center = new Vector3(-120, -80, 0);
		bClliber.size	= new Vector3(400, 300, 1);
		
		m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		// Position that CreateMissionList animates the scroll view back to after each rebuild.
		m_ScrPos = m_ScrollView.transform.localPosition;
		
		UILabel text = m_ScrollView.transform.Find("renwuwancheng").GetComponent<UILabel>();
		text.text = GameData.GetLocalText("UI_SevenDay", "Done");
		
		m_ScrollBar = transform.Find("barcom/bar").gameObject;
		
		// Row template; it is hidden below and only its clones, activated by CopyObj, are shown.
		m_ObjQuest = m_ScrollView.transform.Find("item").gameObject;
		m_ObjQuest.transform.Find("yilingqu").localRotation = Quaternion.Euler(new Vector3(0,0,17));
		
		UILabel tempLable = m_ObjQuest.transform.Find("name").GetComponent<UILabel>();
		tempLable.pivot = UIWidget.Pivot.Left;
		tempLable.overflowMethod = UILabel.Overflow.ShrinkContent;
		tempLable.SetDimensions(335,22);
		
		m_ObjQuest.SetActive(false);
		m_ObjLimit = transform.Find("chaozhidalibao").gameObject;
		
		// The gift icon template stays hidden; SetLimitGift clones it.
		GameObject iconObj = m_ObjLimit.transform.Find("jiage_zu/item/jiangli_icon").gameObject;
		iconObj.SetActive(false);
		
		// Starts in quest-list mode: gift panel hidden, scroll view shown.
		SetLimitObjIsShow(false);
		
		m_LeftTime = transform.Find("shijian").GetComponent<UILabel>();
		m_LeftTime.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		m_LeftTime2 = transform.Find("shengyu").GetComponent<UILabel>();
		m_LeftTime2.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		m_LeftTime2.gameObject.SetActive(false);
		m_LeftTime.gameObject.SetActive(false);
		
		UISprite UI_new = transform.Find("hero_bg02").GetComponent<UISprite>();
		UI_new.SetDimensions(1280, 1024);
		
		text = transform.Find("chaozhidalibao/jiage_zu/jiage/tejia_wenzi").GetComponent<UILabel>();
		text.pivot = UIWidget.Pivot.Right;
		
		text = transform.Find("chaozhidalibao/jiage_zu/jiage/tejia_shuzi").GetComponent<UILabel>();
		text.pivot = UIWidget.Pivot.Left;
		
		text = transform.Find("chaozhidalibao/jiage_zu/jiage/yuanjia_wenzi").GetComponent<UILabel>();
		text.pivot = UIWidget.Pivot.Right;
		text = transform.Find("chaozhidalibao/jiage_zu/jiage/yuanjia_shuzi").GetComponent<UILabel>();
		text.pivot = UIWidget.Pivot.Left;
		
		// Must run in Awake, because it creates m_CurtainItem, the day tiles and m_Event, which
		// InitData, SetData and Update use.
		Create3dEffect();
	}
	
	private void SetBg()
	{
		List<UISprite> spList = new List<UISprite>();
		for(int i=0;i<4;i++)
		{
			spList.Add(transform.Find("huawen"+(i+1)).GetComponent<UISprite>());
		}
		spList.Add(transform.Find("huawen").GetComponent<UISprite>());
		NGuiHelper.ChangeUIBackground(spList);
	}
	
	private GameObject CopyObj(GameObject _obj, string name) 
	{
		GameObject _newObj;		
		_newObj					= UnityEngine.Object.Instantiate(_obj);
		// Setting transform.parent keeps the world transform, so the local scale is reset to one
		// afterwards; the clone is activated because the templates passed in are inactive.
		_newObj.transform.parent = _obj.transform.parent;
		_newObj.transform.localScale = Vector3.one;
		_newObj.name = name;
		_newObj.SetActive(true);
		return _newObj;
	}
	
	private void Create3dEffect()
	{
		m_ModelSourceList.Clear();
		UICommon.UI3DData currentHeroData = new UICommon.UI3DData();
		currentHeroData.ModelID = 10064;
		currentHeroData.IsCharacter = true;
		currentHeroData.Pos = transform.Find("renwu_pos").position ;
		currentHeroData.Z = 100;
		currentHeroData.Rot = new Vector3(0, 150, 0);
		currentHeroData.IsLoop = true;
		currentHeroData.name = "Role";
		currentHeroData.ActionName = new List<string>();
		currentHeroData.ActionName.Add("standZD");
		
		UICommon.UI3DData effectData = new UICommon.UI3DData();
		effectData.ModelPath = "Prefabs/Effects/UI/effect_hero_rare_4";
		effectData.Pos = transform.Find("renwu_pos").position;
		effectData.IsLoop = false;
		effectData.Z = 17.23543f;
		effectData.Rot = new Vector3(0,0,0);
		effectData.name = "PlayerEffect";
		effectData.ActionName = new List<string>();
		
		m_ModelSourceList.Add(effectData);
		m_ModelSourceList.Add(currentHeroData);
		// Runs after the models load; it puts the effect under the character so it follows it,
		// with a fixed offset, turn and 1.2 scale.
		UICommon.CreateUI3DModel2(m_ModelSourceList, this, new LoadAssetBundle_Callback<GameObject>((obj)=>{
			m_ModelParent = obj;
			m_playerMod = obj.transform.Find("Role").gameObject;
			GameObject light = obj.transform.Find("Directional light").gameObject;
			light.transform.localRotation = Quaternion.Euler(new Vector3(68,-94,50));
			m_Effect = obj.transform.Find("PlayerEffect").gameObject;	
			m_Effect.transform.parent = m_playerMod.transform;
			m_Effect.transform.localPosition = new Vector3(0,0.035f,0);
			m_Effect.transform.localRotation = Quaternion.Euler(new Vector3(0,25,0));
			m_Effect.transform.localScale = new Vector3(1.2f,1.2f,1.2f);	
		}));
		
		
		//把City资源 拿出来到中层Curtain，防止被覆盖
		m_CurtainItem = new GameObject();
		m_CurtainItem.name = "SevenDayItem";	
		m_CurtainItem.transform.parent = UIManager.GetCurtain().transform;
		GameObject rili_ = transform.Find("rili").gameObject;
		rili_.transform.parent = m_CurtainItem.transform;
		
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(10064);
		
		UILabel lable = rili_.transform.Find("7tian/name").GetComponent<UILabel>(); ;
		lable.text = heroInfo.Name;
		
		lable = m_CurtainItem.transform.Find("rili/7tian/name").GetComponent<UILabel>();
		lable.overflowMethod = UILabel.Overflow.ResizeFreely;
		lable.color = Color.red;
		
		for(int i=1;i<=7;i++)
		{
			GameObject go = m_CurtainItem.transform.Find("rili/"+i+"tian/bai_bg").gameObject;
			UIEventListener.Get(go).onClick = BtnClick;
			m_BtnDayList.Add(go);
			
			lable = m_CurtainItem.transform.Find("rili/"+i+"tian/label2/day2").GetComponent<UILabel>()	;
			lable.text = GameData.GetLocalText("UI_SevenDay", "TheDay");
			
			// Renames each "Ntian" node to "N", so later lookups such as those in SetDayItem use
			// paths like "rili/3/label1"; the lookups earlier in this loop still use the old name.
			m_CurtainItem.transform.Find("rili/"+i+"tian").gameObject.name = i.ToString();
		}
		
		UICommon.SetUILayerCurtain(m_CurtainItem);
		
		// Keeps the last event with ID 2 or 9; if there is none, m_Event stays null and Update
		// shows no countdown.
		List<NTM_EventA> evs = new List<NTM_EventA>(PlayerData.EventsA);
		for (int i = 0; i < evs.Count; i++) 
		{
			if(evs[i].EventID == 2 || evs[i].EventID == 9)
			{
				m_Event = evs[i]; 
			}
		}
	}
	
	public void SetData()
	{
		// Start time depends on the event ID: ID 2 uses the event start, ID 9 the player's create
		// time through GetCreateTimeFrom5.
		for (int i = 0; i < PlayerData.EventsA.Length; i++) 
		{
			if (PlayerData.EventsA[i].EventID == 2) 
			{
				m_StartTime = m_Event.StartTime;
			}
			else if (PlayerData.EventsA[i].EventID == 9)
			{
				m_StartTime = GlobalTools.GetCreateTimeFrom5(PlayerData.CreateTime);
			}
		}
		
		// Redraws with the saved static day and tab; isFirstIn is false, so no tab is skipped
		// automatically.
		SetDayItem(m_CurDay);
		SetTagBtn(m_CurTab);
		CreateMissionList(m_CurDay, m_CurTab, false);
	}
	
	public void InitData(NTM_EventA Event)
	{
		if(Event.EventID == 2) 
		{
			m_StartTime = m_Event.StartTime;
		}
		else if ( Event.EventID == 9)
		{
			m_StartTime = GlobalTools.GetCreateTimeFrom5( PlayerData.CreateTime );
		}
		// Elapsed days, rounded up: 1.5 days after the start gives ceil(1.5) = 2, and exactly at
		// the start ceil(0) = 0 is raised to 1.
		int day = Mathf.Max(1,Mathf.CeilToInt((PlayerData.SystemTime - m_StartTime)/ (86400000.0f)));  //从第一天1天算起
        if(day < GameConfig.sevenDayActiveDays+1)         //大于设定的活动总时间则不显示 游戏内判断是7天，和服务器的9天不同
		{
			day = Mathf.Min(7, day);                   //最多显示第七天
			m_CurTab = 1;
			SetDayItem(day);
			SetTagBtn(m_CurTab);
			// isFirstIn is true, so CreateMissionList may move on past a tab whose first quest is
			// already rewarded.
			CreateMissionList(day, m_CurTab, true);
		}
		else
		{ 
			UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_SevenDay", "NotYetStarted"));
			UIManager.ReturnLastUI(this ,null ,true);
		}
	}
	
	private void SetDayItem(int day)
	{
		// day must be 1 to 7: the paths depend on the renamed tiles, Find returns null for any
		// other number, and SetActive would then throw. Every tile shows label1 except the chosen
		// one, which shows label2.
		m_CurDay = day;
		for(int i=1;i<=7;i++)
		{
			m_CurtainItem.transform.Find("rili/"+i+"/label1").gameObject.SetActive(true);
			m_CurtainItem.transform.Find("rili/"+i+"/label2").gameObject.SetActive(false);
		}
		m_CurtainItem.transform.Find("rili/"+day+"/label1").gameObject.SetActive(false);
		m_CurtainItem.transform.Find("rili/"+day+"/label2").gameObject.SetActive(true);
	}
	
	private void SetTagBtn(int index)
	{
		// Hides the chosen tab's button and shows the other three: 1 hides m_BtnAward, 2
		// m_BtnTarget, 3 m_BtnRecharge and 4 m_BtnHalf, the same mapping BtnClick uses; any other
		// index leaves all four shown.
		m_CurTab = index;
		m_BtnAward.SetActive(true);
		m_BtnTarget.SetActive(true);
		m_BtnRecharge.SetActive(true);
		m_BtnHalf.SetActive(true);
		if(index == 1)
		{
			m_BtnAward.SetActive(false);
		}
		else if(index == 2)
		{
			m_BtnTarget.SetActive(false);
		}
		else if (index == 3)
		{
			m_BtnRecharge.SetActive(false);
		}
		else if(index ==4)
		{
			m_BtnHalf.SetActive(false);
		}
	}
	
	private void CreateMissionList(int day, int tab, bool isFirstIn = false)
	{
		// The key joins day and tab: day 3, tab 2 gives 302.
		UIPoint.CreateIdObj(day * 100 + tab);
		m_QuestInfoList =QuestWrapper.GetQuestListByDay(day, tab);

		// Old rows are destroyed and the button lists cleared before the rebuild, so list indices
		// keep matching the new m_QuestInfoList.
		for(int i=0;i<m_ObjQuestList.Count;i++)
		{
			Destroy(m_ObjQuestList[i]);
		}
		m_ObjQuestList.Clear();
		m_BtnGoList.Clear();
		m_BtnGetList.Clear();
		
		// Tab 4 has no rows: it hides the scroll bar, shows the gift panel and returns early,
		// leaving the old reward icons for SetLimitGift to clear.
		if(tab == 4)
		{
			m_ScrollBar.transform.parent.gameObject.SetActive(false);
			SetLimitObjIsShow(true);
			SetLimitGift();		
			return;
		}
		//第一次打开时，如果当前签的内容都已经领取了，就切换到下一个Tab
		if(isFirstIn && m_QuestInfoList.Count > 0 && m_QuestInfoList[0].m_State == QuestState.Rewarded && m_CurTab<3)
		{
			// Only element 0 is checked, and the test needs m_CurTab below 3, so the recursion
			// moves at most from tab 1 to tab 3 and never opens the gift tab by itself.
			SetTagBtn(m_CurTab+1);
			CreateMissionList(m_CurDay, m_CurTab, isFirstIn);
			return;
		}
			SetLimitObjIsShow(false);
			// Reward icons are cleared once here, before any row is built; SetQuestObj then
			// appends each row's icons, so the list covers every row on screen.
			for(int i=0;i<m_RewardObjList.Count;i++)
			{
				Destroy(m_RewardObjList[i]);
			}
			m_RewardObjList.Clear();
			m_RewardObjList.Clear();
			m_RewardNumList.Clear();
			 
			// Row spacing is the offset from the template to the "item_pos" marker; row i sits at
			// the template plus i times that step, so with the marker 90 units lower, row 2 is 180
			// below the template.
			float distance = m_ScrollView.transform.Find("item_pos").localPosition.y - m_ObjQuest.transform.localPosition.y;
			 
			// An empty quest list shows the "renwuwancheng" label instead of rows.
			if(m_QuestInfoList.Count == 0)
			{
				m_ScrollView.transform.Find("renwuwancheng").gameObject.SetActive(true);
			}
			else
			{
				m_ScrollView.transform.Find("renwuwancheng").gameObject.SetActive(false);
				for(int i=0;i<m_QuestInfoList.Count;i++)
				{
					GameObject go = CopyObj(m_ObjQuest, "item" + i);
					go.transform.localPosition = m_ObjQuest.transform.localPosition + new Vector3(0, distance*i ,0);		
					SetQuestObj(go, m_QuestInfoList[i]);
					m_ObjQuestList.Add(go);
				}	
			}
			// Scroll extent used by Update's bar: the number of rows times the spacing, plus the
			// panel's view height.
			m_ScrollHeight = m_QuestInfoList.Count * distance + m_ScrollView.gameObject.GetComponent<UIPanel>().GetViewSize().y ;
			if(m_QuestInfoList.Count < 4)							//判断滚动条是否显示
			{
				m_ScrollBar.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_ScrollBar.transform.parent.gameObject.SetActive(true);					
			}
			// Clears actions on the scroll view, then adds a 0.25 s move back to the position
			// saved in Awake.
			iAction.ClearAction(m_ScrollView.gameObject, false);
			iAction.AddAction(m_ScrollView.gameObject, new ActionScrvMoveTo(0.25f, m_ScrPos, new Vector2(0f, 0f)));			
	}
	
	private void SetQuestObj(GameObject obj, MissionInfo info)
	{
		Debug.Log("----QuestState:"+info.m_State);
		
		UILabel temp = obj.transform.Find("name").GetComponent<UILabel>();
		temp.text = info.m_Name;
		
		GameObject iconObj = obj.transform.Find("icon/icon").gameObject;
		iconObj.SetActive(false);
		
		temp = obj.transform.Find("jingdu").GetComponent<UILabel>();
		// Progress is hidden when the total is negative or the type is 41; otherwise the current
		// value is capped, so 7 of 5 reads "5/5".
		if(info.m_TotalSchedule < 0 || info.m_Type == 41)
		{
			temp.gameObject.SetActive(false);
		}
		else
		{
			temp.text = Mathf.Min(info.m_CurSchedule, info.m_TotalSchedule) + "/" + info.m_TotalSchedule;
		}
		
		GameObject goObj = obj.transform.Find("go").gameObject;
		UIEventListener.Get(goObj.transform.Find("go_btn" ).gameObject).onClick = BtnClick;
		// The drag script lets a drag that starts on the button still scroll the list.
		goObj.transform.Find("go_btn" ).gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView;
		
		m_BtnGoList.Add(goObj.transform.Find("go_btn" ).gameObject);
		UILabel labelTemp = goObj.transform.Find("go_lbl").GetComponent<UILabel>();
		
		// Types 41 and 33 label the go button as recharge; every other type as go.
		if(info.m_Type == 41 || info.m_Type == 33)
		{
			labelTemp.text = GameData.GetLocalText("UI_Recharge", "Recharge");
		}
		else
		{
			labelTemp.text = GameData.GetLocalText("UI_Events", "Go");
		}
		
		GameObject getObj = obj.transform.Find("get").gameObject;
		UIEventListener.Get(getObj.transform.Find("get_btn").gameObject).onClick = BtnClick;
		getObj.transform.Find("get_btn" ).gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView;
		
		m_BtnGetList.Add(getObj.transform.Find("get_btn" ).gameObject);
		
		UILabel leftTimeLabel = obj.transform.Find("tips").GetComponent<UILabel>();
		
		// The state picks the row's controls: Accepted shows go, Finished shows get, Rewarded
		// shows the claimed stamp and hides progress, and OverTime shows the overtime text; any
		// other state keeps the template's settings.
		if(info.m_State == QuestState.Accepted)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			leftTimeLabel.gameObject.SetActive(false);
			goObj.SetActive(true);
			getObj.SetActive(false);
		}
		else if(info.m_State == QuestState.Finished)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			leftTimeLabel.gameObject.SetActive(false);
			goObj.SetActive(false);
			getObj.SetActive(true);
		}
		else if(info.m_State == QuestState.Rewarded)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(true);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(true);
			temp.gameObject.SetActive(false);
			leftTimeLabel.gameObject.SetActive(false);
			goObj.SetActive(false);
			getObj.SetActive(false);
		}
		else if(info.m_State == QuestState.OverTime)
		{
			obj.transform.Find("yilingqu").gameObject.SetActive(false);
			obj.transform.Find("yilingqu_kuang").gameObject.SetActive(false);
			temp.gameObject.SetActive(false);
			leftTimeLabel.text = GameData.GetLocalText("UI_FirstPay", "overTime");
			leftTimeLabel.gameObject.SetActive(true);
			goObj.SetActive(false);
			getObj.SetActive(false);
		}
		// Horizontal step between reward icons, measured from the template icon to the "icon_pos"
		// marker.
		float distance = obj.transform.Find("icon/icon_pos").localPosition.x - iconObj.transform.localPosition.x;
		//创建奖励物品
		for(int j=0; j<info.m_RewardIds.Count; j++)
		{
			// A negative ID ends the rewards; m_RewardNums is read at the same index, so it must
			// be at least as long as the IDs used.
			if(info.m_RewardIds[j] <0)
			{
				break;
			}
			// The clone is named with the item ID, which BtnPress parses back with int.Parse.
			GameObject reward = CopyObj(iconObj, info.m_RewardIds[j].ToString());
			reward.transform.localPosition = iconObj.transform.localPosition + new Vector3(distance*j,0,0);
			m_RewardObjList.Add(reward);
			m_RewardNumList.Add(info.m_RewardNums[j]);
			
			
			UISprite itemIcon = reward.transform.Find("icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(itemIcon,info.m_RewardIds[j],string.Empty);
			
			UISprite itemKuang = reward.transform.Find("kuang").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(itemKuang,info.m_RewardIds[j]);
			
			UISprite itemDi = reward.transform.Find("di").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(itemDi,info.m_RewardIds[j]);
			
			UILabel itemNum = reward.transform.Find("num").GetComponent<UILabel>();
			itemNum.text = "x"+info.m_RewardNums[j];
			
			// The collider lets the icon receive presses for the item tip.
			reward.AddComponent<BoxCollider>().size = new Vector3(75,75,1);
			UIEventListener.Get(reward).onPress = BtnPress;
		}
	}
	
	private void SetLimitObjIsShow(bool flag)
	{
		// True shows the gift panel and hides the quest list, false the reverse, so the two are
		// never shown together.
		m_ObjLimit.SetActive(flag);
		m_ScrollView.gameObject.SetActive(!flag);	
	}
	
	private void SetLimitGift()
	{
		// Reads m_CurDay and m_CurTab rather than CreateMissionList's arguments; every caller sets
		// them first with SetDayItem and SetTagBtn. Both dataList and m_QuestInfoList must be
		// non-empty, because only element 0 is used.
		List<tbl_QuestInfo> dataList = QuestWrapper.GetQuestListByDayAndTabs(m_CurDay, m_CurTab);
		
		List<int> itemIdList = new List<int>(); 
		List<int> itemCountList = new List<int>();
		
		QuestWrapper.GetQuestRewardInfo(dataList[0],itemIdList,itemCountList);
		
		for(int i=0;i<m_RewardObjList.Count;i++)
		{
			Destroy(m_RewardObjList[i]);
		}
		m_RewardObjList.Clear();
		m_RewardNumList.Clear();
		
		GameObject iconObj = m_ObjLimit.transform.Find("jiage_zu/item/jiangli_icon").gameObject;
		
		float distance = m_ObjLimit.transform.Find("jiage_zu/pos").localPosition.x - m_ObjLimit.transform.Find("jiage_zu/item").localPosition.x;
		
		for(int i=0;i<itemIdList.Count;i++)
		{
			GameObject go = CopyObj(iconObj, itemIdList[i].ToString());
			m_RewardObjList.Add(go);
			m_RewardNumList.Add(itemCountList[i]);
			
			// Items start at 48 × (1 − count) and step by distance: with three items the first
			// sits 96 left of the template, the others at −96 + distance and −96 + 2 × distance.
			go.transform.localPosition =iconObj.transform.localPosition + new Vector3(48*(1-itemIdList.Count) + distance*i,0,0);
			
			UISprite itemIcon = go.transform.Find("icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(itemIcon, itemIdList[i],string.Empty);
			
			UISprite itemKuang = go.transform.Find("baoshiikuang").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(itemKuang,itemIdList[i]);
			
			UISprite itemDi = go.transform.Find("baoshi_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(itemDi,itemIdList[i]);

			UILabel itemNum = go.transform.Find("geshu_shuzi").GetComponent<UILabel>();
			itemNum.text = "x" + itemCountList[i];
			
			go.AddComponent<BoxCollider>().size = new Vector3(75,75,1);
			UIEventListener.Get(go).onPress = BtnPress;
		}
		tbl_QuestInfo info = dataList[0];
		UILabel priceNow = m_ObjLimit.transform.Find("jiage_zu/jiage/tejia_shuzi").GetComponent<UILabel>();
		// CompleteParam1 is shown as the current price, and QuestComplete compares it with
		// diamonds; CompleteParam3 is the old price and CompleteParam2 the stock total.
		priceNow.text = info.CompleteParam1.ToString();

		UILabel priceOld = m_ObjLimit.transform.Find("jiage_zu/jiage/yuanjia_shuzi").GetComponent<UILabel>();
		priceOld.text = (info.CompleteParam3).ToString();

		UILabel limitType = m_ObjLimit.transform.Find("jiage_zu/chaozhitililibao").GetComponent<UILabel>();
		limitType.text = info.Name;
		
		//还有几天，控制礼包数量，如果是最后一天为总数，最后一天第一个显示已购买
		long timeDiff = m_StartTime + GameConfig.sevenDayActiveDays*3600000*24 - PlayerData.SystemTime;//活动持续时间 = 活动开始事件 + 7天，now时间
		Debug.Log(GlobalTools.GetDate(m_StartTime));
		// The stock shown shrinks with the time left; haveday is 10 − m_CurDay, so on day 3 it is
		// 7. See GetLeftNum for the curve.
		int leftNum = GetLeftNum(timeDiff, info.CompleteParam2, 10 - m_CurDay);
		
		// A rewarded gift counts one fewer, and the result is then floored at 0.
		if(m_QuestInfoList[0].m_State == QuestState.Rewarded)
		{
			leftNum -=1;
		}
		
		leftNum = Mathf.Max(0,leftNum); 

		UILabel durationTime = m_ObjLimit.transform.Find("jiage_zu/chongzhishijian").GetComponent<UILabel>();
		durationTime.overflowMethod = UILabel.Overflow.ResizeFreely;
		durationTime.text = string.Format(GameData.GetLocalText("UI_SevenDay", "LimitBuyNum"), info.CompleteParam2, leftNum);
		
		UILabel lijigoumai = m_ObjLimit.transform.Find("jiage_zu/lijigoumai/lijigoumai_wenzii").GetComponent<UILabel>();
		m_BtnBuyLimitGift = m_ObjLimit.transform.Find("jiage_zu/lijigoumai/ok_btn").gameObject;
		m_BtnBuyLimitGift2 = m_ObjLimit.transform.Find("jiage_zu/lijigoumai/ok1_btn").gameObject;
		// Three outcomes: Finished with stock left shows the buy button; no stock shows sold out
		// and wires ok1_btn to a hint; anything else shows the claimed stamp.
		if(m_QuestInfoList[0].m_State == QuestState.Finished && leftNum > 0)
		{
			Debug.Log("CreateHalfGift:"+ m_QuestInfoList[0].m_State);
			
			lijigoumai.gameObject.SetActive(true);
			lijigoumai.text = GameData.GetLocalText("UI_SevenDay", "Buy");
			m_BtnBuyLimitGift.SetActive(true);
			UIEventListener.Get(m_BtnBuyLimitGift).onClick = BtnClick;
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/yilingqu").gameObject.SetActive(false);
			
		}
		else if(leftNum <= 0)
		{
			lijigoumai.gameObject.SetActive(true);
			lijigoumai.text = GameData.GetLocalText("UI_SevenDay", "sellOut");
			m_BtnBuyLimitGift.SetActive(false);
			UIEventListener.Get(m_BtnBuyLimitGift2).onClick = BtnClick;
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/ok1_btn").gameObject.SetActive(true);
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/yilingqu").gameObject.SetActive(false);
		}
		else 
		{
			lijigoumai.gameObject.SetActive(false);
			m_BtnBuyLimitGift.SetActive(false);
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/ok1_btn").gameObject.SetActive(false);
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/ok1_btn").gameObject.SetActive(false);
			m_ObjLimit.transform.Find("jiage_zu/lijigoumai/yilingqu").gameObject.SetActive(true);
			// Clearing the field stops BtnClick from matching this button; the next call finds it
			// again by path.
			m_BtnBuyLimitGift = null;
		}
	}
	
	/// <summary>
	/// Comparison for List.Sort: Finished quests come first and Rewarded last, then the rest by
	/// state value and ties by ascending ID. Accepted against Finished returns 1, so Finished sorts
	/// ahead.
	/// </summary>
	public static int sortedFunc(MissionInfo item1, MissionInfo item2)
	{
		if(item1.m_State != QuestState.Finished && item2.m_State == QuestState.Finished)
		{
			return 1;
		}
		else if(item1.m_State == QuestState.Finished && item2.m_State != QuestState.Finished)
		{
			return -1;
		}	
		else if(item1.m_State == QuestState.Rewarded && item2.m_State != QuestState.Rewarded)
		{
			return 1;
		}
		else if(item1.m_State != QuestState.Rewarded && item2.m_State == QuestState.Rewarded)
		{
			return -1;
		}
		else if(item1.m_State > item2.m_State)
		{
			return 1;
		}
		else if(item1.m_State < item2.m_State)
		{
			return -1;
		}
		else if(item1.m_Id > item2.m_Id)
		{
			return 1;
		}
		else if(item1.m_Id < item2.m_Id)
		{
			return -1;
		}
		
		return 0;
	}
	
	private void Start()
	{
		UIManager.SetDepth(m_ScrollView.gameObject);
	}
	
	private void BtnPress(GameObject obj, bool state)
	{
		// On press, finds the icon in m_RewardObjList; its index gives the count and its name the
		// item ID for the tip. Icons not in the list do nothing, and a release closes all tips.
		if (state) 
		{
			for(int i=0;i<m_RewardObjList.Count;i++)
			{
				if(m_RewardObjList[i] == obj)
				{
					PicTipsBgType bgType = PicTipsBgType.HorizontalBottomRight;
					Vector3 pos = new Vector3(35.0f,0,0);
					UI_PicTips.ItemCommonTips(obj.transform.Find("icon").gameObject,int.Parse(obj.name),m_RewardNumList[i],bgType,pos);
					return;
				}	
			}
		}
		else
		{
			UI_PicTips.OffAllTips();
		}
	}
	
	//界面按钮事件
	private void BtnClick(GameObject obj)
	{
		// Stored buttons are compared first; the checks by name for day tiles and row buttons come
		// last, because many objects share those names.
		if (obj == m_BtnBack)
		{
			Debug.Log("Back");
			returnBack();
		}
		else if (obj == m_BtnDes)
		{
			Debug.Log("m_BtnDes" );	
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName() ,delegate{
				UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
				gameIntroduction.InitData("UI_7Days");
			},null));	
		}
		else if (obj == m_BtnBuyLimitGift)
		{
			Debug.Log("m_BtnBuyLimitGift");
			// Buys through the first quest of the gift tab; the field is only set while the buy
			// state is shown.
			QuestComplete(m_QuestInfoList[0]);
		}
		else if (obj == m_BtnBuyLimitGift2)
		{
			UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_SevenDay", "sellOut"));		
		}
		else if (obj == m_BtnHero)
		{
			Debug.Log("m_BtnHero" );	
			StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName() ,delegate{
				// Opens the hero preview, records this screen so it can be returned to, then
				// destroys it; the static day and tab are kept.
				UIManager.GetHeroPreview().InitData(10064);
				UIManager.AddLastUI<UI_SevenDay>();
				UIManager.DestroySevenDay();			
			},null));	
		}
		else if (obj == m_BtnAward)
		{
			Debug.Log("m_BtnAward" );	
			SetTagBtn(1);
			CreateMissionList(m_CurDay, m_CurTab );		
		}
		else if (obj == m_BtnTarget)
		{
			Debug.Log("m_BtnTarget" );	
			SetTagBtn(2);
			CreateMissionList(m_CurDay, m_CurTab );	
		}
		else if (obj == m_BtnRecharge)
		{
			Debug.Log("m_BtnRecharge" );	
			SetTagBtn(3);
			CreateMissionList(m_CurDay, m_CurTab );		
		}
		else if (obj == m_BtnHalf)
		{
			Debug.Log("m_BtnHalf" );	
			SetTagBtn(4);
			CreateMissionList(m_CurDay, m_CurTab );		
		}
		else if(obj.name.Equals("bai_bg"))
		{
			for(int i=0;i<m_BtnDayList.Count;i++)
			{
				if(obj == m_BtnDayList[i])
				{
					Debug.Log("m_BtnDayList" + i + 1);	
					
					// Day i+1 opens once now reaches start + i days: start + (i+3) days − now
					// exceeds 3 days (259200000 ms) exactly when now is before start + i days. Day
					// 1 is open from the start, day 4 three days after it.
					long distanceTime = m_StartTime + (i+3)*3600000*24 - PlayerData.SystemTime;
					
					if(distanceTime > 259200000)
					{
						UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_SevenDay", "NotYetStarted"));
						return;
					}
					
					SetDayItem(i+1);
					CreateMissionList(m_CurDay, m_CurTab);
					
					return;
				}
			}
		}	
		else if(obj.name.Equals("get_btn"))
		{
			
			for(int i=0;i<m_BtnGetList.Count;i++)
			{	
				if(obj == m_BtnGetList[i])
				{
					Debug.Log("m_BtnGetList" + i);	
					// Get buttons were added in quest order, so index i is also the quest's index.
					QuestComplete(m_QuestInfoList[i]);
					return;
				}
			}
		}	
		else if(obj.name.Equals("go_btn"))
		{
			for(int i=0;i<m_BtnGoList.Count;i++)
			{
				if(obj == m_BtnGoList[i])
				{
					Debug.Log("m_BtnGoList" + i);	
					// After the jump, this screen is recorded for returning and then destroyed.
					Action callback = delegate {
						UIManager.AddLastUI<UI_SevenDay>();
						UIManager.DestroySevenDay();                           //到新界面就把这个界面删除
					};
					UI_Mission.JumpInterFace(m_QuestInfoList[i], callback);
					return;
				}
			}
		}
	}
	
	private void returnBack()
	{
		m_CurDay = 1;                       //返回的时候将日期进度置为首日，只能主界面进入才显示当前日期
		m_CurTab = 1;
		UIManager.ReturnLastUI(this ,null ,true);
	}
	
	private void Update()
	{
		// Registers returnBack as the escape handler again on every frame.
		UIManager.SetEscapeCallback<UI_SevenDay>( delegate(){
			returnBack();	
		});

		if(m_ScrollBar.activeInHierarchy)
		{
			// Clip offset over m_ScrollHeight, clamped to 0–1, moves the bar from y 205 at 0 to
			// 205 − 415 = −210 at 1; at 0.5 it sits at −2.5.
			float temp = m_ScrollView.gameObject.GetComponent<UIPanel>().clipOffset.y / m_ScrollHeight;
			
			temp = Mathf.Min(1f, Mathf.Max(0f, temp));
			
			m_ScrollBar.transform.localPosition = new Vector3(0 , 205f - 415 * temp  ,0);
		}
		
		if(m_Event != null)
		{
			//活动剩余时间应该是离开活动开始+7天总数clock时间
			long timeDiff = m_StartTime + GameConfig.sevenDayActiveDays*3600000*24 - PlayerData.SystemTime;
			
			// When no time is left, TimeOver replaces the countdown.
			if(timeDiff > 0)
			{
				m_LeftTime.text = GameData.GetLocalText("UI_SevenDay", "remainingTime");
				
				m_LeftTime.text = GlobalTools.FormatTime3(timeDiff);
			}
			else
			{
				m_LeftTime.text = GameData.GetLocalText("UI_SevenDay", "TimeOver");
			}
			
			
		}
		
	}
	
	/// <summary>
	/// Stock follows a square-root curve: floor(sqrt(seconds left) / sqrt(86400 × haveday) ×
	/// totalNum). With 3 days left (259200 s), haveday 6 and total 100: sqrt(259200 / 518400) ≈
	/// 0.707, giving 70. leftTime / 1000 is integer division on the long, done before the float
	/// cast.
	/// </summary>
	private static int GetLeftNum(long leftTime, int totalNum, int haveday = 1)
	{
		//考虑到区服时间不统一问题，这里购买剩余数量毫毛级都要服务器控
		//客服端只能根据day某种固定规则控制大约剩余量
		int leftNum = Mathf.FloorToInt( Mathf.Sqrt((float)(leftTime/1000))/Mathf.Sqrt((float)(86400.0f*haveday))*totalNum);
		return leftNum;
	}
	
	private void QuestComplete(MissionInfo info)
	{
		List<tbl_QuestInfo> dataList = QuestWrapper.GetQuestListByDayAndTabs(m_CurDay, m_CurTab);
		// On the gift tab, a price CompleteParam1 above PlayerData.Diamond opens the recharge
		// prompt and sends no request.
		if(m_CurTab == 4)
		{
			if(dataList[0].CompleteParam1 > PlayerData.Diamond)
			{
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(()=>{
					return;
				});
				return;
			}
		}
		
		HttpCmd request = HttpCmd.CmdQuestComplete(info.m_Id);
		// The request coroutine runs on UIManager's coroutine host rather than on this component.
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(request, delegate(HttpResult ret, string strJson) {
			Debug.Log("CmdQuestComplete: " + strJson);
			// Success needs both the transport result and the rt field of the reply.
			if(ret == HttpResult.Success)
			{
				PELVATIA_CommonReward ntf = GameJson.ToObject<PELVATIA_CommonReward>(strJson);	
				if(ntf.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(ntf.ItemChange, strJson);
					PlayerData.UpdateQuests(ntf.missions, ntf.MissionsToAccept);
					PlayerData.PvEPower = ntf.CurPvEPower;
					
					StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate {
						UI_MissionDialog ui = UIManager.GetMissionDialog();
						ui.InitData(info.m_RewardIds, info.m_RewardNums, GameData.GetLocalText("UI_Arena", "GetReward"));
						NGuiHelper.NGuiPopup(ui.gameObject);
					}));
					
					// Rebuilds the list so the new quest states show.
					CreateMissionList(m_CurDay, m_CurTab);
				}
				else
				{
					Debug.Log(ntf.err);
				}
			}
		}));
	}

	
	public static bool CheckDayPointByDay(int day)
	{
		NTM_EventA info = null;
		long starttime = 0;
		List<NTM_EventA> Evlist = new List<NTM_EventA>(PlayerData.EventsA);
		// Takes the first event with ID 2 or 9 and its start time, whereas Create3dEffect keeps
		// the last match.
		for (int i = 0; i < Evlist.Count; i++) 
		{
			if(Evlist[i].EventID == 2)
			{
				info = Evlist[i];
				starttime = info.StartTime;
				break;
			}
			else if(Evlist[i].EventID == 9)
			{
				info = Evlist[i];
				starttime = GlobalTools.GetCreateTimeFrom5(PlayerData.CreateTime);
				break;
			}

		}
		if(info != null)
		{
			
			int day1 = Mathf.Max(1,Mathf.CeilToInt((PlayerData.SystemTime - starttime)/ (86400000.0f)));  //从第一天1天算
			// Any day after the current elapsed day, counted as in InitData, returns false.
			if(day > day1)
			{
				return false;
			}
			for(int i=0;i<PlayerData.Quests.Count;i++)
			{
				tbl_QuestInfo qInfo = QuestWrapper.FindQuestInfo(PlayerData.Quests[i].id);
				if(qInfo.Days == day && PlayerData.Quests[i].state== QuestState.Finished )
				{
					// Only tabs 1 to 3 count, so a finished gift quest alone does not flag the
					// day.
					if(qInfo.Tabs < 4)
					{
						return true;
					}
				}
			}			
		}
		return false;
	}
	
	public static bool CheckDayPointByTabs(int tabs)
	{
		NTM_EventA info = null;
		List<NTM_EventA> Evlist = new List<NTM_EventA>(PlayerData.EventsA);
		for (int i = 0; i < Evlist.Count; i++) 
		{
			if(Evlist[i].EventID == 2 || Evlist[i].EventID ==9)
			{
				info = Evlist[i];
				break;
			}
		}
		
		if(info != null)
		{
			for(int i=0;i<PlayerData.Quests.Count;i++)
			{
				tbl_QuestInfo qInfo = QuestWrapper.FindQuestInfo(PlayerData.Quests[i].id);
				// Uses the static m_CurDay, so the result is for the day last shown; it returns on
				// the first finished quest of that day and tab.
				if(qInfo.Days == m_CurDay && qInfo.Tabs == tabs && PlayerData.Quests[i].state== QuestState.Finished)
				{
					long starttime = 0;
					if(info.EventID == 2)
					{
						starttime = info.StartTime;
					}
					else if ( info.EventID == 9)
					{
						starttime = GlobalTools.GetCreateTimeFrom5( PlayerData.CreateTime );
					}
					long timeDiff = starttime + GameConfig.sevenDayActiveDays*3600000*24 - PlayerData.SystemTime;//活动持续时间 = 活动开始事件 + 7天，now时间
					// Stock is computed as in SetLimitGift but without the deduction for a
					// rewarded gift; on tab 4, no stock returns false.
					int leftNum = Mathf.Max(0, GetLeftNum(timeDiff, qInfo.CompleteParam2, 10 - m_CurDay));
					if(tabs == 4 && leftNum <= 0)
					{
						return false;
					}
					return true;
				}
			}			
		}
		return false;
	}
}
