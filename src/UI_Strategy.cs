/*
 * Shows a scrolling strategy page for one hero with name, icon, frame, role text, skills, abnormal
 * states and story. Awake caches the section objects, applies one font and sets labels to grow
 * downward from their top-left corner. InitData fills in the text and stacks each section below
 * the bottom edge of the previous section's last label, then records how far the content can
 * scroll. Update uses that distance to move a scroll indicator and re-registers the escape-key
 * handler. Both the back button and escape lead to returnBack, and OnDestroy unregisters the page
 * and releases the asset named by GetResName.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_Strategy : MonoBehaviour {
	private GameObject m_BtnBack = null;
	private UISprite m_SprBar = null;
	private float m_uiScrvMaxOffset = 0f;
	private UIScrollView m_uiScrv = null;
	private GameObject m_RoleObj = null;
	private GameObject m_SkillObj = null;
	private GameObject m_StateObj = null;
	private GameObject m_StoryObj = null;

	private UILabel m_uiLabelName = null;		//英雄名称
	private UILabel m_uiLabelStoryName = null;	//英雄故事后的名称
	private UISprite m_SprIcon = null;			//英雄图标
	private UISprite m_SprFrame = null;			//英雄边框

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake ()
	{
		UICommon.ScreenAutoFit(this.gameObject);
		UIManager.GrayShade(-1, gameObject);
		m_BtnBack = transform.Find("back").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		m_SprBar = transform.Find("bar/bar").GetComponent<UISprite>();

		m_uiScrv = transform.Find("diyulingzhu/items/ScrollView").GetComponent<UIScrollView>();
		m_uiScrv.movement = UIScrollView.Movement.Vertical;
		m_RoleObj = transform.Find("diyulingzhu/items/ScrollView/jiaoseshouming/role").gameObject;
		m_SkillObj = transform.Find("diyulingzhu/items/ScrollView/jiaoseshouming/skill").gameObject;
		m_StateObj = transform.Find("diyulingzhu/items/ScrollView/jiaoseshouming/state").gameObject;
		m_StoryObj = transform.Find("diyulingzhu/items/ScrollView/jiaoseshouming/story").gameObject;

		// One font is loaded here and shared by the three section tags and the hero name label.
		var stxtFont = ResourceMgr.GetRes<Font>("Fonts/FZHTJW",true);
		m_RoleObj.transform.Find("role_tag").GetComponent<UILabel>().trueTypeFont = stxtFont;
		m_SkillObj.transform.Find("skill_tag").GetComponent<UILabel>().trueTypeFont = stxtFont;
		m_StoryObj.transform.Find("story_tag").GetComponent<UILabel>().trueTypeFont = stxtFont;

		// Each description label uses a top-left pivot and grows in height with its text. InitData
		// depends on this to measure where each section ends.
		SetUILabel(m_RoleObj.transform.Find("role_des").GetComponent<UILabel>());
		SetUILabel(m_SkillObj.transform.Find("skill/skill_des").GetComponent<UILabel>());
		SetUILabel(m_StateObj.transform.Find("state/state_des").GetComponent<UILabel>());
		SetUILabel(m_StoryObj.transform.Find("story_des").GetComponent<UILabel>());

		m_uiLabelName = transform.Find("diyulingzhu/hero/name").GetComponent<UILabel>();
		m_uiLabelName.trueTypeFont = stxtFont;
		m_uiLabelName.overflowMethod = UILabel.Overflow.ResizeFreely;

		m_uiLabelStoryName = m_StoryObj.transform.Find("name").GetComponent<UILabel>();
		m_uiLabelStoryName.pivot = UIWidget.Pivot.Left;
		m_uiLabelStoryName.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_uiLabelStoryName.alignment = NGUIText.Alignment.Left;
		// The story name label stays hidden, even though InitData still sets its text.
		m_uiLabelStoryName.gameObject.SetActive(false);
		m_SprIcon = transform.Find("diyulingzhu/hero/icon").GetComponent<UISprite>();
		m_SprFrame = transform.Find("diyulingzhu/hero/frame").GetComponent<UISprite>();
		
		UICommon.SetUILayerCurtain(this.gameObject);
		transform.Find("diyulingzhu/airenhuopao").gameObject.SetActive(false);
	}

    /// <summary>
    /// Sets the U ILabel.
    /// </summary>
    /// <param name="uiLabel">U of ILabel</param>
	private void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		uiLabel.pivot = UIWidget.Pivot.TopLeft;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	// Use this for initialization
	void Start ()
	{
		UIManager.SetDepth(m_uiScrv.gameObject);
	}

	void returnBack()
	{
		UIManager.DestroyStrategy();
	}

	// Update is called once per frame
	void Update ()
	{
		//点击手机返回键关闭界面
		UIManager.SetEscapeCallback<UI_Strategy>(()=>{
			returnBack();
		});

		// This block only runs once InitData has set a positive maximum. Scrolling down the clip
		// offset y becomes negative, so it is negated, divided by the maximum and clamped to 0–1.
		// The indicator then moves from y = 224 down to 224 − 449 = −225. For example, a clip
		// offset y of −100 with a maximum of 400 gives 0.25, which places the indicator at 111.75.
		if(m_uiScrvMaxOffset > 0f)
		{
			float Offset = (Mathf.Max(0f, Mathf.Min(-m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset, 1f)));
			m_SprBar.transform.localPosition = new Vector3(0f, 224f- 449f * Offset, 0f);
		}
	}

    /// <summary>
    /// Creates the object.
    /// </summary>
    /// <returns>The object.</returns>
    /// <param name="obj">Object.</param>
	private GameObject createObj(GameObject obj)
	{
		// Clones the template under the same parent with unit scale and makes the clone active.
		// The template itself is left unchanged and inactive.
		GameObject tempObj = GameObject.Instantiate(obj);
		tempObj.transform.parent = obj.transform.parent;
		tempObj.transform.localScale = new Vector3(1f, 1f, 1f);
		tempObj.SetActive(true);
		
		return tempObj;
	}

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="heroId">Hero identifier.</param>
	public void InitData (int heroId)
	{
        tbl_HeroStrategyInfo info = HeroWrapper.GetHeroStrategyInfoByID(heroId);

	    #region Base
        tbl_HeroInfo data = HeroWrapper.FindHeroInfo(heroId);
        // Identity 0 shows the player's own nickname. Any other value shows "Nickname·Name".
        if (data.Identity == 0)
        {
            m_uiLabelName.text = PlayerData.NickName;
        }
        else
        {
            m_uiLabelName.text = data.Nickname + "·" + data.Name;
        }

		NGuiHelper.ChangeIconByID(m_SprIcon, heroId);
        NTM_Hero ownedHero = HeroWrapper.GetHeroByID(heroId);
        // A hero the player does not own gets the rarity-0 frame.
        if (ownedHero == null)
		{
			NGuiHelper.ChangeHeroSmallFrameByRare(m_SprFrame, 0);
		}
		else 
		{
            NGuiHelper.ChangeHeroSmallFrameByRare(m_SprFrame, HeroWrapper.GetHeroByID(heroId).Rare);
		}
		#endregion

        #region 被召唤师
        UILabel roleDes = m_RoleObj.transform.Find("role_des").GetComponent<UILabel>();
		roleDes.text = info.HeroTips;
		// Switching the pivot to Bottom moves the label's transform to its bottom edge while the
		// text stays where it is. Reading the position there gives the bottom of the role text for
		// placing the skill block. The pivot is then restored, and the block moves a further 65
		// down as a gap. The state and story sections use the same pattern.
		roleDes.pivot = UIWidget.Pivot.Bottom;
		m_SkillObj.transform.position = new Vector3(m_SkillObj.transform.position.x, roleDes.transform.position.y, 0f);
		roleDes.pivot = UIWidget.Pivot.TopLeft;
		m_SkillObj.transform.localPosition -= new Vector3(0f, 65f, 0f);
        // Ids above 60000 replace the role tag with the localized boss introduction text and let
        // the tag resize freely.
        if(heroId > 60000)
		{
			UILabel roleTag = m_RoleObj.transform.Find("role_tag").GetComponent<UILabel>();
			roleTag.pivot = UIWidget.Pivot.Left;
			roleTag.overflowMethod = UILabel.Overflow.ResizeFreely;
            roleTag.text = GameData.GetLocalText("UI_Strategy", "BossIntroduce");
		}
	    #endregion

        //技能
        #region 英雄技能
        GameObject skillObject = m_SkillObj.transform.Find("skill").gameObject;
		skillObject.SetActive(false);
		UILabel skillDes = null;
        List<GameObject> skillObjs = new List<GameObject>();
        // Entries of −1 are skipped. SkillTips is read with the same index, so it needs at least
        // as many entries as SkillID.
        for (int i = 0; i < info.SkillID.Length; i++)
        {
            if (info.SkillID[i] == -1)
                continue;

            GameObject skillItem = createObj(skillObject);
            UISprite skillIcon = skillItem.transform.Find("skill_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeSkillIconByID(skillIcon, info.SkillID[i]);
            skillDes = skillItem.transform.Find("skill_des").GetComponent<UILabel>();
            skillDes.pivot = UIWidget.Pivot.TopLeft;
            // NGUI colour markup shows the skill name in red brackets, and [-] ends the colour
            // before the tip text.
            skillDes.text = "[ee0000][" + SkillWrapper.FindSkillInfo(info.SkillID[i]).Name + "][-]" + info.SkillTips[i];
            skillDes.transform.localPosition = new Vector3(-152f, 22.5f, 0f);

            if (skillObjs.Count == 0)
            {
                skillItem.transform.localPosition = skillObject.transform.localPosition;
            }
            else
            {
                UILabel preSkillDes = skillObjs[skillObjs.Count - 1].transform.Find("skill_des").GetComponent<UILabel>();
                // Each skill sits below the previous one by the previous label's height plus 15,
                // with at least 55. For example, height 30 gives −45, so −55 is used, while height
                // 80 gives −95.
                float tempV = Mathf.Min(-preSkillDes.height - 15, -55);
                skillItem.transform.localPosition = skillObjs[skillObjs.Count - 1].transform.localPosition + new Vector3(0f, tempV, 0f);
            }

            skillObjs.Add(skillItem);
        }

		// When there are no skills, the hidden template's label is the anchor instead. The state
		// block then starts at least 100 below it. For example, height 50 gives −75, so −100 is
		// used.
		skillDes = (skillObjs.Count > 0 ? skillObjs[skillObjs.Count - 1] : skillObject).transform.Find("skill_des").GetComponent<UILabel>();
		float starOffset = Mathf.Min(-skillDes.height-25, -100);
		m_StateObj.transform.position = new Vector3(m_StateObj.transform.position.x, skillDes.transform.position.y, 0f);
		m_StateObj.transform.localPosition += new Vector3(0f, starOffset, 0f);
		GameObject stateObj = m_StateObj.transform.Find("state").gameObject;
		stateObj.SetActive(false);
		UILabel stateDes = null;
        List<GameObject> stateObjs = new List<GameObject>();
        for (int j = 0; j < info.StateID.Length; j++)
        {
            GameObject stateItem = createObj(stateObj);
            UISprite stateIcon = stateItem.transform.Find("state_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeAbnormalStateIconByID(stateIcon, info.StateID[j]);
            // StateTips is read as two entries per state: index 0 is the tag and index 1 is the
            // description.
            string[] hero_state = GameData.GetAbnormalStateInfo(info.StateID[j]).StateTips;
            UILabel stateTag = stateItem.transform.Find("state_tag").GetComponent<UILabel>();
            stateTag.text = hero_state[0];
            stateDes = stateItem.transform.Find("state_des").GetComponent<UILabel>();
            stateDes.text = hero_state[1];

            if (j == 0)
            {
                stateItem.transform.localPosition = stateObj.transform.localPosition;
            }
            else
            {
                // stateDes is pointed back at the previous item's description so its bottom edge
                // can be measured. Each new state then starts 20 below that edge.
                stateDes = stateObjs[j - 1].transform.Find("state_des").GetComponent<UILabel>();
                stateDes.pivot = UIWidget.Pivot.Bottom;
                stateItem.transform.position = new Vector3(stateObjs[j - 1].transform.position.x, stateDes.transform.position.y, 0f);
                stateDes.pivot = UIWidget.Pivot.TopLeft;
                stateItem.transform.localPosition -= new Vector3(0f, 20f, 0f);
            }

            stateObjs.Add(stateItem);
        }

		//故事
		stateDes = (stateObjs.Count > 0 ? stateObjs[stateObjs.Count - 1] : stateObj).transform.Find("state_des").GetComponent<UILabel>();
		stateDes.pivot = UIWidget.Pivot.Bottom;
		m_StoryObj.transform.position = new Vector3(m_StoryObj.transform.position.x, stateDes.transform.position.y, 0f);
		stateDes.pivot = UIWidget.Pivot.TopLeft;
		m_StoryObj.transform.localPosition -= new Vector3(0f, 56f, 0f);
		m_uiLabelStoryName.text = ResWrapper.GetName(info.ID, false);
		UILabel storyDes = m_StoryObj.transform.Find("story_des").GetComponent<UILabel>();
		storyDes.text = info.Story;
		storyDes.pivot = UIWidget.Pivot.Bottom;
		// With a Bottom pivot, the label's local y plus its parent's local y gives the content's
		// bottom edge in the scroll content's space. Whatever lies beyond 212 below becomes the
		// scroll range. For example, a bottom at −700 gives 488, and a bottom above −212 gives 0.
		m_uiScrvMaxOffset = Mathf.Max(0f, -(storyDes.transform.localPosition.y + storyDes.transform.parent.localPosition.y) - 212f);
		storyDes.pivot = UIWidget.Pivot.TopLeft;
        #endregion

        // Zero means the content fits without scrolling, so the indicator is hidden and Update
        // does not move it.
        if (m_uiScrvMaxOffset == 0f)
		{
			m_SprBar.transform.parent.gameObject.SetActive(false);
		}
		else 
		{
			m_SprBar.transform.parent.gameObject.SetActive(true);
		}
	}

    private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
	}

	void OnDestroy()
	{
		// Removes the page from UIManager's registry and releases the asset loaded for it under
		// GetResName's name.
		UIManager.RemoveDict<UI_Strategy>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	public static List<string> GetResName()
	{
		return new List<string>{
            "Hero/UI_Strategy"
		};
	}

}
