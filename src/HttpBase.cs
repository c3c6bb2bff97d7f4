/*
 * Sends HTTP requests one at a time as Unity coroutines over WWW, using a static busy flag to
 * serialize them and a shared cookie store that is replayed on each request with a sequence id
 * header. SendMsg starts SendMsgA, which waits for the flag, builds headers and polls the request
 * against a timeout. On a timeout or transport error, SendMsgA hands off to ReSendMsgA, which
 * restarts SendMsgA with a longer timeout or, past the retry limit, behind a network-error dialog.
 * Successful responses refresh the cookies and are parsed for a common result code that can force
 * relogin or a delayed resend. The mission data is then passed to PlayerData and the body to the
 * callback, and a nonzero code may show a hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpBase
{
    private static string m_DebugInfo = string.Empty;
    /// <summary>
    /// Filled from SET-COOKIE response headers; only the token and JSESSIONID keys are ever stored.
    /// </summary>
    private static Dictionary<string, string> m_Cookies = new Dictionary<string, string>();
    /// <summary>
    /// Incremented only when a new request starts (seqID -1), so the first id sent is 2; retries
    /// and resends reuse the id they were given.
    /// </summary>
    private static int m_SeqID = 1;
    /// <summary>
    /// True while a request is in flight; SendMsgA spins on it, so every path that finishes a
    /// request must clear it or later sends wait indefinitely.
    /// </summary>
    private static bool m_WorkFlag = false;

    private static float m_CmdStartTime = 0.0f;
    /// <summary>
    /// Timeout ladder in seconds, indexed by retry count through GetTimeOutTime.
    /// </summary>
    private static float[] m_TimeOutTimes = {6, 15, 30, 60};
    /// <summary>
    /// Timeout of the most recent first attempt, reused when the user confirms a resend from the
    /// error dialog.
    /// </summary>
    private static float m_StartTimeOutTime = 6;
    /// <summary>
    /// Trace with defaults: attempt 0 waits 6s, retry 1 waits 15s, retry 2 waits 30s, and a failure
    /// at retryTimes 2 brings up the dialog instead of retrying.
    /// </summary>
    private static int RETRY_LIMIT = 2;

    /// <summary>
    /// Public setter lets outside code release or claim the busy flag directly.
    /// </summary>
    public static bool WorkFlag
    {
        get
        {
            return m_WorkFlag;
        }
        set
        {
            m_WorkFlag = value;
        }
    }

    public static string DebugInfo
    {
        get
        {
            return m_DebugInfo;
        }
    }

    /// <summary>
    /// After clearing, the next request is sent without a Cookie header.
    /// </summary>
    public static void ClearCookies()
    {
        m_Cookies.Clear();
    }

    /// <summary>
    /// Passes seqID -1 so a fresh id is allocated. The caller's yield covers only the first
    /// attempt's coroutine, because retries are started as separate, unawaited coroutines.
    /// </summary>
    public static IEnumerator SendMsg(HttpCmd cmd, HttpCallback callback, int retryTimes = 0, float timeOutTime = 6, bool isShowWaiting = true)
    {
        yield return UIManager.GetCoroutineHost().StartCoroutine(SendMsgA(cmd, callback, retryTimes, timeOutTime, -1, isShowWaiting));
    }

    private static string AnalyzeCmd(string cmd)
    {
        if (HttpConfig.LoginSvrUrl != null)
        {
            int index = cmd.IndexOf(HttpConfig.LoginSvrUrl);
            if (index != -1)
            {
                cmd = cmd.Substring(index + HttpConfig.LoginSvrUrl.Length);
            }
            else if (HttpConfig.GameSvrUrl != null)
            {
                index = cmd.IndexOf(HttpConfig.GameSvrUrl);
                if (index != -1)
                {
                    cmd = cmd.Substring(index + HttpConfig.GameSvrUrl.Length);
                }
            }
        }
        return cmd;
    }

    /// <summary>
    /// Clamps the index to the ladder: -1 gives 6, 1 gives 15, and 9 gives 60.
    /// </summary>
    private static float GetTimeOutTime(int index)
    {
        if (index < 0)
        {
            return m_TimeOutTimes[0];
        }
        else if (index >= m_TimeOutTimes.Length)
        {
            return m_TimeOutTimes[m_TimeOutTimes.Length - 1];
        }
        else
        {
            return m_TimeOutTimes[index];
        }
    }

    /// <summary>
    /// Called with the busy flag still set by the failed attempt.
    /// </summary>
    private static void ReSendMsgA(HttpCmd cmd, HttpCallback callback, int retryTimes, float timeOutTime, int seqID, bool isShowWaiting = true)
    {
        if (retryTimes < RETRY_LIMIT)
        {
            Debug.Log("retryTimes: " + retryTimes);
            // Cleared here so the restarted SendMsgA does not block on its own predecessor.
            m_WorkFlag = false;
            UIManager.GetCoroutineHost().StartCoroutine(SendMsgA(cmd, callback, retryTimes + 1, GetTimeOutTime(retryTimes + 1), seqID, isShowWaiting));
            return;
        }
        else
        {
            // Past the limit the flag stays set, holding back every other send until the user
            // confirms. The resend then starts over at retry 0 with the stored first timeout and
            // the same seqID.
            UI_ConfirmDialogModel2.NetError(delegate()
            {
                m_WorkFlag = false;
                UIManager.GetCoroutineHost().StartCoroutine(SendMsgA(cmd, callback, 0, m_StartTimeOutTime, seqID, isShowWaiting));
            }    );
        }
    }

    private static IEnumerator SendMsgA(HttpCmd cmd, HttpCallback callback, int retryTimes, float timeOutTime, int seqID, bool isShowWaiting = true)
    {
        // During a scene switch the request is dropped without calling the callback.
        if (SceneMgr.s_SwitchSceneFlag)
        {
            yield break;
        }

        Debug.Log("Send cmd request: " + AnalyzeCmd(cmd.url) + ", " + Time.realtimeSinceStartup);
        while (m_WorkFlag)
        {
            yield return null;
        }
        
        // Only first attempts record the start timeout, so retries cannot overwrite it.
        if (retryTimes == 0)
        {
            m_StartTimeOutTime = timeOutTime;
            m_CmdStartTime = Time.realtimeSinceStartup;
        }
        if (seqID == -1)
        {
            m_SeqID++;
            seqID = m_SeqID;
        }
        m_WorkFlag = true;
        if (isShowWaiting)
        {
            UIManager.ShowWaiting(retryTimes == 0 ? 1 : 0);
        }

        Hashtable headers = new Hashtable();
        string cookieString = string.Empty;
        // Writes only token and JSESSIONID, and a token adds a key entry derived by
        // GameInfo.GetLoginParam from its value. The order follows dictionary enumeration, as in
        // "JSESSIONID=a;token=t; key=…".
        foreach (KeyValuePair<string, string> pair in m_Cookies)
        {
            if (cookieString.Length > 0)
            {
                cookieString += ';';
            }
            if (pair.Key.Equals("token") || pair.Key.Equals("JSESSIONID"))
            {
                cookieString += pair.Key + "=" + pair.Value;
            }
            if (pair.Key.Equals("token"))
            {
                cookieString = cookieString + "; key=" + GameInfo.GetLoginParam(pair.Value);
            }
        }
        if (cookieString.Length > 0)
        {
            headers.Add("Cookie", cookieString);
        }

        bool timeOutFlag = false;
        // Retries send the same seq value, so the server can see them as one logical request.
        headers.Add("seq", seqID.ToString());
        Debug.Log("Send cmd: " + AnalyzeCmd(cmd.url) + ", seqID: " + seqID + ", " + Time.realtimeSinceStartup);
        var www = (cmd.param != null) ? new WWW(cmd.url, cmd.param.data, headers) : new WWW(cmd.url, null, headers);
        float start = Time.realtimeSinceStartup;
        
        // Polled once per frame. On timeout the waiting indicator is hidden even if it was never
        // shown, and the break stops this coroutine from touching the result.
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - start > timeOutTime)
            {
                UIManager.HideWaiting();
                timeOutFlag = true;
                ReSendMsgA(cmd, callback, retryTimes, timeOutTime, seqID, isShowWaiting);
                break;
            }
            yield return null;
        }
        
        if (!timeOutFlag)
        {
            if (isShowWaiting)
            {
                UIManager.HideWaiting();
            }

            if (www.error != null)
            {
                Debug.Log(AnalyzeCmd(cmd.url) + ": " + www.error);
                // Transport errors take the same retry path as timeouts, with the flag still set.
                ReSendMsgA(cmd, callback, retryTimes, timeOutTime, seqID, isShowWaiting);
            }
            else
            {
                // Released before the callback runs, so a request started from the callback is not
                // queued behind this one.
                m_WorkFlag = false;
                if (www.responseHeaders != null && www.responseHeaders.ContainsKey("SET-COOKIE"))
                {
                    // Spaces are removed, commas separate cookies, semicolons separate attributes,
                    // and '=' separates name from value. For example, "JSESSIONID=abc; Path=/"
                    // stores abc under JSESSIONID.
                    string[] split = www.responseHeaders["SET-COOKIE"].Replace(" ", string.Empty).Split(',');
                    for (int i = 0; i < split.Length; i++)
                    {
                        string[] split0 = split[i].Split(';');
                        for (int j = 0; j < split0.Length; j++)
                        {
                            string[] split1 = split0[j].Split('=');
                            if (split1.Length >= 2)
                            {
                                if (split1[0].Equals("token") || split1[0].Equals("JSESSIONID"))
                                {
                                    // Empty values are ignored, so the previous value is kept.
                                    if (split1[1] != string.Empty)
                                    {
                                        m_Cookies[split1[0]] = split1[1];
                                    }
                                }
                                // A JSESSIONID drops the stored token, so a token listed earlier
                                // in the same header is lost, while one listed later survives.
                                if (split1[0].Equals("JSESSIONID"))
                                {
                                    m_Cookies.Remove("token");
                                }
                            }
                        }
                    }
                }
                Debug.Log("Receive cmd: " + AnalyzeCmd(cmd.url) + ", seqID: " + seqID + ", " + Time.realtimeSinceStartup + ", " + www.text);
                // An empty body only shows a hint; the callback is not invoked.
                if (string.IsNullOrEmpty(www.text))
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("HttpBase", "NetErr"));
                }
                else
                {
                    PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(www.text);
                    if (result.rt == -1) // 用户未登陆或已过期
                    {
                        CoroutineHost.Relogin(GameData.GetLocalText("HttpBase", "Prompt"), GameData.GetLocalText("HttpBase", "NetConnectErrNeedRelogin"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"));
                    }
                    else if (result.rt == -2) // 登陆失败：账号被锁定
                    {
                        CoroutineHost.Relogin(GameData.GetLocalText("HttpBase", "Prompt"), GameData.GetLocalText("HttpBase", "AccountErr"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"));
                    }
                    else if (result.rt == -5) // 服务器正在更新资源，请稍后重试
                    {
                        // Re-claims the busy flag for the 3-second pause, then resends with the
                        // next retry count. This path bypasses ReSendMsgA, so RETRY_LIMIT does not
                        // cap it, and the callback is not called.
                        m_WorkFlag = true;
                        UIManager.ShowWaiting(retryTimes == 0 ? 1 : 0);
                        yield return new WaitForSeconds(3);

                        UIManager.HideWaiting();
                        m_WorkFlag = false;
                        UIManager.GetCoroutineHost().StartCoroutine(SendMsgA(cmd, callback, retryTimes + 1, GetTimeOutTime(retryTimes + 1), seqID, isShowWaiting));
                    }
                    else
                    {
                        // The body is parsed a second time as a mission payload, for every
                        // remaining code, including nonzero ones.
                        PELVATIA_Mission retMission = GameJson.ToObject<PELVATIA_Mission>(www.text);
                        if (retMission != null)
                        {
                            if (retMission.missions != null)
                            {
                                PlayerData.UpdateQuestsCur(retMission.missions, false);
                            }
                            if (retMission.exchangeparams != null)
                            {
                                PlayerData.UpdateExchanges(retMission.exchangeparams);
                            }
                        }

                        if (callback != null)
                        {
                            // Reports Success even when rt is nonzero, so callbacks must check rt
                            // themselves.
                            callback(HttpResult.Success, www.text);
                        }
                        
                        // The first matching route wins. The listed routes suppress the generic
                        // hint or show their own message, and any other URL falls through to the
                        // generic hint.
                        if (result.rt != 0)
                        {
                            string netPath = AnalyzeCmd(cmd.url);
                            if (result.rt == 100 && cmd.url.IndexOf("/game/recharge/recharge") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/battle/guildstagebattleresult") != -1 && result.rt == 4)
                            {
                                
                            }
                            else if (cmd.url.IndexOf("/game/friend/applyfriend") != -1 || cmd.url.IndexOf("/game/friend/searchfriend") != -1 || cmd.url.IndexOf("/game/friend/replyfriend") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/login/register") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/login/login") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/reward/poweraward") != -1)
                            {

                            }
                            else if (cmd.url.IndexOf("/game/hero/skillupgrade") != -1)
                            {

                            }
                            else if (cmd.url.IndexOf("/game/message/getmailitem") != -1)
                            {
                                if (cmd.url.IndexOf("/game/message/getmailitem") == 1)
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("HttpBase", "HaveReceive"));
                                }
                            }
                            else if (cmd.url.IndexOf("/game/battle/stagereplay") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/battle/towerseckill") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/shop/hire") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/town/setnickname") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/shop/getshopitem") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/reward/cdkeyaward") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/battle/bossbattleresult") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/startgame/newplayer") != -1)
                            {
                            }
                            else if (cmd.url.IndexOf("/game/guild") != -1)
                            {
                                // Any URL containing "/game/guild" hands the code to
                                // UI_UnionMain.ErrorTips.
                                UI_UnionMain.ErrorTips(result.rt);
                            }
                            else if (cmd.url.IndexOf("/game/startgame/initplayer") != -1)
                            {

                            }
                            else
                            {
                                // Generic hint, formatted as the stripped path, a colon and the
                                // code.
                                UI_Tips.MessageHint(null, netPath + ": " + result.rt);
                            }
                        }
                    }
                }
            }
        }
    }
}
