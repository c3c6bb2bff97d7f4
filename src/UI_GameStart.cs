/*
 * Drives the game's start-up through chained callbacks. Start sets up asset bundle paths, device
 * settings and a 30 fps target, then loads static bundles, then the logo UI, then runs ShowLogo.
 * ShowLogo plays two videos a frame apart, checks resolution, fades the logo in and calls doLogin.
 * doLogin loads common and login resources and starts an intro story. The story's command callback
 * either shows the SDK login or, when a client id is already known, fetches the server list. A
 * successful SDK login stores its credentials in PlayerData and reaches GetServerListCallback,
 * which logs into the game server and opens the server entry screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_GameStart : MonoBehaviour
{

    /// <summary>
    /// Static, so the value set through setUpdateResCap is shared by every instance.
    /// </summary>
    static int m_TotalUpdateRes = 0;
    public static bool s_LoginFlg;

    public static void setUpdateResCap(int cap)
    {
        m_TotalUpdateRes = cap;
    }

    void Awake()
    {
        
        // The return value is discarded; only the call itself matters here.
        UIManager.GetCoroutineHost();
        StaticData.InitData();
        UICommon.ScreenAutoFit(gameObject);
        // The FPS display sits on a new, unparented GameObject.
        new GameObject().AddComponent<ShowFPS>();
    }

    public static void GetServerListCallback(int serverID)
    {
        // Logs in with the stored user name and password, and uses the id passed to the callback
        // as the server to look for.
        UI_GameServer.Login(PlayerData.UserName, PlayerData.Password, (int id) =>
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_QQLogin.GetResName(), delegate()
            {
                UI_QQLogin UIQQLogin = UIManager.GetQQLogin();
                UIQQLogin.CloseLogin();
                int serverId = id;
                int recommendId = -1;
                // The recommended server is the login id if it is in s_ServerList, otherwise the
                // first listed server, otherwise -1. For example, id 7 with a list of servers 3
                // and 5 recommends 3.
                NTM_Server server = UI_GameServer.FindServerByID(UI_GameServer.s_ServerList, serverId);
                if (server != null)
                {
                    recommendId = server.ServerID;
                }
                else if (recommendId < 0 && UI_GameServer.s_ServerList.Count > 0)
                {
                    recommendId = UI_GameServer.s_ServerList[0].ServerID;
                }
                UIQQLogin.ShowEnterServer(recommendId);

                // Login and register screens are torn down only after the enter-server view is
                // shown.
                UIManager.DestroyGameLogin();
                UIManager.DestroyGameRegister();

            }));
        });
    }

    public void LoginResultDelegate(int success, string client_id, string blockState, string id, string accessToken, string refreshToken, string appkey)
    {
        Debug.LogError("LoginResultDelegate " + success + ", "+client_id+","+blockState+","+id+","+appkey);
        // Only success == 0 stores the credentials and moves on to the server list; any other
        // value shows a hint and clears the session.
        if (success == 0)
        {
            TalkingGameHelper.OnEvent("300002-登录SDK成功");
            PlayerData.ClientID = client_id;
            PlayerData.KKMsgBlock = blockState;
            PlayerData.KKUserid = id;
            PlayerData.Appkey = appkey;
            PlayerData.AccessToken = accessToken;
            PlayerData.RefreshToken = refreshToken;
            UI_GameServer.GetServerList(GetServerListCallback);
            SDKScript.GetSelfProfile();
        }
        else
        {
            UI_Tips.MessageHint(gameObject, "Logining...");
            PlayerData.Session = string.Empty;
        }
    }

	void Start () {


        AssetBundleManage.Init();
        // AssetBundleManage.Init must come first because the save path is built from s_MemPath.
        // The common settings file then sits in that folder.
        GameSetting.ABSavePath = AssetBundleManage.s_MemPath + "/";
        GameSetting.FilePathCommon = GameSetting.ABSavePath + "GameSetting_common.dat";


        GameSetting.InitDevice();
        TalkingGameHelper.OnStart();
        Application.targetFrameRate = 30;

        // With no client id yet, the SDK listener is set here. doLogin sets it again just before
        // showing the login UI.
        if (PlayerData.ClientID == string.Empty)
        {
            SDKScript.setLoginListener(new SDKScript.LoginResultDelegate(this.LoginResultDelegate));
        }

        List<string> v_resName = new List<string>();
        v_resName.Add("Prefabs/UI/Loading/UI_Waiting");
        v_resName.Add("Prefabs/UI/Camera/UI_Curtain");
        v_resName.Add("Prefabs/UI/Icons/Bg/gray");
        // This first load runs on the UIManager coroutine host. The nested loads use this
        // component's StartCoroutine, so Unity stops them if this object is destroyed.
        UIManager.GetCoroutineHost().StartCoroutine(
            ResourceMgr.LoadStaticResBundle(v_resName, () =>
            {
                //logo界面  
                List<string> resName2 = new List<string>();
                resName2.AddRange(UI_CompanyLogoGI.GetResName());
                StartCoroutine(UICommon.LoadUIRes(resName2, delegate()
                {
                    StartCoroutine(ShowLogo());
                }));

            }));
	}

    IEnumerator ShowLogo()
    {
        Tools.PlayVideo("LogoAnimGP.mp4");
        // Each yield waits one frame, spacing the video calls, resolution check and fade across
        // frames.
        yield return null;
        Tools.PlayVideo("LogoAnimRK.mp4");
        yield return null;
        yield return null;
        GameSetting.CheckResolution();
        yield return null;
        yield return null;
        UIManager.GetCompanyLogoGI().FadeIn(0.5f);
        // doLogin is called in the same frame FadeIn is called, without waiting for any fade
        // duration.
        doLogin();
    }

    void doLogin()
    {
        StartCoroutine(GameDataBase.LoadCommonRes(()=>
        {
            TalkingGameHelper.OnStart();
            Debug.LogWarning("DeviceID: " + TalkingGameHelper.GetDeviceID());
            TalkingGameHelper.OnEvent("100001-点击icon");
            List<string> res = UI_GameLogin.GetResName();
            res.AddRange(UI_QQLogin.GetResName());
            StartCoroutine(ResourceMgr.LoadResBundle(res, () =>
            {
                // uiShow is captured by both story callbacks. It turns true when the command
                // callback fires, and after that clicks no longer skip story events.
                bool uiShow = false;
                // Screens with a width to height ratio below 1.4 get "startkr_2". For example,
                // 1024x768 is about 1.33 and uses startkr_2, while 1920x1080 is about 1.78 and
                // uses startkr.
                string storyName = (((float)Screen.width / (float)Screen.height) < (1.4f)) ? "startkr_2" : "startkr";
                Story_Ctrl.StartStory(storyName, null, (Story_Ctrl ctrl) =>
                {
                    StartCoroutine(UIManager.WaitDestroyUpdating());
                    ctrl.m_HideFlags = 1073741819;
                    ctrl.m_CmdCallback = (cmd) =>
                    {
                        uiShow = true;
                        TalkingGameHelper.OnEvent("300001-触发登录SDK");
                        SceneMgr.s_RestartFlag = false;
                        Debug.Log("wait login");
                        // Without an SDK client id the login UI is shown; otherwise the flow goes
                        // straight to fetching the server list.
                        if (PlayerData.ClientID == string.Empty)
                        {
                            SDKScript.setLoginListener(this.LoginResultDelegate);
                            UI_QQLogin UIQQLogin = UIManager.GetQQLogin();
                            UIQQLogin.ShowLogin();
                        }
                        else
                        {
                            UI_GameServer.GetServerList(GetServerListCallback);
                        }
                    };
                    ctrl.m_ClickCallback = (ctrl0) =>
                    {
                        List<StoryRun_Base> runs = ctrl0.Events;
                        // Before the login UI appears, a click ends every initialized event whose
                        // duration is not negative, which skips the story forward.
                        if (!uiShow)
                        {
                            List<StoryRun_Base> evts = new List<StoryRun_Base>();
                            for (var i = 0; i < runs.Count; i++)
                            {
                                StoryRun_Base evt = runs[i];
                                if (evt.IsInited() && evt.GetMainData().Duration >= 0f)
                                {
                                    evt.SetEnd();
                                }
                            }
                        }
                    };
                });
            }));
        }));
    }
}
