/*
 * Shows recommended guilds page by page, a single search result, and two tabs, and lets the player
 * apply to join guilds. Rows are cloned from a hidden template into m_uiGuildList in the same
 * order as m_GuildInfoList, so a row's index also selects its guild data in BtnClick and
 * ApplyGuild. GetRecommendUnion requests a page starting at an offset, and InitData rebuilds the
 * rows, topping short pages up from the previous list; AddGuild replaces everything with one
 * searched guild. m_ApplyList holds ids already applied to and drives each row's button state and
 * the 10-application limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnionRecommend : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnRefresh;
    private GameObject m_BtnSearch;
    /// <summary>
    /// These are the clickable parts of the tabs, indexed like UI_CreateUnion.s_TagName; SetTagBtn
    /// deactivates the selected one.
    /// </summary>
    private List<GameObject> m_BtnTagList = new List<GameObject>();

    private UIScrollView m_ScrollView;
    /// <summary>
    /// Scroll view position captured in Awake; AddGuild scrolls back to it.
    /// </summary>
    private Vector3 m_ScrPos;

    private UILabel m_ResultName;
    /// <summary>
    /// Guild ids the player has applied to; InitData replaces it from the server and ApplyGuild
    /// appends to it.
    /// </summary>
    private List<int> m_ApplyList = new List<int>();
    /// <summary>
    /// Kept index-aligned with m_uiGuildList.
    /// </summary>
    private List<NTM_GuildList> m_GuildInfoList = new List<NTM_GuildList>();
    private List<GameObject> m_uiGuildList = new List<GameObject>();

	/// <summary>
	/// Paging offset that the refresh button sends; GetRecommendUnion and InitData advance or reset
	/// it.
	/// </summary>
	private int m_CurIndex;

	public static List<string> GetResName()
	{
		return new List<string>(){"Union/UI_UnionRecommend"};
	}


    // Use this for initialization
    void Awake()
    {
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){transform.Find("biaoti").GetComponent<UIAnchor>(),transform.Find("fanhui").GetComponent<UIAnchor>()}
                    , gameObject, null, true);
		UIManager.CreateUIBg(-1, gameObject, 1f);

        m_BtnBack = transform.Find("fanhui/btn_fanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnRefresh = transform.Find("onekeyget/yellow_btn").gameObject;
        UIEventListener.Get(m_BtnRefresh).onClick = BtnClick;

        m_BtnSearch = transform.Find("onekeyget/green_btn").gameObject;
        UIEventListener.Get(m_BtnSearch).onClick = BtnClick;

        m_ResultName = transform.Find("sousuojieguo_lbl").GetComponent<UILabel>();
        m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView.movement = UIScrollView.Movement.Vertical;

        // Saved before any rows exist so AddGuild can return the list to its starting scroll.
        m_ScrPos = m_ScrollView.transform.localPosition;

        GameObject template1 = transform.Find("items/ScrollView/item").gameObject;
        template1.SetActive(false);

        CreateTags();
    }

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_UnionRecommend>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

    void CreateTags()
    {
        GameObject template = transform.Find("tag/myfriend").gameObject;
        template.SetActive(false);
        // Vertical step between the two tabs, measured from the pos1 marker to the template.
        float interval1 = transform.Find("tag/pos1").localPosition.y - template.transform.localPosition.y;
        for (int i = 0; i < 2; i++)
        {
            GameObject tag = NGuiHelper.CopyObj(template, "Tag" + i);
            tag.transform.localPosition = template.transform.localPosition + new Vector3(0, interval1*i, 0);
            tag.SetActive(true);
            UILabel name = tag.transform.Find("myfriend_lbl").GetComponent<UILabel>();
            name.pivot = UIWidget.Pivot.Left;
            name.overflowMethod = UILabel.Overflow.ResizeFreely;
            name.text = UI_CreateUnion.s_TagName[i];
            m_BtnTagList.Add(tag.transform.Find("anniu").gameObject);
            UIEventListener.Get(m_BtnTagList[i]).onClick = BtnClick;
        }

        SetTagBtn(0);
    }

    /// <summary>
    /// Shows every tab button, then hides the selected one so the current tab can't be clicked
    /// again; index must be below m_BtnTagList.Count.
    /// </summary>
    void SetTagBtn(int index)
    {
        for (int i = 0; i < m_BtnTagList.Count; i++)
        {
            m_BtnTagList[i].SetActive(true);
        }

        m_BtnTagList[index].SetActive(false);
    }

    void Start()
    {
        UIManager.SetDepth(m_ScrollView.gameObject);
    }

    /// <summary>
    /// Used for a search result: the data list and rows are replaced with one guild at the template
    /// position. The scroll view's running actions are cleared before it is moved back to m_ScrPos
    /// with a 0.2 duration.
    /// </summary>
    public void AddGuild(NTM_GuildList guild)
    {
		m_ResultName.text = GameData.GetLocalText("UI_UnionRecommend", "Result");
        m_GuildInfoList.Clear();
        m_GuildInfoList.Add(guild);

        for (int i = 0; i < m_uiGuildList.Count; i++)
        {
            Destroy(m_uiGuildList[i]);
        }
        m_uiGuildList.Clear();

        GameObject template = transform.Find("items/ScrollView/item").gameObject;
        GameObject guildItem = NGuiHelper.CopyObj(template, "Guild0");
        guildItem.transform.localPosition = template.transform.localPosition;
        guildItem.SetActive(true);
        SetRecommendUnion(guildItem, m_GuildInfoList[0]);
        m_uiGuildList.Add(guildItem);

        iAction.ClearAction(m_ScrollView.gameObject, false);
        iAction.AddAction(m_ScrollView.gameObject, new ActionScrvMoveTo(0.2f, m_ScrPos, Vector2.zero));
    }

    /// <summary>
    /// Returns true when no entry in list shares item's GuildId, and false when one does; InitData
    /// adds a guild only on true.
    /// </summary>
    private bool isInList(List<NTM_GuildList> list, NTM_GuildList item)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GuildId == item.GuildId)
                return false;
        }

        return true;
    }

    public void InitData(PELVATIA_OpenGuildUI result)
    {
		m_ResultName.text = GameData.GetLocalText("UI_UnionRecommend", "RecommendUnion");

        for (int i = 0; i < m_uiGuildList.Count; i++)
        {
            Destroy(m_uiGuildList[i]);
        }
        m_uiGuildList.Clear();

        // A page shorter than 10 is topped up with guilds left from the previous list. Example: 7
        // new guilds and an old list of 10 sharing 2 ids give num 3; each pass adds the first old
        // guild whose id is absent and removes it from the old list, giving 10 rows. Once no old
        // guild is new, the remaining passes add nothing.
        List<NTM_GuildList> guilds = new List<NTM_GuildList>(result.GuildList);
        if (guilds.Count < 10)
        {
            int num = 10 - guilds.Count;
            for (int i = 0; i < num; i++)
            {
                for (int j = 0; j < m_GuildInfoList.Count; j++)
                {
                    if (isInList(guilds, m_GuildInfoList[j]))
                    {
                        guilds.Add(m_GuildInfoList[j]);
                        m_GuildInfoList.Remove(m_GuildInfoList[j]);
                        break;
                    }
                }      
            }
        }
        m_GuildInfoList = guilds;

		// The offset grows by the number of rows shown, padding included.
		m_CurIndex += m_GuildInfoList.Count;

		// A null ApplyList leaves the earlier applied ids and count label unchanged.
		if(result.ApplyList != null)
		{
			SetApplyNum(result.ApplyList.Length);
			m_ApplyList = new List<int>(result.ApplyList);
		}

        GameObject template = transform.Find("items/ScrollView/item").gameObject;
        template.SetActive(false);
        // Row i sits i steps of the distance from the pos marker to the template.
        float interval1 = transform.Find("items/ScrollView/pos").localPosition.y - template.transform.localPosition.y;
        for (int i = 0; i < m_GuildInfoList.Count; i++)
        {
            GameObject guildItem = NGuiHelper.CopyObj(template, "Guild" + i);
            guildItem.transform.localPosition = template.transform.localPosition + new Vector3(0, interval1 * i, 0);
            guildItem.SetActive(true);
            SetRecommendUnion(guildItem, m_GuildInfoList[i]);

            m_uiGuildList.Add(guildItem);
        }
    }

    /// <summary>
    /// Member counts are shown against a fixed 25.
    /// </summary>
    private void SetRecommendUnion(GameObject obj, NTM_GuildList guild)
    {
        GameObject icon = obj.transform.Find("gonggui_icon").gameObject;
        NGuiHelper.SetGuildIcon(icon, guild.GuildIcon, null);
        UILabel name = obj.transform.Find("name_lbl").GetComponent<UILabel>();
        name.text = guild.GuildName;
        UILabel lv = obj.transform.Find("LV_lbl").GetComponent<UILabel>();
        lv.text = string.Format(GameData.GetLocalText("UI_GuildHeroTip", "GuildLevel"), guild.GuildLev);
        UILabel level = obj.transform.Find("level_lbl").GetComponent<UILabel>();
        level.text = "（"+guild.MemberNum+"/25）";
        UILabel tag = obj.transform.Find("power_tag_lbl").GetComponent<UILabel>();
        // JoinType 1 needs a player level, 2 forbids joining and any other value shows as free to
        // join.
        if (guild.JoinType == 1)
        {
            tag.text = string.Format(GameData.GetLocalText("UI_GuildHeroTip", "NeedPlayerLevel"), guild.MinLev);
            // This hides the whole apply area, so the button stays invisible even if the
            // apply-state code below activates it.
            if (HeroWrapper.Player.level < guild.MinLev)
            {
                GameObject btn = obj.transform.Find("zhangbeoianniu").gameObject;
                btn.SetActive(false);
            }
        }
        else if(guild.JoinType == 2)
        {
            tag.text = GameData.GetLocalText("UI_CreateUnion", "Forbidden");
            GameObject btn = obj.transform.Find("zhangbeoianniu").gameObject;
            btn.SetActive(false);
        }
        else
        {
            tag.text = GameData.GetLocalText("UI_CreateUnion", "FreeIn");
        }

		UILabel gonggao = obj.transform.Find("gonggao_lbl").GetComponent<UILabel>();
		gonggao.pivot = UIWidget.Pivot.Left;
		// An empty notice shows placeholder text, and longer ones are cut: a 20-character notice
		// shows its first 15 characters plus "...".
		if(guild.Notice.Equals(string.Empty))
		{
			gonggao.text = GameData.GetLocalText("UI_UnionMain", "LeftNothing");
		}
		else if(guild.Notice.Length <= 15)
		{
			gonggao.text = guild.Notice;
		}
		else
		{
			gonggao.text = guild.Notice.Remove(15) + "...";
		}
        GameObject applybtn = obj.transform.Find("zhangbeoianniu/quqianghua").gameObject;
        UIEventListener.Get(applybtn).onClick = BtnClick;
        UILabel text = obj.transform.Find("zhangbeoianniu/shenqing_wenzi").GetComponent<UILabel>();
        // Guilds already applied to get the Apply2 label and no button.
        if (m_ApplyList.Contains(guild.GuildId))
        {
            text.text = GameData.GetLocalText("UI_UnionRecommend", "Apply2");
            obj.transform.Find("zhangbeoianniu/quqianghua").gameObject.SetActive(false);
        }
        else
        {
            text.text = GameData.GetLocalText("UI_UnionRecommend", "Apply");
            obj.transform.Find("zhangbeoianniu/quqianghua").gameObject.SetActive(true);
        }
    }

    void OnGUI()
    {

    }

    void SetApplyNum(int num)
    {
        UILabel text = transform.Find("myID/myID_lbl").GetComponent<UILabel>();
        text.text = string.Format(GameData.GetLocalText("UI_UnionRecommend", "ApplyNum"), num);
    }

    /// <summary>
    /// The fixed buttons are checked first; any other click is matched against each row's apply
    /// button, whose index i selects m_GuildInfoList[i].
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
            return;
        }
        if (obj == m_BtnRefresh)
        {
            Debug.Log("m_BtnRefresh");
            // Refresh asks for the page at m_CurIndex, which InitData moved past the rows now
            // shown.
            GetRecommendUnion(m_CurIndex);
            return;
        }
        if (obj == m_BtnSearch)
        {
            Debug.Log("m_BtnSearch");
			StartCoroutine(UICommon.LoadUIRes(UI_SearchId.GetResName(), ()=>{
				UI_SearchId search =  UIManager.GetSearchId();
                search.InitSearchUnion();
			}, null));
            return;
        }
        if (obj == m_BtnTagList[0])
        {
            Debug.Log("m_BtnTagList[0]");
            GetRecommendUnion(0);
            return;
        }
        if (obj == m_BtnTagList[1])
        {
            Debug.Log("m_BtnTagList[1]");
			StartCoroutine(UICommon.LoadUIRes(UI_CreateUnion.GetResName(), ()=>{
				UIManager.GetCreateUnion();
				// This window is destroyed only after the create window's resources have loaded
				// and that window has been fetched.
				UIManager.DestroyUnionRecommend();
			}, null));
            return;
        }
        for (int i = 0; i < m_uiGuildList.Count; i++)
        {
            if (obj == m_uiGuildList[i].transform.Find("zhangbeoianniu/quqianghua").gameObject)
            {
                // Applications are capped at 10 on the client side, counted from m_ApplyList.
                if (m_ApplyList.Count < 10)
                {
                    Debug.Log("Apply" + i);
                    ApplyGuild(m_GuildInfoList[i].GuildId);
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ApplyNumMax"));
                }
                return;
            }
        }
    }

    private void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_UnionRecommend>(() =>
		{
			returnBack();
		});
    }

    public void GetRecommendUnion(int index)
    {
    	// The offset is set before sending, so InitData adds the page size to the requested index.
    	// Example: index 10 with 10 guilds returned leaves 20; fewer than 10 returned resets it to
    	// 0, so the next refresh starts over.
    	m_CurIndex = index;
        HttpCmd cmd = HttpCmd.CmdGetGuildList(index);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) => {
            Debug.Log("CmdGetGuildList: " + strJson);
            // The reply is parsed before ret is checked; on a transport failure only its err is
            // logged.
            PELVATIA_OpenGuildUI result = GameJson.ToObject<PELVATIA_OpenGuildUI>(strJson);
            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    InitData(result);
                    if (result.GuildList.Length < 10)
                    {
                        m_CurIndex = 0;
                    }
                }
            }
            else
            {
                Debug.Log(result.err);
            }
        }, 0, 6f, true));
    }

    /// <summary>
    /// Sends one join application; any rt other than success and the listed codes shows nothing.
    /// </summary>
    public void ApplyGuild(int guild_id)
    {
        HttpCmd cmd = HttpCmd.CmdApplyGuild(guild_id);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) => {
            Debug.Log("CmdApplyGuild: " + strJson);
            PELVATIA_ApplyGuild result = GameJson.ToObject<PELVATIA_ApplyGuild>(strJson);
            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    // Rows are matched by guild id. If no current row holds the id, nothing is
                    // updated, m_ApplyList included.
                    for (int i = 0; i < m_uiGuildList.Count; i++)
                    {
                        if (m_GuildInfoList[i].GuildId == guild_id)
                        {
                            Debug.Log("Apply"+i);
                            UILabel text = m_uiGuildList[i].transform.Find("zhangbeoianniu/shenqing_wenzi").GetComponent<UILabel>();
                            text.text = GameData.GetLocalText("UI_UnionRecommend", "Apply2");
                            m_uiGuildList[i].transform.Find("zhangbeoianniu/quqianghua").gameObject.SetActive(false);
                            m_ApplyList.Add(m_GuildInfoList[i].GuildId);
                            SetApplyNum(m_ApplyList.Count);
                            break;
                        }
                    }
                }
                else if (result.rt == 1)
                {
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ErrorTips1"));
                }
                else if (result.rt == 2)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ErrorTips2"));
                }
                else if (result.rt == 3)
                {
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ErrorTips3"));
                }
                else if (result.rt == 4)
                {
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ErrorTips4"));
                }
				else if (result.rt == 5)
				{
					UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_UnionRecommend", "ErrorTips5"),
					                                   GlobalTools.FormatTime2(result.remain*1000L)));
                }
				else if (result.rt == 6)
				{
					UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_UnionRecommend", "ErrorTips6"),
					                                   GlobalTools.FormatTime2(result.remain*1000L)));
				}
				else if (result.rt == 9)
				{
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionRecommend", "ErrorTips9"));
					// Here the guild UI opens first, and this window is destroyed in its callback.
					UI_MainUI.OpenGuildUI(()=>{

						UIManager.DestroyUnionRecommend();
						
					});
				}
            }
            else
            {
                Debug.Log(result.err);
            }
        }, 0, 6f, true));
    }
}
