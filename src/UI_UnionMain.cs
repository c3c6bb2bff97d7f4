/// <summary>
/// UI_UnionMain.cs
/// 名会主界面
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the player's guild screen: header info, notice, level and experience bar, a sorted
/// scrolling member list, two tab buttons, and buttons for management, description, donating and
/// leaving. Awake caches the buttons, points every click at BtnClick and measures the row spacing.
/// InitData, or CreateGuildData for a guild with no server member list, then fills the labels and
/// builds the rows through CreatePlayer. CreatePlayer keeps the sorted list in m_Members, which
/// BtnClick and Update rely on, so a member list must be set before Update runs. Static helpers
/// send guild requests on the UIManager coroutine host and render the guild icon into one shared
/// RenderTexture.
/// </summary>
public class UI_UnionMain : MonoBehaviour {

	/// <summary>
	/// Button objects cached in Awake; BtnClick tells them apart by comparing the clicked object
	/// against these references.
	/// </summary>
	private GameObject m_BtnBack;
	private GameObject m_BtnUnionManage;
	private GameObject m_BtnUnionLog;
	private GameObject m_BtnUnionDes;
	private GameObject m_BtnUnionContribute;
	private GameObject m_BtnUnionQuite;

	private UIScrollView m_ScrollView;
	/// <summary>
	/// Vertical step between member rows, measured in Awake as the y of the "pos" marker minus the
	/// y of the "item" template; row i sits at the template position plus i times this value.
	/// </summary>
	private float m_ItemHeight;
	private GameObject m_ScrollViewBar;
	/// <summary>
	/// Starting local position of the scroll indicator; Update moves the indicator down from here
	/// by up to 254 units as the list scrolls.
	/// </summary>
	private Vector3 m_BarMaxHeight;

	/// <summary>
	/// Tab objects; the index of each one matches SpriteNames and Contents in CreateTagBtn and the
	/// case in TabClick.
	/// </summary>
	private List<GameObject> m_ObjTags = new List<GameObject>();
	/// <summary>
	/// Row objects made by CreatePlayer, in the same order as m_Members, so one index selects both
	/// a row and its member.
	/// </summary>
	private List<GameObject> m_uiItems = new List<GameObject>();


	/// <summary>
	/// The same list object that was last passed to CreatePlayer, already sorted by SortMember.
	/// </summary>
	private List<NTM_GuildMember> m_Members;

