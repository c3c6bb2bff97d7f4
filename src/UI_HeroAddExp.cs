/*
 * A Unity screen where the player feeds experience potions to heroes, one potion at a time.
 * InitData builds a sorted three-column grid of hero cards, loads two particle effects, builds one
 * button per potion ID and selects a potion; Awake must run first, because it prepares the card
 * template and records the full bar width. Pressing a card starts a timer in Update that calls
 * BarAnim again and again. Each BarAnim call spends one potion locally, asks
 * HeroWrapper.HeroEatExpInfo for the resulting level and exp, and animates the card's bar.
 * Releasing the press sends the number of potions spent in one EatExp request, and its reply
 * replaces the hero's entry and turns scrolling back on.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// 英雄增加经验
/// </summary>
public class UI_HeroAddExp : MonoBehaviour
{
    /// <summary>
    /// Heroes in display order; index i here matches card m_ObjHeroList[i] and trail effect
    /// m_EffectObjs[i].
    /// </summary>
    private List<NTM_Hero> m_HeroList;
    private GameObject m_BtnBack;
    private UIScrollView m_ScrollView;
    private Vector3 m_ScrBeginPos;
    private GameObject m_Effect;
    private GameObject m_LvUpEffect;
    /// <summary>
    /// Set by the Create3dEffect load callback once m_EffectObjs is filled; Update does no effect
    /// placement before then.
    /// </summary>
    private bool CreateFlag;
    private int m_ItemId;
    /// <summary>
    /// Levels gained across all BarAnim calls since the last successful EatExp reply, which shows
    /// the level-up tips and resets this to zero.
    /// </summary>
    private int m_HeroLvUpNum;
    /// <summary>
    /// Potions spent locally since the last request; EatExp sends it as the count, and Update uses
    /// it to pick the feeding rate.
    /// </summary>
    private int m_AddExpCount;
    private int m_CurItemIndex;
    private bool m_EatExpAim;
    private bool m_IsDrag;
    /// <summary>
    /// m_PressFlag turns on automatic feeding in Update; m_PressFlag1 and m_PressFlag2 make the
    /// out-of-stock and max-level hints appear at most once per press.
    /// </summary>
    private bool m_PressFlag;
    private bool m_BarAnim;
    private bool m_PressFlag1;
    private bool m_PressFlag2;
    /// <summary>
    /// Time, in realtimeSinceStartup seconds, at which Update may spend the next potion.
    /// </summary>
    private float m_AddTime;
    /// <summary>
    /// Exp granted per potion, taken from the selected item's config Param in SetExpBtn.
    /// </summary>
    private int m_PerExp;
    /// <summary>
    /// Bar width in pixels when the bar is full; widths elsewhere are fractions of this.
    /// </summary>
    private int m_SprExpBarWidthMax;
    private long m_PressTime;
    private List<GameObject> m_ObjHeroList = new List<GameObject>();
    private List<GameObject> m_BtnExpList = new List<GameObject>();
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    private List<GameObject> m_EffectObjs = new List<GameObject>();

    /// <summary>
    /// SetExpBtn and BarAnim turn an item ID into a button index by subtracting m_ExpIDs[0] (56003
    /// gives 2), so each ID's position here equals that offset.
    /// </summary>
    private static List<int> m_ExpIDs = new List<int> { 56001, 56002, 56003, 56004, 56005 };                        //经验Item的ID（可以不按从小到大的顺序）
    #region 初始化方法

    /// <summary>
    /// 需要加载的资源
    /// </summary>
    /// <returns></returns>
    public static List<string> GetResName()
    {
        // OnDestroy passes the same list to ReleaseAssetFromDict, so any resource added here is
        // also released there.
        List<string> reslist = new List<string>();
        reslist.Add("Hero/UI_HeroAddExp");
        return reslist;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Fits the root to the screen and adds a gray shade behind the panel at alpha 0.7.
        UICommon.ScreenAutoFit(gameObject);

        //灰色幕布
        UIManager.GrayShade(-1, gameObject,0.7f);                                          
        //返回按钮
        m_BtnBack = transform.Find("close").gameObject;                                 
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        //滚动区
        m_ScrollView = transform.Find("hero/items/ScrollView").GetComponent<UIScrollView>();
        // Starting scroll position, used as the origin when InitData scrolls to a given hero.
        m_ScrBeginPos = m_ScrollView.transform.localPosition;
        m_ScrollView.movement = UIScrollView.Movement.Vertical;                         //设置滚动模式
        //Item
        var objItem = transform.Find("hero/items/ScrollView/item").gameObject;
        // The template card stays hidden; InitData shows clones of it.
        objItem.SetActive(false);
		var sprExpTemp = objItem.transform.Find("bar/bar").GetComponent<UISprite>();
		// With a left pivot, width changes grow the bar from its left edge. The "pos" child added
		// here is copied into every clone, and Update moves it to the bar's right end to place the
		// trail effect.
		sprExpTemp.pivot = UIWidget.Pivot.Left;
		var objTemp = new GameObject ();
		objTemp.transform.parent = sprExpTemp.transform;
		objTemp.transform.localScale = Vector3.one;
		objTemp.name = "pos";
		// Width read after the pivot change; this becomes the 100% width for every card's bar.
		m_SprExpBarWidthMax = objItem.transform.Find("bar/bar").GetComponent<UISprite>().width;
    }

    private void SetBg()
    {
        // Collects the four numbered decoration sprites plus the unnumbered one, and passes all
        // five to ChangeUIBackground.
        List<UISprite> listright = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            listright.Add(transform.Find("hero/huawen" + (i + 1)).GetComponent<UISprite>());
        }
        listright.Add(transform.Find("hero/huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(listright);

    }

    private void CreateExpBottle()
    {
        // Cleared so that positions in m_BtnExpList keep matching positions in m_ExpIDs as
        // SetExpObj appends to it.
        m_BtnExpList.Clear();
        var objTemp = transform.Find("hero/class/btn").gameObject;
        //变更显示三个状态的按钮
        SetExpObj(objTemp, m_ExpIDs[0]);
        // Spacing between potion buttons comes from the distance between "btn" and the "btn_pos"
        // marker. Button i sits i spacings away from the first, so the fourth button is three
        // spacings away.
        float unit = transform.Find("hero/class/btn_pos").localPosition.y - objTemp.transform.localPosition.y;
        for (int i = 1; i < m_ExpIDs.Count; i++)
        {
            var obj = createObj(objTemp, "btn" + i);

            obj.transform.localPosition = objTemp.transform.localPosition + new Vector3(0, i*unit, 0);

            int index = m_ExpIDs[i];
            SetExpObj(obj, index);
        }
    }

    /// <summary>
    /// Fills one potion button with icon, rarity frame, name and stock, and appends its "ys" child
    /// to m_BtnExpList; BtnClick later finds the index by matching against that list.
    /// </summary>
    private void SetExpObj(GameObject _obj, int ID)
    {
        var itemInfo = ItemWrapper.FindItemInfo(ID);

        var sprItem = _obj.transform.Find("yaoshui/icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(sprItem, ID, string.Empty, false);

        var sprFrame = _obj.transform.Find("yaoshui/frame").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(sprFrame, itemInfo.Rare);

        var lblName = _obj.transform.Find("ys_ming").GetComponent<UILabel>();
        lblName.text = itemInfo.Name;

        var lblNum = _obj.transform.Find("ys_shu").GetComponent<UILabel>();
        lblNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        lblNum.text = ItemWrapper.GetItemCount(ID).ToString();

        // The "ys_hei" object is active only while stock of this potion is zero.
        var objNull = _obj.transform.Find("ys_hei").gameObject;
        if (ItemWrapper.GetItemCount(ID) > 0)
            objNull.SetActive(false);
        else
            objNull.SetActive(true);
        var btnSort = _obj.transform.Find("ys").GetComponent<UIButton>();
        UIEventListener.Get(btnSort.gameObject).onClick = BtnClick;
        m_BtnExpList.Add(btnSort.gameObject);
    }

    //克隆控件
    private GameObject createObj(GameObject obj, string name, bool isShow = true)
    {
        //克隆一个控件用来显示刷新list
        var it = Instantiate(obj);
        // The clone is placed under the same parent as the original, so it shares its layout and
        // panel; its scale is set to one and it is shown unless isShow is false.
        it.transform.parent = obj.transform.parent;
        it.transform.localScale = new Vector3(1, 1, 1);
        it.name = name;
        it.SetActive(isShow);
        return it;
    }

    /// <summary>
    /// 选择经验药水
    /// </summary>
    /// <param name="index"></param>
    private void SetExpBtn(int index)
    {
        // When the chosen potion has no stock, a hint is shown and the current selection, m_ItemId
        // and m_PerExp are left as they were.
        if (ItemWrapper.GetItemCount(m_ExpIDs[index]) == 0)
        {
            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroAddExp", "noExpBottle"));
            return;
        }
        // Every button is reset to unselected first; then the chosen "ys" is hidden and its
        // "xuanzhong" marker is shown.
        for (int i = 0; i < m_BtnExpList.Count; i++)
        {
            m_BtnExpList[i].SetActive(true);
            m_BtnExpList[i].transform.parent.Find("xuanzhong").gameObject.SetActive(false);
        }
        m_BtnExpList[index].SetActive(false);
        m_BtnExpList[index].transform.parent.Find("xuanzhong").gameObject.SetActive(true);
        m_ItemId = m_ExpIDs[index];
        m_PerExp = GameData.GetItemConfigByID(m_ItemId).Param;
    }

    /// <summary>
    /// 英雄排序：出列的后置，再按战力、等级、ID从大到小
    /// </summary>
    private static int sortedFunc(HeroInfo item1, HeroInfo item2)
    {
        // m_IsLineUp is 0 for team members and 1 otherwise, so team members come first. Ties are
        // broken by combat power, then level, then table ID, each in descending order. For
        // example, combat 500 against 300 returns -1, so the 500 hero comes first.
        if (item1.m_IsLineUp > item2.m_IsLineUp)
            return 1;
        if (item1.m_IsLineUp < item2.m_IsLineUp)
            return -1;
        if (item1.m_Combat < item2.m_Combat)
            return 1;
        if (item1.m_Combat > item2.m_Combat)
            return -1;
        if (item1.m_NTM_Hero.level < item2.m_NTM_Hero.level)
            return 1;
        if (item1.m_NTM_Hero.level > item2.m_NTM_Hero.level)
            return -1;
        if (item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID)
            return 1;
        if (item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID)
            return -1;
        return 0;
    }

    /// <summary>
    /// 增加英雄初始化
    /// </summary>
    /// <param name="heroID"></param>
    public void InitData(int ExpID, int heroID = -1)
    {
        //将所有队伍列表的英雄加入
        List<HeroInfo> hero_List = new List<HeroInfo>();
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            // Heroes with an id of 19000 or above never appear on this screen.
            if (PlayerData.Heros[i].id >= 19000)
                continue;
            int inTeam;
            var hero = PlayerData.Heros[i];
            var heroInfo = HeroWrapper.FindHeroInfo(hero.id);
			
            // inTeam is 0 for team members, which sortedFunc places ahead of the rest.
            if (HeroWrapper.IsHeroInTeam(heroInfo.ID))
                inTeam = 0;
            else
                inTeam = 1;

            if (heroInfo.Identity == 0)                                             //0不可升级,  1可升级
                continue;
            
            hero_List.Add(new HeroInfo(heroInfo, inTeam, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), hero, 1, 0));
        }
        //进行排序
        hero_List.Sort(sortedFunc);

        //加入m_HeroList，也方便其他函数使用同样的排序方法
        m_HeroList = new List<NTM_Hero>();

        for (int i = 0; i < hero_List.Count; i++)
        {
            // While a course is in progress, only hero 10014 is inserted, at the front, and every
            // other hero is left out; otherwise all heroes keep their sorted order.
            if (GameCourse.GetCourseObj().IsDoingCourse())
            {
                if (hero_List[i].m_NTM_Hero.id == 10014)
                {
                    m_HeroList.Insert(0, hero_List[i].m_NTM_Hero);
                }
            }
            else
            {
                m_HeroList.Add(hero_List[i].m_NTM_Hero);
            }
        }

        //创建英雄
        var objTemp = transform.Find("hero/items/ScrollView/item").gameObject;
        // Stays -1 unless heroID matches a card, and in that case holds that card's local y.
        float row_or_location = -1;                                                                 //新英雄所在的行
        float row_unit = transform.Find("hero/items/ScrollView/row_pos").localPosition.y - objTemp.transform.localPosition.y;          //行的间距
        float col_unit = transform.Find("hero/items/ScrollView/col_pos").localPosition.x - objTemp.transform.localPosition.x;          //列的间距
        for (int i = 0; i < m_HeroList.Count; i++)
        {
            var obj = createObj(objTemp, "hero" + i);

            // Three columns: i = 4 gives column 4 % 3 = 1 and row 4 / 3 = 1, each multiplied by
            // the spacing read from the col_pos and row_pos markers.
            obj.transform.localPosition = objTemp.transform.localPosition + new Vector3(i % 3 * col_unit, i / 3 * row_unit, 0);
            m_ObjHeroList.Add(obj);
            SetHeroObj(obj, m_HeroList[i]);
            if (heroID > 0 && heroID == m_HeroList[i].id)
                row_or_location = obj.transform.localPosition.y;
        }

        // Cards must exist before Create3dEffect, because its load callback makes one trail effect
        // per entry of m_ObjHeroList. The buttons must exist before SetExpBtn indexes
        // m_BtnExpList.
        Create3dEffect();
        CreateExpBottle();
        // The button index is the item ID's offset from the first ID; passing 56002 selects index
        // 1.
        SetExpBtn(ExpID - m_ExpIDs[0]);

        // Auto-scroll happens only when a hero was requested and its card lies below y = -35.
        if (heroID > 0 && row_or_location < -35)
        {
            // The target is the card's y minus 139, raised to content_height + 454 when that is
            // larger. content_height uses integer division: 7 heroes give 7 / 3 = 2 rows, plus one
            // more row unit, so three row units.
            float scroll_max = row_or_location - 139;
            float content_height = m_HeroList.Count / 3 * row_unit + row_unit;
            if (content_height + 454 > scroll_max)           //缩小过多的拉扯
            {
                scroll_max = content_height + 454;
            }
            // Animates the scroll view from its starting position to the target over 0.25 seconds.
            iAction.AddAction(m_ScrollView.gameObject, new ActionScrvMoveTo(0.25f, m_ScrBeginPos, new Vector2(0, scroll_max)));
        }
    }

    private void SetHeroObj(GameObject obj, NTM_Hero hero)
    {
        var heroInfo = HeroWrapper.FindHeroInfo(hero.id);

        var sprPic = obj.transform.Find("touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(sprPic, hero.id, string.Empty, false);

        var sprFrame = obj.transform.Find("touxiang/hero_frame").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(sprFrame, hero.Rare);

        var lblName = obj.transform.Find("hero_name").GetComponent<UILabel>();
        lblName.overflowMethod = UILabel.Overflow.ResizeFreely;
        lblName.text = heroInfo.Name;
        NGuiHelper.SetItemRareWithOutline(lblName, hero.Rare);


        var sprClass = obj.transform.Find("class_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(sprClass, heroInfo.Class);

        var lblLv = obj.transform.Find("dengji1_wenzi").GetComponent<UILabel>();
        lblLv.text = "Lv." + hero.level;

        var objOldStar = obj.transform.Find("star/star_pic").gameObject;
        objOldStar.SetActive(false);
        // Only the x part of this offset is used, as the spacing between stars.
        Vector3 Offset = obj.transform.Find("star/star_pos").localPosition - objOldStar.transform.localPosition;
        SetHeroStar(objOldStar, Offset, hero.Star);

        // Exp needed to complete the hero's current level; the bar shows hero.exp as a fraction of
        // it.
        int power_limit_exp = HeroWrapper.GetHeroLevelExp (hero.id, hero.level);

        var sprite_temp = obj.transform.Find("bar/bar").GetComponent<UISprite>();
        var labelbar_temp = obj.transform.Find("bar/num").GetComponent<UILabel>();

        // A hero at the player's level with exp at or above the need shows the LevelMax text.
        // Otherwise the bar shows the ratio, capped at 1, so 150/300 gives half of
        // m_SprExpBarWidthMax.
        if (HeroWrapper.Player.level == hero.level && hero.exp >= power_limit_exp) {
			NGuiHelper.SetSpriteWidth (sprite_temp, Mathf.Min (1, hero.exp / 1) * m_SprExpBarWidthMax);
			labelbar_temp.text = GameData.GetLocalText ("UI_BadgeImprovedLeft", "LevelMax");
		} else {
			NGuiHelper.SetSpriteWidth (sprite_temp, Mathf.Min (1, (float)hero.exp /(float)power_limit_exp) * m_SprExpBarWidthMax);
			labelbar_temp.text = hero.exp + "/" + power_limit_exp;
		}

        // Press handling lives in BtnPress. The click handler below handles a whole feed in one
        // go: one potion, then an immediate request.
        UIEventListener.Get(obj).onPress = BtnPress;
        UIEventListener.Get(obj).onClick = (GameObject Btn) =>
        {
            // The click handler returns at once when a course object exists and no course is in
            // progress, so that press-and-release through BtnPress is the normal way to feed.
            if (GameCourse.GetCourseObj() != null && GameCourse.GetCourseObj().IsDoingCourse() == false)
                return;

            for (int i = 0; i < m_ObjHeroList.Count; i++)
            {
                if (Btn == m_ObjHeroList[i])
                {
                    Debug.Log("Hero" + i);
                    m_CurItemIndex = i;
                    m_AddExpCount = 0;
                    m_PressFlag = true;
                    m_AddTime = Time.realtimeSinceStartup + 0.5f;                      //0.5秒之后开始增加经验
                    m_PressFlag1 = true;
                    m_PressFlag2 = true;
                    break;
                }
            }
            // EatExp reads m_AddExpCount when it builds the command, so resetting it right after
            // the call does not change the count that is sent.
            BarAnim(m_CurItemIndex);
            EatExp(HeroWrapper.GetHeroByID(m_HeroList[m_CurItemIndex].id).index);
            m_AddExpCount = 0;
            m_PressFlag = false;
            m_IsDrag = false; 
            m_PressFlag1 = false;
            m_PressFlag2 = false;
        };
        UIEventListener.Get(obj).onDrag = OnDrag;
    }

    private void Create3dEffect()
    {
        // The "Exp" effect is the trail template cloned per card; the "LvUp" effect is cloned in
        // BarAnim at every level gained.
        UICommon.UI3DData temp = new UICommon.UI3DData();
        temp.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongliebiao_lizi";
        temp.Pos = this.transform.position;
        temp.IsLoop = false;
        temp.Z = 0;
        temp.Rot = new Vector3(0, 0, 0);
        temp.name = "Exp";
        temp.ActionName = new List<string>();
        temp.IsHide = true;
        m_ModelSourceList.Add(temp);

        UICommon.UI3DData temp1 = new UICommon.UI3DData();
        temp1.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongliebiao_1";
        temp1.Pos = this.transform.position;
        temp1.IsLoop = false;
        temp1.Z = 12;
        temp1.Rot = new Vector3(0, 0, 0);
        temp1.name = "LvUp";
        temp1.ActionName = new List<string>();
        m_ModelSourceList.Add(temp1);

        UICommon.CreateUI3DModel2(m_ModelSourceList, this, delegate(GameObject obj)
        {
            // The effect camera gets depth 4, and both templates are hidden, so that only their
            // clones are ever shown.
            Camera cam = obj.transform.Find("CameraMain").GetComponent<Camera>();
            cam.depth = 4;
            m_Effect = obj.transform.Find("Exp").gameObject;
            m_Effect.SetActive(false);
            m_LvUpEffect = obj.transform.Find("LvUp").gameObject;
            m_LvUpEffect.SetActive(false);
            // One trail clone per card, added in card order, so m_EffectObjs[i] belongs to
            // m_ObjHeroList[i].
            for (int i = 0; i < m_ObjHeroList.Count; i++)
            {
                m_EffectObjs.Add(createObj(m_Effect, "exp"+i));
            }
            // Set only after m_EffectObjs is filled, since Update indexes it by card index.
            CreateFlag = true;
            UICommon.Set3DLayerCutscenes(obj);
        }, true);
    }

    /// <summary>
    /// 显示当前英雄星级
    /// </summary>
    /// <param name="starNum">星级</param>
    private void SetHeroStar(GameObject m_StarObj, Vector3 m_StarOffset, int starNum)
    {
        // Makes starNum clones of the hidden template, spaced along x: three stars sit at offsets
        // 0, x and 2x. A star count of zero creates none.
        for (int i = 0; i < starNum; i++)
        {
            GameObject ObjClone = null;
            if (i < starNum)
            {
                ObjClone = Instantiate(m_StarObj);
                ObjClone.transform.parent = m_StarObj.transform.parent;
                ObjClone.transform.localScale = new Vector3(1, 1, 1);
                ObjClone.transform.localPosition = m_StarObj.transform.localPosition + new Vector3(i * m_StarOffset.x, 0, 0);
                ObjClone.SetActive(true);
            }
        }
    }

    void Start()
    {
        UIManager.SetDepth(m_ScrollView.gameObject);
    }

    void OnDestroy()
    {
        // If the backpack list is open, it is refreshed, since potion counts may have changed
        // here. The screen is then removed from the UIManager dictionary and its resources are
        // released.
        if (UIManager.UIExist<UI_BackpackList>())
        {
            UI_BackpackList UI = UIManager.GetBackpackList();
            UI.InitUI(BACKPACK_FROM_UI.NONE);
        }
        UIManager.RemoveDict<UI_HeroAddExp>();
        UICommon.ReleaseAssetFromDict(GetResName());

    }
    #endregion

    #region 按钮回调方法

    /// <summary>
    /// 拖拽回调
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delta"></param>
    private void OnDrag(GameObject go, Vector2 delta)                   //拖动的回调
    {
        // Vertical movement of more than 5 in one event marks the press as a drag, which stops
        // feeding in Update and on release. Moves are ignored while m_EatExpAim is set and
        // scrolling is disabled.
        if (m_EatExpAim == false)
        {
            if (delta.y < -5 || delta.y > 5)
                m_IsDrag = true;
        }
    }

    /// <summary>
    /// 按钮点击事件处理
    /// </summary>
    /// <param name="button"></param>
    private void BtnClick(GameObject button)
    {
        // Handles two kinds of button: the close button, and potion buttons named "ys", whose
        // index comes from their position in m_BtnExpList.
        if (button == m_BtnBack)
        {
            returnBack();
        }
        else if (button.name.Equals("ys"))
        {
            //查找点击的按钮是第几个属性
            for (int i = 0; i < m_BtnExpList.Count; i++)
            {
                if (button == m_BtnExpList[i])
                {
                    Debug.Log("Exp" + i);
                    // Switching potions resets the count of potions spent, which also brings the
                    // feeding rate in Update back to the slowest step.
                    m_AddExpCount = 0;
                    SetExpBtn(i);
                    return;
                }
            }
        }
    }

    private void BtnPress(GameObject obj, bool state)
    {
        // Press down records which card was pressed, delays the first automatic potion by 0.5 s,
        // and arms both one-time hints.
        if (state)
        {
            if (obj.name.Contains("hero"))
            {
                for (int i = 0; i < m_ObjHeroList.Count; i++)
                {
                    if (obj == m_ObjHeroList[i])
                    {
                        Debug.Log("Hero" + i);
                        m_CurItemIndex = i;
                        m_AddExpCount = 0;
                        m_PressFlag = true;
                        m_AddTime = Time.realtimeSinceStartup + 0.5f;                      //0.5秒之后开始增加经验
                        m_PressFlag1 = true;
                        m_PressFlag2 = true;
                        break;
                    }
                }
            }
        }
        else
        {
            // On release without a drag, a quick tap (no potions spent yet) spends exactly one
            // potion through BarAnim. Then, if any potions were spent, a single request reports
            // them all.
            if (m_IsDrag == false)
            {
                if (m_AddExpCount == 0)
                {
                    BarAnim(m_CurItemIndex);
                }
                if (m_AddExpCount > 0)
                {
                    EatExp(HeroWrapper.GetHeroByID(m_HeroList[m_CurItemIndex].id).index);
                    m_AddExpCount = 0;
                }
            }
            // The flags are cleared even after a drag, so the next press starts clean.
            m_PressFlag = false;
            m_IsDrag = false;
            m_PressFlag1 = false;
            m_PressFlag2 = false;
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void returnBack()
    {
        Debug.Log("Back");
        UIManager.DestroyHeroAddExp();
    }
    #endregion

    #region Update
    void Update()
    {
        // The Escape handler is registered again every frame; it closes the screen like the close
        // button.
        UIManager.SetEscapeCallback<UI_HeroAddExp>(delegate()
        {
            returnBack();
        });

        //处理经验消耗为0，满级，添加特效及经验条
        if (CreateFlag)
        {
            // The panel's clip offset tracks the scroll. Cards more than 292 above it or 160 below
            // it count as off-screen, and their trail effect is hidden.
            float scroll_y = m_ScrollView.GetComponent<UIPanel>().clipOffset.y;                //获取ScrollView的高度偏移量
            for (int i = 0; i < m_ObjHeroList.Count; i++)
            {
                //超出显示部分，关闭特效
                if (m_ObjHeroList[i].transform.localPosition.y > (scroll_y + 292) || m_ObjHeroList[i].transform.localPosition.y < (scroll_y - 160))
                {
                    m_EffectObjs[i].SetActive(false);
                }
                else
                {
                    var sprite_temp = m_ObjHeroList[i].transform.Find("bar/bar").GetComponent<UISprite>();
                    var ExpPoint = sprite_temp.transform.Find("pos").gameObject;
                    // Because the bar pivot is on the left, width times x scale is the bar's right
                    // end; the "pos" marker moves there, and the trail effect follows it in world
                    // space.
                    float width_point = sprite_temp.width * sprite_temp.transform.localScale.x;
                    ExpPoint.transform.localPosition = new Vector3(width_point, 0, 0);
                    m_EffectObjs[i].transform.position = ExpPoint.transform.position;

                    int Exp = HeroWrapper.GetHeroLevelExp(m_HeroList[i].id, m_HeroList[i].level);

                    // A hero at the level cap with full exp gets a full bar and no effect, and so
                    // does a level 1 hero with 0 exp (no effect only); every other visible card
                    // shows its effect.
                    if ((Exp <= m_HeroList[i].exp) && m_HeroList[i].level >= HeroWrapper.Player.level)
                    {
                        m_EffectObjs[i].SetActive(false);
                        NGuiHelper.SetSpriteWidth(sprite_temp, m_SprExpBarWidthMax);
                    }
                    else if (m_HeroList[i].exp == 0 && m_HeroList[i].level == 1)
                        m_EffectObjs[i].SetActive(false);
                    else
                        m_EffectObjs[i].SetActive(true);




                }
            }

        }

        if (m_PressFlag && m_IsDrag == false)                   //开始加经验
        {
            int times = 0;
            // The feeding rate rises with potions spent: 0–14 gives 7 per second, 15–22 gives 8,
            // 23–31 gives 9, and more gives 10.
            if (m_AddExpCount >= 0 && m_AddExpCount <= 14)
                times = 7;
            else if (m_AddExpCount > 14 && m_AddExpCount <= 22)
                times = 8;
            else if (m_AddExpCount > 22 && m_AddExpCount <= 31)
                times = 9;
            else
                times = 10;

            // The result is positive once the current time passes m_AddTime. m_AddTime then moves
            // forward by one interval (1/7 s at the slowest rate), so at most one potion is spent
            // per frame, and a slow frame is caught up over the following frames.
            int AddTimes = (int)((Time.realtimeSinceStartup - m_AddTime) * times);
            if (AddTimes > 0)
            {
                m_AddTime += 1.0f / times;
                BarAnim(m_CurItemIndex);
            }
        }
    }

    #endregion



    //其他函数
    /// <summary>
    /// 加英雄经验条的动画
    /// </summary>
    private void BarAnim(int index)
    {
        // With no stock of the selected potion, nothing is spent, and the out-of-items hint
        // appears once per press.
        int count = ItemWrapper.GetItemCount(m_ItemId);
        if (count == 0)
        {
            if (m_PressFlag1)
            {
                m_PressFlag1 = false;
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_HeroList", "outofItem"));
            }
            return;
        }

        int hero_id = m_HeroList[index].id;
        NTM_Hero cur_hero = m_HeroList[index];
        // A hero that is capped, either at the player's level with full exp or at
        // GameConfig.playerMaxLv, gets the max-level hint once per press, loses its effect, and
        // shows a full bar with the LevelMax text.
        if ((cur_hero.exp >= HeroWrapper.GetHeroLevelExp(hero_id, cur_hero.level) && cur_hero.level >= HeroWrapper.Player.level) || cur_hero.level >= GameConfig.playerMaxLv)
        {
            if (m_PressFlag2)
            {
                m_PressFlag2 = false;
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_HeroList", "alreadyLvMax"));
                var obj_effect = m_EffectObjs[index];
                obj_effect.SetActive(false);
                var labelbar_temp = m_ObjHeroList[index].transform.Find("bar/num").GetComponent<UILabel>();
                labelbar_temp.text = GameData.GetLocalText("UI_BadgeImprovedLeft", "LevelMax");
                var sprite_temp = m_ObjHeroList[index].transform.Find("bar/bar").GetComponent<UISprite>();
                iAction.ClearAction(sprite_temp.gameObject);
				NGuiHelper.SetSpriteWidth(sprite_temp, m_SprExpBarWidthMax, 15);
            }
            return;
        }
        // Scrolling stays off and m_EatExpAim stays set until the EatExp reply turns them back.
        m_ScrollView.enabled = false;
        m_EatExpAim = true;
        m_AddExpCount++;

        m_BarAnim = true;
        // The code uses expInfo[0] as levels gained, [1] as the new level, and [2] and [3] as exp
        // and exp needed within that level.
        int[] expInfo = HeroWrapper.HeroEatExpInfo(hero_id, m_PerExp);

        m_HeroLvUpNum += expInfo[0];
        var labelbar = m_ObjHeroList[index].transform.Find("bar/num").GetComponent<UILabel>();
        var uiSprExpBar = m_ObjHeroList[index].transform.Find("bar/bar").GetComponent<UISprite>();
        // When the two exp values are equal, the label reads lvMax and the trail effect is hidden.
        if (expInfo[2] == expInfo[3])
        {
            labelbar.text = GameData.GetLocalText("UI_HeroList", "lvMax");
            m_EffectObjs[index].SetActive(false);
        }
        else
            labelbar.text = expInfo[2] + "/" + expInfo[3];

        int heroNeedExp = HeroWrapper.GetHeroLevelExp(cur_hero.id, cur_hero.level);
        // Remaining fraction of the current level: a need of 200 with 50 exp gives 0.75.
        float cur1 = (float)(heroNeedExp - cur_hero.exp) / heroNeedExp;                //多少个级别
        const float SPACE_TIME = 0.1f;                              //每一级的经验值加满的时间
        const float SPACE_TIME2 = 1.0f;                             //等级提升的 光效 时间

        float cur2 = (float)(expInfo[2]) / expInfo[3];

        // With no level gained, a single 0.1 s tween moves the bar straight to the new fraction.
        if (expInfo[0] == 0)                                    //如果没有提升等级，则直接变化
        {
            //给进度条添加动画
            iAction.AddActionWithCallback(uiSprExpBar.gameObject, new ActionSprWidthChange(SPACE_TIME, m_SprExpBarWidthMax * cur2), delegate()
            {
                m_BarAnim = false;
            });
        }
        else
        {
            // Total bar lengths to travel. With cur1 0.75, two levels gained and cur2 0.5, that is
            // 0.75 + 1 + 0.5 = 2.25, so the segments take about 0.33, 0.44 and 0.22 of SPACE_TIME.
            float all_times = cur1 + (expInfo[0] - 1) + cur2;                      //所有提升的级数
            float level1_time = cur1 / all_times;                                   //要加满第一级所要的时间
            float levelMiddle_time = 1.0f / all_times;                              //加满中间各路所需的时间
            float levelLast_time = cur2 / all_times;                                //要加满到最后提升的级别所要则时间

            //加满各个级别
            ActionBase[] alist = new ActionBase[expInfo[0] * 2 + 2];
            for (int i = 0; i < alist.Length; i++)
            {
                if (i % 2 == 0)                 //加满埋
                {
                    if (i == 0)
                    {
                        alist[i] = new ActionSprWidthChange(SPACE_TIME * level1_time, m_SprExpBarWidthMax);
                    }
                    else if (i == alist.Length - 2)
                    {
                        alist[i] = new ActionSprWidthChange(SPACE_TIME * levelLast_time, m_SprExpBarWidthMax * cur2);
                    }
                    else
                    {
                        alist[i] = new ActionSprWidthChange(SPACE_TIME * levelMiddle_time, m_SprExpBarWidthMax);
                    }
                }
                else
                {
                    if (i == alist.Length - 1)
                    {
                        alist[i] = new ActionCallback(delegate()
                        {
                            m_BarAnim = false;

                        });
                    }
                    else
                    {
                        // Each level-up callback spawns a LvUp effect clone at the hero icon,
                        // destroys it after SPACE_TIME2, and empties the bar so the next fill
                        // starts from zero.
                        alist[i] = new ActionCallback(delegate()
                        {
                            //每提升一级特效升高一级
                            var obj = Instantiate(m_LvUpEffect);
                            obj.transform.parent = obj.transform.parent;
                            obj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                            obj.name = this.name;
							Vector3 HeroPhotoLevelPosition = m_ObjHeroList[index].transform.Find("touxiang/hero_icon").position;
                            obj.transform.position = HeroPhotoLevelPosition;
                            obj.SetActive(true);

                            iAction.AddActionCallbackDelay(obj,SPACE_TIME2,new Action_Callback(delegate(){Destroy(obj);}));
                            //满级一级，则进度条变为0，开始增长下一个级别
                            NGuiHelper.SetSpriteWidth(uiSprExpBar, 0);
                        });
                    }
                }
            }

            iAction.AddAction(uiSprExpBar.gameObject, new ActionSequence(alist));

            // The level label jumps to the new level at once, while the bar animation is still
            // running, and plays a pop.
            var labelLv = m_ObjHeroList[index].transform.Find("dengji1_wenzi").GetComponent<UILabel>();
            labelLv.text = "Lv." + expInfo[1];            

            //清空原动画
            iAction.ClearAction(labelLv.gameObject);
            labelLv.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);                //清除掉上一次的变形动画，引起的错位bug
            NGuiHelper.NGuiPopup(labelLv.gameObject, null);                               //等级抖动动作

            //如果是吃到满级则关闭特效，设置等级
            if ((cur_hero.exp >= HeroWrapper.GetHeroLevelExp(hero_id, cur_hero.level) && cur_hero.level >= HeroWrapper.Player.level) || cur_hero.level >= GameConfig.playerMaxLv)
            {
                m_PressFlag2 = false;
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_HeroList", "alreadyLvMax"));
                var obj_effect = m_EffectObjs[index];
                obj_effect.SetActive(false);
                var labelbar_temp = m_ObjHeroList[index].transform.Find("bar/num").GetComponent<UILabel>();
                labelbar_temp.text = GameData.GetLocalText("UI_BadgeImprovedLeft", "LevelMax");
                var sprite_temp = m_ObjHeroList[index].transform.Find("bar/bar").GetComponent<UISprite>();
                iAction.ClearAction(sprite_temp.gameObject);
				NGuiHelper.SetSpriteWidth(sprite_temp, m_SprExpBarWidthMax, 15);
            }

        }

        //减少经验药水
        ItemWrapper.AddItem(m_ItemId, -1);
        // The potion's button index is its ID offset; its count label is refreshed and scaled from
        // 1.3 back to 1 over 0.1 s.
        int buttonIndex = m_ItemId - m_ExpIDs[0];
        var lblNum = m_BtnExpList[buttonIndex].transform.parent.Find("ys_shu").GetComponent<UILabel>();
        lblNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        lblNum.text = ItemWrapper.GetItemCount(m_ItemId).ToString();

        //播放文字变大变小动画
        iAction.ClearAction(lblNum.gameObject);
        lblNum.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        iAction.AddAction(lblNum.gameObject, new ActionScaleTo(SPACE_TIME, Vector3.one));
        var objNull = m_BtnExpList[buttonIndex].transform.parent.Find("ys_hei").gameObject;
        // The "ys_hei" overlay turns on when the last potion of this kind is used.
        if (ItemWrapper.GetItemCount(m_ItemId) > 0)
            objNull.SetActive(false);
        else
            objNull.SetActive(true);
    }

    /// <summary>
    /// 吃药水服务器指令
    /// </summary>
    /// <param name="HeroIndex">吃掉药水的英雄</param>
    private void EatExp(int HeroIndex)
    {
        // Removes any open level-up tips before a new request.
        if (UIManager.UIExist<UI_UpTips>())
            UIManager.DestroyUpTips();

        // Sends the hero's index, the potion ID and the number spent. m_CurItemIndex is copied,
        // since a later press may change it before the reply arrives.
        HttpCmd temp = HttpCmd.CmdEatExp(HeroIndex, m_ItemId, m_AddExpCount);
        int itemIndex = m_CurItemIndex;
        StartCoroutine(HttpBase.SendMsg(temp, (HttpResult ret, string strJson) =>
        {
            Debug.Log("EatExp: " + strJson);
            if (ret == HttpResult.Success)
            {
                var nEat = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (nEat.rt == (int)HttpResult.Success)
                {
                    // Applies the server's item changes and updates the stored max PvE power.
                    PlayerData.UpdateItemChange(nEat.ItemChange, strJson);
                    PlayerData.MaxPvEPower = HeroWrapper.PowerLimit;

                    // The reply writes into the slot that was current when the request was sent.
                    m_HeroList[itemIndex] = HeroWrapper.GetHeroByIndex(HeroIndex);
                    // If the hero detail screen shows the same hero, its level, exp and combat
                    // values are refreshed.
                    if (UIManager.UIExist<UI_Hero>() && UI_Hero.HeroID == m_HeroList[itemIndex].id)
                    {
                        UIManager.GetHero().SetHeroLvExpCombat(m_HeroList[itemIndex]);
                    }
                    //弹出等级提升信息
                    if (m_HeroLvUpNum > 0)
                    {
                        // Level-up tips are built from the levels gained in this whole batch, then
                        // the counter is cleared.
                        List<string> destxt = HeroWrapper.GetHeroLevelUpDes(HeroIndex, m_HeroLvUpNum);

                        UI_UpTips.CreateBuoyAim(m_ObjHeroList[itemIndex], destxt, null);
                        m_HeroLvUpNum = 0;
                        Tools.PlaySoundByObjPath("HeroLevelUp");
                    }
                    // Scrolling and drag detection are turned back on only here, after a
                    // successful reply.
                    m_ScrollView.enabled = true;
                    m_EatExpAim = false;
                }
                else
                {
                    Debug.Log(nEat.err);
                    // A reply with a failing rt shows a data error prompt through
                    // CoroutineHost.Relogin.
                    CoroutineHost.Relogin(GameData.GetLocalText("UI_HeroSkill", "DataError"),
                                                 GameData.GetLocalText("UI_HeroSkill", "DataErrorContent"),
                                                 GameData.GetLocalText("UI_PvPDailyReward", "Confirm"));
                }
            }
        }));
    }
    #region 静态方法实现
    /// <summary>
    /// 获取可自动进入强化页面的第一个经验瓶道具ID
    /// </summary>
    public static int GetExpBottleID()
    {
        // Returns the first ID in list order that has stock, or -1 when none of the potions are
        // held.
        for (int i = 0; i < m_ExpIDs.Count; i++)
        {
            if(ItemWrapper.GetItemCount(m_ExpIDs[i]) > 0)
                return m_ExpIDs[i];
        }
        return -1;
    }
    #endregion
}
