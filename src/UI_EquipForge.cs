/*
 * Runs an NGUI panel that raises an equipped item's star level (forging) or lowers it. Awake finds
 * the widgets by transform path and clones the current-equipment icon to build the "after"
 * preview. initData(equipIndex) rebuilds the panel from EquipWrapper data: current and next stat
 * values, star rows, the relationship text, one cost slot per required material, and hidden chip
 * copies used by the forge animation. A forge click sends CmdEquipStarUp. On success, equipForge
 * animates the chips and locks the buttons for 1.5 s, then equipStarUpSuccess shows a dialog whose
 * callback resets the parent UI_EquipPowerUp. Star-down asks for diamond confirmation, sends
 * CmdEquipStarDown and resets the parent directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Linq;

public class UI_EquipForge : MonoBehaviour {
	private GameObject m_BtnForge;
	private GameObject m_BtnDownStar;
	private GameObject m_StarGroup;
	/// <summary>
	/// Star row inside the cloned preview icon, separate from m_StarGroup on the current icon.
	/// </summary>
	private GameObject m_ToSrarGroup;
	
	//Start
	private UILabel m_uiLabelForge;
	private UILabel m_uiLabelPro1Name;
	/// <summary>
	/// The saved local positions are fixed baselines: both layout methods assign baseline plus
	/// offset rather than adding to the current position, so switching layouts never lets offsets
	/// accumulate.
	/// </summary>
	private Vector3 m_uiLabelPro1NamePos;
	private UILabel m_uiLabelPro1;
	private Vector3 m_uiLabelPro1Pos;
	private UILabel m_uiLabelToPro1;
	private UILabel m_uiLabelPro2Name;
	private Vector3 m_uiLabelPro2NamePos;
	private UILabel m_uiLabelPro2;
	private Vector3 m_uiLabelPro2Pos;
	private UILabel m_uiLabelToPro2;

	private UISprite m_uiSprCurEquipIcon;
	private UISprite m_uiSprCurEquipIconFrame;
	private GameObject m_SprCurEquipIcon;
	private Vector3 m_SprCurEquipIconPos;

	/// <summary>
	/// Assigned in Awake from the cloned preview, not from the prefab's own icon.
	/// </summary>
	public UISprite m_uiSprToEquipIcon;
	private UISprite m_uiSprToEquipIconFrame;
	private GameObject m_SprToEquipIcon;
	private UILabel m_uiLabelCurEquipName;
	private Vector3 m_uiLabelCurEquipNamePos;
	private UILabel m_uiLabelToEquipName;
	private UILabel m_LabTip;
	/// <summary>
	/// Hidden copies of affordable cost slots; the chip at index i flies along the i-th entries of
	/// the two mid-point arrays below.
	/// </summary>
	private List<GameObject> m_DiamondIconList;
	private UILabel m_uiLabelForgeLvLimitTips;
	private GameObject m_Arrow1;
	private GameObject m_Arrow2;
	private GameObject m_Arrow3;
	private UILabel m_RelationShipDes;
	private Color m_TipsColor;
	//End
	
	//动画
	private Vector3[] m_DiamondIconMidPos1List = new Vector3[]
	{
		new Vector3(-76f, 99f, 0),
		new Vector3(180f, 58f, 0),
		new Vector3(-62f, 98f, 0),
		new Vector3(160f, 58f, 0),
		new Vector3(-38f, 98f, 0),
		new Vector3(-45f, 210f, 0),
		new Vector3(164f, 133f, 0),
		new Vector3(-35f, 190f, 0),
		new Vector3(173f, 154f, 0),
		new Vector3(20f, 200f, 0),
		new Vector3(-45f, 210f, 0),
		new Vector3(164f, 133f, 0),
		new Vector3(-35f, 190f, 0),
		new Vector3(173f, 154f, 0),
		new Vector3(20f, 200f, 0)
	};
	private Vector3[] m_DiamondIconMidPos2List = new Vector3[]
	{
		new Vector3(-45f, 210f, 0),
		new Vector3(164f, 133f, 0),
		new Vector3(-35f, 190f, 0),
		new Vector3(173f, 154f, 0),
		new Vector3(20f, 200f, 0),
		new Vector3(-45f, 210f, 0),
		new Vector3(164f, 133f, 0),
		new Vector3(-35f, 190f, 0),
		new Vector3(173f, 154f, 0),
		new Vector3(20f, 200f, 0),
		new Vector3(-45f, 210f, 0),
		new Vector3(164f, 133f, 0),
		new Vector3(-35f, 190f, 0),
		new Vector3(173f, 154f, 0),
		new Vector3(20f, 200f, 0)
	};
	/// <summary>
	/// Shared end point of every chip's flight.
	/// </summary>
	private Vector3 m_DiamondIconEndPos = new Vector3(125f, 216f, 0);

	/// <summary>
	/// Position of the item in the player's equipment array; both server commands and every
	/// EquipWrapper lookup use it.
	/// </summary>
	private int m_EquipIndex;
	/// <summary>
	/// Flat list alternating item id and required count, cut at the first negative value; for
	/// example [101, 3, 205, 1, -1] becomes ids [101, 205] and counts [3, 1].
	/// </summary>
	private List<int> m_ForgeData;
	private List<GameObject> m_ItemsObj = new List<GameObject>();
	private GameObject m_StarUpCostGroup;
	private List<GameObject> m_StarObjs = new List<GameObject>();
	private tbl_EquipInfo m_EquipInfo;
	private int m_HeroID;
	/// <summary>
	/// Current stat values, captured at initData. They are also passed to the success dialog, so
	/// the dialog receives the pre-forge values.
	/// </summary>
	private List<float> m_BasePro;
	/// <summary>
	/// Stat values after one more star, shown in the "to" labels.
	/// </summary>
	private List<float> m_NexPro;
	private int m_EquipId;
	/// <summary>
	/// Null when the hero has no relationship entry for this equipment slot; this selects the
	/// description texts and whether the relationship UI opens after the first star.
	/// </summary>
	private tbl_FightTeamInfo m_RelationInfo;
	/// <summary>
	/// Cleared during the forge animation; BtnClick ignores clicks while it is false.
	/// </summary>
	private bool m_BtnIsOperational = true;
	public UI_EquipForge()
	{
	}

	/// <summary>
	/// Every Find path must exist in the prefab. Find returns null for a missing child, and the
	/// chained .gameObject or GetComponent then throws.
	/// </summary>
	void Awake(){
		m_BtnForge = this.transform.Find("zhuzhao/duanzhao_button/kaishiqianghua").gameObject;
		UIEventListener.Get(m_BtnForge).onClick = BtnClick;
		m_uiLabelForge = this.transform.Find("zhuzhao/duanzhao_button/kaishiduanzhao_wen").GetComponent<UILabel>();
		m_LabTip = transform.Find("zhuzhao/jihuo_wenzi").GetComponent<UILabel>();
		m_uiLabelPro1Name = this.transform.Find("zhuzhao/shuxingmingcheng1/shuxingmingcheng").GetComponent<UILabel>();
		m_uiLabelPro1NamePos =m_uiLabelPro1Name.gameObject.transform.localPosition;

		m_uiLabelPro1 = this.transform.Find("zhuzhao/shuxingmingcheng1/qianghuaxiaoguo").GetComponent<UILabel>();
		m_uiLabelPro1Pos = m_uiLabelPro1.gameObject.transform.localPosition;

		m_uiLabelToPro1 = this.transform.Find("zhuzhao/shuxingmingcheng1/qianghauhou").GetComponent<UILabel>();

		m_uiLabelPro2Name = this.transform.Find("zhuzhao/shuxingmingcheng2/shuxingmingcheng").GetComponent<UILabel>();
		m_uiLabelPro2NamePos =m_uiLabelPro2Name.gameObject.transform.localPosition;
		m_uiLabelPro2 = this.transform.Find("zhuzhao/shuxingmingcheng2/qianghuaxiaoguo").GetComponent<UILabel>();
		m_uiLabelPro2Pos = m_uiLabelPro2.gameObject.transform.localPosition;
		m_uiLabelToPro2 = this.transform.Find("zhuzhao/shuxingmingcheng2/qianghauhou").GetComponent<UILabel>();

		m_uiSprCurEquipIcon = transform.Find("zhuzhao/zhuangbei/zhuangbei/zhuangbei_wuqi1").GetComponent<UISprite>();
		m_uiSprCurEquipIconFrame = transform.Find("zhuzhao/zhuangbei/zhuangbei/zhuangbeikuang").GetComponent<UISprite>();
		m_SprCurEquipIcon = transform.Find("zhuzhao/zhuangbei/zhuangbei").gameObject;
		m_SprCurEquipIconPos =m_SprCurEquipIcon.transform.localPosition;
		m_StarGroup = transform.Find("zhuzhao/zhuangbei/zhuangbei/star").gameObject;

		// The preview is a full copy of the current-icon group, including its star child. It is
		// moved onto the placeholder's position and the placeholder is hidden, so only the copy
		// shows there.
		m_SprToEquipIcon = Instantiate(m_SprCurEquipIcon);
		m_SprToEquipIcon.transform.parent = m_SprCurEquipIcon.transform.parent;
		m_SprToEquipIcon.transform.localScale = new Vector3(1f, 1f, 1f);
		m_SprToEquipIcon.transform.localPosition = this.transform.Find("zhuzhao/zhuangbei/zhuangbeiweizi").localPosition;
		transform.Find("zhuzhao/zhuangbei/zhuangbeiweizi").gameObject.SetActive(false);
		m_ToSrarGroup = m_SprToEquipIcon.transform.Find("star").gameObject;

		m_uiSprToEquipIcon = m_SprToEquipIcon.transform.Find("zhuangbei_wuqi1").GetComponent<UISprite>();
		m_uiSprToEquipIconFrame = m_SprToEquipIcon.transform.Find("zhuangbeikuang").GetComponent<UISprite>();

		m_uiLabelCurEquipName = this.transform.Find("zhuzhao/zhuangbeimingzi2").GetComponent<UILabel>();

		m_uiLabelCurEquipNamePos = m_uiLabelCurEquipName.gameObject.transform.localPosition;
		m_uiLabelToEquipName = this.transform.Find("zhuzhao/zhuangbeimingzi1").GetComponent<UILabel>();

		
		m_RelationShipDes = transform.Find("zhuzhao/dasdas").GetComponent<UILabel>();
		m_StarUpCostGroup = this.transform.Find("zhuzhao/zhuzaoxiaohao1/iocn").gameObject;
		m_StarUpCostGroup.SetActive(false);

		m_BtnDownStar = transform.Find("zhuzhao/jiangxing_button").gameObject;
		// Star-down cost is element [1] of GetEquipStarDownCost. Diamonds are checked only when
		// the dialog is confirmed: too few opens the recharge prompt, otherwise the request is
		// sent.
		UIEventListener.Get(m_BtnDownStar.transform.Find("jaingxing").gameObject).onClick = (GameObject btn) => {
			Debug.Log("降星");
			int cost = EquipWrapper.GetEquipStarDownCost(m_EquipIndex,m_HeroID)[1];
			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), ()=> {
				UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_EquipForge","StarDownTitle"),string.Format(GameData.GetLocalText("UI_EquipForge","StarDown"),cost),GameData.GetLocalText("UI_PvPDailyReward","Confirm"),cost,CoinTypeInfo.diamond,()=>
					{
						if(cost > PlayerData.Diamond)
						{
							UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
						}
						else
						{
							EquipStarDownSandMsg();
						}
					},null);
			}));
		};

		// ResizeFreely lets the tip widen to fit any localized text. Its original color is saved
		// so initData can restore it on each refresh.
		m_uiLabelForgeLvLimitTips = transform.Find("zhuzhao/tishi").GetComponent<UILabel>();
		m_uiLabelForgeLvLimitTips.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_TipsColor = m_uiLabelForgeLvLimitTips.color;
		m_Arrow1 = transform.Find("zhuzhao/dasanjiao").gameObject;
		m_Arrow2 = transform.Find("zhuzhao/shuxingmingcheng1/jiantou").gameObject;
		m_Arrow3 = transform.Find("zhuzhao/shuxingmingcheng2/jiantou").gameObject;
		m_DiamondIconList = new List<GameObject>();
	}
	/// <summary>
	/// Each of the three helpers sets free resizing plus a matching pivot and alignment, so a label
	/// grows away from its anchor on the chosen side.
	/// </summary>
	void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	void SetUILabel2(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Right;
		uiLabel.alignment = NGUIText.Alignment.Right;
	}

	void SetUILabel3(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}

	// Use this for initialization
	void Start () {
		// Depth is assigned once the panel starts, after Awake has wired the widgets.
		UIManager.SetDepth(this.gameObject);
	}

	/// <summary>
	/// The same list is used to load the prefab and, in OnDestroy, to release it.
	/// </summary>
	public static List<string> GetResName(){
		return new List<string>()
		{
			"Equipment/UI_EquipForge"
		};
	}

	/// <summary>
	/// Unregisters the panel from UIManager and releases its loaded assets.
	/// </summary>
	void OnDestroy(){
		UIManager.RemoveDict<UI_EquipForge>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	// Update is called once per frame
	void Update () {
	
	}



	/// <summary>
	/// Layout for a maxed item: stat labels move 35 units right and the icon and name move 80 units
	/// right of their baselines. All "after" widgets and arrows are hidden and the forge button is
	/// disabled. ReSetComponentPosition undoes exactly these changes.
	/// </summary>
	void SetComponentPositionOffSet(){
		Vector3 offSet1 = new Vector3(80f, 0, 0);
		Vector3 offSet2 = new Vector3(35f, 0, 0);
		m_uiLabelPro1Name.transform.localPosition = m_uiLabelPro1NamePos + offSet2;
		m_uiLabelPro1.transform.localPosition = m_uiLabelPro1Pos + offSet2;
		m_uiLabelPro2Name.transform.localPosition = m_uiLabelPro2NamePos + offSet2;
		m_uiLabelPro2.transform.localPosition = m_uiLabelPro2Pos + offSet2;
		m_SprCurEquipIcon.transform.localPosition = m_SprCurEquipIconPos + offSet1;
		m_uiLabelCurEquipName.transform.localPosition = m_uiLabelCurEquipNamePos + offSet1;
		
		m_uiLabelToPro1.gameObject.SetActive(false);
		m_uiLabelToPro2.gameObject.SetActive(false);
		m_SprToEquipIcon.SetActive(false);
		m_uiLabelToEquipName.gameObject.SetActive(false);
		m_Arrow1.SetActive(false);
		m_Arrow2.SetActive(false);
		m_Arrow3.SetActive(false);
		m_uiLabelForge.color = Color.gray;
		m_BtnForge.GetComponent<UIButton>().isEnabled = false;

	}

	void ReSetComponentPosition(){
		m_uiLabelPro1Name.transform.localPosition = m_uiLabelPro1NamePos;
		m_uiLabelPro1.transform.localPosition = m_uiLabelPro1Pos;
		m_uiLabelPro2Name.transform.localPosition = m_uiLabelPro2NamePos;
		m_uiLabelPro2.transform.localPosition = m_uiLabelPro2Pos;
		m_SprCurEquipIcon.transform.localPosition = m_SprCurEquipIconPos;
		m_uiLabelCurEquipName.transform.localPosition = m_uiLabelCurEquipNamePos;

		m_uiLabelToPro1.gameObject.SetActive(true);
		m_uiLabelToPro2.gameObject.SetActive(true);
		m_SprToEquipIcon.SetActive(true);
		m_uiLabelToEquipName.gameObject.SetActive(true);
		m_Arrow1.SetActive(true);
		m_Arrow2.SetActive(true);
		m_Arrow3.SetActive(true);
		m_uiLabelForge.color = Color.white;
		m_BtnForge.GetComponent<UIButton>().isEnabled = true;
	}


	/// <summary>
	/// Hides both templates, then spaces stars by the x distance from star_pic to pos1. For starnum
	/// above zero it always makes five clones: the first starnum filled, the rest empty. For
	/// example, starnum 2 gives filled star_0 and star_1 and empty star_2 to star_4. Zero leaves
	/// the row empty. Clones go into m_StarObjs, which initData destroys on the next call.
	/// </summary>
	void setStar(GameObject stargroup, int starnum)
	{
		GameObject starUp = stargroup.transform.Find("star_pic").gameObject;
		GameObject starBG = stargroup.transform.Find("star_bg_pic").gameObject;
		starUp.SetActive(false);
		starBG.SetActive(false);
		
		Vector3 offset = new Vector3(stargroup.transform.Find("pos1").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);
		
		if(starnum == 0)
		{
			
			return;
		}
		for(int i = 0; i < 5; i++)
		{
			GameObject star = null;
			if(i < starnum)
			{
				star = Instantiate(starUp);
			}
			else
			{
				star = Instantiate(starBG);
			}
			star.transform.parent = starUp.transform.parent;
			star.transform.localScale = new Vector3(1f, 1f, 1f);
			star.transform.localPosition = starUp.transform.localPosition + i * offset;
			star.name = "star_"+i;
			star.SetActive(true);
			m_StarObjs.Add(star);
		}
	}
	
	//进入参数为装备所处位置索引(数据库表中，由应到服务端发)
	public void initData(int equipIndex)
	{
		// Objects made by the previous call are destroyed first, because every call creates new
		// stars, cost slots and chips.
		m_uiLabelForgeLvLimitTips.gameObject.SetActive(false);
		m_BtnForge.name = equipIndex.ToString();
		for(int i = 0; i < m_ItemsObj.Count; i++)
		{
			GameObject.Destroy(m_ItemsObj[i]);
		}
		m_ItemsObj.Clear();
		for(int i = 0; i < m_StarObjs.Count; i++)
		{
			GameObject.Destroy(m_StarObjs[i]);
		}
		m_StarObjs.Clear();
		for(int i = 0; i < m_DiamondIconList.Count; i++)
		{
			GameObject.Destroy(m_DiamondIconList[i]);
		}
		m_DiamondIconList.Clear();
		m_uiLabelForgeLvLimitTips.color = m_TipsColor;
		m_EquipIndex = equipIndex;
		// 服务器端获取的装备id信息
		NTM_Equipment ET = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
		tbl_EquipInfo EI = EquipWrapper.FindEquipInfo(ET.id);
		
		m_EquipInfo = EI;
		m_EquipId = ET.id;
		
		// The hero id comes from the parent power-up panel, which must already exist.
		int HeroID = UIManager.GetEquipPowerUP().m_HeroId;
		m_HeroID = HeroID;//记录下当前英雄ID
		// 本对象的职责是处理装备的强化，显示的父对象是英雄装备页面，英雄装备页面显示的装备都是从服务器获得的，
		//所以是通过将装备在装备数组的位置索引发给服务端来判断该装备是否是英雄装备；
		m_RelationInfo = GameData.GetFightTeamInfoByHeroIDendEquipIndex(HeroID, equipIndex);

		//获取基本属性增长
		List<string> basePrograow = EquipWrapper.GetEquipBaseProGrow(m_EquipIndex);
		m_BasePro = EquipWrapper.GetEquipCurBasePro(m_EquipIndex);
		m_NexPro = EquipWrapper.GetEquipStarUpBasePro(m_EquipIndex);

		m_uiLabelPro1Name.text = basePrograow[0] + "：";
		// Rings and necklaces show value/100 as a percent, so 250 becomes "2.5%". Other types
		// truncate to int, so 1234.7 becomes "1234".
		m_uiLabelPro1.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_BasePro[0]).ToString() : (m_BasePro[0]/100f).ToString() + "%";
		m_uiLabelToPro1.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_NexPro[0]).ToString() : (m_NexPro[0]/100f).ToString() + "%";
		// Star-down is offered only when the item has at least one star.
		m_BtnDownStar.SetActive(ET.Star > 0);
		setStar(m_StarGroup, ET.Star);
		NGuiHelper.ChangeIconByID(m_uiSprCurEquipIcon, ET.id);
		NGuiHelper.ChangeSmallFrameByID(m_uiSprCurEquipIconFrame, EI.ID);
		m_uiLabelCurEquipName.text = EI.Name;
		// With no stars yet, the relationship description is wrapped in an NGUI color tag, which
		// the trailing [-] closes.
		if(m_RelationInfo != null)
		{
			if(ET.Star > 0)
			{
				m_RelationShipDes.text = m_RelationInfo.Description;
			}
			else
			{
				m_RelationShipDes.text = "[a4a4a4]" + m_RelationInfo.Description + "[-]";
			}
			m_LabTip.text = GameData.GetLocalText("UI_EquipForge","Title1");

		}
		else
		{
			m_RelationShipDes.text = GameData.GetLocalText("UI_EquipForge","Des2");
			m_LabTip.text = GameData.GetLocalText("UI_EquipForge","Title2");
		}

		
		//获取强化所需材料
		m_ForgeData = EquipWrapper.GetEquipStarUpCost(m_EquipIndex, m_HeroID);

		//只有一个属性时
		if(m_BasePro.Count <= 1)
		{
			m_uiLabelPro2Name.gameObject.SetActive(false);
			m_uiLabelPro2.gameObject.SetActive(false);
			m_uiLabelToPro2.gameObject.SetActive(false);
			m_Arrow3.SetActive(false);
		}
		else
		{
			m_uiLabelPro2Name.gameObject.SetActive(true);
			m_uiLabelPro2.gameObject.SetActive(true);
			m_uiLabelToPro2.gameObject.SetActive(true);
			m_uiLabelPro2Name.text = basePrograow[1] + "：";
			m_uiLabelPro2.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_BasePro[1]).ToString() : (m_BasePro[1]/100f).ToString() + "%";
			m_uiLabelToPro2.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_NexPro[1]).ToString() : (m_NexPro[1]/100f).ToString() + "%";
			m_Arrow3.SetActive(true);
		}

		
		//如果是满级装备
		if(ET.Star >= 5)
		{
			m_uiLabelForgeLvLimitTips.text = GameData.GetLocalText("UI_EquipForge","equipMax");
			m_uiLabelForgeLvLimitTips.gameObject.SetActive(true);
			SetComponentPositionOffSet();
			return;
		}


		// Restores the normal layout, since the same panel may last have shown a maxed item.
		ReSetComponentPosition();
			
		
		// The required level from EI.LvLimit is inserted into the localized format.
		m_uiLabelForgeLvLimitTips.text =string.Format(GameData.GetLocalText("UI_EquipForge","forgeNeedLv"),EI.LvLimit);
		//刷新强化完成后装备属性
		NGuiHelper.ChangeIconByID(m_uiSprToEquipIcon, ET.id);
		NGuiHelper.ChangeSmallFrameByID(m_uiSprToEquipIconFrame, EI.ID);
		m_uiLabelToEquipName.text = EI.Name;
		// The preview shows one more star than now; an item at 3 stars previews 4.
		setStar(m_ToSrarGroup, ET.Star + 1);


		//强化所需材料
		List<int> itemIDs = new List<int>();
		List<int> itemCounts = new List<int>();
		// Even indices are item ids and odd indices are counts, so the two lists line up by slot.
		for(int i = 0; i < m_ForgeData.Count; i++)
		{
			if(m_ForgeData[i] < 0)
			{
				break;
			}
			if(i % 2 == 0)
			{
				itemIDs.Add(m_ForgeData[i]);
			}
			else
			{
				itemCounts.Add(m_ForgeData[i]);
			}
		}
		
		// Slot i is placed at template.x + i × (pos1.x − template.x). With the template at -100
		// and pos1 at -20, slots land at -100, -20 and 60.
		Transform item2 = m_StarUpCostGroup.transform.parent.Find("pos1");
		// Once any material falls short this stays false for the rest of the loop.
		bool canForge = true;
		for(int i = 0; i < itemIDs.Count; i++)
		{
			// itemid is declared inside the loop, so each click and press closure keeps its own
			// slot's id.
			int itemid = itemIDs[i];
			GameObject go =  Instantiate(m_StarUpCostGroup);
			go.transform.parent = m_StarUpCostGroup.transform.parent;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = new Vector3((item2.transform.localPosition.x - m_StarUpCostGroup.transform.localPosition.x)*i + m_StarUpCostGroup.transform.localPosition.x, m_StarUpCostGroup.transform.localPosition.y, 0);
			go.SetActive(true);
			m_ItemsObj.Add(go);
			// Shows "owned/needed", for example "2/3".
			go.transform.Find("shuzi").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(itemid).ToString() + "/" + itemCounts[i];
			UISprite icon = go.transform.Find("e_icon").GetComponent<UISprite>();
			UISprite frame = go.transform.Find("e_frame").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(icon, itemIDs[i]);
			NGuiHelper.ChangeSmallFrameByID(frame, itemIDs[i]);
			NGuiHelper.ChangeIconBackground(go.transform.Find("e_bg").GetComponent<UISprite>(), itemIDs[i]);
			UI_EquipLevelUp.SetActionFade(go.transform.Find("jiahao/+").gameObject);
			// When short, the plus button opens the item's acquisition path. Returning from there
			// re-adds UI_Equipment as the last UI.
			if(ItemWrapper.GetItemCount(itemid) < itemCounts[i])
			{
				go.transform.Find("jiahao").gameObject.SetActive(true);
				UIEventListener.Get(go.transform.Find("jiahao/bg_").gameObject).onClick =  (GameObject btn)=>{
					List<string> resName = UI_HeroGetPath.GetResName();
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resName, ()=>{
						UIManager.GetHeroGetPath().InitData(itemid,()=>{UIManager.AddLastUI<UI_Equipment>();});;
					}));
				};
				canForge = false;
			}
			else
			{
				go.transform.Find("jiahao").gameObject.SetActive(false);
				// When enough is owned, pressing the icon shows the item tip and releasing hides
				// all tips.
				UIEventListener.Get(go.transform.Find("e_icon").gameObject).onPress = (GameObject _btn, bool pressed)=>{
					if(pressed)
					{
						UI_PicTips.OffAllTips();
						UI_PicTips.ShowSimpleTips(go.transform.Find("e_icon").gameObject, itemid,
						                          ItemWrapper.GetItemCount(itemid),PicTipsBgType.HorizontalBottomLeft,go.transform.Find("e_icon").localPosition);
					}
					else
					{
						UI_PicTips.OffAllTips();
					}
				};
			}
			
			//动画
			if(!canForge)
			{
				continue;
			}
			for(int j = 0; j < 3; j ++)
			{
				GameObject litChip = GameObject.Instantiate(go);
				litChip.transform.parent = go.transform.parent;
				litChip.transform.localPosition = go.transform.localPosition;
				litChip.transform.localScale = new Vector3(1f,1f,1f);
				litChip.transform.Find("shuzi").gameObject.SetActive(false);
				litChip.transform.Find("jiahao").gameObject.SetActive(false);
				
				// Each chip carries its slot index as its name and stays hidden until equipForge
				// activates it.
				litChip.name = i.ToString();
				litChip.SetActive(false);
				
				m_DiamondIconList.Add(litChip);
			}
		}
		
		// 没材料时，强化按钮置灰
		m_BtnForge.GetComponent<UIButton>().isEnabled = canForge;

		//只有一个属性时
		if(m_BasePro.Count <= 1)
		{
			m_uiLabelPro2Name.gameObject.SetActive(false);
			m_uiLabelPro2.gameObject.SetActive(false);
			m_uiLabelToPro2.gameObject.SetActive(false);
			m_Arrow3.SetActive(false);
		}
		else
		{
			m_uiLabelPro2Name.gameObject.SetActive(true);
			m_uiLabelPro2.gameObject.SetActive(true);
			m_uiLabelToPro2.gameObject.SetActive(true);
			m_uiLabelPro2Name.text = basePrograow[1] + "：";
			m_uiLabelPro2.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_BasePro[1]).ToString() : (m_BasePro[1]/100f).ToString() + "%";
			m_uiLabelToPro2.text = (EI.Type != (int)EquipType.Ring && EI.Type != (int)EquipType.Necklace) ? ((int)m_NexPro[1]).ToString() : (m_NexPro[1]/100f).ToString() + "%";
			m_Arrow3.SetActive(true);
		}
	}
	
	//强化装备sand
	private void EquipStarUp(){
		HttpCmd hcmd = HttpCmd.CmdEquipStarUp(m_EquipIndex);
		StartCoroutine(HttpBase.SendMsg(hcmd, delegate (HttpResult ret, string strJson) {
			Debug.Log("EquipStarUp: " + strJson);
			if (ret == HttpResult.Success) {//发送的http消息成功
				//解析成功的信息
				PELVATIA_Common resultInfo = GameJson.ToObject<PELVATIA_Common> (strJson);
				if(resultInfo.rt == (int)HttpResult.Success)//成功
				{
					//万事俱备，开始声效
					Tools.PlaySoundByObjPath("EquipForge");
					//更新玩家资源
					PlayerData.UpdateItemChange(resultInfo.ItemChange,strJson);
					//执行强化动画
					StartCoroutine(equipForge());
					//检查是否需要刷新该英雄身上的装备
					if(UIManager.UIExist<UI_Equipment>())
					{
						// The hero id is read from the name of the first child of "Current_Id";
						// int.Parse throws if that name is not numeric.
						Transform currentID = UIManager.GetUIRoot().transform.Find("Current_Id");
						int iD = int.Parse(currentID.GetChild(0).name);
							UIManager.GetEquipment().RefreshHeroEquip(iD);
					}
				}
				else//失败
				{
					Debug.Log(resultInfo.err);				
				}
			}
		   }));
	}
	
	//强化成功
	private void equipStarUpSuccess(){
		List<string> resName = UI_EquipPowerUp.GetResName();
		resName.AddRange(UI_SuccessDialog.GetResName());
		StartCoroutine(UICommon.LoadUIRes(resName, () =>{
			UI_SuccessDialog ui = UIManager.GetSuccessDialog();
			ui.InitEquipStarUp(m_EquipIndex, EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex).id, m_BasePro, () =>{
				tbl_EquipInfo EI = EquipWrapper.FindEquipInfo(EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex).id);
				if(EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex).Star == 1 && m_RelationInfo != null)
				{
					StartCoroutine(UI_Relationship.OpenUIRelationShip(m_HeroID,true,true,false,EI.Type));
				}
				
				StartCoroutine(UICommon.LoadUIRes(UI_EquipPowerUp.GetResName(),()=>{
					// The panel must be a child of a UI_EquipPowerUp; ResetData is what calls back
					// into the refresh.
					UI_EquipPowerUp UIRoot = transform.parent.GetComponent<UI_EquipPowerUp>();
					UIRoot.ResetData(m_EquipIndex);
				}));
			});
			NGuiHelper.NGuiPopup(ui.gameObject, null);
		}));
	}
	
	//强化动画
	private IEnumerator equipForge()
	{
		UI_EquipPowerUp uiEquip = transform.parent.GetComponent<UI_EquipPowerUp>();
		
		m_BtnIsOperational = false;
		uiEquip.SetBtnIsOperate(false);

		uiEquip.StartForgeAnim();
		//碎片上移
		for(int i = 0; i < m_DiamondIconList.Count; i ++)
		{
			m_DiamondIconList[i].SetActive(true);
		}
		
		for(int i = 0; i < m_DiamondIconList.Count; i ++)
		{
			int speed = 0;
			if(i % 2 == 0)
			{
				speed = 5;
			}
			else
			{
				speed = 10;
			}
			ActionBezierTo bsTo = new ActionBezierTo(0.5f, m_DiamondIconMidPos1List[i], m_DiamondIconMidPos2List[i], m_DiamondIconEndPos);
			ActionEase scaleTo = new ActionEase(0.5f, speed, new ActionScaleTo(0.5f, new Vector3(0f,0f,0f)));
			// Chips start 0.3 s apart. With three chips the last starts at 0.6 s and lands at 1.1
			// s, inside the fixed wait below.
			ActionInterval delay = new ActionInterval(i * 0.3f);
			iAction.AddAction(m_DiamondIconList[i], new ActionSequence(new ActionBase[]{delay, bsTo, new ActionCallback(()=>{
			})}));
			
			iAction.AddAction(m_DiamondIconList[i], new ActionSequence(new ActionBase[]{delay, scaleTo}));
		}
		
		
		// The wait is fixed rather than tied to the actions. After it, the buttons unlock and the
		// success dialog opens.
		yield return new WaitForSeconds(1.5f);
		
		m_BtnIsOperational = true;
		uiEquip.SetBtnIsOperate(true);
		equipStarUpSuccess();
	}

	/// <summary>
	/// Unlike star-up, a successful star-down plays no animation: it shows a hint and rebuilds the
	/// parent at once, then refreshes the hero's equipment view if that view is open.
	/// </summary>
	private void EquipStarDownSandMsg(){
		HttpCmd hcmd = HttpCmd.CmdEquipStarDown(m_EquipIndex);
		StartCoroutine(HttpBase.SendMsg(hcmd, delegate (HttpResult ret, string strJson) {
			Debug.Log("EquipStarDown: " + strJson);
			if (ret == HttpResult.Success) {//发送的http消息成功
				//解析成功的信息
				PELVATIA_Common resultInfo = GameJson.ToObject<PELVATIA_Common> (strJson);
				if(resultInfo.rt == (int)HttpResult.Success)//成功
				{
					//万事俱备，开始声效
					Tools.PlaySoundByObjPath("EquipForge");
					
					//更新玩家资源
					PlayerData.UpdateItemChange(resultInfo.ItemChange,strJson);
					UI_Tips.MessageHint(null,GameData.GetLocalText("UI_EquipForge","Downstarsuccess"));
					UI_EquipPowerUp UIRoot = transform.parent.GetComponent<UI_EquipPowerUp>();
					UIRoot.ResetData(m_EquipIndex);
					if(UIManager.UIExist<UI_Equipment>())
					{
						Transform currentID = UIManager.GetUIRoot().transform.Find("Current_Id");
						int iD = int.Parse(currentID.GetChild(0).name);
						UIManager.GetEquipment().RefreshHeroEquip(iD);
					}
					
				}
				else//失败
				{
					Debug.Log(resultInfo.err);				
				}
			}
		}));
	}
	//点击操作
	private void BtnClick(GameObject obj)
	{
		if(!m_BtnIsOperational)
		{
			return;
		}
		if(obj == m_BtnForge)
		{
			//获取服务器端主角的对应装备的信息
			NTM_Equipment ET = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
			tbl_EquipInfo EI = EquipWrapper.FindEquipInfo(ET.id);
			
			//开始强化装备
			EquipStarUp();
		}
	}
}
