/*
 * Drives an NGUI panel that raises one piece of the player's equipment by one level, by several
 * levels at once, or evolves it into another item once it reaches its level cap.
 * initData(equipIndex) is the entry point: it tears down previously spawned cost slots, reads the
 * equipment and its table row, and picks one of three layouts (capped with no evolution,
 * evolution, or level-up), storing costs and material lists in fields. BtnClick checks those
 * stored values against the player's stock before sending a server request; a successful reply
 * plays an animation or opens a dialog and then resets the parent UI_EquipPowerUp. Ring and
 * necklace level up along a separate path that consumes exp items queued into four slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_EquipLevelUp : MonoBehaviour {

	GameObject m_BtnLevelUp;
    GameObject m_BtnOneKeyLevelUp;
    GameObject m_BtnRareUp;
    GameObject m_BtnAutoAdd;

    UILabel m_uiLabelEquipLevel;
    UILabel m_uiLabelToEquipLevel;

    UILabel m_uiLabelPro1Name;
    UILabel m_uiLabelPro1;
    UILabel m_uiLabelToPro1;
    GameObject m_Pro2;
    UILabel m_uiLabelPro2Name;
    UILabel m_uiLabelPro2;
    UILabel m_uiLabelToPro2;
    UILabel m_uiLabelCoin;
    UILabel m_PLayerCoin;

    Color m_CoinIconColor;

    UILabel m_uiLabelForgeLvLimitTips;

    /// <summary>
    /// Index of the shown equipment in the player's equipment list. Only initData sets it, and
    /// every later lookup and request is built from it.
    /// </summary>
    int m_EquipIndex;

    /// <summary>
    /// Equipment level captured by initData before any request. The level-up callbacks subtract it
    /// from the refreshed level to get how many levels were gained.
    /// </summary>
    int m_Level;

    /// <summary>
    /// Set in the level-up layout from GetEquipLvUpCost with the hero id. For ordinary equipment it
    /// is the coin price checked by both level-up buttons. For ring and necklace, refreshExpBar
    /// uses it as the exp needed to reach the next level.
    /// </summary>
    int m_Cost;

    /// <summary>
    /// Coin price of evolution, taken from EvoGold[1]. BtnClick compares it with PlayerData.Coin
    /// before EquipForge can run.
    /// </summary>
    int m_RareUpCost;

    /// <summary>
    /// Set when a level-up reply succeeds and cleared when the result has been applied. While it is
    /// set, a click on either level-up button returns at once instead of sending a second request.
    /// </summary>
    bool m_AimIsPlaying;

    /// <summary>
    /// Cost or exp slots cloned from the "iocn" template. initData destroys and clears them on each
    /// call so that repeated refreshes do not stack clones.
    /// </summary>
    List<GameObject> m_ItemsObj = new List<GameObject>();
    /// <summary>
    /// Ids of the exp items queued for a ring or necklace level-up, one entry per unit, so the same
    /// id can appear several times. RefreshEddExp draws them into the first slots and the level-up
    /// button sends them as an array. AutoAddExp fills at most four entries.
    /// </summary>
    public List<int> m_ExpItems = new List<int>();

    GameObject m_LvUpCostGroup;
    GameObject m_RareUpCostGroup;

    GameObject m_RareUpCostGold;

    GameObject m_ExpSlider;

    GameObject m_LvMaxTip;

    GameObject m_LvNotEnoughTip;

    /// <summary>
    /// Pixel width of the full exp bar. refreshExpBar scales it by the exp ratio, so a ratio of 0.5
    /// gives a 131-pixel bar.
    /// </summary>
    int m_SliderMaxWith = 262;

    /// <summary>
    /// Table type of the shown equipment. The Ring and Necklace values switch the balance label,
    /// the cost checks and the level-up path.
    /// </summary>
    int m_EquipType;

    /// <summary>
    /// Parallel lists of evolution materials: entry i of m_CostNums is the count required of entry
    /// i of m_CostItemIDs. BtnClick walks both before allowing evolution.
    /// </summary>
    List<int> m_CostItemIDs = new List<int>();
    List<int> m_CostNums = new List<int>();

    /// <summary>
    /// Base attribute values read by initData before any evolution request. Together with
    /// m_EquipIdOld they let the success dialog show old against new.
    /// </summary>
    List<float> m_BaseProOld;

    int m_EquipIdOld;

    // 标题
    UILabel m_LabTitle;
    /// <summary>
    /// These point at the same labels that Awake styles as lb2 and lb3. initData switches their
    /// text between level-up and evolution wording.
    /// </summary>
    UILabel m_LabTitle2;
    UILabel m_LabTitle3;

	/// <summary>
	/// Looks up every widget once by fixed hierarchy path, hooks all four buttons to BtnClick, and
	/// hides the optional rows and buttons, so initData only has to switch on what its layout
	/// needs. If a child is renamed in the prefab, the matching Find returns null and the chained
	/// member access throws.
	/// </summary>
	void Awake()
    {
        // The backdrop gets a BoxCollider the size of its sprite, because NGUI delivers touches
        // only to objects that have colliders.
        BoxCollider bc = transform.Find("zhuzhao/tujian_di").gameObject.AddComponent<BoxCollider>();
        bc.size = new Vector3(transform.Find("zhuzhao/tujian_di").GetComponent<UISprite>().width, transform.Find("zhuzhao/tujian_di").GetComponent<UISprite>().height);
        m_BtnLevelUp = transform.Find("zhuzhao/qianghua_button/kaishiqianghua").gameObject;
        UIEventListener.Get(m_BtnLevelUp).onClick = BtnClick;
        UILabel lb = transform.Find("zhuzhao/qianghua_button/qianghua_wenzi").GetComponent<UILabel>();
        
        m_BtnRareUp = transform.Find("zhuzhao/qianghua_button/shengpin").gameObject;
        m_BtnRareUp.SetActive(false);
        UIEventListener.Get(m_BtnRareUp).onClick = BtnClick;
        m_BtnAutoAdd = transform.Find("zhuzhao/qianghua_button/zidongtianjia").gameObject;
        m_BtnAutoAdd.SetActive(false);
        UIEventListener.Get(m_BtnAutoAdd).onClick = BtnClick;
        m_BtnOneKeyLevelUp = transform.Find("zhuzhao/qianghua_button/yijianqianghua").gameObject;
        UIEventListener.Get(m_BtnOneKeyLevelUp).onClick = BtnClick;
        UILabel m_laboneKeyLevelUp = transform.Find("zhuzhao/qianghua_button/yijianqianghua_wen").GetComponent<UILabel>();



        UILabel lb2 = transform.Find("zhuzhao/qianghuaxiaoguo_wz").GetComponent<UILabel>();
        UILabel lb3 = transform.Find("zhuzhao/qianghuaxiaohao_wz").GetComponent<UILabel>();



        m_LabTitle = transform.Find("zhuzhao/biaoyu").GetComponent<UILabel>();
        m_LabTitle2 = transform.Find("zhuzhao/qianghuaxiaoguo_wz").GetComponent<UILabel>();
        m_LabTitle3 = transform.Find("zhuzhao/qianghuaxiaohao_wz").GetComponent<UILabel>();



        NGuiHelper.SetLabelFont(lb, UILabel.Effect.Outline, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_laboneKeyLevelUp, UILabel.Effect.Outline, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(lb2, UILabel.Effect.Outline, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(lb3, UILabel.Effect.Outline, Color.black, "FZHTJW");

        m_uiLabelEquipLevel = transform.Find("zhuzhao/qianghuaxiaoguo/qianghuaxiaoguo").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelEquipLevel);
        m_uiLabelToEquipLevel = transform.Find("zhuzhao/qianghuaxiaoguo/qianghauhou").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelToEquipLevel);

        UILabel lvuptext = transform.Find("zhuzhao/qianghuaxiaoguo/qianghuadengji").GetComponent<UILabel>();
        SetUILabel2(lvuptext);

        m_uiLabelPro1Name = transform.Find("zhuzhao/shuxingmingcheng1/qianghuadengji").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelPro1Name);
        m_uiLabelPro1 = transform.Find("zhuzhao/shuxingmingcheng1/qianghuaxiaoguo").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelPro1);
        m_uiLabelToPro1 = transform.Find("zhuzhao/shuxingmingcheng1/qianghauhou").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelToPro1);

        m_Pro2 = transform.Find("zhuzhao/shuxingmingcheng2").gameObject;
        m_Pro2.SetActive(false);
        m_uiLabelPro2Name = transform.Find("zhuzhao/shuxingmingcheng2/qianghuadengji").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelPro2Name);
        m_uiLabelPro2 = transform.Find("zhuzhao/shuxingmingcheng2/qianghuaxiaoguo").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelPro2);
        m_uiLabelToPro2 = transform.Find("zhuzhao/shuxingmingcheng2/qianghauhou").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelToPro2);

        m_uiLabelCoin = transform.Find("zhuzhao/shengjixiaohao2/xaiotubiao/jtxh_shuzi").GetComponent<UILabel>();
        SetUILabel(m_uiLabelCoin);
        m_CoinIconColor = m_uiLabelCoin.color;

        m_LvUpCostGroup = transform.Find("zhuzhao/shengjixiaohao2/xaiotubiao").gameObject;
        m_RareUpCostGroup = transform.Find("zhuzhao/shengjixiaohao2/tubiao").gameObject;

        m_RareUpCostGold = transform.Find("zhuzhao/jinbi").gameObject;
        m_ExpSlider = transform.Find("zhuzhao/jiyanzhi").gameObject;
        // The pivot is moved to the left edge so that width changes from refreshExpBar grow the
        // bar rightward from a fixed start.
        m_ExpSlider.transform.Find("bar").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        m_LvMaxTip = transform.Find("zhuzhao/tishi").gameObject;

        m_RareUpCostGold.SetActive(false);
        m_ExpSlider.SetActive(false);
        m_LvMaxTip.SetActive(false);

        m_PLayerCoin = transform.Find("zhuzhao/shengjixiaohao2/xaiotubiao/jbzs_shuzi").GetComponent<UILabel>();
        SetUILabel(m_PLayerCoin);

        m_uiLabelForgeLvLimitTips = transform.Find("zhuzhao/qianghuadengjitishi").GetComponent<UILabel>();

        transform.Find("zhuzhao/qianghuaxiaohao_wz").gameObject.transform.localPosition += new Vector3(0, -2, 0);
    }

    /// <summary>
    /// The three label helpers differ only in anchor (left, right or centre). Each also sets free
    /// resizing, so the label widens to fit its text.
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.Right;
        uiLabel.alignment = NGUIText.Alignment.Right;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    void SetUILabel3(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    void Start()
    {
        UIManager.SetDepth(base.gameObject);
	}

    /// <summary>
    /// Prefab path list used both to load this panel and, in OnDestroy, to release the same asset.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> {
			"Equipment/UI_EquipLevelUp"
		};
    }

    /// <summary>
    /// Unregisters the panel from UIManager and releases the asset named by GetResName.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_EquipLevelUp>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Rewrites the balance label every frame from the player data that matches the equipment type:
    /// Fame for rings, Deathhead for necklaces, Coin for all other types.
    /// </summary>
    void Update()
    {
        if (m_PLayerCoin != null)
        {
            if (m_EquipType != (int)EquipType.Ring && m_EquipType != (int)EquipType.Necklace)
            {
                m_PLayerCoin.text = PlayerData.Coin.ToString();
            }
            else if (m_EquipType == (int)EquipType.Necklace)
            {
                m_PLayerCoin.text = PlayerData.Deathhead.ToString();
            }
            else if (m_EquipType == (int)EquipType.Ring)
            {
                m_PLayerCoin.text = PlayerData.Fame.ToString();
            }
        }
    }

    /// <summary>
    /// Sums the player's stock over five consecutive item ids starting at 56206. The necklace plus
    /// button opens the acquisition screen when this is zero or less, and the chooser otherwise.
    /// GetringExpItemNum does the same starting at 56201.
    /// </summary>
    int GetnecklaceExpItemNum()
    {
        int txt = 0;
        for (int i = 0; i < 5; ++i)
        {
            txt += ItemWrapper.GetItemCount(56206 + i);
        }
        return txt;
    }

    int GetringExpItemNum()
    {
        int txt = 0;
        for (int i = 0; i < 5; ++i)
        {
            txt += ItemWrapper.GetItemCount(56201 + i);
        }
        return txt;
    }

    /// <summary>
    /// Comparison for List.Sort that orders item ids by their table Rare value, lowest first. Equal
    /// rarities compare as 0, so their relative order after the sort is not guaranteed.
    /// </summary>
    int sortItem(int a, int b)
    {
        tbl_ItemInfo itemA = ItemWrapper.FindItemInfo(a);
        tbl_ItemInfo itemB = ItemWrapper.FindItemInfo(b);
        if (itemA.Rare > itemB.Rare)
        {
            return 1;
        }
        else if (itemA.Rare < itemB.Rare)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

	/// <summary>
	/// Fills the exp queue from inventory: one entry per owned unit, scanning five ids in ascending
	/// order, capped at four entries in total. For example, holding 3 of the first id and 5 of the
	/// second gives [first, first, first, second] before the rarity sort. Type 2 reads the range
	/// starting at 56201; any other value reads the range starting at 56206.
	/// </summary>
	void AutoAddExp(int type)
    {
        m_ExpItems.Clear();

        List<int> items = new List<int>();
        int pathid = 0;
        if (type == 2)
        {
            pathid = 56201;

            for (int i = 0; i < 5; ++i)
            {
                int count = ItemWrapper.GetItemCount(pathid + i);
                for (int j = 0; j < count; ++j)
                {
                    // The break only leaves the inner loop. The outer loop keeps running, but the
                    // same check blocks every further add, so the list never holds more than four
                    // entries.
                    if (items.Count >= 4)
                    {
                        break;
                    }
                    items.Add(pathid + i);
                }
            }
        }
        else
        {
            pathid = 56206;
            for (int i = 0; i < 5; ++i)
            {
                int count = ItemWrapper.GetItemCount(pathid + i);
                for (int j = 0; j < count; ++j)
                {
                    if (items.Count >= 4)
                    {
                        break;
                    }

                    items.Add(pathid + i);
                }
            }
        }
        // After sorting, lower-rarity items sit in the first slots.
        items.Sort(sortItem);

        // With nothing to add, the acquisition path screen opens for the first id of the range,
        // and its callback calls UIManager.AddLastUI for UI_Equipment. m_ExpItems stays empty
        // because it was cleared at the top.
        if (items.Count == 0) //跳转来源界面
        {
            List<string> list = UI_HeroGetPath.GetResName();
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, delegate
            {
                UIManager.GetHeroGetPath().InitData(pathid, delegate
                {
                    UIManager.AddLastUI<UI_Equipment>();
                }, null, null);
            }, null));
            return;
        }

        // Assigns the new list object to the field instead of copying into it. The slot click
        // handlers read the field at click time, so they hand this new list to the chooser.
        m_ExpItems = items;
        RefreshEddExp();
    }

    /// <summary>
    /// Redraws the exp slots from m_ExpItems and then refreshes the bar and the preview. Each pass
    /// first resets all slots to the empty look (plus sign, frame of rarity 0) so that slots beyond
    /// the queue drop stale icons. It then fills slot i with item i, so the queue must not hold
    /// more entries than there are slots.
    /// </summary>
    public void RefreshEddExp()
    {
        for (int i = 0; i < m_ItemsObj.Count; ++i)
        {
            m_ItemsObj[i].transform.Find("jiahao").gameObject.SetActive(true);
            m_ItemsObj[i].transform.Find("e_icon").gameObject.SetActive(false);
            m_ItemsObj[i].transform.Find("e_frame").gameObject.SetActive(true);

            UISprite fram = m_ItemsObj[i].transform.Find("e_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(fram, 0);
        }
        for (int i = 0; i < m_ExpItems.Count; ++i)
        {
            m_ItemsObj[i].transform.Find("jiahao").gameObject.SetActive(false);
            m_ItemsObj[i].transform.Find("e_icon").gameObject.SetActive(true);
            m_ItemsObj[i].transform.Find("e_frame").gameObject.SetActive(true);

            UISprite icon = m_ItemsObj[i].transform.Find("e_icon").GetComponent<UISprite>(), fram = m_ItemsObj[i].transform.Find("e_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, m_ExpItems[i], string.Empty);
            NGuiHelper.ChangeSmallFrameByID(fram, m_ExpItems[i]);
        }

        refreshExpBar();
    }

    void refreshExpBar()
    {
        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(equip.id);
        int len = 0;
        for (int i = 0; i < m_ExpItems.Count; ++i)
        {
            // Each queued entry adds its config Param as exp, so a duplicated id counts once per
            // entry.
            len += GameData.GetItemConfigByID(m_ExpItems[i]).Param;
        }
        int tnlXp = m_Cost; //升到下一级需要的经验
        int curXp = equip.exp + len; // 当前经验
        // The ratio is capped at 1 so that surplus exp does not stretch the bar past
        // m_SliderMaxWith. Example: 80 current exp plus 40 queued, against 200 needed, gives 0.6
        // and a bar about 157 pixels wide.
        float value = (curXp * 1.0f) / (tnlXp * 1.0f);
        if (value >= 1.0f)
        {
            value = 1.0f;
        }
        NGuiHelper.SetSpriteWidth(m_ExpSlider.transform.Find("bar").GetComponent<UISprite>(), value * m_SliderMaxWith);
        m_ExpSlider.transform.Find("jyz_shuzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_EquipLevelUp", "exp") + curXp + "/" + tnlXp;

        // The coin price of the queued items is 50 per exp point, so 40 exp shows 2000. BtnClick
        // later parses this label to check the ring or necklace level-up cost, so the label must
        // be written before that button is pressed.
        m_RareUpCostGold.transform.Find("cost").GetComponent<UILabel>().text = (len * 50).ToString();

        int curLv = equip.level; //当前等级
        // Levels still available below the cap; the simulation below never goes past it.
        int lvCanUp = equipInfo.LvLimit - curLv;
        int curUpCost = EquipWrapper.GetEquipLvUpCost(curLv, equipInfo); //当前等级升级需要的花费
        
        int restXp = equip.exp + len; //剩余经验
        int upLvCount = 0;
        // Simulates spending the pooled exp one level at a time, with the per-level cost from
        // GetEquipLvUpCost. Example: 230 exp with costs of 100, then 120, then 150 yields two
        // levels and leaves 10 exp. The loop also stops once upLvCount reaches lvCanUp.
        while (restXp >= curUpCost)
        {
            if (upLvCount >= lvCanUp)
            {
                break;
            }
           
            ++upLvCount;
            ++curLv;
            restXp -= curUpCost;
            curUpCost = EquipWrapper.GetEquipLvUpCost(curLv, equipInfo);
        }

        // Passes the simulated level gain to the preview; a gain of zero clears it.
        refreshAddExpLvUpInfo(upLvCount);

    }

    /// <summary>
    /// Fills the after column with the level and attribute values the equipment would reach after
    /// gaining lv levels from the queued exp. A value of zero or less hides the arrows and empties
    /// the after labels.
    /// </summary>
    void refreshAddExpLvUpInfo(int lv)
    {
        if (lv <= 0)
        {
            m_uiLabelToEquipLevel.text = string.Empty;
            m_uiLabelToPro2.text = string.Empty;
            m_uiLabelToPro1.text = string.Empty;

            m_uiLabelToPro2.transform.parent.Find("jiantou").gameObject.SetActive(false);
            m_uiLabelToEquipLevel.transform.parent.Find("jiantou").gameObject.SetActive(false);
            m_uiLabelToPro1.transform.parent.Find("jiantou").gameObject.SetActive(false);
            return;
        }
        m_uiLabelToPro2.transform.parent.Find("jiantou").gameObject.SetActive(true);
        m_uiLabelToEquipLevel.transform.parent.Find("jiantou").gameObject.SetActive(true);
        m_uiLabelToPro1.transform.parent.Find("jiantou").gameObject.SetActive(true);

        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(equip.id);

        List<string> baseProNameList = EquipWrapper.GetEquipBaseProName(m_EquipIndex);
        List<float> baseProCurValList = EquipWrapper.GetEquipCurBasePro(m_EquipIndex);
        List<float> basrPro = EquipWrapper.GetEquipAddExpLvUpPro(m_EquipIndex, lv);

        // The value is shown as a percent by dividing by 100, so 1250 becomes 12.5%.
        m_uiLabelToPro1.text = basrPro[0] / 100 + "%";

        // With m_Level 5, lv 2 and a cap of 20, this reads 7/20.
        m_uiLabelToEquipLevel.text = (m_Level + lv) + "/" + equipInfo.LvLimit;

        // The second attribute row appears only when the equipment has exactly two base
        // attributes, and only then is basrPro read at index 1.
        if (baseProNameList.Count == 2)
        {
            m_Pro2.SetActive(true);
            m_uiLabelToPro2.text = basrPro[1] / 100 + "%";
        }

    }

    /// <summary>
    /// Attaches an endless four-step sequence to go: fade out, wait 0.2 s, fade in, wait 0.3 s,
    /// then repeat. It runs on the plus sign of every spawned slot, so the plus keeps pulsing.
    /// </summary>
    public static void SetActionFade(GameObject go)
    {
        ActionFadeOutNGUI fadeout = new ActionFadeOutNGUI(0.5f, 1f);
        ActionInterval wait1 = new ActionInterval(0.2f);
        ActionFadeInNGUI fadein = new ActionFadeInNGUI(0.5f, 1f, 0f);
        ActionInterval wait2 = new ActionInterval(0.3f);
        iAction.AddAction(go, new ActionForever(new ActionSequence(new ActionBase[] { fadeout, wait1, fadein, wait2 })));
    }

    /// <summary>
    /// Rebuilds the whole panel for the equipment at equipIndex, and BtnClick calls it again after
    /// each purchase prompt. The evolve button's name is set to the index as text. Every field the
    /// click handlers read (m_Cost, m_RareUpCost, m_CostItemIDs, m_CostNums, m_EquipType) is
    /// refreshed here, so BtnClick relies on this having run for the current equipment.
    /// </summary>
    public void initData(int equipIndex)
    {
        int heroID = UIManager.GetEquipPowerUP().m_HeroId;
        m_BtnRareUp.name = equipIndex.ToString();
        // Destroys the slot clones from the previous call before the layout is rebuilt.
        for (int i = 0; i < m_ItemsObj.Count; ++i)
        {
            DestroyObject(m_ItemsObj[i]);
        }
        m_ItemsObj.Clear();
        m_ExpItems.Clear();
        m_CostItemIDs.Clear();
        m_CostNums.Clear();

        // Every button and its caption start hidden; each branch below re-enables only its own.
        m_BtnOneKeyLevelUp.SetActive(false);
        transform.Find("zhuzhao/qianghua_button/yijianqianghua_wen").gameObject.SetActive(false);
        m_BtnLevelUp.SetActive(false);
        transform.Find("zhuzhao/qianghua_button/qianghua_wenzi").gameObject.SetActive(false);
        m_BtnAutoAdd.SetActive(false);
        transform.Find("zhuzhao/qianghua_button/zidongtianjia_wen").gameObject.SetActive(false);
        m_BtnRareUp.SetActive(false);
        transform.Find("zhuzhao/qianghua_button/shengpin_wenzi").gameObject.SetActive(false);
        m_Pro2.SetActive(false);
        m_ExpSlider.SetActive(false);
        m_LvMaxTip.SetActive(false);

        m_uiLabelForgeLvLimitTips.gameObject.SetActive(false);

        m_EquipIndex = equipIndex;
        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
        m_Level = equip.level; //当前等级
        m_EquipIdOld = equip.id;
        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(equip.id);
        m_EquipType = equipInfo.Type;
        m_uiLabelEquipLevel.text = m_Level + "/" + equipInfo.LvLimit;

        List<string> baseProNameList = EquipWrapper.GetEquipBaseProName(m_EquipIndex);
        List<float> baseProCurValList = EquipWrapper.GetEquipCurBasePro(m_EquipIndex);
        // This list is kept for the evolution dialog. It is read here, before any request changes
        // the equipment.
        m_BaseProOld = baseProCurValList;
        List<float> baseProLaterValList = EquipWrapper.GetEquipLaterBasePro(m_EquipIndex);

        m_uiLabelPro1Name.text = baseProNameList[0] + "：";
        // Ordinary equipment shows the value truncated to an integer. Ring and necklace show it
        // divided by 100 with a percent sign, so 350 appears as 3.5%.
        m_uiLabelPro1.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)baseProCurValList[0]).ToString() : baseProCurValList[0] / 100 + "%";


        if (baseProNameList.Count == 2)
        {
            m_Pro2.SetActive(true);
            m_uiLabelPro2Name.text = baseProNameList[1] + "：";
            m_uiLabelPro2.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)baseProCurValList[1]).ToString() : baseProCurValList[1] / 100 + "%";
        }

        // 满级提示
        if (m_Level >= equipInfo.LvLimit && equipInfo.EvoResult < 0)
        {
            // Reached only when the level is at the cap and EvoResult is negative. Because
            // EvoResult is read as the evolution target's equipment id further down, this case
            // gets no target: all level buttons are disabled, the cost groups are hidden and the
            // after column is cleared.
            m_LvMaxTip.SetActive(true);
            m_BtnLevelUp.GetComponent<UIButton>().isEnabled = false;
            m_BtnOneKeyLevelUp.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoAdd.GetComponent<UIButton>().isEnabled = false;
            m_LvUpCostGroup.SetActive(false);
            m_RareUpCostGroup.SetActive(false);
            m_RareUpCostGold.SetActive(false);

            m_uiLabelToPro1.text = string.Empty;
            m_uiLabelToEquipLevel.text = string.Empty;
            m_uiLabelToPro2.text = string.Empty;
            m_uiLabelToPro1.transform.parent.Find("jiantou").gameObject.SetActive(false);
            m_uiLabelToEquipLevel.transform.parent.Find("jiantou").gameObject.SetActive(false);
            m_uiLabelToPro2.transform.parent.Find("jiantou").gameObject.SetActive(false);
            return;
        }

        // The default preview is one level up, from GetEquipLaterBasePro; the evolution branch
        // overwrites it.
        m_uiLabelToPro1.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)baseProLaterValList[0]).ToString() : baseProLaterValList[0] / 100 + "%";
        m_uiLabelToEquipLevel.text = (m_Level + 1) + "/" + equipInfo.LvLimit;

        if (baseProNameList.Count == 2)
        {
            m_Pro2.SetActive(true);
            m_uiLabelPro2Name.text = baseProNameList[1] + "：";
            m_uiLabelPro2.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)baseProCurValList[1]).ToString() : baseProCurValList[1] / 100 + "%";
            m_uiLabelToPro2.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)baseProLaterValList[1]).ToString() : baseProLaterValList[1] / 100 + "%";
        }


        m_BtnLevelUp.GetComponent<UIButton>().isEnabled = true;
        m_BtnOneKeyLevelUp.GetComponent<UIButton>().isEnabled = true;
        m_BtnAutoAdd.GetComponent<UIButton>().isEnabled = true;

        m_uiLabelToPro1.transform.parent.Find("jiantou").gameObject.SetActive(true);
        m_uiLabelToEquipLevel.transform.parent.Find("jiantou").gameObject.SetActive(true);
        m_uiLabelToPro2.transform.parent.Find("jiantou").gameObject.SetActive(true);

        // The equipment is at the cap and has an EvoResult, so the after column previews the
        // evolved item and the evolve button is shown.
        if (m_Level >= equipInfo.LvLimit)
        {
            m_LabTitle.text = GameData.GetLocalText("UI_EquipLevelUp", "RareUpTitle1");
            m_LabTitle2.text = GameData.GetLocalText("UI_EquipLevelUp", "RareUpTitle2");
            m_LabTitle3.text = GameData.GetLocalText("UI_EquipLevelUp", "RareUpTitle3");

            bool canRareUp = true;
            int rareUpEquipId = equipInfo.EvoResult;
            tbl_EquipInfo rareEquipInfo = EquipWrapper.FindEquipInfo(rareUpEquipId);
            // The level stays the same while the cap switches to the evolved item's cap, for
            // example 20/30.
            m_uiLabelToEquipLevel.text = m_Level + "/" + rareEquipInfo.LvLimit;
            List<float> rareUplaterValList = EquipWrapper.GetEquipRareUpLaterBasePro(m_EquipIndex);
            m_uiLabelToPro1.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)rareUplaterValList[0]).ToString() : rareUplaterValList[0] / 100 + "%";

            if (baseProNameList.Count == 2)
            {
                m_Pro2.SetActive(true);
                m_uiLabelToPro2.text = equipInfo.Type != (int)EquipType.Ring && equipInfo.Type != (int)EquipType.Necklace ? ((int)rareUplaterValList[1]).ToString() : rareUplaterValList[1] / 100 + "%";
            }
            m_BtnRareUp.SetActive(true);
            transform.Find("zhuzhao/qianghua_button/shengpin_wenzi").gameObject.SetActive(true);

            // Only index 1 of EvoGold is read as the price.
            m_RareUpCost = equipInfo.EvoGold[1]; // 进化需要的银两

            if (PlayerData.Coin < m_RareUpCost)
            {
                canRareUp = false;
            }

            if (m_EquipType != (int)EquipType.Ring && m_EquipType != (int)EquipType.Necklace) //装备进化
            {
                m_LvUpCostGroup.SetActive(false);
                m_RareUpCostGroup.SetActive(true);
                m_RareUpCostGold.SetActive(true);
                m_RareUpCostGold.transform.Find("cost").GetComponent<UILabel>().text = m_RareUpCost.ToString();

                List<int> itemIDs = new List<int>();
                List<int> nums = new List<int>();
                // Materials are read from EvoCost as alternating id and count entries, stopping at
                // the first negative entry. Example: [10, 3, 11, 1, -1] gives ids [10, 11] and
                // counts [3, 1].
                for (int i = 0; i < equipInfo.EvoCost.Length; ++i)
                {
                    if (equipInfo.EvoCost[i] < 0)
                    {
                        break;
                    }
                    if (i % 2 == 0)
                    {
                        itemIDs.Add(equipInfo.EvoCost[i]);
                    }
                    else
                    {
                        nums.Add(equipInfo.EvoCost[i]);
                    }
                }
                // The lists replace the fields, so BtnClick checks exactly the materials shown
                // here.
                m_CostItemIDs = itemIDs;
                m_CostNums = nums;
                GameObject item = m_RareUpCostGroup.transform.Find("iocn").gameObject;
                Transform item2 = m_RareUpCostGroup.transform.Find("pos1");
                item.SetActive(false);
                for (int i = 0; i < itemIDs.Count; ++i)
                {
                    // itemid is declared inside the loop body, so each click handler below
                    // captures its own id.
                    int itemid = itemIDs[i];
                    GameObject item1 = GameObject.Instantiate(item);
                    item1.transform.parent = item.transform.parent;
                    item1.transform.localScale = new Vector3(1, 1, 1);
                    // Slots are spaced by the gap between the template and the "pos1" marker. With
                    // the template at x -100 and pos1 at x -20, slot 2 lands at 60.
                    item1.transform.localPosition = new Vector3((item2.transform.localPosition.x - item.transform.localPosition.x) * i + item.transform.localPosition.x, item.transform.localPosition.y, 0);
                    item1.SetActive(true);
                    m_ItemsObj.Add(item1);
                    item1.transform.Find("shuzi").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(itemid) + "/" + nums[i];
                    UISprite icon = item1.transform.Find("e_icon").GetComponent<UISprite>(), fram = item1.transform.Find("e_frame").GetComponent<UISprite>();
                    NGuiHelper.ChangeIconByID(icon, itemIDs[i], string.Empty);
                    NGuiHelper.ChangeSmallFrameByID(fram, itemIDs[i]);
                    NGuiHelper.ChangeIconBackground(item1.transform.Find("e_bg").GetComponent<UISprite>(), itemIDs[i]);
                    SetActionFade(item1.transform.Find("jiahao/+").gameObject);
                    // When stock is short, the icon is dimmed to grey, evolution is flagged as not
                    // possible, and the plus button opens the acquisition path for this item. When
                    // stock is enough, the icon stays white and a tip shows while it is pressed.
                    if (ItemWrapper.GetItemCount(itemid) < nums[i])
                    {
                        item1.transform.Find("e_icon").GetComponent<UISprite>().color = new Color(0.49019608f, 0.49019608f, 0.49019608f);
                        item1.transform.Find("jiahao").gameObject.SetActive(true);
                        UIEventListener.Get(item1.transform.Find("jiahao/bg_").gameObject).onClick = (GameObject btn) =>
                        {
                            List<string> list = UI_HeroGetPath.GetResName();
                            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, delegate
                            {
                                UIManager.GetHeroGetPath().InitData(itemid, delegate
                                {
                                    UIManager.AddLastUI<UI_Equipment>();
                                }, null, null);
                            }, null));

                        };
                        canRareUp = false;
                    }
                    else
                    {
                        item1.transform.Find("e_icon").GetComponent<UISprite>().color = Color.white;
                        item1.transform.Find("jiahao").gameObject.SetActive(false);
                        // OffAllTips runs before a tip is shown, so only one tip is ever visible,
                        // and it runs again on release.
                        UIEventListener.Get(item1.transform.Find("e_icon").gameObject).onPress = (GameObject _btn, bool pressed) =>
                        {
                            if (pressed)
                            {
                                UI_PicTips.OffAllTips();
                                UI_PicTips.ShowSimpleTips(item1.transform.Find("e_icon").gameObject, itemid, ItemWrapper.GetItemCount(itemid), PicTipsBgType.HorizontalBottomLeft, item1.transform.Find("e_icon").localPosition);
                            }
                            else
                            {
                                UI_PicTips.OffAllTips();
                            }

                        };
                    }
                }
            }
            else //饰品进化
            {
                // Rings and necklaces use only the first id and count of EvoCost, in a single slot
                // at the template's own position.
                m_LvUpCostGroup.SetActive(false);
                m_RareUpCostGroup.SetActive(true);
                m_RareUpCostGold.SetActive(true);
                m_RareUpCostGold.transform.Find("cost").GetComponent<UILabel>().text = equipInfo.EvoGold[1].ToString();
                m_RareUpCost = equipInfo.EvoGold[1];

                m_CostItemIDs.Add(equipInfo.EvoCost[0]);
                m_CostNums.Add(equipInfo.EvoCost[1]);

                GameObject item = m_RareUpCostGroup.transform.Find("iocn").gameObject;
                Transform item2 = m_RareUpCostGroup.transform.Find("pos1");
                item.SetActive(false);


                int itemid = equipInfo.EvoCost[0];
                GameObject item1 = GameObject.Instantiate(item);
                item1.transform.parent = item.transform.parent;
                item1.transform.localScale = new Vector3(1, 1, 1);
                item1.transform.localPosition = item.transform.localPosition;
                item1.SetActive(true);
                m_ItemsObj.Add(item1);
                item1.transform.Find("shuzi").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(itemid) + "/" + equipInfo.EvoCost[1];
                UISprite icon = item1.transform.Find("e_icon").GetComponent<UISprite>(), fram = item1.transform.Find("e_frame").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(icon, itemid, string.Empty);
                NGuiHelper.ChangeSmallFrameByID(fram, itemid);
                NGuiHelper.ChangeIconBackground(item1.transform.Find("e_bg").GetComponent<UISprite>(), itemid);
                SetActionFade(item1.transform.Find("jiahao/+").gameObject);
                if (ItemWrapper.GetItemCount(itemid) < equipInfo.EvoCost[1])
                {
                    item1.transform.Find("e_icon").GetComponent<UISprite>().color = new Color(0.49019608f, 0.49019608f, 0.49019608f);
                    item1.transform.Find("jiahao").gameObject.SetActive(true);
                    UIEventListener.Get(item1.transform.Find("jiahao/bg_").gameObject).onClick = (GameObject btn) =>
                    {
                        List<string> list = UI_HeroGetPath.GetResName();
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, delegate
                        {
                            UIManager.GetHeroGetPath().InitData(itemid, delegate
                            {
                                UIManager.AddLastUI<UI_Equipment>();
                            }, null, null);
                        }, null));

                    };
                }
                else
                {
                    item1.transform.Find("e_icon").GetComponent<UISprite>().color = Color.white;
                    item1.transform.Find("jiahao").gameObject.SetActive(false);
                    UIEventListener.Get(item1.transform.Find("e_icon").gameObject).onPress = (GameObject _btn, bool pressed) =>
                    {
                        if (pressed)
                        {
                            UI_PicTips.OffAllTips();
                            UI_PicTips.ShowSimpleTips(item1.transform.Find("e_icon").gameObject, itemid, ItemWrapper.GetItemCount(itemid), PicTipsBgType.HorizontalBottomLeft, item1.transform.Find("e_icon").localPosition);
                        }
                        else
                        {
                            UI_PicTips.OffAllTips();
                        }

                    };
                }
                // This branch also writes the evolution price into the level-up coin label and
                // picks a heading specific to the type.
                m_uiLabelCoin.text = m_RareUpCost.ToString();
                if (m_EquipType == (int)EquipType.Necklace)
                {
                    m_LabTitle.text = GameData.GetLocalText("UI_EquipLevelUp", "RareUpTitle1necklace");
                }
                else if (m_EquipType == (int)EquipType.Ring)
                {
                    m_LabTitle.text = GameData.GetLocalText("UI_EquipLevelUp", "RareUpTitle1ring");
                }
            }

            // When the player's level is below AdvancedLimit, the limit tip appears and the gold
            // cost is hidden. BtnClick refuses evolution while that tip is visible.
            if (PlayerData.GetPlayerLv() < equipInfo.AdvancedLimit) // 突破等级不足（突破限制）
            {
                m_uiLabelForgeLvLimitTips.gameObject.SetActive(true);
                m_uiLabelForgeLvLimitTips.text = string.Format(GameData.GetLocalText("UI_EquipLevelUp", "cantOverHeroLv"), equipInfo.AdvancedLimit);
                m_RareUpCostGold.SetActive(false);
            }
        }
        else
        {
            // Level-up layout: the level and one-key buttons start visible, and m_Cost is priced
            // for the current level and hero.
            m_LabTitle.text = GameData.GetLocalText("UI_EquipLevelUp", "LvUpTitle1");
            m_LabTitle2.text = GameData.GetLocalText("UI_EquipLevelUp", "LvUpTitle2");
            m_LabTitle3.text = GameData.GetLocalText("UI_EquipLevelUp", "LvUpTitle3");
            m_RareUpCostGold.SetActive(false);
            m_BtnOneKeyLevelUp.SetActive(true);
            transform.Find("zhuzhao/qianghua_button/yijianqianghua_wen").gameObject.SetActive(true);
            m_BtnLevelUp.SetActive(true);
            transform.Find("zhuzhao/qianghua_button/qianghua_wenzi").gameObject.SetActive(true);
            m_RareUpCostGold.SetActive(false);
            m_Cost = EquipWrapper.GetEquipLvUpCost(m_Level, equipInfo, heroID);

            // Ordinary equipment pays coins, shown next to two money icons; ring and necklace
            // switch to the exp slot layout in the else branch.
            if (m_EquipType != (int)EquipType.Ring && m_EquipType != (int)EquipType.Necklace)
            {


                m_RareUpCostGroup.SetActive(false);
                m_LvUpCostGroup.SetActive(true);

                m_uiLabelForgeLvLimitTips.gameObject.SetActive(true);
                m_uiLabelForgeLvLimitTips.text = GameData.GetLocalText("UI_EquipLevelUp", "OnkeyUpTip");

                // A clone named "1" from an earlier call is destroyed before a new one is made, so
                // the group keeps a single copy.
                if (m_LvUpCostGroup.transform.Find("1") != null)
                {
                    DestroyObject(m_LvUpCostGroup.transform.Find("1").gameObject);
                }
                UISprite money = m_LvUpCostGroup.transform.Find("money").GetComponent<UISprite>();
                GameObject money1 = GameObject.Instantiate(money.gameObject);
                money1.name = "1";
                money1.transform.parent = money.transform.parent;
                money1.transform.localScale = new Vector3(1f, 1f, 1f);
                money1.transform.localPosition = m_LvUpCostGroup.transform.Find("pos").localPosition;
                m_uiLabelCoin.text = m_Cost.ToString();
                NGuiHelper.ChangeIconByLookID(money, ItemWrapper.FindItemInfo(50002).LookID);
                NGuiHelper.ChangeIconByLookID(money1.GetComponent<UISprite>(), ItemWrapper.FindItemInfo(50002).LookID);
            }
            else
            {
                // Ring and necklace replace the one-key button with auto add and show the exp bar.
                // refreshExpBar runs here, after m_Cost was set above, because it divides by
                // m_Cost.
                m_ExpSlider.SetActive(true);
                m_BtnOneKeyLevelUp.SetActive(false);
                m_RareUpCostGold.SetActive(true);
                transform.Find("zhuzhao/qianghua_button/yijianqianghua_wen").gameObject.SetActive(false);
                m_BtnAutoAdd.SetActive(true);
                transform.Find("zhuzhao/qianghua_button/zidongtianjia_wen").gameObject.SetActive(true);
                m_RareUpCostGroup.SetActive(true);
                m_LvUpCostGroup.SetActive(false);
                refreshExpBar();

                GameObject item = m_RareUpCostGroup.transform.Find("iocn").gameObject;
                Transform item2 = m_RareUpCostGroup.transform.Find("pos1");
                item.SetActive(false);

                m_LabTitle.text = m_EquipType == (int)EquipType.Ring ? GameData.GetLocalText("UI_EquipLevelUp", "LvUpTitle1ring") : GameData.GetLocalText("UI_EquipLevelUp", "LvUpTitle1necklace");

                // Creates four empty slots. They become the m_ItemsObj entries that RefreshEddExp
                // fills, matching the cap of four in AutoAddExp.
                for (int i = 0; i < 4; ++i)
                {
                    GameObject item1 = GameObject.Instantiate(item);
                    item1.transform.parent = item.transform.parent;

                    item1.transform.localScale = new Vector3(1f, 1f, 1f);
                    item1.transform.localPosition = new Vector3((item2.transform.localPosition.x - item.transform.localPosition.x) * i + item.transform.localPosition.x, item.transform.localPosition.y, 0);
                    item1.transform.Find("shuzi").gameObject.SetActive(false);
                    item1.SetActive(true);
                    m_ItemsObj.Add(item1);
                    SetActionFade(item1.transform.Find("jiahao/+").gameObject);
                    // Clicking a ring slot's icon always opens the chooser for the five ids from
                    // 56201, passing the current queue. Clicking its plus opens that chooser only
                    // when some of those items are owned, and the acquisition path otherwise.
                    if (m_EquipType == (int)EquipType.Ring)
                    {
                        UIEventListener.Get(item1.transform.Find("e_icon").gameObject).onClick = (GameObject _btn) =>
                        {
                            Debug.Log("打开选择戒指exp");
                            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipChoose.GetResName(), delegate
                            {
                                UIManager.GetEquipChoose().Init(56201, 5, m_ExpItems);
                            }, null));
                        };

                        UIEventListener.Get(item1.transform.Find("jiahao/bg_").gameObject).onClick = (GameObject btn) =>
                        {
                            Debug.Log("戒指exp");
                            if (GetringExpItemNum() <= 0)
                            {
                                List<string> list = UI_HeroGetPath.GetResName();
                                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, delegate
                                {
                                    UIManager.GetHeroGetPath().InitData(56201, delegate
                                    {
                                        UIManager.AddLastUI<UI_Equipment>();
                                    }, null, null);
                                }, null));
                            }
                            else
                            {
                                Debug.Log("打开选择戒指exp");
                                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipChoose.GetResName(), delegate
                                {
                                    UIManager.GetEquipChoose().Init(56201, 5, m_ExpItems);
                                }, null));
                            }
                        };
                    }
                    else
                    {
                        // Necklace slots get the same pair of handlers, using the range from
                        // 56206.
                        UIEventListener.Get(item1.transform.Find("e_icon").gameObject).onClick = (GameObject _btn) =>
                        {
                            Debug.Log("打开选择项链exp");
                            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipChoose.GetResName(), delegate
                            {
                                UIManager.GetEquipChoose().Init(56206, 5, m_ExpItems);
                            }, null));
                        };

                        UIEventListener.Get(item1.transform.Find("jiahao/bg_").gameObject).onClick = (GameObject btn) =>
                        {
                            Debug.Log("项链exp");
                            if (GetnecklaceExpItemNum() <= 0)
                            {
                                List<string> list = UI_HeroGetPath.GetResName();
                                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, delegate
                                {
                                    UIManager.GetHeroGetPath().InitData(56206, delegate
                                    {
                                        UIManager.AddLastUI<UI_Equipment>();
                                    }, null, null);
                                }, null));
                            }
                            else
                            {
                                Debug.Log("打开选择项链exp");
                                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipChoose.GetResName(), delegate
                                {
                                    UIManager.GetEquipChoose().Init(56206, 5, m_ExpItems);
                                }, null));
                            }
                        };
                    }
                }
            }
        }
    }

    // 升级
    void EquipLvUp(int type)
    {
        // Sends a level-up request: type 0 comes from the level-up button and type 1 from the
        // one-key button. On a successful reply it applies the item changes, sets flag 55 if it is
        // not yet set, and loads the result animation, whose finish callback runs UpdateData.
        // Failed replies are only logged.
        HttpCmd cmd = HttpCmd.CmdEquipLvUp(m_EquipIndex, type);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("EquipLvup: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipLvUp pelvaTia_EquipLvUp = GameJson.ToObject<PELVATIA_EquipLvUp>(strJson);
                if (pelvaTia_EquipLvUp.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("EquipLevelUp");
                    if (UIManager.UIExist<UI_EquipLvUpAim>())
                    {
                        UIManager.DestroyEquipLvUpAim();
                    }
                    // Set before the animation loads, so further level-up clicks are ignored until
                    // UpdateData clears the flag.
                    m_AimIsPlaying = true;
                    PlayerData.UpdateItemChange(pelvaTia_EquipLvUp.ItemChange, strJson);
                    if (!PlayerData.GetFlagValueEx(55))
                    {
                        PlayerData.SetFlagValueEx(55, true);
                    }

                    NTM_Equipment equipment = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
                    // The equipment is read again after the reply's item changes are applied. Its
                    // level minus m_Level gives the levels gained; going from 5 to 8 gives 3.
                    int LvUpNum = equipment.level - m_Level;

                    // A single level-up uses initData and GetEquipLvUpProDes. One-key passes the
                    // reply's Critical value and uses the one-key description text.
                    if (type == 0)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), delegate
                        {
                            UIManager.GetEquipLvUpAim().initData(LvUpNum, delegate
                            {
                                List<string> powerUp = EquipWrapper.GetEquipLvUpProDes(m_EquipIndex, LvUpNum);
                                UpdateData(LvUpNum, powerUp);
                            });
                        }, null));
                    }
                    else
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), delegate
                        {
                            UIManager.GetEquipLvUpAim().initOneKeyData(pelvaTia_EquipLvUp.Critical, LvUpNum, delegate
                            {
                                List<string> powerUp = EquipWrapper.GetEquipOneKeyLvUpProDes(m_EquipIndex, LvUpNum);
                                UpdateData(LvUpNum, powerUp);
                            });
                        }, null));
                    }

                    // If the equipment screen is open, the hero id is parsed from the name of the
                    // first child under Current_Id in the UI root, and that hero's equipment is
                    // redrawn.
                    if (UIManager.UIExist<UI_Equipment>())
                    {
                        Transform currentID = UIManager.GetUIRoot().transform.Find("Current_Id");
                        int id = int.Parse(currentID.GetChild(0).name);
                        UIManager.GetEquipment().RefreshHeroEquip(id);
                    }
                }
                else
                {
                    Debug.Log(pelvaTia_EquipLvUp.err);
                }
            }
        }, 0, 6.0f));
    }




    // itemArr:56201~56205 or 56206~56210
    void EquipOrnamentLvUp(int[] items)
    {
        // Ornament level-up sends the queued exp item ids.
        HttpCmd cmd = HttpCmd.CmdEquipOrnamentLvUp(m_EquipIndex, items);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("EquipOrnamentLvup: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipLvUp pelvaTia_EquipLvUp = GameJson.ToObject<PELVATIA_EquipLvUp>(strJson);
                if (pelvaTia_EquipLvUp.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("EquipLevelUp");
                    if (UIManager.UIExist<UI_EquipLvUpAim>())
                    {
                        UIManager.DestroyEquipLvUpAim();
                    }
                    m_AimIsPlaying = true;
                    PlayerData.UpdateItemChange(pelvaTia_EquipLvUp.ItemChange, strJson);

                    NTM_Equipment equipment = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
                    int LvUpNum = equipment.level - m_Level;
                    // Unlike EquipLvUp, a reply that gains no level skips the animation, resets
                    // the parent panel directly and clears m_AimIsPlaying.
                    if (LvUpNum > 0)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), delegate
                        {
                            UIManager.GetEquipLvUpAim().initData(LvUpNum, delegate
                            {
                                List<string> powerUp = EquipWrapper.GetEquipLvUpProDes(m_EquipIndex, LvUpNum);
                                UpdateData(LvUpNum, powerUp);
                            });
                        }, null));
                    }
                    else
                    {
                        UI_EquipPowerUp equipPowerUp = transform.parent.GetComponent<UI_EquipPowerUp>();
                        equipPowerUp.ResetData(m_EquipIndex);
                        m_AimIsPlaying = false;
                    }

                    if (UIManager.UIExist<UI_Equipment>())
                    {
                        Transform currentID = UIManager.GetUIRoot().transform.Find("Current_Id");
                        int id = int.Parse(currentID.GetChild(0).name);
                        UIManager.GetEquipment().RefreshHeroEquip(id);
                    }
                }
                else
                {
                    Debug.Log(pelvaTia_EquipLvUp.err);
                }
            }
        }, 0, 6.0f));
    }

    /// <summary>
    /// Runs when the level-up animation finishes. It rebuilds the parent panel for the same
    /// equipment, floats the attribute change texts from the panel's animation anchor, and then
    /// allows new level-up clicks.
    /// </summary>
    void UpdateData(int LvUpNum, List<string> des)
    {
        UI_EquipPowerUp equipPowerUp = transform.parent.GetComponent<UI_EquipPowerUp>();
        equipPowerUp.ResetData(m_EquipIndex);

        GameObject aimEnd = equipPowerUp.transform.Find("info/yingxiongzhuangbei/donghua").gameObject;

        UI_UpTips.CreateBuoyAim(aimEnd, des);

        m_AimIsPlaying = false;
    }

    // 装备精炼界面
    void equipForgeContent()
    {
        // Loads the power-up and success dialog assets, then opens the evolution result dialog
        // with the id and attributes saved by initData before the request, so the dialog can
        // compare old and new. When the dialog's callback runs, the parent panel is reset for the
        // same equipment index.
        List<string> list = UI_EquipPowerUp.GetResName();
        list.AddRange(UI_SuccessDialog.GetResName());
        StartCoroutine(UICommon.LoadUIRes(list, delegate
        {
            UI_EquipPowerUp equipPowerUp = UIManager.GetEquipPowerUP();
            UI_SuccessDialog successDialog = UIManager.GetSuccessDialog();
            successDialog.InitEquipForge(m_EquipIndex, m_EquipIdOld, m_BaseProOld, delegate
            {
                StartCoroutine(UICommon.LoadUIRes(UI_EquipPowerUp.GetResName(), delegate
                {
                    UI_EquipPowerUp equipPowerUp1 = transform.parent.GetComponent<UI_EquipPowerUp>();
                    equipPowerUp1.ResetData(m_EquipIndex);
                }, null));


            });
			NGuiHelper.NGuiPopup(successDialog.gameObject, null);
        }, null));
    }

    /// <summary>
    /// Sends the evolution request. The reply is parsed as PELVATIA_Common, and on success item changes
    /// are applied before the result dialog opens.
    /// </summary>
    void EquipForge()
    {
        HttpCmd cmd = HttpCmd.CmdEquipForge(m_EquipIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("EquipForge: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common pelvaTia_EquipLvUp = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (pelvaTia_EquipLvUp.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("EquipForge");
                    PlayerData.UpdateItemChange(pelvaTia_EquipLvUp.ItemChange, strJson);

                    if (!PlayerData.GetFlagValueEx(56))
                    {
                        PlayerData.SetFlagValueEx(56, true);
                    }
                    // The result dialog opens here; the equipment screen is then refreshed the
                    // same way as after a level-up.
                    equipForgeContent();

                    if (UIManager.UIExist<UI_Equipment>())
                    {
                        Transform currentID = UIManager.GetUIRoot().transform.Find("Current_Id");
                        int id = int.Parse(currentID.GetChild(0).name);
                        UIManager.GetEquipment().RefreshHeroEquip(id);
                    }
                }
                else
                {
                    Debug.Log(pelvaTia_EquipLvUp.err);
                }
            }
        }, 0, 6.0f));
    }

    /// <summary>
    /// Routes all four buttons by object identity. Each branch checks stock against the values that
    /// initData stored before sending anything. A coin shortage opens the gold purchase prompt,
    /// whose callback rebuilds this panel.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnLevelUp)
        {
            // Ordinary equipment checks m_Cost against coins first, and only then the animation
            // guard.
            if (m_EquipType != (int)EquipType.Ring && m_EquipType != (int)EquipType.Necklace)
            {
                if (m_Cost > PlayerData.Coin)
                {

                    UI_GoldStone.CreateNoCoinGoGoldUI(delegate
                    {
                        initData(m_EquipIndex);
                    }, null);
                }
                else
                {
                    if (m_AimIsPlaying)
                    {
                        return;
                    }
                    EquipLvUp(0);
                }
            }
            else
            {
                // Ring and necklace need at least one queued item. They then compare coins with
                // the price that refreshExpBar wrote into the cost label.
                if (m_ExpItems.Count == 0)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EquipLevelUp", "NoExpItem"));
                    return;
                }

                if (int.Parse(m_RareUpCostGold.transform.Find("cost").GetComponent<UILabel>().text) > PlayerData.Coin)
                {

                    UI_GoldStone.CreateNoCoinGoGoldUI(delegate
                    {
                        initData(m_EquipIndex);
                    }, null);
                    return;
                }

                EquipOrnamentLvUp(m_ExpItems.ToArray());
            }
        }
        else if (obj == m_BtnOneKeyLevelUp)
        {
            // One-key uses the same m_Cost check and animation guard as the single level-up.
            if (m_Cost > PlayerData.Coin)
            {
                UI_GoldStone.CreateNoCoinGoGoldUI(delegate
                {
                    initData(m_EquipIndex);
                }, null);
            }
            else
            {
                if (m_AimIsPlaying)
                {
                    return;
                }
                EquipLvUp(1);
            }
        }
        else if (obj == m_BtnAutoAdd)
        {
            // Passes the equipment type as AutoAddExp's type argument, so the range from 56201 is
            // used only when that type value is 2.
            AutoAddExp(m_EquipType);
        }
        else if (obj == m_BtnRareUp)
        {
            // Every material must be in stock, then coins must cover m_RareUpCost, then the
            // player-level tip must be hidden. The first check that fails shows a message and
            // stops.
            for (int i = 0; i < m_CostItemIDs.Count; ++i)
            {
                if (ItemWrapper.GetItemCount(m_CostItemIDs[i]) < m_CostNums[i])
                {
                    UI_Tips.MessageHint(null, ItemWrapper.FindItemInfo(m_CostItemIDs[i]).Name + GameData.GetLocalText("UI_EquipLevelUp", "itemnotenough"));
                    return;
                }
            }
            if (PlayerData.Coin < m_RareUpCost)
            {
                UI_GoldStone.CreateNoCoinGoGoldUI(delegate
                {
                    initData(m_EquipIndex);
                }, null);
                return;
            }
            // In the evolution layout, this tip is shown only by the player-level check in
            // initData, so its visibility stands for that check.
            if (m_uiLabelForgeLvLimitTips.gameObject.activeInHierarchy)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EquipLevelUp", "cantOverHeroLv2"));
                return;
            }
            EquipForge();
        }
    }
}
