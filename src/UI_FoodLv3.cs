/*
 * Drives a popup that shows one item's icon, frame, name, count, description and up to five
 * attribute lines, with an OK button and an optional Cancel button. Awake must run first, because
 * it finds every child widget by path and fixes its layout. One of four Init methods then fills
 * the popup for the hero rare-up, cook, shop or backpack screen. Each Init method sets the static
 * m_uiIndex mode (hero and cook both use 0, shop uses 1, backpack uses 2) and stores the ids and
 * prices that BtnClick reads later. BtnClick dispatches on that mode and, in modes 0 and 2, on the
 * localized text now shown on the OK or Cancel label, so that text works as the chosen action. A
 * click then sends an HTTP command and rebuilds the shop or hero screens on success, loads and
 * opens another popup, or slides into the level-4 food view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Several fields are static (m_ItemId, m_uiIndex, m_Cost, m_CoinType, m_ItemCount), so every
/// instance shares them and they keep their values after this popup is destroyed; the most recent
/// Init call decides them.
/// </summary>
public class UI_FoodLv3 : MonoBehaviour
{
	// 缓存
    // Cache
    private int m_heroId;
    /// <summary>
    /// Food table row. In hero mode the shown item is Item[m_Position]; in cook mode the row's own
    /// ID is used instead.
    /// </summary>
    private tbl_FoodInfo m_foodData;

	// 返回按钮
    // Return button
    private GameObject m_BtnBack;

	// 取消按钮
    // Cancel button
    private GameObject m_BtnCancel;
    /// <summary>
    /// BtnClick compares this label's text with the localized "sell" string, so the text set by
    /// InitBackpackData decides what Cancel does.
    /// </summary>
    private UILabel m_uiLabelCancel;

	// 确定按钮
    // OK button
    private GameObject m_BtnOK;
    /// <summary>
    /// BtnClick compares this label's text with localized keys such as cook, drop, eat, confirm,
    /// sell and levelUp. Whatever an Init method writes here becomes the action of the OK button.
    /// </summary>
    private UILabel m_uiLabelOK;
    /// <summary>
    /// Local position of the OK button's parent, captured in Awake before any Init method moves
    /// that parent to (0, -225, 0).
    /// </summary>
    private Vector3 m_OKPos;

	// 图标
    // Icon
    private UISprite m_uiSprIcon;
    private UISprite m_uiSprIconBg;
    private UISprite m_uiSprEquipIcon; 
    private UISprite m_uiSprIconFrame;

	// 名称
    // Name
    private UILabel m_uiLabelName;

	// 数量
    // Quantity
    private UILabel m_uiLabelNum;

	// 描述
    // Description
    private UILabel m_uiLabelDesc;
    private UILabel m_uiLabelDescTag;

	// 等级限制
    // Level limit
    private UILabel m_uiLabelLvLimit;

	// 属性
    // Property
    private UILabel[] m_uiLabelAttr;

	// 效果
    // Effect
    private UILabel m_uiLabelEffect;

	// 位置
    // Position
    private int m_Position;

	//购买界面
	public static int m_ItemId;

    /// <summary>
    /// Mode read by BtnClick: 0 for the hero and cook popups, 1 for the shop, 2 for the backpack.
    /// </summary>
    public static int m_uiIndex;
    // 购买道具
    // Purchase Items

    private GameObject m_MoneyObj;
    private GameObject m_SprGoldIcon;
    private GameObject m_SprDiamondIcon;
    private GameObject m_SprFameIcon;
    private GameObject m_SprDeathHeadIcon;
    private GameObject m_SprGuildIcon;
    private GameObject m_SprBoxShopIcon;

    // 购买道具信息
    public static int m_Cost;

    /// <summary>
    /// Index into both m_CoinIconObjArr and the balance array built in InitShopData, so it must be
    /// 0 to 5. BtnClick also uses it to choose the shortage message.
    /// </summary>
    public static int m_CoinType;
    /// <summary>
    /// Kept with m_Cost and m_CoinType so the gold top-up callback in BtnClick can call
    /// InitShopData again with the same arguments.
    /// </summary>
    public static int m_ItemCount;

    private UILabel m_uiLabelCoinType;
    private UILabel m_uiLabelCoinNum;
    /// <summary>
    /// The order here defines what each coin type means: 0 gold, 1 diamond, 2 exp, 3 team, 4
    /// Pirate_gold, 5 suipian_icon. It must match the balance array in InitShopData.
    /// </summary>
    private GameObject[] m_CoinIconObjArr;
    private UILabel m_uiLabelProTag;

    // 商店类型
    public int m_ShopType;

    // 物品格子数
    public int m_GridIndex;

    // 下次刷新时间
    public long m_NextRefreshTime;
    /// <summary>
    /// Set by InitShopData by comparing the matching balance with m_Cost. BtnClick either buys or
    /// shows a shortage message based on it.
    /// </summary>
    private bool m_bCanBuyItem;
    // 兑换道具
    private System.Action m_CallBack;



    // Use this for initialization
    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("foodLv3/back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnCancel = transform.Find("foodLv3/cancel/cancel_btn").gameObject;
        m_uiLabelCancel = transform.Find("foodLv3/cancel/cancel_lbl").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnCancel).onClick = BtnClick;
        // Fixed spot for the Cancel button's parent when both buttons show. Init methods that hide
        // Cancel move OK to the centre at (0, -225, 0) instead.
        m_BtnCancel.transform.parent.localPosition = new Vector3(-81, -222, 0);

        m_BtnOK = transform.Find("foodLv3/ok/ok_btn").gameObject;
        m_uiLabelOK = transform.Find("foodLv3/ok/ok_lbl").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnOK).onClick = BtnClick;
        m_OKPos = m_BtnOK.transform.parent.localPosition;

        m_uiLabelName = transform.Find("foodLv3/data/name").GetComponent<UILabel>();
        SetUILabel(m_uiLabelName);
        m_uiLabelName.transform.localPosition = new Vector3(-53, 190, 0);

        m_uiLabelNum = transform.Find("foodLv3/data/num").GetComponent<UILabel>();
        SetUILabel(m_uiLabelNum);
        m_uiLabelNum.transform.localPosition = new Vector3(58, 154, 0);

        UILabel uiLabelNumTag = transform.Find("foodLv3/data/num_tag").GetComponent<UILabel>();
        SetUILabel(uiLabelNumTag);
        // The count caption's text is set once here and is not touched by any Init method.
        uiLabelNumTag.text = GameData.GetLocalText("UI_FoodLv3", "itemCount");
        uiLabelNumTag.transform.localPosition = new Vector3(-53, 154, 0);

        m_uiLabelDesc = transform.Find("foodLv3/data/des").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelDesc);
        // Together with SetUILabel2, the description is clipped to a 240 by 60 box anchored at its
        // top-left corner.
        m_uiLabelDesc.SetDimensions(240, 60);

        m_uiLabelDescTag = transform.Find("foodLv3/data/des_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelDescTag, 2, Color.black, "FZHTJW");

        m_uiLabelLvLimit = transform.Find("foodLv3/data/lv_limit").GetComponent<UILabel>();
        m_uiLabelLvLimit.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelLvLimit.gameObject.SetActive(false);

        // Gives the detail background a BoxCollider sized to the sprite's width and height; the
        // two-argument Vector3 leaves the depth at 0.
        BoxCollider collider = transform.Find("foodLv3/uidata/detail_di").gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(transform.Find("foodLv3/uidata/detail_di").GetComponent<UISprite>().width,
                transform.Find("foodLv3/uidata/detail_di").GetComponent<UISprite>().height);

        m_uiSprIcon = transform.Find("foodLv3/uidata/icon").GetComponent<UISprite>();
        m_uiSprIconBg = transform.Find("foodLv3/uidata/icon_bg").GetComponent<UISprite>();
        m_uiSprIconFrame = transform.Find("foodLv3/uidata/frame").GetComponent<UISprite>();

        // Exactly five attribute labels, pro0 to pro4. Every Init loop below indexes 0 to 4, so it
        // also reads five entries of the recipe Description array.
        m_uiLabelAttr = new UILabel[5];
        for (int i = 0; i < 5; i++)
        {
            m_uiLabelAttr[i] = transform.Find("foodLv3/data/pro" + i).GetComponent<UILabel>();
            SetUILabel(m_uiLabelAttr[i]);
        }

        m_uiLabelProTag = transform.Find("foodLv3/data/pro_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelProTag, 2, Color.black, "FZHTJW");

        m_MoneyObj = transform.Find("foodLv3/data/money").gameObject;
        m_SprGoldIcon = transform.Find("foodLv3/data/money/gold").gameObject;
        m_SprGoldIcon.transform.localPosition = new Vector3(-5, 0, 0);
        m_SprDiamondIcon = transform.Find("foodLv3/data/money/diamond").gameObject;
        m_SprGuildIcon = transform.Find("foodLv3/data/money/team").gameObject;
        m_SprGuildIcon.transform.localPosition = new Vector3(-5, 0, 0);
        m_SprDeathHeadIcon = transform.Find("foodLv3/data/money/Pirate_gold").gameObject;
        m_SprDeathHeadIcon.transform.localPosition = new Vector3(-5, 0, 0);
        m_SprFameIcon = transform.Find("foodLv3/data/money/exp").gameObject;
        m_SprBoxShopIcon = transform.Find("foodLv3/data/money/suipian_icon").gameObject;
        m_uiLabelCoinType = transform.Find("foodLv3/data/money/jinbi").GetComponent<UILabel>();
        m_uiLabelCoinNum = transform.Find("foodLv3/data/money/shuzi").GetComponent<UILabel>();
        m_SprGoldIcon.SetActive(false);
        m_SprDiamondIcon.SetActive(false);
        m_SprFameIcon.SetActive(false);
        m_SprGuildIcon.SetActive(false);
        m_SprDeathHeadIcon.SetActive(false);
        m_SprBoxShopIcon.SetActive(false);
        // Icons start hidden. InitShopData turns on only the one at the coin type index.
        m_CoinIconObjArr = new GameObject[]{ m_SprGoldIcon, m_SprDiamondIcon, m_SprFameIcon, m_SprGuildIcon
			, m_SprDeathHeadIcon, m_SprBoxShopIcon };

        m_uiLabelEffect = transform.Find("foodLv3/data/effect").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelEffect);
        m_uiLabelEffect.SetDimensions(240, 60);
        // Moves the effect label 5 units left from its prefab position after it is made a clipped
        // top-left box.
        m_uiLabelEffect.transform.localPosition -= new Vector3(5, 0, 0);

        transform.Find("foodLv3/data/description").gameObject.SetActive(false);

        m_uiSprEquipIcon = transform.Find("foodLv3/uidata/icon1").GetComponent<UISprite>();
        m_uiSprEquipIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置UILabel
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        // Single-line fields grow to fit their text and are anchored on their left edge, so the
        // fixed x positions set in Awake mark where the text starts.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    void SetUILabel2(UILabel uiLabel)
    {
        // Multi-line fields keep a fixed size, anchor top-left and clip any text that does not
        // fit.
        uiLabel.overflowMethod = UILabel.Overflow.ClampContent;
        uiLabel.pivot = UIWidget.Pivot.TopLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// 返回键返回
    /// </summary>
    void returnBack()
    {
        //返回隐藏界面
        if (UIManager.UIExist<UI_FoodLv4>())
        {
            // The level-4 view is destroyed first if it exists, because MoveAnim may have made
            // this popup its child. Then this popup is destroyed, and the rare tip is closed only
            // when it is the topmost UI.
            UIManager.DestroyFoodLv4();
        }
        UIManager.DestroyFoodLv3();
        if (UIManager.CheckUITop<UI_HeroRareTip>())
        {
            UIManager.GetHeroRareTip().Close();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Re-registered every frame, so the back key runs returnBack while this component updates.
        UIManager.SetEscapeCallback<UI_FoodLv3>(() =>
        {
            returnBack();
        });
    }

    void Start()
    {
        // The depth is raised only when the backpack list UI exists.
        if (UIManager.UIExist<UI_BackpackList>())
        {
            {
                UIManager.SetDepth(gameObject);
            }
        }
    }

    /// <summary>
    /// OnDestroy releases the same list that callers load with UICommon.LoadUIRes before showing
    /// this popup.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("Food/UI_FoodLv3");

        return list;
    }

    void OnDestroy()
    {
        // Clears the shop's item flag, unregisters this popup from UIManager and releases its
        // prefab resources.
        UI_Shop.s_ShopItemFlag = false;
        UIManager.RemoveDict<UI_FoodLv3>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// 动画
    /// 英雄界面点开食材后，食材界面向左平移
    /// </summary>
    void MoveAnim()
    {
        // Greys out OK so a second click cannot start another load while the slide runs.
        setButtonEnable(false);

        // Captured for the callback, which reparents this object under the level-4 view.
        GameObject tempObj = this.gameObject;

        StartCoroutine(UICommon.LoadUIRes(UI_FoodLv4.GetResName(), () =>
            {
                UI_FoodLv4 uiFoodLv4 = UIManager.GetFoodLv4();

                // The level-4 view gets the same food row, hero and slot this popup shows.
                uiFoodLv4.initData(m_foodData, m_heroId, m_Position);
                // The level-4 view's current-item block is hidden until this popup finishes
                // sliding; the ActionCallback at the end turns it back on.
                uiFoodLv4.setCompSrcCurItemActive(false);

                // The level-4 root is reset to x = 0 and keeps its y, so the 84-unit slide below
                // starts from a known place.
                uiFoodLv4.transform.Find("foodLv4").localPosition = new Vector3(
                    0,
                    uiFoodLv4.transform.Find("foodLv4").localPosition.y,
                    0);

                uiFoodLv4.transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi1").gameObject.SetActive(false);
                transform.Find("grayObj").gameObject.SetActive(false);

                UIManager.SetDepth(this.gameObject);

                // The level-4 view slides 84 units right over 0.2 s.
                iAction.AddAction(uiFoodLv4.gameObject, new ActionMoveBy(0.2f, new Vector3(84f, 0, 0)));
                // The level-4 view takes this popup's parent and this popup becomes its child at
                // local zero. This popup now moves with the level-4 view as well as by its own
                // action.
                uiFoodLv4.gameObject.transform.parent = tempObj.transform.parent;
                tempObj.transform.parent = uiFoodLv4.gameObject.transform;
                tempObj.transform.localPosition = new Vector3(0, 0, 0);

                // Slides this popup by the x of the level-4 coordinates marker over 0.2 s, then
                // shows the level-4 current item again.
                iAction.AddAction(this.gameObject,
                    new ActionSequence(
                        new ActionMoveBy(0.2f, new Vector3(uiFoodLv4.gameObject.transform.Find
                        ("foodLv4/liaolijieshao_di_Coordinates").localPosition.x, 0, 0)),
                        new ActionCallback(() =>
                        {
                            uiFoodLv4.setCompSrcCurItemActive(true);
                        })));
            }));
    }

    /// <summary>
    /// 英雄吃食材
    /// </summary>
    void HeroEatFood()
    {
        NTM_Hero NTMHero = HeroWrapper.GetHeroByID(m_heroId);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_heroId);

        // The server gets the hero's index and the slot, not the table item id.
        HttpCmd cmd = HttpCmd.CmdEatFood(NTMHero.index, m_Position);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("EatFood: " + strJson);
            // Success needs both a successful transport result and rt in the body. Any failure is
            // only logged and the popup stays open.
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // Run on the shared coroutine host because heroEatFoodContent destroys this
                    // popup, and Unity stops coroutines owned by a destroyed GameObject.
                    UIManager.GetCoroutineHost().StartCoroutine(heroEatFoodContent());
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }, isShowWaiting: true));
    }

    /// <summary>
    /// Applies the meal locally, closes the food popups, refreshes the hero and rare-up views, then
    /// animates the slot and floats the recipe's texts. It is also run directly without a server
    /// call when the player is not logged in.
    /// </summary>
    IEnumerator heroEatFoodContent()
    {
        // 英雄吃食材
        ItemWrapper.EatFood(m_heroId, m_foodData.Item[m_Position], m_Position);

        // Both food popups are destroyed before the hero screens are refreshed. The code after
        // this keeps running because it is hosted on the coroutine host.
        UIManager.DestroyFoodLv4();
        UIManager.DestroyFoodLv3();
        if (UIManager.CheckUITop<UI_HeroRareTip>())
        {
            UIManager.GetHeroRareTip().Close();
        }

        UI_HeroRareUp uiRareUp = UIManager.GetHeroRareUp();
        uiRareUp.initData(m_heroId);
        UI_Hero uiHero = UIManager.GetHero();
        uiHero.ResetData(m_heroId, false, false, false, -1);

        // A 0.1 s pause separates initData and ResetData from CircleAim on the eaten slot.
        yield return new WaitForSeconds(0.1f);
        uiRareUp.CircleAim(m_Position);

        // 此处进行飘浮文字提示
        tbl_Recipe recipe = ItemWrapper.FindRecipe(m_foodData.Item[m_Position]);
        List<string> des = new List<string>();
        // Literal "null" entries are skipped. For example, {"A","null","B","null","null"} produces
        // the floating tips ["A","B"].
        for (int i = 0; i < recipe.Description.Length; i++)
        {
            if (!recipe.Description[i].Equals("null"))
            {
                des.Add(recipe.Description[i]);
            }
        }
        GameObject circleParent = uiHero.transform.Find("info/aim_pos").gameObject;
        UI_UpTips.CreateBuoyAim(circleParent, des);
    }

    /// <summary>
    /// 设置UI控件内容（英雄界面食材图标点击调用）
    /// </summary>
    public void InitRareUpData(tbl_FoodInfo foodData, int heroId, int position, bool btnState = true)
    {
        // Mode 0. The money row, effect text and Cancel button are hidden, and OK is centred.
        m_uiIndex = 0;
        m_MoneyObj.SetActive(false);
        m_uiLabelEffect.gameObject.SetActive(false);
        m_BtnCancel.transform.parent.gameObject.SetActive(false);
        m_BtnOK.transform.parent.localPosition = new Vector3(0, -225, 0);

        m_heroId = heroId;
        m_foodData = foodData;
        m_Position = position;

        // Also copied into the static FoodConfigInfo fields, where code outside this class can
        // read the current selection.
        FoodConfigInfo.foodHeroId = heroId;
        FoodConfigInfo.foodFoodData = foodData;
        FoodConfigInfo.foodPosition = position;

        // Every lookup in this method uses the item in the chosen slot,
        // m_foodData.Item[m_Position].
        m_uiLabelName.text = ResWrapper.GetName(m_foodData.Item[m_Position], false);
        m_uiLabelNum.text = ItemWrapper.GetItemCount(m_foodData.Item[m_Position]).ToString();

        m_uiLabelDesc.text = ResWrapper.GetDescription(m_foodData.Item[m_Position]);

        // A "null" description hides its label. This method only hides labels and never shows them
        // again.
        for (int i = 0; i < 5; i++)
        {
            string des = ItemWrapper.FindRecipe(m_foodData.Item[m_Position]).Description[i];
            if (!des.Equals("null"))
            {
                m_uiLabelAttr[i].text = ItemWrapper.FindRecipe(m_foodData.Item[m_Position]).Description[i];
            }
            else
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }

        NGuiHelper.ChangeIconByID(m_uiSprIcon, m_foodData.Item[m_Position]);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprIconFrame, m_foodData.Item[m_Position]);
        // The food state picks the OK label, and that label later picks the BtnClick branch: drop
        // or cook slide into level 4, eat feeds the hero, confirm just closes.
        FoodState foodState = ItemWrapper.GetHeroFoodStateBasedOnFromCook(m_heroId, m_foodData.Item[m_Position], m_Position);
        // Always true, so in the Eatable case OK is enabled whatever btnState holds.
        bool BtnCookable = true;
        switch (foodState)
        {
            case FoodState.Nothing:
                m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "drop");
                m_BtnOK.GetComponent<UIButton>().isEnabled = btnState;
                break;
            case FoodState.Eatable:
                m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "eat");
                m_BtnOK.GetComponent<UIButton>().isEnabled = BtnCookable;
                break;
            case FoodState.Cookable:
                m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "cook");
                m_BtnOK.GetComponent<UIButton>().isEnabled = btnState;
                break;
            // Eated leaves the button's enabled state as it was.
            case FoodState.Eated:
                m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "confirm");
                break;
        }
        NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
    }

    /// <summary>
    /// 设置厨房ui界面上的具体内容
    /// </summary>
    public void InitCookData(tbl_FoodInfo foodData, int position, bool btnState = true)
    {
        // Same layout as hero mode, but the row's ID is shown and m_heroId is not set here, so it
        // keeps any earlier value.
        m_uiIndex = 0;
        m_MoneyObj.SetActive(false);
        m_uiLabelEffect.gameObject.SetActive(false);
        m_BtnCancel.transform.parent.gameObject.SetActive(false);
        m_BtnOK.transform.parent.localPosition = new Vector3(0, -225, 0);

        m_foodData = foodData;
        m_Position = position;

        FoodConfigInfo.foodFoodData = foodData;
        FoodConfigInfo.foodPosition = position;

        // Name, count, description, recipe lines and icon all come from m_foodData.ID.
        m_uiLabelName.text = ResWrapper.GetName(m_foodData.ID, false);
        m_uiLabelNum.text = ItemWrapper.GetItemCount(m_foodData.ID).ToString();

        m_uiLabelDesc.text = ResWrapper.GetDescription(m_foodData.ID);

        for (int i = 0; i < 5; i++)
        {
            string des = ItemWrapper.FindRecipe(m_foodData.ID).Description[i];
            if (!des.Equals("null"))
            {
                m_uiLabelAttr[i].text = ItemWrapper.FindRecipe(m_foodData.ID).Description[i];
            }
            else
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }

        NGuiHelper.ChangeIconByID(m_uiSprIcon, m_foodData.ID);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprIconFrame, m_foodData.ID);
        FoodState foodState = ItemWrapper.GetHeroFoodStateBasedOnFromCook(m_heroId, m_foodData.ID, m_Position);
        // The level caption is the needHeroLv text followed by Lvlimit; with a Lvlimit of 20, "20"
        // is appended.
        m_uiLabelLvLimit.text = GameData.GetLocalText("UI_FoodLv3", "needHeroLv") + m_foodData.Lvlimit.ToString();
        // Always cook, so a click in this mode goes to MoveAnim.
        m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "cook");
        m_BtnOK.GetComponent<UIButton>().isEnabled = btnState;

        NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
    }

    /// <summary>
    /// 设置商店ui界面具体内容
    /// </summary>
    public void InitShopData(int itemId, int cost, int coinType, int itemCount, int shopType,
                             int gridIndex, long nextRefreshTime, System.Action CallBack = null)
    {
        // The callback runs only when shopType is -1, where BtnClick calls it instead of sending a
        // purchase.
        m_CallBack = CallBack;
        m_ItemId = itemId;

        // Mode 1. The money row stays visible here because only the other Init methods hide it.
        m_uiIndex = 1;
        m_uiLabelDescTag.text = GameData.GetLocalText("UI_FoodLv3", "itemDetail");
        NGuiHelper.SetLabelFont(m_uiLabelDescTag, 2, Color.black, "FZHTJW");
        m_BtnCancel.transform.parent.gameObject.SetActive(false);
        m_BtnOK.transform.parent.localPosition = new Vector3(0, -225, 0);

        // Stored for BuyShopItem and GetShopItems, and for rebuilding this popup after a gold
        // top-up.
        m_ShopType = shopType;
        m_GridIndex = gridIndex;
        m_NextRefreshTime = nextRefreshTime;
        m_Cost = cost;
        m_CoinType = coinType;
        m_ItemCount = itemCount;

        m_uiLabelName.text = ResWrapper.GetName(itemId, false);
        m_uiLabelNum.text = itemCount.ToString();

        m_uiLabelDesc.text = ResWrapper.GetDescription(itemId);

        // Ids in this range are read as recipes: their non-"null" lines fill the attribute labels.
        // The effect label shows the item description only when no line is present.
        if (itemId > 51000 && itemId < 52000)
        {
            tbl_Recipe recipe = ItemWrapper.FindRecipe(itemId);
            bool hasAttract = false;
            for (int i = 0; i < 5; i++)
            {
                string des = recipe.Description[i];
                if (!des.Equals("null"))
                {
                    m_uiLabelAttr[i].text = des;
                    hasAttract = true;
                }
                else
                {
                    m_uiLabelAttr[i].gameObject.SetActive(false);
                }
            }
            if (hasAttract)
            {
                m_uiLabelEffect.gameObject.SetActive(false);
            }
            else
            {
                m_uiLabelEffect.text = ItemWrapper.FindItemInfo(itemId).Description;
            }
        }
        else if (itemId > 71000 && itemId < 72000)
        {
            tbl_BadgeInfo badgeInfo = GameData.FindBadgeInfo(itemId);

            for (int i = 0; i < 5; i++)
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Any other id shows the item's Effect text and hides every attribute label.
            m_uiLabelEffect.text = ItemWrapper.FindItemInfo(itemId).Effect;
            for (int i = 0; i < 5; i++)
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }

        NGuiHelper.ChangeIconByID(m_uiSprIcon, itemId);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprIconFrame, itemId);
        NGuiHelper.ChangeIconBackground(m_uiSprIconBg, itemId);

        // Turns on the icon that matches coinType. The index must be within the six entries of
        // m_CoinIconObjArr.
        m_CoinIconObjArr[coinType].SetActive(true);
        m_uiLabelCoinType.text = GameData.GetLocalText("UI_FoodLv3", "price");

        // Balances in the same order as m_CoinIconObjArr. Types 3 and 5 count held items rather
        // than player currencies.
        int[] coinArr = new int[] { PlayerData.Coin, PlayerData.Diamond, PlayerData.Fame
			, ItemWrapper.GetItemCount(50010), PlayerData.Deathhead
			, ItemWrapper.GetItemCount(50011) };
        // With a cost of 300 and a balance of 250 the price turns red and buying is blocked; with
        // a balance of 300 it stays white and buying is allowed.
        if (coinArr[coinType] < cost)
        {
            m_uiLabelCoinNum.color = Color.red;
            m_bCanBuyItem = false;
        }
        else
        {
            m_uiLabelCoinNum.color = Color.white;
            m_bCanBuyItem = true;
        }

        m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "buy");
        NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");

        m_uiLabelCoinNum.text = cost.ToString();
    }

    /// <summary>
    /// 设置背包ui界面具体内容
    /// </summary>
    public void InitBackpackData(int itemId)
    {
        // Mode 2. Cancel stays visible unless a branch below hides it.
        m_ItemId = itemId;

        m_uiIndex = 2;

        m_uiLabelDescTag.text = GameData.GetLocalText("UI_FoodLv3", "itemDetail");
        NGuiHelper.SetLabelFont(m_uiLabelDescTag, 2, Color.black, "FZHTJW");
        m_MoneyObj.SetActive(false);

        m_uiLabelName.text = ResWrapper.GetName(itemId, false);
        m_uiLabelNum.text = ItemWrapper.GetItemCount(itemId).ToString();

        m_uiLabelDesc.text = ResWrapper.GetDescription(itemId);

        // Same recipe or Effect choice as the shop popup, without the separate badge range.
        if (itemId > 51000 && itemId < 52000)
        {
            tbl_Recipe recipe = ItemWrapper.FindRecipe(itemId);
            bool hasAttract = false;
            for (int i = 0; i < 5; i++)
            {
                string des = recipe.Description[i];
                if (!des.Equals("null"))
                {
                    m_uiLabelAttr[i].text = des;
                    hasAttract = true;
                }
                else
                {
                    m_uiLabelAttr[i].gameObject.SetActive(false);
                }
            }
            if (hasAttract)
            {
                m_uiLabelEffect.gameObject.SetActive(false);
            }
            else
            {
                m_uiLabelEffect.text = ItemWrapper.FindItemInfo(itemId).Description;
            }
        }
        else
        {
            m_uiLabelEffect.text = ItemWrapper.FindItemInfo(itemId).Effect;
            for (int i = 0; i < 5; i++)
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }

        NGuiHelper.ChangeIconByID(m_uiSprIcon, itemId);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprIconFrame, itemId);
        NGuiHelper.ChangeIconBackground(m_uiSprIconBg, itemId);
        // The id range sets the button labels, and BtnClick acts on those labels. Ids outside
        // every range keep whatever text the labels already had.
        if ((itemId > 51000 && itemId < 52000)
            ||
            (itemId > 53000 && itemId < 54100))
        {
            m_uiLabelCancel.text = GameData.GetLocalText("UI_FoodLv3", "sell");
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "drop");
            NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
        else if (itemId > 52000 && itemId < 53000)
        {
            // Only OK shows here, centred and labelled drop.
            m_BtnCancel.transform.parent.gameObject.SetActive(false);
            m_BtnOK.transform.parent.localPosition = new Vector3(0, -225, 0);
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "drop");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
        else if (itemId > 54000 && itemId < 55000)
        {
            m_uiLabelCancel.text = GameData.GetLocalText("UI_FoodLv3", "sell");
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "combine");
            NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
        else if (itemId > 56000 && itemId < 56010
            && itemId != 56006)
        {
            m_uiLabelCancel.text = GameData.GetLocalText("UI_FoodLv3", "sell");
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "use");
            NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
        else if (itemId == 55001 || itemId == 55002
            || itemId == 55003 || (
            itemId > 56010 && itemId < 56020) || itemId == 56006)
        {
            m_BtnCancel.transform.parent.gameObject.SetActive(false);
            m_BtnOK.transform.parent.localPosition = new Vector3(0, -225, 0);
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "sell");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
        else if (itemId > 56100 && itemId < 56200)
        {
            m_uiLabelCancel.text = GameData.GetLocalText("UI_FoodLv3", "sell");
            m_uiLabelOK.text = GameData.GetLocalText("UI_FoodLv3", "drop");
            NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
            NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");
        }
    }

    /// <summary>
    /// 设置按钮状态（变灰），属性加点按钮状态
    /// </summary>
    public void setButtonEnable(bool isEnable)
    {
        // Only OK is affected. MoveAnim turns it off before sliding into the level-4 view.
        m_BtnOK.GetComponent<UIButton>().isEnabled = isEnable;
    }

    void GetShopItems()
    {
        // Asks the server for a fresh item list for m_ShopType. This is used when the refresh time
        // has passed.
        HttpCmd cmd = HttpCmd.CmdGetShopItems(m_ShopType);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ShopInfo result = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // A static flag on UI_Shop chooses whether the normal shop or the black shop
                    // is reloaded and rebuilt.
                    if (!UI_Shop.m_isBackFromRobShop)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Shop.GetResName(), () =>
                        {
                            // The shop data is stored inside the load callback, so
                            // PlayerData.ShopInfo changes only after the shop resources finish
                            // loading. An existing entry is replaced and a missing one is added.
                            if (PlayerData.ShopInfo.ContainsKey(m_ShopType))
                            {
                                PlayerData.ShopInfo[m_ShopType] = result;
                            }
                            else
                            {
                                PlayerData.ShopInfo.Add(m_ShopType, result);
                            }

                            UI_Shop uiShop = UIManager.GetShop();
                            // The shop is rebuilt from the stored data before the hint is shown
                            // and before this popup is destroyed.
                            uiShop.InitData(m_ShopType);
                            UI_Tips.MessageHint(uiShop.gameObject, GameData.GetLocalText("UI_FoodLv3", "shopRefresh"));
						
                            // 主动刷新之后，关闭弹出的皇室商店界面
                            UIManager.DestroyFoodLv3();
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                        }));
                    }
                    else
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Shop.GetBlackShopResName(), () =>
                        {
                            if (PlayerData.ShopInfo.ContainsKey(m_ShopType))
                            {
                                PlayerData.ShopInfo[m_ShopType] = result;
                            }
                            else
                            {
                                PlayerData.ShopInfo.Add(m_ShopType, result);
                            }

                            UI_Shop uiShop = UIManager.GetShopBlack();
                            uiShop.InitData(m_ShopType);
                            UI_Tips.MessageHint(uiShop.gameObject, GameData.GetLocalText("UI_FoodLv3", "shopRefresh"));

                            // 主动刷新之后，关闭弹出的黑市商店界面
                            UIManager.DestroyFoodLv3();
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                        }));
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }, isShowWaiting: true));
    }

    void BuyShopItem()
    {
        // Buys the item at m_GridIndex in m_ShopType. The server works out the price.
        HttpCmd cmd = HttpCmd.CmdBuyShopItem(m_ShopType, m_GridIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("BuyShopItem: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ShopInfo result = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("BuyItem");
                    if (!UI_Shop.m_isBackFromRobShop)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Shop.GetResName(), () =>
                        {
                            // Applies the server's item changes to the player's data before the
                            // shop grid is redrawn.
                            PlayerData.UpdateItemChange(result.ItemChange, strJson);

                            UI_Shop uiShop = UIManager.GetShop();
                            // Redraws the bought grid cell. Only the normal shop also changes the
                            // NPC dialog.
                            uiShop.InitNoHaveGrid(m_GridIndex);
                            uiShop.SetNpcDialog(2);
                            UI_Tips.MessageHint(uiShop.gameObject, GameData.GetLocalText("UI_FoodLv3", "buySuccess"));
                            UIManager.DestroyFoodLv3();
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                        }));
                    }
                    else
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Shop.GetBlackShopResName(), () =>
                        {
                            PlayerData.UpdateItemChange(result.ItemChange, strJson);

                            UI_Shop uiShop = UIManager.GetShopBlack();
                            uiShop.InitNoHaveGrid(m_GridIndex);
                            UI_Tips.MessageHint(uiShop.gameObject, GameData.GetLocalText("UI_FoodLv3", "buySuccess"));

                            UIManager.DestroyFoodLv3();
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                        }));
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }, isShowWaiting: true));
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    void BtnClick(GameObject obj)
    {
        // Back closes the popup; OK and Cancel dispatch on the mode and on the label text.
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnOK)
        {
            // Hero and cook mode: the OK label written by InitRareUpData or InitCookData decides
            // the action.
            if (m_uiIndex == 0)
            {
                //点击动画
                if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "cook"))
                    ||
                    m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "drop")))
                {
                    MoveAnim();
                }
                else if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "eat")))
                {
                    // When logged in, the server call runs first and heroEatFoodContent runs only
                    // on success; otherwise the local update runs at once.
                    if (PlayerData.IsLogined)
                    {
                        HeroEatFood();
                    }
                    else
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(heroEatFoodContent());
                    }
                }
                else if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "confirm")))
                {
                    UIManager.DestroyFoodLv3();
                    if (UIManager.CheckUITop<UI_HeroRareTip>())
                    {
                        UIManager.GetHeroRareTip().Close();
                    }
                }
            }
            else if (m_uiIndex == 1)
            {
                if (m_bCanBuyItem)
                {
                    // 兑换道具
                    if (m_ShopType == -1)
                    {
                        if (m_CallBack != null)
                        {
                            m_CallBack();
                        }
                        UIManager.DestroyFoodLv3();
                    }
                    // 刷新
                    else if ((PlayerData.SystemTime >= m_NextRefreshTime)
                             && (m_NextRefreshTime > 0))
                    {
                        GetShopItems();
                    }
                    else
                    {
                        BuyShopItem();
                    }
                }
                else
                {
                    // Not enough currency: types 1 to 5 each show their own message, and any other
                    // type (0 for gold) opens the gold top-up popup.
                    if (m_CoinType == 1)
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                    }
                    else if (m_CoinType == 2)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_FoodLv3", "reputationNotEnough"));
                    }
                    else if (m_CoinType == 3)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_FoodLv3", "NeedMoreDragenCoin"));
                    }
                    else if (m_CoinType == 4)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_FoodLv3", "NeedMoreSkeletonCoin"));
                    }
                    else if (m_CoinType == 5)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BoxShopFragment", "NotEnough"));
                    }
                    else
                    {
                        UI_GoldStone.CreateNoCoinGoGoldUI(() =>
                            {
                                // After a top-up the popup is rebuilt from the static fields
                                // without a callback, which clears m_CallBack. The UI_Shop sibling
                                // is then rebuilt too.
                                InitShopData(m_ItemId, m_Cost, m_CoinType, m_ItemCount, m_ShopType, m_GridIndex, m_NextRefreshTime);
                                UI_Shop uiShop = transform.parent.Find("UI_Shop").GetComponent<UI_Shop>();
                                uiShop.InitData(m_ShopType);
                            });
                    }
                }
            }
            else if (m_uiIndex == 2)
            {
                //丢弃道具
                if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "drop")))
                {
                    // A drop click loads the get-path and backpack resources, then opens the
                    // get-path view for m_ItemId. Its callback adds this popup type as the last
                    // UI.
                    List<string> list = UI_HeroGetPath.GetResName();
                    list.AddRange(UI_BackpackList.GetResName());

                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list, () =>
                        {
                            UIManager.GetHeroGetPath().InitData(m_ItemId, () =>
                                {
                                    UIManager.AddLastUI<UI_FoodLv3>();
                                });
                        }));
                }
                //使用道具
                else if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "use")))
                {
                }
                else if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "sell")))
                {
                    // Opens the sell popup for the same item, shows it with NGuiPopup and then
                    // closes this popup.
                    StartCoroutine(UICommon.LoadUIRes(UI_SellItem.GetResName(), () =>
                        {
                            UI_SellItem uiSellItem = UIManager.GetSellItem();
                            uiSellItem.initData(m_ItemId);
                            NGuiHelper.NGuiPopup(uiSellItem.gameObject);
                            UIManager.DestroyFoodLv3();
                            if (UIManager.CheckUITop<UI_HeroRareTip>())
                            {
                                UIManager.GetHeroRareTip().Close();
                            }
                        }));
                }
                else if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_FoodLv3", "levelUp")))
                {
                    // 升级道具需要用材料进行升级【如：宝石升级】
                    if (m_ItemId > 56100 && m_ItemId < 56200)
                    {
                        tbl_GemInfo gemInfo = GameData.GetGemInfo(m_ItemId);
                        if (gemInfo.Lv >= GameConfig.maxGemLv)
                        {
                            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_FoodLv3", "stoneLvMax"));
                        }
                        else
                        {
                            //此处进入宝石升级界面
                            StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), () =>
                                {
                                    UIManager.GetGemLevelUp().InitData(m_ItemId, true);
                                    UIManager.DestroyFoodLv3();
                                    if (UIManager.CheckUITop<UI_HeroRareTip>())
                                    {
                                        UIManager.GetHeroRareTip().Close();
                                    }
                                }));
                        }
                    }
                    else
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_FoodLv3", "notOpen"));
                    }
                }
            }
        }
        else if (obj == m_BtnCancel)
        {
            // Cancel acts only when its label reads sell. It opens the sell popup like OK does,
            // without the NGuiPopup call, and closes this popup.
            if (m_uiLabelCancel.text.Equals(GameData.GetLocalText("UI_FoodLv3", "sell")))
            { //出售道具
                StartCoroutine(UICommon.LoadUIRes(UI_SellItem.GetResName(), () =>
                    {
                        UI_SellItem uiSellItem = UIManager.GetSellItem();
                        uiSellItem.initData(m_ItemId);
                        UIManager.DestroyFoodLv3();
                        if (UIManager.CheckUITop<UI_HeroRareTip>())
                        {
                            UIManager.GetHeroRareTip().Close();
                        }
						
                    }));
            }
        }
    }
}
