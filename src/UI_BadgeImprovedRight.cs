/*
 * Drives the right-hand panel of a badge upgrade screen: it lays out the chosen material badges in
 * a two-column grid with an auto-choose cell after them, previews cost and level gain on the
 * paired left panel, and sends the upgrade request. Awake caches nodes and InitData binds the
 * target badge, creates the left panel and builds the auto-choose cell, so InitData must run
 * before SetChoosenList. The chosen list and target index are static, so they outlive one instance
 * of the panel. After a successful upgrade, EffectShow plays the effects built in Start and
 * rebuilds the panel through ReSet, while m_AnimFlag blocks every button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BadgeImprovedRight : MonoBehaviour
{
    private GameObject m_uiItem;
    private GameObject m_uiAutoChoose;
    private GameObject m_BtnDescription;
    private GameObject m_BtnBack;
    private GameObject m_BtnImproved;
    private GameObject m_BtnChoose;
    private List<GameObject> m_uiItemList;
    private UIScrollView m_uiScrollView;
    private GameObject m_uiScrollBar;
    private UI_BadgeImprovedLeft m_uiImprovedLeft;

    /// <summary>
    /// Descriptions of the 3D effects queued by CreateEffect and handed to
    /// UICommon.CreateUI3DEffect in Start.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Asset paths released in OnDestroy; returnBack appends the left panel's prefab here before
    /// leaving.
    /// </summary>
    private List<string> m_AssetList = new List<string>();
    /// <summary>
    /// Static so GetCurBadgeIndex can report the target badge while no panel instance is at hand;
    /// InitData overwrites it.
    /// </summary>
    static int m_CurBadgeIndex;
    int m_openType;

    /// <summary>
    /// Scroll range in panel units beyond the visible area; zero when every row fits, which also
    /// turns off the bar update in Update.
    /// </summary>
    float m_MaxHeight;
    float m_BarHeight;
    /// <summary>
    /// Total experience of the chosen badges as computed in setImprovedLeft; UpgradePropertyBadge
    /// compares it with the player's coins.
    /// </summary>
    int m_Cost;
    NTM_Badge m_CurBadge;

    /// <summary>
    /// Shared chosen-material list; SetChoosenList and SetCurBadgeList replace the reference, and
    /// returnBack clears it in place.
    /// </summary>
    static List<NTM_Badge> m_CurBadgeList = new List<NTM_Badge>();
    /// <summary>
    /// Lists the prefabs this panel needs, including the left panel's own list, so a caller can
    /// load them all before opening it.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resNames = new List<string>();
        resNames.Add("CoatOfArm/UI_BadgeImprovedRight");
        resNames.Add("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha");
        resNames.Add("Prefabs/Cutscenes/StarPanel/UI_StarPanel");
        resNames.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
        resNames.Add("Icons/Equip/CircleAnim");
        resNames.AddRange(UI_BadgeImprovedLeft.GetResName());
        return resNames;
    }

    void Awake()
    {
        // Screen-anchors the two top nodes, adds the background, and hides the grid template,
        // which is only ever cloned.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("wenzhang").gameObject.GetComponent<UIAnchor>(), transform.Find("fanhui").gameObject.GetComponent<UIAnchor>() }, gameObject);
        UIManager.CreateUIBg(-1, gameObject);
        m_uiItem = transform.Find("neirong/zhuangbeixingxi/ScrollView/zhuangbeixingxi").gameObject;
        m_uiItem.SetActive(false);
        m_ChoosenNum = transform.Find("yixuaze_wenzi").GetComponent<UILabel>();

        m_BtnDescription = transform.Find("shuoming/shuoming_icon").gameObject;
        transform.Find("shuoming").gameObject.SetActive(false);
        m_BtnBack = transform.Find("fanhui/liaolifanhu").gameObject;
        m_BtnImproved = transform.Find("anniu/qianghuabutton/anniulv").gameObject;
        m_BtnChoose = transform.Find("anniu/shoudongxuanzebutton/anniuhuang").gameObject;

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UIEventListener.Get(m_BtnImproved).onClick = BtnClick;
        UIEventListener.Get(m_BtnChoose).onClick = BtnClick;

        // Helper transform placed at a fixed offset from "wenzhang"; Start uses its position for
        // one of the effects.
        m_NextPos = new GameObject();
        m_NextPos.transform.parent = transform;
        m_NextPos.transform.localPosition = transform.Find("wenzhang").localPosition + new Vector3(-430, -150, 0);
        m_NextPos.name = "NextPos";

        m_uiScrollView = transform.Find("neirong/zhuangbeixingxi/ScrollView").GetComponent<UIScrollView>();
        m_uiScrollView.movement = UIScrollView.Movement.Vertical;
        // Vertical-only scrolling; Update maps this view's localPosition.y onto the custom scroll
        // bar.
        m_ScrPos = m_uiScrollView.transform.localPosition;
        m_uiScrollBar = transform.Find("huantiao/huabiao").gameObject;
        setFont();
    }

    void setFont()
    {
        UILabel title = transform.Find("wenzhang/wenzhang").GetComponent<UILabel>();
        title = transform.Find("shuoming/shuoming_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(title, 1, Color.black, Color.white, Color.white, "FZHTJW"); 
        title = transform.Find("anniu/shoudongxuanzebutton/shoudong_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(title, 2, Color.black, Color.white, Color.white, "FZHTJW"); 
        title = transform.Find("anniu/qianghuabutton/qianghua_wenzi").GetComponent<UILabel>();
        title.transform.localPosition = new Vector3(0, -2, 0);
        NGuiHelper.SetLabelStyle(title, 2, Color.black, Color.white, Color.white, "FZHTJW");
    }

    void setBG()
    {
        List<UISprite> m_uiSpList = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            m_uiSpList.Add(transform.Find("huawen" + (i + 1)).GetComponent<UISprite>());
        }
        m_uiSpList.Add(transform.Find("huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(m_uiSpList);
    }
    public void InitData(int BadgeIndex, int openType)
    {
        // The left panel comes from UIManager and is handed the same index, so both panels
        // describe the same target badge.
        m_CurBadge = SkillWrapper.GetBadgeByIndex(BadgeIndex);
        m_openType = openType;

        m_CurBadgeIndex = BadgeIndex;

        m_uiImprovedLeft = UIManager.GetBadgeImprovedLeft(gameObject);
        m_uiImprovedLeft.InitData(BadgeIndex);
        UIManager.SetDepth(m_uiImprovedLeft.gameObject);

        // The auto-choose cell is a clone of the grid template with its badge content hidden and a
        // rarity-0 frame, sitting in the first grid slot until SetChoosenList moves it after the
        // chosen badges.
        m_uiAutoChoose = Instantiate(m_uiItem) as GameObject;
        m_uiAutoChoose.transform.parent = m_uiItem.transform.parent;
        m_uiAutoChoose.transform.localPosition = m_uiItem.transform.localPosition;
        m_uiAutoChoose.transform.localScale = m_uiItem.transform.localScale;
        m_uiAutoChoose.transform.Find("wenzhangneirong").gameObject.SetActive(false);
        m_uiAutoChoose.transform.Find("lvbg1_FBarH").gameObject.SetActive(false);
        m_uiAutoChoose.name = "AutoChoose";
        m_uiAutoChoose.SetActive(true);
        UILabel tmpLabel = m_uiAutoChoose.transform.Find("yijianxuanze/yijianxuanze_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(tmpLabel, 2, Color.black, Color.white, Color.white, "FZHTJW");
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiAutoChoose.transform.Find("zhuangbeikuang").GetComponent<UISprite>(), 0);
        UIEventListener.Get(m_uiAutoChoose).onClick = BtnClick;


        // Starts with scrolling off, the view at y 0 and the clip offset at zero, which matches an
        // empty list; the counter label shows 0.
        m_uiScrollView.enabled = false;
        setScrollBar(false);
        m_uiScrollView.transform.localPosition = new Vector3(m_uiScrollView.transform.localPosition.x, 0, m_uiScrollView.transform.localPosition.z);
        m_uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

        m_ChoosenNum.text = string.Format(GameData.GetLocalText("UI_BadgeImprovedRight", "ChoosenNum"), 0);
    }

    /// <summary>
    /// The bar and its background node are always shown or hidden together.
    /// </summary>
    void setScrollBar(bool flag)
    {
        m_uiScrollBar.SetActive(flag);
        transform.Find("huantiao/huantiao_di").gameObject.SetActive(flag);
    }

    void setUIItem(int index)
    {
        // Grid spacing comes from two placed sibling nodes: "zhuangbeixingxi1" gives the column
        // step and "zhuangbeixingxi2" gives the row step, both measured from the template.
        float yoffset = m_uiItem.transform.parent.Find("zhuangbeixingxi2").localPosition.y - m_uiItem.transform.localPosition.y;
        float xoffset = m_uiItem.transform.parent.Find("zhuangbeixingxi1").localPosition.x - m_uiItem.transform.localPosition.x;
        GameObject tmpObj = Instantiate(m_uiItem) as GameObject;
        tmpObj.transform.parent = m_uiItem.transform.parent;
        // Two columns: index 5 lands in column 5 % 2 = 1 and row 5 / 2 = 2, so it sits at one x
        // step and two y steps from the template.
        tmpObj.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(index % 2 * xoffset, (int)(index / 2) * yoffset, 0);
        tmpObj.transform.localScale = m_uiItem.transform.localScale;
        tmpObj.transform.Find("yijianxuanze").gameObject.SetActive(false);
        // The cell is named after its list index, and BtnClick matches cells by position in
        // m_uiItemList, so cells must stay in list order.
        tmpObj.name = index.ToString();
        tmpObj.SetActive(true);
        m_uiItemList.Add(tmpObj);

        NTM_Badge tmpBadge = m_CurBadgeList[index];
        tbl_BadgeInfo tmpInfo = GameData.GetBadgeInfoByID(tmpBadge.id);
       
        UILabel tmpLabel = tmpObj.transform.Find("wenzhangneirong/renwuzhiye_wenzi").GetComponent<UILabel>();
        tmpLabel.text = tmpInfo.Name;
        NGuiHelper.SetLabelFont(tmpLabel, 1, Color.black, "FZHTJW");

        tmpLabel = tmpObj.transform.Find("wenzhangneirong/Lv").GetComponent<UILabel>();
        tmpLabel.text = "Lv." + tmpBadge.level;
        UISprite tmpIcon = tmpObj.transform.Find("wenzhangneirong/wenzhang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(tmpIcon, tmpBadge.id);
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(tmpObj.transform.Find("zhuangbeikuang").GetComponent<UISprite>(),tmpInfo.Rare);

        UIEventListener.Get(tmpObj).onClick = BtnClick;

    }

    public static List<NTM_Badge> GetChoosenList() { return m_CurBadgeList; }
    /// <summary>
    /// Rebuilds the grid from scratch for the given list, places the auto-choose cell in the next
    /// free slot, refreshes the left-panel preview, and sizes the scroll range and bar.
    /// </summary>
    public void SetChoosenList(List<NTM_Badge> BadgeList)
    {
        m_CurBadgeList = BadgeList;
        if (m_uiItemList != null)
        {
            for (int i = 0; i < m_uiItemList.Count; i++)
            {
                Destroy(m_uiItemList[i]);
            }
        }
        m_uiItemList = new List<GameObject>();
        for (int i = 0; i < m_CurBadgeList.Count; i++)
        {
            setUIItem(i);
        }
        float yoffset = m_uiItem.transform.parent.Find("zhuangbeixingxi2").localPosition.y - m_uiItem.transform.localPosition.y;
        float xoffset = m_uiItem.transform.parent.Find("zhuangbeixingxi1").localPosition.x - m_uiItem.transform.localPosition.x;
        // With 3 chosen badges the auto-choose cell takes slot 3, which is column 1 of row 1.
        m_uiAutoChoose.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(m_CurBadgeList.Count % 2 * xoffset, (int)(m_CurBadgeList.Count / 2) * yoffset, 0);
        
        setImprovedLeft();

        // Rows used, counting the auto-choose cell, are Count / 2 + 1; (Count + 2) / 2 is the same
        // value, so up to 3 rows (Count 0 to 5) fit without scrolling, and Count 6 gives 4 rows
        // and enables it.
        if ((m_CurBadgeList.Count + 2) / 2 < 4)
        {
            m_uiScrollView.enabled = false;
            m_uiScrollView.transform.localPosition = new Vector3(m_uiScrollView.transform.localPosition.x,0, m_uiScrollView.transform.localPosition.z);
            m_uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            setScrollBar(false);
        }
        else
        {
            m_uiScrollView.enabled = true;
            setScrollBar(true);
        }

        // yoffset is the row step and is negative, so -yoffset is a row height. For example, with
        // a row height of 120 and Count 6, the 4 rows span 480, which gives m_MaxHeight 80 and
        // m_BarHeight 148000 / 480 ≈ 308, floored to 308 pixels.
        m_MaxHeight = Mathf.Max((m_CurBadgeList.Count / 2 + 1) * (-yoffset) - 400, 0);
        m_BarHeight = (37 * 4 * 1000) / ((m_CurBadgeList.Count / 2 + 1) * (-yoffset));
        UISprite bar = m_uiScrollBar.GetComponent<UISprite>();
        bar.SetDimensions(6, Mathf.FloorToInt(m_BarHeight));

        // Moving the view up by m_MaxHeight - 4 and shifting the clip offset by the opposite
        // amount keeps the clip window fixed on screen while the content scrolls. The ratio read
        // in Update is then just under 1, so the bar sits near its far end.
        if (m_MaxHeight > 0)
        {
            setScrollBar(true); 
            m_uiScrollView.transform.localPosition = new Vector3(172, m_MaxHeight - 4, 0);
            m_uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -m_MaxHeight + 4);
        }

        m_ChoosenNum.text = string.Format(GameData.GetLocalText("UI_BadgeImprovedRight", "ChoosenNum"), m_CurBadgeList.Count);
    }

    /// <summary>
    /// Sums the experience of every chosen badge and pushes cost, gained experience and the level
    /// preview to the left panel.
    /// </summary>
    void setImprovedLeft()
    {
        int tmpExp = 0;
        for (int i = 0; i < m_CurBadgeList.Count; i++)
        {
            tmpExp += SkillWrapper.GetBadgeExp(m_CurBadgeList[i]);
        }

        NTM_Badge tmpBadge = SkillWrapper.GetBadgeByIndex(m_CurBadgeIndex);
        tbl_BadgeInfo tmpInfo = GameData.GetBadgeInfoByID(tmpBadge.id);
        m_Cost = tmpExp;
        m_uiImprovedLeft.setBadgeCost(tmpExp);
        int tmpNeedExp = GameData.GetBadgeExpByLevelAndRare(tmpBadge.level, tmpInfo.Rare);
        m_uiImprovedLeft.setExpColorA();
        // Uses a strict comparison, so a total exactly equal to the requirement previews no level.
        // Example: at level 3 with 20 exp, needing 100, and 150 from materials, 170 > 100 gives
        // level 4 with 70 left over. If level 4 needs 80, the loop stops there and the preview
        // reads 3 to 4.
        if (tmpExp + tmpBadge.exp > tmpNeedExp && tmpBadge.level<GameConfig.maxBadgeLv)
        {
            // m_Level2 is only assigned on this branch, and BtnClick compares it against the level
            // cap before auto-choosing.
            m_Level2 = tmpBadge.level + 1;
            int exp2 = tmpExp + tmpBadge.exp - tmpNeedExp;
            // Each further level consumes its own requirement from the remaining exp, and the loop
            // cannot go past GameConfig.maxBadgeLv.
            for (int i = m_Level2; i < GameConfig.maxBadgeLv; i++)
            {
                int nextneedexp = GameData.GetBadgeExpByLevelAndRare(i, tmpInfo.Rare);
                if (exp2 < nextneedexp)
                {
                    break;
                }
                else
                {
                    m_Level2++;
                    exp2 -= nextneedexp;
                }
            }
            m_uiImprovedLeft.setLevel(GameData.GetLocalText("UI_BadgeImprovedLeft", "IntensifyLv"), tmpBadge.level, m_Level2 );
            m_uiImprovedLeft.setBadgeExpAdd(tmpExp, tmpBadge.level);
        }
        else
        {
            m_uiImprovedLeft.setBadgeExpAdd(tmpExp,tmpBadge.level);
            m_uiImprovedLeft.setLevel(GameData.GetLocalText("UI_BadgeImprovedLeft", "IntensifyLv"), tmpBadge.level, tmpBadge.level);
        }
        m_uiImprovedLeft.setCueExpLabel(tmpBadge.exp, tmpNeedExp);
    }
    public static int GetCurBadgeIndex()
    {
        return m_CurBadgeIndex;
    }
    /// <summary>
    /// Replaces the shared list without rebuilding any grid; SetChoosenList is the call that also
    /// refreshes the UI.
    /// </summary>
    public static void SetCurBadgeList(List<NTM_Badge> BadgeList)
    {
        m_CurBadgeList = BadgeList;
    }
    void UpgradePropertyBadge()
    {
        // A shortage of coins stops the request only while PlayerData flag 19 is set; otherwise
        // the request goes out regardless of m_Cost.
        if (PlayerData.Coin < m_Cost && PlayerData.GetFlagValue(19))
        {
            UI_GoldStone.CreateNoCoinGoGoldUI();
            return;
        }
        List<int> sourceBadgeIDs = new List<int>();
        for (int i = 0; i < m_CurBadgeList.Count; i++)
		{
            // The request carries each material's index value, not its id, together with the
            // target's index.
            sourceBadgeIDs.Add(m_CurBadgeList[i].index);
		}
        HttpCmd cmd = HttpCmd.CmdUpgradePropertyBadge(m_CurBadgeIndex, sourceBadgeIDs.ToArray());
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("UpgradePropertyBadge: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipBadge obj = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (obj.rt == (int)HttpResult.Success)
                {
                    // Only when both the transport and the payload's rt report success are the
                    // item changes applied and the consumed badges removed locally; the list is
                    // then replaced with a new empty one before the animation rebuilds the panel.
                    PlayerData.UpdateItemChange(obj.ItemChange, strJson);

                    for (int i = 0; i < m_CurBadgeList.Count; i++)
                    {
                        SkillWrapper.RemoveBadge(m_CurBadgeList[i]);
                    }
                    m_CurBadgeList = new List<NTM_Badge>();
                    m_AnimFlag = true;
                    StartCoroutine(EffectShow());
                    if (!PlayerData.GetFlagValue(19))
                    {
                        UserData.SetUserData(19, true);
                    }
                }
                else
                {
                    Debug.Log(obj.err);
                }
            }
            return;
        }));
    }

    /// <summary>
    /// Destroys the grid cells and the auto-choose cell, then runs InitData again, which fetches
    /// the left panel and builds a fresh auto-choose cell for the same target.
    /// </summary>
    void ReSet()
    {
        if (m_uiItemList != null)
        {
            for (int i = 0; i < m_uiItemList.Count; i++)
            {
                Destroy(m_uiItemList[i]);
            }
        }
        m_uiItemList = new List<GameObject>();
        Destroy(m_uiAutoChoose);
        InitData(m_CurBadgeIndex,m_openType);
    }

    /// <summary>
    /// Orders by rarity only, lowest first; equal rarities compare as 0, so List.Sort may leave
    /// them in any order.
    /// </summary>
    static int sortedFunc(NTM_Badge Badges1, NTM_Badge Badges2)
    {
        tbl_BadgeInfo tmpInfo1 = GameData.GetBadgeInfoByID(Badges1.id);
        tbl_BadgeInfo tmpInfo2 = GameData.GetBadgeInfoByID(Badges2.id);
        if (tmpInfo1.Rare > tmpInfo2.Rare)
        {
            return 1;
        }
        else if (tmpInfo1.Rare < tmpInfo2.Rare)
        {
            return -1;
        }
        return 0;
    }

    void ClickAutoChoose()//auto
    {
        // The auto-pick adds at most 10 badges per click and never lets the list exceed 30. For
        // example, with 25 already chosen the limit is 30, so at most 5 are added; with 3 chosen
        // the limit is 13.
        int max = m_CurBadgeList.Count + 10;
        if (max > 30)
        {
            max = 30;
        }

        // Sorts the player's own badge list in place, so lower-rarity badges are met, and picked,
        // first.
        PlayerData.Badges.Sort(sortedFunc); 
        tbl_BadgeInfo badgeInfo = GameData.GetBadgeInfoByID(m_CurBadge.id);
        int num = 0;

        if (m_CurBadgeList.Count < 30)
        {
            for (int i = 0; i < PlayerData.Badges.Count; i++)
            {
                tbl_BadgeInfo tmpInfo = GameData.GetBadgeInfoByID(PlayerData.Badges[i].id);
                // Two ways in: a badge whose info ID is above 71100 and is not the target, or an
                // unchosen level-1 badge with zero exp whose GetHeroIdByBadgeIndex result is
                // negative. The second kind also needs rarity below the target's or equal to 2,
                // rarity under 11, and must not be the target.
                if (!m_CurBadgeList.Contains(PlayerData.Badges[i]) && tmpInfo.ID > 71100 && m_CurBadgeIndex != PlayerData.Badges[i].index)
                {
                    m_CurBadgeList.Add(PlayerData.Badges[i]);
                    num++;
                }
                else if (!m_CurBadgeList.Contains(PlayerData.Badges[i]) && PlayerData.Badges[i].level == 1 && SkillWrapper.GetHeroIdByBadgeIndex(PlayerData.Badges[i].index) < 0 && PlayerData.Badges[i].exp == 0)
                {
                    if (tmpInfo.Rare < badgeInfo.Rare || tmpInfo.Rare == 2)
                    {
                        if (tmpInfo.Rare < 11 && m_CurBadgeIndex != PlayerData.Badges[i].index)
                        {
                            m_CurBadgeList.Add(PlayerData.Badges[i]);
                            num++;
                        }
                    }
                }
                if (m_CurBadgeList.Count >= max)
                {
                    break;
                }
            }
            // num counts only the badges added by this click; when it is zero the list is left as
            // it was and a hint is shown.
            if (num == 0)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "NoBadge"));
            }
            else
            {
                SetChoosenList(m_CurBadgeList);
            }
        }
        else
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "ChoosenNumMax"));
        }
    }

    /// <summary>
    /// Resets the badge-lock panel if one exists, unregisters this panel and releases the assets
    /// collected in m_AssetList.
    /// </summary>
    void OnDestroy()
    {
        if (UIManager.UIExist<UI_BadgeLock>())
        {
            UIManager.GetBadgeLock().ResetAllBadge();
        }
        UIManager.RemoveDict<UI_BadgeImprovedRight>();
        UICommon.ReleaseAssetFromDict(m_AssetList);
    }

    void BtnClick(GameObject obj)
    {
        // Every button is ignored while the upgrade animation runs; EffectShow clears the flag at
        // its end.
        if (m_AnimFlag)
        {
            return;
        }
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnDescription)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(),
            () => {
                UI_GameIntroduction ui = UIManager.GetGameIntroduction();
                ui.InitData("UI_Badge2");
            }));
        }
        else if (obj == m_uiAutoChoose)
        {
            // Auto-choose needs both the current level and the last previewed level to be below
            // the cap.
            if (m_CurBadge.level < GameConfig.maxBadgeLv && m_Level2 < GameConfig.maxBadgeLv)
            {
                ClickAutoChoose();
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "BadgeLevelMax"));
            }
        }
        else if (obj == m_BtnImproved)
        {
            Debug.Log("m_BtnImproved");
            if (m_CurBadge.level < GameConfig.maxBadgeLv)
            {
                if (m_CurBadgeList.Count > 0)
                {
                   for (int i = 0; i < m_CurBadgeList.Count; i++)
                   {
                       tbl_BadgeInfo tmpInfo = GameData.FindBadgeInfo(m_CurBadgeList[i].id);
                       // The first chosen badge with info ID below 71100 and rarity above 5 opens
                       // a confirmation dialog instead, and the upgrade runs only from its confirm
                       // callback; the return stops the direct upgrade call below.
                       if (tmpInfo.ID < 71100 && tmpInfo.Rare > 5)
                       {
                           StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(),
                           () =>
                           {
                               UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_BadgeImprovedRight", "BadgeRareOver"), GameData.GetLocalText("UI_BadgeImprovedRight", "BadgeRareOverContent"), GameData.GetLocalText("UI_BadgeImprovedRight", "Intensify"), () =>
                               {
                                   UpgradePropertyBadge();
                               }, null);
                           }));
                           return;
                       }
                   }
                   UpgradePropertyBadge();
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "ChooceBadge"));
                }
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "BadgeLevelMax"));
            }

        }
        else if (obj == m_BtnChoose)
        {
            if (m_CurBadge.level < GameConfig.maxBadgeLv)
            {
                if (m_CurBadgeList.Count < 30)
                {
                    // The left panel is destroyed at once, but this panel is destroyed only after
                    // the badge bag has loaded and opened in ImprovedMulti mode; the static chosen
                    // list survives the switch.
                    UIManager.DestroyBadgeImprovedLeft();
                    List<string> resNames = UI_BadgeBag.GetResName();
                    StartCoroutine(UICommon.LoadUIRes(resNames,
                    () =>
                    {
                        UIManager.GetBadgeBag().InitData(BadgeOpenType.ImprovedMulti, BadgeType.All);
                        UIManager.DestroyBadgeImprovedRight();
                    }));
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "ChoosenNumMax"));
                }
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BadgeImprovedRight", "BadgeLevelMax"));
            }

        }
        else
        {
            // Any other click is a grid cell, and cell i holds m_CurBadgeList[i], so the matching
            // badge is removed and the grid is rebuilt, which renumbers the remaining cells.
            for (int i = 0; i < m_uiItemList.Count; i++)
            {
                if (obj == m_uiItemList[i])
                {
                    m_CurBadgeList.Remove(m_CurBadgeList[i]);
                    SetChoosenList(m_CurBadgeList);
                    return;
                }
            }
        }

    }


    /// <summary>
    /// Timeline of about 1.7 seconds: effects "0" and "6" appear, and after 0.3 s the panel is
    /// rebuilt. Then "1" to "3" fly along fixed-world-coordinate splines to "5"'s position for 0.7
    /// s and each is parked at "4" and hidden. "5" shows for another 0.7 s, then the effects are
    /// hidden and the preview is refreshed.
    /// </summary>
    IEnumerator EffectShow()
    {
        m_ModelParent.transform.Find("0").gameObject.SetActive(true);
        m_ModelParent.transform.Find("6").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        // m_ModelParent is assigned only in Start's effect callback, so this coroutine depends on
        // that callback having run.
        ReSet();

        ActionBSplineTo actionBezierTo = new ActionBSplineTo(0.7f, new Vector3(-262.7f, 77.6f, -1.9f), new Vector3(-262.4f, 77.6f, -1.5f), m_ModelParent.transform.Find("5").position);
        ActionBSplineTo actionBezierTo2 = new ActionBSplineTo(0.7f, new Vector3(-263.5f, 77.6f, -1.9f), new Vector3(-263.2f, 77.6f, -1.5f), m_ModelParent.transform.Find("5").position);
        ActionBSplineTo actionBezierTo3 = new ActionBSplineTo(0.7f, new Vector3(-264f, 77.6f, -1.9f), new Vector3(-263.6f, 77.6f, -1.5f), m_ModelParent.transform.Find("5").position);

        ActionCallback callback = new ActionCallback((obj0) =>
        {
            GameObject tmpobj = (GameObject)obj0;
            tmpobj.transform.position = m_ModelParent.transform.Find("4").position;
            tmpobj.SetActive(false);
        });
        ActionCallback callback2 = new ActionCallback((obj0) =>
        {
            GameObject tmpobj = (GameObject)obj0;
            tmpobj.transform.position = m_ModelParent.transform.Find("4").position;
            tmpobj.SetActive(false);
        });
        ActionCallback callback3 = new ActionCallback((obj0) =>
        {
            GameObject tmpobj = (GameObject)obj0;
            tmpobj.transform.position = m_ModelParent.transform.Find("4").position;
            tmpobj.SetActive(false);
        });
        m_ModelParent.transform.Find("1").gameObject.SetActive(true);
        iAction.AddAction(m_ModelParent.transform.Find("1").gameObject, new ActionSequence(actionBezierTo, callback));
        m_ModelParent.transform.Find("2").gameObject.SetActive(true);
        iAction.AddAction(m_ModelParent.transform.Find("2").gameObject, new ActionSequence(actionBezierTo2, callback2));
        m_ModelParent.transform.Find("3").gameObject.SetActive(true);
        iAction.AddAction(m_ModelParent.transform.Find("3").gameObject, new ActionSequence(actionBezierTo3, callback3));

        yield return new WaitForSeconds(0.7f);
        m_ModelParent.transform.Find("5").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.7f);
        m_ModelParent.transform.Find("0").gameObject.SetActive(false);
        m_ModelParent.transform.Find("5").gameObject.SetActive(false);
        m_ModelParent.transform.Find("6").gameObject.SetActive(false);
        setImprovedLeft();

        // A positive SkillWrapper.BadgeisLevelUp triggers the level-up display; the input lock is
        // released only after that request is queued.
        if (SkillWrapper.BadgeisLevelUp > 0)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(),
            () =>
            {
                UIManager.GetEquipLvUpAim2().BadgeLevelUp(SkillWrapper.BadgeisLevelUp);
            }));
        }
        m_AnimFlag = false;
    }
    /// <summary>
    /// Queues one looping effect at the given object's world position with a fixed -90 degree yaw;
    /// nothing is created until Start passes the whole list to UICommon.CreateUI3DEffect.
    /// </summary>
    void CreateEffect(GameObject pos, string EffectPath,int PosZ)
    {
        UICommon.UI3DData ui3DData = new UICommon.UI3DData();
        ui3DData.ModelPath = EffectPath;
        ui3DData.Pos = pos.transform.position;
        ui3DData.IsLoop = true;
        ui3DData.Z = PosZ;
        ui3DData.Rot = new Vector3(0, -90, 0);
        ui3DData.ActionName = new List<string>();
        m_ModelSourceList.Add(ui3DData);
    }

    GameObject m_ModelParent;
    GameObject m_NextPos;

    void Start()
    {
        // Seven effects are queued, and the load callback hides seven children of the effects'
        // parent, named "0" through "6", which EffectShow later toggles by those names.
        UIManager.SetDepth(m_uiScrollView.gameObject);
        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", 7);
        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        CreateEffect(m_NextPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", 18);

        CreateEffect(transform.Find("neirong").gameObject, "Prefabs/Effects/UI/effect_uiwenzhang_qianghua", 17);

        UICommon.CreateUI3DEffect(m_ModelSourceList, this,
        null,
        (obj) =>
        {
            m_ModelParent = obj.transform.parent.gameObject;

            for (int i = 0; i < 7; i++)
            {
                m_ModelParent.transform.Find(i.ToString()).gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Clears the shared chosen list in place before leaving. When the panel was opened in
    /// SelecteOne mode, it reopens the badge bag and destroys itself once that has loaded;
    /// otherwise it returns to the previous UI.
    /// </summary>
    void returnBack()
    {
        if (m_AnimFlag)
        {
            return;
        }
        m_CurBadgeList.Clear();
        m_AssetList.Add("CoatOfArm/UI_BadgeImprovedLeft");
        if (m_openType == (int)BadgeOpenType.SelecteOne)
        {
            List<string> resNames = UI_BadgeBag.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resNames,
            () =>
            {
                UIManager.GetBadgeBag().InitData(BadgeOpenType.SelecteOne, BadgeType.All);
                UIManager.DestroyBadgeImprovedRight();
            }));
        }
        else
        {
            UIManager.ReturnLastUI(this);
        }
    }

    Vector3 m_ScrPos;
    int m_Level2;

    UILabel m_ChoosenNum;
    bool m_AnimFlag = false;
    void Update()
    {
        // The Escape handler is registered again every frame, so Escape always routes to
        // returnBack while this panel exists.
        UIManager.SetEscapeCallback<UI_BadgeImprovedRight>(() =>
        {
            returnBack();
        });

        if (m_MaxHeight > 0)
        {
            // Scroll progress is localPosition.y / m_MaxHeight, clamped to 0..1. At 0 the bar's
            // top edge sits at 190, and at 1 it is lower by 385 - barHeight. With a 308 bar that
            // is y 36 at the top and y -41 at the end.
            float yoffset = Mathf.Max(0, Mathf.Min(m_uiScrollView.transform.localPosition.y / m_MaxHeight, 1));
            m_uiScrollBar.transform.localPosition = new Vector3(0, 190 - m_BarHeight / 2 - (385 - m_BarHeight) * yoffset, 0);
        }
    }
}
