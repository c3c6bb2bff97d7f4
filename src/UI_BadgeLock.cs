/*
 * Shows four badge slots for one hero and routes clicks on them. InitData stores the hero id, and
 * ResetAllBadge rebuilds the slots. Each rebuild destroys the previous clones, fetches the hero's
 * badges and clones a hidden template into four slots. The first slot sits at the template's own
 * spot and the others at three marker points. A slot whose unlock level the hero has reached shows
 * its badge or a pulsing add sign; any other slot shows the level needed. BtnClick maps the
 * clicked button back to its slot, records the slot index, and opens either the badge detail view
 * or the badge bag.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BadgeLock : MonoBehaviour {

    /// <summary>
    /// Asset paths this screen needs; OnDestroy passes the same list to
    /// UICommon.ReleaseAssetFromDict, so an entry added here is also released.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("CoatOfArm/UI_BadgeLock");

        return resName;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_BadgeLock>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Static, so the hero set by the latest InitData outlives this instance and is what
    /// GetBadgeHeroID returns.
    /// </summary>
    private static int m_HeroId;

    private GameObject m_uiItem;

    /// <summary>
    /// Slot positions by slot index: entry 0 is the template's own position and entries 1 to 3 come
    /// from the marker objects. SetItemInfo reads one entry per slot.
    /// </summary>
    private List<Vector3> m_uiItemPosList;
    /// <summary>
    /// One click target per built slot, added in slot order, so a button's position in this list
    /// equals its slot index; BtnClick relies on that.
    /// </summary>
    private List<GameObject> m_BtnItemList;

    private List<GameObject> m_uiItemList;

    private List<NTM_Badge> m_Badges;

    /// <summary>
    /// Minimum hero level per slot. SetItemInfo and BtnClick index it by slot, so it needs at least
    /// four entries.
    /// </summary>
    private int[] UnlockLv;

    void Awake()
    {
        m_uiItem = transform.Find("wenzhang").gameObject;
        // The template stays hidden; only its clones are shown.
        m_uiItem.SetActive(false);

        m_uiItemPosList = new List<Vector3>();
        m_uiItemPosList.Add(m_uiItem.transform.localPosition);
        m_uiItemPosList.Add((transform.Find("zuobiao1").gameObject).transform.localPosition);
        m_uiItemPosList.Add((transform.Find("zuobiao2").gameObject).transform.localPosition);
        m_uiItemPosList.Add((transform.Find("zuobiao3").gameObject).transform.localPosition);

        UnlockLv = SkillWrapper.UnlockLv;

        //系别文字
        UILabel label = transform.Find("wen").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");

        //文字属性
        UILabel text = transform.Find("webnzhangshuxing").GetComponent<UILabel>();
    }

    /// <summary>
    /// Sets the hero that the static getters report, then builds the slots for it.
    /// </summary>
    public void InitData(int id)
    {
        m_HeroId = id;

        ResetAllBadge();
    }

    public void ResetAllBadge()
    {
        // Badge list indexed by slot; an empty slot's entry may be null.
        m_Badges = SkillWrapper.GetHeroBadgesByID(m_HeroId);

        // Null only before the first build. Later calls destroy the old clones so that repeated
        // resets do not stack slot objects.
        if (m_uiItemList != null)
        {
            for (int i = 0; i < m_uiItemList.Count; i++)
            {
                Destroy(m_uiItemList[i]);
            }
        }

        m_uiItemList = new List<GameObject>();
        // Rebuilt alongside the clones so button indexes start again at slot 0.
        m_BtnItemList = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            SetItemInfo(i);
        } 
    }

    /// <summary>
    /// Builds one slot from the template. Example: if UnlockLv[2] is 20 and the hero is level 25,
    /// slot 2 is unlocked and shows its badge or add sign. At level 15 it shows the locked panel,
    /// with 20 filled into the localized open-level text.
    /// </summary>
    private void SetItemInfo(int index)
    {
        GameObject itemObj = Instantiate(m_uiItem) as GameObject;
        itemObj.transform.parent = m_uiItem.transform.parent;
        itemObj.transform.localScale = m_uiItem.transform.localScale;
        itemObj.transform.localPosition = m_uiItemPosList[index];
        itemObj.SetActive(true);
        itemObj.name = "item" + index;
        m_uiItemList.Add(itemObj);

        // The level is read from HeroWrapper on every build, so a level-up shows on the next
        // reset.
        int level = HeroWrapper.GetHeroByID(m_HeroId).level;
        if (UnlockLv[index] <= level)
        {
            itemObj.transform.Find("zhuangbeitubiao1").gameObject.SetActive(true);
            itemObj.transform.Find("weikaiqi").gameObject.SetActive(false);

            UILabel icon_name = itemObj.transform.Find("zhuangbeitubiao1/mingzi").GetComponent<UILabel>();
            UILabel icon_lv = itemObj.transform.Find("zhuangbeitubiao1/lv").GetComponent<UILabel>();
            UILabel icon_shuxing1 = itemObj.transform.Find("zhuangbeitubiao1/shuxing").GetComponent<UILabel>();
            icon_shuxing1.overflowMethod = UILabel.Overflow.ResizeFreely;
            UILabel icon_shuxing2 = itemObj.transform.Find("zhuangbeitubiao1/shuxing1").GetComponent<UILabel>();
            icon_shuxing2.overflowMethod = UILabel.Overflow.ResizeFreely;
            UISprite icon_Sprite = itemObj.transform.Find("zhuangbeitubiao1/zhuangbei_icon").GetComponent<UISprite>();
            UISprite icon_Same = itemObj.transform.Find("zhuangbeitubiao1/zhuangbeikuang").GetComponent<UISprite>();

            GameObject icon_AddSign = itemObj.transform.Find("zhuangbeitubiao1/jiahao").gameObject;
            // Stops any running action on the add sign before the empty-slot branch may start its
            // endless fade loop.
            iAction.ClearAction(icon_AddSign, false);
            // An index above zero marks a filled slot. An empty slot has no badge (null), and the
            // detail view opens only for a positive index.
            if (m_Badges[index] != null && m_Badges[index].index > 0)
            {
                NTM_Badge badge = m_Badges[index];
                tbl_BadgeInfo tblBadgeInfo = GameData.GetBadgeInfoByID(badge.id);

                icon_name.text = tblBadgeInfo.Name;
                icon_lv.text = "LV." + badge.level;
                // Text is " + " followed by the combat value SkillWrapper computes from the
                // badge's table row and level.
                icon_shuxing2.text = " + " + SkillWrapper.GetBadgeCombat(tblBadgeInfo, badge.level);
                NGuiHelper.ChangeIconByID(icon_Sprite, badge.id);
                NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(icon_Same, tblBadgeInfo.Rare);

                icon_AddSign.SetActive(false);
            }
            else
            {
                // Repeats a fade-out followed by a fade-in on the add sign forever, marking the
                // slot as empty.
                ActionBase action = new ActionForever(new ActionSequence(new ActionFadeOutNGUI(1.5f, 1f), new ActionFadeInNGUI(1.5f, 1f, 0f)));
                iAction.AddAction(icon_AddSign, action);

                icon_Sprite.gameObject.SetActive(false);
                //文章小框 - 空
                NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(icon_Same, 0);
                icon_name.gameObject.SetActive(false);
                icon_lv.gameObject.SetActive(false);
                icon_shuxing1.gameObject.SetActive(false);
                icon_shuxing2.gameObject.SetActive(false);
            }

            GameObject iconButton = itemObj.transform.Find("zhuangbeitubiao1/zhuangbei_wuqi").gameObject;
            UIEventListener.Get(iconButton).onClick = BtnClick;
            m_BtnItemList.Add(iconButton);
        }
        else
        {
            itemObj.transform.Find("zhuangbeitubiao1").gameObject.SetActive(false);
            itemObj.transform.Find("weikaiqi").gameObject.SetActive(true);
            UILabel lb_level1 = itemObj.transform.Find("weikaiqi/dengji").GetComponent<UILabel>();
            lb_level1.gameObject.SetActive(false);
            lb_level1 = itemObj.transform.Find("weikaiqi/dengjikaiqi").GetComponent<UILabel>();
            lb_level1.text = string.Format(GameData.GetLocalText("UI_BadgeLock", "OpenLevel"), UnlockLv[index]);

            GameObject obj_weikaiqi = itemObj.transform.Find("weikaiqi/weizhuangbei_bg").gameObject;
            // The collider lets the locked panel receive clicks, so BtnClick can show the
            // open-level hint.
            BoxCollider box2 = obj_weikaiqi.AddComponent<BoxCollider>();
            box2.size = new UnityEngine.Vector3(80, 80, 0);
            UIEventListener.Get(obj_weikaiqi).onClick = BtnClick;
            m_BtnItemList.Add(obj_weikaiqi);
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
        return m_HeroId;
    }

    /// <summary>
    /// Finds the clicked object's slot by scanning m_BtnItemList. Buttons are added in slot order,
    /// so the match index i is also the index into UnlockLv and m_Badges.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        for (int i = 0; i < m_BtnItemList.Count; i++)
        {
            if (obj == m_BtnItemList[i])
            {
                int level = HeroWrapper.GetHeroByID(m_HeroId).level;
                // The unlock check runs again with the current level and decides which path the
                // click takes.
                if (UnlockLv[i] <= level)
                {
                    m_BadgePosIndex = i;

                    if (m_Badges[i] != null && m_Badges[i].index > 0)
                    {
                        // Loads the detail view's assets first, then opens it on the badge's
                        // index.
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
                            UIManager.GetBadgeBag().InitData(BadgeOpenType.Equip, BadgeType.All);
                            // Registers this screen as the one to return to, then calls
                            // DestroyHero once the bag is initialised.
                            UIManager.AddLastUI<UI_BadgeLock>();
                            UIManager.DestroyHero();
                        }));
                    }
                }
                else
                {
                    // A locked slot only shows the open-level hint and leaves m_BadgePosIndex
                    // unchanged.
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_BadgeLock", "OpenLevel"), UnlockLv[i]));
                }
                // Stops at the first match.
                break;
            }
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
