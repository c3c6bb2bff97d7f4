/*
 * Shows the tower ranking that is fetched over HTTP. Awake caches and hides a template row and the
 * empty-list tip, and Start raises the scroll panel's depth. A caller must then invoke Init, whose
 * request callback stores the returned ranking and calls CreatItem. CreatItem clones the template
 * once per entry, and SetItemInfo places each clone, fills its labels and trophy, and wires clicks
 * that open the add-friend window for that player. Closing goes through returnBack, which is
 * reached from the back button or from the Escape callback that Update registers every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_EchoChromeRankingList : MonoBehaviour
{
    /// <summary>
    /// Hidden template row. Every list entry is a clone of it, and its local position is the slot
    /// for rank 1.
    /// </summary>
    GameObject m_GoItem;
    /// <summary>
    /// Marker whose local y, measured against the template's y, sets the vertical gap between
    /// consecutive ranks.
    /// </summary>
    Transform m_TranItemPos;
    GameObject m_Close;
    /// <summary>
    /// Tip object that is shown only when the fetched ranking is empty.
    /// </summary>
    GameObject m_GoNoPlayer;

    List<NTM_RankItem> m_Renklist = new List<NTM_RankItem>();

    /// <summary>
    /// Maps each cloned row to the rank number it displays; filled in CreatItem.
    /// </summary>
    Dictionary<GameObject, int> m_RenkobjDic = new Dictionary<GameObject, int>();

    public static List<string> GetResName()
    {
        return new List<string>() { "EchoChrome/UI_EchoChromeRankingList" };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);

        UIManager.GrayShade(-1, gameObject);

        m_GoItem = transform.Find("items/ScrollView/item").gameObject;
        // The template stays inactive so only its clones appear in the list.
        m_GoItem.gameObject.SetActive(false);

        m_TranItemPos = transform.Find("items/ScrollView/pos");

        // Restricts scrolling to vertical because rows are stacked along y.
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;

        m_GoNoPlayer = transform.Find("tips").gameObject;
        m_GoNoPlayer.SetActive(false);

        m_Close = transform.Find("back").gameObject;
        UIEventListener.Get(m_Close).onClick = Close;

        UI_PubsBackground.GetLight(transform.Find("caidai").gameObject, 0.3f);
    }

    void Start()
    {
        // Sets the scroll panel two above this window's own panel depth, so the scrolled rows
        // render over the window's other widgets.
        transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
    }

    /// <summary>
    /// Must be called after creation, because nothing else here fetches the ranking. Rows are built
    /// only when both the HTTP result and the response's rt code report success. An HTTP failure
    /// leaves the window empty and does not show the tip.
    /// </summary>
    public void Init()
    {
        HttpCmd cmd = HttpCmd.CmdGetTowerRank();
        StartCoroutine(HttpBase.SendMsg(cmd, (res, strJson) =>
        {
            Debug.Log("TowerRank:" + strJson);
            if (res == HttpResult.Success)
            {
                PELVATIA_TowerRank md = GameJson.ToObject<PELVATIA_TowerRank>(strJson);
                if (md.rt == (int)HttpResult.Success)
                {
                    // Replaces the empty default list, so CreatItem sees only the server's
                    // entries.
                    m_Renklist = md.RankList;
                    CreatItem();
                }
                else
                {
                    Debug.Log(md);
                }
            }
        }));
    }

    void Close(GameObject go)
    {
        returnBack();
    }

    /// <summary>
    /// Clones one row per entry. The rank shown is Count minus the index, so the first entry gets
    /// the highest number: with three entries, index 0 becomes rank 3 and index 2 becomes rank 1.
    /// An empty list shows the tip and creates no rows.
    /// </summary>
    void CreatItem()
    {
        if (m_Renklist.Count == 0)
        {
            m_GoNoPlayer.SetActive(true);
        }

        for (int nTerm = 0; nTerm < m_Renklist.Count; nTerm++)
        {
            GameObject item = Instantiate(m_GoItem) as GameObject;
            // Parenting the clone under the template's parent keeps it inside the scroll view. The
            // scale is reset to one after reparenting.
            item.transform.parent = m_GoItem.transform.parent;
            item.name = (m_Renklist.Count - nTerm).ToString();
            item.transform.localScale = new Vector3(1, 1, 1);
            item.gameObject.SetActive(true);
            m_RenkobjDic.Add(item, m_Renklist.Count - nTerm);

            SetItemInfo(item, m_Renklist.Count - nTerm, m_Renklist[nTerm]);
        }
    }

    /// <summary>
    /// term is the 1-based rank and rankinfo is the entry shown at that rank. The click handlers
    /// below capture rankinfo, so each row opens its own player.
    /// </summary>
    void SetItemInfo(GameObject go, int term, NTM_RankItem rankinfo)                 //1对应名次1，以此类推，rankinfo 对应名词位置的信息
    {
        Transform tran = go.transform;
        // Rank 1 sits at the template's y, and each lower rank moves down by the gap between
        // template and marker. Example: template y 100 and marker y 20 give a gap of 80, so rank 3
        // lands at 100 - 80 * 2 = -60. x stays at the template's value.
        tran.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - (m_GoItem.transform.localPosition.y - m_TranItemPos.localPosition.y) * (term - 1), 0);

        // All three trophies start hidden; the switch below turns on at most one.
        GameObject jin = go.transform.Find("jin").gameObject;                           //奖杯图片金，银，铜
        jin.SetActive(false);
        GameObject yin = go.transform.Find("yin").gameObject;
        yin.SetActive(false);
        GameObject tong = go.transform.Find("tong").gameObject;
        tong.SetActive(false);

        UILabel m_labterm = go.transform.Find("mingci_shuzi").GetComponent<UILabel>();     //名次

        UILabel m_labName = go.transform.Find("name_lbl").GetComponent<UILabel>();            //名字
        NGuiHelper.setLabelStyle(m_labName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);

        UILabel m_labLevel = go.transform.Find("LV_lbl").GetComponent<UILabel>();             //密人等级
        NGuiHelper.setLabelStyle(m_labLevel, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);

        UILabel m_labFloor = go.transform.Find("cengshu_shuzi").GetComponent<UILabel>();    //回声之色层数

        UILabel m_labTime = go.transform.Find("dachengshijian_shuzi").GetComponent<UILabel>(); //上次达成时间
        NGuiHelper.setLabelStyle(m_labTime, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);

        GameObject icon_info = go.transform.Find("iconInfo").gameObject;                //icon基本信息容器
        UISprite icon_sp = icon_info.transform.Find("icon").GetComponent<UISprite>();        //头像

        // Only ranks 1, 2 and 3 get a trophy; any other rank shows none.
        switch (term)                                                                //按名次，更改奖杯显示
        {
            case 1: jin.SetActive(true); yin.SetActive(false); tong.SetActive(false); break;
            case 2: jin.SetActive(false); yin.SetActive(true); tong.SetActive(false); break;
            case 3: jin.SetActive(false); yin.SetActive(false); tong.SetActive(true); break;
            default: jin.SetActive(false); yin.SetActive(false); tong.SetActive(false); break;
        }

        m_labterm.text = term.ToString();                                            //名次

        m_labName.text = rankinfo.Name;                                              //名字
        m_labLevel.text = "Lv." + rankinfo.Lv.ToString();                            //密人等级
        // Shows Layer minus 300000, so a Layer of 300015 is displayed as 15.
        m_labFloor.text = (rankinfo.Layer - 300000).ToString();                        //回声之色层数

        string strData = GlobalTools.GetDate(rankinfo.Time);

        // Localized prefix followed by the date that GlobalTools.GetDate builds from the entry's
        // Time.
        m_labTime.text = GameData.GetLocalText("UI_EchoChromeRankingList", "TouchTime") + strData;

        // VIP players get the VIP icon background and others the plain one. In both cases,
        // clicking the visible background or anywhere on the row opens the add-friend window with
        // this entry's id, leader, name, rarity, level, VIP level and guild.
        if (rankinfo.VipLv > 0)
        {
            icon_info.transform.Find("icon_bg_vip").gameObject.SetActive(true);
            icon_info.transform.Find("icon_bg").gameObject.SetActive(false);
            UIEventListener.Get(icon_info.transform.Find("icon_bg_vip").gameObject).onClick = ((GameObject obj) =>
            {
                FriendPlayerInfo playerinfo = new FriendPlayerInfo();

                playerinfo.pId = rankinfo.id;
                playerinfo.id = rankinfo.Leader;
                playerinfo.name = rankinfo.Name;
                playerinfo.rare = rankinfo.Rare;
                playerinfo.level = rankinfo.Lv;
                playerinfo.vipLv = rankinfo.VipLv;
                playerinfo.GuildName = rankinfo.GuildName;

                UIManager.GetEchoChromeAddFriend().Init(playerinfo);
            });

            UIEventListener.Get(go).onClick = ((GameObject obj) =>
            {
                FriendPlayerInfo playerinfo = new FriendPlayerInfo();

                playerinfo.pId = rankinfo.id;
                playerinfo.id = rankinfo.Leader;
                playerinfo.name = rankinfo.Name;
                playerinfo.rare = rankinfo.Rare;
                playerinfo.level = rankinfo.Lv;
                playerinfo.vipLv = rankinfo.VipLv;
                playerinfo.GuildName = rankinfo.GuildName;

                UIManager.GetEchoChromeAddFriend().Init(playerinfo);
            });
        }
        else
        {
            icon_info.transform.Find("icon_bg_vip").gameObject.SetActive(false);
            icon_info.transform.Find("icon_bg").gameObject.SetActive(true);
            UIEventListener.Get(icon_info.transform.Find("icon_bg").gameObject).onClick = ((GameObject obj) =>
            {
                FriendPlayerInfo playerinfo = new FriendPlayerInfo();

                playerinfo.pId = rankinfo.id;
                playerinfo.id = rankinfo.Leader;
                playerinfo.name = rankinfo.Name;
                playerinfo.rare = rankinfo.Rare;
                playerinfo.level = rankinfo.Lv;
                playerinfo.vipLv = rankinfo.VipLv;
                playerinfo.GuildName = rankinfo.GuildName;

                UIManager.GetEchoChromeAddFriend().Init(playerinfo);
            });

            UIEventListener.Get(go).onClick = ((GameObject obj) =>
            {
                FriendPlayerInfo playerinfo = new FriendPlayerInfo();

                playerinfo.pId = rankinfo.id;
                playerinfo.id = rankinfo.Leader;
                playerinfo.name = rankinfo.Name;
                playerinfo.rare = rankinfo.Rare;
                playerinfo.level = rankinfo.Lv;
                playerinfo.vipLv = rankinfo.VipLv;
                playerinfo.GuildName = rankinfo.GuildName;

                UIManager.GetEchoChromeAddFriend().Init(playerinfo);
            });
        }

        // The portrait sprite is chosen from the entry's Leader value and then masked.
        NGuiHelper.ChangeIconByID(icon_sp, rankinfo.Leader);
        NGuiHelper.SetSpriteMask2(icon_sp, "mask_MainUI");

    }

    /// <summary>
    /// Destroys this window through UIManager; shared by the back button and Escape.
    /// </summary>
    void returnBack()
    {
        UIManager.DestroyEchoChromeRankingList();
    }

    /// <summary>
    /// Registers the Escape handler again every frame while the window exists.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_EchoChromeRankingList>(
        () =>
        {
            returnBack();
        });
    }
}
