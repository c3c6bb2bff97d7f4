/*
 * Bridges the game to a native Android SDK class through one static AndroidJavaClass handle.
 * Static methods forward login, logout, pay, purchase consumption and friend requests to Java, and
 * the public instance methods taking one string are the return path Java calls with results.
 * Login, pay and exit delegates are stored in static fields before the native call, and the
 * matching callback reads them; pay and exit are cleared after one use. JSON replies about friends
 * and profiles are parsed into PlayerData, and a pending purchase is confirmed with the game
 * server before googleconsume asks Java to consume it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;


public class GoogleWrapper
{
    /// <summary>
    /// Level thresholds from 5 to 80 mapped to achievement ID strings; the gaps widen from 5 to 10
    /// after level 20.
    /// </summary>
    static Dictionary<int, string> s_AchievementLevel = new Dictionary<int, string>
    {
        { 5,  "ACHIEVEMENT_ID_LEVEL_5" },
        { 10, "ACHIEVEMENT_ID_LEVEL_10" },
        { 15, "ACHIEVEMENT_ID_LEVEL_15" },
        { 20, "ACHIEVEMENT_ID_LEVEL_20" },
        { 30, "ACHIEVEMENT_ID_LEVEL_30" },
        { 40, "ACHIEVEMENT_ID_LEVEL_40" },
        { 50, "ACHIEVEMENT_ID_LEVEL_50" },
        { 60, "ACHIEVEMENT_ID_LEVEL_60" },
        { 70, "ACHIEVEMENT_ID_LEVEL_70" },
        { 80, "ACHIEVEMENT_ID_LEVEL_80" },
    };

    static string s_LeaderboardsDefault = "LEADERBOARD_ID_DEFAULT";

    public static void ShowAchievement()
    {
    }

    public static void UnlockLevelAchievement(int level)
    {
    }

    public static void ShowLeaderboards(string leaderboardID = "")
    {
    }

    public static void SubmitScoreLeaderboards(int score, string leaderboardID = "")
    {
        Debug.LogError("SubmitScoreLeaderboards: " + score);
    }
}

public class SDKScript : MonoBehaviour {

	/// <summary>
	/// Callbacks live in static fields so that static registration methods and instance callback
	/// methods share them.
	/// </summary>
	private static CommonDelegate logoutCB;
	private static CommonDelegate exitCB;
	private static LoginResultDelegate loginCB;
	private static PayResultDelegate payCB;

	private static string JAVA_CLASS = "com.melrivik.hero.sdk.GameSDK";
	/// <summary>
	/// Created once in Start and shared by every static call, so these calls need a Start to have
	/// run on a device first.
	/// </summary>
	private static AndroidJavaClass agent;
    public static string s_HttpReceiver = string.Empty;

    /// <summary>
    /// Set by SendInviteMsg and cleared by nativeInviteFriend, so it is true only while an invite
    /// reply is pending.
    /// </summary>
    public static bool s_WaitKakaoInviteCallback = false;

	void Start () {	
        Debug.Log("Start....");
		// No Java class is created in the OSX or Windows editor, so agent stays null there.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			if (agent == null)
                agent = new AndroidJavaClass(JAVA_CLASS);
		}
	}

	void OnDestroy() {
        Debug.Log("Destroy....");
		// Only the callbacks are cleared; agent stays in its static field for the next instance to
		// reuse.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
			loginCB = null;
			logoutCB = null;
			exitCB = null;
			payCB = null;
		}
	}

	public static void init(){
		agent.CallStatic("init");
	}

	public static void setLogoutListener(CommonDelegate callback) {
		logoutCB = callback;

	}
	
	public static void setLoginListener(LoginResultDelegate callback) {
		loginCB = callback;
	}
	
	public static void login() {
        Debug.Log("login platform....google");
		agent.CallStatic("login");
	}
	
	public static void logout() {
        Debug.Log("logout....");
        agent.CallStatic("logout");
        // Resets the stored "Looked" value of UI_UserTreaty to "0" on each logout.
        GameSetting.SetValueCommon("UI_UserTreaty", "Looked", "0", true);
        Debug.Log("UI_UserTreaty Looked: " + GameSetting.GetValueCommon("UI_UserTreaty", "Looked"));
	}
	
	public static void unlink() {
        // Non-talk users have no native unlink step, so the server logout in nativeUnlinkCallback
        // is called directly with "0", using the SDKScript component on the coroutine host.
        if (PlayerData.KaKaoTalkProfile.isKaKaoTalkUser)
        {
            agent.CallStatic("unlink");
        }
        else
        {
            var h = UIManager.GetCoroutineHost().GetComponent<SDKScript>();
            h.nativeUnlinkCallback("0");
        }
	}
	
	public static void pay(int number, float amount, string Pid, string Pname,string RoleId,string RoleName,string ServerId,string cp,PayResultDelegate callback){
        Debug.Log("pay...." + Pid);
		// Stored before the native call so that nativePayCallback can find it when Java replies.
		payCB = callback;
		agent.CallStatic("pay",number, amount, Pid, Pname, RoleId, RoleName, ServerId, cp);
	}
	
	public static void exit(CommonDelegate callback) {
        Debug.Log("exit....");
        // Only stores the callback; it runs when nativeExitCallback arrives.
        exitCB = callback;
    }
	
	public static void openUserCenter(){
        Debug.Log("openUserCenter....");
	}

    public static void openBBS()
    {
        Debug.Log("openBBS....");
    }

	public static void createRoleStat(string RoleId, string RoleName,string RoleLevel,string ServerId,string ServerName) {
        Debug.Log("createRoleStat....");
	}
	
	public static void enterGameStat(string RoleId, string RoleName,string RoleLevel,string ServerId,string ServerName) {
        Debug.Log("enterGameStat....");
	}

	public void nativeLoginCallback(string msg) {
		Debug.Log("nativeLoginCallback....");
        // "1" calls loginCB with code 1 and empty strings. Any other reply must split on spaces
        // into exactly 7 tokens; token 0 is skipped and tokens 1 to 6 go out with code 0. Anything
        // else is dropped.
        if (msg.Equals("1"))
        {
            loginCB(1, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        else
        {
            if (!msg.Contains(" "))
                return;
            string[] msgs = msg.Split(' ');
            if (msgs.Length != 7)
                return;
            if (loginCB != null)
                loginCB(0, msgs[1], msgs[2], msgs[3], msgs[4], msgs[5], msgs[6]);
        }
	}

    public static void ShowGCMMessage(bool show)
    {
        string msg = "open";
        // Maps true to "open" and false to "close" for the native OnGcmShow call.
        if (!show)
        {
            msg = "close";
        }
        agent.CallStatic("OnGcmShow", msg);
    }

	public void nativeLogoutCallback(string msg) {
        // Any reply from the native logout ends the app, whatever msg holds.
        Application.Quit();
	}
	
	public void nativeExitCallback(string msg) {
		Debug.Log("nativeExitCallback....");	
        if (exitCB != null)
        {
            exitCB();
            // Cleared after one call, so a repeated native reply does not run the exit callback
            // twice.
            exitCB = null;
        }
    }

    public void nativeMsgReceive(string msg) {
        s_HttpReceiver = msg;
    }

    public void nativeNeedConsumeCallback(string msg)
    {
        Debug.Log("nativeNeedConsumeCallback....");
        if (msg == null)
            return;
        // Expects "id payload" with exactly one space, so a payload that itself contains a space
        // is dropped. An id of 0 stops here before any server call.
        if (!msg.Contains(" "))
            return;
        string[] msgs = msg.Split(' ');
        if (msgs.Length != 2)
            return;

        int nID = int.Parse(msgs[0]);
        if (nID==0)
        {
            Debug.Log("nativeNeedConsumeCallback....ID == 0");
            return;
        }

        var cmd = HttpCmd.CmdGooglePurchase(msgs[1]);

        Debug.Log("nativeNeedConsumeCallback: " + msg);
        // The purchase payload goes to the server first. Only a result of 0 or 101 leads to
        // googleconsume, so on any other result or a failed request the purchase stays unconsumed.
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("Recharge: " + strJson);
            if (ret == HttpResult.Success)
            {
                var strRet = GameJson.ToObject<PELVATIA_Recharge>(strJson);

                // Result 0 applies the reward state. Recharge times, flag 39, VIP level, recharge
                // total and item changes are updated before the table lookup, so they apply even
                // when the recharge row is missing.
                if (strRet.rt == 0)
                {
                    UI_LuxuryReward.m_RechargeTimes = strRet.SignRechargeTimes;
                    PlayerData.SetFlagValueEx(39, true);
                    if (UI_LuxuryReward.m_Luxurystate)
                    {
                        UIManager.GetLuxuryReward().UpDateView();
                    }
                    if (PlayerData.VipLevel != strRet.Viplv)
                    {
                        // Fires one event per VIP level gained, with an id of 130000 plus that
                        // level. For example, going from level 2 to 4 sends 130003 and then
                        // 130004.
                        for (int i = PlayerData.VipLevel; i < strRet.Viplv; i++)
                        {
                            int ddd = i + 1;
                            TalkingGameHelper.OnEvent(string.Format("{0}-成为{1}级VIP", 130000 + ddd, ddd), "type");
                        }
                    }

                    PlayerData.FlagValueEx = strRet.FlagValueEx;
                    PlayerData.RechargeEventFlagSet(strRet.Sum);
                    PlayerData.VipLevel = strRet.Viplv;
                    PlayerData.RechargeMoney = strRet.TotalRecharge;

                    PlayerData.UpdateItemChange(strRet.ItemChange, strJson);


                    // If this row is missing, the method returns early and googleconsume is never
                    // called.
                    var tbl = GameData.GetRechargeByID(nID);
                    if (tbl == null)
                    {
                        Debug.Log("tbl_Recharge == null");
                        return;
                    }
                    // Type 2 rows set a purchase limit that expires Times days later, measured in
                    // milliseconds. Casting Times to long first keeps the product from overflowing
                    // int; 30 days is 2,592,000,000 ms.
                    if (tbl.Type == 2)
                    {
                        if (PlayerData.RechargeLimit.ContainsKey(tbl.ID.ToString()))
                        {
                            long time = (long)PlayerData.RechargeLimit[tbl.ID.ToString()];
                            // While the old limit is still in the future, the new days extend it.
                            // Once it has passed, they count from the current SystemTime.
                            if (time > PlayerData.SystemTime)
                            {
                                PlayerData.RechargeLimit[tbl.ID.ToString()] = time + ((long)tbl.Times) * 3600 * 24 * 1000;
                            }
                            else
                            {
                                PlayerData.RechargeLimit[tbl.ID.ToString()] = PlayerData.SystemTime + ((long)tbl.Times) * 3600 * 24 * 1000;
                            }
                        }
                        else
                        {
                            PlayerData.RechargeLimit.Add(tbl.ID.ToString(), (long)PlayerData.SystemTime + ((long)tbl.Times) * 3600 * 24 * 1000);
                        }
                    }
                    googleconsume();
                }
                else if (strRet.rt == 101)
                {
                    googleconsume();
                }
            }
        }, 0, 6f, true));
    }


	public void nativePayCallback(string msg) {
        Debug.Log("nativePayCallback....");
        if (!msg.Contains(" "))
            return;
        string[] msgs = msg.Split(' ');
        // The reply must be "code order" with exactly two tokens. The callback runs once and is
        // then cleared.
        if (msgs.Length != 2)
            return;
        if (payCB != null)
        {
            payCB(int.Parse(msgs[0]), msgs[1]);
            payCB = null;
        }
	}

	public static void googleconsume()
	{
		agent.CallStatic("OnConsume","o");
	}

	public static void checkpurhase()
	{
		agent.CallStatic ("OnCheckPurchase","o");
	}

    public static void ClientService(string pID, string uID, string serverID)
    {
        agent.CallStatic("ClientService", pID, uID, serverID);
    }

    public static void SendMsgToFriends(string[] uuids)
    {
        // Joins the uuids with commas and puts none after the last one. For example, {"a","b","c"}
        // gives "a,b,c", and an empty array sends an empty string.
        string msg = string.Empty;
        Debug.Log("SendMsgToFriends msg: " + msg);
        for (int i = 0; i < uuids.Length; i++)
        {
            Debug.Log("SendMsgToFriends uuids: " + uuids[i]);
            msg += uuids[i];
            Debug.Log("SendMsgToFriends msg: " + msg);
            if (i < uuids.Length - 1)
                msg += ",";
        }
        Debug.Log("SendMsgToFriends: " + msg);
        agent.CallStatic("sendMsgToFriends", msg);
    }

    public static void GetSelfProfile()
    {
        agent.CallStatic("getSelfProfile");
    }

    public static void GetRegisteredFriend()
    {
        agent.CallStatic("getRegisteredFriend");
    }

    public static void GetInvitableFriends()
    {
        agent.CallStatic("getInvitableFriends");
    }

    public static void SendInviteMsg(string uuid)
    {
        // Marked before the native call and cleared in nativeInviteFriend.
        s_WaitKakaoInviteCallback = true;
        agent.CallStatic("inviteFriend", uuid);
    }

    public static void ShareToFriends(byte[] pic, string[] friends)
    {
        agent.CallStatic("shareToFriends", pic, friends);
    }

    public static void MsgBlock()
    {
        agent.CallStatic("msgBlock");
    }

    //Android Call Back
    public void nativeGetRegisteredFriendCallback(string msg)
    {
        PlayerData.RegisteredFriends = GameJson.ToObject<KK_FriendInfoArr>(msg);
        Debug.Log("nativeGetRegisteredFriendCallback" + msg);
    }

    public void nativeSendImageMessageCallback(string msg)
    {
        Debug.Log("send image success");
    }

    public void nativeInvitableFriendsCallback(string msg)
    {
        PlayerData.InvitedableFriends = GameJson.ToObject<KK_FriendInfoArr>(msg);
        Debug.Log("nativeInvitableFriendsCallback" + msg);
    }

    public void nativeInviteFriend(string msg)
    {
        // The reply is passed to the invite UI only if it is open, but the waiting flag is cleared
        // either way.
        if (UIManager.UIExist<UI_InviteKKFriend>())
        {
            UIManager.FindUI<UI_InviteKKFriend>().SetInviteFriendMsg(msg);
        }
        s_WaitKakaoInviteCallback = false;
        Debug.Log("nativeInviteFriend" + msg);
    }

    public void nativeTalkProfile(string msg)
    {
        // "1" marks the player as not a talk user. Any other reply is parsed as a profile, which
        // replaces the old object, so the flag is set on the new one. Both friend lists are also
        // requested.
        if (msg == "1")
        {
            PlayerData.KaKaoTalkProfile.isKaKaoTalkUser = false;
        }
        else
        {
            PlayerData.KaKaoTalkProfile  = GameJson.ToObject<KKKaKaoTalkProfile>(msg);
            GetRegisteredFriend();
            GetInvitableFriends();
            PlayerData.KaKaoTalkProfile.isKaKaoTalkUser = true;
        }
        Debug.Log("nativeTalkProfile" + msg);
    }

    public void nativeMessageBlock(string msg)
    {
        Debug.Log("nativeMessageBlock: " + msg);
        // Stored first, so a settings UI opened later can read it even when none is open now.
        PlayerData.KKMsgBlock = msg;
        var ui = UIManager.FindUI<UI_GameSetting>();
        if (ui != null)
        {
            ui.SetMsgBlock();
        }
    }

    public void nativeUnlinkCallback(string msg)
    {
        // Logs out of the server with the player's tokens, then sends the game logout. The app
        // quits only when both requests succeed; a failure leaves it running. The captured cmd is
        // reused for the second request.
        HttpCmd cmd = HttpCmd.CmdLogout(PlayerData.UID, PlayerData.AccessToken, PlayerData.RefreshToken, PlayerData.Appkey);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("Login: " + strJson);
            if (ret == HttpResult.Success)
            {
                //logout game
                cmd = HttpCmd.CmdGameLogout();
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult _ret, string _strJson) =>
                {
                    Debug.Log("CmdGameLogout: " + _strJson);
                    if (_ret == HttpResult.Success)
                    {
                        Application.Quit();
                    }
                }, 0, 6f, true));
            }
        }, 0, 6f, true));
    }



    public delegate void CommonDelegate();

    public delegate void LoginResultDelegate(int success, string serviceUserId, string blockState, string id, string accessToken, string refreshToken, string appkey);

    public delegate void PayResultDelegate(int success, string order);

}
