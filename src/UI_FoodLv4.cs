/*
 * Drives a recipe panel that walks down an item's ingredient tree. m_ItemList holds the chain of
 * opened items, root first, and each entry is shown as a cloned breadcrumb icon in a horizontal
 * scroll view. For the last entry, resetPanelUI shows either the ingredient rows of its recipe
 * (showCook) or, when the recipe has no ingredients, the stages that drop it (showGameLv). It also
 * sets the main button's label, which BtnClick later reads back to choose between cooking,
 * combining and closing. Clicking an ingredient pushes it with AddScrollItem, clicking an earlier
 * breadcrumb pops back with DeleteScrollItem, and cooking checks coins, asks the server when
 * logged in, then updates items and plays the animations. The static m_UIType and m_ID, set by
 * initData or initComboData after Awake, pick food or combo mode and name the root; one of these
 * must run before any click, since the handlers read the last list entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every widget lookup in this component uses paths under its child foodLv4.
/// </summary>
public class UI_FoodLv4 : MonoBehaviour
{
	/// <summary>
	/// 加载图片资源
	/// </summary>
	/// <returns>The res name.</returns>
	public static List<string> GetResName()
	{
        // OnDestroy passes this same list to ReleaseAssetFromDict.
        string[] Res = 
		{ 
			"Food/UI_FoodLv4",
        };
        return new List<string>(Res);
	}

    private int m_heroId;
	private tbl_FoodInfo m_FoodData;
    private GameObject m_GameLvBlock;
    private UILabel m_GameLvTips;
    private GameObject m_CookBlock;
    private GameObject m_CompSrcItem;
    private GameObject m_CompSrcCurItem;
    private GameObject m_BtnCook;
    private UILabel m_uiLabelCook;
    /// <summary>
    /// Its x is the gap between the two template breadcrumbs, measured in Awake; AddScrollItem
    /// shifts the Nth clone right by (N-1) times that gap.
    /// </summary>
    private Vector3 m_ItemDis;
    private UILabel m_uiFoodName;
    private UIScrollView m_ScrollView;
    /// <summary>
    /// Chain of opened item ids: index 0 is the root pushed by initData or initComboData, and the
    /// last entry is the item whose recipe is on screen. Breadcrumb clone scrollItemN shows entry
    /// N-1.
    /// </summary>
    private List<int> m_ItemList;
    /// <summary>
    /// Ingredient rows last drawn by showCook; both cook animations clone these rows.
    /// </summary>
    List<GameObject> m_CookingObjList;
    private int m_Position;
    /// <summary>
    /// Static, so it outlives the instance: OnDestroy and the battle callbacks read it to tell food
    /// mode from combo mode.
    /// </summary>
    public static ComposeUIType m_UIType;
    /// <summary>
    /// Root item id of the chain; makeFoodContent compares a cooked id with it to pick the
    /// animation, and Forge compares the current entry with it.
    /// </summary>
    public static int m_ID;
    /// <summary>
    /// True while cook animation clones are flying; all three main-button actions are ignored while
    /// it is set.
    /// </summary>
    private bool m_IsCookPlay;
    private GameObject m_RecipeEffectParentObj;
    private GameObject m_RecipeEffectObj;
    private UIScrollView m_ScrollView2;
    private GameObject m_GameLvItem;
    /// <summary>
    /// Item whose drop stages were last listed; it is passed to the battle panel's initInfo.
    /// </summary>
    private int m_FromID;
    private static LoadAssetBundle_Callback cbl;

    int[] m_StageIds = new int[12];
    List<GameObject> m_LootList = new List<GameObject>();
    /// <summary>
    /// Six localized difficulty names, each prefixed with an NGUI [rrggbb] colour tag; showGameLv
    /// indexes it with an activity stage id's last digit minus one.
    /// </summary>
    string[] DifficultyLevel = new string[]{
        "[ffffff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_1"),
        "[72ff2c]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_2"),
        "[58e9ff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_3"),
        "[ee62ff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_4"),
        "[ffaf12]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_5"),
        "[eaff00]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_6")
    };


    /// <summary>
    /// Caches widgets by path and wires every clickable to BtnClick; it fills in no item data, so
    /// initData or initComboData must follow.
    /// </summary>
    private void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);

        UIManager.GrayShade(-1, gameObject);

        // Hidden until resetPanelUI decides between the cook block and the stage block.
        m_CookBlock = transform.Find("foodLv4/pengren").gameObject;
        m_CookBlock.SetActive(false);
        m_GameLvTips = transform.Find("foodLv4/guangka/budiaoluo").GetComponent<UILabel>();
        m_GameLvTips.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_ScrollView = transform.Find("foodLv4/shiwutubiaoxinx/ScrollView").GetComponent<UIScrollView>();
        m_CompSrcItem = transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi1").gameObject;
        m_CompSrcItem.SetActive(false);
        transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi2").gameObject.SetActive(false);
        // Both template breadcrumbs stay hidden; only clones made by AddScrollItem are shown,
        // spaced by this measured gap.
        m_ItemDis = new Vector3(transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi2").transform.localPosition.x - m_CompSrcItem.transform.localPosition.x, m_CompSrcItem.transform.localPosition.y, 1);
        m_BtnCook = transform.Find("foodLv4/icon_penren/icon_penren").gameObject;
        UIEventListener.Get(m_BtnCook).onClick = BtnClick;
        m_uiLabelCook = transform.Find("foodLv4/icon_penren/zhuangbei_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelCook, 2, Color.black, "FZHTJW");
        m_uiLabelCook.effectStyle = UILabel.Effect.Outline;
        transform.Find("foodLv4/pengren/penrenhuafei/jinbitubiao").localPosition = new Vector3 (10f, 0, 0);
        transform.Find("foodLv4/pengren/penrenhuafei/penrenhuafei_wenzi").localPosition = new Vector3(-55f, -4f, 0);
        // Row guanliantiao_i holds i ingredient icons, so this wires 1 + 2 + 3 + 4 = 10 buttons;
        // BtnClick walks the same nesting to find which one was hit.
        for (int i = 1; i < 5; i++)
        {
            GameObject row = m_CookBlock.transform.Find("guanliantiao_" + i).gameObject;
            for (int k = 1; k <= i; k++)
            {
                UIEventListener.Get(row.transform.Find("icon" + k + "/shiwutubiaoxinxi/icon_bg").gameObject).onClick = BtnClick;
            }
        }

        m_ScrollView2 = transform.Find("foodLv4/guangka/guangka1/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView2.movement = UIScrollView.Movement.Vertical;
        m_ScrollView2.transform.Find("weizhi").localPosition = new Vector3(0f, -115f, 0f);
        m_GameLvItem = m_ScrollView2.transform.Find("guangka1").gameObject;
        m_GameLvItem.SetActive(false);
        // Lets drags on a stage entry scroll the stage list; each clone made by showGameLv carries
        // this component too.
        m_GameLvItem.transform.Find("icon_xuanguanka").gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView2;
        m_GameLvBlock = transform.Find("foodLv4/guangka").gameObject;
        // Removes the drag handler from the stage block itself, so drags there no longer move a
        // scroll view through it.
        Destroy(m_GameLvBlock.GetComponent<UIDragScrollView>());


        gameObject.transform.Find("foodLv4/liaolijieshao_di_Coordinates").gameObject.SetActive(false);
        m_ItemList = new List<int>();
        m_CookingObjList = new List<GameObject>();
        m_uiFoodName = transform.Find("foodLv4/shuwumingzi_wenzi").GetComponent<UILabel>();
        NGuiHelper.NGuiRebindFont(m_uiFoodName.transform, "Fonts/FZYHJT");
        // Gives the background a BoxCollider sized to its sprite, so NGUI touch events hit the
        // background.
        transform.Find("foodLv4/3cengditu_di").gameObject.AddComponent<BoxCollider>().size = new Vector3(transform.Find("foodLv4/3cengditu_di").GetComponent<UISprite>().width, transform.Find("foodLv4/3cengditu_di").GetComponent<UISprite>().height);
    }

    /// <summary>
    /// Lets the label grow with its text and anchors it at its left edge.
    /// </summary>
    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// Lets the label grow with its text and anchors it at its centre.
    /// </summary>
    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

	void Start ()
	{
        // Depths are assigned to the panel first and then to its separately managed parts: both
        // scroll views, the cook block and, when a FoodLv3 panel exists, the child of that name.
        UIManager.SetDepth(gameObject);
        UIManager.SetDepth(m_ScrollView.gameObject);
        UIManager.SetDepth(m_ScrollView2.gameObject);
        UIManager.SetDepth(m_CookBlock.gameObject);
		if (UIManager.UIExist<UI_FoodLv3> ()) {
			UIManager.SetDepth(transform.Find ("UI_FoodLv3").gameObject);
		}
	}

    void OnDestroy()
    {
        // In food mode the hero panel is refreshed with InitData4 once its resources load. The
        // coroutine runs on the UIManager host because coroutines started on this component stop
        // when its object is destroyed.
        if (m_UIType == ComposeUIType.FoodUI && UIManager.UIExist<UI_Hero>())
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(), delegate
            {
                UIManager.GetHero().InitData4();
            }));
        }
        UIManager.RemoveDict<UI_FoodLv4>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }


    /// <summary>
    /// Server path of cooking: the response must pass both the transport result and the rt field of
    /// the parsed body before makeFoodContent applies the cook locally. On a failed rt only err is
    /// logged, and a failed transport does nothing here.
    /// </summary>
    private void RecipeItem(int Id)
    {
        HttpCmd cmd = HttpCmd.CmdRecipeItem(Id);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("MakeFood: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common objPELVATIA_Common = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (objPELVATIA_Common.rt == (int)HttpResult.Success)
                {
                    makeFoodContent(Id);
                }
                else
                {
                    Debug.Log(objPELVATIA_Common.err);
                }
            }
        }));
    }

    /// <summary>
    /// Applies the cook, then redraws the panel for the same id so counts update; resetPanelUI
    /// rebuilds m_CookingObjList from that recipe, and the animation clones those rows. Cooking the
    /// root plays CookCurAnim; any deeper item plays CookNoCurAnim, which pops back to its parent.
    /// </summary>
    private void makeFoodContent(int Id)
    {
        ItemWrapper.Cook(Id);
        resetPanelUI(Id);
        if (Id == m_ID)
        {
            CookCurAnim();
        }
        else
        {
            CookNoCurAnim();
        }
    }

	/// <summary>
	/// Single click handler for every widget wired in Awake, AddScrollItem and showGameLv. It tells
	/// them apart by comparing the sender with objects found by path or name, and stops at the
	/// first match.
	/// </summary>
	private void BtnClick(GameObject button)
	{
        if (button == m_BtnCook)
        {
            // The label text set by resetPanelUI is the button's state: cook in food mode, combine
            // in combo mode, back when the item cannot be cooked from here.
            if (m_uiLabelCook.text.Equals(GameData.GetLocalText("UI_FoodLv4", "cook")) && !m_IsCookPlay)
            {
                // The recipe on screen is always that of the last chain entry.
                int Id = m_ItemList[m_ItemList.Count - 1];
                tbl_Recipe recipe = ItemWrapper.FindRecipe(Id);
                // Too few coins opens the buy-coins prompt; otherwise a logged-in player goes
                // through RecipeItem, and a player who is not logged in is cooked locally at once.
                if (recipe.Cost > PlayerData.Coin)
                {
                    UI_GoldStone.CreateNoCoinGoGoldUI();
                }
                else
                {
                    if (PlayerData.IsLogined)
                    {
                        RecipeItem(Id);
                    }
                    else
                    {
                        makeFoodContent(Id);
                    }
                }
            }
            else if (m_uiLabelCook.text.Equals(GameData.GetLocalText("UI_FoodLv4", "combine")) && !m_IsCookPlay)
            {
                int Id = m_ItemList[m_ItemList.Count - 1];
                tbl_Recipe recipe = ItemWrapper.FindRecipe(Id);
                // resetPanelUI disables the button for the combo root when the player's level is
                // under the item's LvLimit, so the click is dropped before any coin check.
                if (!m_BtnCook.GetComponent<UIButton>().isEnabled)
                {
                    return;
                }
                if (recipe.Cost > PlayerData.Coin)
                {
                    UI_GoldStone.CreateNoCoinGoGoldUI();
                }
                else
                {
                    if (PlayerData.IsLogined)
                    {
                        RecipeItem(Id);
                    }
                    else
                    {
                        makeFoodContent(Id);
                    }
                }
            }
            else if (m_uiLabelCook.text.Equals(GameData.GetLocalText("UI_FoodLv4", "back")) && !m_IsCookPlay)
            {
                UIManager.DestroyFoodLv4();
            }
        }
        else
        {
            // Breadcrumb click: scrollItem(i+1) shows entry i. Clicking the last one does nothing;
            // otherwise every later entry is popped. Example: with 4 entries, clicking scrollItem2
            // (i = 1) pops 4 - 1 - 1 = 2, leaving scrollItem2 current.
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                if (button == m_CompSrcItem.transform.parent.Find("scrollItem" + (i + 1)).gameObject)
                {
                    int k = m_ItemList.Count;
                    if (k == i + 1)
                    {
                        return;
                    }
                    else
                    {
                        DeleteScrollItem(k - i - 1);
                    }
                    return;
                }
            }

            // Ingredient click: icon k in any row maps to FragmentID[k-1] of the current recipe,
            // the same index showCook used to fill it.
            for (int i = 1; i < 5; i++)
            {
                GameObject row = m_CookBlock.transform.Find("guanliantiao_" + i).gameObject;
                for (int k = 1; k <= i; k++)
                {
                    if (button == row.transform.Find("icon" + k + "/shiwutubiaoxinxi/icon_bg").gameObject)
                    {
                        tbl_Recipe recipe = ItemWrapper.FindRecipe(m_ItemList[m_ItemList.Count - 1]);
                        AddScrollItem(recipe.FragmentID[k - 1]);
                        return;
                    }
                }
            }

            // Stage click: entry i of m_LootList matches m_StageIds[i], because showGameLv fills
            // both in step.
            for (int i = 0; i < m_LootList.Count; i++)
            {
                if (button == m_LootList[i].transform.Find("icon_xuanguanka").gameObject)
                {

                    // Ids whose value divided by 100000 is 4 are activity stages; they are first
                    // checked against their open days, and a closed one shows its opening time as
                    // a hint.
                    if (m_StageIds[i] / 100000 == 4)
                    {
                        tbl_LimitedInfo data = GameData.GetLimitedInfoByStageID(m_StageIds[i]);
                        if (!UI_HeroGetPath.SetStageOpenDay(data))
                        {
                            UI_Tips.MessageHint(gameObject, UI_HeroGetPath.GetOpenTime(data));
                            return;
                        }
                    }
                    // A stage that is not open ignores the click without a message.
                    if (!StageWrapper.CheckStageIsOpen(m_StageIds[i]))
                    {
                        return;
                    }
                         int i2 = i;
                         StartCoroutine(
                             UICommon.LoadUIRes(UI_BattleChooseLv3.GetResName(), ()=>
                         {
                             // Once the battle panel's resources load, the chosen stage is stored
                             // as the last stage and the current choice, and the skill panel's
                             // origin is set to FoodLv4.
                             PlayerData.LastStage = m_StageIds[i2];
                             UI_SkipComboSkill.s_FromType = FromType.FoodLv4;

                             UI_BattleChooseLv2_New.s_NowChooseID = m_StageIds[i2];

                             UI_BattleChooseLv3 uiLv3 = UIManager.GetBattleChooseUILv3();

                             // The stage category is the id divided by 100000: 1 Normal, 2 Hard, 3
                             // Hell, 4 Activity; any other value stays Normal. Example: 300512 /
                             // 100000 = 3, so Hell.
                             HardLevel hardLevel = HardLevel.Normal;
                             switch (m_StageIds[i2] / 100000)
                             {
                                 case 4:
                                     hardLevel = HardLevel.Activity;
                                     break;
                                 case 3:
                                     hardLevel = HardLevel.Hell;
                                     break;
                                 case 2:
                                     hardLevel = HardLevel.Hard;
                                     break;
                                 case 1:
                                     hardLevel = HardLevel.Normal;
                                     break;
                             }
                             // initInfo takes two callbacks: the first closes the panels behind
                             // the battle choice (the hero panel in food mode; the combo panel and
                             // this one in combo mode), the second rebuilds this chain from its
                             // root.
                             uiLv3.initInfo(m_StageIds[i2], hardLevel,
                                 () =>
                                 {
                                     if (m_UIType == ComposeUIType.FoodUI)
                                     {
                                         UIManager.DestroyHero();
                                     }
                                     else if (m_UIType == ComposeUIType.ComboUI)
                                     {
                                         UIManager.DestroyComboSkill();
                                         UIManager.DestroyFoodLv4();
                                     }
                                 },
                                 () =>
                                 {
                                     // Pops down to the root, empties the list, then pushes the
                                     // root again through initData, using the cached
                                     // FoodConfigInfo values, or through initComboData.
                                     DeleteScrollItem(m_ItemList.Count - 1);
                                     m_ItemList.Clear();
                                     if (m_UIType == ComposeUIType.FoodUI)
                                     {
                                         StartCoroutine(
                                             UICommon.LoadUIRes(UI_FoodLv3.GetResName(), ()=>
                                         {
                                             UIManager.GetFoodLv3().InitRareUpData(FoodConfigInfo.foodFoodData, FoodConfigInfo.foodHeroId, FoodConfigInfo.foodPosition, false);
                                             initData(FoodConfigInfo.foodFoodData, FoodConfigInfo.foodHeroId, FoodConfigInfo.foodPosition);
                                         }
                                         ));
                                     }
                                     else
                                     {
                                         initComboData(m_ID);
                                     }
                                 }, m_FromID);

                             // Registers this panel as the one to come back to, then closes the
                             // hero panel and this panel before the battle panel pops up and shows
                             // its model and formation.
                             UIManager.AddLastUI<UI_FoodLv4>();
                             UIManager.DestroyHero();
                             UIManager.DestroyFoodLv4();


                             NGuiHelper.NGuiPopup(uiLv3.gameObject, new ActionCallback(() =>
                                 {
                                     uiLv3.ShowModel();
                                     uiLv3.ShowFormation();
                                 }));
                         }
                         ));
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Brings the FoodLv3 panel in beside this one: after its resources load it is reparented to
    /// this panel's parent at unit scale, refilled, greyed by grayObj and slid to the origin over
    /// 0.2 seconds, while this panel is destroyed. The object is captured in tempObj before the
    /// load starts.
    /// </summary>
    private void MoveAnim()
    {
        GameObject tempObj = this.gameObject;
        StartCoroutine(
            UICommon.LoadUIRes(UI_FoodLv3.GetResName(),  () =>
        {
            UI_FoodLv3 uiLv3 = UIManager.GetFoodLv3();
            uiLv3.gameObject.transform.parent = tempObj.transform.parent;
            uiLv3.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            uiLv3.InitRareUpData(m_FoodData, m_heroId, m_Position, true);
            uiLv3.transform.Find("grayObj").gameObject.SetActive(true);
            iAction.AddAction(uiLv3.gameObject, new ActionSequence(new ActionMoveTo(0.2f, new Vector3(0f, 0f, 0f))));
            UIManager.DestroyFoodLv4();
        }
        ));
    }

    /// <summary>
    /// Animation after cooking the root item. It first loads the HeroRareUp and FoodLv3 resources
    /// on the coroutine host, then clones every ingredient row, gives each clone its own UIPanel
    /// and depth, and eases it from the row's spot to (0, 110, 0) over 0.3 seconds before
    /// destroying it.
    /// </summary>
    private void CookCurAnim()
    {
        List<string> resList = new List<string>();
        resList.AddRange(UI_HeroRareUp.GetResName());
        resList.AddRange(UI_FoodLv3.GetResName());
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resList, ()=>
        {

            GameObject[] objs = new GameObject[m_CookingObjList.Count];
            m_IsCookPlay = true;
            bool temp = true;
            for (int i = 0; i < m_CookingObjList.Count; i++)
            {
                objs[i] = Instantiate(m_CookingObjList[i]);
                objs[i].transform.Find("shiwutubiaoxinxi").gameObject.SetActive(true);
                objs[i].transform.Find("liaolibaifengbi_wenzi").gameObject.SetActive(false);
                objs[i].AddComponent<UIPanel>();
                int k = i;
                UIManager.SetDepth(objs[i]);
                objs[i].transform.parent = m_CookingObjList[i].transform.parent;
                objs[i].transform.localScale = new Vector3(1, 1, 1);
                objs[i].transform.localPosition = m_CookingObjList[i].transform.localPosition;
                iAction.AddAction(objs[k],
                new ActionSequence(new ActionEase(0.3f, 0.5f, new ActionMoveTo(0.3f, new Vector3(0f, 110f, 0f))), new ActionCallback(() =>
                {
                    // temp is shared by all clones, so only the first clone to finish refreshes
                    // FoodLv3, and only in food mode; every clone's callback clears m_IsCookPlay.
                    if (temp)
                    {
                        temp = !temp;
                        if (m_UIType == ComposeUIType.FoodUI)
                        {
                            UIManager.GetFoodLv3().InitRareUpData(m_FoodData, m_heroId, m_Position, true);
                        }
                    }
                    Destroy(objs[k]);
                    m_IsCookPlay = false;
                })));
            }
            // The forge effect is created on first use; Forge then replays it.
            ForgeAnim(() =>
            {
                StartCoroutine(Forge());
            });
        }
        ));

    }

    /// <summary>
    /// Same flight as CookCurAnim but without loading resources first; the first clone to land pops
    /// one chain entry, returning to the parent recipe whose ingredient was just made.
    /// </summary>
    private void CookNoCurAnim()
    {
        GameObject[] objs = new GameObject[m_CookingObjList.Count];
        m_IsCookPlay = true;
        bool temp = true;
        for (int i = 0; i < m_CookingObjList.Count; i++)
        {
                objs[i] = Instantiate(m_CookingObjList[i]);
                objs[i].transform.Find("shiwutubiaoxinxi").gameObject.SetActive(true);
                objs[i].transform.Find("liaolibaifengbi_wenzi").gameObject.SetActive(false);
                objs[i].AddComponent<UIPanel>();
                int k = i;
                UIManager.SetDepth(objs[i]);
                objs[i].transform.parent = m_CookingObjList[i].transform.parent;
                objs[i].transform.localScale = new Vector3(1, 1, 1);
                objs[i].transform.localPosition = m_CookingObjList[i].transform.localPosition;
                iAction.AddAction(objs[k],
                    new ActionSequence(new ActionEase(0.3f, 0.5f,new ActionMoveTo(0.3f, new Vector3(0f, 110f, 0f))), new ActionCallback(() =>
                    {
                        if (temp)
                        {
                            temp = !temp;
                            DeleteScrollItem(1);
                        }
                        Destroy(objs[k]);
                        m_IsCookPlay = false;
                    })));
        }
        ForgeAnim(() =>
        {
            StartCoroutine(Forge());
        });


    }

    private IEnumerator Forge()
    {
        // After a 0.2 second wait the effect is turned off and on, so it plays again even when it
        // was already active.
        yield return new WaitForSeconds(0.2f);
        m_RecipeEffectObj.SetActive(false);
        m_RecipeEffectObj.SetActive(true);
        // In combo mode, when the current entry is the root, the combo unlock panel opens for m_ID
        // after 0.5 more seconds and the effect is hidden.
        if (m_UIType == ComposeUIType.ComboUI && m_ItemList[m_ItemList.Count - 1] == m_ID)
        {
            yield return new WaitForSeconds(0.5f);

            StartCoroutine(UICommon.LoadUIRes(UI_ComboUnLock.GetResName(), () =>
                {
                    m_RecipeEffectObj.SetActive(false);
                    UIManager.GetComboUnLock().InitRecipeData(m_ID);
                }));
        }
        else
        {
            yield break;
        }
    }

    private void ForgeAnim(System.Action callback = null)
    {
        // Creates the one-shot effect once, at the cook block's main icon, and caches its parent
        // and the effect object; the callback runs after creation, or at once when the effect
        // already exists. The effect starts hidden so Forge decides when it shows.
        if (m_RecipeEffectParentObj == null)
        {
            List<UICommon.UI3DData> objPaths = new List<UICommon.UI3DData>();
            UICommon.UI3DData data = new UICommon.UI3DData();
            data.ModelPath = "Prefabs/Effects/UI/effect_uizhuijiji";
            data.Pos = m_CookBlock.transform.Find("shiwutubiaoxinxi_a").position;
            data.IsLoop = false;
            data.Z = 17.23543f;
            data.Rot = new Vector3(0f, 0f, 0f);
            data.ActionName = new List<string>();
            data.name = "effect_uizhuijiji";
            objPaths.Add(data);
            UICommon.CreateUI3DExpEffect(objPaths, this, null, (obj) =>
                    {
                        m_RecipeEffectParentObj = obj.transform.parent.gameObject;
                        m_RecipeEffectObj = m_RecipeEffectParentObj.transform.Find("effect_uizhuijiji").gameObject;
                        m_RecipeEffectObj.SetActive(false);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
        }
        else
        {
            if (callback != null) { callback(); }
        }

    }

    private void returnBack()
    {
        UIManager.DestroyFoodLv4();
    }

    void Update()
    {
        // Registers the escape handler every frame; escape closes this panel through returnBack.
        UIManager.SetEscapeCallback<UI_FoodLv4>(() =>
            {
                returnBack();
            });
    }

    /// <summary>
    /// Starts a food-mode chain: the root is foodData.Item[position], which also becomes the first
    /// stage source. The three arguments are kept in FoodConfigInfo so the battle callback and
    /// RefreshFoodUI can rebuild the chain later.
    /// </summary>
    public void initData(tbl_FoodInfo foodData, int heroId, int position)
    {
        m_UIType = ComposeUIType.FoodUI;

        m_FoodData = foodData;
        m_heroId = heroId;
        m_Position = position;

        m_ID = m_FoodData.Item[m_Position];

        m_FromID = m_FoodData.Item[m_Position];

        AddScrollItem(m_FoodData.Item[m_Position]);

        FoodConfigInfo.foodHeroId = heroId;
        FoodConfigInfo.foodFoodData = foodData;
        FoodConfigInfo.foodPosition = position;
    }


    public void initComboData(int comboId)
    {
        // Starts a combo-mode chain rooted at comboId. The panel is shifted left, and the cost
        // container is shown with its number, text and coin icon hidden.
        transform.Find("foodLv4").localPosition = new Vector3(-93f, -2f, 0f);
        GameObject goldObj = transform.Find("foodLv4/pengren/penrenhuafei").gameObject;
        goldObj.SetActive(true);
        goldObj.transform.Find("penrenhuafei_shunzi").gameObject.SetActive(false);
        goldObj.transform.Find("penrenhuafei_wenzi").gameObject.SetActive(false);
        goldObj.transform.Find("jinbitubiao").gameObject.SetActive(false);

        m_UIType = ComposeUIType.ComboUI;
        m_ID = comboId;

        AddScrollItem(comboId);
    }

    public void setCompSrcCurItemActive(bool isEnable)
    {
        // m_CompSrcCurItem is null until AddScrollItem has run once.
        m_CompSrcCurItem.gameObject.SetActive(isEnable);
    }

    private void AddScrollItem(int Id)
    {
        // Pushes Id and makes it current; the scroll view is enabled only beyond 4 entries.
        m_ItemList.Add(Id);
        if (m_ItemList.Count > 4)
        {
            m_ScrollView.enabled = true;
        }
        else
        {
            m_ScrollView.enabled = false;
        }
        if (m_CompSrcCurItem != null)
        {
            // The previous breadcrumb loses its highlight frame, which the new clone keeps.
            m_CompSrcCurItem.transform.Find("xunzhongkuang").gameObject.SetActive(false);
        }
        m_CompSrcCurItem = Instantiate(m_CompSrcItem);
        // The name scrollItemN, with N the new count, is how BtnClick and DeleteScrollItem find
        // this clone again.
        m_CompSrcCurItem.name = "scrollItem" + m_ItemList.Count;
        m_CompSrcCurItem.transform.parent = m_CompSrcItem.transform.parent;
        m_CompSrcCurItem.transform.localScale = new Vector3(1f, 1f, 1f);
        // Example: the third entry sits 2 * m_ItemDis.x right of the hidden template.
        m_CompSrcCurItem.transform.localPosition = m_CompSrcItem.transform.localPosition + new Vector3((m_ItemList.Count - 1) * m_ItemDis.x, 0f, 0f);
        m_CompSrcCurItem.gameObject.SetActive(true);
        UIEventListener.Get(m_CompSrcCurItem).onClick = BtnClick;
        UISprite IcomObj = m_CompSrcCurItem.transform.Find("icon_bg").GetComponent<UISprite>();
        UISprite ComObj = m_CompSrcCurItem.transform.Find("zhuangbei_wuqi1").GetComponent<UISprite>();
        ComObj.SetDimensions(75, 75);
        NGuiHelper.ChangeIconByID(ComObj, Id);
        NGuiHelper.ChangeSmallFrameByID(m_CompSrcCurItem.transform.Find("zhuangbeikuang").GetComponent<UISprite>(), Id);

        NGuiHelper.ChangeIconBackground(IcomObj, Id);

        // Redraws the lower block and the main button for the new current item.
        resetPanelUI(Id);
    }

    /// <summary>
    /// Pops number entries from the end. Each pass destroys the current breadcrumb, then finds the
    /// previous one by its scrollItemN name and restores its highlight. number must stay below the
    /// count, because the last line reads the remaining last entry.
    /// </summary>
    private void DeleteScrollItem(int number)
    {
        for(int i = 0; i < number; i++)
        {
            Destroy(m_CompSrcCurItem);
            m_ItemList.RemoveAt(m_ItemList.Count - 1);
            if (m_ItemList.Count > 4)
            {
                m_ScrollView.enabled = true;
            }
            else
            {
                m_ScrollView.enabled = false;
            }
            // Destroy takes effect at the end of the frame, but the lookup uses the reduced count,
            // so it finds the earlier clone rather than the one just destroyed.
            m_CompSrcCurItem = m_CompSrcItem.transform.parent.Find("scrollItem" + m_ItemList.Count).gameObject;
            if (m_CompSrcCurItem != null)
            {
                m_CompSrcCurItem.transform.Find("xunzhongkuang").gameObject.SetActive(true);
            }
        }
        resetPanelUI(m_ItemList[m_ItemList.Count - 1]);
    }

    /// <summary>
    /// Redraws everything that depends on the current item: its name, then the stage list when
    /// FragmentID[0] is -1 (no ingredients) or the ingredient rows otherwise, then the main button.
    /// </summary>
    private void resetPanelUI(int Id)
    {

        m_uiFoodName.text = ResWrapper.GetName(Id);
        if (ItemWrapper.FindRecipe(Id).FragmentID[0] == -1)
        {
            showGameLv(Id);
        }
        else
        {
            showCook(Id);
        }
        // Enabled by default; only the combo root under the level limit is disabled below.
        m_BtnCook.GetComponent<UIButton>().isEnabled = true;
        // Items cookable from this level get cook or combine; all others get back, which closes
        // the panel when clicked.
        if (ItemWrapper.IsFoodCookableInOneFloor(Id))
        {
            if (m_UIType == ComposeUIType.FoodUI)
            {
                m_uiLabelCook.text = GameData.GetLocalText("UI_FoodLv4", "cook");
            }
            else if (m_UIType == ComposeUIType.ComboUI)
            {
                if (Id == m_ID)
                {
                    if (HeroWrapper.Player.level < ItemWrapper.FindSickItemInfo(m_ID).LvLimit)
                    {
                        m_BtnCook.GetComponent<UIButton>().isEnabled = false;
                    }
                }
                m_uiLabelCook.text = GameData.GetLocalText("UI_FoodLv4", "combine");
            }
        }
        else
        {
            m_uiLabelCook.text = GameData.GetLocalText("UI_FoodLv4", "back");
        }
    }

    private void ClearLootList()
    {
        // Destroys every stage entry before showGameLv builds a fresh list.
        for (int i = 0; i < m_LootList.Count; i++)
        {
            Destroy(m_LootList[i]);
        }
        m_LootList = new List<GameObject>();
    }

    /// <summary>
    /// Builds one row per positive LootStage entry. Row i sits at template y - 72 * i. Example:
    /// entry 2 is 144 below the template. Entries that are zero or negative leave a gap.
    /// </summary>
    private void showGameLv(int itemId)
    {
        // Kept for the battle panel's initInfo when a stage listed here is picked.
        m_FromID = itemId;
        ClearLootList();
        m_CookBlock.SetActive(false);
        m_GameLvBlock.SetActive(true);
        tbl_Recipe recipe = ItemWrapper.FindRecipe(itemId);
        // Records whether any stage was listed; if none was, the recipe's Road text is shown
        // instead.
        bool temp = false;
        for (int i = 0; i < recipe.LootStage.Length; i++)
        {
            if (recipe.LootStage[i] > 0)
            {
                temp = true;
                tbl_StageInfo stageData = StageWrapper.FindStage(recipe.LootStage[i]);
                // m_StageIds is indexed by the m_LootList position, the same index BtnClick
                // reads it by. The array holds 12 slots.
                m_StageIds[m_LootList.Count] = stageData.StageID;
                GameObject gameLvObj = Instantiate(m_GameLvItem);
                gameLvObj.transform.parent = m_GameLvItem.transform.parent;
                gameLvObj.transform.localScale = m_GameLvItem.transform.localScale;
                gameLvObj.transform.localPosition = m_GameLvItem.transform.localPosition + new Vector3(0, i*(-72), 0);
                gameLvObj.name = "Stage" + recipe.LootStage[i];
                gameLvObj.SetActive(true);
                m_LootList.Add(gameLvObj);
                // The clone's own collider is removed; clicks go to its icon_xuanguanka child,
                // wired below.
                Destroy(gameLvObj.GetComponent<BoxCollider>());
                UIEventListener.Get(gameLvObj.transform.Find("icon_xuanguanka").gameObject).onClick = BtnClick;

                UILabel uiLabel2 = gameLvObj.transform.Find("wenzi/guankahaoma_wenzi").GetComponent<UILabel>();
                uiLabel2.pivot = UIWidget.Pivot.Left;

                UILabel uiLabel3 = gameLvObj.transform.Find("wenzi/guankamingcheng_wenzi").GetComponent<UILabel>();
                uiLabel3.pivot = UIWidget.Pivot.Left;
                uiLabel3.text = stageData.StageName;

                UILabel uiLabel4 = gameLvObj.transform.Find("wenzi/jingyingbaifenbi_wenzi").GetComponent<UILabel>();
                uiLabel4.pivot = UIWidget.Pivot.Left;
                uiLabel4.color = Color.white;

                UILabel uiLabel5 = gameLvObj.transform.Find("wenzi/putong_wenzi").GetComponent<UILabel>();
                uiLabel5.pivot = UIWidget.Pivot.Left;



                // Activity stages hide the stage number, show a remaining-runs count only on open
                // days, and take their difficulty from the id's last digit.
                if (recipe.LootStage[i] / 100000 == 4)
                {
                    uiLabel2.gameObject.SetActive(false);
                    uiLabel3.transform.localPosition = new Vector3(-100f, 14f, 0f);

                    tbl_LimitedInfo data = GameData.GetLimitedInfoByStageID(recipe.LootStage[i]);
                    if (UI_HeroGetPath.SetStageOpenDay(data))
                    {
                        // Purchased extra runs are looked up by StageIndex when it is non-zero,
                        // otherwise by the stage id itself.
                        int addNum = 0;
                        int index = StageWrapper.FindStage( recipe.LootStage[i]).StageIndex;
                        if (index == 0 )
                        {
                            if (PlayerData.BuyLimitCount.ContainsKey( recipe.LootStage[i] ))
                            {
                                addNum = PlayerData.BuyLimitCount[recipe.LootStage[i]];
                            }
                        }
                        else
                        {
                            if (PlayerData.BuyLimitCount.ContainsKey(index))
                            {
                                addNum = PlayerData.BuyLimitCount[index];
                            }
                        }
                        StageDynamic dynamic = StageWrapper.GetStageDynamic(recipe.LootStage[i]);
                        tbl_StageInfo stageInfo = GameData.FindStageInfo(recipe.LootStage[i]);
                        // Remaining runs over the daily limit. Example: limit 3, 2 bought and 4
                        // played gives 2 + 3 - 4 = 1, shown as 1/3.
                        uiLabel4.text = (addNum + stageInfo.DailyTimeLimit - dynamic.timesPlayed).ToString() + "/" + stageInfo.DailyTimeLimit;


                        // Red once played runs reach the limit plus purchases.
                        if (stageInfo.DailyTimeLimit + addNum <= dynamic.timesPlayed)
                        {
                            uiLabel4.color = Color.red;
                        }
                    }
                    else
                    {
                        uiLabel4.text = GameData.GetLocalText("UI_FoodLv4", "noOpen");
                    }

                    // The last digit picks the difficulty name; only digits 1 to 6 index the
                    // table. Example: an id ending in 3 reads DifficultyLevel[2].
                    int StageLv = recipe.LootStage[i] % 10;
                    uiLabel5.text = DifficultyLevel[StageLv - 1];
                    uiLabel5.transform.localPosition = new Vector3(-129f, -13f, 0f);
                }
                else
                {
                    // Other stages show their number, and a remaining count when DailyTimeLimit is
                    // above -1; at -1 the label says there is no limit.
                    uiLabel2.text = stageData.Number;
                    if (StageWrapper.IsStageOpen(recipe.LootStage[i]))
                    {
                        if (stageData.DailyTimeLimit > -1)
                        {
                            int addNum = 0;
                            int index = StageWrapper.FindStage(recipe.LootStage[i]).StageIndex;
                            if (index == 0)
                            {
                                if (PlayerData.BuyLimitCount.ContainsKey(recipe.LootStage[i]))
                                {
                                    addNum = PlayerData.BuyLimitCount[recipe.LootStage[i]];
                                }
                            }
                            else
                            {
                                if (PlayerData.BuyLimitCount.ContainsKey(index))
                                {
                                    addNum = PlayerData.BuyLimitCount[index];
                                }
                            }
                            tbl_StageInfo stageInfo = GameData.FindStageInfo(recipe.LootStage[i]);
                            StageDynamic dynamic = StageWrapper.GetStageDynamic(stageInfo.StageID);
                            uiLabel4.text = (addNum + stageInfo.DailyTimeLimit - dynamic.timesPlayed).ToString() + "/" + stageInfo.DailyTimeLimit;
                            // In this branch the label turns red only when played runs equal the
                            // limit exactly.
                            if (stageInfo.DailyTimeLimit == dynamic.timesPlayed)
                            {
                                uiLabel4.color = Color.red;
                            }
                        }
                        else
                        {
                            uiLabel4.text = GameData.GetLocalText("UI_FoodLv4", "timesNotLimit");
                        }
                    }
                    else
                    {
                        uiLabel4.text = GameData.GetLocalText("UI_FoodLv4", "notOpen");
                    }

                    // Difficulty name by category, the same division by 100000 as in BtnClick.
                    switch (stageData.StageID / 100000)
                    {
                        case 3:
                            uiLabel5.text = GameData.GetLocalText("UI_FoodLv4", "Hell");
                            break;
                        case 2:
                            uiLabel5.text = GameData.GetLocalText("UI_FoodLv4", "Hard");
                            break;
                        case 1:
                            uiLabel5.text = GameData.GetLocalText("UI_FoodLv4", "Normal");
                            break;
                    }
                }


                UISprite uiPic = gameLvObj.transform.Find("guanketubiao").GetComponent<UISprite>();
                NGuiHelper.ChangeStageIcon(uiPic, stageData.StageID);
            }
        }
        

        if (temp)
        {
            m_GameLvTips.gameObject.SetActive(false);
        }
        else
        {
            m_GameLvTips.gameObject.SetActive(true);
            m_GameLvTips.text = recipe.Road;
        }
    }

    /// <summary>
    /// Shows the cook block for Id: its icon, frame, coin cost and one ingredient row. Row i + 1
    /// holds i + 1 icons; the loop walks down from index 3 and uses the first FragmentID that is
    /// not -1. Example: FragmentID {a, b, -1, -1} stops at index 1 and fills both icons of
    /// guanliantiao_2.
    /// </summary>
    private void showCook(int Id)
    {
        m_CookingObjList.Clear();
        m_GameLvBlock.SetActive(false);
        m_CookBlock.SetActive(true);
        m_CookBlock.transform.Find("guanliantiao_1").gameObject.SetActive(false);
        m_CookBlock.transform.Find("guanliantiao_2").gameObject.SetActive(false);
        m_CookBlock.transform.Find("guanliantiao_3").gameObject.SetActive(false);
        m_CookBlock.transform.Find("guanliantiao_4").gameObject.SetActive(false);
        UISprite biaoqian = m_CookBlock.transform.Find("shiwutubiaoxinxi_a/iaolili_icon").GetComponent<UISprite>();
        biaoqian.SetDimensions(75, 75);
        NGuiHelper.ChangeIconByID(biaoqian, Id);
        NGuiHelper.ChangeSmallFrameByID(m_CookBlock.transform.Find("shiwutubiaoxinxi_a/iaolilzikuang").GetComponent<UISprite>(), Id);

        tbl_Recipe recipe = ItemWrapper.FindRecipe(Id);

        // nums[k] is compared below with the required FragmentNum[k] for each ingredient.
        List<int> nums = ItemWrapper.GetRecipeNums(recipe.FragmentID, recipe.FragmentNum);
        m_CookBlock.transform.Find("penrenhuafei/penrenhuafei_shunzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_CookBlock.transform.Find("penrenhuafei/penrenhuafei_shunzi").GetComponent<UILabel>().text = recipe.Cost.ToString();
        m_CookBlock.transform.Find("penrenhuafei/penrenhuafei_shunzi").localPosition = new Vector3(60f, -4f, 0f);
        for (int i = 3; i >= 0; i--)
        {
            if (recipe.FragmentID[i] != -1)
            {
                m_CookBlock.transform.Find("guanliantiao_" + (i+1)).gameObject.SetActive(true);
                for (int k = 0; k <= i; k++)
                {
                    int No = recipe.FragmentID[k];
                    int num = recipe.FragmentNum[k];
                    GameObject row = m_CookBlock.transform.Find("guanliantiao_" + (i+1) + "/icon" + (k+1)).gameObject;

                    
                    UISprite uiPic = row.transform.Find("shiwutubiaoxinxi/iaolili_icon").GetComponent<UISprite>();
                    uiPic.SetDimensions(75, 75);
                    NGuiHelper.ChangeIconByID(uiPic, No);
                    UISprite backPic = row.transform.Find("shiwutubiaoxinxi/icon_bg/Background").GetComponent<UISprite>();
                    NGuiHelper.ChangeIconBackground(backPic, No);
                    // The button's normal sprite is set to the background just chosen, so the
                    // button shows it again when it returns to its normal state.
                    row.transform.Find("shiwutubiaoxinxi/icon_bg").GetComponent<UIButton>().normalSprite = backPic.spriteName;
                    NGuiHelper.ChangeSmallFrameByID(row.transform.Find("shiwutubiaoxinxi/iaolilzikuang").GetComponent<UISprite>(), No);
                    UILabel uiLabel = row.transform.Find("liaolibaifengbi_wenzi").GetComponent<UILabel>();
                    uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                    uiLabel.transform.localPosition = new Vector3(0f, -41f, 0f);

                    UILabel uiHasLabel = row.transform.Find("shiwutubiaoxinxi/kepenren_wenzi").GetComponent<UILabel>();
                    uiHasLabel.gameObject.SetActive(false);
                    GameObject plus_icon = row.transform.Find("shiwutubiaoxinxi/jia1").gameObject;
                    plus_icon.SetActive(false);

                    // A short ingredient gets a red count and, when it can itself be cooked, a
                    // cook or combine hint by mode plus the plus icon; an ingredient with enough
                    // gets an orange count.
                    if (nums[k] < num)
                    {
                        uiLabel.color = Color.red;
                        
                        if (ItemWrapper.IsFoodCookableInManyFloor(No))
                        {
                            uiHasLabel.gameObject.SetActive(true);
                            if(m_UIType == ComposeUIType.FoodUI)
                            {
                                uiHasLabel.text = GameData.GetLocalText("UI_FoodLv4", "canCook");
                            }
                            else if(m_UIType == ComposeUIType.ComboUI)
                            {
                                uiHasLabel.text = GameData.GetLocalText("UI_FoodLv4", "canCombine");
                            }
                            plus_icon.SetActive(true);
                        }
                    }
                    else
                    {
                        uiLabel.color = new Color(1f, 150 / 255f, 0f);
                    }
                    uiLabel.text = ItemWrapper.GetItemCount(No) + "/" + num;
                    
                    // Collected for the cook animations, in icon order.
                    m_CookingObjList.Add(row);
                }
                break;
            }
        }
    }


    /// <summary>
    /// Rebuilds the food-mode stack from FoodConfigInfo: refreshes the hero panel and FoodLv3 and
    /// restarts this chain. It then reparents this panel under HeroRareUp and FoodLv3 under this
    /// panel, places FoodLv3 at the x of the hidden coordinates marker, and closes the battle
    /// choose panel.
    /// </summary>
    public void RefreshFoodUI(UI_Hero uiHero, UI_FoodLv3 foodLv3)
    {
        uiHero.InitData2(FoodConfigInfo.foodHeroId, FoodConfigInfo.foodHeroIds);
        foodLv3.InitRareUpData(FoodConfigInfo.foodFoodData, FoodConfigInfo.foodHeroId, FoodConfigInfo.foodPosition, false);
        initData(FoodConfigInfo.foodFoodData, FoodConfigInfo.foodHeroId, FoodConfigInfo.foodPosition);
        transform.Find("foodLv4").localPosition = new Vector3(0, transform.Find("foodLv4").localPosition.y, 0);
        transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi1").gameObject.SetActive(false);
        foodLv3.transform.Find("grayObj").gameObject.SetActive(false);
        UIManager.SetDepth(foodLv3.gameObject);
        // Shifts this panel 84 units right.
        gameObject.transform.localPosition += new Vector3(84, 0, 0);
        UI_HeroRareUp uiHeroRareUp = UIManager.GetHeroRareUp();

        uiHeroRareUp.initData(FoodConfigInfo.foodHeroId);
        gameObject.transform.parent = uiHeroRareUp.transform;
        foodLv3.transform.parent = gameObject.transform;
        foodLv3.transform.localPosition = new Vector3(0, 0, 0);
        foodLv3.gameObject.transform.localPosition = new Vector3(gameObject.transform.Find("foodLv4/liaolijieshao_di_Coordinates").localPosition.x, 0, 0);
        UIManager.DestroyBattleChooseUINew();
    }
}
