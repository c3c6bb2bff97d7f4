/*
 * Drives a server-selection screen: it fetches a server list over HTTP, keeps it in static fields,
 * shows the chosen server's name, and on button clicks either logs in or opens a server-list
 * screen. The static s_ServerList and s_ServerID are shared between the static request methods and
 * the instance, so GetServerList must have filled s_ServerList before Init is called with a server
 * id. Login passes the account's lastserverid to its callback, and GetPlayer routes to one of two
 * character screens depending on whether the account already has players. Each HTTP reply is
 * handled later, in a coroutine hosted by UIManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class UI_GameServer : MonoBehaviour
{
	/// <summary>
	/// Null until the first successful GetServerList reply; it then holds servers whose view is
	/// nonzero (or every server when ShowFPS.s_ShowFPS is set), sorted by SortServerList.
	/// </summary>
	public static List<NTM_Server> s_ServerList;

	/// <summary>
	/// -1 means no server is chosen; Init treats -1 as an empty selection.
	/// </summary>
	public static int s_ServerID = -1;

	/// <summary>
	/// Overwritten with ShowFPS.s_ShowFPS whenever GetPlayer finds existing players.
	/// </summary>
	private static bool s_IsChooseRole = true;

	private GameObject m_BtnStartGame;

	private GameObject m_BtnChangeServer;

	private UILabel m_uiLabelServerName;

	/// <summary>
	/// Orders by Recommand, highest first: Recommand 5 against 2 returns -1, so 5 sorts ahead.
	/// Equal values return 0, and List.Sort is not stable, so ties may swap.
	/// </summary>
	public static int SortServerList(NTM_Server a, NTM_Server b)
	{
		if (a.Recommand > b.Recommand)
		{
			return -1;
		}
		if (a.Recommand == b.Recommand)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// The same list is released by OnDestroy.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Prefabs/UI/Login/UI_GameServer",
			"Prefabs/UI/Login/UI_LoginBackground"
		};
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_GameServer>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, false);
		// The "list" child starts hidden.
		base.transform.Find("list").gameObject.SetActive(false);
		Color color = new Color(0.9764706f, 0.9647059f, 0.04313726f);
		Color color2 = new Color(1f, 0.3921569f, 0f);
		m_BtnStartGame = base.transform.Find("jingruyouxi/kaishou_button/kaishi").gameObject;
		UILabel startGameLabel = base.transform.Find("jingruyouxi/kaishou_button/kaishiyouxi_wenzi").GetComponent<UILabel>();
		// Both buttons share BtnClick, which tells them apart by comparing the clicked object with
		// the stored fields.
		UIEventListener.Get(m_BtnStartGame).onClick = BtnClick;
		m_BtnChangeServer = base.transform.Find("jingruyouxi/anniu2").gameObject;
		UIEventListener.Get(m_BtnChangeServer).onClick = BtnClick;
		m_uiLabelServerName = base.transform.Find("jingruyouxi/mingzi").GetComponent<UILabel>();
		UILabel serverLabel = base.transform.Find("jingruyouxi/fuwuqi_wenzi").GetComponent<UILabel>();
		UILabel changeServerLabel = base.transform.Find("jingruyouxi/huanfu_wenzi").GetComponent<UILabel>();
		UILabel accountLoginLabel = base.transform.Find("jingruyouxi/zhanghaodenglu_wenzi").GetComponent<UILabel>();
		string path = "Fonts/FZYHJT";
		// All four labels are rebound to the one font path.
		NGuiHelper.NGuiRebindFont(serverLabel.transform, path);
		NGuiHelper.NGuiRebindFont(changeServerLabel.transform, path);
		NGuiHelper.NGuiRebindFont(startGameLabel.transform, path);
		NGuiHelper.NGuiRebindFont(accountLoginLabel.transform, path);
	}

	/// <summary>
	/// Linear search that returns the first match, or null when none matches.
	/// </summary>
	public static NTM_Server FindServerByID(List<NTM_Server> serverList, int serverID)
	{
		for (int i = 0; i < serverList.Count; i++)
		{
			if (serverList[i].ServerID == serverID)
			{
				return serverList[i];
			}
		}
		return null;
    }

	/// <summary>
	/// On a non-success result nothing changes and the callback is not called.
	/// </summary>
	public static void GetServerList(GetServerListCallback callback)
	{
		HttpCmd httpCmd = HttpCmd.CmdGetServerList();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, delegate (HttpResult ret, string strJson)
		{
			Debug.Log("ServerList: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_ServerList serverListResult = GameJson.ToObject<PELVATIA_ServerList>(strJson);
				HttpConfig.LoginSvrUrl = "http://" + serverListResult.loginaddr.ip + ":" + serverListResult.loginaddr.port;
				List<NTM_Server> visibleServers = new List<NTM_Server>();
				if (serverListResult.serverlist != null)
				{
					for (int i = 0; i < serverListResult.serverlist.Length; i++)
					{
						if (serverListResult.serverlist[i].view != 0 || ShowFPS.s_ShowFPS)
						{
							visibleServers.Add(serverListResult.serverlist[i]);
						}
					}
				}
				s_ServerList = visibleServers;
				s_ServerList.Sort(SortServerList);
				if (callback != null)
				{
					// Passes the highest-recommended server's id, or -1 when no server is visible.
					callback(s_ServerList.Count > 0 ? s_ServerList[0].ServerID : -1);
				}
			}
		}, 0));
	}

    /// <summary>
    /// Passing -1 keeps the current s_ServerID. The server is looked up without a null check, so an
    /// id missing from s_ServerList throws here.
    /// </summary>
    public void Init(int serverID = -1)
    {
        if (serverID != -1)
        {
            s_ServerID = serverID;
        }
        if (s_ServerID != -1)
        {
            NTM_Server nTM_Server = FindServerByID(s_ServerList, s_ServerID);
            HttpConfig.GameSvrUrl = "http://" + nTM_Server.ip + ":" + nTM_Server.port;
            m_uiLabelServerName.text = nTM_Server.name;
        }
        else
        {
            // An empty name is what BtnClick reads as "no server list".
            m_uiLabelServerName.text = string.Empty;
        }
	}

	public static void GetPlayer()
	{
		HttpCmd httpCmd = HttpCmd.CmdGetPlayer();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, delegate (HttpResult ret, string strJson)
		{
			Debug.Log("GetPlayer: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_GetPlayer result2 = GameJson.ToObject<PELVATIA_GetPlayer>(strJson);
				// The body's rt is compared with HttpResult.Success cast to int, separately from
				// the transport result ret.
				if (result2.rt == (int)HttpResult.Success)
				{
					if (result2.data != null && result2.data.Length >= 1)
					{
						s_IsChooseRole = ShowFPS.s_ShowFPS;
						PlayerData.IsLogined = true;
						if (s_IsChooseRole)
						{
							UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(UI_CreateCharacter.GetResName(), delegate
							{
								PlayerData.SetPlayerInfoList(result2.data.ToList());
								UIManager.GetCreateCharacter();
                                UIManager.DestroyGameServer();
								UIManager.DestroyQQLogin();
							}));
						}
						else
						{
							// Without the choosing screen, the first returned player's pid is
							// used.
							UI_CreateCharacter.InitPlayer(result2.data[0].pid);
						}
					}
					else
					{
						// No players: the stored player list is cleared and the second character
						// screen is loaded.
						UIManager.GetLoading().StartLoadModule(1f, 2, -1);
						PlayerData.ClearPlayerInfoList();
						UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(UI_CreateCharacter2.GetResName(), delegate
						{
							UIManager.GetCreateCharacter2();
							UIManager.DestroyQQLogin();
							PlayerData.IsLogined = true;
							UIManager.DestroyGameServer();
						}));
					}
				}
				else
				{
					Debug.Log(result2.err);
				}
			}
		}, 0));
	}

	public static void Login(string user, string pwd, Action<int> callback = null)
	{
		// by the account name and password typed (UI_GameLogin, UI_GameRegister), else by the sign-in service's user id
		HttpCmd httpCmd = user != string.Empty ? HttpCmd.CmdLogin(user, pwd) : HttpCmd.CmdLoginKK(PlayerData.Channel, PlayerData.ClientID);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, delegate (HttpResult ret, string strJson)
		{
			Debug.Log("Login: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_Login pelvaTia_Login = GameJson.ToObject<PELVATIA_Login>(strJson);
				if (pelvaTia_Login.rt == (int)HttpResult.Success)
				{
					PlayerData.ChannelUserID = pelvaTia_Login.uname;
					PlayerData.IP = pelvaTia_Login.ip;
					PlayerData.UID = pelvaTia_Login.uid;
					Debug.LogWarning("Platform userID: " + PlayerData.ChannelUserID);
					// The typed user name is written even when it is empty, as in the channel
					// login.
					GlobalTools.WriteLinesToFile(AssetBundleManage.s_MemPath + "/account.txt", new List<string>
					{
						user,
						string.Empty
					});
					PushNotice.CleanNotification();
					if (pelvaTia_Login.err == "kk")//被挤下线
					{
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
						{
							// Confirming sends CmdRegret, and the callback runs only if that
							// request succeeds; cancelling switches back to the login scene.
							UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GameServer", "cancelTitle"), GameData.GetLocalText("UI_GameServer", "cancelContent"), GameData.GetLocalText("UI_GameServer", "cancelConfirm"), GameData.GetLocalText("UI_GameServer", "cancelNo"), delegate
							{
								HttpCmd httpCmd2 = HttpCmd.CmdRegret(PlayerData.UID);
								UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd2, delegate (HttpResult _ret, string _strJson)
								{
									Debug.Log("CmdRegret: " + _strJson);
									if (_ret == HttpResult.Success && callback != null)
									{
										callback(pelvaTia_Login.lastserverid);
									}
								}, 0));
							}, delegate
							{
								SceneMgr.SwitchToLogin();
							});
						}, null));
					}
					else if (callback != null)
					{
						callback(pelvaTia_Login.lastserverid);
					}
				}
				else if (pelvaTia_Login.rt == 1)
				{
					// rt 1 and 2 map to fixed localized hints; any other code shows the server's
					// err text.
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GameLogin", "wrongInfo"));
				}
				else if (pelvaTia_Login.rt == 2)
				{
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GameLogin", "logout"));
				}
				else
				{
					UI_Tips.MessageHint(null, pelvaTia_Login.err);
				}
			}
		}, 0));
	}

    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnStartGame)
        {
            TalkingGameHelper.OnEvent("300003-点击选择服务器成功", "type");
            // No callback is passed, so lastserverid from this login is not used here.
            Login(PlayerData.UserName, PlayerData.Password, null);
        }
        else if (obj == m_BtnChangeServer)
        {
            // An empty name means Init had no server to show, so the list screen is not opened.
            if (!m_uiLabelServerName.text.Equals(string.Empty))
            {
                StartCoroutine(ResourceMgr.LoadResBundle(UI_GameSeverList.GetResName(), delegate
                {
                    // The list screen gets the current list and selection before this screen is
                    // destroyed.
                    UIManager.GetGameServerList().Init(s_ServerList, s_ServerID);
                    UIManager.DestroyGameServer();
                }));
            }
            else
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GameServer", "noServerList"));
            }
        }
    }
}
