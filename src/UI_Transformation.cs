using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Panel with two tabs for the player's current morph: one shows the upgrade cost and result, the
/// other lists the morph's skills. It also shows a rotatable 3D model of the morph and a rare-up
/// effect. Awake finds and wires the widgets, and InitData must then fill them.
/// </summary>
public class UI_Transformation : MonoBehaviour
{

	private GameObject m_BtnBack = null;
	private GameObject m_BtnTrans1 = null;
	private GameObject m_BtnTrans2 = null;
	/// <summary>
	/// Runtime copy of the transform tab's button row, made in setBtnInfo, so the skill tab gets
	/// its own active/inactive button pair.
	/// </summary>
	private GameObject m_uiSkillBtn = null;
	private GameObject m_BtnSkill1 = null;
	private GameObject m_BtnSkill2 = null;
	private GameObject m_BtnMorph = null;

	private UILabel m_LblWord = null;
	private UILabel m_LblRare = null;
	private GameObject m_uiTrans = null;
	private GameObject m_uiSkill = null;

	/// <summary>
	/// Two state-icon sprites found in Awake. They share indices with m_StateSkill and
	/// m_uiLabelTriggerDes.
	/// </summary>
	private List<UISprite> m_SkillStatePic = new List<UISprite>();
	/// <summary>
	/// Skills whose StateID is above -1, collected in slot order by setSkillUI and shown by
	/// SetHeroSkillState.
	/// </summary>
	private List<tbl_SkillInfo> m_StateSkill = new List<tbl_SkillInfo>();

	private GameObject m_RareUpEffectParent = null;
	private GameObject m_RareUpEffect = null;
	private GameObject m_uiItemDes = null;
	/// <summary>
	/// m_SkillItems, m_SprSkillBg and m_HeroSkill share one index, the skill slot. They stay null
	/// until setSkillInfo builds them.
	/// </summary>
	private GameObject[] m_SkillItems = null;
	private Transform[] m_SprSkillBg = null;
	private List<tbl_SkillInfo> m_HeroSkill = null;
	/// <summary>
	/// Holds the MorphID of the current morph, not the player's hero id. It is used for the slot 0
	/// name lookup.
	/// </summary>
	private int m_HeroID = 0;

	/// <summary>
	/// Entries added by CreateRareUpEffect and CreatePlayerRole are built together by
	/// UICommon.CreateUI3DModel2. Their names "rareUpEffect" and "Role" are how the callback finds
	/// the created objects.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	private GameObject m_playerMod = null;

	private UISprite m_FramePic1;
	private UISprite m_FramePic2;
	private GameObject m_HeroCircle = null;

	/// <summary>
	/// Index into m_AnimationNameList of the clip last played by a click. IndexOf sets it to -1 if
	/// "attack" is absent.
	/// </summary>
	private int m_AnimIndex = 0;
	private List<string> m_AnimationNameList = new List<string>();

	/// <summary>
	/// Tip texts for the state icons, indexed like m_SkillStatePic and filled in InitData.
	/// </summary>
	private List<string> m_uiLabelTriggerDes = null;
	/// <summary>
	/// setSkillUI reads this as RareDes[i - 2] for slots 2 and 3, so only the first two entries are
	/// read there.
	/// </summary>
	private string[] RareDes = new string[] { GameData.GetLocalText("UI_HeroSkill", "nice"),
			GameData.GetLocalText("UI_HeroSkill", "rare"),
			GameData.GetLocalText("UI_HeroSkill", "hero") };

	/// <summary>
	/// Icon of the first skill row while renaming is enabled, otherwise null. While null,
	/// BtnClick's rename branch cannot match a clicked object.
	/// </summary>
	private GameObject m_Skill1Spr = null;

	/// <summary>
	/// Stays true until Update has enabled renaming once, so SetChangeNameShow does not add a
	/// collider every frame.
	/// </summary>
	private bool m_IsChangeNameOpen = true;

