/*
 * A guild reward panel that lists the players who applied for one item and lets the local player
 * apply for it or cancel. OpenPlayerRewardList fetches the list over HTTP, loads the UI resource,
 * stores the players on the instance from UIManager and calls Init. Init rebuilds the rows and
 * then calls SetApplyInfo, which picks the cancel or apply button depending on whether the local
 * player is in the list. The apply and cancel requests write the server's result into the
 * UI_ItemRewardList panel (m_ApplyItemID, m_ApplyIndex, m_ItemsInfo) and refresh it. After that,
 * apply runs Init again with the new list and cancel closes this panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UI_PlayerRewardList : MonoBehaviour {

	/// <summary>
	/// Set only by Init. SendMsgApply and SendMsgCancel read it, so Init must run before either
	/// request is sent.
	/// </summary>
	private int m_stageid;
	private int m_ItemID;
	private GameObject m_GoItem;

	/// <summary>
	/// Replaced with a fresh copy before every Init call, and then sorted in place by Init.
	/// </summary>
	private List<NTM_GuildPlayerReward> m_PlayerInfoList = new List<NTM_GuildPlayerReward>();
	/// <summary>
	/// The row clones made by the last Init. The next Init destroys them before it builds new ones.
	/// </summary>
	private List<GameObject> m_Items = new List<GameObject>();
	private GameObject m_BtnClose;

	private UISprite m_Icon;
	private UISprite m_Frame;
	private UILabel m_LabName;
	private UILabel m_Des;
	private GameObject m_BtnCancel;
	private GameObject m_BtnApply;
	private UILabel m_LabbtnDes;

	/// <summary>
	/// A marker whose vertical distance from the row template sets the spacing between rows.
	/// </summary>
	private Transform m_Pos;

	public static List<string> GetResName() {
		return new List<string> () {"Union/UI_PlayerRewardList"};
	}

	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShadeBg(-1,gameObject,0.7f);


		transform.Find ("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		m_GoItem = transform.Find ("items/ScrollView/item").gameObject;
		m_GoItem.SetActive (false);
		m_Pos = transform.Find ("items/ScrollView/pos");
		m_BtnClose = transform.Find ("back").gameObject;

		m_Icon = transform.Find ("item_wp/touxiang2/icon").GetComponent<UISprite> ();
		m_Frame = transform.Find ("item_wp/touxiang2/frame").GetComponent<UISprite> ();
		m_LabName = transform.Find ("item_wp/wupinmingcheng").GetComponent<UILabel> ();
		m_Des = transform.Find ("item_wp/weizhi_lbl").GetComponent<UILabel> ();
		m_BtnCancel = transform.Find ("item_wp/but/cancel_btn").gameObject;
		m_BtnApply = transform.Find ("item_wp/but/ok_btn").gameObject;
		m_LabbtnDes = transform.Find ("item_wp/but/ok_lbl").GetComponent<UILabel> ();


		UIEventListener.Get (m_BtnClose.gameObject).onClick = delegate(GameObject _btn) {
			returnback();
		};

		UICommon.SetGameObjToCurtain(gameObject);

	}

	void Start()
	{
		// Puts the scroll view's panel one depth above the root panel so the rows draw above it.
		transform.Find ("items/ScrollView").GetComponent<UIPanel> ().depth = GetComponent<UIPanel> ().depth + 1;
	}

	/// <summary>
	/// Two checks must pass before the panel opens: the transport result and the rt field in the
	/// JSON body. If either fails, only the log line is written and nothing opens.
	/// </summary>
	public static void OpenPlayerRewardList(int ID,int itemid)
	{
		HttpCmd cmd =  HttpCmd.CmdGetGuildPlayerRewardList(ID,itemid);
			
		UIManager.GetCoroutineHost ().StartCoroutine (HttpBase.SendMsg (cmd, (ret, strJson) => {

			Debug.Log("GetGuildRewardplayerList: " + strJson);

			if(ret == HttpResult.Success)
			{
				PELVATIA_GuildPlayerRewardList result = GameJson.ToObject<PELVATIA_GuildPlayerRewardList>(strJson);
				if(result.rt == (int)HttpResult.Success)
				{
					 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PlayerRewardList.GetResName(), ()=>{
						UI_PlayerRewardList g_Prl =UIManager.GetGuildPlayerRewardList();
						// Copying the server list means the sort in Init reorders this panel's own
						// list and not result.apply_player_list.
						g_Prl.m_PlayerInfoList = new List<NTM_GuildPlayerReward>(result.apply_player_list);
						g_Prl.Init(ID,itemid);
					 }, null));
				}
			}

		}));
	}

	//是否自己在申请列表中. 是返回排名，否返回-1
	private int IsSelfInTheList()
	{
		// A linear scan that returns the apply_rank of the first entry whose player_id matches the
		// local player.
		for(int i=0;i<m_PlayerInfoList.Count;i++)
		{
			if(m_PlayerInfoList [i].player_id == PlayerData.PID)
				return m_PlayerInfoList [i].apply_rank;
		}

		return -1;
	}

	private void SetApplyInfo()
	{
		// A rank of 0 counts as not applied, the same as the -1 returned when the player is
		// absent.
		if(IsSelfInTheList() > 0)
		{
			m_Des.text = GameData.GetLocalText("UI_ItemRewardList", "SelfApplyIndex") + IsSelfInTheList();

			m_BtnCancel.SetActive(true);
			m_BtnCancel.transform.parent.Find("cancel_lbl").gameObject.SetActive(true);
			m_BtnApply.SetActive(false);
			m_LabbtnDes.gameObject.SetActive(false);
		}else{

			m_Des.text = GameData.GetLocalText("UI_ItemRewardList", "ApplyCount") + m_PlayerInfoList.Count;
			m_BtnCancel.SetActive(false);
			m_BtnCancel.transform.parent.Find("cancel_lbl").gameObject.SetActive(false);
			m_BtnApply.SetActive(true);
			m_LabbtnDes.gameObject.SetActive(true);
		}

		// The handlers are assigned with =, so each SetApplyInfo call replaces the previous ones
		// rather than adding to them.
		UIEventListener.Get (m_BtnCancel).onClick = delegate(GameObject btn) {

			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(),()=>{
				UIManager.GetConfirmDialogModel1().
				InitUI(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChange"), string.Format(
					GameData.GetLocalText("UI_ItemRewardList", "ConfirmChangeContent"),ItemWrapper.FindItemInfo(m_ItemID).Name,IsSelfInTheList()),
					GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate{
						SendMsgCancel(m_ItemID);
					}, null);
			}, null));

		};

		UIEventListener.Get (m_BtnApply).onClick = delegate(GameObject btn) {
			// If the item list already has an applied item ID above zero, a confirmation dialog
			// comes first. Otherwise the apply request is sent at once.
			if(UIManager.GetGuildItemRewardList().m_ApplyItemID > 0)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(),()=>{
					UIManager.GetConfirmDialogModel1().
					InitUI(GameData.GetLocalText("UI_ItemRewardList", "ConfirmChange"), string.Format(
						GameData.GetLocalText("UI_ItemRewardList", "ConfirmChangeContent"),ItemWrapper.FindItemInfo(m_ItemID).Name,IsSelfInTheList()),
						GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate{
							SendMsgApply(m_ItemID);
						}, null);
				}, null));
			}
			else
				SendMsgApply(m_ItemID);
		};
	}

	private void SendMsgApply(int ItemID)
	{
		// Uses the stage ID stored by the most recent Init.
		HttpCmd cmd =  HttpCmd.CmdGetGuildApplyPlayerItem(m_stageid,ItemID);

		UIManager.GetCoroutineHost ().StartCoroutine (HttpBase.SendMsg (cmd, (ret, strJson) => {

			Debug.Log("GetGuildApplyPlayerItemList: " + strJson);

			if(ret == HttpResult.Success)
			{
				PELVATIA_GuildApplyPlayerReward result = GameJson.ToObject<PELVATIA_GuildApplyPlayerReward>(strJson);
				if(result.rt == (int)HttpResult.Success)
				{
					UI_ItemRewardList g_uiirl = UIManager.GetGuildItemRewardList();


					// The item list's state is updated and refreshed first. Then this panel is
					// rebuilt from the new player list returned in the same response.
					g_uiirl.m_ApplyItemID = ItemID;
					g_uiirl.m_ApplyIndex = result.apply_rank;
					g_uiirl.m_ItemsInfo = new List<NTM_GuildItem>(result.apply_queue);
					g_uiirl.RefreshApply();

					UI_PlayerRewardList g_Prl =UIManager.GetGuildPlayerRewardList();
					g_Prl.m_PlayerInfoList = new List<NTM_GuildPlayerReward>(result.apply_player_list);
					g_Prl.Init(m_stageid,ItemID);

				}else if(result.rt == 3)
				{
					UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_ItemRewardList", "LvNotEnough"));
				}
			}
		}));
	}

	private void SendMsgCancel(int ItemID)
	{
		HttpCmd cmd =  HttpCmd.CmdGetGuildCancelItem(m_stageid,ItemID);

		UIManager.GetCoroutineHost().StartCoroutine (HttpBase.SendMsg (cmd, (ret, strJson) => {

			Debug.Log("GetGuildCancelItem: " + strJson);

			if(ret == HttpResult.Success)
			{
				PELVATIA_GuildCanceItem result = GameJson.ToObject<PELVATIA_GuildCanceItem>(strJson);
				if(result.rt == (int)HttpResult.Success)
				{
					UI_ItemRewardList g_uiirl = UIManager.GetGuildItemRewardList();

					// Resetting the ID to 0 makes the next apply skip the confirmation step in
					// SetApplyInfo.
					g_uiirl.m_ApplyItemID = 0;
					g_uiirl.m_ApplyIndex = result.apply_rank;
					g_uiirl.m_ItemsInfo = new List<NTM_GuildItem>(result.apply_queue);
					g_uiirl.RefreshApply();

					// A successful cancel closes this panel instead of rebuilding it.
					returnback();
				}
			}
		}));
	}

	void returnback()
	{
		UIManager.DestroyGuildPlayerRewardList ();
	}

	/// <summary>
	/// Sets the stage and item, fills the item header, creates one row per player in rank order and
	/// finally updates the apply or cancel controls.
	/// </summary>
	void Init(int stageID,int itemID)
	{
		for ( int i = 0; i < m_Items.Count; i++ ) {
			Destroy(m_Items[i]);
		}
		m_Items.Clear ();

		m_stageid = stageID;
		m_ItemID = itemID;

		m_PlayerInfoList.Sort(this.sortedFunc);

		NGuiHelper.ChangeIconByID(m_Icon,m_ItemID);
		NGuiHelper.ChangeSmallFrameByID(m_Frame,m_ItemID);
		NGuiHelper.ChangeIconBackground(transform.Find("item_wp/touxiang2/icon_bg").GetComponent<UISprite>(),m_ItemID);
		m_LabName.text = ItemWrapper.FindItemInfo(m_ItemID).Name;

		for ( int i = 0; i < m_PlayerInfoList.Count; i++ ) {
			GameObject go = UnityEngine.Object.Instantiate(m_GoItem);
			go.name = i.ToString();
			go.transform.parent = m_GoItem.transform.parent;
			go.transform.localScale = new Vector3(1,1,1);
			// Each row is offset downward by the gap between the template and m_Pos. For example,
			// with the template at y=0 and pos at y=-100, row i goes to y = -i*100 + 0, so row 2
			// sits at -200.
			go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, - i * (m_GoItem.transform.localPosition.y - m_Pos.localPosition.y) + m_GoItem.transform.localPosition.y, 0);
			go.SetActive(true);
			SetItemInfo(go, m_PlayerInfoList[i]);
			m_Items.Add(go);
		}

		SetApplyInfo ();
	}

	/// <summary>
	/// Orders players by ascending apply_rank. List.Sort is not stable, so players with equal ranks
	/// may swap places.
	/// </summary>
	private int sortedFunc(NTM_GuildPlayerReward a,NTM_GuildPlayerReward b)
	{
		if(a.apply_rank < b.apply_rank) return -1;
		else if(a.apply_rank == b.apply_rank) return 0;
		else return 1;
	}

	void SetItemInfo(GameObject go, NTM_GuildPlayerReward playerinfo)
	{
		GameObject icon_bg_vip = go.transform.Find("iconInfo/icon_bg_vip").gameObject;
		GameObject icon_bg = go.transform.Find("iconInfo/icon_bg").gameObject;
		UISprite icon = go.transform.Find("iconInfo/icon").GetComponent<UISprite>();
		UILabel name = go.transform.Find("name_lbl").GetComponent<UILabel>();
		UILabel level = go.transform.Find("level_lbl").GetComponent<UILabel>();
		UILabel rank = go.transform.Find("paiming").GetComponent<UILabel>();

		// Players with any vip_lev above zero get the VIP icon background, and all others get the
		// plain one.
		if(playerinfo.vip_lev > 0)
		{
			icon_bg_vip.SetActive(true);
			icon_bg.SetActive(false);
		}else{
			icon_bg_vip.SetActive(false);
			icon_bg.SetActive(true);
		}

		NGuiHelper.ChangeIconByID(icon, playerinfo.Leader);
		NGuiHelper.SetSpriteMask2 (icon,"mask_MainUI");

		name.text = playerinfo.player_name;
		level.text = "Lv: "+ playerinfo.player_lev;
		rank.text = playerinfo.apply_rank.ToString();


	}
	// Update is called once per frame
	void Update () {
		// Registered again on every frame while the panel exists.
		UIManager.SetEscapeCallback<UI_PlayerRewardList> (delegate {
			returnback ();
		});
	}
}
