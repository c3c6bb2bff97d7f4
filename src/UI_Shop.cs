/*
 * Drives a shop screen that works in two layouts: the full town shop, with a 3D shop NPC, a speech
 * bubble and left/right arrows, and a black-market overlay chosen by the static
 * m_isBackFromRobShop flag. GetShopUI is the entry point: it reuses the cached PlayerData.ShopInfo
 * entry for a shop type, or fetches it from the server when the entry is missing or past
 * NextRefreshTime, then loads the matching prefab and calls InitData. InitData and the lighter
 * InitData1 copy the cached items and buy flags into parallel lists and rebuild a two-row grid
 * through CreateItem and InitObj. BtnClick starts the refresh, grid-unlock and purchase actions,
 * whose replies are written back into PlayerData.ShopInfo before the grid is redrawn.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using ProtoBuf;

public class UI_Shop : MonoBehaviour
{
	GameObject m_BtnBack,m_BtnGuide;
	GameObject m_DialogObj;
	List<string> m_AllDialogDes;
	/// <summary>
	/// Bubble built by GetTalk from m_DialogObj; it is destroyed before each new one is built, so
	/// at most one bubble exists at a time.
	/// </summary>
	GameObject m_CurDialogObj;
	UIScrollView m_uiScrv;
	GameObject m_ItemObj;
	Color m_ItemBgColor;
	/// <summary>
	/// m_ItemObjList and m_ItemGroupList hold one cell and its wrapper group per created grid
	/// index, in creation order. m_BtnOpenList holds the open buttons of locked cells, and
	/// m_IconBgList holds the icon backgrounds of item cells, appended as InitObj runs.
	/// </summary>
	List<GameObject> m_ItemObjList;
	List<GameObject> m_ItemGroupList;
	List<GameObject> m_BtnOpenList;
	List<GameObject> m_IconBgList;
	/// <summary>
	/// The row offset comes from pos2's y and the column offset from pos1's x, both measured from
	/// the template cell; CreateItem multiplies them by the cell index.
	/// </summary>
	Vector3 m_RowOffSet,m_ColOffSet;
	UILabel m_MoneyNum,m_DiamondNum;
	GameObject m_GoldIcon,m_RobGoldIcon,m_FameIcon,m_GuildIcon;
	GameObject m_BtnRefresh;
	UILabel m_uiLabelDisappear,m_uiLabelTimer,m_uiLabelShopName;
	/// <summary>
	/// Index into m_ShopNameArr, m_CostGrowIndex and the PlayerData.ShopInfo keys. Update sets it
	/// to 100 when shop 0's time runs out, so its countdown branch stops.
	/// </summary>
	public int m_ShopType;
	/// <summary>
	/// Six names, indexed by m_ShopType.
	/// </summary>
	string[] m_ShopNameArr =  {
		GameData.GetLocalText("UI_Shop","queensBox"),GameData.GetLocalText("UI_Shop","lilithShop"),GameData.GetLocalText("UI_Shop","BlackMarket"),
		GameData.GetLocalText("UI_Shop","reputationShop"),GameData.GetLocalText("UI_Shop","sociatyShop"),GameData.GetLocalText("UI_Shop","GuildShop")};
	/// <summary>
	/// Five currency names, in the same order as a shop item's Cointype and as the icon and
	/// holdings arrays built in InitObj and BtnClick.
	/// </summary>
	string[] m_CoinTypeArr = {
		GameData.GetLocalText("UI_Shop","goldCoin"),GameData.GetLocalText("UI_Shop","diamond"),GameData.GetLocalText("UI_Shop","reputation"),
		GameData.GetLocalText("UI_Shop","DragonGold"),GameData.GetLocalText("UI_Shop","SkeletonCoin")
	};
	/// <summary>
	/// Cost keys indexed by m_ShopType, passed to the GameData cost lookups and to PlayerData's VIP
	/// counters when pricing a refresh; with five entries, m_ShopType must be 0 to 4 for a refresh.
	/// </summary>
	int[] m_CostGrowIndex ={4,5,6,7,29};
	List<NTM_ShopItem> m_ShopItems;
	/// <summary>
	/// Copied from the shop info. Once PlayerData.SystemTime reaches it, clicking an item refetches
	/// the shop instead of opening the purchase popup.
	/// </summary>
	long m_NextRefreshTime;
	/// <summary>
	/// Buy flags as ints, parallel to m_ShopItems: 0 means buyable and any other value shows the
	/// item as sold out. ShopItemsState holds the same flags as the objects that are written back
	/// to PlayerData.ShopInfo.
	/// </summary>
	List<int> m_ShopItemsState;
	List<NTM_ShopItemFlag> ShopItemsState;
	string m_TalkDes;
	int m_NpcId;
	/// <summary>
	/// Both are created per shop by InitData and CreateCamera, and both are destroyed in OnDestroy.
	/// </summary>
	GameObject m_3DCamera,m_NpcObj;
	Vector3 m_Pos ;
	Quaternion m_Rot;
	int m_TotalGridCount;
	GameObject m_LeftArrow,m_RightArrow;
	/// <summary>
	/// Static, so it survives between instances. GetShopUI sets it before the prefab loads, and
	/// Awake, Start, InitData and returnBack branch on it to pick the black-market layout.
	/// </summary>
	public static bool m_isBackFromRobShop =false;
	/// <summary>
	/// Starting local position of the scroll view, saved in Awake and reused by InitData's scroll
	/// action.
	/// </summary>
	Vector3 m_ScrvPosition;

	/// <summary>
	/// Field of view applied in CreateCamera; type 3 reads m_Fov_arena and every other type reads
	/// m_Fov.
	/// </summary>
	float m_Fov = 20;
	float m_Fov_arena = 20;

    /// <summary>
    /// Set to true when the purchase popup opens from this screen; nothing here resets it.
    /// </summary>
    public static bool s_ShopItemFlag = false;

	/// <summary>
	/// Main layout only: each time the component is enabled, it swaps in the far lightmap of the
	/// currently loaded scene.
	/// </summary>
	void OnEnable()
	{
		if(!m_isBackFromRobShop)
		{
			Debug.Log("SceneMgr.LoadedSceneName: " + SceneMgr.LoadedSceneName);
			LightMapMgr.SetLightMaps(new List<string>(){"LightMap/" + SceneMgr.LoadedSceneName + "/LightmapFar-0"});
		}
	}

	/// <summary>
	/// The main layout wires up the NPC-side widgets and the back and guide buttons. The
	/// black-market layout instead adds a gray shade and finds its own back button and arrows under
	/// refresh. Both layouts then set up the shared grid template, the currency labels and the
	/// refresh button, so every path looked up here must exist in the chosen prefab.
	/// </summary>
	void Awake()
	{
		if(!m_isBackFromRobShop)
		{
			//王庭左右箭头
			m_LeftArrow = transform.Find("left_arrow").gameObject;
			m_RightArrow = transform.Find("right_arrow").gameObject;
			UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){
				transform.Find("jiuguan").GetComponent<UIAnchor>(),transform.Find("fanhui").GetComponent<UIAnchor>(),
				m_LeftArrow.GetComponent<UIAnchor>(),m_RightArrow.GetComponent<UIAnchor>()},gameObject);
			m_DialogObj = transform.Find("jiuguan/duihuakuang").gameObject;
			UILabel talkTitle = transform.Find("jiuguan/duihuakuang/duihuawenzi2").GetComponent <UILabel>();
			// A bottom-left pivot combined with ResizeHeight keeps the bubble's bottom edge fixed
			// while long text makes it grow upward.
			talkTitle.alignment = NGUIText.Alignment.Left;
			talkTitle.pivot = UIWidget.Pivot.BottomLeft;
			talkTitle.overflowMethod = UILabel.Overflow.ResizeHeight;
			transform.Find("jiuguan/duihuakuang/dikuang").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
			m_DialogObj.SetActive(false);
			m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
			UIEventListener.Get(m_BtnBack).onClick = BtnClick;
			UILabel blk = transform.Find("fanhui/fanhu").GetComponent<UILabel>();
			NGuiHelper.SetLabelFont(blk, 2,Color.black,"FZHTJW");
			//游戏介绍
			m_BtnGuide = transform.Find("fanhui/guide/guide_btn").gameObject;
			UIEventListener.Get(m_BtnGuide).onClick = BtnClick;
			UILabel lbl = transform.Find("fanhui/guide/guide_lbl").GetComponent<UILabel>();
			NGuiHelper.SetLabelFont(lbl, 2,Color.black,"FZHTJW");
			m_AllDialogDes = ResWrapper.GetFoodDialogDesByType(5);
		}
		else
		{
			//黑市遮罩
			UIManager.GrayShadeBg(-1,gameObject,0.70f );
			//黑市返回按钮
			m_BtnBack = transform.Find("back").gameObject;
			UIEventListener.Get(m_BtnBack).onClick = BtnClick;
			//黑市刷新栏不随屏幕缩放
			m_LeftArrow = transform.Find("refresh/left_arrow").gameObject;
			m_RightArrow = transform.Find("refresh/right_arrow").gameObject;
			UICommon.ScreenAutoFit(gameObject, true);
		}
		//滚动类
		m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrvPosition = m_uiScrv.transform.localPosition;
		//商品栏
		m_ItemObj = transform.Find("items/ScrollView/item1").gameObject;
		UISprite itembg = transform.Find("items/ScrollView/item1/itembg").GetComponent<UISprite>();
		// Drag listeners on the cell background and on the icon let a drag that starts on a cell
		// scroll the list.
		itembg.gameObject.AddComponent<UIDragScrollView>();
		m_ItemBgColor = itembg.color;
		transform.Find("items/ScrollView/item1/item/icon/iconbg").gameObject.AddComponent<UIDragScrollView>();
		// The template stays hidden; CreateItem clones it for every cell.
		m_ItemObj.SetActive(false);
		// Example: with the template at (0,0), pos2 at y=-120 and pos1 at x=200, the row offset is
		// (0,-120,0) and the column offset is (200,0,0).
		m_RowOffSet = new Vector3(0,transform.Find("items/ScrollView/pos2").localPosition.y-m_ItemObj.transform.localPosition.y,0);
		m_ColOffSet = new Vector3(transform.Find("items/ScrollView/pos1").localPosition.x-m_ItemObj.transform.localPosition.x,0,0);
		// Clones pos1 as pos3 and places it 2.5 column offsets to the right of the template.
		GameObject item3 = NGuiHelper.CopyObj(transform.Find("items/ScrollView/pos1").gameObject,"pos3");
		float offset = transform.Find("items/ScrollView/pos1").localPosition.x - m_ItemObj.transform.localPosition.x;
		item3.transform.localPosition = m_ItemObj.transform.localPosition + new Vector3(offset*2.5f,0,0);
		//自己持有
		m_MoneyNum = transform.Find ("costdis/money/cost").GetComponent<UILabel> ();
		m_MoneyNum.fontSize = 18;
		SetUILabel(m_MoneyNum);
		m_DiamondNum = transform.Find ("costdis/diamond/cost").GetComponent<UILabel> ();
		m_DiamondNum.fontSize = 18;
		SetUILabel(m_DiamondNum);
		//图标
		m_GoldIcon = transform.Find("costdis/money/gold").gameObject;
		m_GuildIcon = transform.Find("costdis/money/team").gameObject;
		m_RobGoldIcon = transform.Find("costdis/money/Pirate_gold").gameObject;
		m_FameIcon = transform.Find("costdis/money/exp").gameObject;
		//刷新按钮
		m_BtnRefresh = transform.Find("refresh/ref/ref_btn").gameObject;
		UIEventListener.Get(m_BtnRefresh).onClick = BtnClick;
		//王庭左右箭头点击绑定
		UIEventListener.Get(m_LeftArrow).onClick = GoLeft;
		UIEventListener.Get(m_RightArrow).onClick = GoRight;
		UILabel blkText = transform.Find("refresh/ref/ref_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(blkText, 2,Color.black,"FZHTJW");
		//提示商店消失时间
		m_uiLabelDisappear = transform.Find("refresh/shophide").GetComponent<UILabel>();
		m_uiLabelDisappear.alignment = NGUIText.Alignment.Center;
		m_uiLabelDisappear.pivot = UIWidget.Pivot.Center;
		m_uiLabelDisappear.overflowMethod = UILabel.Overflow.ResizeFreely;
		//提示商品刷新时间
		m_uiLabelTimer = transform.Find("refresh/timer").GetComponent<UILabel>();
		//商店名
		if(!m_isBackFromRobShop)
		{
			m_uiLabelShopName = transform.Find("jiuguan/biaoqian/shenmishangdian").GetComponent<UILabel>();
		}
		//数组初始化
		m_ItemObjList = new List<GameObject>();
		m_ItemGroupList = new List<GameObject>();
		m_BtnOpenList = new List<GameObject>();
		m_IconBgList = new List<GameObject>();
		m_ShopItemsState = new List<int>();
	}
	
	/// <summary>
	/// Searches downward from the current type for an open shop, and if it passes 0 it restarts at
	/// 5 and searches down again. Example: from 3, with shops 2 and 1 closed and shop 0 open, the
	/// search stops at 0.
	/// </summary>
	private void GoLeft(GameObject go)
	{
		int index = m_ShopType;
		index--;
		while(index >= 0 && !IsShopOpen((ShopTypeInfo)index))
		{
			index --;
		}
		if(index < 0)
		{
			index = 5;
			while(index >= 0 && !IsShopOpen((ShopTypeInfo)index))
			{
				index --;
			}
		}

		// The lambda captures index. GetShopUI calls it only when the server replies with an error
		// code, and it then moves one more step left from the shop that failed, so one unreachable
		// shop is skipped.
		GetShopUI((ShopTypeInfo)index,null,()=>{

			index--;
			while(index >= 0 && !IsShopOpen((ShopTypeInfo)index))
			{
				index --;
			}
			if(index < 0)
			{
				index = 5;
				while(index >= 0 && !IsShopOpen((ShopTypeInfo)index))
				{
					index --;
				}
			}

			GetShopUI((ShopTypeInfo)index,null,null,m_isBackFromRobShop);
		},m_isBackFromRobShop);
	}

	/// <summary>
	/// Mirrors GoLeft but searches upward, restarting at 0 after 5. Example: from 4 with shop 5
	/// closed, index reaches 6, the loop ends, and the search restarts from 0.
	/// </summary>
	private void GoRight(GameObject go)
	{
		int index = m_ShopType;
		index ++;
		while(index <= 5 && !IsShopOpen((ShopTypeInfo)index))
		{
			index ++;
		}
		if(index > 5)
		{
			index = 0;
			while(index <= 5 && !IsShopOpen((ShopTypeInfo)index))
			{
				index ++;
			}
		}

		GetShopUI((ShopTypeInfo)index,null,()=>{
			
			index++;
			while(index <= 5 && !IsShopOpen((ShopTypeInfo)index))
			{
				index ++;
			}
			if(index > 5)
			{
				index = 0;
				while(index <= 5 && !IsShopOpen((ShopTypeInfo)index))
				{
					index ++;
				}
			}

			GetShopUI((ShopTypeInfo)index,null,null,m_isBackFromRobShop);
		},m_isBackFromRobShop);
	}



	/// <summary>
	/// Centered, freely resizing labels keep the currency numbers centered whatever their digit
	/// count.
	/// </summary>
	private void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}

	/// <summary>
	/// Runs after Awake. The touch-up subscription is added only in the main layout and is removed
	/// in OnDestroy.
	/// </summary>
	void Start()
	{
		NGuiHelper.SetArrowFade(m_LeftArrow);
		NGuiHelper.SetArrowFade(m_RightArrow);
		UIManager.SetDepth(m_uiScrv.gameObject);
		if(!m_isBackFromRobShop)
		{
			UIManager.SetDepth(m_DialogObj);
			m_TalkDes = ResWrapper.GetShopDialogDes(m_ShopType,0);
			GetTalk();
			EasyTouch.On_TouchUp += OnTouchUp;
			Town_Manager.SceneCtrl.ShowScene(true);
		}
		// The auto-sell popup opens whenever ItemWrapper reports any auto items.
		if(ItemWrapper.GetAutoItems().Count > 0)
        {
			StartCoroutine(UICommon.LoadUIRes(UI_AutoSell.GetResName(),()=>{
				UIManager.GetAutoSell();
			}));
        }
	}
	/// <summary>
	/// In the black-market layout the static flag is cleared before the overlay is destroyed, so
	/// the next GetShopUI call without the flag builds the main layout. The main layout instead
	/// returns to the previous UI.
	/// </summary>
	void returnBack()
	{
		if(m_isBackFromRobShop)
		{
			m_isBackFromRobShop = false;
			UIManager.DestroyShopBlack();
		}
		else
		{
			UIManager.ReturnLastUI(this,null,true);
		}
	}

    void Update()
	{
		// Re-registers the escape handler on every frame, so Escape behaves like the back button.
		UIManager.SetEscapeCallback<UI_Shop>(()=>{
			//左上返回键
			returnBack();
			
		});
		// Only shop 0 counts down; the remaining time is measured in milliseconds until
		// PlayerData.GoblinShopTime.
		if(m_ShopType == 0)
		{
			long time = PlayerData.GoblinShopTime-PlayerData.SystemTime;
			if(time > 0)
			{
				m_uiLabelDisappear.text = GameData.GetLocalText("UI_Shop", "shopCountdown") + FormatTime2(time);
			}
			else
			{
				//神秘商店结束
				PlayerData.ShopInfo.Remove(0);
				// Moving off type 0 stops this branch on later frames while the screen closes.
				// Shop 0's cached entry has been removed just above.
				m_ShopType = 100;
				//神秘商店商品详情消失
				UIManager.DestroyFoodLv3();
				//神秘商店英雄稀有碎片合成消失
				if(UIManager.CheckUITop<UI_HeroRareTip>())
				{
					UIManager.GetHeroRareTip().Close();
				}
				UIManager.ReturnLastUI(this,null,true);
			}
		}
	}
	/// <summary>
	/// Converts milliseconds to zero-padded HH:MM:SS, truncating each part. Example: 3,725,000
	/// gives 1 hour, 2 minutes and 5 seconds, shown as "01:02:05". Hours are not wrapped at 24, and
	/// counts of 100 or more print in full.
	/// </summary>
	private string FormatTime2(long longTime)
	{
		long _hoursNum,_minuteNum,_secondNum;
		_hoursNum = longTime/(1000*3600);
		_minuteNum = (longTime%(1000*3600))/(1000*60);
		_secondNum = (longTime%(1000*60))/1000;
		string _hoursStr,_minuteStr,_secondStr;
		_hoursStr = _hoursNum.ToString();
		_minuteStr = _minuteNum.ToString();
		_secondStr = _secondNum.ToString();
		if(_hoursNum < 10)
		{
			_hoursStr = "0" + _hoursNum;
		}
		if(_minuteNum < 10)
		{
			_minuteStr = "0" + _minuteNum;
		}
		if(_secondNum < 10)
		{
			_secondStr = "0" + _secondNum;
		}
		return _hoursStr + ":" + _minuteStr + ":" + _secondStr;
	}

	/// <summary>
	/// Runs from InitData's NPC-load callback and needs m_NpcObj. Once the bundle loads, it
	/// replaces any previous camera and first places it 5.7 units (3.8 × 1.5) above the NPC, with
	/// the NPC's angles plus 3° pitch and 10° yaw. From there it takes the world point at viewport
	/// (0.15, 0.5) and depth 27 as the final position, turns the camera 180° in yaw, and hides the
	/// town character.
	/// </summary>
	void CreateCamera()
	{
		List<string> _poolList = new List<string>();
		_poolList.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(_poolList,()=>{
			if(m_3DCamera != null)
			{
				Destroy(m_3DCamera);
			}
			m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
			Vector3 _pos = m_3DCamera.transform.localPosition;
			Quaternion _rot = m_3DCamera.transform.localRotation;
			m_3DCamera.transform.position = m_NpcObj.transform.position + 3.8f*new Vector3(0,1.5f,0);
			m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.eulerAngles + new Vector3(3f,10,0));
			Vector3 _camRot = m_3DCamera.transform.eulerAngles;
			m_Rot = Quaternion.Euler(new Vector3(_camRot.x,_camRot.y-180,_camRot.z));
            // All three branches compute the same viewport point; they differ only in which field
            // the field of view is read from.
            if (m_ShopType == 3)
            {
                m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.15f, 0.5f, 27f));
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov_arena;
            }
			else if(m_ShopType == 0)
			{
				 m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.15f,0.5f,27f));
				 m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
			}
			else
			{
				m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.15f,0.5f,27f));
				m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
			}
			m_3DCamera.transform.localPosition = m_Pos;
			m_3DCamera.transform.localRotation = m_Rot;
			Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
		}));

	}
	/// <summary>
	/// Maps each shop type to its unlock check; any type without a case counts as closed.
	/// </summary>
	public static bool IsShopOpen(ShopTypeInfo type)
	{
		switch(type)
		{
		case ShopTypeInfo.Gnome:
			//UPoint表里id等于2的位置
			List<tbl_MainUIControl> mainuiControlTbl = GameDataBase.GetData<tbl_MainUIControl>();
			tbl_MainUIControl mainUi = null;
			for(int i = 0;i<mainuiControlTbl.Count;i++)
			{
				if(mainuiControlTbl[i].ID == 2)
				{
					mainUi = mainuiControlTbl[i];
				}
			}
			return UIPoint.CheckRedPoint(mainUi.OpenParam);
		case ShopTypeInfo.Mystery:
			return GameData.GetSystemIsOpen<UI_Shop>(1,false);
		case ShopTypeInfo.Expedition:
			return GameData.GetSystemIsOpen<UI_Expedition>();
		case ShopTypeInfo.Fame:
			return GameData.GetSystemIsOpen<UI_Arena>();
		case ShopTypeInfo.Guild:
			return GameData.GetGuildSystemIsOpen("UI_Shop",PlayerData.GuildInfo.GuildLev);
		default:
			break;
		}
		return false;
	}
	
    /// <summary>
    /// Static entry point. The layout flag is set first so that the instance being loaded reads it
    /// in Awake. Cached data is reused unless it is missing or PlayerData.SystemTime has reached
    /// NextRefreshTime, in which case the items are requested. callBack runs after InitData.
    /// callback2 runs only when the server answers with a non-success code, not when the HTTP
    /// request itself fails.
    /// </summary>
    public static void GetShopUI(ShopTypeInfo shopType,Shop_CallBack callBack = null,Action callback2 = null,bool isBackFromRobShop = false)
	{
        m_isBackFromRobShop = isBackFromRobShop;
        int _type = (int)shopType;
		// A closed shop 0 is refused at once, with no request sent.
		if(_type == 0)
		{
			if(!IsShopOpen((ShopTypeInfo)_type))
			{
				UI_Tips.MessageHint(null,GameData.GetLocalText("UI_Shop","QueenTreasureHasDisappeared"));
				return;
			}
		}
		PELVATIA_ShopInfo _shopInfo = null;
		if(PlayerData.ShopInfo.ContainsKey(_type))
		{
			_shopInfo = PlayerData.ShopInfo[_type];
		}
		if(_shopInfo == null || PlayerData.SystemTime >= _shopInfo.NextRefreshTime)
		{
			if(_shopInfo != null)
			{
				// For shop 0, an expired cache means the shop is gone, so it is not fetched again.
				if(_type == 0)
				{
					//将神秘商店设为不存在
					if(PlayerData.SystemTime >= _shopInfo.NextRefreshTime)
					{
						UI_Tips.MessageHint(null,GameData.GetLocalText("UI_Shop","QueenTreasureHasDisappeared"));
						return;
					}
				}
			}

			HttpCmd _cmd = HttpCmd.CmdGetShopItems(_type);
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd,(HttpResult ret,string strJson) => 
			{
				Debug.Log("CmdGetShopItems: " + strJson);
				if (ret == HttpResult.Success) 
				{
					PELVATIA_ShopInfo _ret = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
					if(_ret.rt == (int)HttpResult.Success)
					{
                        if (!m_isBackFromRobShop)
                        {
							// The reply is stored inside the load callback, after the prefab has
							// loaded, so InitData reads the fresh entry.
							UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                            {
                                //存数据
                                if (PlayerData.ShopInfo.ContainsKey(_type))
                                {
                                    PlayerData.ShopInfo[_type] = _ret;
                                }
                                else
                                {
                                    PlayerData.ShopInfo.Add(_type, _ret);
                                }
                                // If GetShop returns null, neither InitData nor callBack runs,
                                // although the data has already been stored.
                                UI_Shop pop = UIManager.GetShop();
                                if(pop != null)
                                {
                                    pop.InitData(_type);
                                    if(callBack != null)
                                    {
                                        callBack();
                                    }
                                }

                            }));
                        }
                        else
                        {
							UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetBlackShopResName(), () =>
                            {
                                //存数据
                                if (PlayerData.ShopInfo.ContainsKey(_type))
                                {
                                    PlayerData.ShopInfo[_type] = _ret;
                                }
                                else
                                {
                                    PlayerData.ShopInfo.Add(_type, _ret);
                                }
                                UI_Shop pop = UIManager.GetShopBlack();
                                if(pop != null)
                                {
                                    pop.InitData(_type);
                                    if(callBack != null)
                                    {
                                        callBack();
                                    }
                                }

                            }));
                        }
					}
					else
					{
						Debug.Log(_ret.err);
						if(callback2 != null)
						{
							callback2();
						}
					}
				}
			},0,6.0f));
		}
		else
		{
            // The cache is still valid, so the code only loads the layout and rebuilds from
            // PlayerData.ShopInfo.
            if (!m_isBackFromRobShop)
            {
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                {
                    UI_Shop pop = UIManager.GetShop();
                    if (pop != null)
                    {
                        pop.InitData(_type);
                        if(callBack != null)
                        {
                            callBack();
                        }
                    }
                }));
            }
            else
            {
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetBlackShopResName(), () =>
                {
                    UI_Shop pop = UIManager.GetShopBlack();
                    if (pop != null)
                    {
                        pop.InitData(_type);
                        if(callBack != null)
                        {
                            callBack();
                        }
                    }
                }));
            }
		}
	}
	/// <summary>
	/// Builds a new vertical bubble from m_TalkDes, replacing any previous one.
	/// </summary>
	void GetTalk()
	{
		if(m_CurDialogObj)
		{
			Destroy(m_CurDialogObj);
		}
		m_CurDialogObj = NGuiHelper.SetVerticalDialog(m_TalkDes,m_DialogObj,"duihuawenzi2","dikuang");
	}
	
	/// <summary>
	/// A lighter rebuild used after refreshes and buy-flag changes. It copies the data and rebuilds
	/// the grid like InitData, but does not reload the NPC, camera or arrows and starts no scroll
	/// move. A shopType of -1 keeps the current type. PlayerData.ShopInfo must already hold an
	/// entry for the type.
	/// </summary>
	public void InitData1(int shopType)
	{
		if(shopType != -1)
		{
			m_ShopType = shopType;
		}
		if(m_ShopType == 0)
		{
			// Stores the end time of shop 0 in settings, under this class's name.
			GameSetting.SetValue(GetType().Name,"Precious",PlayerData.GoblinShopTime.ToString());
		}
		tbl_NpcInfo npcInfo = GameData.FindNpcInfo(m_NpcId);
		PELVATIA_ShopInfo _shopInfo = PlayerData.ShopInfo[m_ShopType];
		if(_shopInfo.ShopItemsState != null)
		{
			// ToList builds a new list, but the flag objects inside it are the same objects held
			// in the stored array.
			ShopItemsState = _shopInfo.ShopItemsState.ToList();
		}
		else
		{
			ShopItemsState = null;
		}
			
		m_ShopItems = _shopInfo.ShopItems.ToList();
		m_NextRefreshTime = _shopInfo.NextRefreshTime;
		if(!m_isBackFromRobShop)
		{
			m_uiLabelShopName.text = m_ShopNameArr[m_ShopType];
			NGuiHelper.SetLabelFont(m_uiLabelShopName,2,Color.black,"FZHTJW");
		}
		m_ShopItemsState.Clear();
		//重要
		//（第一次运行时）没有设置商品状态时创建(商品数)
		if(ShopItemsState == null)
		{
			ShopItemsState = new List<NTM_ShopItemFlag>();
			for(int i = 0 ; i < m_ShopItems.Count ; i++)
			{
				m_ShopItemsState.Add(0);
				NTM_ShopItemFlag sif = new NTM_ShopItemFlag();
				sif.BuyFlag = 0;
				sif.RewardIndex = 0;
				ShopItemsState.Add(sif);
			}
			_shopInfo.ShopItemsState = ShopItemsState.ToArray();
			
		}
		else//返回时
		{
			// Assumes the stored flags cover every item index.
			for(int i = 0 ; i < m_ShopItems.Count ; i++)
			{
				m_ShopItemsState.Add(ShopItemsState[i].BuyFlag);
			}
		}
		//商店文字显示大类别下的商店名前两个是小商店第三个是黑市
		if(m_ShopType == 0)
		{
			m_uiLabelTimer.gameObject.SetActive(false);
		}
		else
		{
			m_uiLabelDisappear.gameObject.SetActive(false);
			m_uiLabelTimer.text = GameData.GetLocalText("UI_Shop","nextRefreshTime") + GlobalTools.GetDayHour(m_NextRefreshTime) + GameData.GetLocalText("UI_Shop","oclock");
		}
		//商店玩家货币图标显示
		if(m_ShopType == 0 || m_ShopType == 1)
		{
			m_RobGoldIcon.SetActive(false);
			m_GuildIcon.SetActive(false);
			m_FameIcon.SetActive(false);
			m_MoneyNum.text = PlayerData.Coin.ToString();
		}
		else if(m_ShopType  == 2)
		{
			m_GuildIcon.SetActive(false);
			m_GoldIcon.SetActive(false);
			m_FameIcon.SetActive(false);
			m_MoneyNum.text = PlayerData.Deathhead.ToString();
		}
		else if(m_ShopType == 3)
		{
			m_RobGoldIcon.SetActive(false);
			m_GoldIcon.SetActive(false);
			m_GuildIcon.SetActive(false);
			m_MoneyNum.text = PlayerData.Fame.ToString();
		}
		else if(m_ShopType == 4)
		{
			m_FameIcon.SetActive(false);
			m_GoldIcon.SetActive(false);
			m_GuildIcon.SetActive(true);
			m_RobGoldIcon.SetActive(false);
			m_MoneyNum.text = ItemWrapper.GetItemCount(50010).ToString();
		}
		// Types 2 to 4 hide the diamond counter.
		if(m_ShopType == 2 || m_ShopType == 3 || m_ShopType == 4)
		{
			m_DiamondNum.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_DiamondNum.transform.parent.gameObject.SetActive(true);
			m_DiamondNum.text = PlayerData.Diamond.ToString();
		}
		//删除旧商品栏
		for(int i = 0 ; i < m_ItemObjList.Count ; i++)
		{
			Destroy(m_ItemObjList[i]);
		}
		for(int i = 0 ; i < m_ItemGroupList.Count ; i++)
		{
			Destroy(m_ItemGroupList[i]);
		}
		m_ItemGroupList.Clear();
		m_ItemObjList.Clear();
		m_BtnOpenList.Clear();
		m_IconBgList.Clear();

		//商品栏创建
		m_TotalGridCount = GameData.GetShopGridCount(m_ShopType);
		int _curGridNum = GameData.GetCurShopGridCount(m_ShopType);
		int _itemNum = Mathf.Min(m_TotalGridCount,m_ShopItems.Count+1,_curGridNum+1);
		for(int i = 0 ; i < _itemNum ; i++)
		{
			CreateItem(i);
		}
		// Stops any scroll actions still pending on the scroll view.
		iAction.ClearAction(m_uiScrv.gameObject);
	}
	/// <summary>
	/// Counts open shops among types 0 to 4. Type 0 counts when PlayerData.ShopInfo holds an entry
	/// for it; the other types call the same system-open checks that IsShopOpen uses.
	/// </summary>
	public int HowManyShopOpened()
	{
		int count = 0;
		for(int i = 0;i<5;i++)
		{
			switch(i)
			{
			case 0:
				if(PlayerData.ShopInfo.ContainsKey(i))
				{
					count++;
				}
				break;
			case 1:
				if(GameData.GetSystemIsOpen<UI_Shop>(1,false))
				{
					count ++;
				}
				break;
			case 2:
				if(GameData.GetSystemIsOpen<UI_Expedition>())
				{
					count ++;
				}
				break;
			case 3:
				if(GameData.GetSystemIsOpen<UI_Arena>())
				{
					count ++;
				}
				break;
			case 4:
				if(GameData.GetGuildSystemIsOpen("UI_Shop",PlayerData.GuildInfo.GuildLev))
				{
					count ++;
				}
				break;
			default:break;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Full setup for a shop type. It picks the NPC for the current town and toggles the arrows. In
	/// the main layout, it loads the NPC and rebuilds the data, labels and grid inside that load
	/// callback, so the grid appears only once the NPC asset is ready, while the dialog line is set
	/// at once. The black-market layout does the same rebuild immediately.
	/// </summary>
	public void InitData(int shopType)
	{
		if(shopType != -1)
		{
			m_ShopType = shopType;
		}
		// The NPC id list is indexed by the current town's index.
		m_NpcId = ResWrapper.GetShopNpcId(m_ShopType)[Town_Manager.GetCurrentTownIndex()];
		//设置神秘商店的开启时间
		if(m_ShopType == 0)
		{
			GameSetting.SetValue(GetType().Name,"Precious",PlayerData.GoblinShopTime.ToString());
		}
		tbl_NpcInfo npcInfo = GameData.FindNpcInfo(m_NpcId);
		int count = HowManyShopOpened ();
		// The arrows appear only when at least two shops are open.
		if(count <= 1)
		{
			m_LeftArrow.SetActive(false);
			m_RightArrow.SetActive(false);
		}
		else
		{
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}
		if(!m_isBackFromRobShop)
		{
			//加NPC立绘
			List<string> _poolList = new List<string>();
			_poolList.Add(npcInfo.Prefab);
			// The callback reads m_ShopType when it runs, not when it was queued.
			UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(_poolList,()=>{
				if(m_NpcObj != null)
				{
					Destroy(m_NpcObj);
				}
				m_NpcObj = ResourceMgr.CreateGameObject(npcInfo.Prefab);
				m_NpcObj.transform.localPosition = GlobalTools.Float3ToVector3(npcInfo.Position);
				m_NpcObj.transform.localEulerAngles = GlobalTools.Float3ToVector3(npcInfo.Rotation);
				m_NpcObj.transform.localScale = GlobalTools.Float3ToVector3(npcInfo.Scale);
				m_NpcObj.name = npcInfo.Name;
				// Looping idle animation: shop 0 plays standTS and the other shops play stand.
				m_NpcObj.animation.wrapMode = WrapMode.Loop;
				if(m_ShopType == 0)
				{
					m_NpcObj.animation.Play("standTS");
				}
				else
				{
					m_NpcObj.animation.Play("stand");
				}
				// The collider gives ModClick's raycast something to hit on the NPC.
				CapsuleCollider col = m_NpcObj.AddComponent<CapsuleCollider>();
				col.isTrigger = false;
				col.center = new Vector3(0,0.68f,0);
				col.radius = 0.5f;
				col.height = 2.5f;
				ModelHelper.ChangeWeaponNPC(m_NpcObj,npcInfo.WeaponLookID,true);
				ModelHelper.AddShadow(m_NpcObj.transform,npcInfo.ID);
				// Must come after the NPC is created, because CreateCamera positions the camera
				// relative to m_NpcObj.
				CreateCamera();
				//重要
				PELVATIA_ShopInfo _shopInfo = PlayerData.ShopInfo[m_ShopType];
				if(_shopInfo.ShopItemsState != null)
				{
					ShopItemsState = _shopInfo.ShopItemsState.ToList();
				}
				else
				{
					ShopItemsState = null;
				}
				
				m_ShopItems = _shopInfo.ShopItems.ToList();
				m_NextRefreshTime = _shopInfo.NextRefreshTime;

				m_uiLabelShopName.text = m_ShopNameArr[m_ShopType];
				NGuiHelper.SetLabelFont(m_uiLabelShopName,2,Color.black,"FZHTJW");

				m_ShopItemsState.Clear();
				//重要
				//（第一次运行时）没有设置商品状态时创建 (商品数)
				if(ShopItemsState == null)
				{
					ShopItemsState = new List<NTM_ShopItemFlag>();
					for(int i = 0 ; i < m_ShopItems.Count ; i++)
					{
						m_ShopItemsState.Add(0);
						NTM_ShopItemFlag sif = new NTM_ShopItemFlag();
						sif.BuyFlag = 0;
						sif.RewardIndex = 0;
						ShopItemsState.Add(sif);
					}
					_shopInfo.ShopItemsState = ShopItemsState.ToArray();
					
				}
				else//返回时
				{
					for(int i = 0 ; i < m_ShopItems.Count ; i++)
					{
						m_ShopItemsState.Add(ShopItemsState[i].BuyFlag);
					}
				}
				//商店文字显示大类别下的商店名前两个是小商店第三个是黑市
				if(m_ShopType == 0)
				{
					m_uiLabelTimer.gameObject.SetActive(false);
					m_uiLabelDisappear.gameObject.SetActive(true);
				}
				else
				{
					m_uiLabelTimer.gameObject.SetActive(true);
					m_uiLabelDisappear.gameObject.SetActive(false);
					m_uiLabelTimer.text = GameData.GetLocalText("UI_Shop","nextRefreshTime") + GlobalTools.GetDayHour(m_NextRefreshTime) + GameData.GetLocalText("UI_Shop","oclock");
				}
				//商店玩家货币图标显示
				if(m_ShopType == 0 || m_ShopType == 1)
				{
					m_GoldIcon.SetActive(true);
					m_GuildIcon.SetActive(false);
					m_FameIcon.SetActive(false);
					m_RobGoldIcon.SetActive(false);
					m_MoneyNum.text = PlayerData.Coin.ToString();
				}
				else if(m_ShopType  == 2)
				{
					m_RobGoldIcon.SetActive(true);
					m_GoldIcon.SetActive(false);
					m_FameIcon.SetActive(false);
					m_GuildIcon.SetActive(false);
					m_MoneyNum.text = PlayerData.Deathhead.ToString();
				}
				else if(m_ShopType == 3)
				{
					m_FameIcon.SetActive(true);
					m_GoldIcon.SetActive(false);
					m_GuildIcon.SetActive(false);
					m_RobGoldIcon.SetActive(false);
					m_MoneyNum.text = PlayerData.Fame.ToString();
				}
				else if(m_ShopType == 4)
				{
					m_FameIcon.SetActive(false);
					m_GoldIcon.SetActive(false);
					m_GuildIcon.SetActive(true);
					m_RobGoldIcon.SetActive(false);
					m_MoneyNum.text = ItemWrapper.GetItemCount(50010).ToString();
				}
				if(m_ShopType == 2 || m_ShopType == 3 || m_ShopType == 4)
				{
					m_DiamondNum.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					m_DiamondNum.transform.parent.gameObject.SetActive(true);
					m_DiamondNum.text = PlayerData.Diamond.ToString();
				}
				//删除旧商品栏
				for(int i = 0 ; i < m_ItemObjList.Count ; i++)
				{
					Destroy(m_ItemObjList[i]);
				}
				for(int i = 0 ; i < m_ItemGroupList.Count ; i++)
				{
					Destroy(m_ItemGroupList[i]);
				}
				m_ItemGroupList.Clear();
				m_ItemObjList.Clear();
				m_BtnOpenList.Clear();
				m_IconBgList.Clear();
				//商品栏创建
				m_TotalGridCount = GameData.GetShopGridCount(m_ShopType);
				int _curGridNum = GameData.GetCurShopGridCount(m_ShopType);
				int _itemNum = Mathf.Min(m_TotalGridCount,m_ShopItems.Count+1,_curGridNum+1);
				for(int i = 0 ; i < _itemNum ; i++)
				{
					CreateItem(i);
				}
			}));
			// Opening line, taken from dialog state 0.
			m_TalkDes = ResWrapper.GetShopDialogDes(m_ShopType,0);
			GetTalk();
		}
		else
		{
			PELVATIA_ShopInfo _shopInfo = PlayerData.ShopInfo[m_ShopType];
			if(_shopInfo.ShopItemsState != null)
			{
				ShopItemsState = _shopInfo.ShopItemsState.ToList();
			}
			else
			{
				ShopItemsState = null;
			}

			m_ShopItems = _shopInfo.ShopItems.ToList();
			m_NextRefreshTime = _shopInfo.NextRefreshTime;
			// The black-market layout writes the shop name to its own label.
			transform.Find("heishishangdian").GetComponent<UILabel>().text = m_ShopNameArr[m_ShopType];
			m_ShopItemsState.Clear();
			//重要
			//（第一次运行时）没有设置商品状态时创建 (商品数)
			if(ShopItemsState == null)
			{
				ShopItemsState = new List<NTM_ShopItemFlag>();
				for(int i = 0 ; i < m_ShopItems.Count ; i++)
				{
					m_ShopItemsState.Add(0);
					NTM_ShopItemFlag sif = new NTM_ShopItemFlag();
					sif.BuyFlag = 0;
					sif.RewardIndex = 0;
					ShopItemsState.Add(sif);
				}
				_shopInfo.ShopItemsState = ShopItemsState.ToArray();

			}
			else//返回时
			{
				for(int i = 0 ; i < m_ShopItems.Count ; i++)
				{
					m_ShopItemsState.Add(ShopItemsState[i].BuyFlag);
				}
			}
			//商店文字显示大类别下的商店名前两个是小商店第三个是黑市
			if(m_ShopType == 0)
			{
				m_uiLabelTimer.gameObject.SetActive(false);
				m_uiLabelDisappear.gameObject.SetActive(true);
			}
			else
			{
				m_uiLabelTimer.gameObject.SetActive(true);
				m_uiLabelDisappear.gameObject.SetActive(false);
				m_uiLabelTimer.text = GameData.GetLocalText("UI_Shop","nextRefreshTime") + GlobalTools.GetDayHour(m_NextRefreshTime) + GameData.GetLocalText("UI_Shop","oclock");
			}
			//商店玩家货币图标显示
			if(m_ShopType == 0 || m_ShopType == 1)
			{
				m_GoldIcon.SetActive(true);
				m_GuildIcon.SetActive(false);
				m_FameIcon.SetActive(false);
				m_RobGoldIcon.SetActive(false);
				m_MoneyNum.text = PlayerData.Coin.ToString();
			}
			else if(m_ShopType  == 2)
			{
				m_RobGoldIcon.SetActive(true);
				m_GoldIcon.SetActive(false);
				m_FameIcon.SetActive(false);
				m_GuildIcon.SetActive(false);
				m_MoneyNum.text = PlayerData.Deathhead.ToString();
			}
			else if(m_ShopType == 3)
			{
				m_FameIcon.SetActive(true);
				m_GoldIcon.SetActive(false);
				m_GuildIcon.SetActive(false);
				m_RobGoldIcon.SetActive(false);
				m_MoneyNum.text = PlayerData.Fame.ToString();
			}
			else if(m_ShopType == 4)
			{
				m_FameIcon.SetActive(false);
				m_GoldIcon.SetActive(false);
				m_GuildIcon.SetActive(true);
				m_RobGoldIcon.SetActive(false);
				m_MoneyNum.text = ItemWrapper.GetItemCount(50010).ToString();
			}
			if(m_ShopType == 2 || m_ShopType == 3 || m_ShopType == 4)
			{
				m_DiamondNum.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_DiamondNum.transform.parent.gameObject.SetActive(true);
				m_DiamondNum.text = PlayerData.Diamond.ToString();
			}
			//删除旧商品栏
			for(int i = 0 ; i < m_ItemObjList.Count ; i++)
			{
				Destroy(m_ItemObjList[i]);
			}
			for(int i = 0 ; i < m_ItemGroupList.Count ; i++)
			{
				Destroy(m_ItemGroupList[i]);
			}
			m_ItemGroupList.Clear();
			m_ItemObjList.Clear();
			m_BtnOpenList.Clear();
			m_IconBgList.Clear();
			//商品栏创建
			m_TotalGridCount = GameData.GetShopGridCount(m_ShopType);
			int _curGridNum = GameData.GetCurShopGridCount(m_ShopType);
			int _itemNum = Mathf.Min(m_TotalGridCount,m_ShopItems.Count+1,_curGridNum+1);
			for(int i = 0 ; i < _itemNum ; i++)
			{
				CreateItem(i);
			}
		}
		iAction.ClearAction(m_uiScrv.gameObject);
		// Starts an ActionScrvMoveTo built from the position saved in Awake.
		iAction.AddAction(m_uiScrv.gameObject,new ActionScrvMoveTo(0.25f,m_ScrvPosition
			,new Vector3(0,0,0)));
	}
	
	/// <summary>
	/// Clones the template into a new group and lays cells out in two rows: even indices on the
	/// first row and odd indices on the second, at column index / 2. Example: index 5 sits 2 column
	/// offsets plus one row offset from the template. Cells must be created in ascending order,
	/// because InitObj appends to m_IconBgList.
	/// </summary>
	void CreateItem(int index)
	{
		GameObject item = Instantiate(m_ItemObj);
		//群组
		GameObject group = new GameObject();
		group.transform.parent = m_ItemObj.transform.parent;
		group.transform.localPosition = Vector3.zero;
		group.transform.localScale = new Vector3(1,1,1);
		group.name = index.ToString();
		item.transform.parent = group.transform;
		item.transform.localScale = new Vector3(1,1,1);
		if(index % 2 == 0)
		{
			item.transform.localPosition = m_ItemObj.transform.localPosition + index/2*m_ColOffSet;
		}
		else
		{
			item.transform.localPosition = m_ItemObj.transform.localPosition + index/2*m_ColOffSet + m_RowOffSet;
		}
		item.SetActive(true);
		GameObject itemzhezhao = item.transform.Find("itemzhezhao").gameObject;
		int _curGridNum = GameData.GetCurShopGridCount(m_ShopType);
		// A cell shows an item only when its index is below both the unlocked count and the item
		// count; the other cells are locked.
		int _validNum = Mathf.Min(_curGridNum,m_ShopItems.Count);
		if(index < _validNum)
		{
			UIEventListener.Get(item).onClick = BtnClick;
			InitObj(item,index);
			GameObject nohaveitem = item.transform.Find("nohave").gameObject;
			// Unbought cells hide the sold-out marker and the mask; bought cells keep both and
			// have their icon button disabled.
			if(m_ShopItemsState[index] == 0)
			{
				nohaveitem.SetActive(false);
				itemzhezhao.SetActive(false);
			}
			else
			{
				m_IconBgList[index].GetComponent<UIButton>().enabled = false;
			}
			item.transform.Find("open").gameObject.SetActive(false);
			item.transform.Find("condition").gameObject.SetActive(false);

		}
		else
		{
			item.transform.Find("item").gameObject.SetActive(false);
			item.transform.Find("nohave").gameObject.SetActive(false);

			item.name = "UnLock";
			// When the condition's second value is 0, the cell can be opened now for diamonds;
			// otherwise only its condition text is shown.
			int[] _con = GameData.GetShopCondition(m_ShopType,index);
			if(_con[1] == 0)
			{
				item.transform.Find("condition").gameObject.SetActive(false);
				// The open cost is looked up from the current item count.
				item.transform.Find("open/open1/cost1").GetComponent<UILabel>().text = GameData.GetOpenShopGridCost(m_ShopType,m_ShopItems.Count).ToString();
				GameObject btnOpen = item.transform.Find("open/open1/open_btn").gameObject;
				UIEventListener.Get(btnOpen).onClick = BtnClick;
				m_BtnOpenList.Add(btnOpen);
				UILabel lbl = item.transform.Find("open/open1/open_lbl").GetComponent<UILabel> ();
				NGuiHelper.SetLabelFont(lbl, 2,Color.black,"FZHTJW");
				UILabel lblCond = item.transform.Find("open/open1/cond1").GetComponent<UILabel>();
				SetLabelDes(_con,lblCond);
				// Hides the point child when the player has fewer diamonds than the open cost.
				if(PlayerData.Diamond < GameData.GetOpenShopGridCost(m_ShopType,m_ShopItems.Count))
				{
					item.transform.Find("open/open1/point").gameObject.SetActive(false);
				}
			}
			else
			{
				item.transform.Find("open").gameObject.SetActive(false);
				UILabel lbl = item.transform.Find("condition/cond").GetComponent<UILabel>();
				SetLabelDes(_con,lbl);
			}
		}
		m_ItemObjList.Add(item);
		m_ItemGroupList.Add(group);
	}
	
	/// <summary>
	/// Fills one item cell from m_ShopItems[index] and appends its icon background to m_IconBgList,
	/// so BtnClick can map a click back to its index. Cointype indexes the icon array,
	/// m_CoinTypeArr and the holdings array alike, so it must be 0 to 4.
	/// </summary>
	void InitObj(GameObject item,int index)
	{
		GameObject gold = item.transform.Find("item/gold").gameObject;
		GameObject diamond = item.transform.Find("item/diamond").gameObject;
		GameObject fame = item.transform.Find("item/exp").gameObject;
		GameObject team = item.transform.Find("item/team").gameObject;
		GameObject robgold = item.transform.Find("item/Pirate_gold").gameObject;
		UILabel costNameLbl = item.transform.Find("item/costname").GetComponent<UILabel>();
		UILabel costLbl = item.transform.Find("item/cost").GetComponent<UILabel>();
		costLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		UILabel nameLbl = item.transform.Find("item/name").GetComponent<UILabel>();
		UISprite spriteIcon = item.transform.Find("item/icon/tubiao").GetComponent<UISprite>();
		UISprite spriteKuang = item.transform.Find("item/icon/kuang").GetComponent<UISprite>();
		spriteIcon.transform.localPosition = Vector3.one;
		spriteKuang.transform.localPosition = Vector3.one;
		UILabel iconNum = item.transform.Find("item/itemnumber").GetComponent<UILabel>();
		iconNum.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		GameObject _iconbg = item.transform.Find("item/icon/iconbg").gameObject;
		UIEventListener.Get(_iconbg).onClick = BtnClick;
		m_IconBgList.Add(_iconbg);
		
		gold.SetActive(false);
		diamond.SetActive(false);
		fame.SetActive(false);
		team.SetActive(false);
		robgold.SetActive(false);
		
		NTM_ShopItem shopItem = m_ShopItems[index];
		GameObject[] coinGoArr = {gold,diamond,fame,team,robgold};
		coinGoArr[shopItem.Cointype].SetActive(true);
		costNameLbl.text = m_CoinTypeArr[shopItem.Cointype];
		int[] _coinNumArr = {PlayerData.Coin,PlayerData.Diamond,PlayerData.Fame,ItemWrapper.GetItemCount(50010),PlayerData.Deathhead};
		
		int _itemCost = shopItem.RewardNum ;
		if(m_ShopItemsState[index] == 1)
		{
			_itemCost = 0;
		}
		// The cell name is RewardID × 100 plus RewardNum, or plus 0 once the item is bought.
		// Example: RewardID 1201 with 3 units gives "120103"; once bought it becomes "120100".
		item.name = (shopItem.RewardID*100 + _itemCost).ToString();
		
		// The price turns red when the player's holding of that currency is below it.
		if(_coinNumArr[shopItem.Cointype] < shopItem.Price)
		{
			costLbl.color = Color.red;
		}
		else
		{
			costLbl.color = Color.white;
		}
		costLbl.text = shopItem.Price.ToString();
		nameLbl.text = ResWrapper.GetName(shopItem.RewardID,false,-1);
		NGuiHelper.SetItemRareWithoutOutline(nameLbl,ResWrapper.GetRare(shopItem.RewardID),true);
		UISprite lockSprite = item.transform.Find("itemzhezhao").GetComponent<UISprite>();
		// The mask is drawn above the name, and the sold-out label above the mask.
		lockSprite.depth = nameLbl.depth+1;
		item.transform.Find("nohave/nohavekuang").GetComponent<UILabel>().depth = lockSprite.depth+1;
		iconNum.text = "X" + shopItem.RewardNum.ToString();
		NGuiHelper.ChangeIconByID(spriteIcon,shopItem.RewardID);
		NGuiHelper.ChangeSmallFrameByID(spriteKuang,shopItem.RewardID);
		int itemID = shopItem.RewardID;
		UISprite bg = _iconbg.transform.Find("Background").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(bg,itemID);
		_iconbg.GetComponent<UIButton>().normalSprite = bg.spriteName;
		NGuiHelper.CreateShopEffect(itemID,spriteKuang.gameObject);
	}
	
	//刷新
	void RefreshShop(int itemType)
	{
		// Paid refresh. On success it replaces the stored shop info, applies the item changes and
		// raises the VIP counter for itemType, so the next price lookup uses a higher count. It
		// then redraws with InitData1 and, in the main layout, shows a dialog line from state 3.
		Debug.Log("m_ShopType: " + m_ShopType);
		HttpCmd _cmd = HttpCmd.CmdRefreshShop(m_ShopType);
		StartCoroutine(HttpBase.SendMsg(_cmd,(HttpResult ret,string strJson) => 
		{
			Debug.Log("CmdRefreshShop: " + strJson);
			if (ret == HttpResult.Success) 
			{
				PELVATIA_ShopInfo _ret = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
				if(_ret.rt == (int)HttpResult.Success)
				{
					if(PlayerData.ShopInfo.ContainsKey(m_ShopType))
					{
						PlayerData.ShopInfo[m_ShopType] = _ret;
					}
					else
					{
						PlayerData.ShopInfo.Add(m_ShopType,_ret);
					}
					PlayerData.UpdateItemChange(_ret.ItemChange,strJson);
					PlayerData.AddVipCountByKey(itemType);
					InitData1(m_ShopType);
					if(!m_isBackFromRobShop)
					{
						SetNpcDialog(3);
					}
				}
				else
				{
					Debug.Log(_ret.err);
				}
			}
		},0,6.0f));
	}
	//开启商店格子
	void UnLockGrid()
	{
		// Unlocks one grid cell; the reply carries the new item, which InitGrid appends. For shop
		// 1, PlayerData.ShopGrid is also raised, stopping at 8.
		HttpCmd _cmd = HttpCmd.CmdUnlockGrid(m_ShopType);
		StartCoroutine(HttpBase.SendMsg(_cmd,(HttpResult ret,string strJson) => 
		{
			Debug.Log("StarUp: " + strJson);
			if (ret == HttpResult.Success) 
			{
				PELVATIA_ShopGridInfo _ret = GameJson.ToObject<PELVATIA_ShopGridInfo>(strJson);
				if(_ret.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(_ret.ItemChange,strJson);
					InitGrid(_ret.NewItem);
					if(m_ShopType  == 1 && PlayerData.ShopGrid < 8)
					{
						PlayerData.ShopGrid ++;
					}
				}
				else
				{
					Debug.Log(_ret.err);
				}
			}
		},0,6.0f));
	}
	//规则表达
	void SetLabelDes(int[] con,UILabel lbl)
	{
		// When con[0] is 0, the label shows the rankToStart text with con[2]. When con[0] is 1, it
		// joins whichever of level con[3], VIP con[4] and guild level con[5] are positive, using
		// the localized Or. Example: {1, x, x, 30, 0, 5} gives the level-30 text, then Or, then
		// the guild-level-5 text. Any other con[0] leaves the label as it was.
		if(con[0] == 0)
		{
			lbl.text =string.Format(GameData.GetLocalText("UI_Shop","rankToStart"),con[2]);
		}
		else if(con[0] == 1)
		{
			string condStr = string.Empty;
			if(con[3] > 0)
			{
				condStr += string.Format(GameData.GetLocalText("UI_Shop","lvToStart"),con[3]);
			}
			if(con[4] > 0)
			{
				if(!condStr.Equals(string.Empty))
				{
					condStr += GameData.GetLocalText("UI_Shop","Or");
				}
				condStr +=  string.Format(GameData.GetLocalText("UI_Shop","vipToStart"),con[4]);
			}
			if(con[5] > 0)
			{
				if(!condStr.Equals(string.Empty))
				{
					condStr += GameData.GetLocalText("UI_Shop","Or");
				}
				condStr +=  string.Format(GameData.GetLocalText("UI_Shop","guildLvToStart"),con[5]);
			}
			lbl.text = condStr;
		}
	}
	/// <summary>
	/// Turns the locked cell into the new item's cell and rewrites both arrays in
	/// PlayerData.ShopInfo so they stay in step. The locked cell sat at the old item count, which
	/// is Count - 1 after the append. Example: with 6 items the locked cell is 6; after the append
	/// Count is 7, cell 6 is filled, and with a total of 8, CreateItem(7) adds the next locked
	/// cell.
	/// </summary>
	void InitGrid(NTM_ShopItem shopItem)
	{
		m_ShopItems.Add(shopItem);
		PlayerData.ShopInfo[m_ShopType].ShopItems = m_ShopItems.ToArray();
		m_ShopItemsState.Add(0);
		NTM_ShopItemFlag sif = new NTM_ShopItemFlag();
		sif.BuyFlag = 0;
		sif.RewardIndex = 0;
		ShopItemsState.Add(sif);
		PlayerData.ShopInfo[m_ShopType].ShopItemsState = ShopItemsState.ToArray();
		
		// Currency may have been spent, so the counters are redrawn.
		if(m_ShopType == 0 || m_ShopType == 1)
		{
			m_MoneyNum.text = PlayerData.Coin.ToString();
			m_DiamondNum.text = PlayerData.Diamond.ToString();
		}
		else if(m_ShopType  == 2)
		{
			m_MoneyNum.text = PlayerData.Deathhead.ToString();
		}
		else if(m_ShopType == 3)
		{
			m_MoneyNum.text = PlayerData.Fame.ToString();
		}
		else if(m_ShopType == 4)
		{
			m_MoneyNum.text = ItemWrapper.GetItemCount(50010).ToString();
		}
		
		// List indices equal grid indices, because the cells were created in order.
		GameObject item = m_ItemObjList[m_ShopItems.Count-1];
		UIEventListener.Get(item).onClick = BtnClick;
		GameObject itemzhezhao = item.transform.Find("itemzhezhao").gameObject;
		itemzhezhao.SetActive(false);
		item.transform.Find("item").gameObject.SetActive(true);
		InitObj(item,m_ShopItems.Count-1);
		item.transform.Find("open").gameObject.SetActive(false);
		if(m_ShopItems.Count < m_TotalGridCount)
		{
			CreateItem(m_ShopItems.Count);
		}
	}
	/// <summary>
	/// Marks a cell as bought in both flag lists, writes the flags back to the stored shop info and
	/// redraws the whole grid.
	/// </summary>
	public void InitNoHaveGrid(int gridIndex)
	{
		m_ShopItemsState[gridIndex] = 1;
		ShopItemsState[gridIndex].BuyFlag = 1;
		PlayerData.ShopInfo[m_ShopType].ShopItemsState = ShopItemsState.ToArray();
		InitData1(m_ShopType);
	}
	/// <summary>
	/// The current bubble is removed before a new line is chosen for dialogState.
	/// </summary>
	public void SetNpcDialog(int dialogState)
	{
		if(m_CurDialogObj != null)
		{
			Destroy(m_CurDialogObj);
			m_CurDialogObj = null;
		}
		// Asks for a line that differs from the one shown, so the same line does not play twice
		// in a row. After a limited number of tries the shown line is kept, so a dialog state
		// with only one line still works.
		for(int _try = 0; _try < 20; _try++)
		{
			string _dialogStr = ResWrapper.GetShopDialogDes(m_ShopType,dialogState);
			if(!m_TalkDes.Equals(_dialogStr))
			{
				m_TalkDes = _dialogStr;
				break;
			}
		}
		GetTalk();
	}
	
	/// <summary>
	/// Refetches the shop when a click finds the refresh time has passed, then runs the full
	/// InitData and shows the refreshed hint.
	/// </summary>
	void GetShopItems()
	{
		HttpCmd _cmd = HttpCmd.CmdGetShopItems(m_ShopType);
		StartCoroutine(HttpBase.SendMsg(_cmd,(HttpResult ret,string strJson) => 
		{
			Debug.Log("StarUp: " + strJson);
			if (ret == HttpResult.Success) 
			{
				PELVATIA_ShopInfo _ret = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
				if(_ret.rt == (int)HttpResult.Success)
				{
					if(PlayerData.ShopInfo.ContainsKey(m_ShopType))
					{
						PlayerData.ShopInfo[m_ShopType] = _ret;
					}
					else
					{
						PlayerData.ShopInfo.Add(m_ShopType,_ret);
					}
					
					InitData(m_ShopType);
					UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_Shop","shopRefresh"));
				}
				else
				{
					Debug.Log(_ret.err);
				}
			}
		},0,6.0f));
	}
	/// <summary>
	/// Single handler for every registered button, dispatched by object identity in this order:
	/// back, guide, refresh, locked-cell open buttons, then item cells and their icon backgrounds.
	/// </summary>
	void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
		else if(obj == m_BtnGuide)
		{
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), () =>
           	{
                UI_GameIntroduction pop = UIManager.GetGameIntroduction();
                pop.InitData(typeof(UI_Shop).Name);
                NGuiHelper.NGuiPopup(pop.gameObject);

               }));
            
		}
		else if(obj == m_BtnRefresh)
		{
			// Shop 1, when at least one of item 55005 is held, offers a refresh that uses that
			// item instead of currency.
			if (ItemWrapper.GetItemCount(55005) > 0&&m_ShopType==1)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_Alert.GetResName(), () =>
				{
					UIManager.GetAlert().Show(AlertType.OK_CANCEL_SHOWITEM,
						new AlertParam(GameData.GetLocalText("UI_Shop", "RefreshShop"), GameData.GetLocalText("UI_Shop", "UseItemRefrest"), 55005,
						() =>
						{
							int _costIndex = m_CostGrowIndex[m_ShopType] ;
							HttpCmd _cmd = HttpCmd.CmdRefreshShop(m_ShopType);
							StartCoroutine(HttpBase.SendMsg(_cmd, (HttpResult ret, string strJson) =>
							{
								Debug.Log("StarUp: " + strJson);
								if (ret == HttpResult.Success)
								{
									PELVATIA_ShopInfo _ret = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
									if (_ret.rt == (int)HttpResult.Success)
									{
										if (PlayerData.ShopInfo.ContainsKey(m_ShopType))
										{
											PlayerData.ShopInfo[m_ShopType] = _ret;
										}
										else
										{
											PlayerData.ShopInfo.Add(m_ShopType, _ret);
										}
										PlayerData.UpdateItemChange(_ret.ItemChange, strJson);
										InitData1(m_ShopType);
										if (!m_isBackFromRobShop)
										{
											SetNpcDialog(3);
										}
									}
									else
									{
										Debug.Log(_ret.err);
									}
								}
							}, 0, 6.0f));
						}
					));
				}));
				// Returns so the currency-based refresh below does not also start.
				return;
			}
			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), () =>
           	{
                // The price is looked up for the next refresh, with times equal to the current VIP
                // count for this key plus 1.
                int _itemType = m_CostGrowIndex[m_ShopType];
                int _cost = GameData.GetCostByTypeAndTimes(_itemType,PlayerData.GetVipCountByKey(_itemType) + 1);
                //货币类型
                int _coinType = GameData.GetCostTypeByType(_itemType);
                int[] _coinNumArr = {PlayerData.Coin,PlayerData.Diamond,PlayerData.Fame,ItemWrapper.GetItemCount(50010),PlayerData.Deathhead};
                CoinTypeInfo[] _coinTypeArr = {CoinTypeInfo.gold,CoinTypeInfo.diamond,CoinTypeInfo.fame,CoinTypeInfo.guild,CoinTypeInfo.deathhead};
                // If diamonds are short, the recharge UI opens; for any other currency only a
                // not-enough hint is shown.
                if(_coinNumArr[_coinType] < _cost)
                {
                    if(_coinType == 1)
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                    }
                    else
                    {
                        UI_Tips.MessageHint(gameObject,m_CoinTypeArr[_coinType] + GameData.GetLocalText("UI_Shop","notEnough"));
                    }
                }
                else
                {
                    UI_ConfirmDialogModel3 pop = UIManager.GetConfirmDialogModel3();
                    pop.SetContent();
                    pop.InitUI(GameData.GetLocalText("UI_Shop","refreshShop"),string.Format(GameData.GetLocalText("UI_Shop","payForRefreshItem"),_cost,m_CoinTypeArr[_coinType]),GameData.GetLocalText("UI_Shop","refresh"),_cost,
                               _coinTypeArr[_coinType],()=>{RefreshShop(_itemType);});
                }
                
               }));
		}
		else
		{
			// Open buttons are checked first; the first match starts the unlock confirmation and
			// returns.
			for(int i =0;i<m_BtnOpenList.Count;i++)
			{
				if(obj == m_BtnOpenList[i])
				{
					StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), () =>
                    {
                         // The cost is read when the dialog loads, from the item count at that
                         // moment.
                         int _cost = GameData.GetOpenShopGridCost(m_ShopType,m_ShopItems.Count);
                        if(PlayerData.Diamond < _cost)
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                        }
                        else
                        {
                            UI_ConfirmDialogModel3 pop = UIManager.GetConfirmDialogModel3();
                            pop.SetContent();
                            pop.InitUI(GameData.GetLocalText("UI_Shop","buyShopColumn"),string.Format(GameData.GetLocalText("UI_Shop","payForShopColumn"),_cost),GameData.GetLocalText("UI_Shop","open"),_cost
                                       ,CoinTypeInfo.diamond,()=>{UnLockGrid();});
                        }
                    }));
					
					return;
				}
			}
			// Both the cell and its icon background open the purchase popup for index i.
			for(int i = 0 ; i < m_ShopItems.Count ; i++)
			{
				if(obj == m_IconBgList[i] || obj == m_ItemObjList[i])
				{
					if(m_ShopItemsState[i] == 0)
					{
						// Once the refresh time has passed, the stored items are out of date, so
						// the shop is fetched again instead.
						if(PlayerData.SystemTime >= m_NextRefreshTime)
						{
							GetShopItems();
							return;
						}
						int itemId = m_ShopItems[i].RewardID;
						int cost = m_ShopItems[i].Price;
						int coinType = m_ShopItems[i].Cointype;
						int itemCount = m_ShopItems[i].RewardNum;
						int gridIndex = i;

                        List<int> Users=new List<int>();
                        StartCoroutine(UICommon.LoadUIRes(UI_FoodLv3.GetResName(), () =>
                        {
                            s_ShopItemFlag = true;
                            UI_FoodLv3 pop = UIManager.GetFoodLv3();
                            pop.InitShopData(itemId, cost, coinType, itemCount
                                         , m_ShopType, gridIndex, m_NextRefreshTime);
                            NGuiHelper.NGuiPopup(pop.gameObject);
                            // If the item raises any hero's rarity, a second popup lists those
                            // heroes' ids.
                            List<NTM_Hero> Heros = ItemWrapper.Point_IsFoodEatHeroRareUp(itemId, 1);
                            if (Heros.Count != 0)
                                StartCoroutine(UICommon.LoadUIRes(UI_HeroRareTip.GetResName(), () =>
                                {
                                    Users.Clear();
                                    for (int n = 0; n < Heros.Count; n++)
                                    {
                                        Users.Add(Heros[n].id);
                                    }
                                    UIManager.GetHeroRareTip().Show(Users);
                                }));


                        }));



                    }
                    else
                    {
                        UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_Shop","itemSoldOut"));
                    }
                    
                }
			}
		}
	}
	
	/// <summary>
	/// Whole hours of a millisecond value, followed by the localized oclock text; for example,
	/// 7,200,000 gives 2.
	/// </summary>
	string FormatTime(long longTime)
	{
		long _hoursNum = longTime/(1000*3600);
		return _hoursNum + GameData.GetLocalText("UI_Shop","oclock");
	}
	
	/// <summary>
	/// Handles a tap on the 3D view: it raycasts from the shop camera and, when the hit object's
	/// name equals the NPC's name, swaps in a different state-1 line, retrying up to 20 times as
	/// SetNpcDialog does. Nothing happens until CreateCamera has made the camera.
	/// </summary>
	void ModClick(Gesture act)
	{
		if(m_3DCamera == null)
		{
			return; 
		}
		Ray ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit))
		{
			if(hit.transform.name.Equals(m_NpcObj.name))
			{
				if(m_CurDialogObj != null)
				{
					Destroy(m_CurDialogObj);
					m_CurDialogObj = null;
				}
				for(int _try = 0; _try < 20; _try++)
				{
					string _dialogStr = ResWrapper.GetShopDialogDes(m_ShopType,1);
					if(!m_TalkDes.Equals(_dialogStr))
					{
						m_TalkDes = _dialogStr;
						break;
					}
				}
				GetTalk();
			}
		}
	}
	
	/// <summary>
	/// Registered in Start, for the main layout only.
	/// </summary>
	void OnTouchUp(Gesture act)
	{
		ModClick(act);
	}
	/// <summary>
	/// Asset list for the main layout; GetBlackShopResName returns the black-market one.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Shop/UI_Shop"
		};
	}
	public static List<string> GetBlackShopResName()
	{
		return new List<string>
		{
			"Shop/UI_ShopBlack"
		};
	}
	/// <summary>
	/// Frees the NPC and camera created for this screen and drops the touch handler, which does
	/// nothing if it was never added. It then unregisters from UIManager and releases the main
	/// layout's assets.
	/// </summary>
	void OnDestroy()
	{
		if(m_3DCamera != null)
		{
			Destroy(m_3DCamera);
		}
		if(m_NpcObj != null)
		{
			Destroy(m_NpcObj);
		}
		EasyTouch.On_TouchUp -= OnTouchUp;
		UIManager.RemoveDict<UI_Shop>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
}
