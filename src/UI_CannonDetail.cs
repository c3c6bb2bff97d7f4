/*
 * Fills a detail panel for one cannon unit and keeps a scroll indicator in step with the panel's
 * scroll view. Awake fits the panel to the screen, shades the background, finds m_Bar and wires
 * the back button. Start locks the scroll view to vertical movement. Init takes an NTM_Hero and
 * builds star icons, six attribute rows, up to three skill entries and a story label by cloning
 * template children from the prefab. Update re-registers Escape and moves m_Bar from the clip
 * offset each frame; closing goes through UIManager.DestroyCannonDetail, and OnDestroy releases
 * what GetResName lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CannonDetail : MonoBehaviour {
	/// <summary>
	/// Scroll indicator, assigned in Awake from bar/bar so Update can use it from the first frame;
	/// its local y is kept within -185..185.
	/// </summary>
	public GameObject m_Bar;
	/// <summary>
	/// OnDestroy hands this same list to UICommon.ReleaseAssetFromDict, so the path here must match
	/// the prefab the panel was created from.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Prefabs/UI/RobGold/UI_CannonDetail");
		return list;
	}
	/// <summary>
	/// Unregisters this panel type from UIManager's dictionary before releasing its assets.
	/// </summary>
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_CannonDetail>();
        UICommon.ReleaseAssetFromDict(GetResName());
	}

	void Awake() {
        UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		// Overwrites any value set on the public field in the inspector.
		m_Bar = transform.Find("bar/bar").gameObject;
        NGuiHelper.AddSprBoxCollider(transform.Find("kuang_di"));
		// The back button and the Escape callback in Update share returnBack, so both close the
		// panel the same way.
		UIEventListener.Get(transform.Find("back").gameObject).onClick = (_obj) => {
			returnBack();
		};
	}
	void Start() {
		// The scroll view is reached by path both here and in Update; renaming any node on that
		// path breaks both lookups.
		transform.Find("diyulingzhu/items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		UIManager.SetDepth(transform.Find("diyulingzhu/items/ScrollView").gameObject);
	}
	void returnBack() {
		UIManager.DestroyCannonDetail();
	}
	// Update is called once per frame
	void Update () {
		// Runs every frame, so while this panel exists Escape for its type is bound to returnBack.
		UIManager.SetEscapeCallback<UI_CannonDetail>(() => { returnBack(); });
		//计算滚动条
		Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(transform.Find("diyulingzhu/items/ScrollView/item"));
		Vector3 leftDown = UIManager.GetUICamera().WorldToScreenPoint(b.min);
		Vector3 rightUp = UIManager.GetUICamera().WorldToScreenPoint(b.max);
		float clipOffsetY = transform.Find("diyulingzhu/items/ScrollView").GetComponent<UIPanel>().clipOffset.y;
		float height = (rightUp.y - leftDown.y - transform.Find("diyulingzhu/items/ScrollView/item").GetComponent<BoxCollider>().size.y);
		m_Bar.transform.localPosition = new Vector3(0, 185 + clipOffsetY / height * 800, 0);
		// The scaling can run past the track at either end, so the result is clamped to [-185,
		// 185]; x stays 0 from the assignment above.
		if (m_Bar.transform.localPosition.y > 185) {
			m_Bar.transform.localPosition = new Vector3(m_Bar.transform.localPosition.x, 185, 0);
		}
		if (m_Bar.transform.localPosition.y < -185) {
			m_Bar.transform.localPosition = new Vector3(m_Bar.transform.localPosition.x, -185, 0);
		}
	}

	/// <summary>
	/// All lookups key off cannon.id: cannon info and strategy info directly, character info
	/// through cannonUIInfo.ID. Init needs the panel's Awake to have run, because it relies on the
	/// prefab hierarchy being in place.
	/// </summary>
	public void Init(NTM_Hero cannon) {
		tbl_CannonInfo cannonUIInfo = GameData.FindCannonInfo(cannon.id);
        Debug.LogError("cannonUIInfo.SiegeWeaponID: " + cannonUIInfo.SiegeWeaponID);

        //基本信息
		tbl_HeroInfo name = GameData.FindCharacterInfo(cannonUIInfo.ID);
		tbl_HeroStrategyInfo detail = HeroWrapper.GetHeroStrategyInfoByID(cannon.id);
		transform.Find("diyulingzhu/airenhuopao").GetComponent<UILabel>().text = name.Name;
        NGuiHelper.NGuiRebindFont(transform.Find("diyulingzhu/airenhuopao"), "Fonts/FZYHJT");
		//星级们
		GameObject starPrefab = transform.Find("diyulingzhu/star/star_pic").gameObject;
        starPrefab.SetActive(false);
		GameObject darkStarPrefab = transform.Find("diyulingzhu/star/star_dark").gameObject;
        darkStarPrefab.SetActive(false);
		GameObject darkRedPrefab = transform.Find("diyulingzhu/star/red_star_pic").gameObject;
        darkRedPrefab.SetActive(false);

        // Spacing between star slots, measured from the template to the star_pos marker; slot i
        // sits at template + i * diff.
        Vector3 diff = (transform.Find("diyulingzhu/star_pos").position - starPrefab.transform.position);
		// Five slots: bright for i < cannon.Star, dark otherwise. Example: Star = 3 gives three
		// bright and two dark stars, and the red loop below breaks at once.
		for (int i = 0; i < 5; i++) {
			GameObject star = null;
			if (i < cannon.Star) {
				star = Instantiate(starPrefab) as GameObject;
				star.name = "star_bright" + i;
			} else {
				star = Instantiate(darkStarPrefab) as GameObject;
				star.name = "star_dark" + i;
			}
            // Setting transform.parent keeps the world transform, which can alter the local scale,
            // so the scale is reset to 1 afterwards.
            star.transform.parent = starPrefab.transform.parent;
            star.transform.localScale = new Vector3(1f, 1f, 1f);
            star.transform.position = starPrefab.transform.position + i * diff;
            star.SetActive (true);
		}        
        // Red stars cover star levels 6 to 10 and reuse slots 0 to 4 through (i - 5) * diff.
        // Example: Star = 7 places red stars at i = 5 and 6, in slots 0 and 1, over the bright
        // stars already there. The break stops at the first i >= Star, so the count is Star - 5,
        // clamped to 0..5.
        for (int i = 5; i < 10; i++)
        {
            GameObject star = null;
            if (i < cannon.Star)
            {
                star = Instantiate(darkRedPrefab) as GameObject;
                star.name = "red_star_pic" + i;
            }
            else
            {
                break;
            }
            star.transform.parent = starPrefab.transform.parent;
            star.transform.localScale = new Vector3(1f, 1f, 1f);
            star.transform.position = starPrefab.transform.position + (i - 5) * diff;
            star.SetActive(true);
        }

		//炮的图片
		NGuiHelper.ChangeIconByLookID(transform.Find("diyulingzhu/items/ScrollView/item/huopao/huopai_bg").GetComponent<UISprite>(), name.LookID);
		
		//炮的属性信息
		BattleMember bm = new BattleMember();
		bm.RoleID = cannon.id;
		bm.Star = cannon.Star;
		bm.Level = cannon.level;
		BattleCannon battleCannon = new BattleCannon(0, name.ID, bm, null);

		// ShowPropertyType needs at least four entries, because indexes 0 to 3 are read.
		tbl_AttrIndexInfo attr = GameData.GetAttrIndexInfoByID(cannonUIInfo.ShowPropertyType[0]);
		// attr1 is the template row inside the prefab and is filled first. attr2 to attr6 are
		// cloned from it afterwards, so they inherit its label settings and fonts and only
		// override the text. Row k is placed at attr1 + k * dy, where dy is the y gap from attr1
		// to the pos marker. Example: attr1 at y = 0 and pos at y = -40 put the rows at 0, -40,
		// ..., -200.
		GameObject attr1 = transform.Find("diyulingzhu/items/ScrollView/item/shuxing/shengmingshangxian").gameObject;
        attr1.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr1.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        // Set only on the template; the clones keep it because Instantiate copies the label
        // component with its settings.
        attr1.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        attr1.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = attr.Name;
        attr1.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr1.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        attr1.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = ((int)battleCannon.GetValue((ObjectFields)attr.Index)).ToString();
        NGuiHelper.NGuiRebindFont(attr1.transform, "Fonts/FZHTJW");

		attr = GameData.GetAttrIndexInfoByID(cannonUIInfo.ShowPropertyType[1]);
		GameObject attr2 = Instantiate(attr1) as GameObject;
        attr2.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr2.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr2.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = attr.Name;
        attr2.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr2.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr2.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = ((int)battleCannon.GetValue((ObjectFields)attr.Index)).ToString();
        attr2.transform.parent = attr1.transform.parent;
        attr2.transform.localScale = new Vector3(1f, 1f, 1f);
        attr2.transform.localPosition = attr1.transform.localPosition + new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/shuxing/pos").localPosition - attr1.transform.localPosition).y, 0);
        NGuiHelper.NGuiRebindFont(attr2.transform, "Fonts/FZHTJW");

		attr = GameData.GetAttrIndexInfoByID(cannonUIInfo.ShowPropertyType[2]);
		GameObject attr3 = Instantiate(attr1) as GameObject;
        attr3.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr3.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr3.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = attr.Name;
        attr3.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr3.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr3.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = ((int)battleCannon.GetValue((ObjectFields)attr.Index)).ToString();
        attr3.transform.parent = attr1.transform.parent;
        attr3.transform.localScale = new Vector3(1f, 1f, 1f);
        attr3.transform.localPosition = attr1.transform.localPosition + 2 * new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/shuxing/pos").localPosition - attr1.transform.localPosition).y, 0);
        NGuiHelper.NGuiRebindFont(attr3.transform, "Fonts/FZHTJW");

		attr = GameData.GetAttrIndexInfoByID(cannonUIInfo.ShowPropertyType[3]);
		GameObject attr4 = Instantiate(attr1) as GameObject;
        attr4.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr4.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr4.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = attr.Name;
        attr4.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr4.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr4.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = ((int)battleCannon.GetValue((ObjectFields)attr.Index)).ToString();
        attr4.transform.parent = attr1.transform.parent;
        attr4.transform.localScale = new Vector3(1f, 1f, 1f);
        attr4.transform.localPosition = attr1.transform.localPosition + 3 * new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/shuxing/pos").localPosition - attr1.transform.localPosition).y, 0);
        NGuiHelper.NGuiRebindFont(attr4.transform, "Fonts/FZHTJW");

		// Rows 5 and 6 do not come from the attribute table: they pair localized captions with
		// cannonUIInfo.ActionCD and cannonUIInfo.AttackRange.
		GameObject attr5 = Instantiate(attr1) as GameObject;
        attr5.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr5.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr5.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonDetail", "Interval");
        attr5.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr5.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr5.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = cannonUIInfo.ActionCD.ToString();
        attr5.transform.parent = attr1.transform.parent;
        attr5.transform.localScale = new Vector3(1f, 1f, 1f);
        attr5.transform.localPosition = attr1.transform.localPosition + 4 * new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/shuxing/pos").localPosition - attr1.transform.localPosition).y, 0);
        NGuiHelper.NGuiRebindFont(attr5.transform, "Fonts/FZHTJW");

		GameObject attr6 = Instantiate(attr1) as GameObject;
        attr6.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr6.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		attr6.transform.Find("shengmingshangxian_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonDetail", "AtkRange");
        attr6.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        attr6.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        // Only this row's value label resizes freely, because its text is a table string rather
        // than a number.
        attr6.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
		attr6.transform.Find("shengmingshangxian_shuzi").GetComponent<UILabel>().text = cannonUIInfo.AttackRange;
        attr6.transform.parent = attr1.transform.parent;
        attr6.transform.localScale = new Vector3(1f, 1f, 1f);
        attr6.transform.localPosition = attr1.transform.localPosition + 5 * new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/shuxing/pos").localPosition - attr1.transform.localPosition).y, 0);
        NGuiHelper.NGuiRebindFont(attr6.transform, "Fonts/FZHTJW");

		//技能们
		GameObject skill = transform.Find("diyulingzhu/items/ScrollView/item/jineng/jinengxiangxi").gameObject;
		if (detail.SkillID[0] > 0) {
			NGuiHelper.ChangeSkillIconByID(skill.transform.Find("jineng_icon").GetComponent<UISprite>(), detail.SkillID[0]);
			List<int[]> skillIDList = SkillWrapper.GetCannonSkills(name.ID);
			int level = 0;
			// The level is the 1-based index of the first GetCannonSkills entry whose first
			// element matches the skill id and whose SkillOpen entry at the same index is <=
			// cannon.level. It stays 0 if no entry matches or the skill is still locked. Example:
			// entries [101..] and [102..], SkillID 102, SkillOpen[1] = 10 and cannon.level 12 give
			// level 2. At cannon.level 8 it stays 0. SkillOpen must have at least as many entries
			// as the list.
			for (int i = 0; i < skillIDList.Count; ++i) {
				if (skillIDList[i][0] == detail.SkillID[0] && name.SkillOpen[i] <= cannon.level) {
					level = i + 1;
					break;
				}
			}
			// Both markers are hidden first and then exactly one is shown, so a clone never
			// carries the template's earlier state.
			skill.transform.Find("weijihuo").gameObject.SetActive(false);
            skill.transform.Find("yiijihuo").gameObject.SetActive(false);
			if (level > 0) {
				skill.transform.Find("yiijihuo").gameObject.SetActive(true);
				// A lit skill shows yiijihuo at full colour; a locked one shows weijihuo and a
				// half-grey icon.
				skill.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
			} else {
				skill.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
				skill.transform.Find("weijihuo").gameObject.SetActive(true);
			}
            
            // This font is bound to the whole entry first, and the description is then rebound to
            // a different font. Reversing the order would leave the description in this font.
            NGuiHelper.NGuiRebindFont(skill.transform, "Fonts/FZYHJT");
			skill.transform.Find("jinengshuoming").GetComponent<UILabel>().pivot = UIWidget.Pivot.TopLeft;
			skill.transform.Find("jinengshuoming").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
            skill.transform.Find("jinengshuoming").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			skill.transform.Find("jinengshuoming").GetComponent<UILabel>().color = new Color(1f, 1f, 1f); 
			skill.transform.Find("jinengshuoming").GetComponent<UILabel>().text = detail.SkillTips[0];
            NGuiHelper.NGuiRebindFont(skill.transform.Find("jinengshuoming"), "Fonts/FZHTJW");
		}
	
		// Same steps as the first skill, on a clone placed one pos-step below the template.
		if (detail.SkillID[1] > 0) {
			GameObject skill2 = Instantiate(skill) as GameObject;
			NGuiHelper.ChangeSkillIconByID(skill2.transform.Find("jineng_icon").GetComponent<UISprite>(), detail.SkillID[1]);

			List<int[]> skillIDList = SkillWrapper.GetCannonSkills(name.ID);
			int level = 0;
			for (int i = 0; i < skillIDList.Count; ++i) {
				if (skillIDList[i][0] == detail.SkillID[1] && name.SkillOpen[i] <= cannon.level) {
					level = i + 1;
					break;
				}
			}
			skill2.transform.Find("weijihuo").gameObject.SetActive(false);
            skill2.transform.Find("yiijihuo").gameObject.SetActive(false);
			if (level > 0) {
				skill2.transform.Find("yiijihuo").gameObject.SetActive(true);
				skill2.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);;
			} else {
				skill2.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);;
				skill2.transform.Find("weijihuo").gameObject.SetActive(true);
			}
            NGuiHelper.NGuiRebindFont(skill2.transform, "Fonts/FZYHJT");
			skill2.transform.Find("jinengshuoming").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			skill2.transform.Find("jinengshuoming").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
            skill2.transform.Find("jinengshuoming").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			skill2.transform.Find("jinengshuoming").GetComponent<UILabel>().color = new Color(1f, 1f, 1f); 
			skill2.transform.Find("jinengshuoming").GetComponent<UILabel>().text = detail.SkillTips[1];
            NGuiHelper.NGuiRebindFont(skill2.transform.Find("jinengshuoming"), "Fonts/FZHTJW");
            skill2.transform.parent = skill.transform.parent;
            skill2.transform.localScale = new Vector3(1f, 1f, 1f);
            skill2.transform.localPosition = skill.transform.localPosition + new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/jineng/pos").localPosition - skill.transform.localPosition).y, 0);
		} 

		// Third skill, placed two pos-steps below the template.
		if (detail.SkillID[2] > 0) {
			GameObject skill3 = Instantiate(skill) as GameObject;
			NGuiHelper.ChangeSkillIconByID(skill3.transform.Find("jineng_icon").GetComponent<UISprite>(), detail.SkillID[2]);
			List<int[]> skillIDList = SkillWrapper.GetCannonSkills(name.ID);
			int level = 0;
			for (int i = 0; i < skillIDList.Count; ++i) {
				if (skillIDList[i][0] == detail.SkillID[2] && name.SkillOpen[i] <= cannon.level) {
					level = i + 1;
					break;
				}
			}
			skill3.transform.Find("weijihuo").gameObject.SetActive(false);
            skill3.transform.Find("yiijihuo").gameObject.SetActive(false);
			if (level > 0) {
				skill3.transform.Find("yiijihuo").gameObject.SetActive(true);
				skill3.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
			} else {
				skill3.transform.Find("jineng_icon").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
				skill3.transform.Find("weijihuo").gameObject.SetActive(true);
			}

            NGuiHelper.NGuiRebindFont(skill3.transform, "Fonts/FZYHJT");
			skill3.transform.Find("jinengshuoming").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			skill3.transform.Find("jinengshuoming").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
            skill3.transform.Find("jinengshuoming").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			skill3.transform.Find("jinengshuoming").GetComponent<UILabel>().color = new Color(1f, 1f, 1f); 
			skill3.transform.Find("jinengshuoming").GetComponent<UILabel>().text = detail.SkillTips[2];
            NGuiHelper.NGuiRebindFont(skill3.transform.Find("jinengshuoming"), "Fonts/FZHTJW");
            skill3.transform.parent = skill.transform.parent;
            skill3.transform.localScale = new Vector3(1f, 1f, 1f);
            skill3.transform.localPosition = skill.transform.localPosition + 2 * new Vector3(0, (transform.Find("diyulingzhu/items/ScrollView/item/jineng/pos").localPosition - skill.transform.localPosition).y, 0);
		}
        // The story label grows downward from its top-left pivot to fit detail.Story, with the
        // same label setup the skill descriptions use.
        transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
        transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming").GetComponent<UILabel>().pivot = UIWidget.Pivot.TopLeft;
        transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
        transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming").GetComponent<UILabel>().text = detail.Story;
        NGuiHelper.NGuiRebindFont(transform.Find("diyulingzhu/items/ScrollView/item/shuoming/shuoming"), "Fonts/FZHTJW");
	}
}
