/*
 * Acts as the login window with two panels: "denglu" holds the sign-in buttons, which all call
 * SDKScript.login, and "kaishi" shows the chosen server and the start button. ShowLogin and
 * ShowEnterServer switch between the panels, and ShowEnterServer also writes the chosen server
 * into UI_GameServer.s_ServerID and HttpConfig.GameSvrUrl. Opening the server list hands the
 * shared static list to UI_GameSeverList and destroys this window. The start button then calls
 * UI_GameServer.GetPlayer.
 */
using UnityEngine;

public class UI_QQLogin : MonoBehaviour
{
	public static System.Collections.Generic.List<string> GetResName() 
	{ 
		return new System.Collections.Generic.List<string>() { "Prefabs/UI/Login/UI_QQLogin" }; 
	}
	
	private void Awake() 
	{
		UICommon.SetAnchorPosByScreen(new System.Collections.Generic.List<UIAnchor>
		{
			base.transform.Find("kaishi/zhuxiao").GetComponent<UIAnchor>(),
			base.transform.Find("denglu/version").GetComponent<UIAnchor>()
		}, base.gameObject, null, false);
		base.transform.Find("kaishi/yichangxinxi").gameObject.SetActive(false);
		base.transform.Find("logo").gameObject.SetActive(false);
		base.transform.Find("kaishi/zhuxiao/name").gameObject.SetActive(false);
		base.transform.Find("kaishi/zhuxiao/notice_bg_FBarH").gameObject.SetActive(false);
		base.transform.Find("kaishi/zhuxiao/zhuxiao").gameObject.SetActive(false);
		base.transform.Find("kaishi/zhuxiao/zhuxiao_wenzi").gameObject.SetActive(false);
		UIEventListener.Get(
		base.transform.Find("kaishi/qu/notice2_bg_FBarH").gameObject).onClick = 
		OpenServerList;
		
		UIEventListener.Get(base.transform.Find("denglu/wenxing/weixing").gameObject).onClick = delegate
		{
			SDKScript.login();
		};
		
		UIEventListener.Get(base.transform.Find("denglu/login/login").gameObject).onClick = delegate
		{
			SDKScript.login();
		};
		
		UIEventListener.Get(base.transform.Find("huangse").gameObject).onClick = delegate
		{
			SDKScript.login();
		};
		
		UIEventListener.Get(base.transform.Find("denglu/qq/qq").gameObject).onClick = delegate
		{
		};
		
		UIEventListener.Get(base.transform.Find("kaishi/kaishimaoxiang_button/kaishi").gameObject).onClick = delegate
		{
			// The current server must be present in UI_GameServer.s_ServerList, since the result
			// is used without a null check.
			NTM_Server nTM_Server = UI_GameServer.FindServerByID(UI_GameServer.s_ServerList, UI_GameServer.s_ServerID);
			// States 0 (normal) and 1 (full) may enter. State 2 (maintenance) or higher shows
			// serverErr instead.
			if (nTM_Server.state < 2)
			{
				UI_GameServer.GetPlayer();
				PlayerData.DataCheck = nTM_Server.datacheck;
			}
			else
			{
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_QQLogin", "serverErr"));
			}
		};

		UIEventListener.Get(base.transform.Find("kaishi/zhuxiao/zhuxiao").gameObject).onClick = delegate
		{
			returnBack();
		};
	}
	
	public void CloseLogin() 
	{ 
		base.transform.Find("denglu").gameObject.SetActive(false); 
		base.transform.Find("denglu/wenxing").gameObject.SetActive(false); 
	}
	
