/*
 * Runs the badge-making screen. Awake finds and wires the buttons, builds the 3D UI_Badge scene
 * and eleven slot objects, and Start fills the labels and lays the five stone markers over the 3D
 * stones through InitData. A make request goes to the server, and on success
 * MakePropertyBadge_Result stores the returned IDs and starts a one-shot or ten-shot coroutine
 * that flies item icons into the slots. m_AnimFlag blocks input until the animation ends. The
 * click cover then dismisses the results through ClickCover, which restores the buttons and
 * re-reads PlayerData.NextBodgeNPC, the shared index of the current maker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_CoatOfArm : MonoBehaviour
{
	private GameObject m_BtnBack;
	private GameObject m_BtnDescription;
	private GameObject m_BtnMakeBadge;
	private GameObject m_BtnAutoMakeBadge;
	private GameObject m_BtnActive;
	private GameObject m_ItemDes;
	private GameObject m_ItemBadge;

	private GameObject m_DialogObj;
	private GameObject m_CurDialogObj;

	private GameObject m_BadgeDesItem;
	/// <summary>
	/// Eleven anchor objects built in Awake. Entries 0 to 9 are the result slots used by the
	/// ten-shot animation, and entry 10 is the single-make slot. They are handed to UI_Badge
	/// through GetBadgeBagPos.
	/// </summary>
	private List<GameObject> m_uiPos;// 拖尾后的存在位置	
	private List< GameObject> m_uiBagItemList;	
	
	private List<GameObject> m_uiBadgeList;
	
	/// <summary>
	/// Item IDs from the latest make result, in server order. The index of each ID matches the icon
	/// at the same index in m_uiBagItemList, which OnPress relies on.
	/// </summary>
	private List<int> m_BagItemList;	
	private UI_Badge m_uiBadge3D;
	private Vector2 m_UIScale;
	private Camera m_ModelCamera;
	/// <summary>
	/// Maker index in effect when setCurMakeInfo last ran. CreateBadge uses it as the start
	/// position for a single make because NextBodgeNPC is overwritten by then.
	/// </summary>
	private int m_LastMaker = 0;//打造人	
	/// <summary>
	/// Largest value taken from the second element of each lotteryresult entry in the latest make.
	/// It selects the dialog pool in getDialogID.
	/// </summary>
	private int m_BadgeRare = 0; //制作过程中产出的最高品质
	/// <summary>
	/// True from the moment a make result arrives until its animation coroutine finishes. While
	/// set, buttons, back navigation and the click cover ignore input.
	/// </summary>
	private bool m_AnimFlag = false;
	/// <summary>
	/// Full-screen cover created when a result animation starts. Its existence makes any button
	/// click dismiss the results first; setCurMakeInfo destroys it.
	/// </summary>
	private GameObject m_ClickCover;
	/// <summary>
	/// Number shown on the "suishi/2000" label of a result icon whose ID is 71000.
	/// </summary>
	private static int SuishiPrice = 2400;

	/// 纹章品质字符串

	private string[] m_RareDes;
	private UI_TopControl m_uiTopControl;
	/// <summary>
	/// Indexed by stone position 0 to 4, in the same order as the markers in setBadgeEffectPos.
	/// </summary>
	private string[] BadgeSprName = new string[]{"jewel_silver_circle@sprite", "jewel_green_circle@sprite", "jewel_blue_circle@sprite", "jewel_purple_circle@sprite", "jewel_orange_circle@sprite"};
	/// <summary>
	/// Evaluated once per instance when the component is created, so the texts are looked up in the
	/// language active at that moment.
	/// </summary>
	private string[] BadgeDes = new string[]{
		GameData.GetLocalText("UI_CoatOfArm", "MakeBadge1"),
		GameData.GetLocalText("UI_CoatOfArm", "MakeBadge2"),
		GameData.GetLocalText("UI_CoatOfArm", "MakeBadge3"),
		GameData.GetLocalText("UI_CoatOfArm", "MakeBadge4"),
		GameData.GetLocalText("UI_CoatOfArm", "MakeBadge5")};

	/// <summary>
	/// Lists the screen prefab, the 3D badge scene and the model prefabs for ID 10084. OnDestroy
	/// passes the same list to UICommon.ReleaseAssetFromDict, so anything loaded for this screen
	/// must appear here.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> ret = new List<string>();
		ret.Add("CoatOfArm/UI_CoatOfArm");
		ret.Add("Prefabs/Cutscenes/Badge/UI_Badge");
		List<int> mods = new List<int>{10084};
		ret.AddRange(ModelHelper.GetPrefabPathList(mods));
		return ret;
	}
	
	/// <summary>
	/// Undoes the changes Start and Awake made outside this object: the darker ambient light, the
	/// separately created 3D badge scene, the registration in UIManager, the loaded assets and the
	/// special background music.
	/// </summary>
	void OnDestroy()
	{
		RenderSettings.ambientLight = new Color(1f, 1f, 1f);
		Destroy(m_uiBadge3D.gameObject);
		UIManager.RemoveDict<UI_CoatOfArm>();
		UICommon.ReleaseAssetFromDict(UI_CoatOfArm.GetResName());
		Tools.RestoreBgm (true);
	}
	
	void Awake()
	{
		// Special music starts here and OnDestroy restores the previous track, so the two calls
		// stay paired.
		Tools.PlaySpecialBgm ("badge", true);
		List<UIAnchor> anchors = new List<UIAnchor>();
		m_uiTopControl = UI_TopControl.CreateTopControl(gameObject);
		m_uiTopControl.SetPubsShow();
		anchors.Add(m_uiTopControl.gameObject.GetComponent<UIAnchor>());
		anchors.Add(transform.Find("fanhui").GetComponent<UIAnchor>());
		anchors.Add(transform.Find("jixuduihua").GetComponent<UIAnchor>());
		anchors.Add(transform.Find("wenzhang").GetComponent<UIAnchor>());
		anchors.Add(transform.Find("zhizuowenzhang").GetComponent<UIAnchor>());
		anchors.Add(transform.Find("yijianzhizuo").GetComponent<UIAnchor>());
		anchors.Add(transform.Find("jihuoyuanshi").GetComponent<UIAnchor>());
		
		// All seven anchors, including the top bar created just above, are repositioned for the
		// current screen size before the child objects are read.
		UICommon.SetAnchorPosByScreen(anchors, gameObject, null, false);
		
		m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		m_BtnDescription = transform.Find("fanhui/shuoming/shuoming_icon").gameObject;
		UIEventListener.Get(m_BtnDescription).onClick = BtnClick;
		m_BtnMakeBadge = transform.Find("zhizuowenzhang/zhizuoshici").gameObject;
		UIEventListener.Get(m_BtnMakeBadge).onClick = BtnClick;
		m_BtnAutoMakeBadge = transform.Find("yijianzhizuo/zhizuoshici/zhizuoshici").gameObject;
		UIEventListener.Get(m_BtnAutoMakeBadge).onClick = BtnClick;
		m_BtnActive = transform.Find("jihuoyuanshi/zhizuoyici").gameObject;
		UIEventListener.Get(m_BtnActive).onClick = BtnClick;
		
		// 物品详情界面
		m_ItemDes = transform.Find("jinengmiaoshu").gameObject;
		// A separate UIPanel lets Start give this panel its own depth through UIManager.SetDepth.
		m_ItemDes.AddComponent<UIPanel>();
		m_ItemDes.SetActive(false);
		
		// Template for result icons. It stays hidden, and CreateBadge clones it and reuses its
		// parent and position.
		m_ItemBadge = transform.Find("shouchusuishikuang").gameObject;
		m_ItemBadge.SetActive(false);
		
		m_BadgeDesItem = transform.Find("StoneTips").gameObject;
		UILabel txt = m_BadgeDesItem.transform.Find("Tips").GetComponent<UILabel>();
		txt.SetDimensions(250,70);
		txt.pivot = UIWidget.Pivot.Left;
		m_BadgeDesItem.SetActive(false);
		
		// dialog panel
		m_DialogObj = transform.Find("dialog").gameObject;
		
		UISprite uiSprite = transform.Find("dialog/talk_bg").GetComponent<UISprite>();
		uiSprite.pivot = UIWidget.Pivot.Left;
		UILabel uiLabel = transform.Find("dialog/talk_lbl").GetComponent<UILabel>();
		uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		uiLabel.pivot = UIWidget.Pivot.TopRight;
		uiLabel.alignment = NGUIText.Alignment.Left;
		uiLabel.SetDimensions(335,36);
		
		m_DialogObj.SetActive(false);
		
		// The 3D scene is created with no parent, so it is not destroyed along with this screen
		// and OnDestroy removes it explicitly.
		GameObject badge3D = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Badge/UI_Badge", null, false, false, true, false);
		badge3D.name = "UI_Badge";
		badge3D.transform.localPosition = new Vector3(0, 0, 0);
		badge3D.transform.localScale = new Vector3(1, 1, 1);
		m_uiBadge3D = badge3D.AddComponent<UI_Badge>();
		// Camera of the 3D scene, used by GetEffectPos to project 3D stone positions onto this UI.
		m_ModelCamera = m_uiBadge3D.transform.Find("CutSceneCam").GetComponent<Camera>();
		// 创建拖尾轨迹
		m_uiPos = new List<GameObject>();
		// Slots are placed 100 units apart along x relative to the template: i = 0 lands at -200,
		// i = 2 on the template and i = 9 at +700.
		for (int i = 0; i < 10; i++)
		{
			GameObject go = new GameObject();
			go.transform.parent = m_ItemBadge.transform.parent;
			go.transform.localPosition = m_ItemBadge.transform.localPosition + new Vector3(100 * (i - 2) ,  0, 0);
			go.name = "pos" + i;
			m_uiPos.Add(go);
		}
		// 转蛋宝石的位置
		GameObject goA = new GameObject();
		goA.transform.parent = m_ItemBadge.transform.parent;
		// Subtracting only the template's x keeps its y and z, so slot 10 sits at x = 0 on the
		// template's row.
		goA.transform.localPosition = m_ItemBadge.transform.localPosition 
			- new Vector3(m_ItemBadge.transform.localPosition.x, 0, 0);
		goA.name = "pos" + 10;
		m_uiPos.Add(goA);
		m_RareDes = ItemWrapper.GetRareDes();
		SetGoOnTipShow(false);
		transform.Find("zhizuowenzhang/jingbi_icon").gameObject.SetActive(false);
		transform.Find("zhizuowenzhang/pingzhi").gameObject.SetActive(false);
		transform.Find("zhizuowenzhang/5000").gameObject.SetActive(false);
		transform.Find("jihuoyuanshi").gameObject.SetActive(false);
	}

	private void SetGoOnTipShow (bool flag)
	{
		transform.Find ("jixuduihua").gameObject.SetActive (flag);
	}

	/// <summary>
	/// Groups a rarity value into one of five tiers. 0 gives 0, 1 to 2 give 1, 3 to 5 give 2, 6 to
	/// 9 give 3 and 10 to 14 give 4. For example, 7 gives 3, while 15 or any negative value falls
	/// through to 0.
	/// </summary>
	private int GetRareIndex(int Rare)
	{
		if(Rare == 0)
		{
			return 0;
		}
		else if(Rare == 1 || Rare == 2)
		{
			return 1;
		}
		else if(Rare == 3 || Rare == 4 || Rare == 5)
		{
			return 2;
		}
		else if(Rare == 6 || Rare == 7 || Rare == 8 || Rare == 9)
		{
			return 3;
		}
		else if(Rare == 10 || Rare == 11 || Rare == 12 || Rare == 13 || Rare == 14)
		{
			return 4;
		}
		return 0;
	}
	void setFreeTimes()
	{
		UILabel uiLabel = transform.Find("zhizuowenzhang/jinrimianfei").GetComponent<UILabel>();
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		// Shows the next-day message when the free count is zero or below; otherwise the count
		// goes into the FreeTimes format.
		if (PlayerData.FreeBodgeCount <= 0) {
			uiLabel.text = GameData.GetLocalText ("UI_CoatOfArm", "NextDayGetFreeTimes");
		} else {
			uiLabel.text = string.Format(GameData.GetLocalText("UI_CoatOfArm", "FreeTimes"), PlayerData.FreeBodgeCount);
		}
	}
	/// <summary>
	/// Key 26 is both the purchase counter and the cost type. The price shown is the one for the
	/// next purchase (count + 1). The label gets remaining and total uses: with 5 allowed by VIP
	/// level and 2 bought, the arguments are 3 and 5.
	/// </summary>
	void SetActiveHeroStoneTimes()
	{
		int tmpBuyTimes = PlayerData.GetVipCountByKey(26);
		int cost = GameData.GetCostByTypeAndTimes(26, tmpBuyTimes + 1);
		UILabel lbl = transform.Find("jihuoyuanshi/ishu").GetComponent<UILabel>();
		lbl.text = cost.ToString();
		UILabel UITimes = transform.Find("jihuoyuanshi/huodemianfeicishu").GetComponent<UILabel>(); 
		UITimes.overflowMethod = UILabel.Overflow.ResizeFreely;
		int times = GameData.GetVipTimes (PlayerData.VipLevel, VipConfigType.BuyHeroicStone);
		UITimes.text = string.Format(GameData.GetLocalText("UI_CoatOfArm", "CanUseTime"), times - tmpBuyTimes, times);
	}

	/// <summary>
	/// Returns the live list, not a copy, so callers see the same slot objects.
	/// </summary>
	public List<GameObject> GetBadgeBagPos()
	{
		return m_uiPos;
	}
	/// <summary>
	/// 根据NextBodgeNPC设置界面的文字
	/// </summary>
	void setCurMakeInfo()
	{
		// The maker is captured here because MakePropertyBadge_Result later overwrites
		// NextBodgeNPC while the icons still need the previous maker's position.
		m_LastMaker = PlayerData.NextBodgeNPC;
		// Maker info rows are looked up 1-based, so maker index 0 reads row 1. Cost[1] is the
		// price shown in the hint and checked against diamonds in BtnClick.
		tbl_BadgeNpcInfo info = GameData.GetBadgeNpcInfoByID(PlayerData.NextBodgeNPC + 1);
		int colorindex = 0;
		// Maps maker index to a color index: 0→0, 1→1, 2→4, 3→8, 4→13. Any other index keeps 0.
		if (m_LastMaker == 0)
			colorindex = 0;
		else if (m_LastMaker == 1)
			colorindex = 1;
		else if (m_LastMaker == 2)
			colorindex = 4;
		else if (m_LastMaker == 3)
			colorindex = 8;
		else if (m_LastMaker == 4)
			colorindex = 13;
		string rare = NGuiHelper.SetLabelRareColor2(m_RareDes[PlayerData.NextBodgeNPC], colorindex);
		UILabel uiLabel = transform.Find("zhizuowenzhang/zhizuohint").GetComponent<UILabel>();
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			uiLabel.text = string.Format(GameData.GetLocalText("UI_CoatOfArm", "MakeInfo"), rare, info.Cost[1]);
		//播放闪烁宝石效果
		for (int i = 0; i < m_uiBadgeList.Count; i++)
		{
			m_uiBadgeList[i].transform.Find("posui").gameObject.SetActive(true);
			m_uiBadgeList[i].transform.Find("jinbi").gameObject.SetActive(false);
		}
		m_uiBadge3D.ResetStoneAnim(PlayerData.NextBodgeNPC);
		StartCoroutine(m_uiBadge3D.ActiveStoneAnim(PlayerData.NextBodgeNPC, () => 
		    {
				// The callback reads NextBodgeNPC when it fires, not when it was scheduled.
				m_uiBadgeList[PlayerData.NextBodgeNPC].transform.Find("posui").gameObject.SetActive(false);
				m_uiBadgeList[PlayerData.NextBodgeNPC].transform.Find("jinbi").gameObject.SetActive(true);
			}));
		// Destroying the cover ends a result display. Flags 16 and 17 are then set one per
		// dismissal, 16 first and 17 on a later one.
		if(m_ClickCover != null)
		{
			Destroy(m_ClickCover);
			m_ClickCover = null;
			// 如果没有看过新手引导
			if(PlayerData.GetFlagValue(16) == false)
			{
				PlayerData.SetFlagValue(16, true);
			}
			else if(PlayerData.GetFlagValue(17) == false)
			{
				PlayerData.SetFlagValue(17, true);
			}
		}
	}
	
	/// <summary>
	/// 初始化背包等数据
	/// </summary>
	void InitData()
	{
		// Recreated empty so OnPress and ClickCover have lists to work on before the first make.
		m_BagItemList = new List<int>();
		m_uiBagItemList = new List<GameObject>();
		
		setFreeTimes();
		SetActiveHeroStoneTimes();
		// Must run before setCurMakeInfo, which indexes m_uiBadgeList.
		setBadgeEffectPos();
		setCurMakeInfo();
	}
	
	/// <summary>
	/// Collects the five stone markers in the order white, green, blue, purple, orange. That order
	/// is the index used by BadgeDes, BadgeSprName, m_RareDes and NextBodgeNPC. Each marker gets a
	/// 150×150 collider so BadgePress receives presses.
	/// </summary>
	void setBadgeEffectPos()
	{
		m_uiBadgeList = new List<GameObject>();
		GameObject tmpBadge = transform.Find("OrginStone").gameObject;
		tmpBadge = transform.Find("OrginStone/white").gameObject;
		tmpBadge.transform.Find("posui/sui_silver_circle").gameObject.SetActive(false);
		m_uiBadgeList.Add(tmpBadge);
		tmpBadge = transform.Find("OrginStone/green").gameObject;
		tmpBadge.transform.Find("posui/sui_green_circle").gameObject.SetActive(false);
		m_uiBadgeList.Add(tmpBadge);
		tmpBadge = transform.Find("OrginStone/blue").gameObject;
		tmpBadge.transform.Find("posui/sui_blue_circle").gameObject.SetActive(false);
		m_uiBadgeList.Add(tmpBadge);
		tmpBadge = transform.Find("OrginStone/purple").gameObject;
		tmpBadge.transform.Find("posui/shui_purple_circle").gameObject.SetActive(false);
		m_uiBadgeList.Add(tmpBadge);
		tmpBadge = transform.Find("OrginStone/orange").gameObject;
		tmpBadge.transform.Find("posui/shui_orange_circle").gameObject.SetActive(false);
		m_uiBadgeList.Add(tmpBadge);
		for(int i = 0;i < m_uiBadgeList.Count;i++)
		{
			m_uiBadgeList[i].transform.localPosition = GetEffectPos(i);
			BoxCollider collider = m_uiBadgeList[i].gameObject.AddComponent<BoxCollider>();
			collider.size = new Vector3(150,150,1);
			UIEventListener.Get(m_uiBadgeList[i]).onPress = BadgePress;
		}
	}
	/// <summary>
	/// On press, fills the tip with the pressed stone's text and sprite, titled "CurUse" for the
	/// current maker and "UnActive" otherwise. On release it hides the tip.
	/// </summary>
	void BadgePress(GameObject obj,bool state)
	{
		if(state)
		{
			for(int i = 0;i < m_uiBadgeList.Count;i++)
			{
				if(obj == m_uiBadgeList[i])
				{
					m_BadgeDesItem.SetActive(true);
					m_BadgeDesItem.transform.Find("Tips").GetComponent<UILabel>().text = BadgeDes[i];
					m_BadgeDesItem.transform.Find("jewel").GetComponent<UISprite>().spriteName = BadgeSprName[i];
					if(i == PlayerData.NextBodgeNPC)
					{
						m_BadgeDesItem.transform.Find("TipsTitle").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CoatOfArm", "CurUse");
					}
					else
					{
						m_BadgeDesItem.transform.Find("TipsTitle").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CoatOfArm", "UnActive");
					}

					// Stones 0 and 1 get the tip to their right (x + 100, arrow "lb1"); stones 2
					// to 4 get it to the left (x - 90, arrow "rb1"). The y is fixed at 110.
					Boolean tipOnRight = (i < 2) ? true : false;
					m_BadgeDesItem.transform.Find("lb1").gameObject.SetActive(tipOnRight);
					m_BadgeDesItem.transform.Find("rb1").gameObject.SetActive(!tipOnRight);
					if(tipOnRight)
					{
						m_BadgeDesItem.transform.localPosition = new Vector3(m_uiBadgeList[i].transform.localPosition.x + 100, 110 ,0);
					}
					else
					{
						m_BadgeDesItem.transform.localPosition = new Vector3(m_uiBadgeList[i].transform.localPosition.x - 90, 110 ,0);
					}
				}
			}
		}
		else
		{
			m_BadgeDesItem.SetActive(false);
		}
	}

	/// <summary>
	/// Projects a 3D point to screen pixels, moves the origin to the screen center and scales so
	/// the screen width equals 1136 UI units. On a 568×320 screen the factor is 2, so a point at
	/// pixel (384, 160) maps to (200, 0). Screen.width / 2 is integer division.
	/// </summary>
	Vector3 GetEffectPos(int index)
	{
		float pos = 1136.0f / Screen.width;
		Vector3 _OrginScreenPos = m_ModelCamera.WorldToScreenPoint(m_uiBadge3D.GetBadgeTransform()[index].position);
		return new Vector3((_OrginScreenPos.x - Screen.width / 2) * pos, (_OrginScreenPos.y - Screen.height / 2) * pos, 0);
	}
	Vector3 GetEffectPos(GameObject obj)
	{
		float pos = 1136.0f / Screen.width;
		Vector3 _OrginScreenPos = m_ModelCamera.WorldToScreenPoint(obj.transform.position);
		return new Vector3((_OrginScreenPos.x - Screen.width / 2) * pos, (_OrginScreenPos.y - Screen.height / 2) * pos, 0);
	}
	/// <summary>
	/// Spawns one result icon at the maker stone StartPos and animates it to slot EndPos. It moves
	/// for 0.23 s, waits 0.2 s, then grows from scale 0.01 to 1 over 0.2 s. ID 71000 shows the
	/// "suishi" child with SuishiPrice; any other ID shows the "wengzhang" child filled from its
	/// badge info.
	/// </summary>
	void CreateBadge(int EndPos,int BadgeID, int StartPos)
	{
		bool ret = BadgeID == 71000 ? false : true;
		GameObject item = Instantiate(m_ItemBadge) as GameObject;
		item.transform.parent = m_ItemBadge.transform.parent;
		item.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		item.transform.localPosition = GetEffectPos(StartPos);
		item.SetActive(true);
		// Icons are appended in creation order, which OnPress assumes matches m_BagItemList.
		m_uiBagItemList.Add(item);
		BoxCollider collider = item.gameObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(70,70,1);
		
		UIEventListener.Get(item).onPress = OnPress;
		item.transform.Find("wengzhang").gameObject.SetActive(ret);
		item.transform.Find("suishi").gameObject.SetActive(!ret);
		tbl_BadgeInfo info = GameData.GetBadgeInfoByID(BadgeID);
		if(ret)
		{
			UILabel uiLabel = item.transform.Find("wengzhang/qianghauhou").GetComponent<UILabel>();
			uiLabel.text = info.Name;
			NGuiHelper.SetItemRareWithOutline(uiLabel , info.Rare, true);
			UISprite sprite = item.transform.Find("wengzhang/wenzhang_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(sprite, info.LookID[0]);
			UISprite rareFrame = item.transform.Find("wengzhang/tubiaokuang").GetComponent<UISprite>();
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(rareFrame , info.Rare);
		}
		else
		{
			UILabel uiLabel = item.transform.Find("suishi/2000").GetComponent<UILabel>();
			uiLabel.text = SuishiPrice.ToString();
			uiLabel = item.transform.Find("suishi/suishishouchu").GetComponent<UILabel>();
			UISprite sprite = item.transform.Find("suishi/suishi_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(sprite, 71000);
		}
		iAction.AddAction(item, new ActionSequence(
			new ActionMoveTo(0.23f, m_uiPos[EndPos].transform.localPosition),
			new ActionInterval(0.2f),
			new ActionScaleTo(0.2f, Vector3.one)
			));
	}

	/// <summary>
	/// At most one role dialog exists at a time. Later calls are ignored until
	/// MakePropertyBadge_Result destroys the current one.
	/// </summary>
	void ShowRoleDialog(int rare)	
	{
		if(m_CurDialogObj != null)
		{
			return;
		}
		
		m_CurDialogObj = NGuiHelper.SetDialogFrameDisplay(getDialogID(rare), m_DialogObj, "talk_lbl", "talk_bg", true);
		UIManager.SetDepth(m_CurDialogObj);
	}
	
	/// <summary>
	/// Picks a random dialog ID from a pool chosen by the value passed in. Below 1 gives 90135 to
	/// 90139, below 6 gives 90140 to 90143, and anything else gives 90144 to 90146, because the
	/// integer Random.Range excludes its maximum. Only the first entry's content is used, so an
	/// empty list for the ID would throw.
	/// </summary>
	string getDialogID(int rare)
	{
		int roldID = 0;
		if(rare < 1)
		{
			roldID = 90135 + UnityEngine.Random.Range(0,5);
		}
		else if(rare < 6)
		{
			roldID = 90140 + UnityEngine.Random.Range(0,4);
		}
		else
		{
			roldID = 90144 + UnityEngine.Random.Range(0,3);
		}
		List<tbl_DialogInfo> listQuest = QuestWrapper.GetDialogList(roldID);
		return listQuest[0].Content;
	}
	//设置描述框的具体尺寸
	void setAutoDialogSize(GameObject item ,string des)
	{
		UILabel label = item.transform.Find("jinengmiaoshu").GetComponent<UILabel>();
		UISprite sprite = item.transform.Find("jinengmiaoshu_xia").GetComponent<UISprite>();
		label.pivot = UIWidget.Pivot.Left;
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.text = des;
		sprite.pivot = UIWidget.Pivot.Right;
		// The background height follows the label's drawn height plus 20, so a label that resized
		// to 56 units gives a 76-unit background.
		sprite.SetDimensions(sprite.width, (int)(label.drawingDimensions.w - label.drawingDimensions.y) + 20);
	}
	/// <summary>
	/// Finds the pressed icon by position in m_uiBagItemList and reads its ID at the same index in
	/// m_BagItemList. Icons at index 8 and 9 get a right-anchored tip shifted +30, all others a
	/// left-anchored tip shifted -30. Any release hides the tip, whichever object was pressed.
	/// </summary>
	void OnPress(GameObject obj , bool state)
	{
		for(int i = 0; i < m_uiBagItemList.Count; i++)
		{
			if(m_uiBagItemList[i].gameObject == obj && state)
			{
				PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
				Vector3 offset = new Vector3(-30,0,0);
				if(i > 7)
				{
					type = PicTipsBgType.HorizontalBottomRight;
					offset = new Vector3(30,0,0);
				}
				tbl_BadgeInfo info = GameData.GetBadgeInfoByID(m_BagItemList[i]);
				if (m_BagItemList[i] == 71000)
					UI_PicTips.ShowSimpleTips(m_uiBagItemList[i].transform.Find("suishi/suishi_icon").gameObject, m_BagItemList[i], ITEM_TYPE.NORMAL, type, offset);
				else
					UI_PicTips.ShowSimpleTips(m_uiBagItemList[i].transform.Find("wengzhang/wenzhang_icon").gameObject, m_BagItemList[i], ITEM_TYPE.NORMAL, type, offset);
			}
		}
		if(state == false)
		{
			UI_PicTips.OffTips();
		}
	}

	/// <summary>
	/// 物品(属性徽章)打造
	/// combo 0 :单次打造，1:十连打造
	/// </summary>
	public void MakePropertyBadge(int combo)
	{
		// With 250 or more badges no request is sent. A confirm dialog is shown instead, and its
		// action opens the melt screen.
		if(PlayerData.Badges.Count >= 250)
		{
			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), 
			                                  ()=>{
				UIManager.GetConfirmDialogModel2().InitUI(GameData.GetLocalText("UI_CoatOfArm", "BadgeBagFull"), GameData.GetLocalText("UI_CoatOfArm", "IntensifyBadge"), GameData.GetLocalText("UI_CoatOfArm", "IntensifyBadgeBtnLb"), () => {
					UI_MeltBadge.OpenMeltBadges();
				}, CONFIRM_DIALOG_TYPE.Confirm);
			}, null));
			
		}else{
			HttpCmd cmd = HttpCmd.CmdMakePropertyBadge(combo);
			StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
			                                {
				Debug.Log("MakePropertyBadge: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_MakePropertyBadge result = GameJson.ToObject<PELVATIA_MakePropertyBadge>(strJson);
					if (result.rt == (int)HttpResult.Success)
					{
						MakePropertyBadge_Result(result, strJson);
						// A single make spends one free use if any are left. Every other
						// successful make, including a ten-shot, sets the free count to zero.
						if(combo == 0 && PlayerData.FreeBodgeCount > 0)
						{
							PlayerData.FreeBodgeCount--;
						}
						else
						{
							PlayerData.FreeBodgeCount = 0;
						}
						setFreeTimes();
					} else {
						Debug.Log(result.err);
					}
				}
			}, 0, 6.0f, true));
		}
	}
	
	/// <summary>
	/// The cover is nearly transparent and placed in front by SetDepth, so it catches clicks
	/// anywhere. Clicks during the animation are dropped, and afterwards a click dismisses the
	/// results.
	/// </summary>
	void CreateClickBg()
	{
		m_ClickCover = UIManager.GrayShadeBg(0, gameObject, 0.01f);
		UICommon.SetUILayerCurtain(m_ClickCover);
		UIManager.SetDepth(m_ClickCover);
		UIEventListener.Get(m_ClickCover).onClick = (GameObject obj)=>
		{
			Debug.Log("m_ClickCover");
			if(m_AnimFlag)
			{
				return;
			}
			ClickCover();
		};
	}


	/// <summary>
	/// 处理纹章打造的结果
	/// </summary>
	/// <param name="result">打造结果</param>
	/// <param name="strJson">原始返回数据</param>
	void MakePropertyBadge_Result(PELVATIA_MakePropertyBadge result, string strJson)
	{
		// Buttons and stone markers stay hidden until ClickCover shows them again.
		SetMakeBadgeBtnShow(false);
		if(m_CurDialogObj != null)
		{
			Destroy(m_CurDialogObj);
			m_CurDialogObj = null;
		}
		
		// 这里以及变更了玩家徽章库，从里边找出产出的最高品质
		m_BadgeRare = 0;
		m_BagItemList = new List<int>();
		if(result.lotteryresult != null)
		{
			for(int i = 0; i < result.lotteryresult.Length; i++)
			{
				// The second element of each entry is kept as the item ID that CreateBadge and
				// OnPress look up. The running maximum of these values goes into m_BadgeRare.
				int rare = result.lotteryresult[i][1];
				m_BagItemList.Add(rare);
				m_BadgeRare = rare > m_BadgeRare ? rare : m_BadgeRare;
			}
		}

		m_AnimFlag = true;
		//如果是单抽
		if(m_BagItemList.Count == 1)
		{
			StartCoroutine(PlayMakeOneAnim(10));
		}
		else
		{
			// Each result is paired with the maker that produced it. The first is the current
			// NextBodgeNPC, followed by every npclist entry except the last. A 10-entry npclist
			// therefore gives 10 makers, and its last entry becomes the next maker below.
			List<int> npcList = new List<int>();
			npcList.Add(PlayerData.NextBodgeNPC);
			for(int i = 0;i < result.npclist.Length - 1;i++)
			{
				npcList.Add(result.npclist[i]);
			}
			StartCoroutine(PlayMakeTenAnim(npcList));
		}

		// This runs after the coroutine has already started. StartCoroutine runs PlayMakeOneAnim
		// up to its first yield, so MakeBadge receives the maker from before this update.
		PlayerData.NextBodgeNPC = result.npclist[result.npclist.Length - 1];
		PlayerData.UpdateItemChange(result.ItemChange, strJson);
		// 如果没有看过徽章介绍
		if(!PlayerData.GetFlagValue(16))
		{
			UserData.SetUserData(16, false);
		}
		else if(!PlayerData.GetFlagValue(17))
		{
			UserData.SetUserData(17, false);
		}
	}
	
	/// <summary>
	/// Blocks input with the cover and plays the 3D make. Its callback spawns the icon from the
	/// previous maker's stone (m_LastMaker) into slot EndPos and starts the trail. After 0.2 s more
	/// it releases input, shows the continue tip and opens the role dialog.
	/// </summary>
	IEnumerator PlayMakeOneAnim(int EndPos)
	{
		CreateClickBg();
		yield return StartCoroutine(m_uiBadge3D.MakeBadge(PlayerData.NextBodgeNPC, () => 
		                                                  {
			CreateBadge(EndPos,m_BagItemList[0],m_LastMaker);
			m_uiBadge3D.setTailMove(0, 2, EndPos, m_BagItemList);
		}));
		yield return new WaitForSeconds(0.2f);
		m_AnimFlag = false;
		SetGoOnTipShow (true);
		ShowRoleDialog(m_BadgeRare);
	}

	void SetMakeBadgeBtnShow(bool flag)
	{
		transform.Find ("zhizuowenzhang").gameObject.SetActive (flag);
		transform.Find ("yijianzhizuo").gameObject.SetActive (flag);
		for (int i = 0; i < m_uiBadgeList.Count; i++) {
			m_uiBadgeList[i].SetActive(flag);
		}
	}

	/// <summary>
	/// Starts one 3D make per maker, 0.4 s apart: a 0.1 s wait before each and 0.3 s after. Each
	/// make's callback receives its index and uses it as slot, item index and maker index. Ten
	/// entries take about 4 s, then 0.5 s more before input is released.
	/// </summary>
	IEnumerator PlayMakeTenAnim(List<int> npcList)
	{
		CreateClickBg();
		m_uiBadge3D.SetMakingTenFlag(true);
		for(int i = 0; i < npcList.Count; i++)
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(m_uiBadge3D.MakeTenBadge(npcList[i], i , (int index) => {
				CreateBadge(index ,m_BagItemList[index], npcList[index]);
				m_uiBadge3D.setTailMove(index, npcList[index], index, m_BagItemList);
			}));
			yield return new WaitForSeconds(0.3f);
		}
		m_uiBadge3D.SetMakingTenFlag(false);		
		yield return new WaitForSeconds(0.5f);
		m_AnimFlag = false;
		SetGoOnTipShow (true);
		ShowRoleDialog(m_BadgeRare);
	}
	
	/// <summary>
	/// Clears the result icons, and setCurMakeInfo, called last, destroys the cover and refreshes
	/// the hint and stone markers for the new maker.
	/// </summary>
	void ClickCover()
	{
		SetGoOnTipShow (false);
		SetMakeBadgeBtnShow(true);
		for(int i = 0; i < m_uiBagItemList.Count; i++)
		{
			Destroy(m_uiBagItemList[i]);
		}
		m_uiBagItemList = new List<GameObject>();
		setCurMakeInfo();
	}
	void BtnClick(GameObject obj)
	{
		// 动画过程中不能按其他按钮
		if(m_AnimFlag)
		{
			return;
		}
		
		// While results are shown, any button only dismisses them; the pressed button's own action
		// is not run.
		if(m_ClickCover != null)
		{
			Debug.Log("m_ClickCover");
			ClickCover();
		} else if(obj == m_BtnBack) {
			Debug.Log("m_BtnBack");
			returnBack();
		} else if(obj == m_BtnDescription) {
			Debug.Log("m_BtnDescription");
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), ()=>{
				UI_GameIntroduction introUI = UIManager.GetGameIntroduction();
				introUI.InitData("UI_Badge1");
			}, null));

		} else if(obj == m_BtnMakeBadge) {
			Debug.Log("m_BtnMakeBadge");
			tbl_BadgeNpcInfo info = GameData.GetBadgeNpcInfoByID(PlayerData.NextBodgeNPC + 1);
			// A single make is allowed when diamonds cover one make at the current maker's price
			// or a free use remains; otherwise the recharge prompt opens.
			if(PlayerData.Diamond >= info.Cost[1] || PlayerData.FreeBodgeCount >0)
			{
				MakePropertyBadge(0);
			}
			else
			{
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
				return;
			}
		} else if(obj == m_BtnAutoMakeBadge) {
			Debug.Log("m_BtnAutoMakeBadge");
			tbl_BadgeNpcInfo info = GameData.GetBadgeNpcInfoByID(PlayerData.NextBodgeNPC + 1);
			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), 
			                                  ()=>{
				// The price shown is ten makes minus one make per free use: at a price of 100 with
				// 2 free uses, 800.
				UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_CoatOfArm", "Title"), 
				                                          string.Format(GameData.GetLocalText("UI_CoatOfArm", "Des"), 
				                                                        (info.Cost[1] * 10 - PlayerData.FreeBodgeCount * info.Cost[1])), 
				                                          GameData.GetLocalText("UI_CoatOfArm", "Buy"),
				                                          (info.Cost[1] * 10 - PlayerData.FreeBodgeCount * info.Cost[1]), 
				                                          CoinTypeInfo.diamond,
				                                          ()=>	{
					if(PlayerData.Diamond >= info.Cost[1] || PlayerData.FreeBodgeCount >0)
					{
						MakePropertyBadge(1);
					}
					else
					{
						UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
						return;
					}
				});
			}, null));


		}else if(obj == m_BtnActive) {
			Debug.Log("m_BtnActive");  
			ActiveHeroStone();
		}
	}




	/// <summary>
	/// Returns the live list of the latest result's IDs, not a copy.
	/// </summary>
	public List<int> GetBageList()
	{
		return m_BagItemList;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The darker ambient light suits the 3D scene; OnDestroy resets it to white.
		RenderSettings.ambientLight = new Color(0.235f, 0.235f, 0.235f);
		InitData();
		UIManager.SetDepth(m_ItemDes);
		if(m_uiTopControl != null)
		{
			UIManager.SetDepth(m_uiTopControl.gameObject);
		}
	}
	
	/// <summary>
	/// Ignored during an animation so the screen cannot close while coroutines still reference its
	/// objects.
	/// </summary>
	void returnBack()
	{ 
		if(m_AnimFlag)
		{
			return;
		}
		
		UIManager.ReturnLastUI(this);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The escape callback is registered again every frame.
		UIManager.SetEscapeCallback<UI_CoatOfArm>(()=>{returnBack();});
		if(m_uiBadge3D != null)
		{
			// The 3D scene is hidden while either badge sub-screen exists and shown again once
			// both are gone.
			if(UIManager.UIExist<UI_BadgeBag>() || UIManager.UIExist<UI_BadgeImprovedRight>())
			{
				m_uiBadge3D.gameObject.SetActive(false);
			}
			else if(!m_uiBadge3D.gameObject.activeInHierarchy)
			{
				m_uiBadge3D.gameObject.SetActive(true);
			}
		}
		if(m_uiBadgeList != null)
		{
			// Markers are re-projected every frame so they stay on the 3D stones if the camera or
			// stones move.
			for(int i = 0; i < m_uiBadgeList.Count; i++)
			{
				m_uiBadgeList[i].transform.localPosition = GetEffectPos(i);
			}
		}
	}

	///激活纹章大神石
	void ActiveHeroStone()
	{
		// Maker index 3 or higher counts as already active, so no purchase is offered.
		if(PlayerData.NextBodgeNPC >= 3)
		{
			UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_CoatOfArm", "heroStoneActived"));
			return;
		}
		// Checks the price of the next purchase first, then the VIP purchase limit. The request is
		// sent only if both checks pass.
		int tmpBuyTimes = PlayerData.GetVipCountByKey(26);
		int cost = GameData.GetCostByTypeAndTimes(26, tmpBuyTimes + 1);
		if (cost > PlayerData.Diamond)
		{
			UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
			return;
		}
		if (tmpBuyTimes >= GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyHeroicStone))
		{
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_CoatOfArm", "TimesOver"));
			return;
		}
		HttpCmd cmd = HttpCmd.CmdBuyItem(26);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		                                {
			Debug.Log("ActiveHeroStone: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(result.ItemChange, strJson);
					PlayerData.AddVipCountByKey(26);
					// A successful purchase sets the maker to index 3 directly. The hint and the
					// counter are refreshed so the new price and remaining uses appear.
					PlayerData.NextBodgeNPC = 3;
					setCurMakeInfo();
					SetActiveHeroStoneTimes();
				} else {
					Debug.Log(result.err);
				}
			}
		}, 0, 6.0f, true));
	}

}
