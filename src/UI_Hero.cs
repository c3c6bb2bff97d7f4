/*
 * Drives a hero detail screen built on Unity and NGUI. Awake finds and wires the screen's widgets
 * and clones the tab buttons, and Start builds the star-up particle objects. One of the InitData
 * methods then calls ResetData, which fills labels, stars, tags and trigger icons for a hero id,
 * can rebuild the 3D model, and opens a tab page. Tabs go through ResetPage, then SetLastBtn,
 * SetCurBtn and HidePage; each sub-panel is loaded on first use and reused after that. m_HeroIds
 * must be set before ResetData runs, because the arrow logic looks the current id up in it. While
 * the star-up animation runs, m_StarUpAim blocks clicks and makes Update track the shrinking bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero : MonoBehaviour {
	/// <summary>
	/// Index into m_HeroInfo.ActionList of the next clip a click on the model plays. ResetData sets
	/// it back to 2, and SetHeroPlayNum wraps it to 1 because index 0 is the idle loop that Update
	/// keeps playing.
	/// </summary>
	private int m_HeroPlayList = 2;

	/// <summary>
	/// Receives m_BtnIndex in OnDestroy, so the last selected tab index stays readable after this
	/// panel is gone.
	/// </summary>
	public static int m_BtnInd;

	/// <summary>
	/// Id of the hero currently shown. ResetData sets it and returnBack clears it to 0.
	/// </summary>
	public static int HeroID;

	/// <summary>
	/// Current tab index, -1 until a page is chosen: 0 rare-up, 1 equip, 2 skill, 3 formation, 4
	/// details, 5 star-up, 6 book.
	/// </summary>
	private int m_BtnIndex = -1;

	private GameObject m_BtnBack;

	private GameObject m_BtnGuide;

	private GameObject m_BtnStrategy;

	private GameObject m_BtnHeroRareUp;

	private GameObject m_BtnHeroEquip;

	private GameObject m_BtnHeroSkill;

	private GameObject m_BtnHeroStarUp;

	private GameObject m_BtnHeraldry;

	private GameObject m_BtnDetails;

	private GameObject m_BtnHeroEnterTeam;

	private GameObject m_BtnHeroBook;

	public GameObject m_BtnEvo;

	public GameObject m_BtnAddSoulStone;

	private UILabel m_uiLabelEnterTeam;

	public UISprite m_uiSprEvolutionBar;

	/// <summary>
	/// Full bar width, read in Awake before any resize. ResetData scales it by the soul-stone
	/// ratio.
	/// </summary>
	public int m_BarWidth;

	public UILabel m_uiLabelEvolutionCount;

	private UILabel m_uiLabelExp;

	private UILabel m_uiLabelLevel;

	private UILabel m_uiLabelCombat;

	private UILabel m_uiLabelPotential;

	private UILabel m_uiLabelHeroName;

	private UILabel m_uiLabelTitle;

	private UISprite m_uiSpriteClass;

	private UISprite m_uiSprRareBg;

	private List<UISprite> m_uiSprTriggerIcons;

	private List<UISprite> m_uiSprTriggerIconBgs;

	private List<string> m_uiLabelTriggerDes;

	private GameObject m_BattleTag;

	private GameObject m_NoBattleTag;

	private GameObject m_StarBg;

	private GameObject m_StarObj;

	/// <summary>
	/// Local offset between two neighbouring stars, measured from the star_pos marker to the star
	/// template.
	/// </summary>
	private Vector3 m_StarOffset;

	private List<GameObject> m_StarObjList;

	private GameObject m_3DHeroParent;

	private GameObject m_3DHero;

	private GameObject m_3DHeroBg;

	private Vector3 m_HeroRp;

	private int m_heroId;

	private bool m_IsOnBattle;

	private NTM_Hero m_Hero;

	private tbl_HeroInfo m_HeroInfo;

	private GameObject m_LastBtn;

	private UI_HeroRareUp m_HeroRareUp;

	private UI_HeroEquip m_HeroEquip;

	private UI_HeroSkill m_HeroSkill;

	private UI_HeroAttr m_HeroAttr;

	private UI_BadgeLock m_HeroBadge;

	private UI_HeroMorph m_HeroMorph;

	private UI_HeroStarUp m_HeroStarup;

	private UI_Formation_Hero m_uiFormation;

	/// <summary>
	/// Shared by ShowPlayerMode and CreateRareUpEffect, and each of them clears it before adding
	/// its single entry.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

	/// <summary>
	/// Names of the model's attack clips and its run clip, filled when the model finishes loading.
	/// </summary>
	private List<string> m_AnimationNameList;

	private GameObject m_RareUpEffectParent;

	private GameObject m_RareUpEffect;

	private int m_AnimIndex;

	private GameObject m_LeftArrow;

	private GameObject m_RightArrow;

	/// <summary>
	/// Ordered hero ids that the left and right arrows step through.
	/// </summary>
	private List<int> m_HeroIds;

	/// <summary>
	/// External switch that SetBtnIsOperate uses to block every button handled by BtnClick.
	/// </summary>
	private bool m_BtnIsOperational = true;

	private GameObject m_uiHeroCircle;

	/// <summary>
	/// Soul stones owned and soul stones needed for the next star. They are set in ResetData and
	/// read by the evolve button and by the bar-tracking code in Update.
	/// </summary>
	public int m_CurSpriteNum;

	public int m_CurNeedSpriteNum;

	/// <summary>
	/// Position of the current hero in m_HeroIds, or -1 if the id is not in the list.
	/// </summary>
	private int m_HeroSeq = -1;

	/// <summary>
	/// True from heroStarUpgradeContent until MakeHeroAim finishes. It blocks BtnClick and makes
	/// Update follow the bar.
	/// </summary>
	private bool m_StarUpAim;

	/// <summary>
	/// Once the CreateSpriteEffect callback has run this holds 7 objects: [0] s1, [1] s2, [2]–[5]
	/// clones of s2, and [6] s3. MakeHeroAim depends on this layout.
	/// </summary>
	private List<GameObject> m_SpriteEffectObjs = new List<GameObject>();

	private UILabel m_uiLabelCoin;

	private GameObject m_BtnLabelCoin;

	/// <summary>
	/// Indexed by m_HeroInfo.Class when the class icon tooltip is built.
	/// </summary>
	private string[] m_ClassNames = ResWrapper.GetClassNameList(false).ToArray();

	/// <summary>
	/// Tag buttons cloned by initTag, destroyed and rebuilt on every call.
	/// </summary>
	private List<GameObject> m_TagObjList = new List<GameObject>();

	private GameObject m_BtnRelationship;

	/// <summary>
	/// Resource paths for this screen and its hero circle. OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName() {
		List<string> list = new List<string>();
		list.Add("Hero/UI_Hero");
		list.AddRange(UI_HeroCircle.GetResName());
		return list;
	}

	/// <summary>
	/// Fills the six relationship slots zu1–zu6 from the hero's combines. A combine that passes
	/// CheckCombine puts its name in the "dianliang" label; one that fails puts it in "huise". A
	/// slot with no combine has both labels blanked. For example, with 4 combines where only the
	/// first passes, slot 0 shows the name in dianliang, slots 1–3 show names in huise, and slots
	/// 4–5 are blank.
	/// </summary>
	private void SetRelationshipNames() {
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < 6; i++) {
			list.Add(m_BtnRelationship.transform.Find("zu" + (i + 1)).gameObject);
		}
		List<tbl_FightTeamInfo> combinesByHero = GameData.GetCombinesByHero(m_heroId);
		int num = 0;
		// The loop ends only through the return when num reaches the slot count. Combines past the
		// sixth are never shown.
		while (true) {
			if (num >= list.Count) {
				return;
			}
			if (num > combinesByHero.Count - 1) {
				list[num].transform.Find("dianliang").GetComponent<UILabel>().text = string.Empty;
				list[num].transform.Find("huise").GetComponent<UILabel>().text = string.Empty;
			} else if (HeroWrapper.CheckCombine(combinesByHero[num])) {
				list[num].transform.Find("dianliang").GetComponent<UILabel>().text = combinesByHero[num].Name;
				list[num].transform.Find("huise").GetComponent<UILabel>().text = string.Empty;
			} else {
				list[num].transform.Find("dianliang").GetComponent<UILabel>().text = string.Empty;
				list[num].transform.Find("huise").GetComponent<UILabel>().text = combinesByHero[num].Name;
			}
			num++;
		}
	}

	private void Awake() {
		UI_SkipComboSkill.s_FromType = FromType.Hero;
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		{
			base.transform.Find("tag").gameObject.GetComponent<UIAnchor>(),
			base.transform.Find("back").GetComponent<UIAnchor>(),
			base.transform.Find("left_arrow").gameObject.GetComponent<UIAnchor>(),
			base.transform.Find("right_arrow").GetComponent<UIAnchor>(),
			base.transform.Find("money").GetComponent<UIAnchor>()
		}, base.gameObject, null, true);
		// The background is created before the children are looked up. Every lookup below uses a
		// fixed child path, so renaming a node in the prefab breaks it with a null reference.
		UIManager.CreateUIBg(-1, base.gameObject, 1f);
		m_BtnBack = base.transform.Find("back/back_btn").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		m_uiLabelCoin = base.transform.Find("money/yingxiongjieshao").GetComponent<UILabel>();
		m_BtnLabelCoin = base.transform.Find("money/plus").gameObject;
		UIEventListener.Get(m_BtnLabelCoin).onClick = BtnClick;
		m_BtnGuide = base.transform.Find("back/des/des_btn").gameObject;
		UIEventListener.Get(m_BtnGuide).onClick = BtnClick;
		UILabel guideLabel = base.transform.Find("back/des/des_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(guideLabel, 2, Color.black, "FZHTJW");
		// The relationship area gets a 440×80 collider so that the whole strip takes the click
		// that opens the relationship panel.
		base.transform.Find("info/yuanfen").gameObject.AddComponent<BoxCollider>().size = new Vector3(440f, 80f, 0);
		m_BtnRelationship = base.transform.Find("info/yuanfen").gameObject;
		UIEventListener.Get(m_BtnRelationship).onClick = delegate(GameObject go)
		{
			StartCoroutine(UI_Relationship.OpenUIRelationShip(m_heroId, false, false, true, -1));
		};
		m_BtnStrategy = base.transform.Find("back/strategy/strategy_btn").gameObject;
		UIEventListener.Get(m_BtnStrategy).onClick = BtnClick;
		UILabel strategyLabel = base.transform.Find("back/strategy/strategy_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(strategyLabel, 2, Color.black, "FZHTJW");
		UILabel heroTagLabel = base.transform.Find("tag/hero_tag").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(heroTagLabel, 2, Color.black, "FZHTJW");
		base.transform.Find("tag/pet_pic").gameObject.SetActive(false);
		GameObject rareUpItem = base.transform.Find("info/btn/rareup/item").gameObject;
		rareUpItem.transform.Find("biaoqian1").gameObject.SetActive(false);
		// tabStep is the spacing between tab slots. The clones below sit at 1, 3, 4 and 2 steps,
		// so the visual order is rare-up, equip, star-up, skill, details.
		Vector3 tabStep = base.transform.Find("info/btn/rareup/pos").localPosition - rareUpItem.transform.localPosition;
		m_BtnHeroRareUp = rareUpItem.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnHeroRareUp).onClick = BtnClick;
		UILabel rareUpLabel = rareUpItem.transform.Find("rareup_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(rareUpLabel, 1, Color.black, "FZHTJW");
		GameObject tabItem = createObj(rareUpItem, rareUpItem.transform.localPosition + tabStep);
		tabItem.name = "item2";
		m_BtnHeroEquip = tabItem.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnHeroEquip).onClick = BtnClick;
		UILabel equipLabel = tabItem.transform.Find("rareup_lbl").GetComponent<UILabel>();
		equipLabel.text = GameData.GetLocalText("UI_Hero", "Equip");
		NGuiHelper.SetLabelFont(equipLabel, 1, Color.black, "FZHTJW");
		tabItem = createObj(rareUpItem, rareUpItem.transform.localPosition + tabStep * 3f);
		tabItem.name = "item3";
		m_BtnHeroSkill = tabItem.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnHeroSkill).onClick = BtnClick;
		UILabel skillLabel = tabItem.transform.Find("rareup_lbl").GetComponent<UILabel>();
		skillLabel.text = GameData.GetLocalText("UI_Hero", "Skill");
		NGuiHelper.SetLabelFont(skillLabel, 1, Color.black, "FZHTJW");
		tabItem = createObj(rareUpItem, rareUpItem.transform.localPosition + tabStep * 4f);
		tabItem.name = "item4";
		m_BtnDetails = tabItem.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnDetails).onClick = BtnClick;
		UILabel detailLabel = tabItem.transform.Find("rareup_lbl").GetComponent<UILabel>();
		detailLabel.text = GameData.GetLocalText("UI_Hero", "detail");
		NGuiHelper.SetLabelFont(detailLabel, 1, Color.black, "FZHTJW");
		tabItem = createObj(rareUpItem, rareUpItem.transform.localPosition + tabStep * 2f);
		tabItem.name = "item5";
		m_BtnHeroStarUp = tabItem.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnHeroStarUp).onClick = BtnClick;
		UILabel starUpLabel = tabItem.transform.Find("rareup_lbl").GetComponent<UILabel>();
		starUpLabel.text = GameData.GetLocalText("UI_Hero", "Starup");
		NGuiHelper.SetLabelFont(starUpLabel, 1, Color.black, "FZHTJW");
		m_BtnHeroEnterTeam = base.transform.Find("info/btn/et/green_btn").gameObject;
		UIEventListener.Get(m_BtnHeroEnterTeam).onClick = BtnClick;
		m_uiLabelEnterTeam = base.transform.Find("info/btn/et/et_lbl").GetComponent<UILabel>();
		m_BtnHeroBook = base.transform.Find("info/btn/skip").gameObject;
		UIEventListener.Get(m_BtnHeroBook).onClick = BtnClick;
		m_BtnHeroBook.SetActive(true);
		m_BtnEvo = base.transform.Find("info/btn/starup/shengxing_btn").gameObject;
		base.transform.Find("info/btn/starup/starup_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Hero", "lvUp");
		UIEventListener.Get(m_BtnEvo).onClick = BtnClick;
		UILabel evoLabel = base.transform.Find("info/btn/starup/starup_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(evoLabel, 2, Color.black, "FZHTJW");
		m_BtnAddSoulStone = base.transform.Find("info/btn/plus").gameObject;
		UIEventListener.Get(m_BtnAddSoulStone).onClick = BtnClick;
		m_uiSprTriggerIcons = new List<UISprite>();
		m_uiSprTriggerIconBgs = new List<UISprite>();
		UISprite triggerBg1 = base.transform.Find("info/hero/trigger/trigger_bg1").GetComponent<UISprite>();
		// Colliders match the sprite size so that press events fire over the whole icon. OnPress
		// matches them by their index in m_uiSprTriggerIconBgs.
		triggerBg1.gameObject.AddComponent<BoxCollider>().size = new Vector3(triggerBg1.width, triggerBg1.height, 1f);
		UISprite triggerBg2 = base.transform.Find("info/hero/trigger/trigger_bg2").GetComponent<UISprite>();
		triggerBg2.gameObject.AddComponent<BoxCollider>().size = new Vector3(triggerBg2.width, triggerBg2.height, 1f);
		m_uiSprTriggerIconBgs.Add(triggerBg1);
		m_uiSprTriggerIconBgs.Add(triggerBg2);
		UIEventListener.Get(triggerBg1.gameObject).onPress = OnPress;
		UIEventListener.Get(triggerBg2.gameObject).onPress = OnPress;
		m_uiSprTriggerIcons.Add(base.transform.Find("info/hero/trigger/trigger_icon1").GetComponent<UISprite>());
		m_uiSprTriggerIcons.Add(base.transform.Find("info/hero/trigger/trigger_icon2").GetComponent<UISprite>());
		m_uiSprEvolutionBar = base.transform.Find("info/bar/bar").GetComponent<UISprite>();
		// With a left pivot, width changes from SetSpriteWidth and ActionSprWidthChange shrink the
		// bar toward its left edge.
		m_uiSprEvolutionBar.pivot = UIWidget.Pivot.Left;
		m_BarWidth = m_uiSprEvolutionBar.width;
		GameObject posObj = null;
		// Makes sure a "pos" child exists at the bar's origin. Update and MakeHeroAim look it up
		// by name to place effects along the bar.
		if (m_uiSprEvolutionBar.transform.Find("pos") == null) {
			posObj = new GameObject();
			posObj.transform.parent = m_uiSprEvolutionBar.transform;
			posObj.transform.localScale = Vector3.one;
			posObj.name = "pos";
		} else {
			posObj = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
		}
		posObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_uiLabelEvolutionCount = base.transform.Find("info/bar/num").GetComponent<UILabel>();
		m_uiLabelEvolutionCount.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_uiLabelExp = base.transform.Find("info/hero/exp").GetComponent<UILabel>();
		SetUILabel(m_uiLabelExp);
		m_uiLabelLevel = base.transform.Find("info/lv").GetComponent<UILabel>();
		SetUILabel(m_uiLabelLevel);
		m_uiLabelCombat = base.transform.Find("info/hero/combat").GetComponent<UILabel>();
		SetUILabel(m_uiLabelCombat);
		m_uiLabelPotential = base.transform.Find("info/hero/zizhi").GetComponent<UILabel>();
		SetUILabel(m_uiLabelPotential);
		m_uiLabelHeroName = base.transform.Find("info/info/name").GetComponent<UILabel>();
		SetUILabel2(m_uiLabelHeroName);
		m_uiLabelTitle = base.transform.Find("info/info/rare").GetComponent<UILabel>();
		SetUILabel2(m_uiLabelTitle);
		m_uiSpriteClass = base.transform.Find("info/hero/class_icon").GetComponent<UISprite>();
		m_uiSpriteClass.gameObject.AddComponent<BoxCollider>().size = new Vector3(m_uiSpriteClass.width, m_uiSpriteClass.height, 1f);
		UIEventListener.Get(m_uiSpriteClass.gameObject).onPress = OnPress;
		m_BattleTag = base.transform.Find("info/hero/inteam").gameObject;
		m_NoBattleTag = base.transform.Find("info/hero/noteam").gameObject;
		m_StarBg = base.transform.Find("info/star/star_bg_pic").gameObject;
		m_StarObj = base.transform.Find("info/star/star_pic").gameObject;
		m_StarOffset = base.transform.Find("info/star/star_pos").localPosition - m_StarObj.transform.localPosition;
		// The star templates stay hidden. InitStarData clones them into the visible row.
		m_StarBg.SetActive(false);
		m_StarObj.SetActive(false);
		m_StarObjList = new List<GameObject>();
		m_3DHeroBg = base.transform.Find("info/mode_bg").gameObject;
		m_3DHeroBg.AddComponent<BoxCollider>().size = new Vector3(m_3DHeroBg.GetComponent<UISprite>().width, m_3DHeroBg.GetComponent<UISprite>().height, 1f);
		// The model backdrop takes both clicks, which cycle the attack clips, and drags, which
		// rotate the model.
		UIEventListener.Get(m_3DHeroBg).onClick = BtnClick;
		UIEventListener.Get(m_3DHeroBg).onDrag = BtnDrag;
		GameObject parent = base.transform.Find("info/aim_pos").gameObject;
		// The hero circle is created under aim_pos, the same anchor the star-up fragments fly to.
		m_uiHeroCircle = UI_HeroCircle.CreateCircle(parent, true, true);
		m_LeftArrow = base.transform.Find("left_arrow").gameObject;
		m_RightArrow = base.transform.Find("right_arrow").gameObject;
		UIEventListener.Get(m_LeftArrow).onClick = BtnClick;
		UIEventListener.Get(m_RightArrow).onClick = BtnClick;
		m_AnimationNameList = new List<string>();
		base.transform.Find("info/pet").gameObject.SetActive(false);
		base.transform.Find("diamond").gameObject.SetActive(false);
		base.transform.Find("arouse").gameObject.SetActive(false);
	}

	public void SetBtnIsOperate(bool isOperate) {
		m_BtnIsOperational = isOperate;
	}

	/// <summary>
	/// Wraps to 1 and not 0, so the click cycle skips the idle clip at index 0.
	/// </summary>
	private void SetHeroPlayNum() {
		m_HeroPlayList = 1;
	}

	private void SetUILabel(UILabel uiLabel) {
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	private void SetUILabel2(UILabel uiLabel) {
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}

	/// <summary>
	/// CreateSpriteEffect runs here and not in Awake. Its objects only appear in its callback, so
	/// m_SpriteEffectObjs stays empty until that load finishes.
	/// </summary>
	private void Start() {
		NGuiHelper.SetArrowFade(m_LeftArrow);
		NGuiHelper.SetArrowFade(m_RightArrow);
		CreateSpriteEffect();
		if (m_uiHeroCircle != null) {
			UIManager.SetDepth(m_uiHeroCircle);
		}
		if (m_HeroRareUp != null) {
			UIManager.SetDepth(m_HeroRareUp.gameObject);
		}
	}

	/// <summary>
	/// Clones obj under the same parent and resets its scale to 1 after reparenting, then moves it
	/// to pos in the parent's local space.
	/// </summary>
	private GameObject createObj(GameObject obj, Vector3 pos) {
		GameObject gameObject = UnityEngine.Object.Instantiate(obj);
		gameObject.transform.parent = obj.transform.parent;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = pos;
		return gameObject;
	}

	/// <summary>
	/// Loads three non-looping effect prefabs named s1, s2 and s3 at the same depth. The callback
	/// gets one of the loaded objects, and its parent is the root that holds all three.
	/// </summary>
	private void CreateSpriteEffect() {
		List<UICommon.UI3DData> list = new List<UICommon.UI3DData>();
		UICommon.UI3DData uI3DData = new UICommon.UI3DData();
		uI3DData.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi";
		uI3DData.Pos = new Vector3(0f, 0f, 0f);
		uI3DData.IsLoop = false;
		uI3DData.Z = 17.23543f;
		uI3DData.Rot = new Vector3(0f, 0f, 0f);
		uI3DData.name = "s1";
		uI3DData.ActionName = new List<string>();
		UICommon.UI3DData uI3DData2 = new UICommon.UI3DData();
		uI3DData2.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_fly";
		uI3DData2.Pos = new Vector3(0f, 0f, 0f);
		uI3DData2.IsLoop = false;
		uI3DData2.Z = 17.23543f;
		uI3DData2.Rot = new Vector3(0f, 0f, 0f);
		uI3DData2.name = "s2";
		uI3DData2.ActionName = new List<string>();
		UICommon.UI3DData uI3DData3 = new UICommon.UI3DData();
		uI3DData3.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_baozha";
		uI3DData3.Pos = new Vector3(0f, 0f, 0f);
		uI3DData3.IsLoop = false;
		uI3DData3.Z = 17.23543f;
		uI3DData3.Rot = new Vector3(0f, 0f, 0f);
		uI3DData3.name = "s3";
		uI3DData3.ActionName = new List<string>();
		list.Add(uI3DData);
		list.Add(uI3DData2);
		list.Add(uI3DData3);
		UICommon.CreateUI3DExpEffect(list, this, null, delegate(GameObject obj) {
			GameObject gameObject = obj.transform.parent.gameObject;
			// Collects s1 and s2 first, then adds four clones of s2, so five flying fragments
			// exist at [1]–[5] and the burst s3 lands at [6].
			for (int i = 0; i < 2; i++) {
				m_SpriteEffectObjs.Add(gameObject.transform.Find("s" + (i + 1)).gameObject);
			}
			m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
			m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
			m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
			m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
			m_SpriteEffectObjs.Add(gameObject.transform.Find("s3").gameObject);
			// Everything is hidden, root included, until MakeHeroAim or returnBack turns the root
			// on or off.
			for (int j = 0; j < m_SpriteEffectObjs.Count; j++) {
				m_SpriteEffectObjs[j].SetActive(false);
			}
			gameObject.SetActive(false);
			UICommon.Set3DLayerNpc(gameObject);
		});
	}

	/// <summary>
	/// Removes the formation panel and its separate hero panel, keeps the tab index in the static
	/// field, and releases this screen's resources.
	/// </summary>
	private void OnDestroy() {
		if (m_uiFormation != null) {
			UI_HeroFormation heroPanel = m_uiFormation.GetHeroPanel();
			if (heroPanel != null) {
				UnityEngine.Object.Destroy(heroPanel.gameObject);
			}
			UnityEngine.Object.Destroy(m_uiFormation.gameObject);
		}
		m_BtnInd = m_BtnIndex;
		UIManager.RemoveDict<UI_Hero>();
		UICommon.ReleaseAssetFromDict(GetResName());
		UnityEngine.Object.Destroy(m_StarObj.transform.parent.gameObject);
	}

	private void Update() {
		// The coin label is only reassigned when its text changes, which avoids relabelling it
		// every frame.
		string text = PlayerData.Coin.ToString();
		if (!m_uiLabelCoin.text.Equals(text)) {
			m_uiLabelCoin.text = text;
		}
		// The escape handler is registered again every frame, so Escape always runs returnBack
		// while this screen is active.
		UIManager.SetEscapeCallback<UI_Hero>(delegate {
			returnBack();
		});
		// Once a Once-mode clip has ended, the model falls back to the looping idle clip
		// ActionList[0].
		if (m_3DHeroParent != null) {
			if (!m_3DHero.animation.isPlaying) {
				m_3DHero.animation.Play(m_HeroInfo.ActionList[0]);
				m_3DHero.animation.wrapMode = WrapMode.Loop;
			}
			// While any of these panels exists, the model and star row are hidden. They are shown
			// again only when none remain and the model is inactive.
			if (UIManager.UIExist<UI_EquipDetail>()
				|| UIManager.UIExist<UI_HeroGetPath>()
				|| UIManager.UIExist<UI_BackpackList>()
				|| UIManager.UIExist<UI_FoodLv3>()
				|| UIManager.UIExist<UI_SuccessDialog>()
				|| UIManager.UIExist<UI_GameIntroduction>()
				|| UIManager.UIExist<UI_ConfirmDialogModel1>()
				|| UIManager.UIExist<UI_ConfirmDialogModel2>()
				|| UIManager.UIExist<UI_ConfirmDialogModel3>()
				|| UIManager.UIExist<UI_BadgeBag>()
				|| UIManager.UIExist<UI_BadgeImprovedRight>()
				|| UIManager.UIExist<UI_GoldStone>()
				|| UIManager.UIExist<UI_ChangeSkillName>()
				|| UIManager.UIExist<UI_ConfirmDialogModel1>()
				|| UIManager.UIExist<UI_BattleChooseLv3>()
				|| UIManager.UIExist<UI_EquipPowerUp>()
				|| UIManager.UIExist<UI_Strategy>()
				|| UIManager.UIExist<UI_ComboChoose>()
				|| UIManager.UIExist<UI_HeroAddExp>()
				|| UIManager.UIExist<UI_PubsBg>()
				|| UIManager.UIExist<UI_Recast>()
				|| UIManager.UIExist<UI_Relationship>()
				|| UIManager.UIExist<UI_Recharge>()
				) {
				m_3DHeroParent.SetActive(false);
				m_StarObj.transform.parent.gameObject.SetActive(false);
			} else if (!m_3DHeroParent.activeInHierarchy) {
				m_3DHeroParent.SetActive(true);
				m_StarObj.transform.parent.gameObject.SetActive(true);
			}
		}
		// During star-up, "pos" follows the right end of the shrinking bar, the first effect
		// follows "pos", and the count runs down with it. The formula treats 208 as the full
		// width. For example, with 50 owned, 40 needed and a bar at 104: (208−104)/208×40 = 20, so
		// the label reads "30 / 40". At width 0 it reads "10 / 40".
		if (m_StarUpAim && m_uiSprEvolutionBar != null) {
			GameObject gameObject = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
			float num = (float)m_uiSprEvolutionBar.width * m_uiSprEvolutionBar.transform.localScale.x;
			gameObject.transform.localPosition = new Vector3(num, 0f, 0f);
			m_SpriteEffectObjs[0].transform.position = gameObject.transform.position;
			m_uiLabelEvolutionCount.text = m_CurSpriteNum - (int)((208f - num) / 208f * (float)m_CurNeedSpriteNum) + " / " + m_CurNeedSpriteNum;
		}
	}

	/// <summary>
	/// Full entry point. It publishes the list and current hero to HeroWrapper and FoodConfigInfo,
	/// then rebuilds the model and opens the rare-up tab.
	/// </summary>
	public void InitData(int id, List<int> idList) {
		HeroWrapper.UIHeroInfo.HeroList = idList;
		HeroWrapper.UIHeroInfo.CurHero = id;
		m_HeroIds = idList;
		FoodConfigInfo.foodHeroIds = m_HeroIds;
		ResetData(id);
	}

	/// <summary>
	/// Rebuilds the model but keeps it hidden, and resets to the rare-up tab.
	/// </summary>
	public void InitData2(int id, List<int> idList) {
		m_HeroIds = idList;
		FoodConfigInfo.foodHeroIds = m_HeroIds;
		ResetData(id, true, true, true);
	}

	/// <summary>
	/// Rebuilds the model and reopens the tab given by btnIndex.
	/// </summary>
	public void InitData3(int id, List<int> idList, int btnIndex) {
		m_HeroIds = idList;
		FoodConfigInfo.foodHeroIds = m_HeroIds;
		ResetData(id, true, false, false, btnIndex);
	}

	/// <summary>
	/// Refreshes the current hero and keeps the open tab. It does nothing before a hero has been
	/// shown, while m_heroId is still 0.
	/// </summary>
	public void InitData4() {
		if (m_heroId > 0) ResetData(m_heroId, true, false, false, m_BtnIndex);
	}

	/// <summary>
	/// Lighter refresh that only updates the team tags and the enter-team label from the hero's
	/// Identity.
	/// </summary>
	public void InitData5() {
		m_IsOnBattle = HeroWrapper.IsHeroInTeam(m_heroId);
		m_BattleTag.SetActive(m_IsOnBattle);
		m_NoBattleTag.SetActive(!m_IsOnBattle);
		tbl_HeroInfo tbl_HeroInfo = HeroWrapper.FindHeroInfo(m_heroId);
		if (tbl_HeroInfo.Identity == 0) {
			m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_Hero", "SuperClass");
		} else {
			m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_GemLevelUp", "LevelUp");
		}
	}

	/// <summary>
	/// Rebuilds the tag buttons from the hero's Tag array and skips entry 0. Each clone is named
	/// after its tag id, so the press handler can parse the id back. For example, Tag = [5, 8, 9]
	/// gives buttons "8" and "9", one step apart starting at the template position.
	/// </summary>
	private void initTag(int id) {
		for (int i = 0; i < m_TagObjList.Count; i++) {
			UnityEngine.Object.Destroy(m_TagObjList[i]);
		}
		m_TagObjList.Clear();
		GameObject gameObject = base.transform.Find("info/bq/biaoqian").gameObject;
		tbl_HeroInfo tbl_HeroInfo = GameData.FindCharacterInfo(id);
		float num = base.transform.Find("info/bq/pos_y").localPosition.y - gameObject.transform.localPosition.y;
		bool active = false;
		gameObject.SetActive(active);
		int num2 = 0;
		for (int j = 0; j < tbl_HeroInfo.Tag.Length; j++) {
			if (j == 0)
				continue;
			tbl_HeroTagInfo heroTagByID = GameData.GetHeroTagByID(tbl_HeroInfo.Tag[j]);
			// _obj is declared inside the loop body, so each press closure captures its own
			// button.
			GameObject _obj = UnityEngine.Object.Instantiate(gameObject);
			_obj.name = tbl_HeroInfo.Tag[j].ToString();
			_obj.transform.parent = gameObject.transform.parent;
			_obj.transform.localScale = new Vector3(1f, 1f, 1f);
			_obj.transform.localPosition = gameObject.transform.localPosition + new Vector3(0f, (float)num2 * num, 0f);
			_obj.GetComponent<BoxCollider>().size = new Vector3(80f, 48f, 0);
			NGuiHelper.ChangeButtonSpriteByLookID(_obj, heroTagByID.LookID);
			_obj.SetActive(true);
			num2++;
			m_TagObjList.Add(_obj);
			UIEventListener.Get(_obj).onPress = delegate(GameObject __obj, bool state) {
				if (state) {
					tbl_HeroTagInfo heroTagByID2 = GameData.GetHeroTagByID(int.Parse(__obj.name));
					UI_PicTips.HeroTagTips(_obj.transform.Find("Background").gameObject, heroTagByID2.LookID, heroTagByID2.TagName, heroTagByID2.TagTips, PicTipsBgType.HorizontalBottomLeft, new Vector3(-25f, 0f, 0f), new Vector3(135f, 55f, 0f));
				} else {
					UI_PicTips.OffAllTips();
				}
			};
		}
	}

	/// <summary>
	/// Always builds 7 slots, with filled stars for j &lt; starNum and empty backgrounds for the
	/// rest. Slot j sits (6−j) offsets from the template. With starNum 3, filled stars go to
	/// offsets 6, 5 and 4, and empty ones to 3 down to 0.
	/// </summary>
	private void InitStarData(int starNum) {
		for (int i = 0; i < m_StarObjList.Count; i++) {
			UnityEngine.Object.Destroy(m_StarObjList[i]);
		}
		m_StarObjList.Clear();
		for (int j = 0; j < 7; j++) {
			GameObject gameObject = null;
			gameObject = ((j >= starNum) ? UnityEngine.Object.Instantiate(m_StarBg) : UnityEngine.Object.Instantiate(m_StarObj));
			gameObject.transform.parent = m_StarObj.transform.parent;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = m_StarObj.transform.localPosition + (float)(6 - j) * m_StarOffset;
			gameObject.SetActive(true);
			m_StarObjList.Add(gameObject);
		}
		UICommon.SetGameObjToCurtain(m_StarObj.transform.parent.gameObject);
	}

	/// <summary>
	/// Main refresh for hero id. It needs m_HeroIds to be set already. The flags choose whether the
	/// model is rebuilt, whether the rare-up tab is forced, and whether the new model starts
	/// hidden. btnIndex −1 keeps the current tab.
	/// </summary>
	public void ResetData(int id, bool isUpdate3D = true, bool isUpdatePage = true, bool isHide3D = false, int btnIndex = -1) {
		m_heroId = id;
		initTag(id);
		UI_Hero.HeroID = m_heroId;
		UIPoint.CreateIdObj(id);
		m_HeroPlayList = 2;
		// Both trigger slots are hidden first, then only as many as the hero has states are shown
		// again. The icon and background lists are indexed in parallel.
		for (int i = 0; i < m_uiSprTriggerIcons.Count; i++) {
			m_uiSprTriggerIcons[i].gameObject.SetActive(false);
			m_uiSprTriggerIconBgs[i].gameObject.SetActive(false);
		}
		List<int> heroStateIdList = HeroWrapper.GetHeroStateIdList(m_heroId);
		m_uiLabelTriggerDes = HeroWrapper.GetHeroStateDesList(m_heroId);
		for (int j = 0; j < heroStateIdList.Count; j++) {
			m_uiSprTriggerIcons[j].gameObject.SetActive(true);
			m_uiSprTriggerIconBgs[j].gameObject.SetActive(true);
			NGuiHelper.ChangeAbnormalStateIconByID(m_uiSprTriggerIcons[j], heroStateIdList[j]);
		}
		m_LeftArrow.SetActive(true);
		m_RightArrow.SetActive(true);
		m_HeroSeq = m_HeroIds.IndexOf(id);
		// flag ends up true only when exactly one arrow is hidden, and then both arrow fades
		// restart. With a one-hero list both arrows hide, the flag flips twice, and it ends false.
		bool flag = false;
		if (m_HeroSeq == 0) {
			m_LeftArrow.SetActive(false);
			flag = !flag;
		}
		if (m_HeroSeq == m_HeroIds.Count - 1) {
			m_RightArrow.SetActive(false);
			flag = !flag;
		}
		if (flag) {
			iAction.ClearAction(m_LeftArrow.transform.Find("Background").gameObject, false);
			iAction.ClearAction(m_RightArrow.transform.Find("Background").gameObject, false);
			m_LeftArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
			m_RightArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1f;
			NGuiHelper.SetArrowFade(m_LeftArrow);
			NGuiHelper.SetArrowFade(m_RightArrow);
		}
		m_Hero = HeroWrapper.GetHeroByID(id);
		m_HeroInfo = HeroWrapper.FindHeroInfo(id);
		// At or above GameConfig.playerMaxLv the exp label shows the max text instead of "exp /
		// needed".
		m_uiLabelExp.text = m_Hero.level >= GameConfig.playerMaxLv ? GameData.GetLocalText("UI_HeroList", "lvMax") : string.Format(GameData.GetLocalText("UI_Hero", "exp"), m_Hero.exp, HeroWrapper.GetHeroLevelExp(m_heroId, m_Hero.level));
		m_uiLabelLevel.text =  "Lv." + m_Hero.level;
		m_uiLabelCombat.text = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(m_Hero.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic).ToString();
		NGuiHelper.SetScore(m_uiLabelPotential.transform.parent.Find("tupian").GetComponent<UISprite>(), m_HeroInfo.Potential);
		m_uiLabelHeroName.text = ResWrapper.GetName(id, false, -1);
		NGuiHelper.SetItemRareWithoutOutline(m_uiLabelHeroName, m_Hero.Rare, true);
		SetRareInfo(m_Hero.Rare);
		NGuiHelper.ChangeIconByClass(m_uiSpriteClass, m_HeroInfo.Class);
		int star = m_Hero.Star;
		m_CurSpriteNum = HeroWrapper.GetHeroSpriteCount(id);
		m_CurNeedSpriteNum = HeroWrapper.FindHeroEvoCost(id, star);
		// Star 10 is treated as fully evolved. The soul-stone plus button and the evolve button
		// are hidden, and the count shows the max text.
		if (m_Hero.Star == 10) {
			m_BtnAddSoulStone.SetActive(false);
			m_uiLabelEvolutionCount.text = GameData.GetLocalText("UI_Hero", "evolutionMax");
			m_BtnEvo.transform.parent.gameObject.SetActive(false);
		} else {
			m_BtnAddSoulStone.SetActive(true);
			m_uiLabelEvolutionCount.text = m_CurSpriteNum + " / " + m_CurNeedSpriteNum;
			m_BtnEvo.transform.parent.gameObject.SetActive(true);
		}
		// The bar fill is m_BarWidth × min(owned/needed, 1). For example, width 208 with 30 of 40
		// gives 156, and any surplus clamps to the full width.
		NGuiHelper.SetSpriteWidth(m_uiSprEvolutionBar, (int)((float)m_BarWidth * Mathf.Min((float)m_CurSpriteNum / (float)m_CurNeedSpriteNum, 1f)), 30);
		InitStarData(star);
		m_BattleTag.SetActive(false);
		m_NoBattleTag.SetActive(false);
		m_IsOnBattle = HeroWrapper.IsHeroInTeam(id);
		m_BattleTag.SetActive(m_IsOnBattle);
		m_NoBattleTag.SetActive(!m_IsOnBattle);
		tbl_HeroInfo tbl_HeroInfo = HeroWrapper.FindHeroInfo(m_heroId);
		if (tbl_HeroInfo.Identity == 0) {
			m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_Hero", "SuperClass");
		} else {
			m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_GemLevelUp", "LevelUp");
		}
		if (isUpdate3D) {
			ShowPlayerMode(isHide3D);
		}
		// Without a page reset, btnIndex picks the button to highlight. Any value outside 0–6,
		// including −1, leaves m_LastBtn and m_BtnIndex unchanged, so the current page is
		// reinitialised for the new hero.
		if (isUpdatePage) {
			ResetPage(m_BtnHeroRareUp, 0);
		} else {
			switch (btnIndex) {
			case 0:
				m_LastBtn = m_BtnHeroRareUp;
				break;
			case 1:
				m_LastBtn = m_BtnHeroEquip;
				break;
			case 2:
				m_LastBtn = m_BtnHeroSkill;
				break;
			case 3:
				m_LastBtn = m_BtnHeraldry;
				break;
			case 4:
				m_LastBtn = m_BtnDetails;
				break;
			case 5:
				m_LastBtn = m_BtnHeroEnterTeam;
				break;
			case 6:
				m_LastBtn = m_BtnHeroBook;
				break;
			}
			if (btnIndex != -1) {
				m_BtnIndex = btnIndex;
			}
			ResetPage(m_LastBtn, m_BtnIndex);
		}
		// These evolution widgets are hidden after every reset, whatever the star branch above
		// did.
		base.transform.Find("info/sprite_bg_FBarH").gameObject.SetActive(false);
		base.transform.Find("info/bar").gameObject.SetActive(false);
		base.transform.Find("info/btn/plus").gameObject.SetActive(false);
		base.transform.Find("info/btn/starup").gameObject.SetActive(false);
		if (id == 10001 || id == 10003) {
			m_BtnHeroBook.gameObject.SetActive(false);
		} else {
			m_BtnHeroBook.gameObject.SetActive(true);
		}
		SetRelationshipNames();
	}

	/// <summary>
	/// Returns the previous tab to the selectable "biaoqian2" look. Index 6, the book, is not a
	/// styled tab and is skipped.
	/// </summary>
	private void SetLastBtn() {
		if (!(m_LastBtn == null) && m_BtnIndex <= 5) {
			m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian2@button";
			m_LastBtn.GetComponent<UIButton>().enabled = true;
		}
	}

	/// <summary>
	/// Marks the new tab as selected with "biaoqian1" and disables it. BtnClick treats "biaoqian2"
	/// as selectable, so the sprite name doubles as the tab state. It then shows or loads the page
	/// for m_BtnIndex and hides the page of lastBtnIndex.
	/// </summary>
	private void SetCurBtn(int lastBtnIndex) {
		if (!(m_LastBtn == null)) {
			if (m_BtnIndex <= 5) {
				m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian1@button";
				m_LastBtn.GetComponent<UIButton>().enabled = false;
			}
			if (m_BtnIndex != 5) {
				if (m_HeroInfo.Identity == 0) {
					m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_Hero", "SuperClass");
				} else {
					m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_GemLevelUp", "LevelUp");
				}
			}
			// flag controls the final HidePage. The formation branches that start a load hide the
			// old page right away and clear flag, so it is not hidden twice.
			bool flag = true;
			switch (m_BtnIndex) {
			case 0:
				if (m_HeroRareUp == null) {
					StartCoroutine(UICommon.LoadUIRes(UI_HeroRareUp.GetResName(), delegate {
						m_HeroRareUp = UIManager.GetHeroRareUp();
						m_HeroRareUp.initData(m_heroId);
						// Loaded sub-panels are drawn one depth above this panel, and on later
						// visits they are only reactivated and reinitialised.
						m_HeroRareUp.transform.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 1;
					}));
				} else {
					m_HeroRareUp.gameObject.SetActive(true);
					m_HeroRareUp.initData(m_heroId);
				}
				break;
			case 1:
				if (m_HeroEquip == null) {
					StartCoroutine(UICommon.LoadUIRes(UI_HeroEquip.GetResName(), delegate {
						m_HeroEquip = UIManager.GetHeroEquip();
						m_HeroEquip.initData(m_heroId);
						m_HeroEquip.transform.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 1;
					}));
				} else {
					m_HeroEquip.gameObject.SetActive(true);
					m_HeroEquip.initData(m_heroId);
				}
				break;
			case 2:
				if (m_HeroSkill == null) {
					StartCoroutine(UICommon.LoadUIRes(UI_HeroSkill.GetResName(), delegate {
						m_HeroSkill = UIManager.GetHeroSkill();
						m_HeroSkill.initData(m_heroId);
						UIManager.SetDepth(m_HeroSkill.gameObject);
					}));
				} else {
					m_HeroSkill.gameObject.SetActive(true);
					m_HeroSkill.initData(m_heroId);
				}
				break;
			case 3:
				// A hero in the team opens the formation with false. A hero outside the team whose
				// formation is missing or inactive loads it with true. Otherwise the formation is
				// shown again with false.
				bool flag2 = HeroWrapper.IsHeroInTeam(m_heroId);
				if (flag2) {
					if (m_uiFormation == null) {
						flag = false;
						StartCoroutine(UICommon.LoadUIRes(UI_Formation_Hero.GetResName(), delegate {
							m_uiFormation = UIManager.GetUIFormation();
							m_uiFormation.HeroMode();
							m_uiFormation.ShowFormationWithoutClose(false, m_Hero.index);
							m_uiFormation.SetScrollViewDepth();
						}));
						if (m_BtnIndex != lastBtnIndex) {
							HidePage(lastBtnIndex);
						}
					} else {
						m_uiFormation.gameObject.SetActive(true);
						m_uiFormation.ShowFormationWithoutClose(false, m_Hero.index);
						m_uiFormation.SetScrollViewDepth();
					}
				} else if (m_uiFormation == null || !m_uiFormation.gameObject.activeInHierarchy) {
					flag = false;
					StartCoroutine(UICommon.LoadUIRes(UI_Formation_Hero.GetResName(), delegate {
						m_uiFormation = UIManager.GetUIFormation();
						m_uiFormation.HeroMode();
						m_uiFormation.ShowFormationWithoutClose(true, m_Hero.index);
						m_uiFormation.SetScrollViewDepth();
					}));
					if (m_BtnIndex != lastBtnIndex) {
						HidePage(lastBtnIndex);
					}
				} else {
					m_uiFormation.gameObject.SetActive(true);
					m_uiFormation.ShowFormationWithoutClose(false, m_Hero.index);
					m_uiFormation.SetScrollViewDepth();
				}
				break;
			case 4:
				if (m_HeroAttr == null) {
					StartCoroutine(UICommon.LoadUIRes(UI_HeroAttr.GetResName(), delegate {
						m_HeroAttr = UIManager.GetHeroAttr();
						m_HeroAttr.initData(m_heroId);
						m_HeroAttr.transform.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 1;
					}));
				} else {
					m_HeroAttr.gameObject.SetActive(true);
					m_HeroAttr.initData(m_heroId);
				}
				break;
			case 5:
				if (m_HeroStarup == null) {
					StartCoroutine(UICommon.LoadUIRes(UI_HeroStarUp.GetResName(), delegate {
						m_HeroStarup = UIManager.GetHeroStarUp();
						m_HeroStarup.Init(m_heroId);
						m_HeroStarup.transform.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 1;
					}));
				} else {
					m_HeroStarup.gameObject.SetActive(true);
					m_HeroStarup.Init(m_heroId);
				}
				break;
			case 6:
				break;
			}
			if (m_BtnIndex != lastBtnIndex && flag) {
				HidePage(lastBtnIndex);
			}
		}
	}

	/// <summary>
	/// Deactivates the page for index. The equip page is also told to close its equipment view.
	/// Pages never created are skipped.
	/// </summary>
	private void HidePage(int index) {
		switch (index) {
		case 0:
			if (m_HeroRareUp != null) {
				m_HeroRareUp.gameObject.SetActive(false);
			}
			break;
		case 1:
			if (m_HeroEquip != null) {
				m_HeroEquip.gameObject.SetActive(false);
				m_HeroEquip.setEquipShow(false);
			}
			break;
		case 2:
			if (m_HeroSkill != null) {
				m_HeroSkill.gameObject.SetActive(false);
			}
			break;
		case 3:
			if (m_uiFormation != null) {
				m_uiFormation.gameObject.SetActive(false);
			}
			break;
		case 4:
			if (m_HeroAttr != null) {
				m_HeroAttr.gameObject.SetActive(false);
			}
			break;
		case 5:
			if (m_HeroStarup != null) {
				m_HeroStarup.gameObject.SetActive(false);
			}
			break;
		case 6:
			break;
		}
	}

	/// <summary>
	/// The order matters. The old index is captured before the new one is stored, so SetCurBtn can
	/// compare them and hide the old page. Choosing the same index reinitialises the page without
	/// hiding it.
	/// </summary>
	private void ResetPage(GameObject obj, int index) {
		int lastBtnIndex = m_BtnIndex;
		SetLastBtn();
		m_BtnIndex = index;
		m_LastBtn = obj;
		SetCurBtn(lastBtnIndex);
	}

	private void BtnDrag(GameObject go, Vector2 delta) {
		if (go == m_3DHeroBg && m_3DHeroParent != null) {
			// Each drag subtracts delta.x degrees from the model's local Z rotation.
			m_3DHero.transform.localEulerAngles = m_3DHero.transform.localEulerAngles + new Vector3(0f, 0f - delta.x, 0f);
		}
	}

	/// <summary>
	/// Shows the not-enough-stones hint, then opens the get-path panel with this screen as the
	/// return target.
	/// </summary>
	private void SpriteNoEnough() {
		UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Hero", "notEnoughSoulStone"));
		StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate {
			BattleBackConfigInfo.backUIName = "UI_Hero";
			UIManager.GetHeroGetPath().InitData(m_heroId, delegate {
			}, delegate {
			});
		}));
	}

	/// <summary>
	/// Removes the formation panel, hides the star-up effect root, and returns to the previous UI
	/// before clearing HeroID.
	/// </summary>
	private void returnBack() {
		if (m_uiFormation != null) {
			UnityEngine.Object.Destroy(m_uiFormation.gameObject);
		}
		m_SpriteEffectObjs[0].transform.parent.gameObject.SetActive(false);
		UIManager.ReturnLastUI(this);
		UI_Hero.HeroID = 0;
	}

	public void BtnClick(GameObject button) {
		// No button works while the external switch is off or the star-up animation is running.
		if (m_BtnIsOperational && !m_StarUpAim) {
			if (button == m_BtnBack) {
				returnBack();
			} else if (button == m_BtnLabelCoin) {
				UI_GoldStone.CreateNoCoinGoGoldUI(delegate {
					if (UIManager.CheckUITop<UI_HeroSkill>()) {
						UIManager.GetHeroSkill().ResetData();
					}
					if (UIManager.CheckUITop<UI_HeroRareUp>()) {
						UIManager.GetHeroRareUp().ResetData();
					}
				}, delegate {
					UIManager.AddLastUI<UI_Hero>();
					UIManager.DestroyHero();
					UI_Recharge.SetReturnFlag(false);
				});
			} else if (button == m_BtnHeroRareUp) {
				if (m_BtnHeroRareUp.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					ResetPage(m_BtnHeroRareUp, 0);
				}
			} else if (button == m_BtnHeroEquip) {
				if (m_BtnHeroEquip.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					if (GameData.GetSystemIsOpen<UI_Equipment>(-1, true)) {
						ResetPage(m_BtnHeroEquip, 1);
					}
				}
			} else if (button == m_BtnHeroSkill) {
				if (m_BtnHeroSkill.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					if (GameData.GetSystemIsOpen<UI_HeroSkill>(-1, true)) {
						ResetPage(m_BtnHeroSkill, 2);
					}
				}
			} else if (button == m_BtnHeroStarUp) {
				if (m_BtnHeroStarUp.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					ResetPage(m_BtnHeroStarUp, 5);
				}
			} else if (button == m_BtnHeraldry) {
				if (m_BtnHeraldry.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					ResetPage(m_BtnHeraldry, 3);
				}
			} else if (button == m_BtnDetails) {
				if (m_BtnDetails.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button")) {
					ResetPage(m_BtnDetails, 4);
				}
			} else if (button == m_BtnHeroEnterTeam) {
				Debug.Log("onBattle");
				// The action depends on the label text that ResetData, SetCurBtn and InitData5 set
				// from Identity. Identity 0 opens the star panel; any other value opens the
				// exp-bottle panel.
				if (m_uiLabelEnterTeam.text.Equals(GameData.GetLocalText("UI_Hero", "SuperClass"))) {
					if (GameData.GetSystemIsOpen<UI_StarPanel>(-1, true)) {
						List<int> list = new List<int>();
						tbl_MorphInfo morphInfoByIdAndRare = GameData.GetMorphInfoByIdAndRare(HeroWrapper.Player.id, HeroWrapper.Player.SuperClass);
						list.Add(morphInfoByIdAndRare.MorphID);
						List<string> resName = UI_StarPanel.GetResName();
						resName.AddRange(ModelHelper.GetPrefabPathList(list));
						StartCoroutine(UICommon.LoadUIRes(resName, delegate {
							UIManager.GetStarPanel().InitData(false);
							UIManager.AddLastUI<UI_MainUI>();
							UIManager.DestroyHero();
						}));
					}
				} else if (m_uiLabelEnterTeam.text.Equals(GameData.GetLocalText("UI_GemLevelUp", "LevelUp"))) {
					int ExpID = UI_HeroAddExp.GetExpBottleID();
					// The exp panel only opens when GetExpBottleID returns a positive id.
					// Otherwise a no-bottle hint is shown.
					if (ExpID > 0) {
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroAddExp.GetResName(), delegate {
							UI_HeroAddExp heroAddExp = UIManager.GetHeroAddExp();
							heroAddExp.InitData(ExpID, m_heroId);
							UICommon.SetUILayerCurtain(heroAddExp.gameObject);
						}));
					} else {
						UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Hero", "noExpBottle"));
					}
				}
			} else if (button == m_BtnHeroBook) {
				StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(), delegate {
					UI_HeroPreview heroPreview = UIManager.GetHeroPreview();
					List<int> list2 = new List<int>();
					// The preview gets every id in m_HeroIds except the first.
					for (int i = 1; i < m_HeroIds.Count; i++) {
						list2.Add(m_HeroIds[i]);
					}
					heroPreview.InitData(m_heroId, list2);
					UIManager.AddLastUI<UI_Hero>();
					UIManager.DestroyHero();
				}));
			} else if (button == m_BtnEvo) {
				// Star 7 blocks evolving with the max message. Otherwise the owned count must
				// reach the needed count. Logged-in players confirm with the server first, and
				// offline play runs the animation directly.
				if (HeroWrapper.GetHeroByID(m_heroId).Star == 7) {
					UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Hero", "lvMax"));
				} else if (m_CurSpriteNum < m_CurNeedSpriteNum) {
					SpriteNoEnough();
				} else {
					if (PlayerData.IsLogined) {
						HeroStarUpgrade();
					} else {
						heroStarUpgradeContent();
					}
				}
			} else if (button == m_BtnAddSoulStone) {
				StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate {
					BattleBackConfigInfo.backUIName = "UI_Hero";
					UIManager.GetHeroGetPath().InitData(m_heroId, delegate {
						UIManager.AddLastUI<UI_Hero>();
					}, delegate {
					});
				}));
			} else if (button == m_3DHeroBg) {
				// Missing or mismatched action data is logged, but playback still goes ahead.
				if (m_HeroInfo.ActionList.Length < 3 || m_HeroInfo.ActionCycle.Length != m_HeroInfo.ActionList.Length) {
					Debug.LogError("career:" + m_HeroInfo.Name + " action failed");
				}
				// Cycles clips from index 2 to the end, then wraps to 1. With 4 clips, successive
				// clicks play 2, 3, 1, 2 and so on. ActionCycle gives the repeat count. Play cuts
				// in when the idle clip is running, and PlayQueued adds repeats after the current
				// clip.
				if (m_HeroPlayList >= m_HeroInfo.ActionList.Length) {
					SetHeroPlayNum();
				}
				for (int i = 0; i < m_HeroInfo.ActionCycle[m_HeroPlayList]; i++) {
					if (m_3DHero.animation.IsPlaying(m_HeroInfo.ActionList[0])) {
						m_3DHero.animation.Play(m_HeroInfo.ActionList[m_HeroPlayList]);
						m_3DHero.animation.wrapMode = WrapMode.Once;
					} else {
						m_3DHero.animation.PlayQueued(m_HeroInfo.ActionList[m_HeroPlayList], QueueMode.CompleteOthers);
						m_3DHero.animation.wrapMode = WrapMode.Once;
					}
				}
				m_HeroPlayList++;
			} else if (button == m_LeftArrow) {
				// The arrows are only reachable inside the list, because ResetData hides the left
				// arrow at index 0 and the right arrow at the last index.
				ResetData(m_HeroIds[m_HeroSeq - 1], true, false, false);
			} else if (button == m_RightArrow) {
				ResetData(m_HeroIds[m_HeroSeq + 1], true, false, false);
			} else if (button == m_BtnGuide) {
				StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate {
					UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
					gameIntroduction.InitData("UI_Hero");
					NGuiHelper.NGuiPopup(gameIntroduction.gameObject);
				}));
			} else if (button == m_BtnStrategy) {
				StartCoroutine(UICommon.LoadUIRes(UI_Strategy.GetResName(), delegate {
					UI_Strategy strategy = UIManager.GetStrategy();
					strategy.InitData(m_heroId);
					NGuiHelper.NGuiPopup(strategy.gameObject);
				}));
			}
		}
	}

	private void OnPress(GameObject go, bool state) {
		// Trigger backgrounds match m_uiLabelTriggerDes by index. The class icon shows the class
		// name taken from m_ClassNames. Releasing on any of them closes the tooltip.
		for (int i = 0; i < m_uiSprTriggerIconBgs.Count; i++) {
			if (go == m_uiSprTriggerIconBgs[i].gameObject && state) {
				UI_CommonTips.ShowSimpleTips(m_uiSprTriggerIcons[i].gameObject, m_uiLabelTriggerDes[i], TipsBgType.HorizontalBottomRight, new Vector3(33f, 0f, 0f));
			}
		}
		if (go == m_uiSpriteClass.gameObject && state) {
			UI_CommonTips.ShowSimpleTips(m_uiSpriteClass.gameObject, string.Format(GameData.GetLocalText("UI_Hero", "heroClass"), m_ClassNames[m_HeroInfo.Class]), TipsBgType.HorizontalBottomLeft, new Vector3(-33f, 0f, 0f));
		}
		if (!state) {
			UI_CommonTips.OffTips();
		}
	}

	/// <summary>
	/// Sends the star upgrade for the hero's index. The animation only starts when both the
	/// transport result and the response's rt report success. Any other outcome is only logged and
	/// the screen stays unchanged.
	/// </summary>
	private void HeroStarUpgrade() {
		HttpCmd hcmd = HttpCmd.CmdHeroStarUpgrade(HeroWrapper.GetHeroByID(m_HeroInfo.ID).index);
		StartCoroutine(HttpBase.SendMsg(hcmd, delegate(HttpResult ret, string strJson) {
			UnityEngine.Debug.Log("StarUp: " + strJson);
			if (ret == HttpResult.Success) {
				PELVATIA_Common pelvaTia_Common = GameJson.ToObject<PELVATIA_Common>(strJson);
				if (pelvaTia_Common.rt == (int)HttpResult.Success)
				{
					heroStarUpgradeContent();
				}
				else
				{
					UnityEngine.Debug.Log(pelvaTia_Common.err);
				}
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Sets the flag before starting the coroutine, so clicks are blocked and Update tracks the bar
	/// from the first frame.
	/// </summary>
	public void heroStarUpgradeContent() {
		m_StarUpAim = true;
		StartCoroutine(MakeHeroAim());
	}

	/// <summary>
	/// Timeline: five fragments fly from the bar toward aim_pos for 1s. At 0.3s the bar empties
	/// over 0.7s. At 0.8s the burst appears at the target, at 1.1s the hero plays "win", and at
	/// 1.6s the effects hide, the flag clears and the success dialog opens.
	/// </summary>
	private IEnumerator MakeHeroAim() {
		m_SpriteEffectObjs[0].transform.parent.gameObject.SetActive(true);
		m_SpriteEffectObjs[0].SetActive(true);
		GameObject aimObj = base.transform.Find("info/aim_pos").gameObject;
		Vector3 endPos = aimObj.transform.position;
		ActionSprWidthChange emptyBar = new ActionSprWidthChange(0.7f, 0f, 30);
		GameObject posObject = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
		float XOffset = 0f;
		int count = 1;
		// Each fragment's B-spline uses its own control-point offset, so the five paths spread
		// apart before they meet at endPos.
		Vector3[] posOffset = new Vector3[5]
		{
			new Vector3(0.2f, 0.2f, 0),
			new Vector3(-0.2f, 0.5f, 0),
			new Vector3(0.4f, -0.1f, 0),
			new Vector3(-0.4f, 0.4f, 0),
			new Vector3(-0.1f, -0.2f, 0)
		};
		for (int i = 1; i < 6; i++) {
			m_SpriteEffectObjs[i].SetActive(true);
			// Every fragment starts at x = 74 along the bar. The "pos" child is moved there only
			// to read its world position.
			XOffset = 74f;
			posObject.transform.localPosition = new Vector3(XOffset, 0f, 0f);
			m_SpriteEffectObjs[i].transform.position = posObject.transform.position;
			Vector3 position = m_SpriteEffectObjs[i].transform.position;
			ActionBSplineTo action = new ActionBSplineTo(1f, position, position + posOffset[i - 1], endPos);
			// The completion callbacks share the counter starting at 1, so the n-th fragment to
			// finish hides entry n.
			iAction.AddAction(m_SpriteEffectObjs[i], new ActionSequence(new ActionBase[] { action, new ActionCallback(delegate {
				m_SpriteEffectObjs[count].SetActive(false);
				count++;
			}) }));
		}
		yield return new WaitForSeconds(0.3f);
		iAction.AddAction(m_uiSprEvolutionBar.gameObject, emptyBar);
		yield return new WaitForSeconds(0.5f);
		m_SpriteEffectObjs[6].transform.position = endPos;
		m_SpriteEffectObjs[6].SetActive(true);
		yield return new WaitForSeconds(0.3f);
		m_3DHero.animation.Play("win");
		m_3DHero.animation.wrapMode = WrapMode.Once;
		yield return new WaitForSeconds(0.5f);
		m_SpriteEffectObjs[0].SetActive(false);
		m_SpriteEffectObjs[6].SetActive(false);
		m_StarUpAim = false;
		List<string> resName = UI_SuccessDialog2.GetResName();
		StartCoroutine(UICommon.LoadUIRes(resName, delegate {
			UI_SuccessDialog2 successDialog = UIManager.GetSuccessDialog2();
			successDialog.InitHeroStarUp(m_heroId, delegate {
				// Closing the dialog refreshes the data without rebuilding the model or changing
				// the tab.
				ResetData(m_heroId, false, false, false);
			});
			UICommon.SetUILayerCurtain(successDialog.gameObject);
		}));
	}

	/// <summary>
	/// Builds the hero model at model_pos with its weapon star and table scale. When it loads, the
	/// previous model root is destroyed, so only one model exists at a time. The per-hero rotation
	/// and position from the table are then applied.
	/// </summary>
	private void ShowPlayerMode(bool isHide3D) {
		m_ModelSourceList.Clear();
		UICommon.UI3DData uI3DData = new UICommon.UI3DData();
		uI3DData.ModelID = m_heroId;
		NTM_LineUp heroLineupInfo = HeroWrapper.GetHeroLineupInfo(m_heroId, false);
		uI3DData.WeaponStar = heroLineupInfo.WeaponStar;
		uI3DData.IsCharacter = true;
		uI3DData.Pos = base.transform.Find("info/model_pos").position;
		uI3DData.Z = 120f;
		uI3DData.Scale = HeroWrapper.FindHeroInfo(m_heroId).Scale;
		uI3DData.Rot = new Vector3(0f, -120f, 0f);
		uI3DData.IsLoop = false;
		uI3DData.ActionName = new List<string>();
		uI3DData.ActionName.Add("attack");
		uI3DData.name = m_heroId.ToString();
		m_ModelSourceList.Add(uI3DData);
		UICommon.CreateUI3DModel(m_ModelSourceList, this, delegate(GameObject obj) {
			UnityEngine.Object.Destroy(m_3DHeroParent);
			m_AnimationNameList.Clear();
			m_3DHeroParent = obj;
			m_3DHero = obj.transform.Find(m_heroId.ToString()).gameObject;
			m_3DHero.transform.localRotation = Quaternion.Euler(new Vector3(m_HeroInfo.HeroRotation[0], m_HeroInfo.HeroRotation[1], m_HeroInfo.HeroRotation[2]));
			m_3DHero.transform.localPosition += new Vector3(m_HeroInfo.HeroPosition[0], m_HeroInfo.HeroPosition[1], 0f);
			foreach (AnimationState animationState in m_3DHero.animation) {
				// Keeps every clip whose name starts with "attack", plus "run", except the three
				// listed exclusions. m_AnimIndex is the position of "attack", or −1 if there is
				// none.
				if (!animationState.name.Equals("attack_taifeng_weapon") && 
					!animationState.name.Equals("attack_daofengjichi") && 
					!animationState.name.Equals("attack_beci") && 
					(animationState.name.StartsWith("attack") || animationState.name.Equals("run"))) {
					m_AnimationNameList.Add(animationState.name);
				}
			}
			m_AnimIndex = m_AnimationNameList.IndexOf("attack");
			if (isHide3D) {
				m_3DHeroParent.SetActive(false);
			}
		});
	}

	public void StartRareUpAnim() {
		StartCoroutine(RareUpAnim());
	}

	/// <summary>
	/// Waits 0.5s before the rare-up effect is created.
	/// </summary>
	private IEnumerator RareUpAnim() {
		yield return new WaitForSeconds(0.5f);
		CreateRareUpEffect();
	}

	public void DestroyRareUpEffect() {
		UnityEngine.Object.Destroy(m_RareUpEffectParent);
	}

	/// <summary>
	/// Spawns the rare-up effect at the model position and destroys any earlier effect first. It
	/// shows the hero's rare-up descriptions as floating tips at aim_pos and plays "win" on the
	/// current model.
	/// </summary>
	private void CreateRareUpEffect() {
		m_ModelSourceList.Clear();
		UICommon.UI3DData uI3DData = new UICommon.UI3DData();
		uI3DData.ModelPath = "Prefabs/Cutscenes/Jinjie/effect_jinjie";
		uI3DData.Pos = base.transform.Find("info/model_pos").position;
		uI3DData.Z = 120f;
		uI3DData.Rot = new Vector3(0f, -60f, 0f);
		uI3DData.IsLoop = false;
		uI3DData.name = "rareUpEffect";
		uI3DData.ActionName = new List<string>();
		m_ModelSourceList.Add(uI3DData);
		UICommon.CreateUI3DModel(m_ModelSourceList, this, delegate(GameObject obj) {
			UnityEngine.Object.Destroy(m_RareUpEffectParent);
			m_RareUpEffectParent = obj;
			m_RareUpEffect = obj.transform.Find("rareUpEffect").gameObject;
			List<string> heroRareUpDes = HeroWrapper.GetHeroRareUpDes(m_heroId);
			GameObject parentObj = base.transform.Find("info/aim_pos").gameObject;
			UI_UpTips.CreateBuoyAim(parentObj, heroRareUpDes, null);
			m_3DHero.animation.Play("win");
			m_3DHero.animation.wrapMode = WrapMode.Once;
		});
	}

	/// <summary>
	/// Stores the hero, then refreshes labels and stars for its id without touching the model or
	/// the tab.
	/// </summary>
	public void SetHeroLvExpCombat(NTM_Hero hero) {
		m_Hero = hero;
		ResetData(hero.id, false, false, false);
	}

	/// <summary>
	/// Maps rarity to a title: 0 normal, 1–3 nice, 4–7 rare, 8–12 hero, 13–17 legend. Rarity 9
	/// shows "hero", and values outside 0–17 leave the title text unchanged.
	/// </summary>
	private void SetRareInfo(int Rare) {
		NGuiHelper.SetItemRareWithOutline(m_uiLabelTitle, Rare, true);
		switch (Rare) {
		case 0:
			m_uiLabelTitle.text = GameData.GetLocalText("UI_Hero", "normal");
			break;
		case 1:
		case 2:
		case 3:
			m_uiLabelTitle.text = GameData.GetLocalText("UI_Hero", "nice");
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			m_uiLabelTitle.text = GameData.GetLocalText("UI_Hero", "rare");
			break;
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
			m_uiLabelTitle.text = GameData.GetLocalText("UI_Hero", "hero");
			break;
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
			m_uiLabelTitle.text = GameData.GetLocalText("UI_Hero", "legend");
			break;
		}
	}
}