	/// <summary>
	/// Moves the "wenxing" group to the "login" button's position, then hides every sign-in option
	/// except "huangse". The version text reads VerCtrl.Date, a dot, then VerCtrl.VersionShow.
	/// </summary>
	public void ShowLogin()
	{
		base.transform.Find("kaishi").gameObject.SetActive(false);
		base.transform.Find("denglu").gameObject.SetActive(true);
		base.transform.Find("denglu/wenxing").gameObject.SetActive(false);
		base.transform.Find("denglu/wenxing").localPosition = base.transform.Find("denglu/login").localPosition;
		base.transform.Find("denglu/qq").gameObject.SetActive(false);
		base.transform.Find("denglu/youke").gameObject.SetActive(false);
		base.transform.Find("denglu/login").gameObject.SetActive(false);
		base.transform.Find("huangse").gameObject.SetActive(true);
		UILabel component = base.transform.Find("denglu/version/version_lbl").GetComponent<UILabel>();
		component.alignment = NGUIText.Alignment.Right;
		component.pivot = UIWidget.Pivot.Right;
		component.text = VerCtrl.Date + "." + VerCtrl.VersionShow;
	}
	
	/// <summary>
	/// Called after a server is picked in the list. A valid id updates the game server URL, the
	/// area name, UI_Recharge.s_ShowFlag and the notice text. -1 only blanks the name.
	/// </summary>
	public void ShowEnterServer(int serverID)
	{
		UI_GameServer.s_ServerID = serverID;
		base.transform.Find("denglu").gameObject.SetActive(false);
		base.transform.Find("huangse").gameObject.SetActive(false);
		base.transform.Find("kaishi").gameObject.SetActive(true);
		base.transform.Find("kaishi/zhuxiao/name").gameObject.SetActive(false);
		base.transform.Find("kaishi/zhuxiao/notice_bg_FBarH").gameObject.SetActive(false);
		if (serverID != -1)
		{
			UI_GameServer.s_ServerID = serverID;
		}
		if (UI_GameServer.s_ServerID != -1)
		{
			NTM_Server nTM_Server = UI_GameServer.FindServerByID(UI_GameServer.s_ServerList, UI_GameServer.s_ServerID);
			HttpConfig.GameSvrUrl = "http://" + nTM_Server.ip + ":" + nTM_Server.port;
			base.transform.Find("kaishi/qu/qu_name").GetComponent<UILabel>().text = nTM_Server.name;
			UI_Recharge.s_ShowFlag = nTM_Server.flag;
			SetWords(nTM_Server.tips);
		}
		else
		{
			base.transform.Find("kaishi/qu/qu_name").GetComponent<UILabel>().text = string.Empty;
		}
		// The GCM message display follows Tools.PropellingEnabled each time this panel is shown.
		if (Tools.PropellingEnabled)
		{
			SDKScript.ShowGCMMessage(true);
		}
		else
		{
			SDKScript.ShowGCMMessage(false);
		}
	}
	
	/// <summary>
	/// A null or empty string hides the notice box; any other text makes it visible with that text.
	/// </summary>
	public void SetWords(string words)
	{
		if (words == null || words.Equals(string.Empty))
		{
			base.transform.Find("kaishi/yichangxinxi").gameObject.SetActive(false);
		}
		else
		{
			base.transform.Find("kaishi/yichangxinxi").gameObject.SetActive(true);
			base.transform.Find("kaishi/yichangxinxi/yichang_lbl").GetComponent<UILabel>().text = words;
		}
	}
	
	/// <summary>
	/// Signing out clears the SDK login, HTTP cookies and the session string, and returns to the
	/// sign-in panel.
	/// </summary>
	private void returnBack()
	{
		SDKScript.logout();
		ShowLogin();
		HttpBase.ClearCookies();
		PlayerData.Session = string.Empty;
	}
	
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_ArenaRankUp>(delegate
		{
			returnBack();
		});
	}
	
	private void Start()
	{
		UI_GamePause.ShowFlag = true;
	}

	/// <summary>
	/// The server-list bundle is loaded before this window is destroyed, and the list opens on the
	/// current s_ServerID.
	/// </summary>
	private void OpenServerList(GameObject _obj)
	{
		StartCoroutine(ResourceMgr.LoadResBundle(UI_GameSeverList.GetResName(), delegate
		{
			UIManager.GetGameServerList().Init(UI_GameServer.s_ServerList, UI_GameServer.s_ServerID);
			UIManager.DestroyQQLogin();
		}));
	}
}
