/*
 * Builds display data for guild war teams and lays them out in a scroll view grouped by team type.
 * UITeamData.CreateMyTeamData turns hero ids into UIHeroData by reading the hero table and the
 * player's hero records. UI_GuildWarMyTeam.Awake measures row and title spacing from template
 * objects placed in the scene. InitUI then sorts the teams by type and power, reuses the template
 * title and row for the first group, and clones further titles, rows and hero icons below them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Values are set only through CreateHeroData's object initializer, since the fields are private
/// and the properties are read-only.
/// </summary>
public class UIHeroData
{
    private int m_ID = 0;
    private int m_IconID = 0;
    private int m_Rare = 0;
    private int m_Star = 0;

    public int ID
    {
        get {return m_ID;}
    }
    public int IconID
    {
        get {return m_IconID;}
    }
    public int Rare
    {
        get {return m_Rare;}
    }
    public int Star
    {
        get {return m_Star;}
    }

    public static UIHeroData CreateHeroData(int id, int iconID, int rare, int star)
    {
        return new UIHeroData()
        {
            m_ID = id,
            m_IconID = iconID,
            m_Rare = rare,
            m_Star = star
        };
    }
}


public class UITeamData
{
    private List<UIHeroData> m_HeroList = new List<UIHeroData>();
    private int m_TeamType = 0;
    private int m_FightPower = 0;
    private int m_Leader = 0;

    public int TeamType
    {
        get {return m_TeamType;}
    }
    public int FightPower
    {
        get {return m_FightPower;}
    }
    public List<UIHeroData> HeroList
    {
        get {return m_HeroList;}
    }

    public int Leader
    {
        get {return m_Leader;}
    }

    /// <summary>
    /// Each hero id must resolve in both GameData.FindCharacterInfo and HeroWrapper.GetHeroByID. ID
    /// and look id come from the table, while rarity and star come from the player's hero.
    /// </summary>
    public static UITeamData CreateMyTeamData(List<int> heroList, int teamType, int fightPower, int leader)
    {
        UITeamData info = new UITeamData();
        info.m_TeamType = teamType;
        info.m_FightPower = fightPower;
        info.m_Leader = leader;

        for(int i = 0; i < heroList.Count; ++i)
        {
            tbl_HeroInfo v_hero = GameData.FindCharacterInfo(heroList[i]);
            NTM_Hero v_heroData = HeroWrapper.GetHeroByID(heroList[i]);
            info.m_HeroList.Add(UIHeroData.CreateHeroData(v_hero.ID, v_hero.LookID, v_heroData.Rare, v_heroData.Star));
        }
        return info;
    }
}

public class UI_GuildWarMyTeam : MonoBehaviour
{
    private GameObject m_uiScrv = null;
    private GameObject m_TeamObj = null;
    private GameObject m_TitleObj = null;
    private float m_DeltaY1 = 0;
    private float m_DeltaY2 = 0;

    /// <summary>
    /// Orders teams by TeamType ascending, then FightPower descending. Example: (1,500), (0,300),
    /// (1,900) sorts to (0,300), (1,900), (1,500). List.Sort is not stable, so teams equal on both
    /// keys may come out in any order.
    /// </summary>
    static int SortTeam(UITeamData a, UITeamData b)
    {
        if(a.TeamType > b.TeamType)
        {
            return 1;
        }
        else if (a.TeamType == b.TeamType)
        {
            if(a.FightPower < b.FightPower)
            {
                return 1;
            }
            else if (a.FightPower == b.FightPower)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_uiScrv = transform.Find("xingxi/ScrollView").gameObject;
        m_TitleObj = transform.Find("xingxi/ScrollView/wdbq").gameObject;
        m_TeamObj = transform.Find("xingxi/ScrollView/wddw").gameObject;

        // m_DeltaY1 is the template row's height above the "pos1" marker. It is used as the step
        // between rows and between a group's last row and the next title. m_DeltaY2 is the gap
        // from the title down to the first row under it.
        m_DeltaY1 = m_TeamObj.transform.localPosition.y - transform.Find("xingxi/ScrollView/pos1").localPosition.y;
        m_DeltaY2 = m_TitleObj.transform.localPosition.y - m_TeamObj.transform.localPosition.y;

        UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = delegate(GameObject obj)
        {
            UIManager.DestroyGuildWarMyTeam();
        };
    }

    public void InitUI(List<UITeamData> teamList)
    {
        // Sorting happens in place on the caller's list, so the caller sees the new order.
        teamList.Sort(SortTeam);

        // Starting from the first team's type keeps the first team from opening a new title, so it
        // uses the template title.
        int lastType = teamList.Count > 0 ? teamList[0].TeamType : 0;
        int teamTypeCnt = 0;

        GameObject lastObj = m_TeamObj;
        GameObject titleObj = m_TitleObj;

        for (int i = 0; i < teamList.Count; ++i)
        {
            float delta = m_DeltaY1;
            if (lastType != teamList[i].TeamType)
            {
                // The template title serves the first group, so a change always ends a real group.
                titleObj.transform.Find("wd_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_GuildWarMyTeam", "teamType" + lastType.ToString()), teamTypeCnt);
                lastType = teamList[i].TeamType;
                teamTypeCnt = 0;
                // A new title goes m_DeltaY1 below the previous row, and the first row under it
                // goes m_DeltaY2 lower. Example: types 0, 0, 1 write "count 2" into the template
                // title when i is 2, and a cloned title for type 1 gets its count after the loop.
                GameObject go = Instantiate(m_TitleObj);
                go.transform.parent = m_uiScrv.transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.transform.localPosition = lastObj.transform.localPosition - new Vector3(0, m_DeltaY1, 0);
                titleObj = go;
                lastObj = go;
                delta = m_DeltaY2;
            }

            GameObject go2 = null;
            // Row 0 reuses the template row, which sits below the template title of the first
            // group.
            if (i == 0)
            {
                go2 = m_TeamObj;
            }
            else
            {
                go2 = Instantiate(m_TeamObj);
                go2.transform.parent = m_TeamObj.transform.parent;
                go2.transform.localScale = new Vector3(1f, 1f, 1f);
                go2.transform.localPosition = lastObj.transform.localPosition - new Vector3(0, delta, 0);
            }
            // teamTypeCnt counts rows in the current group and is written into that group's title
            // when the group ends.
            ++teamTypeCnt;
            lastObj = go2;
            go2.transform.Find("power_lbl").GetComponent<UILabel>().text = teamList[i].FightPower.ToString();

            // Each extra hero icon is placed this offset times its index from the first icon, so
            // they line up one after another.
            float offset = go2.transform.Find("pos").localPosition.x - go2.transform.Find("zhanlipingzu").localPosition.x;
            for (int j = 0; j < teamList[i].HeroList.Count; ++j)
            {
                GameObject icon = null;
                if (j == 0)
                {
                    // The first hero reuses the row's existing icon; later heroes are clones set
                    // offset times j to the side of it.
                    icon = go2.transform.Find("zhanlipingzu").gameObject;
                }
                else
                {
                    icon = Instantiate(go2.transform.Find("zhanlipingzu").gameObject);
                    icon.transform.parent = go2.transform.Find("zhanlipingzu").parent;
                    icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    icon.transform.localPosition = go2.transform.Find("zhanlipingzu").localPosition + new Vector3(offset * j, 0, 0);
                }

                NGuiHelper.ChangeIconByLookID(icon.transform.Find("touxiang_icon").GetComponent<UISprite>(), teamList[i].HeroList[j].IconID);
                NGuiHelper.ChangeIconBackground(icon.transform.Find("touxiang_bg").GetComponent<UISprite>(), teamList[i].HeroList[j].ID);
                NGuiHelper.ChangeHeroMiddleFrameByRare(icon.transform.Find("touxiangkuang_icon").GetComponent<UISprite>(),teamList[i].HeroList[j].Rare);
            }

            // The leader is copied to a local so each row's click delegate keeps its own team's
            // leader rather than the last one.
            int leader = teamList[i].Leader;
            UIEventListener.Get(go2.transform.Find("jd_but/yellow_btn").gameObject).onClick = delegate(GameObject _obj)
            {
                Dispatch(leader);
            };
        }
        // The last group's title is filled after the loop. With an empty list this is skipped and
        // the template title keeps its text.
        if (teamList.Count > 0)
        {
            titleObj.transform.Find("wd_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_GuildWarMyTeam", "teamType" + lastType.ToString()), teamTypeCnt);
        }
    }
    void Dispatch(int leaderid)
    {
    }

    // Use this for initialization
    void Start()
    {
        UIManager.SetDepth(m_uiScrv.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
