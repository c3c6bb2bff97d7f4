/*
 * Shows the guild stage map for one dungeon and keeps its side panel in step with the shared stage
 * list in UI_GuildBattle.s_StageStateList. Awake builds the buttons and borrows a
 * UI_BattleChooseLv2_New instance, and Start then runs its map coroutine. InitData fills the cost,
 * bonus, title, attack count, neighbour buttons and current attacker from the list entry whose
 * stage_id is DungeonID * 100. While the attacker panel is visible, Update redraws its countdown
 * every frame. ResetStage is static: it asks the server to reset a stage, patches the matching
 * list entry on success and closes the map if it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnionBattleMap : MonoBehaviour
{

	#region 成员变量.

	GameObject m_SecondPanel;
    UI_BattleChooseLv2_New m_Lv2Handle;
	
	GameObject m_BtnBack;
	GameObject m_BtnDamadgeRank;
	GameObject m_BtnBreakRank;
	
	GameObject m_BtnLeft;
	GameObject m_BtnRight;
	
	GameObject m_BtnReset;
	GameObject m_BtnReward;

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so outside code sees null whenever no map is
    /// alive.
    /// </summary>
    public static UI_UnionBattleMap s_UnionBattleMap;

    public static List<int> s_UnionPveTeam = new List<int>();
    public static int s_UnionPveLeader = -1;

    int m_CurDungeonID;

    long m_BattleTime;
    string m_BattleAtkName;
	
	#endregion

	#region 成员方法.
    /// <summary>
    /// Includes the resources of UI_BattleChooseLv2_New because Awake takes one of those instances,
    /// and OnDestroy releases the whole combined list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> reslist = new List<string>();
        reslist.Add("Union/UI_UnionBattleMap");
        reslist.AddRange(UI_BattleChooseLv2_New.GetResName());
        return reslist;
    }
	
	// Use this for destruction
	void OnDestroy() 
	{
        s_UnionBattleMap = null;

		UIManager.RemoveDict<UI_UnionBattleMap>();
        UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	/// <summary>
	/// Must run before Start, because Start calls SetDepth and InitMap on objects that are found
	/// and re-parented here.
	/// </summary>
	void Awake() 
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
		{
			this.transform.Find("biaoti").GetComponent<UIAnchor>(),
            this.transform.Find("fanhui").GetComponent<UIAnchor>(),
		}, this.gameObject);

		UIManager.CreateUIBg(-1, this.gameObject);
		
		m_SecondPanel = this.transform.Find("secondPanel").gameObject;
		UIPanel pane = m_SecondPanel.GetComponent<UIPanel>();
		pane.clipping = UIDrawCall.Clipping.SoftClip;
		// The soft clip keeps the map inside a 1050 by 413 window centred on secondPanel.
		pane.clipRange = new Vector4(0, 0, 1050f, 413f);
		this.m_SecondPanel.transform.Find("frame_map").gameObject.SetActive(false);

		m_BtnBack = this.transform.Find("fanhui/btn_fanhui").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = this.BtnClick;

		m_BtnDamadgeRank = this.transform.Find("fanhui/shanghai_btn").gameObject;
		UIEventListener.Get(m_BtnDamadgeRank).onClick = this.BtnClick;

		m_BtnBreakRank = this.transform.Find("fanhui/tongguang_btn").gameObject;
		UIEventListener.Get(m_BtnBreakRank).onClick = this.BtnClick;

		m_BtnLeft = this.transform.Find("thirdPanel/shangyizhang/btn_shangyizhang").gameObject;
		UIEventListener.Get(m_BtnLeft).onClick = this.BtnClick;
		
		m_BtnRight = this.transform.Find("thirdPanel/xiayizhang/btn_xiayizhang").gameObject;
		UIEventListener.Get(m_BtnRight).onClick = this.BtnClick;

		m_BtnReset = this.transform.Find("thirdPanel/onekeyget/green_btn").gameObject;
		UIEventListener.Get(m_BtnReset).onClick = this.BtnClick;

		m_BtnReward = this.transform.Find("thirdPanel/onekeyget/yellow_btn").gameObject;
		UIEventListener.Get(m_BtnReward).onClick = this.BtnClick;

        m_Lv2Handle = UIManager.GetBattleChooseUILv2New();
        m_Lv2Handle.transform.parent = m_SecondPanel.transform;
        m_Lv2Handle.transform.localScale = new Vector3(1f, 1f, 1f);
        m_Lv2Handle.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_Lv2Handle.transform.Find("tex1").localPosition = new Vector3(0f, 41f, 0f);
        m_Lv2Handle.transform.Find("tex2").localPosition = new Vector3(0f, 71f, 0f);
        // Removing the borrowed object's own UIPanel lets NGUI draw its widgets through
        // secondPanel, so the soft clip set above also covers the map.
        Destroy(m_Lv2Handle.GetComponent<UIPanel>());

        s_UnionBattleMap = this;
        // The attacker panel starts hidden; only SetBattleInfo makes it visible, and only while
        // its time has not yet passed.
        this.transform.Find("thirdPanel/iconInfo").gameObject.SetActive(false);
    }

	void Start()
	{
        UIManager.SetDepth(this.transform.Find("secondPanel").gameObject);
        UIManager.SetDepth(this.transform.Find("thirdPanel").gameObject);

        // Runs on this component, so Unity stops the map coroutine if this UI is destroyed or
        // disabled.
        StartCoroutine(m_Lv2Handle.InitMap());
    }

    /// <summary>
    /// time is the moment the attack ends. A negative span means it is already over, so the panel
    /// is hidden and nothing is stored. The name and time are stored so Update can redraw the
    /// countdown.
    /// </summary>
    public void SetBattleInfo(int icon, string name, long time)
    {
        this.transform.Find("thirdPanel/iconInfo").gameObject.SetActive(true);

        int sec = GlobalTools.GetSpanTimeSec(time);
        if (sec < 0)
        {
            sec = 0;
            this.transform.Find("thirdPanel/iconInfo").gameObject.SetActive(false);
            return;
        }

        m_BattleAtkName = name;
        m_BattleTime = time;


        this.transform.Find("thirdPanel/iconInfo/icon_bg_vip").gameObject.SetActive(false);
        this.transform.Find("thirdPanel/iconInfo/level_lbl").gameObject.SetActive(false);

        NGuiHelper.ChangeIconByID(this.transform.Find("thirdPanel/iconInfo/icon").GetComponent<UISprite>(), icon, string.Empty);
        NGuiHelper.SetSpriteMask2(this.transform.Find("thirdPanel/iconInfo/icon").GetComponent<UISprite>(), "mask_MainUI");
        this.transform.Find("thirdPanel/iconInfo/name_lbl").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        this.transform.Find("thirdPanel/iconInfo/name_lbl").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        // Formats the countdown as minutes and seconds. For example, 125 seconds gives "02" and
        // "05"; spans of 100 minutes or more print extra minute digits.
        this.transform.Find("thirdPanel/iconInfo/name_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_UnionBattleMap", "unionBattleTips"), name, (sec / 60).ToString("00"), (sec % 60).ToString("00"));
    }

    /// <summary>
    /// Rebuilds the panel from StageWrapper.DungeonID instead of the last value passed to InitData.
    /// </summary>
    public void ResetData()
    {
        InitData(StageWrapper.DungeonID);
    }

	/// <summary>
	/// Stage ids are the dungeon id times 100. For example, dungeon 7 reads stage 700, and its
	/// neighbours are 600 and 800. The entry for that id must be in s_StageStateList, because its
	/// fields are read without a null check.
	/// </summary>
	public void InitData(int DungeonID)
	{
        m_CurDungeonID = DungeonID;

        NTM_GetGuildStage GuildStage = GetGuildStageInfo(m_CurDungeonID * 100);
        tbl_GuildStage cfg = GameData.GetGuildStageByID(GuildStage.stage_id);

        this.transform.Find("thirdPanel/onekeyget/xiaohao_lbl").GetComponent<UILabel>().text = cfg.FollowupCost.ToString();
        // The first argument is the second value of RapidClearanceLoot. The second treats
        // RapidClearanceTime as hours converted to milliseconds. For example, 2 hours with
        // start_time one hour before SystemTime leaves 3,600,000, so the bonus stays visible.
        SetBonusNum(cfg.RapidClearanceLoot[1], cfg.RapidClearanceTime * 3600 * 1000 + GuildStage.start_time - PlayerData.SystemTime);

        SetTitleName(cfg.Name);

        // Matches on stage_id / 100, so ids such as 700 and 701 both count for dungeon 7. The
        // attack count of the last match shown wins.
        for (int i = 0; i < UI_GuildBattle.s_StageStateList.Count; ++i)
        {
            if (UI_GuildBattle.s_StageStateList[i].stage_id / 100 == m_CurDungeonID)
            {
                SetChallengeTime(UI_GuildBattle.s_StageStateList[i].attack_count);
            }
        }
        
        SetLeftAndRightBtn(m_CurDungeonID);

        if(GuildStage.attackdata != null)
            SetBattleInfo(GuildStage.attackdata.icon, GuildStage.attackdata.name, GuildStage.attackdata.time);
        else
            this.transform.Find("thirdPanel/iconInfo").gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs the exact stage_id, so callers pass the dungeon id already multiplied by 100. Returns
    /// null when no entry matches.
    /// </summary>
    NTM_GetGuildStage GetGuildStageInfo(int DungeonID)
    {
        List<NTM_GetGuildStage> StageStateList = UI_GuildBattle.s_StageStateList;

        for (int i = 0; i < StageStateList.Count; i++)
        {
            if (StageStateList[i].stage_id == DungeonID)
            {
                return StageStateList[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Each arrow is shown only when the neighbouring stage has state 2 or 3. A missing neighbour
    /// leaves its arrow hidden, so the first and last dungeons show only one arrow.
    /// </summary>
    private void SetLeftAndRightBtn(int DungeonID)
    {
        List<NTM_GetGuildStage> StageStateList = UI_GuildBattle.s_StageStateList;

        bool isLeftOpen = false;
        bool isRightOpen = false;

        for (int i = 0;i < StageStateList.Count;i++)
        {
            if (StageStateList[i].stage_id == (DungeonID - 1) * 100)
            {
                if (StageStateList[i].stage_state == 2 || StageStateList[i].stage_state == 3)//表示开启了
                {
                    isLeftOpen = true;
                }
                continue;
            }

            if (StageStateList[i].stage_id == (DungeonID + 1) * 100)
            {
                if (StageStateList[i].stage_state == 2 || StageStateList[i].stage_state == 3)//表示开启了
                {
                    isRightOpen = true;
                }
                continue;
            }
        }

        // Toggles the parent node so the arrow's surrounding group hides with it.
        m_BtnLeft.transform.parent.gameObject.SetActive(isLeftOpen);
        m_BtnRight.transform.parent.gameObject.SetActive(isRightOpen);
    }

	void SetChallengeTime(int times)
	{
		UILabel pLblCost = this.transform.Find("thirdPanel/sycs").GetComponent<UILabel>();
        pLblCost.text = string.Format(GameData.GetLocalText("UI_UnionBattleMap", "surplus"),times);
	}

    void SetBonusNum(int coin, long leftTime)
    {
        UILabel pLblCost = this.transform.Find("thirdPanel/ewaijiangli/jinlongbi_lbl").GetComponent<UILabel>();
        // Zero or a negative remaining time hides the whole extra-reward group instead of showing
        // an expired timer.
        if (leftTime > 0)
        {
            pLblCost.transform.parent.gameObject.SetActive(true);
            pLblCost.text = coin.ToString();
            UILabel pLblleftTime = this.transform.Find("thirdPanel/ewaijiangli/sysj").GetComponent<UILabel>();
            pLblleftTime.text = string.Format(GameData.GetLocalText("UI_UnionBattleMap", "extraRewardTime"), UI_GuildBattle.GetLeftTime(leftTime));
        }
        else
        {
            pLblCost.transform.parent.gameObject.SetActive(false);
        }
    }

    void SetTitleName(string name)
    {
        UILabel pLable = this.transform.Find("biaoti/text_biaot").GetComponent<UILabel>();
        pLable.text = name;
    }

    /// <summary>
    /// Only moves the map and hides its model. The side panel changes when something calls
    /// ResetData or InitData.
    /// </summary>
    void switchGameLv(bool isNext)
    {
        m_Lv2Handle.MoveMap(isNext);
        m_Lv2Handle.HideModel(true);
    }

	void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			Debug.Log("m_BtnBack");
            this.returnBack();
		}
		else if(obj == m_BtnDamadgeRank)
		{
			Debug.Log("m_BtnDamadgeRank");
            // The rank lists take the stage id (dungeon id times 100), not the dungeon id.
            UI_GuildDamageRankList.OpenGuildDamageRanklist(m_CurDungeonID * 100);
		}
		else if(obj == m_BtnBreakRank)
		{
            Debug.Log("m_BtnBreakRank");
            UI_GuildPassTimeRankList.OpenGuildPassTimeRankList(m_CurDungeonID * 100);
		}
		else if(obj == m_BtnLeft)
		{
			Debug.Log("m_BtnLeft");

            switchGameLv(false);
		}
		else if(obj == m_BtnRight)
		{
			Debug.Log("m_BtnRight");

            switchGameLv(true);
		}
		else if(obj == m_BtnReset)
		{
			Debug.Log("m_BtnReset");

            tbl_GuildStage pCfg = GameData.GetGuildStageByID(m_CurDungeonID * 100);

            // The checks run in order and stop at the first failure: guild position, then guild
            // active value against FollowupCost, then guild level against Guild_Level. Only when
            // all pass is the request sent, with ForceReset set to 0.
            if (PlayerData.GuildInfo.GuildPos == 2)//族员没有权限
            { 
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "noRight"));
            }
            else if (PlayerData.GuildInfo.ActiveValue < pCfg.FollowupCost)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "noAcitve"));
            }
            else if (PlayerData.GuildInfo.GuildLev < pCfg.Guild_Level)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_GuildBattle", "needGuildLv"), pCfg.Guild_Level));
            }
            else
            {
                ResetStage(m_CurDungeonID * 100, 0);
            }
		}
		else if(obj == m_BtnReward)
		{
            Debug.Log("m_BtnReward");

            UI_ItemRewardList.OpenItemRewardList(m_CurDungeonID * 100);
		}
	}

    void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }
	
    // Update is called once per frame
    void Update()
    {
        UIManager.SetEscapeCallback<UI_UnionBattleMap>(() =>
        {
            returnBack();
        }
        );

        if (this.transform.Find("thirdPanel/iconInfo").gameObject.activeInHierarchy)
        {
            int sec = GlobalTools.GetSpanTimeSec(m_BattleTime);
            // Once the end time has passed, the panel is hidden and the text is still set once
            // with 0 seconds. Later frames skip this block because the panel is no longer active.
            if (sec < 0)
            {
                sec = 0;
                this.transform.Find("thirdPanel/iconInfo").gameObject.SetActive(false);
            }

            this.transform.Find("thirdPanel/iconInfo/name_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_UnionBattleMap", "unionBattleTips"), m_BattleAtkName, (sec / 60).ToString("00"), (sec % 60).ToString("00"));
        }
    }

    //重置据点战关卡
    public static void ResetStage(int StageId, int ForceReset)
    {
        HttpCmd pCmd = HttpCmd.CmdResetStage(StageId, ForceReset);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(pCmd, (ret, strJson) =>
        {
            Debug.Log("CmdResetStage: " + strJson);
            PELVATIA_OpenGuildStage pResult = GameJson.ToObject<PELVATIA_OpenGuildStage>(strJson);

            if (ret == HttpResult.Success)
            {
                if (pResult.rt == (int)HttpResult.Success)
                {
                    PlayerData.GuildInfo.ActiveValue = pResult.active_value;
                    // The loop updates the matching stage and copies every entry into the new
                    // list.
                    List<NTM_GetGuildStage> list = new List<NTM_GetGuildStage>();
                    for (int i = 0; i < UI_GuildBattle.s_StageStateList.Count; i++)
                    {
                        list.Add(UI_GuildBattle.s_StageStateList[i]);

                        if (UI_GuildBattle.s_StageStateList[i].stage_id == StageId)
                        {
                            // Marks the stage as running from the local SystemTime, with its first
                            // sub stage at StageId + 1 (for example 701 for 700).
                            UI_GuildBattle.s_StageStateList[i].stage_state = 2;
                            UI_GuildBattle.s_StageStateList[i].start_time = PlayerData.SystemTime;
                            UI_GuildBattle.s_StageStateList[i].sub_stage_id = StageId + 1;
                            UI_GuildBattle.s_StageStateList[i].hp_list = pResult.hp_list;
                            UI_GuildBattle.s_StageStateList[i].attack_count = pResult.attack_count;

                            continue;
                        }
                    }
                    UI_GuildBattle.s_StageStateList = list;

                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionBattleMap", "resetSuc"));
                    UI_UnionBattleMap battleMap = UIManager.FindUI<UI_UnionBattleMap>();
                    if (battleMap != null)
                    {
                        // After a successful reset, the map closes instead of redrawing, so the
                        // updated list is read the next time the map is opened.
                        battleMap.returnBack();
                    }
                }
                else if (pResult.rt == 5)
                {
                    // The minutes shown are sec / 60 with integer division, plus one. For example,
                    // 130 seconds gives 2 + 1 = 3.
                    int sec = GlobalTools.GetSpanTimeSec(pResult.attackdata.time);
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), () =>
                    {
                        UI_ConfirmDialogModel2 dialog = UIManager.GetConfirmDialogModel2();

                        dialog.InitUIWithOneButton(GameData.GetLocalText("UI_UnionBattleMap", "resettitle"),
                            string.Format(GameData.GetLocalText("UI_UnionBattleMap", "resetContent"), pResult.attackdata.name, Mathf.CeilToInt(sec / 60) + 1),
                            GameData.GetLocalText("UI_UnionBattleMap", "resetCon"), true, () =>
                            {
                                UI_UnionBattleMap battleMap = UIManager.FindUI<UI_UnionBattleMap>();
                                // When the button is pressed, this looks the map up again and
                                // fills in the attacker panel, so its countdown starts running.
                                if (battleMap != null && pResult.attackdata != null)
                                {
                                    battleMap.SetBattleInfo(pResult.attackdata.icon, pResult.attackdata.name, pResult.attackdata.time);
                                }
                            }
                        );
                    }));
                }
            }
            else
            {
                Debug.Log(pResult.err);
            }
        }));
    }

	#endregion
}
