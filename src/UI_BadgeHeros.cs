/*
 * Builds the badge hero screen. On Start it fills a four-column grid from a hidden template cell,
 * one cell per qualifying hero, showing icon, frame, level and an upgrade point, and keeps the
 * list in the static m_CurHeroList. The static checks also report whether a hero, or any hero in
 * the team, has a badge that can be raised. Tapping a cell loads UI_HeroBadgeInfo, hands it the
 * hero, records this screen for the back path and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

// The badge heroes (Badge/UI_BadgeHeros): the player's heroes (ids below 19000, as the badge points
// count them) with a point on those holding a badge that can level up or break; a tap opens the
// hero's badges (UI_HeroBadgeInfo), whose arrows page through m_CurHeroList.
public class UI_BadgeHeros : MonoBehaviour
{
    /// <summary>
    /// Static so it outlives this screen. It is replaced on every Start.
    /// </summary>
    public static List<NTM_Hero> m_CurHeroList = new List<NTM_Hero>();

    private GameObject m_ItemObj;
    private Vector3 m_OffsetX;
    private Vector3 m_OffsetY;

    public static List<string> GetResName()
    {
        return new List<string>() { "Badge/UI_BadgeHeros" };
    }

    public static List<NTM_Hero> GetCurHeroList()
    {
        List<NTM_Hero> heros = new List<NTM_Hero>();
        for (int i = 0; i < HeroWrapper.Heros.Count; i++)
        {
            // Keeps the order of HeroWrapper.Heros.
            if (HeroWrapper.Heros[i].id < 19000)
            {
                heros.Add(HeroWrapper.Heros[i]);
            }
        }
        return heros;
    }

    // A badge below level 10 with the items of its next level, or at level 10 with a break left and
    // the coins of it (EvoGold at its break count), as UI_HeroBadgeInfo checks them.
    static bool IsBadgeCanUp(NTM_Badge badge)
    {
        tbl_BadgeInfo info = GameData.GetBadgeInfoByID(badge.id);
        if (badge.level < 10)
        {
            int[] cost = GameData.GetBadgeLevelUpCost(badge.level, info.Rare);
            // cost[0] is the item id and cost[1] the count needed. A null cost means no upgrade.
            return cost != null && ItemWrapper.GetItemCount(cost[0]) >= cost[1];
        }
        // badge.Break indexes EvoGold, so the coins asked are those of the next break. At
        // Breaklimit the check fails before EvoGold is read.
        return badge.Break < info.Breaklimit && PlayerData.Coin >= info.EvoGold[badge.Break];
    }

    public static bool IsHaveCanUpBadgeByHeroId(int heroID)
    {
        // A null list, or null entries in it, count as nothing to raise.
        List<NTM_Badge> badges = SkillWrapper.GetHeroBadgesByID(heroID);
        if (badges == null)
        {
            return false;
        }
        for (int i = 0; i < badges.Count; i++)
        {
            if (badges[i] != null && IsBadgeCanUp(badges[i]))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsHaveInTeamHeroCanUpBadge()
    {
        for (int i = 0; i < PlayerData.Team.Count; i++)
        {
            // Team holds hero indexes, which are resolved with GetHeroByIndex; unknown ones are
            // skipped.
            NTM_Hero hero = HeroWrapper.GetHeroByIndex(PlayerData.Team[i]);
            if (hero != null && IsHaveCanUpBadgeByHeroId(hero.id))
            {
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.CreateUIBg(-1, gameObject);
        UIEventListener.Get(transform.Find("back").gameObject).onClick = (GameObject btn) => { returnBack(); };
        m_ItemObj = transform.Find("heros/hero").gameObject;
        m_ItemObj.SetActive(false);
        // The column and row steps come from the marker objects pos1 and pos2, measured from the
        // template, so the layout follows the prefab.
        m_OffsetX = new Vector3(transform.Find("heros/pos1").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_OffsetY = new Vector3(0, transform.Find("heros/pos2").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
    }

    void Start()
    {
        // The list is built once here, so heroes gained while the screen is open do not appear.
        m_CurHeroList = GetCurHeroList();
        for (int i = 0; i < m_CurHeroList.Count; i++)
        {
            NTM_Hero hero = m_CurHeroList[i];
            GameObject obj = Instantiate(m_ItemObj) as GameObject;
            obj.name = hero.id.ToString();
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            // Four cells a row. Example: i = 5 goes to column 1, row 1.
            obj.transform.localPosition = m_ItemObj.transform.localPosition + (i % 4) * m_OffsetX + (i / 4) * m_OffsetY;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(), hero.id);
            NGuiHelper.ChangeHeroSmallFrameByRare(obj.transform.Find("frame").GetComponent<UISprite>(), hero.Rare);
            obj.transform.Find("lv").GetComponent<UILabel>().text = "Lv." + hero.level;
            // The point reflects the badge state at Start and is not refreshed afterwards.
            obj.transform.Find("point").gameObject.SetActive(IsHaveCanUpBadgeByHeroId(hero.id));
            // hero is declared inside the loop, so each click handler keeps its own hero.
            UIEventListener.Get(obj).onClick = (GameObject btn) => { OpenHero(hero); };
        }
    }

    void Update()
    {
        // Registered every frame, so Escape returns from this screen for as long as it is open.
        UIManager.SetEscapeCallback<UI_BadgeHeros>(() => { returnBack(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_BadgeHeros>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    void OpenHero(NTM_Hero hero)
    {
        // The hero screen is set up only after its resources load. This screen is recorded as the
        // last UI before it is destroyed, so the back path can come back to it.
        StartCoroutine(UICommon.LoadUIRes(UI_HeroBadgeInfo.GetResName(), () =>
        {
            UIManager.GetHeroBadgeInfo().InitData(hero);
            UIManager.AddLastUI<UI_BadgeHeros>();
            UIManager.DestroyBadgeHeros();
        }));
    }
}
