/*
 * Lets the player pick a hero from a scrollable list and view or change that hero's four badge
 * slots. Awake builds the four slot objects once, from a template and three marker points.
 * InitData gathers and sorts the heroes, lays them out in two columns and selects one;
 * SetLeftHeroBadgeData then refills the slots for that hero. One BtnClick handles every click: the
 * back button returns to the previous UI, slot buttons open the badge detail view or the badge
 * bag, and hero items change the selection. The selected index and scroll offset live in static
 * fields, so ResetData can restore them on a later instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_BadgeSet : MonoBehaviour
{

    /// <summary>
    /// Asset paths for this screen; OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("CoatOfArm/UI_BadgeSet");

        return resName;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_BadgeSet>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    private GameObject m_BtnBack;

    /// <summary>
    /// Four slot objects. Index 0 is the scene template itself and 1 to 3 are its clones; all four
    /// are reused for each selected hero.
    /// </summary>
    private List<GameObject> m_ObjBadges = new List<GameObject>();
    /// <summary>
    /// Hero items in the same order as m_HeroList, so an item's position selects the matching hero.
    /// </summary>
    private List<GameObject> m_ObjHeros = new List<GameObject>();
    /// <summary>
    /// One click target per slot, refilled in slot order on each selection, so a button's index
    /// equals its slot index.
    /// </summary>
    private List<GameObject> m_BtnItemList = new List<GameObject>();

    private int[] UnlockLv;

    /// <summary>
    /// Static, so the selected hero index and the saved scroll clip offset survive this object's
    /// destruction; ResetData reads both.
    /// </summary>
    private static int m_CurIndex;
    private static Vector2 m_LastPos;
    private List<NTM_Badge> m_Badges;

    private UIScrollView m_ScrollView;
    private Vector3 m_ScrBeginPos;
    private GameObject m_ScrItem;
    private List<HeroInfo> m_HeroList;
    /// <summary>
    /// Static so GetBadgeHeroID can report the hero whose slots were last shown.
    /// </summary>
    private static NTM_Hero m_Hero;

    void Awake()
    {
        // Passes the title and back-button anchors to UICommon, which places them for the screen.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("title").gameObject.GetComponent<UIAnchor>(),
       transform.Find("fanhui").gameObject.GetComponent<UIAnchor>()}, gameObject, null);

        UIManager.CreateUIBg(-1, gameObject, 1.0f);

        //返回按钮
        m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        //滚动
        m_ScrollView = transform.Find("neirong/zhuangbeixingxi/ScrollView").GetComponent<UIScrollView>();
        // Vertical only, because the list grows downward in rows of two.
        m_ScrollView.movement = UIScrollView.Movement.Vertical;
        // Start position kept as the origin of ResetData's scroll move.
        m_ScrBeginPos = m_ScrollView.transform.localPosition;

        m_ScrItem = m_ScrollView.transform.Find("zhuangbeixingxi").gameObject;
        // Hidden template for hero items; CreateHeroItem clones it.
        m_ScrItem.SetActive(false);

        UnlockLv = SkillWrapper.UnlockLv;

        // The slot objects are built only here; later selections just refill them.
        CreateBadgeObj();

    }

    /// <summary>
    /// Collects the four triangle sprites and the circle sprite and hands them to
    /// NGuiHelper.ChangeUIBackground.
    /// </summary>
    void SetBg()
    {
        List<UISprite> sprs = new List<UISprite>();

        for (int i = 0; i < 4; i++)
        {
            sprs.Add(transform.Find("triangle" + i).GetComponent<UISprite>());
        }
        sprs.Add(transform.Find("circle").GetComponent<UISprite>());

        NGuiHelper.ChangeUIBackground(sprs);
    }

    /// <summary>
    /// Clones obj under the same parent with unit scale, renamed and active; callers set the
    /// position.
    /// </summary>
    GameObject CreateObj(GameObject obj, string name)
    {
        GameObject newObj = Instantiate(obj) as GameObject;
        newObj.transform.parent = obj.transform.parent;
        newObj.transform.localScale = Vector3.one;
        newObj.name = name;
        newObj.SetActive(true);

        return newObj;
    }

    void CreateBadgeObj()
    {
        GameObject obj = transform.Find("wenzhang").gameObject;
        m_ObjBadges.Add(obj);

        for (int i = 0; i < 3; i++)
        {
            GameObject objMask = CreateObj(obj, "wenzhang" + i);
            // Clone i goes to marker zuobiao(i+1), so the four slots sit at the template position
            // and at three marker points.
            objMask.transform.localPosition = transform.Find("zuobiao" + (i+1)).localPosition;
            m_ObjBadges.Add(objMask);
        }
    }

	// Use this for initialization
	void Start () 
    {
        UIManager.SetDepth(m_ScrollView.gameObject);
	}

    /// <summary> 重置 </summary>
    public void ResetData()
    {
        // Rebuilds with the stored hero index, then replaces any running scroll action with a
        // 0.25-second move from the start position to the saved m_LastPos.
        InitData(m_CurIndex);

        iAction.ClearAction(m_ScrollView.gameObject, false);
        ActionBase action = new ActionScrvMoveTo(0.25f, m_ScrBeginPos, m_LastPos);
        iAction.AddAction(m_ScrollView.gameObject, action);
    }

    /// <summary>数据加载</summary>
    public void InitData(int index)
    {
        // A fresh list is built on each call, so heroes gained since the last call are included.
        m_HeroList = new List<HeroInfo>();
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            // Only heroes whose id is below 19000 are listed.
            if (PlayerData.Heros[i].id < 19000)
            {
                int isInTeam;
                NTM_Hero hero = PlayerData.Heros[i];
                tbl_HeroInfo tblHero = HeroWrapper.FindHeroInfo(hero.id);
                // The team flag is 0 for a team member and 1 otherwise, which sortedFunc uses to
                // put team members first.
                if (HeroWrapper.IsHeroInTeam(tblHero.ID))
                {
                    isInTeam = 0;
                }
                else
                {
                    isInTeam = 1;
                }
                // Each entry holds the table row, the team flag, the combat power from lineup,
                // pets, collection data and active star, and the hero itself.
                m_HeroList.Add(new HeroInfo(tblHero, isInTeam, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), hero));
            }
        }

        // Sorting before CreateHeroItem makes item positions follow the sort order.
        m_HeroList.Sort(sortedFunc);

        CreateHeroItem();
        // index is a position in the sorted list, so it must be below the hero count.
        SetChooseHero(index);
    }

    /// <summary>英雄列表</summary>
    private void CreateHeroItem()
    {
        m_ObjHeros.Clear();

        // Spacing comes from two marker items: zhuangbeixingxi1 gives the column step and
        // zhuangbeixingxi2 the row step.
        float offset_x = m_ScrollView.transform.Find("zhuangbeixingxi1").localPosition.x - m_ScrItem.transform.localPosition.x;
        float offset_y = m_ScrollView.transform.Find("zhuangbeixingxi2").localPosition.y - m_ScrItem.transform.localPosition.y;

        for (int i = 0; i < m_HeroList.Count; i++)
        {
            GameObject item = CreateObj(m_ScrItem, m_HeroList[i].m_NTM_Hero.id.ToString());
            // Two columns: item i sits at column i % 2 and row i / 2. Example: i = 5 gives column
            // 1 and row 2, an offset of (offset_x, 2 * offset_y).
            item.transform.localPosition = m_ScrItem.transform.localPosition + new Vector3((i % 2) * offset_x, (i / 2) * offset_y, 0);
            
            m_ObjHeros.Add(item);

            SetObjHeroItem(item, m_HeroList[i].m_NTM_Hero);
        }
    }

    private void SetObjHeroItem(GameObject obj,NTM_Hero hero)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(hero.id);

        UISprite icon = obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, hero.id);

        UISprite icon_TuXiangXiao = obj.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(icon_TuXiangXiao, hero.Rare);

        UILabel lb_heroName = obj.transform.Find("mingzi").GetComponent<UILabel>();

        lb_heroName.pivot = UIWidget.Pivot.Left;
        // A hero whose Identity is 0 shows the player's nickname instead of its table name.
        if (heroInfo.Identity != 0)
        {
            lb_heroName.text = heroInfo.Name;
        }
        else
        {
            lb_heroName.text = PlayerData.NickName;
        }
        NGuiHelper.SetItemRareWithOutline(lb_heroName, hero.Rare);

        UISprite icon_profession = obj.transform.Find("zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(icon_profession, heroInfo.Class);

        UILabel lb_level = obj.transform.Find("chenghao").GetComponent<UILabel>();
        lb_level.text = "Lv." + hero.level;

        //星级
        GameObject star_Obj = obj.transform.Find("star_zu/star_pic").gameObject;
        star_Obj.SetActive(false);
        // The star step is the distance from the star template to the pos marker; SetHeroStar
        // places star i at i steps along x.
        Vector3 offset = obj.transform.Find("star_zu/pos").localPosition - star_Obj.transform.localPosition;
        SetHeroStar(star_Obj, offset, hero.Star);

        // The whole item is the click target; BtnClick looks it up in m_ObjHeros.
        UIEventListener.Get(obj).onClick = BtnClick;
    }

    /// <summary>选中的英雄</summary>
    private void SetChooseHero(int index)
    {
        // Stored statically so ResetData can select the same hero again.
        m_CurIndex = index;
        for (int i = 0; i < m_ObjHeros.Count; i++)
        {
            // Clears every highlight before lighting the chosen one, so exactly one item stays
            // lit.
            m_ObjHeros[i].transform.Find("light").gameObject.SetActive(false);
        }

        m_ObjHeros[index].transform.Find("light").gameObject.SetActive(true);
        SetLeftHeroBadgeData(m_HeroList[index].m_NTM_Hero);
    }

    private void SetLeftHeroBadgeData(NTM_Hero hero)
    {
        m_Hero = hero;

        m_Badges = SkillWrapper.GetHeroBadgesByID(hero.id);
        
        SetTitleHero(hero);

        // Cleared before the refill so button indexes start again at slot 0.
        m_BtnItemList.Clear();
        for (int i = 0; i < m_ObjBadges.Count; i++)
        {
            SetBadgeItemInfo(m_ObjBadges[i], i);
        }
    }

    void SetTitleHero(NTM_Hero hero)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(hero.id);

        UISprite icon = transform.Find("touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, hero.id);

        UISprite icon_TuXiangXiao = transform.Find("touxiang/youxiangkuang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(icon_TuXiangXiao, hero.Rare);

        UILabel lb_heroName = transform.Find("hero_name").GetComponent<UILabel>();
        // The player's own hero shows the nickname; others show their table name.
        if (hero.id == HeroWrapper.Player.id)
        {
            lb_heroName.text = PlayerData.NickName;
        }
        else
        {
            lb_heroName.text = heroInfo.Name;
        }
        NGuiHelper.SetItemRareWithoutOutline(lb_heroName, hero.Rare);
    }

    /// <summary>
    /// Refills one reused slot for m_Hero. Example: if UnlockLv[1] is 10 and m_Hero.level is 10,
    /// the slot is unlocked because the check is &lt;=. At level 9 it shows the locked panel, with
    /// 10 in the open-level text.
    /// </summary>
    private void SetBadgeItemInfo(GameObject obj,int index)
    {
        if (UnlockLv[index] <= m_Hero.level)
        {
            obj.transform.Find("zhuangbeitubiao1").gameObject.SetActive(true);
            obj.transform.Find("weikaiqi").gameObject.SetActive(false);

            UILabel icon_name = obj.transform.Find("zhuangbeitubiao1/mingzi").GetComponent<UILabel>();
            UILabel icon_lv = obj.transform.Find("zhuangbeitubiao1/lv").GetComponent<UILabel>();
            UILabel icon_shuxing1 = obj.transform.Find("zhuangbeitubiao1/shuxing").GetComponent<UILabel>();
            icon_shuxing1.overflowMethod = UILabel.Overflow.ResizeFreely;
            UILabel icon_shuxing2 = obj.transform.Find("zhuangbeitubiao1/shuxing1").GetComponent<UILabel>();
            icon_shuxing2.overflowMethod = UILabel.Overflow.ResizeFreely;
            UISprite icon_Sprite = obj.transform.Find("zhuangbeitubiao1/zhuangbei_icon").GetComponent<UISprite>();
            UISprite icon_Same = obj.transform.Find("zhuangbeitubiao1/zhuangbeikuang").GetComponent<UISprite>();

            GameObject icon_AddSign = obj.transform.Find("zhuangbeitubiao1/jiahao").gameObject;
            // Clears a fade loop left by a previously shown hero, so the reused add sign never
            // runs two loops at once.
            iAction.ClearAction(icon_AddSign, false);
            // Filled slots switch all info widgets back on, because these slot objects are reused
            // across characters. Empty slots (no badge) switch them off.
            if (m_Badges[index] != null && m_Badges[index].index > 0)
            {
                NTM_Badge badge = m_Badges[index];
                tbl_BadgeInfo tblBadgeInfo = GameData.GetBadgeInfoByID(badge.id);

                icon_name.text = tblBadgeInfo.Name;
                icon_lv.text = "LV." + badge.level;
                icon_shuxing2.text = " + " + SkillWrapper.GetBadgeCombat(tblBadgeInfo, badge.level);
                NGuiHelper.ChangeIconByID(icon_Sprite, badge.id);
                NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(icon_Same, tblBadgeInfo.Rare);

                // Switched back on because an earlier empty-slot pass may have hidden them on this
                // same object.
                icon_Sprite.gameObject.SetActive(true);
                icon_name.gameObject.SetActive(true);
                icon_lv.gameObject.SetActive(true);
                icon_shuxing1.gameObject.SetActive(true);
                icon_shuxing2.gameObject.SetActive(true);

                icon_AddSign.SetActive(false);
            }
            else
            {
                // Repeats a fade-out followed by a fade-in on the add sign forever, marking the
                // slot as empty.
                ActionBase action = new ActionForever(new ActionSequence(new ActionFadeOutNGUI(1.5f, 1f), new ActionFadeInNGUI(1.5f, 1f, 0f)));
                iAction.AddAction(icon_AddSign, action);

                //文章小框 - 空
                NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(icon_Same, 0);
                icon_Sprite.gameObject.SetActive(false);
                icon_name.gameObject.SetActive(false);
                icon_lv.gameObject.SetActive(false);
                icon_shuxing1.gameObject.SetActive(false);
                icon_shuxing2.gameObject.SetActive(false);
                // Shown explicitly because the filled branch hides it on the same reused object.
                icon_AddSign.SetActive(true);
            }

            GameObject iconButton = obj.transform.Find("zhuangbeitubiao1/zhuangbei_wuqi").gameObject;
            UIEventListener.Get(iconButton).onClick = BtnClick;
            m_BtnItemList.Add(iconButton);
        }
        else
        {
            obj.transform.Find("zhuangbeitubiao1").gameObject.SetActive(false);
            obj.transform.Find("weikaiqi").gameObject.SetActive(true);

            UILabel lb_level1 = obj.transform.Find("weikaiqi/dengji").GetComponent<UILabel>();
            lb_level1.gameObject.SetActive(false);
            lb_level1 = obj.transform.Find("weikaiqi/dengjikaiqi").GetComponent<UILabel>();
            lb_level1.text = string.Format(GameData.GetLocalText("UI_BadgeLock", "OpenLevel"), UnlockLv[index]);

            GameObject obj_weikaiqi = obj.transform.Find("weikaiqi/weizhuangbei_bg").gameObject;
            // The collider lets the locked panel take clicks, so BtnClick can show the open-level
            // hint.
            BoxCollider box2 = obj_weikaiqi.AddComponent<BoxCollider>();
            box2.size = new UnityEngine.Vector3(80, 80, 0);
            UIEventListener.Get(obj_weikaiqi).onClick = BtnClick;
            m_BtnItemList.Add(obj_weikaiqi);
        }
    }

    /// <summary>
    /// Checks the clicked object in a fixed order: back button first, then slot buttons, then hero
    /// items.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else
        {
            for (int i = 0; i < m_BtnItemList.Count; i++)
            {
                if (obj == m_BtnItemList[i])
                {
                    Debug.Log("m_BtnItemList：" + i);
                    // A locked slot only shows the open-level hint and leaves m_BadgePosIndex
                    // unchanged.
                    if (UnlockLv[i] <= m_Hero.level)
                    {
                        m_BadgePosIndex = i;
                        if (m_Badges[i] != null && m_Badges[i].index > 0)
                        {
                            // A filled slot opens the detail view on the badge's index once the
                            // view's assets have loaded.
                            StartCoroutine(UICommon.LoadUIRes(UI_EquipDetail.GetResName(), () =>
                            {
                                UIManager.CreateUIEquipDetailUI().BadgeInitData(m_Badges[i].index);
                            }));
                        }
                        else
                        {
                            List<string> resName = UI_BadgeBag.GetResName();
                            StartCoroutine(UICommon.LoadUIRes(resName, () =>
                            {
                                // Saves the scroll clip offset before leaving, so ResetData can
                                // scroll back to it.
                                m_LastPos = m_ScrollView.GetComponent<UIPanel>().clipOffset;

                                UIManager.GetBadgeBag().InitData(BadgeOpenType.Equip, BadgeType.All);
                                // Registers this screen as the one to return to, then calls
                                // DestroyBadgeSet.
                                UIManager.AddLastUI<UI_BadgeSet>();
                                UIManager.DestroyBadgeSet();
                            }));
                        }
                    }
                    else
                    {
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_BadgeLock", "OpenLevel"), UnlockLv[i]));
                    }
                    // Returning here keeps the hero loop below from also running for a slot click.
                    return;
                }
            }

            for (int i = 0; i < m_ObjHeros.Count; i++)
            {
                if (obj == m_ObjHeros[i])
                {
                    Debug.Log("m_ObjHeros：" + i);
                    SetChooseHero(i);
                    break;
                }
            }
        }
    }

    void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }
 
	// Update is called once per frame
	void Update () {
        // Registers the escape callback on every frame; it returns to the previous UI.
        UIManager.SetEscapeCallback<UI_BadgeSet>(() =>
        {
            returnBack();
        });
	}

    /// <summary>
    /// 自定义排序
    /// </summary>
    private static int sortedFunc(HeroInfo item1, HeroInfo item2)
    {
        // Comparer for List.Sort: team flag ascending (team members first), then level descending,
        // then table ID ascending. Example: team members at levels 30 and 20 order the level-30
        // hero first; at equal level, ID 1002 comes before 1005.
        if (item1.m_IsLineUp > item2.m_IsLineUp)
            return 1;

        if (item1.m_IsLineUp < item2.m_IsLineUp)
            return -1;

        if (item1.m_NTM_Hero.level < item2.m_NTM_Hero.level)
            return 1;

        if (item1.m_NTM_Hero.level > item2.m_NTM_Hero.level)
            return -1;

        if (item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID)
            return -1;

        if (item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID)
            return 1;

        return 0;
    }

    void SetHeroStar(GameObject m_StarObj, Vector3 m_StarOffset, int starNum)
    {
        // Clones the hidden star once per star, each shifted i * offset.x along x from the
        // template; a star count of zero creates none.
        for (int i = 0; i < starNum; i++)
        {
            GameObject star = null;
            if (i < starNum)
            {
                star = Instantiate(m_StarObj) as GameObject;
                star.transform.parent = m_StarObj.transform.parent;
                star.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                star.transform.localPosition = m_StarObj.transform.localPosition + new UnityEngine.Vector3(i * m_StarOffset.x, 0, 0);
                star.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Slot chosen by the latest click on an unlocked slot; -1 until then. Being static, it can be
    /// read through GetBadgePosIndex without an instance.
    /// </summary>
    private static int m_BadgePosIndex = -1;
    public static int GetBadgePosIndex()
    {
        return m_BadgePosIndex;
    }
    public static int GetBadgeHeroID()
    {
        // Reads the static hero, which is set only once a hero has been selected.
        return m_Hero.id;
    }
}
