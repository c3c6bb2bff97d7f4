/*
 * Shows a before-and-after comparison for a hero upgraded by star or by rarity: portrait, frame,
 * four attributes, combat power, star rows or rarity labels, and any newly opened skill. Awake
 * clones the first portrait block into a second slot and labels the attribute rows, and the caller
 * then runs one of the two Init methods. Each Init fills the left column, performs the upgrade
 * through HeroWrapper, then fills the right column from the same hero object. The "before" values
 * must therefore be read ahead of the upgrade call. The optional callback is kept until OnDestroy,
 * which runs it and then unregisters the dialog and releases its assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_SuccessDialog2 : MonoBehaviour
{
	private GameObject m_BtnBack;

	private GameObject m_ObjHero1;

	private UISprite m_uiSprHeroIcon;

	private UISprite m_uiSprHeroFrame;

	private UILabel m_uiSprHeroLbl;

	private GameObject m_ObjHero2;

	private UISprite m_uiSprToHeroIcon;

	private UISprite m_uiSprToHeroFrame;

	private UILabel m_uiSprToHeroLbl;

	/// <summary>
	/// Set by either Init method and invoked from OnDestroy, so it fires however the dialog ends up
	/// destroyed.
	/// </summary>
	private Action m_Callback;

	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Hero/UI_SuccessDialog2"
		};
	}

	private void OnDestroy()
	{
		// Runs before the dialog is removed from UIManager, so the callback still sees this dialog
		// registered.
		if (m_Callback != null)
		{
			m_Callback();
		}
		UIManager.RemoveDict<UI_SuccessDialog2>();
		UICommon.ReleaseAssetFromDict(UI_SuccessDialog2.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		this.m_BtnBack = base.transform.Find("guanbi").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = delegate(GameObject go)
		{
			this.BtnClick(go);
		};
		UI_PubsBackground.GetLight(base.transform.Find("bar/guangxiao_icon").gameObject, 0.3f);
		this.m_ObjHero1 = base.transform.Find("yingxiongtouxiang/touxiang").gameObject;
		this.m_uiSprHeroIcon = base.transform.Find("yingxiongtouxiang/touxiang/touxiang").GetComponent<UISprite>();
		this.m_uiSprHeroFrame = base.transform.Find("yingxiongtouxiang/touxiang/touxiangkuang").GetComponent<UISprite>();
		this.m_uiSprHeroLbl = base.transform.Find("weishengji/weishengji_wenzi").GetComponent<UILabel>();
		this.m_uiSprHeroLbl.gameObject.SetActive(false);
		// The second portrait is a clone of the first, placed under the same parent at the
		// touxiangweizi marker's local position, so both columns share one layout.
		Vector3 vector = base.transform.Find("yingxiongtouxiang/touxiangweizi").localPosition;
		this.m_ObjHero2 = UnityEngine.Object.Instantiate(this.m_ObjHero1);
		this.m_ObjHero2.transform.parent = this.m_ObjHero1.transform.parent;
		this.m_ObjHero2.transform.localScale = new Vector3(1f, 1f, 1f);
		this.m_ObjHero2.transform.localPosition = vector;
		this.m_uiSprToHeroIcon = this.m_ObjHero2.transform.Find("touxiang").GetComponent<UISprite>();
		this.m_uiSprToHeroFrame = this.m_ObjHero2.transform.Find("touxiangkuang").GetComponent<UISprite>();
		this.m_uiSprToHeroLbl = base.transform.Find("shengji/shengji_wenzi").GetComponent<UILabel>();
		this.m_uiSprToHeroLbl.gameObject.SetActive(false);
		// Rows suxing1..suxing4 get the attribute names in the order that SetHero1 and SetHero2
		// fill GetHeroRatioAttr indices 0..3. Row suxing5 holds combat power.
		base.transform.Find("yingxiong/suxing1/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "MaxHP");
		base.transform.Find("yingxiong/suxing2/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "ATK");
		base.transform.Find("yingxiong/suxing3/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "DEF");
		base.transform.Find("yingxiong/suxing4/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "SPD");
		base.transform.Find("yingxiong/suxing5/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_HeroAttr", "FPower");
		// Both star rows start hidden. Only InitHeroStarUp turns them on, so the rarity path shows
		// labels instead of stars.
		base.transform.Find("weishengji/xingxing").gameObject.SetActive(false);
		base.transform.Find("shengji/xingxing").gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	public void InitHeroStarUp(int HeroID, Action callback = null)
	{
		this.m_Callback = callback;
		NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
		// Star spacing is the x distance from the star template to the pos marker in the left row,
		// and the right row reuses it. For example, a template at x 0 and pos at 30 put three
		// stars at 0, 30 and 60.
		Vector3 starOffset = new Vector3(base.transform.Find("weishengji/xingxing/pos").localPosition.x - base.transform.Find("weishengji/xingxing/yikexinxin1").localPosition.x, 0f, 0f);
		base.transform.Find("weishengji/xingxing").gameObject.SetActive(true);
		// The template star is hidden; SetHeroStarHorizontal adds visible copies starting at its
		// position.
		GameObject gameObject = base.transform.Find("weishengji/xingxing/yikexinxin1/xingxing1").gameObject;
		gameObject.SetActive(false);
		base.transform.Find("shengji/xingxing").gameObject.SetActive(true);
		GameObject gameObject2 = base.transform.Find("shengji/xingxing/yikexinxin1/xingxing1").gameObject;
		gameObject2.SetActive(false);
		this.SetHero1(hero);
		// hero.Star is read before HeroStarUp, so the left row shows the star count from before
		// the call.
		this.SetHeroStarHorizontal(gameObject, starOffset, hero.Star);
		HeroWrapper.HeroStarUp(HeroID);
		// The same hero object is read again here, so the right column reflects whatever
		// HeroStarUp changed on it.
		this.SetHero2(hero);
		this.SetHeroStarHorizontal(gameObject2, starOffset, hero.Star);
		// The skill check runs after the upgrade call, so it compares the star count as it stands
		// at that point.
		int skillIndex = this.GetActivateSkillIndexHeroStarUp(HeroID);
		this.SetSkillObj(hero, skillIndex);
	}

	public void InitHeroRareUp(int HeroID, Action callback = null)
	{
		this.m_Callback = callback;
		base.transform.Find("bar/gongxitonggua_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_SuccessDialog", "congratulationUp");
		NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
		string[] rareDes = ItemWrapper.GetRareDes();
		this.SetHero1(hero);
		this.m_uiSprHeroLbl.gameObject.SetActive(true);
		// GetRareIndex turns the rarity value into a position in the rarity description array, and
		// the next line colours the label by the same rarity.
		this.m_uiSprHeroLbl.text = rareDes[NGuiHelper.GetRareIndex(hero.Rare)];
		NGuiHelper.SetItemRareWithOutline(this.m_uiSprHeroLbl, hero.Rare, true);
		// Everything below reads the hero after the rarity change, so the right label and stats
		// show the new rarity.
		HeroWrapper.HeroRareUp(HeroID);
		this.SetHero2(hero);
		this.m_uiSprToHeroLbl.gameObject.SetActive(true);
		this.m_uiSprToHeroLbl.text = rareDes[NGuiHelper.GetRareIndex(hero.Rare)];
		NGuiHelper.SetItemRareWithOutline(this.m_uiSprToHeroLbl, hero.Rare, true);
		int skillIndex = this.GetActivateSkillIndexHeroRareUp(HeroID);
		this.SetSkillObj(hero, skillIndex);
	}

	private void SetHero1(NTM_Hero hero)
	{
		NGuiHelper.ChangeIconByID(this.m_uiSprHeroIcon, hero.id, string.Empty, false, false);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(this.m_uiSprHeroFrame, hero.Rare);
		int[] heroRatioAttr = HeroWrapper.GetHeroRatioAttr(hero);
		// Combat power comes from the hero's lineup entry combined with pets, active stars and the
		// collection tables, not from the attribute array above.
		int heroCombatPower = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
		UILabel component = base.transform.Find("yingxiong/suxing1/shuxing2").GetComponent<UILabel>();
		UILabel component2 = base.transform.Find("yingxiong/suxing2/shuxing2").GetComponent<UILabel>();
		UILabel component3 = base.transform.Find("yingxiong/suxing3/shuxing2").GetComponent<UILabel>();
		UILabel component4 = base.transform.Find("yingxiong/suxing4/shuxing2").GetComponent<UILabel>();
		UILabel component5 = base.transform.Find("yingxiong/suxing5/shuxing2").GetComponent<UILabel>();
		component.text = heroRatioAttr[0].ToString();
		component2.text = heroRatioAttr[1].ToString();
		component3.text = heroRatioAttr[2].ToString();
		component4.text = heroRatioAttr[3].ToString();
		component5.text = heroCombatPower.ToString();
	}

	private void SetHero2(NTM_Hero hero)
	{
		NGuiHelper.ChangeIconByID(this.m_uiSprToHeroIcon, hero.id, string.Empty, false, false);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(this.m_uiSprToHeroFrame, hero.Rare);
		int[] heroRatioAttr = HeroWrapper.GetHeroRatioAttr(hero);
		int heroCombatPower = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
		UILabel component = base.transform.Find("yingxiong/suxing1/shuxingshengjihou").GetComponent<UILabel>();
		UILabel component2 = base.transform.Find("yingxiong/suxing2/shuxingshengjihou").GetComponent<UILabel>();
		UILabel component3 = base.transform.Find("yingxiong/suxing3/shuxingshengjihou").GetComponent<UILabel>();
		UILabel component4 = base.transform.Find("yingxiong/suxing4/shuxingshengjihou").GetComponent<UILabel>();
		UILabel component5 = base.transform.Find("yingxiong/suxing5/shuxingshengjihou").GetComponent<UILabel>();
		component.text = heroRatioAttr[0].ToString();
		component2.text = heroRatioAttr[1].ToString();
		component3.text = heroRatioAttr[2].ToString();
		component4.text = heroRatioAttr[3].ToString();
		component5.text = heroCombatPower.ToString();
	}

	/// <summary>
	/// Clones StarObj starNum times under the same parent, each shifted by i × StarOffset from the
	/// template. A count of zero or less adds nothing.
	/// </summary>
	private void SetHeroStarHorizontal(GameObject StarObj, Vector3 StarOffset, int starNum)
	{
		for (int i = 0; i < starNum; i++)
		{
			GameObject gameObject = null;
			if (i < starNum)
			{
				gameObject = UnityEngine.Object.Instantiate(StarObj);
				gameObject.transform.parent = StarObj.transform.parent;
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.transform.localPosition = StarObj.transform.localPosition + (float)i * StarOffset;
				gameObject.SetActive(true);
			}
		}
	}

	private void SetSkillObj(NTM_Hero hero, int skillIndex)
	{
		// A skill index of -1 means no skill opened. In that case the chang panel and skill block
		// are hidden and duan is shown instead.
		if (skillIndex != -1)
		{
			base.transform.Find("chang").gameObject.SetActive(true);
			base.transform.Find("yingxiong/shuxingmingcheng2").gameObject.SetActive(true);
			base.transform.Find("duan").gameObject.SetActive(false);
			// Sets the opened skill to level 1 on the hero object itself before its info is looked
			// up.
			hero.SkillLevel[skillIndex] = 1;
			List<int[]> heroSkills = SkillWrapper.GetHeroSkills2(hero.id);
			// Each GetHeroSkills2 entry is an int array whose first element is the skill ID used
			// for the lookup.
			tbl_SkillInfo tbl_SkillInfo = GameData.FindSkillInfo(heroSkills[skillIndex][0]);
			UISprite component = base.transform.Find("yingxiong/shuxingmingcheng2/jinengtubiao").GetComponent<UISprite>();
			NGuiHelper.ChangeSkillIconByID(component, tbl_SkillInfo.ID);
			UILabel component2 = base.transform.Find("yingxiong/shuxingmingcheng2/jinengmingcheng1").GetComponent<UILabel>();
			component2.text = string.Format(GameData.GetLocalText("UI_SuccessDialog", "LearnNewSkill"), tbl_SkillInfo.Name);
			UILabel component3 = base.transform.Find("yingxiong/shuxingmingcheng2/jinengmiaoshu").GetComponent<UILabel>();
			// With a top-left pivot and ResizeHeight, the 350-wide description starts at height 20
			// and grows downward to fit its text.
			component3.pivot = UIWidget.Pivot.TopLeft;
			component3.overflowMethod = UILabel.Overflow.ResizeHeight;
			component3.SetDimensions(350, 20);
			component3.text = tbl_SkillInfo.Description4;
		}
		else
		{
			base.transform.Find("chang").gameObject.SetActive(false);
			base.transform.Find("yingxiong/shuxingmingcheng2").gameObject.SetActive(false);
			base.transform.Find("duan").gameObject.SetActive(true);
		}
	}

	private void BtnClick(GameObject obj)
	{
		if (obj == this.m_BtnBack)
		{
			UnityEngine.Debug.Log("m_BtnBack");
			this.returnBack();
		}
	}

	private void returnBack()
	{
		UIManager.DestroySuccessDialog2();
	}

	private void Update()
	{
		// The escape handler is set again every frame while this dialog exists, routing Escape to
		// the same close path as the back button.
		UIManager.SetEscapeCallback<UI_SuccessDialog2>(delegate()
		{
			this.returnBack();
		});
	}

	/// <summary>
	/// Maps the hero's current star count to the skill slot it opens, or -1 if none. Slot 2 is
	/// returned only while rarity is below 3 and the star count equals SkillOpen[2]. Slot 3 is
	/// returned only while rarity is below 7 and the star count equals SkillOpen[5]. For example,
	/// Rare 2 with SkillOpen[2] = 3 and Star 3 gives 2.
	/// </summary>
	public int GetActivateSkillIndexHeroStarUp(int heroId)
	{
		NTM_Hero heroByID = HeroWrapper.GetHeroByID(heroId);
		int[] skillOpen = HeroWrapper.FindHeroInfo(heroId).SkillOpen;
		if (heroByID.Rare < 3 && heroByID.Star == skillOpen[2])
		{
			return 2;
		}
		if (heroByID.Rare < 7 && heroByID.Star == skillOpen[5])
		{
			return 3;
		}
		// From index 6 on, the first threshold equal to the star count gives the slot index
		// directly.
		for (int i = 6; i < skillOpen.Length; i++)
		{
			if (heroByID.Star == skillOpen[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns 2 when rarity is now exactly 3 with fewer stars than SkillOpen[2], and 3 when rarity
	/// is exactly 7 with fewer stars than SkillOpen[5]. For example, Rare 3, Star 2 and
	/// SkillOpen[2] = 4 give 2. Any other case gives -1.
	/// </summary>
	public int GetActivateSkillIndexHeroRareUp(int heroId)
	{
		NTM_Hero heroByID = HeroWrapper.GetHeroByID(heroId);
		int[] skillOpen = HeroWrapper.FindHeroInfo(heroId).SkillOpen;
		if (heroByID.Rare == 3 && heroByID.Star < skillOpen[2])
		{
			return 2;
		}
		if (heroByID.Rare == 7 && heroByID.Star < skillOpen[5])
		{
			return 3;
		}
		return -1;
	}
}
