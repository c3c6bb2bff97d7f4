/*
 * Shows a detail popup for either an equipped item or a badge. Awake caches the widgets, lays out
 * the six description labels and routes all three buttons to OnClick. The opener then calls InitUI
 * for equipment or BadgeInitData for a badge, and each records m_OpenType and m_EquipIndex.
 * OnClick reads those two fields to decide whether strengthen opens the equipment power-up screen
 * or the badge improvement screen, and whether change opens the badge bag. The back button and
 * escape key close the popup through returnBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EquipDetail : MonoBehaviour
{
	GameObject 	m_BtnBack;
	/// <summary>
	/// Six description slots filled in Awake in pairs; slot 2 is the same jichushuxing label Awake
	/// pivots as uiEquipName, and both init methods reuse it for the item's table description.
	/// </summary>
	UILabel[]	m_uiLabelEquipPropertyDes = new UILabel[6];
	UISprite	m_SprEquipIcon;
    UISprite m_SprEquipIconFrame;
	GameObject 	m_BtnChange;
	GameObject 	m_BtnStrengthen;
    UILabel m_uiLabelChange;
    UILabel m_uiLabelStrengthen;
	UILabel 	m_uiLabelEquipName;
	UILabel 	m_uiLabelEquipLevel;
	UILabel		m_uiLabelEquipProperty;
	UILabel		m_uiLabelEquipEnchanting;
	GameObject 	m_StarGroup;

	/// <summary>
	/// Index of the equipment or badge shown; OnClick passes it to the power-up and badge
	/// improvement screens, so InitUI or BadgeInitData must set it before any button is used.
	/// </summary>
	int			m_EquipIndex;

	int			m_HeroId;
	/// <summary>
	/// 1 after InitUI, 2 after BadgeInitData; OnClick treats any value other than 1 as the badge
	/// case.
	/// </summary>
	int			m_OpenType;

	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject);
		m_BtnBack					= transform.Find("zhuangbeixiangxi/guanbi").gameObject;
		m_SprEquipIcon				= transform.Find("zhuangbeixiangxi/zhuangbei_icon").GetComponent<UISprite>();
		m_SprEquipIconFrame			= transform.Find("zhuangbeixiangxi/zhuangbeikuang").GetComponent<UISprite>();
		UILabel 	uiEquipName		= transform.Find("zhuangbeixiangxi/jichushuxing").GetComponent<UILabel>();
		uiEquipName.pivot	= UIWidget.Pivot.TopLeft;

		m_BtnChange					= transform.Find("zhuangbeixiangxi/genghuananiu/genghuan").gameObject;
        m_BtnStrengthen             = transform.Find("zhuangbeixiangxi/zhangbeoianniu/quqianghua").gameObject;
        m_uiLabelChange				= transform.Find("zhuangbeixiangxi/genghuananiu/genghuan_wenzi").GetComponent<UILabel>();
		m_uiLabelStrengthen			= transform.Find("zhuangbeixiangxi/zhangbeoianniu/quqianghua_wenzi").GetComponent<UILabel>();

        m_uiLabelStrengthen.text    = GameData.GetLocalText("UI_EquipDetail", "goEnhance");
        m_uiLabelStrengthen.alignment = NGUIText.Alignment.Center;
        m_uiLabelStrengthen.pivot = UIWidget.Pivot.Center;
        m_uiLabelStrengthen.overflowMethod = UILabel.Overflow.ResizeFreely;

        NGuiHelper.SetLabelFont(m_uiLabelChange, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelStrengthen, 2, Color.black, "FZHTJW");

		m_uiLabelEquipName			= transform.Find("zhuangbeixiangxi/zhuangbeiming").GetComponent<UILabel>();
        SetUILabel(m_uiLabelEquipName);
		m_StarGroup					= transform.Find("zhuangbeixiangxi/star").gameObject;
		m_StarGroup.SetActive(false);
		m_uiLabelEquipLevel			= transform.Find("zhuangbeixiangxi/duangzhaodengj").GetComponent<UILabel>();
        SetUILabel(m_uiLabelEquipLevel);
		m_uiLabelEquipProperty		= transform.Find("zhuangbeixiangxi/zhuangbeishuxing").GetComponent<UILabel>();
		m_uiLabelEquipEnchanting	= transform.Find("zhuangbeixiangxi/fumo").GetComponent<UILabel>();
        m_uiLabelEquipEnchanting.overflowMethod     = UILabel.Overflow.ResizeFreely;

		m_uiLabelEquipPropertyDes[0]= transform.Find("zhuangbeixiangxi/fumoshuxingming").GetComponent<UILabel>();
		m_uiLabelEquipPropertyDes[1]= transform.Find("zhuangbeixiangxi/fumoshuxingming1").GetComponent<UILabel>();

		m_uiLabelEquipPropertyDes[2]= transform.Find("zhuangbeixiangxi/jichushuxing").GetComponent<UILabel>();
		m_uiLabelEquipPropertyDes[3]= transform.Find("zhuangbeixiangxi/jichushuxing1").GetComponent<UILabel>();

		m_uiLabelEquipPropertyDes[4]= transform.Find("zhuangbeixiangxi/jichushuxingxi").GetComponent<UILabel>();
		m_uiLabelEquipPropertyDes[5]= transform.Find("zhuangbeixiangxi/jichushuxingxi1").GetComponent<UILabel>();
		for (int i = 0; i < m_uiLabelEquipPropertyDes.Length; ++i)
		{
            SetUILabel(m_uiLabelEquipPropertyDes[i]);
			Vector3 pos = m_uiLabelEquipPropertyDes[i].transform.localPosition;
            // Each slot keeps its own height but moves to slot 0's x, so all six share one left
            // edge under the left alignment SetUILabel gives them.
            m_uiLabelEquipPropertyDes[i].transform.localPosition = new Vector3(m_uiLabelEquipPropertyDes[0].transform.localPosition.x, pos.y, pos.z);
		}

		transform.Find("zhuangbeixiangxi/zhuangbeimingcheng").gameObject.SetActive(false);

		UIEventListener.Get (m_BtnBack).onClick 		= OnClick;
		UIEventListener.Get (m_BtnChange).onClick 		= OnClick;
		UIEventListener.Get (m_BtnStrengthen).onClick 	= OnClick;

        SetUILabel(m_uiLabelEquipProperty);
        m_uiLabelEquipProperty.text                     = GameData.GetLocalText("UI_EquipDetail", "base");
        m_uiLabelEquipEnchanting.text                   = GameData.GetLocalText("UI_EquipDetail", "potential");
		m_uiLabelEquipProperty.transform.localPosition 	+= new Vector3 (0, -1, 0);
		m_uiLabelEquipEnchanting.transform.localPosition 	+= new Vector3 (0, -1, 0);

		transform.Find("zhuangbeixiangxi/wenzhang_icon").gameObject.SetActive(false);
		transform.Find("zhuangbeixiangxi/jieshao").gameObject.SetActive(false);

		GameObject diObj = transform.Find("zhuangbeixiangxi/zhuangbeixiangxi_di").gameObject;
		UISprite diSpr = diObj.GetComponent<UISprite>();
		// Gives the backdrop a collider the size of its sprite, so the panel body has a collider
		// for NGUI's event raycasts.
		BoxCollider bc = diObj.AddComponent<BoxCollider>();
        bc.size = new Vector3(diSpr.width, diSpr.height);

        UICommon.SetUILayerCurtain(gameObject);
	}

    void Start()
    {
    }

    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.TopLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

	public static List<string> GetResName()
	{
		return new List<string>{ "Hero/UI_EquipDetail" } ;
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_EquipDetail>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	/// <summary>
	/// Draws a five-slot star row by cloning the templates: slot i gets a filled star when i &lt;
	/// starnum and a background star otherwise, placed i offsets right of star_pic. For starnum 3,
	/// slots 0 to 2 are filled and 3 and 4 empty; starnum 0 returns before cloning, leaving the row
	/// blank.
	/// </summary>
	void setStar(GameObject stargroup, int starnum)
	{
		GameObject star = stargroup.transform.Find("star_pic").gameObject;
		GameObject starbg = stargroup.transform.Find("star_bg_pic").gameObject;

		// The templates stay hidden; only the clones made below are shown.
		star.SetActive(false);
		starbg.SetActive(false);

		//星星与位置的差值
		Vector3 starPosOffset = new Vector3(stargroup.transform.Find("star_pos").localPosition.x - 
			stargroup.transform.Find("star_pic").localPosition.x, 0, 0);

		if (starnum == 0) return;
		for(int i = 0; i < 5; ++i)
		{
			GameObject v_star = null;
			if (i < starnum)
			{
				v_star = GameObject.Instantiate(star);
			}
			else
			{
				v_star = GameObject.Instantiate(starbg);
			}

			// Clones are parented beside the template with scale reset to 1, so their position is
			// measured in the same space as star_pic.
			v_star.transform.parent = star.transform.parent;
            v_star.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            v_star.transform.localPosition = star.transform.localPosition + i * starPosOffset;
            v_star.name = "star_" + i;
            v_star.SetActive(true);
		}
	}

	public void InitUI(int heroId, int equipIndex)
	{
		m_OpenType		= 1;
		m_EquipIndex	= equipIndex;
		m_HeroId 		= heroId;
        if (m_HeroId == -1)
        {
            m_BtnChange.transform.parent.gameObject.SetActive(false);
        }

        // Moves the strengthen button 80 units left each time InitUI runs.
        m_BtnStrengthen.transform.parent.localPosition += new Vector3(-80, 0, 0);
		NTM_Equipment v_equip = EquipWrapper.GetPlayerEquipByIndex(equipIndex);

		List<string> equipProperty = EquipWrapper.GetEquipBaseDescription(equipIndex);
		tbl_EquipInfo v_equipinfo = EquipWrapper.FindEquipInfo(v_equip.id);
        NGuiHelper.ChangeIconByID(m_SprEquipIcon, v_equip.id);
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_SprEquipIconFrame, v_equipinfo.Rare);
		m_uiLabelEquipName.text		= v_equipinfo.Name;
		m_uiLabelEquipLevel.text	= GameData.GetLocalText("UI_EquipDetail", "equipLevel") + v_equip.level;
		m_StarGroup.SetActive (true);
		setStar(m_StarGroup, v_equip.Star);
		// All six slots are cleared first so slots without a property line show nothing.
		for(int i = 0; i < m_uiLabelEquipPropertyDes.Length; ++i)
		{
			m_uiLabelEquipPropertyDes[i].text = string.Empty;
		}

		// Property line i goes to slot i; ring and necklace values get a % suffix, so a line "12"
		// shows as "12%".
		for(int i = 0; i < equipProperty.Count; ++i)
		{
			m_uiLabelEquipPropertyDes[i].text = (v_equipinfo.Type == (int)EquipType.Ring || v_equipinfo.Type == (int)EquipType.Necklace) ? equipProperty[i] + "%" : equipProperty[i];
		}

		// Slot 2 is then overwritten with the table description at a width of 265, whatever
		// property line it held.
		m_uiLabelEquipPropertyDes[2].text 	= v_equipinfo.Description;
		m_uiLabelEquipPropertyDes[2].width 	= 265;
		
        NGuiHelper.SetLabelFont(m_uiLabelEquipProperty, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelEquipEnchanting, 2, Color.black, "FZHTJW");

        // The change button group is hidden for every equipment view, whatever heroId was.
        transform.Find("zhuangbeixiangxi/genghuananiu").gameObject.SetActive(false);
	}

	public void BadgeInitData(int Index)
	{
		m_OpenType 		= 2;
		m_EquipIndex	= Index;
		NTM_Badge v_badge = SkillWrapper.GetBadgeByIndex(Index);
		tbl_BadgeInfo v_badgeInfo = GameData.GetBadgeInfoByID(v_badge.id);

		// Every slot is hidden, and only slots 0 (attributes) and 2 (display text) are turned back
		// on below.
		for(int i = 0; i < m_uiLabelEquipPropertyDes.Length; ++i)
		{
			m_uiLabelEquipPropertyDes[i].gameObject.SetActive(false);
		}

		m_uiLabelEquipProperty.text	= GameData.GetLocalText("UI_EquipDetail", "property");
        m_uiLabelEquipProperty.pivot = UIWidget.Pivot.Left;
        NGuiHelper.SetLabelFont(m_uiLabelEquipProperty, 2, Color.black, "FZHTJW");
        m_uiLabelEquipPropertyDes[0].gameObject.SetActive(true);
		m_uiLabelEquipEnchanting.text		= GameData.GetLocalText("UI_EquipDetail", "itemDetail");
        NGuiHelper.SetLabelFont(m_uiLabelEquipEnchanting, 2, Color.black, "FZHTJW");
		m_uiLabelEquipPropertyDes[2].gameObject.SetActive(true);
        // Slot 2 is 230 wide and grows downward as the badge text wraps.
        m_uiLabelEquipPropertyDes[2].SetDimensions(230, 40);
        m_uiLabelEquipPropertyDes[2].overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelEquipPropertyDes[2].text = v_badgeInfo.Display[0];
        // Slot 0 lists the badge's attributes at its level and break, as the badge bag shows them:
        // these ids are stored in hundredths and shown as a percentage, the rest as whole numbers.
        // A negative Property2 means the badge has a single attribute.
        float[] v_attrs = SkillWrapper.GetBadgeAttrByIDLvBreak(v_badge.id, v_badge.level, v_badge.Break);
        int[] v_props = { v_badgeInfo.Property1, v_badgeInfo.Property2 };
        m_uiLabelEquipPropertyDes[0].text = string.Empty;
        // The loop stops at the first negative id, so props {7, -1} give one line. A percent
        // attribute is divided by 100, so 1250 shows as 12.5%; any other is truncated, so 37.9
        // shows as 37.
        for (int i = 0; i < v_props.Length && v_props[i] >= 0; ++i)
        {
            bool v_percent = v_props[i] == 5 || v_props[i] == 6 || v_props[i] == 3 || v_props[i] == 8 || v_props[i] == 13 || v_props[i] == 16 || v_props[i] == 9 || v_props[i] == 11 || v_props[i] == 12;
            m_uiLabelEquipPropertyDes[0].text += (i > 0 ? "\n" : string.Empty) + GameData.GetAttrIndexInfoByID(v_props[i]).Name + (v_percent ? v_attrs[i] / 100f + "%" : ((int)v_attrs[i]).ToString());
        }
        NGuiHelper.ChangeIconByID(m_SprEquipIcon, v_badge.id);
        // The badge icon is shrunk to 0.85 and centred on the rarity frame.
        m_SprEquipIcon.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        m_SprEquipIcon.transform.localPosition = m_SprEquipIconFrame.transform.localPosition;
		
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_SprEquipIconFrame, v_badgeInfo.Rare);

		m_uiLabelEquipName.text 	= v_badgeInfo.Name;
		m_uiLabelEquipLevel.text	= GameData.GetLocalText("UI_EquipDetail", "lv") + v_badge.level;
	}

	void returnBack()
	{
		UIManager.DestroyUIEquipDetailUI();
	}

    void Update()
    {
        // Registered again on every frame while the popup exists, so escape closes it through
        // returnBack.
        UIManager.SetEscapeCallback<UI_EquipDetail>(delegate() { returnBack(); });
    }

	void OnClick(GameObject obj)
	{
		if (obj == m_BtnBack) 
		{
			returnBack();		
		}
		else if(obj == m_BtnChange)
		{
			if (m_OpenType == 1)
			{

			}
			else
			{
				// Badge change: once the badge bag's resources load, the bag opens in unequip mode
				// for all badge types, the badge set screen is recorded as the one to return to
				// and closed, and this popup closes.
				StartCoroutine(UICommon.LoadUIRes(UI_BadgeBag.GetResName(), delegate()
                {
					UIManager.GetBadgeBag().InitData(BadgeOpenType.UnEquip, BadgeType.All);
					UIManager.AddLastUI<UI_BadgeSet>();
					UIManager.DestroyBadgeSet();
					UIManager.DestroyUIEquipDetailUI();
				}));
			}
		}
		else if(obj == m_BtnStrengthen)
		{
			if (m_OpenType == 1)
			{

				// Equipment strengthen: after the power-up resources load, its first tab is
				// selected and it opens for m_EquipIndex before this popup closes.
				StartCoroutine(UICommon.LoadUIRes(UI_EquipPowerUp.GetResName(), delegate()
                {
					UI_EquipPowerUp.m_BtnIndex = 0;
					UIManager.GetEquipPowerUP().initData(m_EquipIndex);
					UIManager.DestroyUIEquipDetailUI();
				}));
			}
			else
			{
				NTM_Badge v_badge = SkillWrapper.GetBadgeByIndex(m_EquipIndex);
				// Badges below GameConfig.maxBadgeLv open the improvement screen; a badge at the
				// cap gets the badgeMax hint and the popup stays open.
				if (v_badge.level < GameConfig.maxBadgeLv)
				{
					StartCoroutine(UICommon.LoadUIRes(UI_BadgeImprovedRight.GetResName(), delegate()
                    {
                        UIManager.GetBadgeImprovedRight().InitData(m_EquipIndex, 2);
                        UIManager.AddLastUI<UI_BadgeSet>();
                        UIManager.DestroyBadgeSet();
						UIManager.DestroyUIEquipDetailUI();
					}));
				}
				else
				{
					UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_EquipDetail", "badgeMax"));
				}
			}
		}
	}
}
