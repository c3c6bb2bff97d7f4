/*
 * A MonoBehaviour that other code reaches through UIManager.GetCoroutineHost() to run coroutines,
 * and that does per-frame housekeeping. Awake adds an audio listener, a sound-effect source, a
 * background-music child object and the SDK component. Each Update runs at most one callback from
 * the queue, checks the point table every 30 frames outside the login scene, forces a relogin
 * after 5 o'clock, and handles the Android Escape key. Relogin shows a one-button dialog and keeps
 * SceneMgr.s_InterruptFlag set until that button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoroutineHost : MonoBehaviour
{
    /// <summary>
    /// Static frame countdown for the callback queue. Update sets it to 1 after running a callback
    /// and then decrements it in the same call, so it is back at 0 by the next frame.
    /// </summary>
    private static int m_CallBackintervel = 0;
    /// <summary>
    /// Static switch changed through SetDoCallBack. While it is false, queued callbacks stay in the
    /// list without running.
    /// </summary>
    private static bool m_IsDoCallBack = true;

    /// <summary>
    /// First-in, first-out queue filled by AddCallBackToList and drained in Update. It is created
    /// in Awake, so callbacks can only be added after Awake.
    /// </summary>
    private List<LoadAssetBundle_Callback> m_CallBackList;

    // 游戏开始后运行的帧数  
    private static long m_Ticks = 0;

    // SDK接口  
    public static SDKScript s_SDK = null;

    public AudioSource AudioSourceSE;
    public AudioSource AudioSourceBGM;
    public AudioListener AudioListener;

    /// <summary>
    /// Set by ReStart so that the daily relogin dialog opens only once for each host. No code in
    /// this class resets it.
    /// </summary>
    private bool m_CheckedFlag = false;

    /// <summary>
    /// Update compares element 0 with the current day and element 1 with the current hour. ReStart
    /// clears the list, which stops further checks.
    /// </summary>
    public static List<int> LoginTime = new List<int>();    // 登陆时所记录的小时和分钟

    private static float m_LastMemoryWaringTimer = 0;   // 上次响应内存警报的时间

    // 游戏暂停、恢复 
    void OnApplicationPause(bool paused)
    {
        Debug.Log("game pause");
        if (paused)
        {
            if (Tools.PropellingEnabled)
            {
                PushNotice.AddNotification();
            }
        }
        else
        {
            PushNotice.CleanNotification();
            if(PlayerData.IsLogined)
            {
                UIManager.GetCoroutineHost().StartCoroutine(Town_SceneCtrl.UpdatePower(null));
            }
        }
    }

    /// <summary>
    /// Every warning is counted, but ReleaseUnusedRes runs only if more than 30 realtime seconds
    /// have passed since the last release, counting from 0. For example, warnings at 40 s, 55 s and
    /// 71 s release at 40 s and 71 s only.
    /// </summary>
    public void RecMemoryWarningCallback(string msg)
    {
        ShowFPS.s_MemoryWarningCount++;
        float t = Time.realtimeSinceStartup;
        if (t - m_LastMemoryWaringTimer > 30) // 2次通知最少间隔30秒
        {
            ResourceMgr.ReleaseUnusedRes();
            m_LastMemoryWaringTimer = t;
        }
    }

    void Awake()
    {
        m_CallBackList = new List<LoadAssetBundle_Callback>();

        UIPoint.Init();

        AudioListener = this.gameObject.AddComponent<AudioListener>();
        AudioSourceSE = this.gameObject.AddComponent<AudioSource>();
        // The music source is created only when no "bgmSource" child exists. Otherwise
        // AudioSourceBGM keeps whatever value it already had.
        if (this.transform.Find("bgmSource") == null)
        {
            GameObject obj = new GameObject();
            obj.name = "bgmSource";
            obj.transform.parent = this.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            AudioSourceBGM = obj.AddComponent<AudioSource>();
        }

        // Static, so the host whose Awake runs last owns s_SDK.
        s_SDK = this.gameObject.AddComponent<SDKScript>();
    }

    void OnApplicationFocus()
    {
        TalkingGameHelper.OnStart();
    }

    void OnApplicationPause()
    {
        TalkingGameHelper.OnEnd();
    }

    void OnApplicationQuit()
    {
        TalkingGameHelper.OnEnd();
    }

    void Update()
    {
        // 回调函数
        if(m_IsDoCallBack)
        {
            if (m_CallBackintervel == 0)
            {
                if (m_CallBackList != null)
                {
                    if (m_CallBackList.Count > 0)
                    {
                        // The head callback runs before it is removed. If it throws, the removal
                        // is skipped and the same callback runs again next frame. Callbacks it
                        // enqueues go to the end of the list.
                        m_CallBackList[0]();
                        m_CallBackList.Remove(m_CallBackList[0]);
                        m_CallBackintervel = 1;
                    }
                }
            }
        }
        if (m_CallBackintervel > 0)
        {
            m_CallBackintervel--;
        }

        m_Ticks++;

        // 每30帧检查坐标表
        if (!SceneMgr.IsLoginScene())
        {
            if (m_Ticks % 30 == 0)
            {
                UIPoint.ErgodicPointTbl();
            }
        }

        // 每日5点预登陆
        if (PlayerData.IsLogined)
        {
            if (LoginTime != null && LoginTime.Count > 0)
            {
                // Example: a login recorded at day 12, hour 23 triggers ReStart on day 13 from
                // hour 5 on. A login at hour 3 on the same day triggers it at hour 5, and a login
                // at hour 6 never triggers it that day.
                List<int> DayHourMinSec = GlobalTools.GetDayHourMinSec(PlayerData.SystemTime);
                if (LoginTime[0] != DayHourMinSec[0])     // 日期不一样
                {
                    if (DayHourMinSec[1] >= 5)
                        ReStart();           // 重新登陆
                }
                else                                    // 日期一样
                {
                    if (DayHourMinSec[1]>=5 && LoginTime[1] < 5)
                        ReStart();           // 重新登陆
                }
            }
        }

        // 监听Escape
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("KeyCode.Escape");
            EscapeClick();
        }
    }

    // Escape
    public static void AndroidEscapeClick()
    {
        // Loads the confirm dialog's resources, then shows the quit prompt. Only the confirm
        // button has an action, which is quitting the application.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
        {
            UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("CoroutineHost", "escapeTitle"),
                                                GameData.GetLocalText("CoroutineHost", "escapeContent"),
                                                GameData.GetLocalText("CoroutineHost", "escapeConfirm"),
                                                GameData.GetLocalText("CoroutineHost", "escapeNo"),
                                                delegate()
                                                {
                                                    Application.Quit();
                                                },
                                                null);
        }
        , null));
    }

    // 点击Escape键
    private void EscapeClick()
    {
        // 副本过程中不允许点击Escape
        if (GameCourse.GetCourseObj() != null && GameCourse.GetCourseObj().IsDoingCourse() || UIManager.CheckUITop<UI_Loading>() || UIManager.CheckUITop<UI_Waiting>())
        {
            return;
        }

        // 登陆界面弹退出提示，否则调用回退
        if (UIManager.CheckUITop<UI_QQLogin>())
        {
            AndroidEscapeClick();
        }
        else
        {
            UIManager.CallEscapeFunction();
        }
    }

    // 加入队列回调函数
    public void AddCallBackToList(LoadAssetBundle_Callback callback)
    {
        m_CallBackList.Add(callback);
    }

    public void SetDoCallBack(bool isDo)
    {
        m_IsDoCallBack = isDo;
    }

    void OnDestroy()
    {
        ResourceMgr.ResetLoadAssetCorNum();
        HttpBase.WorkFlag = false;
    }

    // 重新登陆
    void ReStart()
    {
        if (m_CheckedFlag)
        {
            return;
        }
        m_CheckedFlag = true;

        // 清空登陆记录
        LoginTime.Clear();
        Relogin(GameData.GetLocalText("CoroutineHost", "ReStart_1"), GameData.GetLocalText("CoroutineHost", "ReStart_2"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"));
    }

    /// <summary>
    /// The interrupt flag is set as soon as the load is started and is cleared only by the dialog's
    /// single button, which then switches to the login scene. The panel depth is raised by 902
    /// above the value SetDepth assigns.
    /// </summary>
    public static void Relogin(string title, string content, string button)
    {
        // 5:00强制重新登陆（防止外挂购买等）
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate()
        {
            UI_ConfirmDialogModel2 script = UIManager.GetConfirmDialogModel2();
            UICommon.SetGameObjToCurtain(script.gameObject);
            UIManager.SetDepth(script.gameObject);
            script.GetComponent<UIPanel>().depth += 902;
            script.DiffHandle();
            script.InitUIWithOneButton(title, content, button, false, delegate()
            {
                SceneMgr.s_InterruptFlag = false;
                SceneMgr.SwitchToLogin();
            });
        }
        , null));

        SceneMgr.s_InterruptFlag = true;
    }

    public static void DataErrForceRelogin()
    {
        // 提示
        Relogin(GameData.GetLocalText("UI_HeroSkill", "DataError"), GameData.GetLocalText("UI_HeroSkill", "DataErrorContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"));
    }
}