	/// <summary>
	/// Resource paths used both to load this screen and, in OnDestroy, to release it.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>()
		{
			"Union/UI_UnionMain", 
		};
	}

	/// <summary>
	/// Last server result given to InitData; static so ResetUIData can rebuild a screen from it.
	/// </summary>
	private static PELVATIA_OpenGuildUI s_OpenGuildResult;

	/// <summary>
	/// Reads the notice from player data, not from the notice label.
	/// </summary>
	public static string GetGuildNotice()
	{
		return PlayerData.GuildInfo.Notice;
	}
	
	/// <summary>
	/// Unregisters this screen from UIManager and releases the assets named by GetResName.
	/// </summary>
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_UnionMain>();
		UICommon.ReleaseAssetFromDict (UI_UnionMain.GetResName ());
	}

	/// <summary>
	/// 128x128 ARGB32 texture shared by every instance; GetGuildPhoto renders into it and
	/// GetGuildIconTex returns it.
	/// </summary>
	static RenderTexture s_GuildIcon = new RenderTexture(128,128,0, RenderTextureFormat.ARGB32);

	/// <summary>
	/// Indexed by GuildPos: 0 is empty, 1 the ChairMan text, 2 the Member text, 3 the Elite text.
	/// The texts are fetched from GameData once, when the class is first used.
	/// </summary>
	public static string[] s_PlayerIdentity = new string[]{string.Empty, GameData.GetLocalText("UI_UnionMain", "ChairMan"), 
        GameData.GetLocalText("UI_UnionMain", "Member"), GameData.GetLocalText("UI_UnionMain", "Elite")};

	void Awake () 
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		                              {
			transform.Find("biaoti").GetComponent<UIAnchor>(),
			transform.Find("fanhui").GetComponent<UIAnchor>()
		},gameObject);
		
		UIManager.CreateUIBg (-1, gameObject, 1.0f);
		m_BtnBack = transform.Find("fanhui/btn_fanhui").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		m_BtnUnionManage = transform.Find("fanhui/gonghuiguanli_btn").gameObject;
		UIEventListener.Get(m_BtnUnionManage).onClick = BtnClick;

        
		m_BtnUnionDes = transform.Find("fanhui/des_btn").gameObject;
		UIEventListener.Get(m_BtnUnionDes).onClick = BtnClick;

		m_BtnUnionContribute = transform.Find("gonghui_but/ok_btn").gameObject;
		UIEventListener.Get(m_BtnUnionContribute).onClick = BtnClick;

		m_BtnUnionQuite = transform.Find("gonghui_but/cancel_btn").gameObject;
		UIEventListener.Get(m_BtnUnionQuite).onClick = BtnClick;

        NGuiHelper.AddIconFlashCommon(transform.Find("ghdt/ghdt/Background").gameObject);
		// Records UI_UnionHall as the last UI, then switches scene on the UIManager coroutine host
		// rather than on this object.
		UIEventListener.Get(transform.Find("ghdt/ghdt").gameObject).onClick = delegate(GameObject _obj)
		{
			UIManager.AddLastUI<UI_UnionHall>();
			UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_TownGuild", true));
		};

		m_ScrollView = transform.Find ("items/ScrollView").GetComponent<UIScrollView> ();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;

		m_ScrollViewBar = transform.Find ("huatiao/huabiao").gameObject;
		m_BarMaxHeight = m_ScrollViewBar.transform.localPosition;

		// For example, "pos" at y = -100 and "item" at y = 0 give -100, so each row is placed 100
		// units below the one before it.
		m_ItemHeight = m_ScrollView.transform.Find ("pos").localPosition.y - m_ScrollView.transform.Find ("item").localPosition.y;

		UISprite bg2 = transform.Find ("hero_bg02").GetComponent<UISprite> ();
		// The second background is given a fixed size of 1200x1024.
		bg2.SetDimensions (1200, 1024);

		CreateTagBtn ();
	}
    
	/// <summary>
	/// Uses the existing tab as tab 0 and clones one more tab for each further label, so the tab
	/// count follows the length of Contents.
	/// </summary>
	private void CreateTagBtn()
	{
		string[] SpriteNames = new string[]{"ph", "gonghuirizhi"};
		string[] Contents = new string[]
		{
			GameData.GetLocalText("UI_UnionMain", "BtnLabel4"),
			GameData.GetLocalText("UI_UnionMain", "BtnLabel6")
		};

		// Every icon variant on the template is hidden first; the loop below then turns on only
		// the one named for each tab.
		GameObject objTagBase = transform.Find ("tag/myfriend").gameObject;
		objTagBase.transform.Find ("dp").gameObject.SetActive (false);
		objTagBase.transform.Find ("mx").gameObject.SetActive (false);
		objTagBase.transform.Find ("zd").gameObject.SetActive (false);
		objTagBase.transform.Find ("ph").gameObject.SetActive (false);
		objTagBase.transform.Find ("jn").gameObject.SetActive (false);
		objTagBase.transform.Find ("gonghuirizhi").gameObject.SetActive (false);
		objTagBase.transform.Find ("tag_pic").gameObject.SetActive (false);;

		m_ObjTags.Add (objTagBase);
		// Spacing from the template to the "pos1" marker; clone i is placed at the template
		// position plus i times this spacing.
		float delY = transform.Find ("tag/pos1").localPosition.y - objTagBase.transform.localPosition.y;
		for (int i = 1; i < Contents.Length; i++)
		{
			GameObject clonetag = NGuiHelper.CopyObj(objTagBase, "myfriend" + i);
			clonetag.transform.localPosition = objTagBase.transform.localPosition + new Vector3(0f, delY * i, 0f);
			m_ObjTags.Add(clonetag);
		}

		for (int i = 0; i < m_ObjTags.Count; i++)
		{
			GameObject tmpTag = m_ObjTags[i];
			tmpTag.transform.Find(SpriteNames[i]).gameObject.SetActive(true);
			UILabel label = tmpTag.transform.Find("ghsd_lbl").GetComponent<UILabel>();
			label.pivot = UIWidget.Pivot.Left;
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
            
			label.text = Contents[i];
			GameObject anniu = tmpTag.transform.Find("anniu").gameObject;
			// BtnClick finds which tab was pressed by matching against each tab's "anniu" child.
			UIEventListener.Get(anniu).onClick = BtnClick;
		}
	}

	/// <summary>
	/// Pivot top left with ResizeHeight lets a long notice grow downward.
	/// </summary>
	public void SetNotice(string notice)
	{
		UILabel label = transform.Find ("gognhuixinxi/gonggao_lbl").GetComponent<UILabel> ();
		label.pivot = UIWidget.Pivot.TopLeft;
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		// An empty notice shows the localized placeholder text instead.
		if (notice.Equals (string.Empty))
		{
			label.text = GameData.GetLocalText("UI_UnionMain", "LeftNothing");
		}
		else 
		{
			label.text = notice;
		}
	}

	/// <summary>
	/// Reads every field from PlayerData.GuildInfo; CreatePlayer later overwrites the member count
	/// label with the actual row count.
	/// </summary>
	private void SetUnionInfo()
	{
		UILabel NameShow = transform.Find ("gognhuixinxi/gonghuiming_lbl").GetComponent<UILabel> ();
		NameShow.pivot = UIWidget.Pivot.Left;
		NameShow.overflowMethod = UILabel.Overflow.ResizeFreely;
		NameShow.text = PlayerData.GuildInfo.GuildName;

		UILabel IDShow = transform.Find ("gognhuixinxi/gonghuiID_lbl").GetComponent<UILabel> ();
		IDShow.pivot = UIWidget.Pivot.Left;
		IDShow.overflowMethod = UILabel.Overflow.ResizeFreely;
		IDShow.text = string.Format (GameData.GetLocalText("UI_UnionMain", "LabelGuildId"), PlayerData.GuildInfo.GuildId);

		UILabel MenberShow = transform.Find ("gognhuixinxi/chengyuanshu_lbl").GetComponent<UILabel> ();
		MenberShow.pivot = UIWidget.Pivot.Left;
		MenberShow.overflowMethod = UILabel.Overflow.ResizeFreely;
		MenberShow.text = string.Format (GameData.GetLocalText("UI_UnionMain", "LabelMemberNum"), PlayerData.GuildInfo.MemberNum);

		UILabel FuelShow = transform.Find ("gognhuixinxi/huoyuedu_lbl").GetComponent<UILabel> ();
		FuelShow.pivot = UIWidget.Pivot.Left;
		FuelShow.overflowMethod = UILabel.Overflow.ResizeFreely;
		FuelShow.text = string.Format (GameData.GetLocalText("UI_UnionMain", "LabelActiveValue"), PlayerData.GuildInfo.ActiveValue);

		SetGuildIcon (PlayerData.GuildInfo.GuildIcon);
	}

	/// <summary>
	/// NGuiHelper.SetGuildIcon receives a callback that starts GetGuildPhoto on this same icon
	/// object; NGuiHelper decides when that callback runs.
	/// </summary>
	public void SetGuildIcon(string GuildIcon)
	{
		GameObject icon = transform.Find("gognhuixinxi/gonggui_icon").gameObject;
		NGuiHelper.SetGuildIcon (icon, GuildIcon, delegate() {
			StartCoroutine (GetGuildPhoto (icon));
		});
	}

	/// <summary>
	/// Clones the icon under the main guild screen with its own UIPanel and scales it so that its
	/// height fills the screen height (scale = screen height / sprite height, for example 720 / 90
	/// = 8). It then duplicates the UI camera, renders the clone alone into s_GuildIcon, and
	/// destroys both temporary objects.
	/// </summary>
	public static IEnumerator GetGuildPhoto(GameObject obj)
	{
		Vector2 vec = UICommon.GetScreenSize ();
		GameObject iconObj = UnityEngine.Object.Instantiate (obj);
		iconObj.AddComponent<UIPanel> ();
		UISprite spr = iconObj.GetComponent<UISprite>();
		iconObj.transform.parent = UIManager.GetUnionMain().transform;
		iconObj.transform.localScale = new Vector3 (vec.y / spr.height, vec.y / spr.height, 1.0f);
		iconObj.transform.localPosition = Vector3.zero;

		GameObject camObj = UnityEngine.Object.Instantiate (UIManager.GetUICamera().gameObject);
		Camera uiCamera = camObj.GetComponent<Camera> ();

		yield return null;
		// After one frame the clone and its children are moved to layer 13, which is the only
		// layer the camera below draws.
		UICommon.SetLayerWithChild (iconObj, 13);
		
		//render
		yield return new WaitForEndOfFrame();
		uiCamera.targetTexture = s_GuildIcon;
		// The mask 1 << 13 matches the layer set above, so the rest of the UI is left out of the
		// texture.
		uiCamera.cullingMask = 1 << 13;
		uiCamera.clearFlags = CameraClearFlags.Skybox;
		// A zero-alpha clear color leaves the area around the icon transparent.
		uiCamera.backgroundColor = new Color(0.0f,0.0f,0.0f, 0.0f);
		uiCamera.Render();
		// The render target is detached before the camera copy is destroyed.
		uiCamera.targetTexture = null;
		
		//release
		Object.Destroy(iconObj);
		Object.Destroy(camObj);
	}

	public static RenderTexture GetGuildIconTex()
	{
		return s_GuildIcon;
	}

	/// <summary>
	/// Appends without sorting or rebuilding rows; RefreshMembers must be called for the change to
	/// appear.
	/// </summary>
	public void AddMember(NTM_GuildMember player)
	{
		m_Members.Add (player);
	}

	/// <summary>
	/// Removes only the first member whose id matches; with no match the list is left unchanged.
	/// Rows are not rebuilt here.
	/// </summary>
	public void RemoveMember(int player_id)
	{
		for(int i = 0; i < m_Members.Count; i++)
		{
			if (m_Members[i].id == player_id)
			{
				m_Members.Remove(m_Members[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Passes m_Members back to CreatePlayer, which sorts it in place and rebuilds every row.
	/// </summary>
	public void RefreshMembers()
	{
		CreatePlayer (m_Members);
	}

	/// <summary>
	/// Order is GuildPos 1 first, then GuildPos 3 before 2, then higher Lv, then higher
	/// ActiveValue; 0 when all of these tie. Example: two members at GuildPos 2 with Lv 30 and Lv
	/// 25 return -1, so the Lv 30 member comes first.
	/// </summary>
	public int SortMember(NTM_GuildMember m1, NTM_GuildMember m2)
	{
		if(m1.GuildPos == 1 && m2.GuildPos != 1)
		{
			return -1;
		}
		if(m1.GuildPos != 1 && m2.GuildPos == 1)
		{
			return 1;
		}
		if(m1.GuildPos == 3 && m2.GuildPos == 2)
		{
			return -1;
		}
		if(m1.GuildPos == 2 && m2.GuildPos == 3)
		{
			return 1;
		}
		if(m1.Lv < m2.Lv)
		{
			return 1;
		}
		if(m1.Lv > m2.Lv)
		{
			return -1;
		}
		if(m1.ActiveValue < m2.ActiveValue)
		{
			return 1;
		}
		if(m1.ActiveValue > m2.ActiveValue)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Sorts the given list in place and keeps that same list as m_Members. It destroys the old
	/// rows, clones the hidden template once per member, and fills each clone.
	/// </summary>
	public void CreatePlayer(List<NTM_GuildMember> HeroList)
	{
		HeroList.Sort (SortMember);
		m_Members = HeroList;
		for(int i = 0; i < m_uiItems.Count; i++)
		{
			Destroy(m_uiItems[i]);
		}
		m_uiItems.Clear();

		GameObject item = m_ScrollView.transform.Find ("item").gameObject;
		// The template stays hidden, so only the clones are visible.
		item.SetActive (false);
		for(int i = 0; i < HeroList.Count; i++)
		{
			GameObject playerUi = NGuiHelper.CopyObj(item, "Player" + i);
			playerUi.transform.localPosition = item.transform.localPosition + new Vector3(0f, m_ItemHeight * i, 0f);
			playerUi.SetActive(true);
			m_uiItems.Add(playerUi);
			SetPlayerInfo(playerUi, HeroList[i]);
		}
	
		UILabel MenberShow = transform.Find ("gognhuixinxi/chengyuanshu_lbl").GetComponent<UILabel> ();
		MenberShow.text = string.Format (GameData.GetLocalText("UI_UnionMain", "LabelMemberNum"), HeroList.Count);
		// The row count is written back to MemberNum, which the leave branch of BtnClick uses to
		// decide between leaving and disbanding.
		PlayerData.GuildInfo.MemberNum = HeroList.Count;
	}

	private void SetPlayerInfo(GameObject obj, NTM_GuildMember player)
	{
		UISprite icon = obj.transform.Find("iconInfo/icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, player.Leader);
		NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");

		UILabel nick = obj.transform.Find("name_lbl").GetComponent<UILabel>();
		nick.pivot = UIWidget.Pivot.Left;
		nick.overflowMethod = UILabel.Overflow.ResizeFreely;
		nick.text = player.Name;
		
		UILabel level = obj.transform.Find("level_lbl").GetComponent<UILabel>();
		level.text = "Lv." + player.Lv;

		UILabel vipLab = obj.transform.Find("vip_lbl").GetComponent<UILabel>();
		NGuiHelper.SetVipNum(vipLab, player.Viplv);
		// Members with any VIP level have the icon background hidden.
		if (player.Viplv > 0)
		{
			obj.transform.Find("iconInfo/icon_bg").gameObject.SetActive(false);
		}

		UILabel lableGX = obj.transform.Find("gongxian_shuzi").GetComponent<UILabel>();
		lableGX.pivot = UIWidget.Pivot.Left;
		lableGX.text = player.ActiveValue.ToString();

		UILabel lableLJ = obj.transform.Find("denglushijian_lbl").GetComponent<UILabel>();
		lableLJ.pivot = UIWidget.Pivot.Left;
		// Time since the member's last login is SystemTime minus LoginTime, formatted by
		// GlobalTools.GetPassTime.
		lableLJ.text = GlobalTools.GetPassTime(PlayerData.SystemTime - player.LoginTime).ToString();

		UILabel lableZW = obj.transform.Find("zhiwei_lbl").GetComponent<UILabel>();
		lableZW.text = s_PlayerIdentity[player.GuildPos];

		// Row clicks go to BtnClick, which finds the row by its index in m_uiItems.
		UIEventListener.Get(obj).onClick = BtnClick;
	}

	private void SetDragonCoin(int coin)
	{
		UILabel lable = transform.Find("jinlongbi/jinglongbi_shuzi").GetComponent<UILabel>();
		lable.text = coin.ToString();
	}

	/// <summary>
	/// Shows donations used over the VIP limit, for example "1/3".
	/// </summary>
	private void SetDonateCount()
	{
		int donateCount = PlayerData.GetVipCountByKey((int)VipConfigType.DonateCount);
		int donateMax = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.DonateCount);
		UILabel lable = transform.Find("jinlongbi/jrjx_sz").GetComponent<UILabel>();
		lable.text = donateCount + "/" + donateMax;
	}

	public void RefreshDonateCountAndGuildLv()
	{
		SetDonateCount ();
		SetGuildLv (PlayerData.GuildInfo.GuildLev,
		            PlayerData.GuildInfo.GuildExp,
		            PlayerData.GuildInfo.GuildMaxExp);
	}

	/// <summary>
	/// Checks the stored buttons first, then the member rows, then the tab buttons.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj == m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			returnBack();
		}
		else if (obj == m_BtnUnionManage)
		{
			Debug.Log("m_BtnUnionManage");
			// Only GuildPos 1 and 3 may open management; InitData also hides this button for
			// GuildPos 2.
			if(PlayerData.GuildInfo.GuildPos == 1 || PlayerData.GuildInfo.GuildPos == 3)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_UnionManage.GetResName(),delegate() {
					UI_UnionManage ui = UIManager.GetUnionManage();
				}));
			}
			else
			{
				UI_Tips.MessageHint(null, "InsufficientPermissions");
			}
		}
		else if (obj == m_BtnUnionLog)
		{
			Debug.Log("m_BtnUnionLog");
            UI_GuildLog.OpenGuildLog();
		}
		else if (obj == m_BtnUnionDes)
		{
			Debug.Log("m_BtnUnionDes");
            
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(),delegate() {
				UIManager.GetGameIntroduction().InitData("UI_UnionMain");
			}));
		}
		else if (obj == m_BtnUnionContribute)
		{
			Debug.Log("m_BtnUnionContribute");
			int donateCount = PlayerData.GetVipCountByKey((int)VipConfigType.DonateCount);
			int donateMax = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.DonateCount);
			// Donating opens only while the used count is below the VIP limit; at 3/3 the
			// ContributeAlready hint is shown instead.
			if (donateCount < donateMax)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_UnionDonate.GetResName(),delegate() {
					UI_UnionDonate ui = UIManager.GetUnionDonate();
				}));
			}
			else
			{
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "ContributeAlready"));
			}
		}
		else if (obj == m_BtnUnionQuite)
		{
			Debug.Log("m_BtnUnionQuite");
			// A chairman with other members cannot leave, a chairman alone is offered disbanding,
			// and everyone else is offered leaving; both offers act only after the confirm dialog.
			if(PlayerData.GuildInfo.GuildPos == 1 && PlayerData.GuildInfo.MemberNum > 1)
			{
				//解散
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "CannotQuite"));
			}
			else if(PlayerData.GuildInfo.GuildPos == 1 && PlayerData.GuildInfo.MemberNum == 1)
			{
                StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
                {
                    UIManager.GetConfirmDialogModel1().InitUI(
                           GameData.GetLocalText("UI_UnionMain", "Title1"),
                           GameData.GetLocalText("UI_UnionMain", "Content1"),
                           GameData.GetLocalText("UI_HeroList", "confirm"),
                           delegate()
                           {
                               DisBands();
                           }
                           );
                }));
            }
			else
			{
                StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
                {
                    UIManager.GetConfirmDialogModel1().InitUI(
                           GameData.GetLocalText("UI_UnionMain", "Title2"),
                           GameData.GetLocalText("UI_UnionMain", "Content2"),
                           GameData.GetLocalText("UI_HeroList", "confirm"),
                           delegate()
                           {
                               ExitGuild();
                           }
                           );
                }));
			}
		}
		else 
		{
            // Rows are built in m_Members order, so index i here also selects the member; a click
            // on the player's own row does nothing.
            for (int i = 0; i < m_uiItems.Count; i++)
            {
                if(obj == m_uiItems[i])
                {
                    Debug.Log ("m_uiItems:" + i);
                    if(m_Members[i].id != PlayerData.PID)
                    {
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildHeroTip.GetResName(),delegate() {
							// The callback captures the loop variable i; the return right after it
							// keeps i from changing before the callback runs.
							UIManager.GetGuildHeroTip().InitDataByGuild(m_Members[i], obj.transform.position);
						}));
                    }
                    return;
                }
            }
            // Reached only when no row matched; each tab's "anniu" child is compared.
            for (int i = 0; i < m_ObjTags.Count; i++)
            {
                if(obj == m_ObjTags[i].transform.Find("anniu").gameObject)
                {
                    TabClick(i);
                    break;
                }
            }
		}
	}

	/// <summary>
	/// Index 0 requests the ranking list and index 1 opens the guild log; other indexes are
	/// ignored.
	/// </summary>
	private void TabClick(int Index)
	{
		switch (Index)
		{
		case 0: //排行榜
            Debug.Log("UI_RankList");
            if (GameData.GetMainUISystemIsOpen<UI_RankList>())
            {
                // The ranking window opens only when both the transport result and the returned rt
                // are Success; other outcomes are only logged or dropped.
                HttpCmd cmd = HttpCmd.CmdGetRanklist(9, HeroWrapper.GetTeamCombatPower());
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult res, string strJson)
                                                                             {
                    if (res == HttpResult.Success)
                    {
                        Debug.Log("ranklist:" + strJson);
                        PELVATIA_Ranklist rt = GameJson.ToObject<PELVATIA_Ranklist>(strJson);
                        if (rt.rt == (int)HttpResult.Success)
                        {
                            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RankList.GetResName(), delegate()
                                                                                           {
                                UI_RankList ui = UIManager.GetRankList();
                                ui.m_RankList = rt.RankList;
                                ui.m_LastDamage = rt.LastDamage;
                                ui.m_LastRank = rt.LastRank;
                                ui.Init(RankListType.Guild, false);
                            }));
                        }
                    }
                }));
            }
			break;
		case 1: //公会日志
			UI_GuildLog.OpenGuildLog();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Start runs after Awake, so the scroll view and buttons already exist when the donate count
	/// and guild level are filled in.
	/// </summary>
	void Start () 
	{
		UIManager.SetDepth (m_ScrollView.gameObject);
		RefreshDonateCountAndGuildLv ();
	}

	/// <summary>
	/// Does nothing until InitData has stored a result at least once.
	/// </summary>
	public void ResetUIData()
	{
		if(s_OpenGuildResult != null)
		{
			InitData(s_OpenGuildResult);
		}
	}

	/// <summary>
	/// The member collection is copied into a new list, so the in-place sort in CreatePlayer leaves
	/// the stored result's order untouched. GuildPos 2 loses the management button and its label.
	/// </summary>
	public void InitData(PELVATIA_OpenGuildUI result)
	{
		s_OpenGuildResult = result;
		SetUnionInfo ();
		SetNotice (result.Notice);
		if (PlayerData.GuildInfo.GuildPos == 2)
		{
			transform.Find("fanhui/guanli_lbl").gameObject.SetActive(false);
			m_BtnUnionManage.SetActive(false);
		}
		CreatePlayer (new List<NTM_GuildMember> (result.GuildMember));
	}

	/// <summary>
	/// MaxExp 0 shows the max-level text and a full bar 255 units wide. Otherwise the width is
	/// CurExp / MaxExp * 255, for example 300 / 1200 * 255 = 63.75. The float casts prevent integer
	/// division.
	/// </summary>
	public void SetGuildLv(int Lv, int CurExp, int MaxExp)
	{
		UILabel GuildLv = transform.Find("gognhuixinxi/gonghuiLV_lbl").GetComponent<UILabel>();
		GuildLv.text = string.Format(GameData.GetLocalText("UI_GuildHeroTip", "GuildLevel"), Lv);
		UILabel ExpLab = transform.Find ("gognhuixinxi/exp").GetComponent<UILabel> ();
		if(MaxExp == 0)
		{
			ExpLab.text = GameData.GetLocalText("UI_BadgeImprovedLeft", "LevelMax");
		}
		else
		{
			ExpLab.text = CurExp + "/" + MaxExp;
		}
		
		UISprite ExpBar = transform.Find("gognhuixinxi/bar").GetComponent<UISprite>();
		ExpBar.pivot = UIWidget.Pivot.Left;
		if(MaxExp == 0)
		{
			NGuiHelper.SetSpriteWidth(ExpBar, (float)255, 15);
		}
		else
		{
			NGuiHelper.SetSpriteWidth(ExpBar, (float)CurExp/(float)MaxExp * 255, 15);
		}
	}

	/// <summary>
	/// Builds the screen from local player data alone: an empty notice and a single row for the
	/// player at GuildPos 1.
	/// </summary>
	public void CreateGuildData()
	{
		SetUnionInfo();
		SetNotice(string.Empty);
		
		NTM_GuildMember visitor = new NTM_GuildMember();
		visitor.GuildPos = 1;
		visitor.ActiveValue = 0;
		visitor.Leader = PlayerData.Icon;
		visitor.LoginTime = PlayerData.SystemTime;
		visitor.Lv = HeroWrapper.Player.level;
		visitor.Name = PlayerData.NickName;
		visitor.Viplv = PlayerData.VipLevel;
		visitor.id = PlayerData.PID;
		
		List<NTM_GuildMember> players = new List<NTM_GuildMember>();
		players.Add(visitor);
		
		CreatePlayer(players);
	}
	
	private void returnBack()
	{
		UIManager.ReturnLastUI (this);
	}

	/// <summary>
	/// Registers the escape callback again every frame and refreshes the count of item 50010 before
	/// updating the scroll indicator.
	/// </summary>
	void Update () 
	{
		UIManager.SetEscapeCallback<UI_UnionMain> (delegate() {
			returnBack ();
		});

		SetDragonCoin(ItemWrapper.GetItemCount(50010));

		

		// Scroll percent is clipOffset.y / (rows × m_ItemHeight + 312), clamped to 0..1. With 10
		// rows of height 100 the divisor is 1312, so an offset of 656 gives 0.5 and moves the bar
		// down 127 units.
		float fMax = m_Members.Count * m_ItemHeight + 312f;
		float fCur = m_ScrollView.GetComponent<UIPanel> ().clipOffset.y;
		float percent = fCur / fMax;
		if (percent > 1f)
		{
			percent = 1f;
		}
		else if (percent < 0)
		{
			percent = 0f;
		}
		// The indicator appears only with more than three members.
		if (m_Members.Count > 3)
		{
			m_ScrollViewBar.SetActive (true);
			m_ScrollViewBar.transform.localPosition = m_BarMaxHeight - new Vector3 (0f, 254 * percent, 0f);
		}
		else 
		{
			m_ScrollViewBar.SetActive (false);
		}
	}

	/// <summary>
	/// Codes 7 to 10 each show their own text and all other codes are ignored. Code 9 also reopens
	/// the guild UI, and code 10 clears the UI stack and returns to the main UI.
	/// </summary>
	public static void ErrorTips(int rt)
	{
		switch(rt)
		{
			case 7:
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "ErrorTips7"));
				break;
			case 8:
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "ErrorTips8"));
				break;
			case 9:
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "ErrorTips9"));
                UI_MainUI.OpenGuildUI(null);
				break;
			case 10:
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionMain", "ErrorTips10"));
				UIManager.ClearUIStack();
				UIManager.AddLastUI<UI_MainUI>();
                UIManager.ReturnLastUI(null, null, true);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// True only when the player has a guild (GuildId &gt; 0) and donations are still left under
	/// the VIP limit.
	/// </summary>
	public static bool GetUnionContribute()
	{
		int donateCount = PlayerData.GetVipCountByKey((int)VipConfigType.DonateCount);
		int donateMax = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.DonateCount);
		if (PlayerData.GuildInfo.GuildId > 0 && donateCount < donateMax)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when applications are pending and the player is not GuildPos 2, the same rank that is
	/// kept from management.
	/// </summary>
	public static bool GetUnionApplyNum()
	{
		if (PlayerData.GuildInfo.GuildApplyNum > 0 && PlayerData.GuildInfo.GuildPos != 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// When both the transport and rt succeed, the guild UI is reopened through UI_MainUI and this
	/// screen is destroyed in that call's callback. An rt failure with a good transport does
	/// nothing.
	/// </summary>
	private void ExitGuild()
	{
		HttpCmd cmd = HttpCmd.CmdExitGuild ();
		StartCoroutine (HttpBase.SendMsg (cmd, delegate(HttpResult ret, string strJson) {

			Debug.Log("CmdExitGuild: " + strJson);
			PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common> (strJson);
			if(ret == HttpResult.Success)
			{
				if(result.rt == (int)HttpResult.Success)
				{
					UI_MainUI.OpenGuildUI(delegate() {
						UIManager.DestroyUnionMain();
					});
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}));
	}

	/// <summary>
	/// Same flow as ExitGuild but sends the disband command; reached only from the confirm dialog
	/// shown to a chairman who is the only member.
	/// </summary>
	private void DisBands()
	{
		HttpCmd cmd = HttpCmd.CmdDisBands ();
		StartCoroutine (HttpBase.SendMsg (cmd, delegate(HttpResult ret, string strJson) {
			
			Debug.Log("CmdDisBands: " + strJson);
			PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common> (strJson);
			if(ret == HttpResult.Success)
			{
				if(result.rt == (int)HttpResult.Success)
				{
                    UI_MainUI.OpenGuildUI(delegate() {
                        UIManager.DestroyUnionMain();
                    });
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}));
	}

    /// <summary>
    /// Static and run on the UIManager host, so no screen instance is needed. On success it loads
    /// the guild war UI, records this screen as the last UI and destroys it, so going back builds
    /// it again.
    /// </summary>
    public static void OpenGuildBattleUI(System.Action CallBack = null)
    {
        HttpCmd cmd = HttpCmd.CmdOpenGuildBattleUI();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdOpenGuildUI: " + strJson);
            PELVATIA_OpenGuildBattleUI result = GameJson.ToObject<PELVATIA_OpenGuildBattleUI>(strJson);
            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildWar.GetResName(), delegate()
                    {
                        UI_GuildWar ui = UIManager.GetGuildWar();
                        ui.InitData(result);
                        UIManager.AddLastUI<UI_UnionMain>();
                        UIManager.DestroyUnionMain();
                    }));
                }
                else if (result.rt == 1)
                {
                }
            }
            else
            {
                Debug.Log(result.err);
            }
        }));
    }

    /// <summary>
    /// On success it replaces UI_GuildSkill.s_GuildSkillLv with a fresh map from skill id to level.
    /// A repeated skill id makes Dictionary.Add throw. The optional callback then receives the
    /// parsed result.
    /// </summary>
    public static void GetSkillInfo(GuildSkillDelegate CallBack = null)
    {
        HttpCmd cmd = HttpCmd.CmdGetSkillInfo();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdOpenGuildUI: " + strJson);
            PELVATIA_SkillInfo result = GameJson.ToObject<PELVATIA_SkillInfo>(strJson);
            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    UI_GuildSkill.s_GuildSkillLv = new Dictionary<int, int>();
                    for(int i = 0; i < result.skill_levs.Length; i++)
                    {
                        UI_GuildSkill.s_GuildSkillLv.Add(result.skill_levs[i].skill_id, result.skill_levs[i].skill_lev);
                    }

                    if (CallBack != null)
                    {
                        CallBack(result);
                    }
                }
                else if (result.rt == 1)
                {
                }
            }
            else
            {
                Debug.Log(result.err);
            }
        }));
    }
}
