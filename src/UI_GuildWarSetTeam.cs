/*
 * Fills a team setup screen from a list of team data. Three header labels get the team count and
 * the two surplus counts. The list is then sorted by fight power, and each team becomes a row
 * built from a template row, with one icon per hero cloned from a template icon. Row buttons pass
 * that team's leader id to per-team handlers, and the two header buttons call AddTeam and save.
 * Awake must run before InitUI, because it caches the scroll view, the template row and the row
 * pitch.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Team setup list: shows team count, remaining heroes and towers, and a row per team.
/// </summary>
public class UI_GuildWarSetTeam : MonoBehaviour
{
    private GameObject m_uiScrv = null;
    private GameObject m_TeamObj = null;
    private float m_deltaY = 0;

    /// <summary>
    /// Orders teams by FightPower, highest first.
    /// </summary>
    static int SortTeam(UITeamData a, UITeamData b)
    {
        if (a.FightPower < b.FightPower)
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

    void Awake()
    {
        m_uiScrv = transform.Find("xingxi/ScrollView").gameObject;
        m_TeamObj = transform.Find("xingxi/ScrollView/dw_zu").gameObject;
        // The row pitch is the template's y minus the pos1 marker's y. InitUI adds it i times for
        // row i, so the sign of this difference decides which way the rows stack.
        m_deltaY = m_TeamObj.transform.localPosition.y - transform.Find("xingxi/ScrollView/pos1").localPosition.y;
    }

    public void InitUI(List<UITeamData> teamList, int surplusHeroCnt, int surplusTowerCnt)
    {
        // The team count is taken before sorting, which does not change it. An empty list shows 0
        // and builds no rows.
        transform.Find("zx/yydwsl_sz").GetComponent<UILabel>().text = teamList.Count.ToString();
        transform.Find("zx/syyx_sz").GetComponent<UILabel>().text = surplusHeroCnt.ToString();
        transform.Find("zx/syfyt_sz").GetComponent<UILabel>().text = surplusTowerCnt.ToString();

        // The handlers are assigned here and not in Awake, so calling InitUI again replaces them
        // instead of adding more.
        UIEventListener.Get(transform.Find("refresh_and_search/yellow_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            AddTeam();
        };
        UIEventListener.Get(transform.Find("refresh_and_search/green_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            save();
        };

        // List.Sort reorders the caller's list in place. It is not stable, so teams with equal
        // FightPower can come out in any order.
        teamList.Sort(SortTeam);

        for(int i = 0; i < teamList.Count; ++i)
        {
            GameObject go = null;
            if (i == 0)
            {
                // Row 0 reuses the template row itself. With an empty list, the template keeps its
                // prefab text and icons.
                go = m_TeamObj;
            }
            else
            {
                go = Instantiate(m_TeamObj);
                go.transform.parent = m_TeamObj.transform.parent;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                // Each cloned row is placed i deltaY steps from the template, so rows are
                // stacked by index.
                go.transform.localPosition = m_TeamObj.transform.localPosition + new Vector3(0, m_deltaY * i,0);
            }
            go.transform.Find("power_lbl").GetComponent<UILabel>().text = teamList[i].FightPower.ToString();

            // As with the rows, each extra icon is placed j offsets from the first.
            float offset = go.transform.Find("tb/pos").localPosition.x - go.transform.Find("tb/jiangli_icon").localPosition.x;
            for (int j = 0; j < teamList[i].HeroList.Count; ++j)
            {
                GameObject icon = null;
                if (j == 0)
                {
                    icon = go.transform.Find("tb/jiangli_icon").gameObject;
                }
                else
                {
                    icon = Instantiate(go.transform.Find("tb/jiangli_icon").gameObject);
                    icon.transform.parent = go.transform.Find("tb/jiangli_icon").parent;
                    icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    icon.transform.localPosition = go.transform.Find("tb/jiangli_icon").localPosition + new Vector3(offset * j, 0, 0);
                }

                // The icon sprite is chosen by the hero's look id, the background by the hero id,
                // and the frame by its rarity.
                NGuiHelper.ChangeIconByLookID(icon.transform.Find("baoshi_icon").GetComponent<UISprite>(), teamList[i].HeroList[j].IconID);
                NGuiHelper.ChangeIconBackground(icon.transform.Find("baoshi_bg").GetComponent<UISprite>(), teamList[i].HeroList[j].ID);
                NGuiHelper.ChangeHeroMiddleFrameByRare(icon.transform.Find("baoshiikuang").GetComponent<UISprite>(), teamList[i].HeroList[j].Rare);
            }

            // The leader is copied into a per-iteration local. Each row's go and get buttons then
            // pass that row's own leader id, not a shared loop variable.
            int leader = teamList[i].Leader;
            UIEventListener.Get(go.transform.Find("go").gameObject).onClick = delegate(GameObject _obj)
            {
                AdjustTeam(leader);
            };
            UIEventListener.Get(go.transform.Find("get").gameObject).onClick = delegate(GameObject _obj)
            {
                DismissTeam(leader);
            };
        }
    }
    void save()
    {

    }
    public void AdjustTeam(int leaderID)
    {
    }
    public void DismissTeam(int leaderID)
    {
    }
    public void AddTeam()
    {
    }

    // Use this for initialization
    void Start()
    {
        // This runs in Start, after Awake has already cached m_uiScrv.
        UIManager.SetDepth(m_uiScrv.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
