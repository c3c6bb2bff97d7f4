/*
 * Shows a ranking of players' best damage on one guild stage, with a highlighted first-clear entry
 * at the top. OpenGuildPlayerDamageRankList requests the data, loads the window's prefab, fills
 * the three lists on the window instance and then calls Init. Init reverses those lists and fills
 * the first-clear panel. It then clones the hidden template row once per damage entry, and
 * SetItemInfo lays each clone out. The top three rows use a large layout that also shows a hero
 * lineup with star rows from InitStarData; every later row uses a compact layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_GuildPlayerKillDamageList : MonoBehaviour
{
    GameObject m_BtnClose;
    GameObject m_GoItem;
    GameObject m_GoFirstPass;
    UILabel m_Title;
    int m_StageID;
    /// <summary>
    /// Filled by OpenGuildPlayerDamageRankList before Init runs. Entries in m_LineUpList are
    /// matched to m_Damagelist by position, so entry i of each list belongs to the same rank.
    /// </summary>
    List<NTM_GuildPassInfo> m_FirstInfo = new List<NTM_GuildPassInfo>();
    List<NTM_GuildPassInfo> m_Damagelist = new List<NTM_GuildPassInfo>();
    List<NTM_LineUp[]> m_LineUpList = new List<NTM_LineUp[]>();
    /// <summary>
    /// Row spacings in local units: 137 between two large rows and between the third and fourth
    /// rows, 88 between two compact rows. SetItemInfo adds them up into y offsets from the template
    /// row.
    /// </summary>
    float m_offcetBigBig = 137f;
    float m_offcetBigSmall = 137f;
    float m_offcetSmallSmall = 88f;
    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_GuildPlayerKillDamageList" };
    }

    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject);
        UICommon.ScreenAutoFit(gameObject);
        m_BtnClose = transform.Find("back").gameObject;
        m_GoItem = transform.Find("items/ScrollView/item").gameObject;
        // The row only serves as a template that Init clones, so it stays hidden and never shows
        // as an extra blank row.
        m_GoItem.SetActive(false);
        m_GoFirstPass = transform.Find("shouci").gameObject;
        m_Title = transform.Find("miwuzaoze").GetComponent<UILabel>();
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        UIEventListener.Get(m_BtnClose).onClick = delegate(GameObject _btn)
        {
            returnback();
        };
        UICommon.SetGameObjToCurtain(gameObject);
    }

    void returnback()
    {
        UIManager.DestroyGuildPlayerKillDamageList();
    }

    /// <summary>
    /// Sends the request for one stage. The window is only created if both the HTTP result and the
    /// rt code in the JSON report success; any other outcome leaves no window and shows no message.
    /// </summary>
    public static void OpenGuildPlayerDamageRankList(int stageID)
    {
        HttpCmd msg = HttpCmd.CmdGetGuildPlayerKillDamageList(stageID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(msg, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("GetGuildPlayerDamageList: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildPlayerDamageRank jd = GameJson.ToObject<PELVATIA_GuildPlayerDamageRank>(strJson);
                if (jd.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate
                    {
                        UI_GuildPlayerKillDamageList info = UIManager.GetGuildPlayerKillDamageList();
                        info.m_FirstInfo = new List<NTM_GuildPassInfo>(jd.first);
                        info.m_Damagelist = new List<NTM_GuildPassInfo>(jd.damage);                                                
                        // Lineups are appended to the existing list in the order the server sent
                        // lineup_list, not copied into a new list.
                        for (int i = 0; i < jd.lineup_list.Length; i++)
                        {
                            info.m_LineUpList.Add(jd.lineup_list[i].lineup);
                        }
                        info.Init(stageID);
                    }));
                }
            }
        }));
    }

    /// <summary>
    /// Shows the first-clear panel from m_FirstInfo[0]. Because Init reverses the list first, that
    /// is the last entry the server sent. With an empty list, the panel is hidden and the
    /// alternative tip object is shown instead.
    /// </summary>
    void SetFirstInfo()
    {
        if (m_FirstInfo.Count > 0)
        {
            m_GoFirstPass.SetActive(true);
            transform.Find("herotips1").gameObject.SetActive(false);
            UISprite iconSprite = m_GoFirstPass.transform.Find("iconInfo/icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(iconSprite, m_FirstInfo[0].leader_id, string.Empty);
            m_GoFirstPass.transform.Find("huizhangmingzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_GuildPlayerKillDamageList", "Guild") + m_FirstInfo[0].guild_name;
            m_GoFirstPass.transform.Find("gonghuiming").GetComponent<UILabel>().text = m_FirstInfo[0].player_name;
            m_GoFirstPass.transform.Find("LV").GetComponent<UILabel>().text = "Lv:" + m_FirstInfo[0].player_lev;
            m_GoFirstPass.transform.Find("tongguanshijian_shuzi").GetComponent<UILabel>().text = GlobalTools.GetDate(m_FirstInfo[0].kill_time);
            // A VIP level above zero swaps the plain icon background for the VIP one. Exactly one
            // of the two backgrounds is left active.
            if (m_FirstInfo[0].vip_lev > 0)
            {
                m_GoFirstPass.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(true);
                m_GoFirstPass.transform.Find("iconInfo/icon_bg").gameObject.SetActive(false);
            }
            else
            {
                m_GoFirstPass.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(false);
                m_GoFirstPass.transform.Find("iconInfo/icon_bg").gameObject.SetActive(true);
            }
        }
        else
        {
            m_GoFirstPass.SetActive(false);
            transform.Find("herotips1").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Must run after the lists are filled and after Awake has cached m_Title and the template row.
    /// Calling it again would reverse the lists back and add a second set of rows.
    /// </summary>
    public void Init(int stageid)
    {
        m_StageID = stageid;
        m_Title.text = StageWrapper.FindStage(m_StageID).StageName;
        // All three lists are reversed together, which keeps m_Damagelist and m_LineUpList aligned
        // by index.
        m_FirstInfo.Reverse();
        m_Damagelist.Reverse();
        m_LineUpList.Reverse();
        SetFirstInfo();
        if (m_Damagelist.Count <= 0)
        {
            transform.Find("herotips").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("herotips").gameObject.SetActive(false);
        }
        // Clones are named by their position, and rank i + 1 is passed on, so the first entry
        // after reversal is shown as rank 1.
        for (int i = 0; i < m_Damagelist.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(m_GoItem);
            obj.transform.parent = m_GoItem.transform.parent;
            obj.name = i.ToString();
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.gameObject.SetActive(true);
            SetItemInfo(obj, i + 1, m_Damagelist[i]);
        }        
    }

    /// <summary>
    /// Places the row by its 1-based rank and fills either the large or the compact set of labels.
    /// The shared code at the end then writes name, rank, damage, level and guild name into
    /// whichever set was chosen.
    /// </summary>
    void SetItemInfo(GameObject go, int index, NTM_GuildPassInfo info)
    {
        UILabel label1, label2, label3, label4, label5;
        if (index <= 3)
        {
            // Large rows step down 137 each: rank 1 sits at the template y, rank 2 at y - 137,
            // rank 3 at y - 274.
            go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - m_offcetBigBig * (index - 1), 0);
            go.transform.Find("xiaozu").gameObject.SetActive(false);

            label1 = go.transform.Find("dazu/gonghuiming1").GetComponent<UILabel>();
            label2 = go.transform.Find("dazu/mingci_shuzi").GetComponent<UILabel>();
            label3 = go.transform.Find("dazu/tongguanshijian_shuzi").GetComponent<UILabel>();
            label4 = go.transform.Find("dazu/huizhangmingzi1").GetComponent<UILabel>();
            label5 = go.transform.Find("dazu/LV1").GetComponent<UILabel>();
            GameObject goTeam= go.transform.Find("dazu/tx_zu").gameObject;
            goTeam.SetActive(false);
            Transform tsTeam = go.transform.Find("dazu/tx_pos");
            int k = 0;
            // The lineup is only drawn when a lineup exists for this rank. With fewer lineups than
            // ranks, the row shows no heroes.
            if (m_LineUpList.Count >= index)
            {
                for (int i = 0; i < m_LineUpList[index - 1].Length; i++)
                {
                    // Null slots and ids of 0 or less are skipped. k counts only the heroes
                    // actually placed, so the shown heroes sit side by side with no gaps.
                    if (m_LineUpList[index - 1][i] != null && m_LineUpList[index - 1][i].id > 0)
                    {
                        
                        GameObject obj = GameObject.Instantiate(goTeam);
                        obj.SetActive(true);
                        obj.transform.parent = goTeam.transform.parent;
                        obj.transform.localScale = new Vector3(1, 1, 1);
                        // Hero spacing is the x distance from the hidden hero template to the
                        // tx_pos marker. For example, with the template at x 0 and the marker at x
                        // 90, the third placed hero lands at x 180.
                        obj.transform.localPosition = new Vector3(goTeam.transform.localPosition.x + k * (tsTeam.localPosition.x - goTeam.transform.localPosition.x), goTeam.transform.localPosition.y, 0);
                        InitStarData(m_LineUpList[index - 1][i].Star, obj.transform.Find("star").gameObject);
                        obj.transform.Find("touxiang/Lv_wenzi").GetComponent<UILabel>().text = "Lv:" + m_LineUpList[index - 1][i].level;
                        NGuiHelper.ChangeIconByID(obj.transform.Find("touxiang/hero_icon").GetComponent<UISprite>(), m_LineUpList[index - 1][i].id, string.Empty);
                        NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("touxiang/hero_frame").GetComponent<UISprite>(), m_LineUpList[index - 1][i].id);
                        k++;
                   }
                }
            }
        }
        else
        {
            // Compact rows start below the three large rows: rank 4 sits at y - 274 - 137 = y -
            // 411, rank 5 at y - 499, and rank 6 at y - 587.
            if (index == 4)
            {
                go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - m_offcetBigBig * 2 - m_offcetBigSmall, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - m_offcetBigBig * 2 - m_offcetBigSmall - m_offcetSmallSmall * (index - 4), 0);
            }
            go.transform.Find("dazu").gameObject.SetActive(false);
            label1 = go.transform.Find("xiaozu/gonghuiming1").GetComponent<UILabel>();
            label2 = go.transform.Find("xiaozu/mingci_shuzi").GetComponent<UILabel>();
            label5 = go.transform.Find("xiaozu/LV1").GetComponent<UILabel>();
            label3 = go.transform.Find("xiaozu/tongguanshijian_shuzi").GetComponent<UILabel>();
            label4 = go.transform.Find("xiaozu/huizhangmingzi1").GetComponent<UILabel>();
        }
        label5.text = "Lv:" + info.player_lev;
        label1.text = info.player_name;
        label2.text = index.ToString();
        label3.text = GlobalTools.GetDamadgeString(info.max_damage);
        label4.text = GameData.GetLocalText("UI_GuildPlayerKillDamageList", "Guild") + info.guild_name;
        // Only ranks 1 to 3 switch on one of the three children under dazu. Compact rows hide the
        // whole dazu group, so they need no change here.
        switch (index)
        {
            case 1:
                go.transform.Find("dazu/jin").gameObject.SetActive(true);
                go.transform.Find("dazu/yin").gameObject.SetActive(false);
                go.transform.Find("dazu/tong").gameObject.SetActive(false);
                break;
            case 2:
                go.transform.Find("dazu/jin").gameObject.SetActive(false);
                go.transform.Find("dazu/yin").gameObject.SetActive(true);
                go.transform.Find("dazu/tong").gameObject.SetActive(false);
                break;
            case 3:
                go.transform.Find("dazu/jin").gameObject.SetActive(false);
                go.transform.Find("dazu/yin").gameObject.SetActive(false);
                go.transform.Find("dazu/tong").gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raises the scroll view panel one depth above the window's own panel so that the rows draw on
    /// top of the window.
    /// </summary>
    void Start()
    {
        transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
    }

    /// <summary>
    /// Draws five star slots in StarGroup from clones of the three hidden templates. Each slot i is
    /// placed at star_pic's position plus i times the gap between star_bg_pic and star_pos.
    /// </summary>
    void InitStarData(int starNum, GameObject StarGroup)
    {
        GameObject sp_bg = StarGroup.transform.Find("star_bg_pic").gameObject;
        GameObject sp = StarGroup.transform.Find("star_pic").gameObject;
        GameObject red_sp = StarGroup.transform.Find("red_star_pic").gameObject;
        sp_bg.SetActive(false);
        sp.SetActive(false);
        red_sp.SetActive(false);
        Vector3 offset = StarGroup.transform.Find("star_pos").localPosition - sp_bg.transform.localPosition;
        // Five or fewer stars: the first starNum slots are active normal stars. The rest are
        // background clones that are left inactive. For example, 3 gives three visible stars and
        // two hidden ones.
        if (starNum <= 5)
        {
            for (int i = 0; i < 5; ++i)
            {
                GameObject newStar = null;
                if (i < starNum)
                {
                    newStar = GameObject.Instantiate(sp);
                }
                else
                {
                    newStar = GameObject.Instantiate(sp_bg);

                }
                newStar.transform.parent = sp.transform.parent;
                newStar.name = "starobj";
                newStar.transform.localScale = new Vector3(1, 1, 1);
                newStar.transform.localPosition = sp.transform.localPosition + (float)(i) * offset;
                if (i < starNum)
                    newStar.SetActive(true);
                else
                    newStar.SetActive(false);
            }
        }
        else
        {
            // Above five stars, the first starNum - 5 slots are red and the rest are normal, all
            // visible. For example, 7 gives two red and three normal; 10 or more gives five red.
            int num_star2 = starNum - 5;
            for (int i = 0; i < 5; ++i)
            {
                GameObject newStar = null;
                if (i < num_star2)
                {
                    newStar = GameObject.Instantiate(red_sp);
                }
                else
                {
                    newStar = GameObject.Instantiate(sp);

                }
                newStar.transform.parent = sp.transform.parent;
                newStar.name = "starobj";
                newStar.transform.localScale = new Vector3(1, 1, 1);
                newStar.transform.localPosition = sp.transform.localPosition + (float)(i) * offset;
                newStar.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Re-registers the escape handler every frame so that the back key closes this window like the
    /// close button does.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_GuildPlayerKillDamageList>(() =>
        {
            returnback();
        });
    }
}
