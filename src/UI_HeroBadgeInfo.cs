/*
 * Shows one hero's badge screen: a chosen tier's badge slots, the summed badge attributes and
 * active set bonus, and per-badge level-up and break panels, with a 3D model of the hero. Awake
 * builds the fixed widgets and wires every button to the shared BtnClick dispatcher, and InitData
 * then fills the screen for a hero. The static m_curHero and m_curIndex hold the hero and tier
 * across calls, and most methods index the hero's Badge table with m_curIndex + 1. Level-up and
 * break requests go to the server, and a successful reply rebuilds the screen through InitData
 * before reopening the right panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_HeroBadgeInfo : MonoBehaviour {

	#region 组件变量
	private GameObject m_BtnBack;				// 返回按钮
	private GameObject m_BtnDes;				// 说明按钮
	private GameObject m_BtnMakeBadge;			// 制作勋章按钮
	private GameObject m_BtnChange;				// 更换勋章按钮
	private GameObject m_BtnUpanishads;			// 彷徨书按钮
	private GameObject m_BtnMelt;				// 熔炼按钮
	private GameObject m_BtnClose;				// 关闭按钮
	private GameObject m_BtnLvUp;				// 升级按钮
	private GameObject m_BtnLvUpOneKey;			// 升级一键按钮
	private UILabel m_LabName;					// 名字Lbl
	private UISprite m_SprClass;				// 图标
	private UILabel m_LabRare;					// 稀有度Lbl
	private GameObject m_BtnBadgeBreak;			// 勋章突破
	private GameObject m_BtnLeft;				// 左箭头
	private GameObject m_BtnRight;				// 右箭头
	/// <summary>
	/// Item ID at [0] and required count at [1] for the current badge's next level; set to {0, 0}
	/// when the badge can go no further, which makes SetBadgeExp show a full bar.
	/// </summary>
	private int[] m_LevelCost;

	#endregion

	/// <summary>
	/// The "anniu" child of each tier button, in tier order, so a list index equals the tier index.
	/// </summary>
	private List<GameObject> m_BtnLvList = new List <GameObject >();			// 按钮数组
	/// <summary>
	/// Eight badge slot objects in left-to-right order; InitBadgeLv shows only the first 4, 6 or 8
	/// of them, depending on the tier.
	/// </summary>
	private List<GameObject> m_ObjBadgeList = new List <GameObject >();			// 所有勋章信息
	/// <summary>
	/// Set-bonus entries configured for the current hero, rebuilt by InitData and read by
	/// InitAttrUI.
	/// </summary>
	private List<tbl_BadgeUpanishadsInfo> m_HeroUpanishads = new List<tbl_BadgeUpanishadsInfo>();
	/// <summary>
	/// Static, so the selected tier carries over when this screen is opened again for another hero.
	/// </summary>
	public static int m_curIndex;				// 当前选择的标签
	/// <summary>
	/// Tier button captions indexed by tier 0–2; CreateLvBtns reads entries 0 to 2.
	/// </summary>
	private string[] LvBtnLbl = new string[]{
		GameData.GetLocalText("UI_HeroBadgeInfo" , "initial"),       // 初级
		GameData.GetLocalText("UI_HeroBadgeInfo" , "medium"),       // 中级
		GameData.GetLocalText("UI_HeroBadgeInfo" , "high"),          // 高级
	};

	/// <summary>
	/// Badge shown in the level-up or break panel; the level-up, break and Update code read it.
	/// </summary>
	private NTM_Badge m_curBadge;

	#region 模型

	private GameObject m_ModelParent;
	private List <UICommon.UI3DData> m_ModelSourceList = new List <UICommon.UI3DData >();

	#endregion

	#region 其他变量
	public static NTM_Hero m_curHero = null;
	/// <summary>
	/// Small icons cloned at run time in the set-bonus row and the badge header row; both builders
	/// destroy the existing ones before cloning new ones.
	/// </summary>
	private List<GameObject> m_UpanishadsBadgeObj = new List<GameObject>();		//显示彷徨的勋章

	private GameObject m_uiHeroCircle;
	#endregion

	#region 初始化资源解析
	/// <summary>
	/// Prefab path plus the hero circle's resources; OnDestroy releases this same list, so anything
	/// added here is also freed there.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> path = new List<string> ();
		path.Add ("Badge/UI_HeroBadgeInfo");
		path.AddRange (UI_HeroCircle.GetResName ());
		return path;
	}

	/// <summary>
	/// Unregisters the screen from UIManager and releases the resources listed by GetResName.
	/// </summary>
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroBadgeInfo>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	/// <summary>
	/// Builds the static layout once: anchors, background, cached labels, button hooks, the arrow
	/// handlers, the second break icon, the hero circle, tier buttons and slots. InitData must run
	/// after this, because it uses the cached fields.
	/// </summary>
	void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
			transform.Find("fanhui").GetComponent<UIAnchor>() , transform.Find("wenzhang").GetComponent<UIAnchor>() } , gameObject , null);
		UIManager.CreateUIBg (-1, gameObject,1f);
		m_LabName = transform.Find("youce/info/name").GetComponent<UILabel>();
		m_SprClass = transform.Find("youce/class_icon").GetComponent<UISprite>();
		m_LabRare = transform.Find("youce/info/rare").GetComponent<UILabel>();

		m_BtnBack = this.transform.Find("fanhui/liaolifanhui").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;

		//说明
		m_BtnDes = this.transform.Find("fanhui/guide/guide_btn").gameObject;
		UIEventListener.Get (m_BtnDes).onClick = BtnClick;

		// 制作勋章
		m_BtnMakeBadge = this.transform.Find("youce/btn/zzwz_btn").gameObject;
		UIEventListener.Get (m_BtnMakeBadge).onClick = BtnClick;

		// 更换勋章
		m_BtnChange = this.transform.Find("youce/btn/btn4").gameObject;
		UIEventListener.Get (m_BtnChange).onClick = BtnClick;

		// 彷徨书
		m_BtnUpanishads = this.transform.Find("youce/anniu/btn1").gameObject;
		UIEventListener.Get (m_BtnUpanishads).onClick = BtnClick;

		// 熔炼
		m_BtnMelt = this.transform.Find("youce/anniu/btn1n").gameObject;
		UIEventListener.Get (m_BtnMelt).onClick = BtnClick;

		// 升级
		m_BtnLvUp = this.transform.Find("zuoce/shengjijiemian/shengji_btn/genghuan").gameObject;
		UIEventListener.Get (m_BtnLvUp).onClick = BtnClick;

		// 升级一键
		m_BtnLvUpOneKey = this.transform.Find("zuoce/shengjijiemian/shengji_btn/quqianghua1").gameObject;
		UIEventListener.Get (m_BtnLvUpOneKey).onClick = BtnClick;

		// 突破
		m_BtnBadgeBreak = this.transform.Find("zuoce/tupojiemian/tupo_btn/quqianghua").gameObject;
		UIEventListener.Get (m_BtnBadgeBreak).onClick = BtnClick;
		// 关闭
		m_BtnClose = this.transform.Find("zuoce/close").gameObject;
		UIEventListener.Get (m_BtnClose).onClick = BtnClick;

		m_BtnLeft = transform.Find("youce/arr_z").gameObject;
		m_BtnRight = transform.Find("youce/arr_r").gameObject;
		// The arrows step through UI_BadgeHeros.m_CurHeroList from the current hero's position.
		// InitData hides the left arrow on the first hero and the right arrow on the last.
		UIEventListener.Get (m_BtnLeft).onClick = (GameObject btn) => {
			int curIndex = GetHeroIndex() - 1;
			InitData(UI_BadgeHeros.m_CurHeroList[curIndex]);
		};
		UIEventListener.Get (m_BtnRight).onClick = (GameObject btn) => {
			int curIndex = GetHeroIndex() + 1;
			InitData(UI_BadgeHeros.m_CurHeroList[curIndex]);
		};

		// Tilts this icon by −45 degrees about Z; the tier buttons cloned from this template later
		// in Awake start out with the same tilt.
		this.transform.Find("youce/btn/qieye_btn/qieye/weijiesuo/wjs").Rotate(0f , 0f , -45f);

		GameObject no1 = transform.Find("zuoce/tupojiemian/wenzhangtupo/tubiao").gameObject;
		// The copy must be named "tubiao2", because SetBadgeBreakInfo finds the after-break icon
		// by that path; it is placed at the pos5 marker.
		GameObject no2 = NGuiHelper.CopyObj(no1 , "tubiao2");
		no2.transform.localPosition = transform.Find("zuoce/tupojiemian/wenzhangtupo/pos5").localPosition;

		GameObject heroCircle = transform.Find("youce/aim_pos").gameObject;
		// The circle is kept so that Start can set its depth.
		m_uiHeroCircle = UI_HeroCircle.CreateCircle(heroCircle , true , true);

		CreateLvBtns ();
		CreateBadges ();
	}
	/// <summary>
	/// Clones the hidden template into three tier buttons, spaced by the vertical distance from the
	/// template to the pos6 marker. A tier's lock overlays are hidden when the player level reaches
	/// that tier's first unlock level, BadgeUnlock[i][0].
	/// </summary>
	private void CreateLvBtns()
	{
		GameObject qieye = transform.Find ("youce/btn/qieye_btn/qieye").gameObject;
		// Measured along y even though the name says x, so the buttons stack vertically: with the
		// template at y=0 and pos6 at y=−60, they sit at 0, −60 and −120.
		float spacex = qieye.transform.parent.Find ("pos6").localPosition.y - qieye.transform.localPosition.y;
		for (int i = 0; i < 3; i++) {
			GameObject btn = NGuiHelper.CopyObj (qieye , "Lv" + i);
			btn.transform.localPosition = qieye.transform.localPosition + new Vector3 (0 , i * spacex , 0);
			UILabel lbl = btn.transform.Find("qianghua_wenzi").GetComponent<UILabel>();
			lbl.text = LvBtnLbl[i];
			if((HeroWrapper.Player.level >= GameConfig.BadgeUnlock[i][0]))
			{
				btn.transform.Find("weijiesuo").gameObject.SetActive(false);
				btn.transform.Find("zhezhao").gameObject.SetActive(false);
			}
			m_BtnLvList.Add(btn.transform.Find("anniu").gameObject);
			UIEventListener.Get(btn.transform.Find("anniu").gameObject).onClick = BtnClick;
		}
		// Only the clones stay visible; the template itself is hidden.
		qieye.SetActive(false);
	}

	// 制作标签
	private void CreateBadges()
	{
		GameObject badge = transform.Find ("youce/icon/icon").gameObject;
		// The collider goes on the template before any copies are made, at 70×70 units, so the
		// slot can receive clicks.
		badge.AddComponent<BoxCollider> ().size = new Vector3 (70f , 70f , 1);
		// Horizontal step between slots, taken from the pos7 marker; slot i sits at template x + i
		// × step.
		float spacex = badge.transform.parent.Find ("pos7").localPosition.x - badge.transform.localPosition.x;

		UISprite sprFrame = badge.transform.Find ("badge/biankuang").GetComponent<UISprite> ();
		// Resets the template frame to rarity 0 and hides its glow, so each slot starts plain
		// until SetBadgeObj or SetLight changes it.
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (sprFrame, 0);
		badge.transform.Find ("faguang").gameObject.SetActive(false);
		badge.SetActive (false);

		for (int i = 0; i < 8; i++) 
		{
			GameObject item = NGuiHelper.CopyObj(badge , "Badge" + i);
			item.transform.localPosition = badge.transform.localPosition + new Vector3 (i * spacex , 0 , 0);
			// A click on the slot body opens its badge panel, and a click on its plus sign opens
			// the badge change screen.
			UIEventListener.Get(item).onClick = BtnClick;
			UIEventListener.Get(item.transform.Find("jiahao").gameObject).onClick = AddBadgeClick;
			m_ObjBadgeList.Add(item);
		}
	}



	#endregion
	#region 场景UI控制

	// 初始化属性界面
	public void InitAttrUI()
	{
		transform.Find ("zuoce/shengjijiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/shuxingjiemian").gameObject.SetActive (true);
		transform.Find ("zuoce/tupojiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/wenzhangtubiao").gameObject.SetActive (false);
		m_BtnClose.SetActive (false);

		// Resets the four lines first, so lines the dictionary doesn't fill keep a "name: 0"
		// placeholder; the fourth line is left blank.
		for (int i = 0; i < 4; i++) {
			UILabel attrLbl = transform.Find("zuoce/shuxingjiemian/zongshuxing/pro" + i).GetComponent<UILabel>();
			if(i == 3)  //不够 暂时策划只需要显示3项内容
			{
				attrLbl.text = string.Empty;
			}
			else
			{
				attrLbl.text = GameData.GetAttrIndexInfoByID(i).Name + ": 0";
			}
		}
		Dictionary<int , int> attrDic = SkillWrapper.GetHeroBadgeAttr(m_curHero.id , m_curIndex + 1);
		int j = 0;
		foreach(int attrid in attrDic.Keys )
		{
			UILabel attrLbl = transform.Find("zuoce/shuxingjiemian/zongshuxing/pro" + j).GetComponent<UILabel>();
			attrLbl.gameObject.SetActive(true);
			// Only the fourth entry is divided by 100 and shown as a percentage: a value of 250
			// prints "2.5%". The first three print the raw number.
			attrLbl.text = j == 3 ? GameData.GetAttrIndexInfoByID(attrid).Name + ": " + attrDic[attrid] / 100f + "%" : 
				GameData.GetAttrIndexInfoByID(attrid).Name + ": " + attrDic[attrid];
			j++;
		}

		for(int o = 0 ; o < m_UpanishadsBadgeObj.Count ; o++)
		{
			Destroy(m_UpanishadsBadgeObj[o]);
		}
		tbl_BadgeUpanishadsInfo upanishadsInfo = null;
		// Returns a colour value and sets upanishadsInfo through ref to the active set-bonus
		// entry, or leaves it null when none is active.
		int color = SkillWrapper.GetHeroActiveUnpanishads(m_curHero.Badge[(m_curIndex + 1)] , m_HeroUpanishads , ref upanishadsInfo);
		UILabel upanishadsLbl = transform.Find ("zuoce/shuxingjiemian/aoyi/wenzi/sysw").GetComponent<UILabel> ();
		GameObject upanishadsBadge = transform.Find ("zuoce/shuxingjiemian/aoyi/xiaotubiao/wztb").gameObject;
		upanishadsBadge.SetActive (false);
		List<int> tempBadgeID = new List<int>();
		float offx = transform.Find ("zuoce/shuxingjiemian/aoyi/xiaotubiao/pos1").localPosition.x - upanishadsBadge.transform.localPosition.x;
		transform.Find ("zuoce/shuxingjiemian/aoyi/wenzi/sysw1").gameObject.SetActive(false);
		if (upanishadsInfo != null) 
		{
			upanishadsLbl.text = NGuiHelper.SetLabelRareColor2(upanishadsInfo.UpanishadsName , color);
			tempBadgeID = SkillWrapper.GetUpanishadsBadgeLookIDs(upanishadsInfo , true);
		}
		else
		{
			upanishadsLbl.text = GameData.GetLocalText("UI_HeroBadgeInfo" , "NoActiveUpanishads");
			// With no active set, the row shows the second look ID of every equipped badge in this
			// tier instead; a slot value of 0 or less means an empty slot.
			for(int j1 = 0 ; j1 < m_curHero.Badge[m_curIndex+1].Length ; j1++)
			{
				if(m_curHero.Badge[m_curIndex+1][j1] > 0)
				{
					NTM_Badge badge = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[m_curIndex+1][j1]);
					tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(badge.id);
					tempBadgeID.Add(badgeInfo.LookID[1]);
				}
			}
			// The extra hint line shows only when the tier has no equipped badge at all.
			transform.Find ("zuoce/shuxingjiemian/aoyi/wenzi/sysw1").gameObject.SetActive(tempBadgeID.Count == 0);
		}

		// Clones one small icon per look ID, spaced by the offset to the pos1 marker.
		for (int k = 0; k < tempBadgeID.Count; k++) 
		{
			GameObject itemObj = NGuiHelper.CopyObj(upanishadsBadge , "badge" + k);
			itemObj.transform.localPosition = upanishadsBadge.transform.localPosition + new Vector3(k * offx , 0 , 0);
			m_UpanishadsBadgeObj.Add(itemObj);
			NTM_Badge tempBadge = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[m_curIndex+1][k]);
			UISprite itemIcon = itemObj.GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(itemIcon , tempBadgeID[k]);
		}
		// Exactly four strings are read, one for each of the labels mc0 to mc3; this call is made
		// even when upanishadsInfo is null.
		string[] upanishadsAttr = SkillWrapper.GetUnpanishadsAttrStr (upanishadsInfo , color);
		for (int n = 0; n < 4; n++) {
			UILabel lbl = transform.Find("zuoce/shuxingjiemian/aoyi/wenzi/mc" + n).GetComponent<UILabel> ();
			lbl.text = upanishadsAttr [n];
		}
	}

	// 设置进度信息
	private void InitBadgeExpUI(NTM_Badge badge)
	{
		m_curBadge = badge;
		transform.Find ("zuoce/shengjijiemian").gameObject.SetActive (true);
		transform.Find ("zuoce/shuxingjiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/tupojiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/wenzhangtubiao").gameObject.SetActive (true);
		m_BtnClose.SetActive (true);
		tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID (badge.id);
		SetBadgeInfo (badge);

		UILabel breakLbl = transform.Find("zuoce/shengjijiemian/ts").GetComponent<UILabel>();
		UILabel breakLbl2 = transform.Find("zuoce/shengjijiemian/ts1").GetComponent<UILabel>();

		UISprite spr = transform.Find("zuoce/shengjijiemian/shengji_btn/gold").GetComponent<UISprite>();
		UILabel cost = transform.Find("zuoce/shengjijiemian/shengji_btn/cost").GetComponent<UILabel>();
		//判断突破问题
		if(badge.level < 10  || badge.Break < badgeInfo.Breaklimit)
		{
			transform.Find("zuoce/shengjijiemian/shengji_btn").gameObject.SetActive(true);
			breakLbl2.gameObject.SetActive(false);
			if(badge.Break < badgeInfo.Breaklimit)
			{
				// The hint names the next break level: a badge at Break 1 reads as "name+2".
				breakLbl.text = string.Format(GameData.GetLocalText("UI_HeroBadgeInfo" , "CanBreakto") , badgeInfo.Name + "+" + (badge.Break + 1));
			}
			else
			{
				breakLbl.text = string.Empty;
			}
			// Cost depends on the badge's current level and its rarity; [0] is the item whose icon
			// and owned count are shown, and [1] is the required amount.
			m_LevelCost = GameData.GetBadgeLevelUpCost(badge.level , badgeInfo.Rare);
			NGuiHelper.ChangeIconByID (spr , m_LevelCost [0]);
			cost.text = ItemWrapper.GetItemCount (m_LevelCost [0]) + "/" + m_LevelCost [1].ToString ();
		}
		else
		{
			m_LevelCost = new int[2];
			transform.Find("zuoce/shengjijiemian/shengji_btn").gameObject.SetActive(false);
			breakLbl.text = string.Empty;
			breakLbl2.gameObject.SetActive(true);
		}
		// Must run after m_LevelCost is set, because SetBadgeExp divides by m_LevelCost[1].
		SetBadgeExp (badge);
		SetBadgeAttr (badge);
	}

	// 设置勋章信息
	private void SetBadgeInfo(NTM_Badge badge)
	{
		tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID (badge.id);
		UISprite itemIcon = transform.Find ("zuoce/wenzhangtubiao/icon/wenzhang_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(itemIcon , badge.id);
		UISprite sprFrame = transform.Find ("zuoce/wenzhangtubiao/icon/zhuangbeikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (sprFrame, badgeInfo.Rare);
		UILabel name = transform.Find ("zuoce/wenzhangtubiao/wzmc").GetComponent<UILabel>();
		if(badge.Break > 0)
		{
			name.text = NGuiHelper.SetLabelRareColor(badgeInfo.Name + "+" + badge.Break , badgeInfo.Rare);
		}
		else
		{
			name.text = NGuiHelper.SetLabelRareColor(badgeInfo.Name , badgeInfo.Rare);
		}

		UILabel gongxueLbl = transform.Find ("zuoce/wenzhangtubiao/icon/gongxue_lbl").GetComponent<UILabel>();
		gongxueLbl.text = badgeInfo.Display [0];
		UILabel lvLbl = transform.Find ("zuoce/wenzhangtubiao/icon/Lv_lbl").GetComponent<UILabel>();
		// Each break counts as 10 levels: level 3 at Break 2 shows "+23", and level 0 at Break 0
		// shows nothing.
		lvLbl.text = badge.level + badge.Break * 10 == 0 ? string.Empty : ("+" + (badge.level + badge.Break * 10));

		for (int i = 0; i < m_UpanishadsBadgeObj.Count; i++) 
		{
			Destroy(m_UpanishadsBadgeObj[i]);
		}

		GameObject prefab = transform.Find ("zuoce/wenzhangtubiao/xiaotb/xiaotubiao").gameObject;
		prefab.SetActive (false);
		float offx = transform.Find ("zuoce/wenzhangtubiao/xiaotb/pos2").localPosition.x - prefab.transform.localPosition.x;
		// Icons are placed by slot position k, so empty slots leave gaps in the row.
		for (int k = 0; k < m_curHero.Badge[(m_curIndex+1)].Length; k++) 
		{
			if(m_curHero.Badge[(m_curIndex+1)][k] > 0)
			{
				NTM_Badge tempBadge = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[(m_curIndex+1)][k]);
				tbl_BadgeInfo tempBadgeInfo = GameData.GetBadgeInfoByID(tempBadge.id);
				GameObject itemObj = NGuiHelper.CopyObj(prefab , "badge" + k);
				itemObj.transform.localPosition = prefab.transform.localPosition + new Vector3(k * offx , 0 , 0);
				m_UpanishadsBadgeObj.Add(itemObj);
				// The matching badge uses look ID 2 and the rest use look ID 1; the test compares
				// table IDs, so every equipped copy of the same badge is marked.
				if(tempBadge.id == badge.id)
				{
					NGuiHelper.ChangeIconByLookID(itemObj.GetComponent<UISprite>() , tempBadgeInfo.LookID[2]);
				}
				else
				{
					NGuiHelper.ChangeIconByLookID(itemObj.GetComponent<UISprite>() , tempBadgeInfo.LookID[1]);
				}
			}
		}
	}

	// 经验值
	private void SetBadgeExp(NTM_Badge badge)
	{
		UILabel lvLbl = transform.Find ("zuoce/shengjijiemian/wenzhangjingyan/lv_wenzi").GetComponent<UILabel>();
		lvLbl.text = "Lv." + badge.level;

		float grade = m_LevelCost [1] == 0 ? 1 :(float)badge.exp / (float)m_LevelCost [1];
		UILabel expLbl = transform.Find("zuoce/shengjijiemian/wenzhangjingyan/jindu_lbl").GetComponent<UILabel>();
		expLbl.text = (grade * 100).ToString("F2") + "%";
		UISprite gradeSpr = transform.Find("zuoce/shengjijiemian/wenzhangjingyan/process_bar").GetComponent<UISprite>();
		NGuiHelper.SetSpriteWidth (gradeSpr , 230 * grade , 15);
	}

	// 设置属性
	private void SetBadgeAttr(NTM_Badge badge)
	{
		tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID (badge.id);
		float[] attrBefore = SkillWrapper.GetBadgeAttrByIDLvBreak (badge.id , badge.level , badge.Break);
		float[] attrAfter = SkillWrapper.GetBadgeAttrByIDLvBreak (badge.id , badge.level + 1 , badge.Break);
		UILabel attr = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/sxmc").GetComponent<UILabel>();
		UILabel attrAdd = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/shuz").GetComponent<UILabel>();
		UILabel attrNext = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/lvse").GetComponent<UILabel>();

		attr.text = GameData.GetAttrIndexInfoByID (badgeInfo.Property1).Name + ":";
		// These property IDs are shown as percentages with two decimals, all others as whole
		// numbers: a raw 1234 becomes 1234/100×100 = 1234, rounded, then /100 = "12.34%".
		bool flag = badgeInfo.Property1 == 5 || badgeInfo.Property1 == 6 || badgeInfo.Property1 == 3 || 
			badgeInfo.Property1 == 8 || badgeInfo.Property1 == 13 || badgeInfo.Property1 == 16 || badgeInfo.Property1 == 9 || badgeInfo.Property1 == 11
				|| badgeInfo.Property1 == 12;
		attrAdd.text = flag ? (Mathf.Round (attrBefore [0] / 100f * 100) / 100).ToString () + "%" : ((int)attrBefore [0]).ToString ();
		attrNext.text = flag ? (Mathf.Round (attrAfter [0] / 100f * 100) / 100).ToString () + "%" : ((int)attrAfter [0]).ToString ();

		UILabel attr1 = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/sxmc1").GetComponent<UILabel>();
		UILabel attrAdd1 = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/shuz1").GetComponent<UILabel>();
		UILabel attrNext1 = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/lvse1").GetComponent<UILabel>();
		GameObject moreAttr = transform.Find ("zuoce/shengjijiemian/wenzhanghsuxing/jiantou2").gameObject;

		// A negative Property2 means the badge has a single attribute, so the second row and its
		// arrow are hidden.
		if (badgeInfo.Property2 >= 0) {
			attr1.gameObject.SetActive (true);
			attrAdd1.gameObject.SetActive (true);
			attrNext1.gameObject.SetActive (true);
			moreAttr.SetActive(true);
			bool flag1 = badgeInfo.Property2 == 5 || badgeInfo.Property2 == 6 || badgeInfo.Property2 == 3 || 
				badgeInfo.Property2 == 8 || badgeInfo.Property2 == 13 || badgeInfo.Property2 == 16 || badgeInfo.Property2 == 9 || badgeInfo.Property2 == 11
					|| badgeInfo.Property2 == 12;
			attr1.text = GameData.GetAttrIndexInfoByID (badgeInfo.Property2).Name + ":";
			attrAdd1.text = flag1 ? (Mathf.Round (attrBefore [1] / 100f * 100) / 100).ToString () + "%" : ((int)attrBefore [1]).ToString ();
			attrNext1.text = flag1 ? (Mathf.Round (attrAfter [1] / 100f * 100) / 100).ToString () + "%" : ((int)attrAfter [1]).ToString ();
		} else {
			attr1.gameObject.SetActive (false);
			attrAdd1.gameObject.SetActive (false);
			attrNext1.gameObject.SetActive (false);
			moreAttr.SetActive(false);

		}
	}

	// 突破勋章
	private void InitBadgeBreakUI(NTM_Badge badge)
	{
		m_curBadge = badge;
		transform.Find ("zuoce/shengjijiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/shuxingjiemian").gameObject.SetActive (false);
		transform.Find ("zuoce/tupojiemian").gameObject.SetActive (true);
		transform.Find ("zuoce/wenzhangtubiao").gameObject.SetActive (true);
		m_BtnClose.SetActive (true);
		tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID (badge.id);
		SetBadgeInfo (badge);
		SetBadgeBreakInfo (badge);
		UILabel cost = transform.Find ("zuoce/tupojiemian/tupo_btn/cost").GetComponent<UILabel> ();
		// Gold cost is looked up by the current break count: Break 0 reads EvoGold[0], Break 1
		// reads EvoGold[1], and so on.
		cost.text = badgeInfo.EvoGold [badge.Break].ToString ();
	}

	// 设置勋章的突破对比
	private void SetBadgeBreakInfo(NTM_Badge badge)
	{
		tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID (badge.id);
		UILabel lbl = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao/mingcheng").GetComponent<UILabel>();
		lbl.text = badgeInfo.Name + "+" + badge.Break;
		UILabel lbl2 = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao2/mingcheng").GetComponent<UILabel>();
		lbl2.text = badgeInfo.Name + "+" + (badge.Break + 1);
		UISprite spr = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao/baoshi_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID (spr , badge.id);
		UISprite spr2 = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao2/baoshi_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID (spr2 , badge.id);
		UISprite frame = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao/biankuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (frame , badgeInfo.Rare);
		UISprite frame2 = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao2/biankuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (frame2 , badgeInfo.Rare);
		UILabel tsLbl = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao/dengji_shuzi").GetComponent<UILabel>();
		tsLbl.text = GameData.GetLocalText("UI_HeroBadgeInfo" , "badgelv") + "10";
		UILabel tsLbl2 = transform.Find ("zuoce/tupojiemian/wenzhangtupo/tubiao2/dengji_shuzi").GetComponent<UILabel>();
		tsLbl2.text = GameData.GetLocalText("UI_HeroBadgeInfo" , "badgelv") + "0";
	}

	// 标签等级按钮
	private void InitBadgeLv(int index)
	{
		m_curIndex = index;
		for (int i = 0; i < m_BtnLvList.Count; i++) {
			m_BtnLvList[i].SetActive(true);
		}
		m_BtnLvList [index].SetActive (false);
		int num = 0;
		switch (index) {
		case 0:
			num = 4;
			break;
		case 1:
			num = 6;
			break;
		case 2:
			num = 8;
			break;
		default:
			break;
		}
		for (int i = 0; i < m_ObjBadgeList.Count; i++) {
			if(i < num)
			{
				m_ObjBadgeList[i].SetActive(true);
			}
			else
			{
				m_ObjBadgeList[i].SetActive(false);
			}
		}
		for(int i = 0 ; i < m_ObjBadgeList.Count ; i++ )
		{
			m_ObjBadgeList[i].transform.Find("faguang").gameObject.SetActive(false); 
			m_ObjBadgeList[i].transform.Find("jiahao").gameObject.SetActive(false);
		}
		NTM_Badge[] badges = SkillWrapper.GetHeroBadgesByID(m_curHero.id , index+1);
		SetBadgeObjs (index , num , badges);
	}

	/// <summary>
	/// For each of the first Num slots, it shows the badge or marks the slot empty with a pulsing
	/// plus, then applies that slot's unlock level from BadgeUnlock[index][i].
	/// </summary>
	private void SetBadgeObjs(int index , int Num ,NTM_Badge[] badges)
	{
		for (int i = 0; i < Num; i++) 
		{
			if(badges != null && i < badges.Length && badges[i] != null)
			{
				SetBadgeObj(m_ObjBadgeList[i] , badges[i]);
			}
			else
			{
				SetBadgeObj(m_ObjBadgeList[i] , null);
				m_ObjBadgeList[i].transform.Find("jiahao").gameObject.SetActive(true);
				// Existing fade actions on the plus background are removed first, so repeated
				// refreshes don't stack more animations on it.
				ActionBase action1 =  iAction.FindAction(m_ObjBadgeList[i].transform.Find("jiahao/Background").gameObject , "ActionFadeOutNGUI");
				ActionBase action2 = iAction.FindAction(m_ObjBadgeList[i].transform.Find("jiahao/Background").gameObject , "ActionFadeInNGUI");
				if(action1 != null)
				{
					iAction.RemoveAction(m_ObjBadgeList[i].transform.Find("jiahao/Background").gameObject ,action1);
				}
				if(action2 != null)
				{
					iAction.RemoveAction(m_ObjBadgeList[i].transform.Find("jiahao/Background").gameObject , action2);
				}
				ActionFadeOutNGUI actout = new ActionFadeOutNGUI(0.5f , 1.0f);
				ActionInterval interval = new ActionInterval(0.2f);
				ActionFadeInNGUI actin = new ActionFadeInNGUI(0.5f , 1.0f , 0);
				ActionInterval interval2 = new ActionInterval(0.3f);
				// A 1.5-second loop: fade out 0.5 s, pause 0.2 s, fade in 0.5 s, pause 0.3 s.
				iAction.AddAction(m_ObjBadgeList[i].transform.Find("jiahao/Background").gameObject , new ActionForever(new ActionSequence(actout , interval , actin , interval2)));
			}
			// A locked slot shows its unlock level and hides the glow and plus, even when the slot
			// is empty.
			if(HeroWrapper.Player.level < GameConfig.BadgeUnlock[index][i])
			{
				m_ObjBadgeList[i].transform.Find("tishi_lbl").gameObject.SetActive(true);
				m_ObjBadgeList[i].transform.Find("tishi_lbl").gameObject.GetComponent<UILabel>().text = "Lv." 
					+ GameConfig.BadgeUnlock[index][i] + GameData.GetLocalText("UI_HeroBadgeInfo" , "unlock");
				m_ObjBadgeList[i].transform.Find("faguang").gameObject.SetActive(false);
				m_ObjBadgeList[i].transform.Find("jiahao").gameObject.SetActive(false);
			}
			else
			{
				m_ObjBadgeList[i].transform.Find("tishi_lbl").gameObject.SetActive(false);
			}
		}
	}

	// 每一个勋章的信息
	private void SetBadgeObj(GameObject obj , NTM_Badge badge)
	{
		int rare = 0;
		UISprite sprIcon = obj.transform.Find ("badge/combo_icon").GetComponent<UISprite>();
		UISprite sprFrame = obj.transform.Find ("badge/biankuang").GetComponent<UISprite>();
		UILabel lbl = obj.transform.Find ("badge/compose_lbl").GetComponent<UILabel>();
		if (badge != null) {
			sprIcon.gameObject.SetActive(true);
			lbl.gameObject.SetActive(true);
			tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(badge.id);
			if(badgeInfo != null)
			{
				rare = badgeInfo.Rare;
			}
			NGuiHelper.ChangeIconByID(sprIcon , badge.id);
			lbl.text = badge.level + badge.Break * 10 == 0 ? string.Empty : ("+" + (badge.level + badge.Break * 10));
		} else {
			sprIcon.gameObject.SetActive(false);
			lbl.gameObject.SetActive(false);
		}
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (sprFrame, rare);
	}

	/// <summary>
	/// Rebuilds the whole screen for the hero already shown.
	/// </summary>
	public void ResetData()
	{
		InitData (m_curHero);
	}

	#endregion

	/// <summary>
	/// Position of the current hero in UI_BadgeHeros.m_CurHeroList, compared by ID; it returns 0
	/// when the hero is not found.
	/// </summary>
	private int GetHeroIndex()
	{
		for(int i = 0 ; i < UI_BadgeHeros.m_CurHeroList.Count ; i++)
		{
			if(UI_BadgeHeros.m_CurHeroList[i].id == m_curHero.id)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Sets the rarity label's outline colour, then its text by band: 0, 1–3, 4–7, 8–12 and 13–17
	/// each map to one text key. Other values keep the previous text.
	/// </summary>
	private void SetRareInfo(int Rare)
	{
		NGuiHelper.SetItemRareWithOutline(m_LabRare , Rare , true);

		switch (Rare) {
		case 0 :
			m_LabRare.text = GameData.GetLocalText("UI_Hero" , "normal");
			break;
		case 1 :
    	case 2 :
		case 3 :	
			m_LabRare.text = GameData.GetLocalText("UI_Hero" , "nice");
			break;
		case 4 :
		case 5 :
		case 6 :
		case 7 :
			m_LabRare.text = GameData.GetLocalText("UI_Hero" , "rare");
			break;
		case 8 :
		case 9 :
		case 10 :
		case 11 :
		case 12 :
			m_LabRare.text = GameData.GetLocalText("UI_Hero" , "hero");
			break;
		case 13 :
		case 14 :
		case 15 :
		case 16 :
		case 17 :
			m_LabRare.text = GameData.GetLocalText("UI_Hero" , "legend");
			break;
		}
	}

	#region 初始化数据
	/// <summary>
	/// Entry point for showing a hero. The order matters: the hero and list are set first, then the
	/// arrow states and set-bonus list, then the header. After that come the attribute view, the
	/// slots for the stored tier and the model. Calling it again resets the left side to the
	/// attribute view.
	/// </summary>
	public void InitData(NTM_Hero hero)
	{
		UIPoint.CreateIdObj(hero.id);
		m_curHero = hero;
		UI_BadgeHeros.m_CurHeroList = UI_BadgeHeros.GetCurHeroList();
		m_BtnLeft.SetActive(true);
		m_BtnRight.SetActive(true);
		// Left is hidden on the first hero and right on the last; with a single hero, both are
		// hidden.
		if(GetHeroIndex() <= 0)
		{
			m_BtnLeft.SetActive(false);
		}
		if(GetHeroIndex() >= UI_BadgeHeros.m_CurHeroList.Count - 1)
		{
			m_BtnRight.SetActive(false);
		}
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo (m_curHero.id);
		//一个英雄可以有多个彷徨书
		m_HeroUpanishads.Clear();
		// Collects configured set-bonus IDs up to the first value of 0 or less; any IDs after that
		// are not read.
		for(int i = 0 ; i < heroInfo.UpanishadsID.Length ; i++)
		{
			if(heroInfo.UpanishadsID[i] > 0)
			{
				tbl_BadgeUpanishadsInfo upanishadsInfo = GameData.GetUpanishadsInfo(heroInfo.UpanishadsID[i]);
				m_HeroUpanishads.Add(upanishadsInfo);
			}
			else{
				break;
			}
		}
		tbl_HeroInfo heroInfo1 = HeroWrapper.FindHeroInfo (m_curHero.id);
		m_LabName.text = ResWrapper.GetName (m_curHero.id, false);
		NGuiHelper.SetItemRareWithOutline (m_LabName, hero.Rare, true);
		NGuiHelper.ChangeIconByClass (m_SprClass, heroInfo1.Class);

		SetRareInfo (m_curHero.Rare);
		InitAttrUI ();
		InitBadgeLv (m_curIndex);
		ShowPlayerMode (hero.id);
	}
	#endregion


	/// <summary>
	/// Builds a looping "stand" model at the renwupos marker, then applies the hero's configured
	/// rotation and offset to the "Role" child once it loads.
	/// </summary>
	void CreateNpc(int ModelID)
	{
		UICommon.UI3DData data = new UICommon.UI3DData ();
		data.ModelID = ModelID;
		data.IsCharacter = true;
		data.WeaponID = HeroWrapper.FindHeroInfo (ModelID).WeaponLookID;
		data.Pos = transform.Find ("youce/renwupos").position;
		data.Z = 120;
		data.Rot = new Vector3 (0, 0, 0);
		data.IsLoop = true;
		data.name = "Role";
		data.ActionName = new List<string> ();
		data.ActionName.Add ("stand");
		m_ModelSourceList.Clear ();
		m_ModelSourceList.Add (data);
		UICommon.CreateUI3DModel2 (m_ModelSourceList, this, (GameObject obj) => {
			m_ModelParent = obj;
				GameObject player = obj.transform.Find ("Role").gameObject;
				tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo (m_curHero.id);
				player.transform.localRotation = Quaternion.Euler (new Vector3 (heroInfo.HeroRotation [0], heroInfo.HeroRotation [1], heroInfo.HeroRotation [2]));        // 执行角度
				player.transform.localPosition +=  new Vector3 (heroInfo.HeroPosition [0] , heroInfo.HeroPosition [1] , 0);
		} ,true );
	}
	/// <summary>
	/// Loads the hero's model with weapon star level and scale at the renwupos marker. When loading
	/// finishes, it destroys the previous model, keeps the new one and applies the hero's
	/// configured rotation and offset. It then loops the first entry of the hero's action list.
	/// </summary>
	private void ShowPlayerMode (int ModelID)
	{
		m_ModelSourceList.Clear ();
		UICommon.UI3DData data = new UICommon.UI3DData ();
		data.ModelID = ModelID;
		NTM_LineUp playerLine = HeroWrapper.GetHeroLineupInfo (ModelID , false);
		data.WeaponStar = playerLine.WeaponStar;
		data.IsCharacter = true;
		data.Pos = transform.Find ("youce/renwupos").position;
		data.Z = 120;
		data.Scale = HeroWrapper.FindHeroInfo (ModelID).Scale;
		// Rotation sent with the load request; the callback then replaces the loaded model's local
		// rotation with the hero's configured angles.
		data.Rot = new Vector3 (0, -120f, 0);
		data.IsLoop = false;
		data.ActionName = new List<string> ();
		data.ActionName.Add ("attack");
		data.name = ModelID.ToString ();
		m_ModelSourceList.Add (data);
		UICommon.CreateUI3DModel (m_ModelSourceList, this, (GameObject obj) => {
			Destroy (m_ModelParent);
			m_ModelParent = obj;
			GameObject player = obj.transform.Find (ModelID.ToString ()).gameObject;
			tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo (m_curHero.id);
			player.transform.localRotation = Quaternion.Euler (new Vector3 (heroInfo.HeroRotation [0], heroInfo.HeroRotation [1], heroInfo.HeroRotation [2]));        // 执行角度
			player.transform.localPosition +=  new Vector3 (heroInfo.HeroPosition [0] , heroInfo.HeroPosition [1] , 0);
			player.animation.Play (heroInfo.ActionList [0]);
			player.animation.wrapMode = WrapMode.Loop;
		});
	}

	/// <summary>
	/// Sets the hero circle's UI depth once, after Awake has created it.
	/// </summary>
	void Start()
	{
		if(m_uiHeroCircle != null)
		{
			UIManager.SetDepth(m_uiHeroCircle);
		}
	}

	// 激活高亮的勋章
	private void SetLight(GameObject go)
	{
		for (int i = 0; i < m_ObjBadgeList.Count; i++) 
		{
			m_ObjBadgeList[i].transform.Find("faguang").gameObject.SetActive(false);
		}
		go.transform.Find ("faguang").gameObject.SetActive (true);
	}

	#region 按钮回调
	/// <summary>
	/// Single handler for every button hooked up in Awake and CreateLvBtns. Fixed buttons are
	/// matched first by reference. Any other object is checked against the tier buttons and then
	/// the badge slots, and the method returns after the first match.
	/// </summary>
	private void BtnClick(GameObject obj)
	{

		if (obj == m_BtnBack) {
			Debug.Log("m_BtnBack");
			returnBack();
		} 
		else if(obj == m_BtnDes) {
			Debug.Log("m_BtnDes");
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName() , ()=>{
				UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
				gameIntroduction.InitData("UI_HeroBadgeInfo");
				NGuiHelper.NGuiPopup(gameIntroduction.gameObject , null);
			}));
		}
		else if(obj == m_BtnUpanishads) {
			Debug.Log("m_BtnUpanishads");
			StartCoroutine(UICommon.LoadUIRes(UI_HeroUpanishads.GetResName() , ()=>{
				UI_HeroUpanishads heroUpanishads = UIManager.GetHeroUpanishads();
				heroUpanishads.InitData(m_curHero.id);
				UICommon.SetUILayerCurtain(heroUpanishads.gameObject);
			}));
		}
		else if(obj == m_BtnChange) {
			Debug.Log("m_BtnChange");
			// Opens the change screen for the current hero and tier, then destroys this screen.
			// Registering this type as the previous UI lets the change screen return here.
			StartCoroutine(UICommon.LoadUIRes(UI_ChangeBadge.GetResName() , ()=>{
				UI_ChangeBadge changeBadge = UIManager.GetChangeBadge();
				changeBadge.InitData(m_curHero , m_curIndex);
				UIManager.DestroyHeroBadgeInfo();
				UIManager.AddLastUI<UI_HeroBadgeInfo>();
			}));
		}
		else if(obj == m_BtnMakeBadge) {
			Debug.Log("m_BtnMakeBadge");
			StartCoroutine(UICommon.LoadUIRes(UI_CoatOfArm.GetResName() , ()=>{
				UIManager.GetCoatOfArm();
				UIManager.DestroyHeroBadgeInfo();
				UIManager.AddLastUI<UI_HeroBadgeInfo>();
			}));
		}
		else if(obj == m_BtnMelt) {
			Debug.Log("m_BtnMelt");
			UI_MeltBadge.OpenMeltBadges();
		}
		else if(obj == m_BtnLvUp) {
			Debug.Log("m_BtnLvUp");
			// The local item count is checked against the cost before sending. m_LevelCost comes
			// from InitBadgeExpUI and is refreshed every frame in Update.
			if(ItemWrapper.GetItemCount(m_LevelCost[0]) >= m_LevelCost [1])
			{
				PropertyBadgeLvUp(m_curBadge.index , 0);
			}
			else
			{
				UI_Tips.MessageHint(null , GameData.GetLocalText("UI_HeroBadgeInfo" , "itemnotenought"));
			}
		}
		else if(obj == m_BtnLvUpOneKey) {
			Debug.Log("m_BtnLvUpOneKey");
			if(ItemWrapper.GetItemCount(m_LevelCost[0]) >= m_LevelCost [1])
			{
				// The same request as a single level-up, with the one-key flag set to 1.
				PropertyBadgeLvUp(m_curBadge.index , 1);
			}
			else
			{
				UI_Tips.MessageHint(null , GameData.GetLocalText("UI_HeroBadgeInfo" , "itemnotenought"));
			}
		}
		else if(obj == m_BtnBadgeBreak) {
			Debug.Log("m_BtnBadgeBreak");
			tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(m_curBadge.id);
			// Opens the gold purchase screen instead when EvoGold for the current break exceeds
			// the player's coins.
			if(badgeInfo.EvoGold[m_curBadge.Break] > PlayerData.Coin)
			{
				UI_GoldStone.CreateNoCoinGoGoldUI();
			}
			else
			{
				UpgradePropertyBadge(m_curBadge.index);
			}
		}
		else if(obj == m_BtnClose) {
			Debug.Log("m_BtnClose");
			InitAttrUI();	
		}
		else {
			for(int i = 0 ; i < m_BtnLvList.Count ; i++)
			{
				if(obj == m_BtnLvList[i])
				{
					Debug.Log("m_BtnLvList:" + i);
					// Tier lock uses the unlock level of the tier's first slot. InitBadgeLv sets
					// m_curIndex before InitAttrUI reads it.
					if((HeroWrapper.Player.level >= GameConfig.BadgeUnlock[i][0]))
					{
						InitBadgeLv(i);
						InitAttrUI();
					}
					else
					{
						UI_Tips.MessageHint(null, GameConfig.BadgeUnlock[i][0] + GameData.GetLocalText("UI_HeroBadgeInfo" , "unlock2"));
					}
					return;
				}

			}

			for(int j = 0 ; j < m_ObjBadgeList.Count ; j++)
			{
				if(obj == m_ObjBadgeList[j])
				{
					Debug.Log("m_ObjBadgeList:" + j);
					// The slot index j is also the index into the unlock table of the current
					// tier.
					if(HeroWrapper.Player.level < GameConfig.BadgeUnlock[m_curIndex][j])
					{
						UI_Tips.MessageHint(null , string.Format(GameData.GetLocalText("UI_HeroBadgeInfo" , "unlock3") , GameConfig.BadgeUnlock[m_curIndex][j]));
					}
					else
					{
						if(m_curHero.Badge[(m_curIndex+1)] != null  && m_curHero.Badge[(m_curIndex+1)][j] > 0)
						{
							NTM_Badge badge = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[(m_curIndex+1)][j]);
							tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(badge.id);
							SetLight(obj);
							// A level-10 badge with breaks left opens the break panel; any other
							// badge opens the level-up panel.
							if(badge.level == 10 && badge.Break < badgeInfo.Breaklimit)
							{
								InitBadgeBreakUI(badge);
							}
							else
							{
								InitBadgeExpUI(badge);
							}
						}
						else
						{
							UI_Tips.MessageHint(null , GameData.GetLocalText("UI_HeroBadgeInfo" , "nobadge"));
						}
					}
					return;
				}
			}
		}
	}
	/// <summary>
	/// Goes back to the previous UI through UIManager; both the back button and the escape key use
	/// this.
	/// </summary>
	private void returnBack()
	{
		UIManager.ReturnLastUI (this, null ,true);
	}

	// 空位添加勋章
	private void AddBadgeClick(GameObject btn)
	{
		Debug.Log("m_BtnChange");
		StartCoroutine(UICommon.LoadUIRes(UI_ChangeBadge.GetResName() , ()=>{
			UI_ChangeBadge changeBadge = UIManager.GetChangeBadge();
			changeBadge.InitData(m_curHero , m_curIndex);
			UIManager.DestroyHeroBadgeInfo();
			UIManager.AddLastUI<UI_HeroBadgeInfo>();
		}));
	}
	#endregion

	/// <summary>
	/// Re-registers the escape callback every frame. While the level-up panel is open, it also
	/// recomputes the cost from m_curBadge, so the owned/required text follows item changes.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback<UI_HeroBadgeInfo> (() => 
			{
				returnBack ();
			});
		if(transform.Find("zuoce/shengjijiemian").gameObject.activeInHierarchy)
		{
			UILabel cost = transform.Find("zuoce/shengjijiemian/shengji_btn/cost").GetComponent<UILabel>();
			tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(m_curBadge.id);
			m_LevelCost = GameData.GetBadgeLevelUpCost(m_curBadge.level , badgeInfo.Rare);
			cost.text = ItemWrapper.GetItemCount(m_LevelCost[0]) + "/" + m_LevelCost[1].ToString();
		}
	}

	#region 协议
	/// <summary>
	/// Sends a level-up request for the badge at the given index, with onekey set to 0 or 1. On a
	/// success code it applies item changes and reloads the badge by index. It then rebuilds the
	/// screen with InitData. That call resets the panels, so the break or level-up panel is
	/// reopened afterwards, depending on the new level.
	/// </summary>
	private void PropertyBadgeLvUp(int index , int onekey)
	{
		HttpCmd httpCmd = HttpCmd.CmdPropertyBadgeLvUp(index , onekey);
		StartCoroutine(HttpBase.SendMsg (httpCmd, (HttpResult ret, string strJson) => 
			{
				Debug.Log("PropertyBadgeLvUp: " + strJson);
				if(ret == HttpResult.Success)
				{
					PELVATIA_CommonItem CommonItem = GameJson.ToObject <PELVATIA_CommonItem>(strJson);
					// The transport can succeed while the server refuses the action; a non-success
					// rt only logs the error and leaves the screen as it is.
					if(CommonItem.rt == (int)HttpResult.Success)
					{
						UI_Tips.MessageHint(null , GameData.GetLocalText("UI_HeroBadgeInfo" , "lvupsuccess"));
						PlayerData.UpdateItemChange(CommonItem.ItemChange , strJson);
						m_curBadge = SkillWrapper.GetBadgeByIndex(index);
						tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(m_curBadge.id);
						InitData(m_curHero);
						if(m_curBadge.level == 10 && m_curBadge.Break < badgeInfo.Breaklimit)
						{
							InitBadgeBreakUI(m_curBadge);
						}
						else
						{
							InitBadgeExpUI(m_curBadge);
						}
					}
					else
					{
						Debug.Log(CommonItem.err);
					}
				}
			}, 0 , 6.0f , true));
	}

	/// <summary>
	/// Sends a break request for the badge at the given index. On success it applies item changes,
	/// reloads the badge, rebuilds the screen and opens the level-up panel for the badge's new
	/// state.
	/// </summary>
	private void UpgradePropertyBadge(int index)
	{
		HttpCmd httpCmd = HttpCmd.CmdUpgradePropertyBadge(index);
		StartCoroutine(HttpBase.SendMsg (httpCmd, (HttpResult ret, string strJson) => 
			{
				Debug.Log("UpgradePropertyBadge: " + strJson);
				if(ret == HttpResult.Success)
				{
					PELVATIA_CommonItem CommonItem = GameJson.ToObject <PELVATIA_CommonItem>(strJson);
					if(CommonItem.rt == (int)HttpResult.Success)
					{
						UI_Tips.MessageHint(null , GameData.GetLocalText("UI_HeroBadgeInfo" , "breaksuccess"));
						PlayerData.UpdateItemChange(CommonItem.ItemChange , strJson);
						m_curBadge = SkillWrapper.GetBadgeByIndex(index);
						InitData(m_curHero);
						InitBadgeExpUI(m_curBadge);
					}
					else
					{
						Debug.Log(CommonItem.err);
					}
				}
			}, 0 , 6.0f , true));
	}
	#endregion
}
