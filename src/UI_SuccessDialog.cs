/*
 * Builds a modal result dialog that compares an item before and after an upgrade, with modes for
 * equipment forging, equipment star-up, hero rarity-up and pet rarity-up. Awake finds the child
 * widgets by path, clones each left-hand icon slot to make the right-hand "after" slot, and hides
 * the optional sections. The caller then runs one public Init method, which shows the sections it
 * needs and fills labels, icons, frames and stars. Closing, by the escape key or the close button,
 * goes to UIManager.DestroySuccessDialog. OnDestroy then runs the callback the Init method stored
 * and releases the assets that GetResName lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UI_SuccessDialog : MonoBehaviour
{
	#region 父对象 成功对话框界面
	/// <summary>
	/// Close button; Awake wires its click to BtnClick.
	/// </summary>
	private GameObject m_BtnBack = null;
	#endregion

	#region 怪物属性
	/// <summary>
	/// Each equipment property row is a name label, a before value and an after value. Row 2 is
	/// hidden when the equipment has only one base property.
	/// </summary>
	private UILabel m_uiLabelPro1Name;
	private UILabel m_uiLabelPro1;
	private UILabel m_uiLabelToPro1;

	private UILabel m_uiLabelPro2Name;
	private UILabel m_uiLabelPro2;
	private UILabel m_uiLabelToPro2;

	private UILabel m_uiLabelEquipCombat; //战斗力
	private UILabel m_uiLabelToEquipCombat;

	/// <summary>
	/// Equipment icon section and equipment property section; InitHeroRareUp hides both.
	/// </summary>
	private GameObject m_Equip;
	private GameObject m_EquipPro;

	//装备強化
	private UISprite m_uiSprEquipIcon;
	private UISprite m_uiSprEquipFrame;
	//装备強化后
	private UISprite m_uiSprToEquipIcon;
	private UISprite m_uiSprToEquipFrame;

	//stargroup
	private GameObject m_StarGroup;
	/// <summary>
	/// Star row inside the cloned "after" equipment slot, found on the clone made in Awake.
	/// </summary>
	private GameObject m_StarToGroup;

    #endregion
    #region 英雄属性
	/// <summary>
	/// Hero portrait and hero property sections; both equipment Init methods hide them.
	/// </summary>
	private GameObject m_Hero;
	private GameObject m_HeroPro;

	private UISprite m_uiSprHeroIcon;
	private UISprite m_uiSprHeroFrame;
	//装备強化后
	private UISprite m_uiSprToHeroIcon;
	private UISprite m_uiSprToHeroFrame;

	/// <summary>
	/// Despite the name, the equipment and hero modes write item or hero names here, while the pet
	/// mode writes coloured rarity text into the same two widgets.
	/// </summary>
	private UILabel m_uiLabelRare;
	private UILabel m_uiLabelToRare;
	#endregion

	/// <summary>
	/// Stored by the equipment and hero Init methods and run once from OnDestroy; null means
	/// nothing runs.
	/// </summary>
	private Action m_Callback;

	private UI_PubsBackground m_uiBg;

	#region UI 创建和销毁
	/// <summary>
	/// Runs on instantiation, before any Init call, so every field the Init methods use must be
	/// assigned here.
	/// </summary>
	private void Awake()
	{
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade(-1, gameObject, 0.7f); // 背景变灰

		//返回
		m_BtnBack = transform.Find("guanbi").gameObject;
		// Assigning onClick replaces any handler already on the button instead of adding to it.
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		//怪物属性加成结果
		m_EquipPro = transform.Find("zhuangbei1").gameObject;

		// Both helpers switch the label to ResizeFreely, so long values widen the label instead of
		// being clipped.
		m_uiLabelPro1Name = transform.Find("zhuangbei1/suxing3/shuxing1").GetComponent<UILabel>(); SetUILabel1(m_uiLabelPro1Name);
		m_uiLabelPro1 = transform.Find("zhuangbei1/suxing3/shuxing2").GetComponent<UILabel>(); SetUILabel2(m_uiLabelPro1);
		m_uiLabelToPro1 = transform.Find("zhuangbei1/suxing3/shuxingshengjihou").GetComponent<UILabel>(); SetUILabel2(m_uiLabelToPro1);
		m_uiLabelPro2Name = transform.Find("zhuangbei1/suxing4/shuxing1").GetComponent<UILabel>(); SetUILabel1(m_uiLabelPro2Name);

		m_uiLabelPro2 = transform.Find("zhuangbei1/suxing4/shuxing2").GetComponent<UILabel>(); SetUILabel2(m_uiLabelPro2);
		m_uiLabelToPro2 = transform.Find("zhuangbei1/suxing4/shuxingshengjihou").GetComponent<UILabel>(); SetUILabel2(m_uiLabelToPro2);
		// Only a local variable, because row suxing5 is hidden in both equipment modes and only
		// its value labels are cleared.
		UILabel uiLabelEquipCombat = transform.Find("zhuangbei1/suxing5/shuxing1").GetComponent<UILabel>(); SetUILabel1(uiLabelEquipCombat);

		m_uiLabelEquipCombat = transform.Find("zhuangbei1/suxing5/shuxing2").GetComponent<UILabel>(); SetUILabel2(m_uiLabelEquipCombat);
		m_uiLabelToEquipCombat = transform.Find("zhuangbei1/suxing5/shuxingshengjihou").GetComponent<UILabel>(); SetUILabel2(m_uiLabelToEquipCombat);

		m_Equip = transform.Find("zhuangbei").gameObject;

		//装备強化
		//icon
		m_uiSprEquipIcon = transform.Find("zhuangbei/zhuangbei/zhuangbei_wuqi1").GetComponent<UISprite>();
		//frame
		m_uiSprEquipFrame = transform.Find("zhuangbei/zhuangbei/zhuangbeikuang").GetComponent<UISprite>();
		//sortoutstar
		m_StarGroup = transform.Find("zhuangbei/zhuangbei/star").gameObject;
		//位置
		Vector3 ToEquipIconPos = transform.Find("zhuangbei/zhuangbeiweizi").localPosition;

		// The zhuangbeiweizi node only marks where the "after" slot goes; it is hidden once its
		// position has been read.
		transform.Find("zhuangbei/zhuangbeiweizi").gameObject.SetActive(false);
		GameObject uiItem = transform.Find("zhuangbei/zhuangbei").gameObject;
		// Cloning the whole slot copies its icon, frame and star templates, so the clone can be
		// filled the same way as the original.
		GameObject uiToItem = Instantiate(uiItem);
		//set parent
		uiToItem.transform.parent = uiItem.transform.parent;
		// Setting transform.parent keeps the world scale, which can leave an odd local scale, so
		// it is reset to 1 before positioning.
		uiToItem.transform.localScale = new Vector3(1f, 1f, 1f);
		//set position
		uiToItem.transform.localPosition = ToEquipIconPos;
		//icon
		m_uiSprToEquipIcon = uiToItem.transform.Find("zhuangbei_wuqi1").GetComponent<UISprite>();
		//frame
		m_uiSprToEquipFrame = uiToItem.transform.Find("zhuangbeikuang").GetComponent<UISprite>();
		//sortoutstar
		m_StarToGroup = uiToItem.transform.Find("star").gameObject;

		
		m_HeroPro = transform.Find("yingxiong").gameObject;
		m_Hero = transform.Find("yingxiongtouxiang").gameObject;

		//icon
		m_uiSprHeroIcon = transform.Find("yingxiongtouxiang/touxiang/touxiang").GetComponent<UISprite>();
		//frame
		m_uiSprHeroFrame = transform.Find("yingxiongtouxiang/touxiang/touxiangkuang").GetComponent<UISprite>();
		//位置
		Vector3 ToHeroIconPos = transform.Find("yingxiongtouxiang/touxiangweizi").localPosition;
		

		// Same clone-and-place steps as the equipment slot, using the touxiangweizi marker for the
		// hero portrait.
		transform.Find("yingxiongtouxiang/touxiangweizi").gameObject.SetActive(false);
		GameObject uiHeroItem = transform.Find("yingxiongtouxiang/touxiang").gameObject;
		GameObject uiToHeroItem = Instantiate(uiHeroItem);
		//set parent
		uiToHeroItem.transform.parent = uiHeroItem.transform.parent;
		uiToHeroItem.transform.localScale = new Vector3(1f, 1f, 1f);
		//set position
		uiToHeroItem.transform.localPosition = ToHeroIconPos;
		//icon
		m_uiSprToHeroIcon = uiToHeroItem.transform.Find("touxiang").GetComponent<UISprite>();
		//frame
		m_uiSprToHeroFrame = uiToHeroItem.transform.Find("touxiangkuang").GetComponent<UISprite>();
		

		//稀有度
		m_uiLabelRare = transform.Find("weishengji/weishengji_wenzi").GetComponent<UILabel>();
		// Both name labels start white; InitHeroRareUp later applies rarity colouring through
		// SetItemRareWithOutline.
		m_uiLabelRare.color = Color.white;
		m_uiLabelToRare = transform.Find("shengji/shengji_wenzi").GetComponent<UILabel>();
		m_uiLabelToRare.color = Color.white;
		// If the font resource cannot be loaded, the labels keep the font set in the prefab.
		Font font = ResourceMgr.GetRes<Font>("Fonts/FZHTJW", true);
		if (font != null) {
			m_uiLabelRare.trueTypeFont = font;
			m_uiLabelToRare.trueTypeFont = font;
		}

		// The four optional sections below start hidden; each Init method turns on only the ones
		// its mode needs.
		UICommon.SetUILayerCurtain(gameObject);//界面中层加遮罩
		transform.Find("chongwu").gameObject.SetActive(false);
		transform.Find("chongwu1").gameObject.SetActive(false);
		transform.Find("chang").gameObject.SetActive(false);
		transform.Find("duan").gameObject.SetActive(false);
	}
	/// <summary>
	/// SetUILabel1 and SetUILabel2 apply the same setting, one for name labels and one for value
	/// labels.
	/// </summary>
	private void SetUILabel1(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
	}
	private void SetUILabel2(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
	}
	private void Start()
	{
	}

	/// <summary>
	/// OnDestroy passes this same list to ReleaseAssetFromDict, so any resource the dialog loads
	/// through this list must be added here to be released.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> res = new List<string>();
		res.Add("Tips/UI_SuccessDialog");
		res.AddRange(UI_Taitou.GetResName());
		return res;
	}

	/// <summary>
	/// The callback runs on any destruction of the dialog, before it unregisters from UIManager and
	/// releases its assets.
	/// </summary>
	private void OnDestroy()
	{
		if (m_Callback != null) {
			m_Callback();
		}
		UIManager.RemoveDict<UI_SuccessDialog>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void returnBack()
	{
		UIManager.DestroySuccessDialog();
	}

	/// <summary>
	/// Registers the escape handler every frame, so if another screen takes the registration, the
	/// dialog takes it back on the next frame while it is open.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_SuccessDialog>(() => {
			this.returnBack();
		});
	}
	#endregion
	//sortoutstar

	private void setStar(GameObject stargroup, int starnum)
	{
		//set gray star and total star
		GameObject uiStar = stargroup.transform.Find("star_pic").gameObject;
		//red star
		GameObject uiRedStar = stargroup.transform.Find("red_star_pic").gameObject;
		//gray star
		GameObject uiBgStar = stargroup.transform.Find("star_bg_pic").gameObject;
		//position
		uiStar.SetActive(false);
		uiRedStar.SetActive(false);
		uiBgStar.SetActive(false);
		// The spacing is the horizontal gap from star_pic to the pos1 marker. Clone i sits at
		// star_pic + i*step, so a gap of 30 puts the stars at offsets 0, 30, 60, 90 and 120.
		Vector3 stepVec = new Vector3(stargroup.transform.Find("pos1").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);
		// Returns after the templates are hidden, so a count of zero leaves the row empty.
		if (starnum == 0)
		{
			return;
		}
		if (starnum <= 5)
		{
			for (int i = 0; i < 5; i++)
			{
				GameObject ui = null;
				if (i < starnum)
				{
					ui = Instantiate(uiStar);
				} else {
					ui = Instantiate(uiBgStar);
				}
				ui.transform.parent = uiStar.transform.parent;
				ui.transform.localScale = new Vector3(1f, 1f, 1f);
				ui.transform.localPosition = uiStar.transform.localPosition + i * stepVec;
				ui.name = "star_" + i;
				ui.SetActive(true);

			}
		} else {
			//red star
			int redstarnum = starnum - 5;
			for (int i = 0; i < 5; i++)
			{
				GameObject ui = null;
				if (i < redstarnum)
				{
					ui = Instantiate(uiRedStar);
				} else {
					ui = Instantiate(uiStar);
				}
				ui.transform.parent = uiStar.transform.parent;
				ui.transform.localScale = new Vector3(1f, 1f, 1f);
				ui.transform.localPosition = uiStar.transform.localPosition + i * stepVec;
				ui.name = "star_" + i;
				ui.SetActive(true);

			}
		}
	}

	#region 装备强化
	/// <summary>
	/// equipId1 and equipPro describe the item before forging. equipIndex finds the player's
	/// equipment as it is now, which supplies the "after" id, values and stars.
	/// </summary>
	public void InitEquipForge(int equipIndex, int equipId1, List<float> equipPro, Action callback = null)
	{
		m_Hero.SetActive(false);
		m_HeroPro.SetActive(false);

		transform.Find("duan").gameObject.SetActive(true);
		transform.Find("zhuangbei1/suxing5").gameObject.SetActive(false);
		transform.Find("zhuangbei1/tishi").gameObject.SetActive(false);
		m_Callback = callback;
		// The name list needs at least one entry, because [0] is read below. Its Count decides
		// whether row 2 is shown, and equipPro and toBaseProGrow must have as many entries as the
		// rows shown.
		List<string> curBaseProGrow = EquipWrapper.GetEquipBaseProGrow(equipIndex);//[0]:"基础攻击";[1]:"基础防御"
		List<float> toBaseProGrow = EquipWrapper.GetEquipCurBasePro(equipIndex);

		tbl_EquipInfo curStaticInfo = EquipWrapper.FindEquipInfo(equipId1);
		NTM_Equipment toEquip = EquipWrapper.GetPlayerEquipByIndex(equipIndex);
		// The "after" static info comes from the current equipment id, so its icon, frame rarity
		// and name can differ from equipId1.
		tbl_EquipInfo toStaticInfo = EquipWrapper.FindEquipInfo(toEquip.id);

		m_uiLabelPro1Name.text = curBaseProGrow[0] + ":";
		if(curBaseProGrow.Count <= 1)
		{
			m_uiLabelPro2Name.gameObject.SetActive(false);
			m_uiLabelPro2.gameObject.SetActive(false);
			m_uiLabelToPro2.gameObject.SetActive(false);
			transform.Find("zhuangbei1/suxing4/xiaojiantou").gameObject.SetActive(false);
		}
		else
		{
			m_uiLabelPro2Name.text = curBaseProGrow[1] + ":";
			// Rings and necklaces (types 2 and 4) store this value in hundredths of a percent, for example
			// 1250 shows as 12.5%; other types show the value truncated to an integer.
			m_uiLabelPro2.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace) ? (equipPro[1] / 100f).ToString() + "%" : ((int)equipPro[1]).ToString();
			m_uiLabelToPro2.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace) ? (toBaseProGrow[1] / 100f).ToString() + "%" : ((int)toBaseProGrow[1]).ToString();

			transform.Find("zhuangbei1/suxing4/xiaojiantou").gameObject.SetActive(true);
		}
		// The percent-or-integer choice for both columns follows the type of the "before" item.
		m_uiLabelPro1.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace) ? (equipPro[0] / 100f).ToString() + "%" : ((int)equipPro[0]).ToString();
		m_uiLabelToPro1.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace) ? (toBaseProGrow[0] / 100f).ToString() + "%" : ((int)toBaseProGrow[0]).ToString();
		// The combat labels are cleared here; their row was hidden above.
		m_uiLabelEquipCombat.text = string.Empty;
		m_uiLabelToEquipCombat.text = string.Empty;
		//装备図标
		NGuiHelper.ChangeIconByID(m_uiSprEquipIcon, equipId1);
		//装备強化后的图标
		NGuiHelper.ChangeIconByID(m_uiSprToEquipIcon, toEquip.id);
		//装备框
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprEquipFrame, curStaticInfo.Rare);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprToEquipFrame, toStaticInfo.Rare);


		// Both star rows show the current Star, while InitEquipStarUp shows one star fewer on the
		// left.
		setStar(m_StarGroup, toEquip.Star);
		setStar(m_StarToGroup, toEquip.Star);


		UI_Taitou taitou=UI_Taitou.InitDate(gameObject,GameData.GetLocalText("UI_SuccessDialog", "congratulationForge"),true);

		m_uiLabelRare.text = curStaticInfo.Name;

		m_uiLabelToRare.text = toStaticInfo.Name;
	}
    #endregion

    #region 升星
	/// <summary>
	/// Same flow as InitEquipForge, with three differences: the left star row shows Star-1, a tip
	/// can appear when the first star is reached, and the header text key differs.
	/// </summary>
	public void InitEquipStarUp(int equipIndex, int equipId1, List<float> equipPro, Action callback = null)
	{
		m_Hero.SetActive(false);
		m_HeroPro.SetActive(false);
		transform.Find("duan").gameObject.SetActive(true);
		transform.Find("zhuangbei1/suxing5").gameObject.SetActive(false);
		transform.Find("zhuangbei1/tishi").gameObject.SetActive(false);
		m_Callback = callback;
		List<string> curBaseProGrow = EquipWrapper.GetEquipBaseProGrow(equipIndex);//[0]:"基础攻击";[1]:"基础防御"
		List<float> toBaseProGrow = EquipWrapper.GetEquipCurBasePro(equipIndex);
		tbl_EquipInfo curStaticInfo = EquipWrapper.FindEquipInfo(equipId1);
		NTM_Equipment toEquip = EquipWrapper.GetPlayerEquipByIndex(equipIndex);
		tbl_EquipInfo toStaticInfo = EquipWrapper.FindEquipInfo(toEquip.id);

		m_uiLabelPro1Name.text = curBaseProGrow[0] + ":";
		// Needs the screen returned by UIManager.GetEquipPowerUP to exist, since its hero id is
		// read without a null check.
		int equipIndexHero = UIManager.GetEquipPowerUP().m_HeroId;
		tbl_FightTeamInfo fightTeamInfo = GameData.GetFightTeamInfoByHeroIDendEquipIndex(equipIndexHero, equipIndex);
		// The tip is shown only when the equipment has just reached Star 1 and a matching team
		// info row exists.
		if (fightTeamInfo != null && toEquip.Star == 1) {
			transform.Find("zhuangbei1/tishi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
			transform.Find("zhuangbei1/tishi").GetComponent<UILabel>().text = fightTeamInfo.Description;
			transform.Find("zhuangbei1/tishi").gameObject.SetActive(true);
		}
		if (curBaseProGrow.Count <= 1)
		{
			m_uiLabelPro2Name.gameObject.SetActive(false);
			m_uiLabelPro2.gameObject.SetActive(false);
			m_uiLabelToPro2.gameObject.SetActive(false);
			transform.Find("zhuangbei1/suxing4/xiaojiantou").gameObject.SetActive(false);
		}
		else
		{
			m_uiLabelPro2Name.text = curBaseProGrow[1] + ":";
			m_uiLabelPro2.text = (curStaticInfo.Type == (int) EquipType.Ring || curStaticInfo.Type == (int) EquipType.Necklace) ? (equipPro[1] / 100f).ToString() + "%" : ((int)equipPro[1]).ToString();
            m_uiLabelToPro2.text = (curStaticInfo.Type == (int) EquipType.Ring || curStaticInfo.Type == (int) EquipType.Necklace) ? (toBaseProGrow [1] / 100f).ToString() + "%" : ((int) toBaseProGrow [1]).ToString();
			transform.Find("zhuangbei1/suxing4/xiaojiantou").gameObject.SetActive(true);
            
		}
		m_uiLabelPro1.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace) ? (equipPro[0] / 100f).ToString() + "%" : ((int)equipPro[0]).ToString();
        m_uiLabelToPro1.text = (curStaticInfo.Type == (int)EquipType.Ring || curStaticInfo.Type == (int)EquipType.Necklace)  ? (toBaseProGrow[0] / 100f).ToString() + "%" : ((int)toBaseProGrow[0]).ToString();
		m_uiLabelEquipCombat.text = string.Empty;
		m_uiLabelToEquipCombat.text = string.Empty;
		//装备図标
		NGuiHelper.ChangeIconByID(m_uiSprEquipIcon, equipId1);
		//装备強化后的图标
		NGuiHelper.ChangeIconByID(m_uiSprToEquipIcon, toEquip.id);
		//装备框
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprEquipFrame, curStaticInfo.Rare);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprToEquipFrame, toStaticInfo.Rare);

		//Star 
		setStar(m_StarGroup, toEquip.Star - 1);
		setStar(m_StarToGroup, toEquip.Star);

		UI_Taitou taitou=UI_Taitou.InitDate(gameObject,GameData.GetLocalText("UI_SuccessDialog", "congratulationForge2"),true);

		//ToRare
		m_uiLabelRare.text = curStaticInfo.Name;
		m_uiLabelToRare.text = toStaticInfo.Name;
	}
	/// <summary>
	/// Groups the rarity enum values into five tiers, 0 to 4, which index rareDes. Any value not
	/// listed falls to tier 0, so rareDes needs at least five entries.
	/// </summary>
	private void GetRareIndex(UILabel label, int Rare)
	{
		string[] rareDes = ItemWrapper.GetRareDes();
		int susizeIndex = 0;
		if (Rare == (int)ItemRareEnum.Common)
		{
			susizeIndex = 0;
		} else if (Rare == (int)ItemRareEnum.ChuMing || Rare == (int)ItemRareEnum.LiangHao)
		{
			susizeIndex = 1;
		} else if (Rare == (int)ItemRareEnum.XiShi || Rare == (int)ItemRareEnum.JingXin || Rare == (int)ItemRareEnum.ZhenCai)
		{
			susizeIndex = 2;
		} else if (Rare == (int)ItemRareEnum.HuiHuang || Rare == (int)ItemRareEnum.ShiShi || Rare == (int)ItemRareEnum.FuHe || Rare == (int)ItemRareEnum.HaoHua)
		{
			susizeIndex = 3;
		} else if (Rare == (int)ItemRareEnum.ChuanOu || Rare == (int)ItemRareEnum.XianOu || Rare == (int)ItemRareEnum.ChanOu || Rare == (int)ItemRareEnum.ShenOu || Rare == (int)ItemRareEnum.ShenShen)
		{
			susizeIndex = 4;
		}
		label.text = rareDes [susizeIndex];
		NGuiHelper.SetItemRareWithOutline(label, Rare, false);
	}
	#endregion

	#region 英雄升阶
	/// <summary>
	/// Attr1 and combat1 are the caller's "before" values. The "after" values are recomputed from
	/// the hero's current state, so the upgrade must already be applied when this runs.
	/// </summary>
	public void InitHeroRareUp(int heroId, int[] Attr1, int combat1, Action callback = null)
	{
		m_Callback = callback;
		NTM_Hero curHero = HeroWrapper.GetHeroByID(heroId);
		transform.Find("chang").gameObject.SetActive(true);
		// The chang section is shown, but its landi child stays hidden in this mode.
		transform.Find("chang/landi").gameObject.SetActive(false);

		m_Equip.SetActive(false);
		m_EquipPro.SetActive(false);
		transform.Find("yingxiong/suxing1/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "MaxHP");
		transform.Find("yingxiong/suxing2/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "ATK");
		transform.Find("yingxiong/suxing3/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "DEF");
		transform.Find("yingxiong/suxing4/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "SPD");
		transform.Find("yingxiong/suxing5/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "FPower");
		// Attr1 and curAttr are written by index, 0 to 3, into rows suxing1 to suxing4, so both
		// need at least four entries in the same order.
		UILabel curATK = transform.Find("yingxiong/suxing1/shuxing2").GetComponent<UILabel>();
		curATK.text = Attr1[0].ToString();
		UILabel curDef = transform.Find("yingxiong/suxing2/shuxing2").GetComponent<UILabel>();
		curDef.text = Attr1[1].ToString();
		UILabel curHp = transform.Find("yingxiong/suxing3/shuxing2").GetComponent<UILabel>();
		curHp.text = Attr1[2].ToString();

		UILabel curSpeed = transform.Find("yingxiong/suxing4/shuxing2").GetComponent<UILabel>();
		curSpeed.text = Attr1[3].ToString();

		UILabel curCombat = transform.Find("yingxiong/suxing5/shuxing2").GetComponent<UILabel>();
		curCombat.text = combat1.ToString();

		int[] curAttr = HeroWrapper.GetHeroRatioAttr(curHero);
		// The "after" combat power is computed from the hero's lineup, the player's pets, the
		// collection tag tables and the active stars.
		int allyCombat = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(curHero.id), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
		UILabel curToATK = transform.Find("yingxiong/suxing1/shuxingshengjihou").GetComponent<UILabel>();
		curToATK.text = curAttr[0].ToString();
		UILabel curToDef = transform.Find("yingxiong/suxing2/shuxingshengjihou").GetComponent<UILabel>();
		curToDef.text = curAttr[1].ToString();
		UILabel curToHp = transform.Find("yingxiong/suxing3/shuxingshengjihou").GetComponent<UILabel>();
		curToHp.text = curAttr[2].ToString();
		UILabel curToSpeed = transform.Find("yingxiong/suxing4/shuxingshengjihou").GetComponent<UILabel>();
		curToSpeed.text = curAttr[3].ToString();
		UILabel curToCombat = transform.Find("yingxiong/suxing5/shuxingshengjihou").GetComponent<UILabel>();
		curToCombat.text = allyCombat.ToString();

		//装备図标
		NGuiHelper.ChangeIconByID(m_uiSprHeroIcon, heroId);

		//装备強化后的图标
		NGuiHelper.ChangeIconByID(m_uiSprToHeroIcon, heroId);
		//装备框
		NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprHeroFrame, curHero.Rare - 1);

		NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprToHeroFrame, curHero.Rare);

		UI_Taitou taitou=UI_Taitou.InitDate(gameObject,GameData.GetLocalText("UI_SuccessDialog", "congratulationUp"),true);

		tbl_HeroInfo heroStaticInfo = HeroWrapper.FindHeroInfo(curHero.id);
		//装备名字
		if (heroStaticInfo.Identity == (int)HeroIdentity.Major)
		{
			m_uiLabelRare.text = PlayerData.NickName;
			m_uiLabelToRare.text = PlayerData.NickName;
		} else {
			m_uiLabelRare.text = heroStaticInfo.Name;
			m_uiLabelToRare.text = heroStaticInfo.Name;
		}
		NGuiHelper.SetItemRareWithOutline(m_uiLabelRare, curHero.Rare - 1, true);
		NGuiHelper.SetItemRareWithOutline(m_uiLabelToRare, curHero.Rare, true);
	}
	/// <summary>
	/// Maps rarity into five tiers: 0, 1 to 2, 3 to 5, 6 to 9 and 10 to 14. Each tier's localized
	/// word is wrapped in an NGUI colour tag closed by [-]. For example, Rare 4 gives "[00ccff]"
	/// plus the "rare" text plus "[-]". Values outside 0 to 14 return an empty string.
	/// </summary>
	string SetRareInfo(int Rare)
	{
		string ToRareInd = string.Empty;
		switch (Rare) {
			case 0:
				ToRareInd = "[ffffff]" + GameData.GetLocalText("UI_SuccessDialog", "normal") + "[-]";
				break;
			case 1:
			case 2:
				ToRareInd = "[42bc00]" + GameData.GetLocalText("UI_SuccessDialog", "nice") + "[-]";
				break;
			case 3:
			case 4:
			case 5:
				ToRareInd = "[00ccff]" + GameData.GetLocalText("UI_SuccessDialog", "rare") + "[-]";
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				ToRareInd = "[c444ff]" + GameData.GetLocalText("UI_SuccessDialog", "hero") + "[-]";
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
				ToRareInd = "[ff9000]" + GameData.GetLocalText("UI_SuccessDialog", "legend") + "[-]";
				break;
		}
		return ToRareInd;
	}
	/// <summary>
	/// 获得装备战斗力
	/// </summary>
	/// <returns>The equip combat.</returns>
	/// <param name="level">Level.</param>
	/// <param name="rare">Rare.</param>
	private int GetEquipCombat(int level, int rare)
	{
		// Combat is sqrt(level) * 100 * (rare/3 + 1), truncated. For example, level 4 and rare 3
		// give 2 * 100 * 2 = 400.
		return (int) (Mathf.Sqrt(level) * 100 * (((float) rare) / 3 + 1));
	}
	#endregion
	#region 子对象回调
	/// <summary>
	/// 点击事件
	/// </summary>
	/// <param name="obj">Object.</param>
	private void BtnClick(GameObject obj)
	{
		if (obj = m_BtnBack) {
			returnBack();
		}
	}
	#endregion

	#region 宠物稀有度提升
	/// <summary>
	/// Builds its own "after" slot with NGuiHelper.CopyObj at the touxiangweizi marker instead of
	/// using the clone from Awake. It then fills icons and frames on both slots and writes
	/// SetRareInfo text into the two rarity labels.
	/// </summary>
	private void SetIconInfo(int ID, int rare, int rare2)
	{
		GameObject parent = transform.Find("yingxiongtouxiang/touxiang").gameObject;
		GameObject ToHeroObj = NGuiHelper.CopyObj(parent, "Item2");

		ToHeroObj.transform.localPosition = transform.Find("yingxiongtouxiang/touxiangweizi").localPosition;

		UISprite iconFir = parent.transform.Find("touxiang").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(iconFir, ID);
		UISprite frameFir = parent.transform.Find("touxiangkuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frameFir, rare);
		UILabel temp = transform.Find("weishengji/weishengji_wenzi").GetComponent<UILabel>();
		temp.text = SetRareInfo(rare);

		UISprite icon = ToHeroObj.transform.Find("touxiang").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, ID);
		UISprite frame = ToHeroObj.transform.Find("touxiangkuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, rare2);
		UILabel temp2 = transform.Find("shengji/shengji_wenzi").GetComponent<UILabel>();
		temp2.text = SetRareInfo(rare2);
	}
	/// <summary>
	/// Shows the header and icon comparison, then picks a section by rare2. NewSkillOne or
	/// NewSkillTwo shows the learned-skill panel and stops. CanLearnNewSkill or CanLearnNewSkill2
	/// shows a message. Any other value, or no rise in rarity, shows only the icons and rarity
	/// text.
	/// </summary>
	public void InitPetRareUpWithSkillOpen(int ID, int rare1, int rare2, Action callback = null)
	{
		UI_Taitou taitou=UI_Taitou.InitDate(gameObject,GameData.GetLocalText("UI_SuccessDialog", "PetRareUp"),true);
		transform.Find("yingxiong").gameObject.SetActive(false);
		transform.Find("zhuangbei1").gameObject.SetActive(false);
		transform.Find("zhuangbei").gameObject.SetActive(false);
		transform.Find("chongwu").gameObject.SetActive(false);
		transform.Find("chang").gameObject.SetActive(false);
		transform.Find("chongwu1").gameObject.SetActive(false);
		SetIconInfo(ID, rare1, rare2);
		tbl_PetAttr PetInfo = GameData.GetPetAttrInfo(ID);
		if (rare1 < rare2)
		{
			if (rare2 == (int)PetRareState.NewSkillOne || rare2 == (int)PetRareState.NewSkillTwo)
			{
				transform.Find("chang").gameObject.SetActive(true);
				//直接停止，显示宠物学习新技能
				transform.Find("chongwu1").gameObject.SetActive(true);
				UILabel temp = transform.Find("chongwu1/lingwuxinjineng").GetComponent<UILabel>();
				if (rare2 == (int)PetRareState.NewSkillOne)
				{
					temp.text = PetInfo.Name + GameData.GetLocalText("UI_SuccessDialog", "MoreSkill1");
				} else {
					temp.text = PetInfo.Name + GameData.GetLocalText("UI_SuccessDialog", "MoreSkill2");
				}
				NTM_Pet PetInfo1 = HeroWrapper.GetPetByID(ID);
				// NewSkillOne reads skill slot 0 and NewSkillTwo reads slot 1, so the pet's Skill
				// and SkillLv lists need that slot.
				int newSkillID = rare2 == (int)PetRareState.NewSkillOne ? PetInfo1.Skill[0] : PetInfo1.Skill[1];
				int newSkillLevel = rare2 == (int)PetRareState.NewSkillOne ? PetInfo1.SkillLv[0] : PetInfo1.SkillLv[1];
				tbl_PetSkill PetSkillInfo = GameData.GetPetSkillInfo(newSkillID);
				//小图标
				UISprite icon = transform.Find("chongwu1/shuxingmingcheng2/jinengtubiao").GetComponent<UISprite>();
				int skillIcon = GameData.FindSkillInfo(newSkillID).LookID;
				NGuiHelper.ChangeIconByLookID(icon, skillIcon);
				UILabel Name = transform.Find("chongwu1/shuxingmingcheng2/jinengmingcheng1").GetComponent<UILabel>();
				Name.pivot = UIWidget.Pivot.Left;
				Name.color = Color.white;
				// Skill rarity is indexed by level-1, so level 1 reads entry 0, and the level must
				// be at least 1.
				Name.text = string.Format(GameData.GetLocalText("UI_SuccessDialog", "LearnNewSkill"), NGuiHelper.SetLabelRareColor2(PetSkillInfo.Name, PetSkillInfo.Rare[newSkillLevel - 1]));
				UILabel des = transform.Find("chongwu1/shuxingmingcheng2/jinengmiaoshu").GetComponent<UILabel>();
				des.overflowMethod = UILabel.Overflow.ResizeHeight;
				des.pivot = UIWidget.Pivot.Left;
				des.text = GameData.GetLocalText("UI_SuccessDialog", "Effect") + SkillWrapper.GetPetSkillDes(ID, newSkillID, newSkillLevel);
				// Ends here so only the learned-skill panel is shown for this outcome.
				return;
			}
		}
		//宠物进阶
		if (rare1 < rare2)
		{
			if (rare2 == (int)PetRareState.CanLearnNewSkill || rare2 == (int)PetRareState.CanLearnNewSkill2)
			{
				transform.Find("duan").gameObject.SetActive(true);
				transform.Find("chongwu").gameObject.SetActive(true);
				UILabel temp = transform.Find("chongwu/nenglitigao").GetComponent<UILabel>();
				temp.pivot = UIWidget.Pivot.Left;
				temp.color = Color.white;
				// The format text receives the pet name twice, followed by the coloured tier text
				// for rare2.
				temp.text = string.Format(GameData.GetLocalText("UI_SuccessDialog", "PetCanGetMoreSkill"), PetInfo.Name, PetInfo.Name, SetRareInfo(rare2));

			}
		}
	}
	#endregion
}