	/// <summary>
	/// OnDestroy releases this same list, so any resource added here is both loaded by callers and
	/// freed on destroy.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resList = new List<string>();
		resList.Add("StarPanel/UI_Transformation");
		resList.AddRange(UI_HeroCircle.GetResName());
		return resList;
	}

	void OnDestroy()
	{
		// Unregisters the panel from UIManager before its assets are released.
		UIManager.RemoveDict<UI_Transformation>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void Awake()
	{
		// Fits the panel to the screen and adds a gray shade behind it. The rest of Awake caches
		// widgets and hides content until InitData fills it.
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade(-1, this.gameObject, 0.7f);

		m_LblWord = transform.Find("shengjiejinenglan/sheidouwufazudang").GetComponent<UILabel>();
		m_LblRare = transform.Find("shengjiejinenglan/yingxiongxingxi/chenghao").GetComponent<UILabel>();

		m_BtnMorph = transform.Find("shengjielan/qianghua_button/kaishiqianghua").gameObject;
		UIEventListener.Get(m_BtnMorph).onClick = BtnClick;

		m_SkillStatePic.Add(transform.Find("shengjiejinenglan/buff").GetComponent<UISprite>());
		// Each state icon starts hidden and gets a 36x36 collider so NGUI sends it press events.
		// BtnPress shows a tip on press and hides it on release.
		m_SkillStatePic[0].gameObject.SetActive(false);
		BoxCollider bc = m_SkillStatePic[0].gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(36, 36, 1);
		UIEventListener.Get(m_SkillStatePic[0].gameObject).onPress = BtnPress;
		m_SkillStatePic.Add(transform.Find("shengjiejinenglan/buff1").GetComponent<UISprite>());
		m_SkillStatePic[1].gameObject.SetActive(false);
		bc = m_SkillStatePic[1].gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(36, 36, 1);
		UIEventListener.Get(m_SkillStatePic[1].gameObject).onPress = BtnPress;

		// Both tab bodies start hidden; setSkillInfo and setTransformationInfo make them visible.
		m_uiTrans = transform.Find("shengjielan").gameObject;
		m_uiTrans.SetActive(false);
		m_uiSkill = transform.Find("jineng").gameObject;
		m_uiSkill.SetActive(false);
		m_uiSkill.transform.Find("jinengmiaoshu/jinengmiaoshu").gameObject.SetActive(false);
		m_uiSkill.transform.Find("jinengmiaoshu").gameObject.SetActive(false);

		m_BtnBack = transform.Find("back").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		m_uiItemDes = transform.Find("xingxitishi").gameObject;
		// The tip object gets its own UIPanel so Start can give it a separate draw depth.
		m_uiItemDes.AddComponent<UIPanel>();
		m_uiItemDes.SetActive(false);
		UISprite sBg = m_uiItemDes.transform.Find("xingxitishi_bg").GetComponent<UISprite>();
		sBg.pivot = UIWidget.Pivot.Top;
		UILabel label_temp = m_uiItemDes.transform.Find("xingxitishi").GetComponent<UILabel>();
		label_temp.overflowMethod = UILabel.Overflow.ResizeFreely;
		UILabel iLabel2 = m_uiItemDes.transform.Find("daojumingzii").GetComponent<UILabel>();
		iLabel2.overflowMethod = UILabel.Overflow.ResizeHeight;
		iLabel2.pivot = UIWidget.Pivot.TopLeft;

		UILabel itemLabel = transform.Find("shengjielan/sj_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(itemLabel, 2, Color.black, "FZHTJW");
		itemLabel = transform.Find("shengjielan/xh_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(itemLabel, 2, Color.black, "FZHTJW");
		itemLabel = transform.Find("shengjielan/qianghua_button/qianghua_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(itemLabel, 2, Color.black, "FZHTJW");

		m_FramePic1 = m_uiTrans.transform.Find("diamondIcon/zhuangbeikuang").GetComponent<UISprite>();
		bc = m_FramePic1.gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(65, 65, 1);
		// Clicking the first cost frame opens the gold purchase flow.
		UIEventListener.Get(m_FramePic1.gameObject).onClick = delegate(GameObject btn)
		{
			UI_GoldStone.CreateNoCoinGoGoldUI(() => { }, null);
		};

		m_FramePic2 = m_uiTrans.transform.Find("tubiao/zhuangbeikuang").GetComponent<UISprite>();
		bc = m_FramePic2.gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(65, 65, 1);
		// Clicking the second cost frame looks up the current morph entry when clicked. After the
		// get-path UI's resources load, it opens that UI for item id Cost_Info_2[0].
		UIEventListener.Get(m_FramePic2.gameObject).onClick = delegate(GameObject btn)
		{
			NTM_Hero curHero = HeroWrapper.Player;
			tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);

			List<string> resList = UI_HeroGetPath.GetResName();
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resList, () =>
			{
				UIManager.GetHeroGetPath().InitData(
					MorphInfo.Cost_Info_2[0],
					() => { }, null, null);
			}, null));

		};

		// Builds both tab button rows. It must run before InitData, because setUITransShow toggles
		// the objects found here.
		setBtnInfo();

		bc = transform.Find("shengjiejinenglan/tujian_d").gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(660, 540, 1);
		bc = transform.Find("tujian_d").gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(345, 540, 1);
	}

	/// <summary>
	/// Each tab row has two children: biaoqian1 is shown while that tab is active, and biaoqian2 is
	/// the clickable one that switches to it.
	/// </summary>
	private void setBtnInfo()
	{
		GameObject btn = transform.Find("shengjiejinenglan/shengjiebutton/item").gameObject;
		m_BtnTrans1 = btn.transform.Find("biaoqian1").gameObject;
		m_BtnTrans2 = btn.transform.Find("biaoqian2").gameObject;
		// The active-state child of the transform row gets its UIButton disabled. The clone made
		// below is taken after this step, so it copies that state.
		m_BtnTrans1.GetComponent<UIButton>().enabled = false;
		UIEventListener.Get(m_BtnTrans2).onClick = BtnClick;

		UILabel itemLabel = btn.transform.Find("shengjie_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(itemLabel, 1, Color.black, "FZHTJW");

		// The skill tab row is an Instantiate copy of the transform row, with the same parent and
		// scale, placed 80 units lower. Its click handler is assigned here.
		m_uiSkillBtn = Instantiate(btn);
		m_uiSkillBtn.transform.parent = btn.transform.parent;
		m_uiSkillBtn.transform.localPosition = btn.transform.localPosition - new Vector3(0, 80, 0);
		m_uiSkillBtn.transform.localScale = btn.transform.localScale;
		m_BtnSkill1 = m_uiSkillBtn.transform.Find("biaoqian1").gameObject;
		m_BtnSkill2 = m_uiSkillBtn.transform.Find("biaoqian2").gameObject;
		UIEventListener.Get(m_BtnSkill2).onClick = BtnClick;
		UILabel skillLabel = m_uiSkillBtn.transform.Find("shengjie_wenzi").GetComponent<UILabel>();
		skillLabel.text = GameData.GetLocalText("UI_Transformation", "Skill");
		NGuiHelper.SetLabelFont(skillLabel, 1, Color.black, "FZHTJW");
	}

	private void BtnPress2(GameObject obj, bool state)
	{
		if (state)
		{
			if (obj == m_FramePic1.gameObject)
			{
				NTM_Hero curHero = HeroWrapper.Player;
				tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);
				PicTipsBgType tipPos = PicTipsBgType.HorizontalBottomLeft;
				Vector3 offset = new Vector3(-30, 0, 0);
				UI_PicTips.ShowSimpleTips(
					m_FramePic1.gameObject,
					MorphInfo.Cost_Info_1[0],
					1,
					tipPos,
					offset);
			}
			else if (obj == m_FramePic2.gameObject)
			{
				NTM_Hero curHero = HeroWrapper.Player;
				tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);
				PicTipsBgType tipPos = PicTipsBgType.HorizontalBottomLeft;
				Vector3 offset = new Vector3(-30, 0, 0);
				UI_PicTips.ShowSimpleTips(
					m_FramePic2.gameObject,
					MorphInfo.Cost_Info_2[0],
					1,
					tipPos,
					offset);
			}
		}
		else
		{
			UI_PicTips.OffTips();
		}
	}

	/// <summary>
	/// One press handler serves the state icons and the skill rows. On press it scans both lists
	/// for the pressed object; on release it hides the common tips.
	/// </summary>
	private void BtnPress(GameObject obj, bool state)
	{
		if (state)
		{
			for (int i = 0; i < m_SkillStatePic.Count; i++)
			{
				if (obj == m_SkillStatePic[i].gameObject)
				{
					// The tip text uses the icon's own index, so m_uiLabelTriggerDes needs at
					// least as many entries as visible state icons.
					UI_CommonTips.ShowSimpleTips(m_SkillStatePic[i].gameObject, m_uiLabelTriggerDes[i],
						TipsBgType.HorizontalBottomRight, new Vector3(33, 0, 0));
				}

			}

			for (int i = 0; i < m_SkillItems.Length; i++)
			{
				if (m_SkillItems[i].gameObject == obj)
				{
					TipsBgType curBgType = TipsBgType.VerticalTopLeft;
					Vector3 offset = new Vector3(0, 0, 0);
					// Slots 0 and 1 use VerticalTopLeft with the tip 30 units up; every other slot
					// uses VerticalBottomLeft, 30 units down.
					if (i == 0 || i == 1)
					{
						curBgType = TipsBgType.VerticalTopLeft;
						offset = new Vector3(0, 30, 0);
					}
					else
					{
						curBgType = TipsBgType.VerticalBottomLeft;
						offset = new Vector3(0, -30, 0);
					}


					NTM_Hero curHero = HeroWrapper.Player;

					tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);
					// Levels come from the player's hero id list, while the description uses
					// MorphID. Slot i must exist in both lists.
					List<int[]> skillList = SkillWrapper.GetHeroSkills(HeroWrapper.Player.id);
					int heroLvl = SkillWrapper.GetHeroSkillLevel(HeroWrapper.Player.id, skillList[i][0]);
					//超稀有级技能等级特殊修改
					if (i == 2)
					{
						// Example: a stored level of 3 in slot 2 is described as level 8, and in
						// slot 3 as level 18.
						heroLvl += 5;
					}
					else if (i == 3)
					{
						heroLvl += 15;
					}

					string skillDes = SkillWrapper.GetSkillDes(MorphInfo.MorphID, m_HeroSkill[i], false, heroLvl);
					UI_CommonTips.ShowVerticalTips(m_SkillItems[i].transform.Find("jinengtiao_di/Background").gameObject,
						skillDes,
						curBgType,
						offset);
				}
			}

		}
		else
		{
			UI_CommonTips.OffTips();
		}
	}

	/// <summary>
	/// 设置技能信息
	/// </summary>
	private void setSkillInfo()
	{
		NTM_Hero curHero = HeroWrapper.Player;

		// The morph entry for the current SuperClass supplies the MorphID whose skills are listed.
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);

		// setUITransShow(false) makes the skill tab visible. InitData then calls
		// setTransformationInfo, so the transform tab ends up shown.
		m_uiSkill.SetActive(true);
		setUITransShow(false);

		m_HeroSkill = new List<tbl_SkillInfo>();
		// Each entry's first element is a skill id, resolved to its table row in slot order.
		List<int[]> skillList = SkillWrapper.GetHeroSkills(MorphInfo.MorphID);
		NTM_Hero curMorphHero = HeroWrapper.GetHeroByID(MorphInfo.MorphID);
		for (int i = 0; i < skillList.Count; i++)
		{
			m_HeroSkill.Add(
				SkillWrapper.FindSkillInfo(skillList[i][0]));
		}

		m_SkillItems = new GameObject[m_HeroSkill.Count];
		m_SprSkillBg = new Transform[m_HeroSkill.Count];
		GameObject m_Item = transform.Find("jineng/jinengtiao1/items/ScrollView/items").gameObject;
		// The template's hint label is whitened and hidden before cloning, so every clone starts
		// with it hidden. SetChangeNameShow later reveals row 0's label.
		UILabel iLabel = m_Item.transform.Find("xingxitishi").GetComponent<UILabel>();
		iLabel.color = Color.white;
		iLabel.gameObject.SetActive(false);
		// The step is the vertical gap between the template row and the placeholder row
		// "jinenegneirong2". Example: template at y 0 and placeholder at y -110 put rows at 0,
		// -110, -220.
		Vector3 offset = new Vector3(0, transform.Find("jineng/jinengtiao1/items/ScrollView/jinenegneirong2").localPosition.y - m_Item.transform.localPosition.y, 0);

		for (int i = 0; i < m_HeroSkill.Count; i++)
		{
			// Clones are made while the template is still active, so they stay active after the
			// template is hidden below.
			m_SkillItems[i] = Instantiate(m_Item);
			m_SkillItems[i].transform.parent = m_Item.transform.parent;
			m_SkillItems[i].transform.localScale = new Vector3(1, 1, 1);
			m_SkillItems[i].transform.localPosition = m_Item.transform.localPosition + (float)i * offset;
			m_SprSkillBg[i] = m_SkillItems[i].transform.Find("jinengtiao_di");
			m_SkillItems[i].name = "item" + i;
			UIEventListener.Get(m_SkillItems[i]).onPress = BtnPress;
		}
		// The template is hidden so only the cloned rows show.
		m_Item.SetActive(false);

		setSkillUI();
	}

	/// <summary>
	/// 设置技能界面信息
	/// </summary>
	private void setSkillUI()
	{
		// Rebuilt on every call, so state skills are not added twice.
		m_StateSkill = new List<tbl_SkillInfo>();
		for (int i = 0; i < m_SkillItems.Length; i++)
		{
			UISprite skillIcon = m_SkillItems[i].transform.Find("jinengtubiao").GetComponent<UISprite>();
			NGuiHelper.ChangeSkillIconByID(skillIcon, m_HeroSkill[i].ID);
			UILabel skillLel = m_SkillItems[i].transform.Find("jinengdengji").GetComponent<UILabel>();
			skillLel.pivot = UIWidget.Pivot.TopLeft;

			// Slots at or past the activated count show locked text with the 1-based slot number.
			// Example: with 2 skills activated, slot index 2 shows RareDes[0] with 3.
			if (i >= HeroWrapper.GetActivateSkillCount(HeroWrapper.Player.id))
			{
				if (i == 2 || i == 3)
				{
					skillLel.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "LabelRare"), RareDes[i - 2], i + 1);
				}
				else
				{
					skillLel.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "LabelRare2"), i + 1);
				}
			}
			else
			{
				// Activated slots show "Lv." plus the level stored under the player's hero id.
				List<int[]> skillList = SkillWrapper.GetHeroSkills(HeroWrapper.Player.id);
				skillLel.text = "Lv." + SkillWrapper.GetHeroSkillLevel(HeroWrapper.Player.id, skillList[i][0]);
			}
			skillLel.SetDimensions(190, 60);

			UILabel sNameLabel = m_SkillItems[i].transform.Find("jinengmingcheng").GetComponent<UILabel>();
			// The name label resizes to fit its text, so its width can place the state icon after
			// it.
			sNameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			sNameLabel.pivot = UIWidget.Pivot.Left;
			// Only slot 0 can carry a player-given name, so it goes through GetSkillNameChange;
			// other slots use the table name.
			if (i == 0)
			{
				sNameLabel.text = SkillWrapper.GetSkillNameChange(m_HeroSkill[i].ID, m_HeroID,
					SkillWrapper.SkillNameChangeType.Player);
			}
			else
			{
				sNameLabel.text = m_HeroSkill[i].Name;
			}

			UISprite sp = m_SkillItems[i].transform.Find("xiaoicon").GetComponent<UISprite>();
			tbl_SkillInfo tsi = SkillWrapper.FindSkillInfo(m_HeroSkill[i].ID);
			if (tsi.StateID > -1)
			{
				m_StateSkill.Add(tsi);
				NGuiHelper.ChangeAbnormalStateIconByID(sp, tsi.StateID);
				// The icon sits 15 units past the name's width and 2 up. Example: a 120-wide name
				// puts it 135 units right of the label.
				sp.transform.localPosition = sNameLabel.transform.localPosition + new Vector3(sNameLabel.width + 15, 2f, 0f);
			}
			else
			{
				// Skills without a state hide the small icon.
				sp.gameObject.SetActive(false);
			}
		}
	}


	private void SetHeroSkillState()
	{
		// Turns on one state sprite per state skill, in order. m_SkillStatePic holds two sprites,
		// so this relies on at most two state skills.
		for (int i = 0; i < m_StateSkill.Count; i++)
		{
			m_SkillStatePic[i].gameObject.SetActive(true);
			NGuiHelper.ChangeAbnormalStateIconByID(m_SkillStatePic[i], m_StateSkill[i].StateID);
		}
	}

	private int GetTime()
	{
		NTM_Hero curHero = HeroWrapper.Player;
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass + 1);
		int tempTime = MorphInfo.StarLimit - PlayerData.ActiveStar;
		if (tempTime <= 0)
		{
			return GetTime();
		}
		else
		{
			return tempTime;
		}
	}

	/// <summary>
	/// 设置背景颜色
	/// </summary>
	/// <param name="Rare"></param>
	/// <param name="SprBG"></param>
	private void setColor(int Rare, UISprite SprBG)
	{
		switch (Rare)
		{
			case 0: //白色
				SprBG.color = Color.white;
				break;
			case 1:
			case 2:
			case 3://绿色
				SprBG.color = new Color(55f / 255f, 157f / 255f, 0);
				break;
			case 4:
			case 5:
			case 6:
			case 7://浅蓝
				SprBG.color = new Color(0, 168f / 255f, 1);
				break;
			case 8:
			case 9:
			case 10:
			case 11:
			case 12://紫色
				SprBG.color = new Color(154f / 255f, 0, 225f / 255f);
				break;
			case 13:
			case 14:
			case 15:
			case 16:
			case 17://橙色
				SprBG.color = new Color(255f / 255f, 144f / 255f, 0);
				break;
		}
	}

	private int GetTime(int SuperClass)
	{
		NTM_Hero curHero = HeroWrapper.Player;
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, SuperClass);
		if (MorphInfo != null)
		{
			int tempTime = MorphInfo.StarLimit - PlayerData.ActiveStar;
			if (tempTime <= 0)
			{
				return GetTime(SuperClass + 1);
			}
			else
			{
				return tempTime;
			}
		}
		else
		{
			return -1;
		}

	}

	/// <summary>
	/// 设置变身信息界面
	/// </summary>
	private void setTransformationInfo()
	{
		NTM_Hero curHero = HeroWrapper.Player;
		// The current SuperClass entry holds the stars required and the item costs of the next
		// upgrade.
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);
		setUITransShow(true);

		UILabel lblActiveTip = m_uiTrans.transform.Find("zaicijihuo_wenzi").GetComponent<UILabel>();

		GameObject goBtnMorph = m_uiTrans.transform.Find("qianghua_button").gameObject;
		// Stars still missing. Example: StarLimit 30 and ActiveStar 25 show 5 and hide the button.
		int time = MorphInfo.StarLimit - PlayerData.ActiveStar;
		if (time > 0)
		{
			lblActiveTip.gameObject.SetActive(true);
			lblActiveTip.text = string.Format(GameData.GetLocalText("UI_Transformation", "ActiveCanRareup"), time);
			goBtnMorph.SetActive(false);
		}
		else
		{
			lblActiveTip.gameObject.SetActive(false);

			// With enough stars, the button appears only if an entry for SuperClass + 1 exists, so
			// the last class shows no button.
			tbl_MorphInfo MorphInfo2 = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass + 1);
			if (MorphInfo2 != null)
			{
				goBtnMorph.SetActive(true);
			}
			else
			{
				goBtnMorph.SetActive(false);
			}
		}

		m_uiTrans.transform.Find("zaicijihuo_shuzi").gameObject.SetActive(false);

		UILabel iLabel = m_uiTrans.transform.Find("qianghuaxiaoguo/xiaoguojieshao").GetComponent<UILabel>();
		iLabel.alignment = NGUIText.Alignment.Left;
		iLabel.SetDimensions(250, 70);
		// Adding a char to a string gives a string, so this wraps the description in curly quotes.
		iLabel.text = '“' + MorphInfo.Description + '”';

		UILabel nextTimesLabel = m_uiTrans.transform.Find("qianghuaxiaoguo/chixucishu_wenzi").GetComponent<UILabel>();
		nextTimesLabel.pivot = UIWidget.Pivot.Left;
		nextTimesLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		nextTimesLabel.text = MorphInfo.Effect;

		GameObject goTimes = m_uiTrans.transform.Find("qianghuaxiaoguo/chixucishu_shuzi").gameObject;
		goTimes.SetActive(false);


		//方块
		UISprite costIcon = m_uiTrans.transform.Find("diamondIcon/zhuangbei_icon").GetComponent<UISprite>();
		UILabel fkLabel = m_uiTrans.transform.Find("baoshi_shuzi").GetComponent<UILabel>();
		// Each cost is read as [item id, amount], and a slot is shown only when its amount is
		// above 0. The count turns red when the player owns fewer than the amount.
		if (MorphInfo.Cost_Info_1[1] > 0)
		{
			NGuiHelper.ChangeIconByID(costIcon, MorphInfo.Cost_Info_1[0]);
			tbl_ItemInfo tii = ItemWrapper.FindItemInfo(MorphInfo.Cost_Info_1[0]);
			NGuiHelper.ChangeItemSmallFrameByRare(m_FramePic1, tii.Rare);
			fkLabel.text = 'x' + MorphInfo.Cost_Info_1[1].ToString();
			if (MorphInfo.Cost_Info_1[1] > ItemWrapper.GetItemCount(MorphInfo.Cost_Info_1[0]))
			{
				fkLabel.color = Color.red;
			}
		}
		else
		{
			costIcon.transform.parent.gameObject.SetActive(false);
			fkLabel.gameObject.SetActive(false);
		}


		//精魂魔石
		UISprite mBg = m_uiTrans.transform.Find("tubiao/zhuangbei_icon").GetComponent<UISprite>();
		UILabel xiaoguoLabel = m_uiTrans.transform.Find("tubiao_shuzi").GetComponent<UILabel>();
		if (MorphInfo.Cost_Info_2[1] > 0)
		{
			// This slot is explicitly reactivated, so a refresh after an upgrade can show it again
			// after an earlier call hid it.
			mBg.transform.parent.gameObject.SetActive(true);
			xiaoguoLabel.gameObject.SetActive(true);
			NGuiHelper.ChangeIconByID(mBg, MorphInfo.Cost_Info_2[0]);
			tbl_ItemInfo tii = ItemWrapper.FindItemInfo(MorphInfo.Cost_Info_2[0]);
			NGuiHelper.ChangeItemSmallFrameByRare(m_FramePic2, tii.Rare);
			xiaoguoLabel.text = 'x' + MorphInfo.Cost_Info_2[1].ToString();
			if (MorphInfo.Cost_Info_2[1] > ItemWrapper.GetItemCount(MorphInfo.Cost_Info_2[0]))
			{
				xiaoguoLabel.color = Color.red;
			}
		}
		else
		{
			mBg.transform.parent.gameObject.SetActive(false);
			xiaoguoLabel.gameObject.SetActive(false);
		}

		UISprite sLvBG = transform.Find("shengjiejinenglan/yingxiongxingxi/hongdi").GetComponent<UISprite>();
		// The title shows the current SuperClass, so it updates when SuperSkillUpgrade redraws the
		// panel.
		setHeroRare(curHero.SuperClass);
	}

	/// <summary>
	/// Entry point after Awake, and the call order matters. m_HeroID must be set before setSkillUI
	/// reads it. setSkillInfo must build m_SkillItems and m_StateSkill before SetChangeNameNoShow
	/// and SetHeroSkillState use them.
	/// </summary>
	public void InitData()
	{
		NTM_Hero curHero = HeroWrapper.Player;
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);
		m_HeroID = MorphInfo.MorphID;
		setSkillInfo();
		setTransformationInfo();

		SetChangeNameNoShow();

		SetHeroSkillState();

		tbl_HeroInfo tempHeroInfo = HeroWrapper.FindHeroInfo(MorphInfo.MorphID);
		setHeroWord(tempHeroInfo.Signature);

		// The hero circle loads asynchronously, so m_HeroCircle stays null until this callback
		// runs. SuperSkillUpgrade uses it as the tip anchor.
		StartCoroutine(ResourceMgr.LoadResBundle(UI_HeroCircle.GetResName(), () =>
		{
			m_HeroCircle = UI_HeroCircle.CreateCircle(transform.Find("shengjiejinenglan/yingzi").gameObject, true, true);
			m_HeroCircle.transform.localPosition = new Vector3(0, 205f, 0);
		}));

		m_uiLabelTriggerDes = HeroWrapper.GetHeroStateDesList(m_HeroID);

		// Both model entries are queued first so the single CreateUI3DModel2 call builds the
		// effect and the role together.
		CreateRareUpEffect();

		CreatePlayerRole(transform.Find("shengjiejinenglan/yingzi").gameObject, MorphInfo.MorphID);
		UICommon.CreateUI3DModel2(m_ModelSourceList, this, (GameObject obj) =>
		{
			// The created objects are found by the names set on their UI3DData entries.
			m_playerMod = obj.transform.Find("Role").gameObject;
			m_playerMod.animation.Play("attack");
			m_RareUpEffect = obj.transform.Find("rareUpEffect").gameObject;
			m_RareUpEffect.SetActive(false);

			// The drag and click collider is added only once the model exists, so BtnDrag and the
			// clip branch of BtnClick run with m_playerMod set.
			BoxCollider bc = transform.Find("shengjiejinenglan/yingzi").gameObject.AddComponent<BoxCollider>();
			bc.size = new Vector3(400, 400, 2);
			bc.center = new Vector3(0, 170, 0);
			UIEventListener.Get(bc.gameObject).onDrag = BtnDrag;
			UIEventListener.Get(bc.gameObject).onClick = BtnClick;

			// Collects clips named "run" or starting with "attack", except three named exclusions.
			// Playback starts from "attack".
			foreach (AnimationState state in m_playerMod.animation)
			{
				if (!state.name.Equals("attack_taifeng_weapon") &&
					!state.name.Equals("attack_daofengjichi") && !state.name.Equals("attack_beci"))
				{
					if (state.name.StartsWith("attack") || state.name.Equals("run"))
					{
						m_AnimationNameList.Add(state.name);
					}
				}
			}
			m_AnimIndex = m_AnimationNameList.IndexOf("attack");
		}, false);
	}


	private void BtnDrag(GameObject go, Vector2 delta)
	{
		if (go == transform.Find("shengjiejinenglan/yingzi").gameObject)
		{
			// Rotates the model around its y axis opposite to horizontal drag. Example: delta.x of
			// 10 lowers the angle by 10 degrees.
			m_playerMod.transform.localEulerAngles = new Vector3(m_playerMod.transform.localEulerAngles.x,
				m_playerMod.transform.localEulerAngles.y - delta.x, m_playerMod.transform.localEulerAngles.z);
		}
	}

	private void BtnClick(GameObject obj)
	{
		// Every handler is matched by object reference. The model area is found again with Find on
		// each click.
		if (obj == m_BtnBack)
		{
			returnBack();
		}
		else if (obj == m_BtnMorph)
		{
			SuperSkillUpgrade();
		}
		else if (obj == m_BtnTrans2)
		{
			setUITransShow(true);
		}
		else if (obj == m_BtnSkill2)
		{
			setUITransShow(false);
		}
		else if (obj == transform.Find("shengjiejinenglan/yingzi").gameObject)
		{
			// With no clips nothing plays, and with one it replays. Otherwise Random.Range (upper
			// bound exclusive) is drawn until it differs from the current index; at least two
			// indices exist, so the loop ends.
			if (m_AnimationNameList.Count == 0)
			{
				return;
			}
			else if (m_AnimationNameList.Count == 1)
			{
				m_AnimIndex = 0;
			}
			else
			{
				while (true)
				{
					int index = UnityEngine.Random.Range(0, m_AnimationNameList.Count);
					if (index != m_AnimIndex)
					{
						m_AnimIndex = index;
						break;
					}
				}
			}
			// PlayNow interrupts the current clip, and Once stops it after a single run.
			m_playerMod.animation.PlayQueued(m_AnimationNameList[m_AnimIndex], QueueMode.PlayNow);
			m_playerMod.animation.wrapMode = WrapMode.Once;
		}
		else if (obj == m_Skill1Spr)
		{
			NTM_Hero hero = HeroWrapper.Player;
			// Renaming is offered only from SuperClass 8 up; below that a hint is shown and
			// nothing loads.
			if (hero.SuperClass < 8)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Transformation", "PurpleCanUse"));
				return;
			}
			List<string> resList = UI_ChangeSkillName.GetResName();
			StartCoroutine(UICommon.LoadUIRes(resList, () =>
			{
				UI_ChangeSkillName cn = UIManager.GetChangeSkillName();
				// The rename dialog receives the player's previous custom name and the table name
				// of slot 0.
				cn.SetLastName(hero.SkillNameEx);

				UICommon.SetUILayerCurtain(cn.gameObject);

				tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(hero.id, hero.SuperClass);
				cn.InitData(
					GameData.GetLocalText("UI_Transformation", "ChangeSkillName"),
					m_HeroSkill[0].Name,
					MorphInfo.MorphID,
					delegate(string value)
					{
						HttpCmd cmd = null;
						cmd = HttpCmd.CmdChangeSkillNameEx(HeroWrapper.Player.index, value);

						StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
						{
							Debug.Log("ChangeSkillName: " + strJson);
							// Success needs both the HTTP result and the rt field of the reply
							// JSON. The skill name is recorded first, so SetBattleSkillName then
							// reads the new value.
							if (ret == HttpResult.Success)
							{
								PELVATIA_CommonItem itemRes = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
								if (itemRes.rt == (int)HttpResult.Success)
								{
									List<int[]> skillList = SkillWrapper.GetHeroSkills(MorphInfo.MorphID);
									SkillWrapper.AddPlayerSkillNameChange(MorphInfo.MorphID, value);

									UIManager.GetTransformation().SetBattleSkillName(value);
									UIManager.DestroyChangeSkillName();

									PlayerData.UpdateItemChange(itemRes.ItemChange, strJson);
								}
								else
								{
									Debug.Log(itemRes.err);
								}
							}
						}, 0, 6, true));
					});
			}, null));
		}
	}

	private void SuperSkillUpgrade()
	{
		NTM_Hero curHero = HeroWrapper.Player;
		tbl_MorphInfo MorphInfo = GameData.GetMorphInfoByIdAndRare(curHero.id, curHero.SuperClass);

		// Each cost whose item id is above 0 is checked against inventory. Any shortfall shows
		// LackItem and sends no request.
		if (MorphInfo.Cost_Info_1[0] > 0)
		{
			int fkCount = ItemWrapper.GetItemCount(MorphInfo.Cost_Info_1[0]);
			if (MorphInfo.Cost_Info_1[1] > fkCount)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Transformation", "LackItem"));
				return;
			}
		}

		if (MorphInfo.Cost_Info_2[0] > 0)
		{
			int xhCount = ItemWrapper.GetItemCount(MorphInfo.Cost_Info_2[0]);
			if (MorphInfo.Cost_Info_2[1] > xhCount)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Transformation", "LackItem"));
				return;
			}
		}

		HttpCmd cmd = null;
		cmd = HttpCmd.CmdSuperSkillUpgrade();

		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("SuperSkillUpgrade: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_CommonItem itemRes = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
				if (itemRes.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(itemRes.ItemChange, strJson);

					// SuperClass is raised locally only after the server accepts, then the panel
					// is redrawn for the new class.
					HeroWrapper.Player.SuperClass += 1;

					setTransformationInfo();

					GameObject upHeroImage = m_HeroCircle;
					List<string> upMorphInfoToAttributeAddition = new List<string>();
					// MorphInfo here is the entry from before the upgrade, so the floating text
					// shows the Effect just gained, prefixed with an NGUI color tag.
					upMorphInfoToAttributeAddition.Add("[00c838]" + MorphInfo.Effect);
					UI_UpTips.CreateBuoyAim(upHeroImage, upMorphInfoToAttributeAddition);

					StartCoroutine(PlayRareUpEffect());
					m_playerMod.animation.Play("win");
					// Refreshes the star panel's morph info if that UI is open.
					if (UIManager.UIExist<UI_StarPanel>())
					{
						UIManager.GetStarPanel().SetMorphInfo();
					}
					// The flag is written once, the first time SuperClass passes 2.
					if (HeroWrapper.Player.SuperClass > 2 && !PlayerData.GetFlagValue((int)PlayerData.PlayerFlagType.NHLunrareupgrate))
					{
						UserData.SetUserData((int)PlayerData.PlayerFlagType.NHLunrareupgrate, true);
					}
				}
				else
				{
					Debug.Log(itemRes.err);
				}
			}
		}, 0, 6, true));
	}

	private IEnumerator PlayRareUpEffect()
	{
		// m_RareUpEffect is assigned in the model callback of InitData. The effect stays visible
		// for 2.5 seconds.
		m_RareUpEffect.SetActive(true);
		yield return new WaitForSeconds(2.5f);
		m_RareUpEffect.SetActive(false);
	}

	private void CreateRareUpEffect()
	{
		// Non-looping effect with no actions, placed at the model anchor with Z 120, while the
		// role uses Z 150.
		UICommon.UI3DData uiModel = new UICommon.UI3DData();
		uiModel.ModelPath = "Prefabs/Cutscenes/Jinjie/effect_jinjie";
		uiModel.Pos = transform.Find("shengjiejinenglan/yingzi").position;
		uiModel.Z = 120;
		uiModel.Rot = new Vector3(0f, -60f, 0f);
		uiModel.IsLoop = false;
		uiModel.name = "rareUpEffect";
		uiModel.ActionName = new List<string>();
		m_ModelSourceList.Add(uiModel);
	}

	private void setUITransShow(bool isTransShow)
	{
		// Each tab's two button states and the two bodies toggle in opposite pairs; true shows the
		// transform tab.
		m_BtnTrans1.SetActive(isTransShow);
		m_BtnTrans2.SetActive(!isTransShow);

		m_BtnSkill1.SetActive(!isTransShow);
		m_BtnSkill2.SetActive(isTransShow);

		m_uiTrans.SetActive(isTransShow);
		m_uiSkill.SetActive(!isTransShow);
	}

	private void setHeroWord(string Word)
	{
		m_LblWord.SetDimensions(370, 40);
		// The signature is wrapped in curly quotes inside a fixed 370x40 label.
		m_LblWord.text = '“' + Word + '”';
	}

	/// <summary>
	/// 设置星级
	/// </summary>
	/// <param name="rare"></param>
	private void setHeroRare(int rare)
	{
		// The title text and outlined color both come from the same rare value.
		m_LblRare.text = NGuiHelper.GetRareName(rare, false);
		NGuiHelper.SetItemRareWithOutline(m_LblRare, rare, true);
	}

	/// <summary>
	/// 显示人物
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="Heroid"></param>
	private void CreatePlayerRole(GameObject pos, int Heroid)
	{
		// The morph's character model, looping its "standZD" action and turned -90 degrees on y.
		UICommon.UI3DData uiModel = new UICommon.UI3DData();
		uiModel.ModelID = Heroid;
		uiModel.IsCharacter = true;
		uiModel.Pos = pos.transform.position;
		uiModel.Z = 150;
		uiModel.Rot = new Vector3(0f, -90f, 0f);
		uiModel.IsLoop = true;
		uiModel.name = "Role";
		uiModel.ActionName = new List<string>();
		uiModel.ActionName.Add("standZD");
		m_ModelSourceList.Add(uiModel);
	}

	// Use this for initialization
	void Start()
	{
		// Runs after Awake, so the scroll view and the tip panel's UIPanel already exist when
		// depths are set.
		UIManager.SetDepth(transform.Find("jineng/jinengtiao1/items/ScrollView").gameObject);
		UIManager.SetDepth(m_uiItemDes);
	}

	public void SetBattleSkillName(string name)
	{
		// The name is read back from SkillWrapper rather than from the argument. The state icon is
		// then repositioned, because the label width changes with the text.
		UILabel sNameLabel = m_SkillItems[0].transform.Find("jinengmingcheng").GetComponent<UILabel>();
		sNameLabel.text = SkillWrapper.GetSkillNameChange(m_HeroSkill[0].ID, m_HeroID,
				SkillWrapper.SkillNameChangeType.Player);
		UISprite sp = m_SkillItems[0].transform.Find("xiaoicon").GetComponent<UISprite>();
		sp.transform.localPosition = sNameLabel.transform.localPosition + new Vector3(sNameLabel.width + 15, 2f, 0f);
		
	}

	void SetChangeNameShow()
	{
        // Adds an 80x80 collider to row 0's icon so it can be clicked and reach BtnClick's rename
        // branch. It also shows the hint label and clears the flag so Update runs this once.
        m_Skill1Spr = m_SkillItems[0].transform.Find("jinengtubiao").gameObject;
		BoxCollider bc = m_Skill1Spr.gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(80, 80, 1);
		UIEventListener.Get(m_Skill1Spr).onClick = BtnClick;

		UILabel iLabel = m_SkillItems[0].transform.Find("xingxitishi").GetComponent<UILabel>();
		iLabel.gameObject.SetActive(true);

        m_IsChangeNameOpen = false;
	}

	void SetChangeNameNoShow()
	{
        // Removes any rename collider, clears m_Skill1Spr and hides the hint. The flag is left
        // set, so Update can still enable renaming once SuperClass reaches 8.
        m_Skill1Spr = m_SkillItems[0].transform.Find("jinengtubiao").gameObject;

        BoxCollider bc = m_Skill1Spr.gameObject.GetComponent<BoxCollider>();
        if (bc != null)
        {
            GameObject.Destroy(bc);
        }
        m_Skill1Spr = null;

		UILabel iLabel = m_SkillItems[0].transform.Find("xingxitishi").GetComponent<UILabel>();
		iLabel.gameObject.SetActive(false);
	}

	void returnBack()
	{
		UIManager.DestroyTransformation();
	}

	// Update is called once per frame
    void Update()
    {
		// Re-registers the escape callback every frame, so the back key closes this panel.
		UIManager.SetEscapeCallback<UI_Transformation>(() => {
			returnBack();
		});

		if (m_IsChangeNameOpen)
		{
			NTM_Hero curHero = HeroWrapper.Player;
			if (curHero.SuperClass >= 8)
			{
				SetChangeNameShow();
			}
		}

        // While the recharge UI exists the model is hidden; once that UI is gone, the model is
        // shown again.
        if (UIManager.UIExist<UI_Recharge>())
        {
            if (m_playerMod != null)
            {
                m_playerMod.SetActive(false);
            }
        }
        else if (m_playerMod != null && !m_playerMod.activeInHierarchy)
        {
            m_playerMod.SetActive(true);            
        }
    }
}
