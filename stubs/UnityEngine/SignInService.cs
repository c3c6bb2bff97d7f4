// Stand-in for the device's sign-in service: the app's Java class com.melrivik.hero.sdk.GameSDK, which the game
// reaches through AndroidJavaClass. It signs in one local account ($GAME_USER_ID, else "local") without asking, and
// answers as the Java side does: with UnitySendMessage to the object that carries the SDK script ("CoroutineHost"),
// delivered on the next frame. A purchase is answered unpaid; the messenger's profile pictures come blank.
using System;
using System.Collections;

namespace UnityEngine
{
	static class SignInService
	{
		internal const string ClassName = "com.melrivik.hero.sdk.GameSDK";
		const string Receiver = "CoroutineHost";
		static bool s_MsgBlock;

		internal static void CallStatic(string methodName)
		{
			string user = Environment.GetEnvironmentVariable("GAME_USER_ID");
			if (string.IsNullOrEmpty(user)) user = "local";
			switch (methodName)
			{
				// "result client_id blockState id accessToken refreshToken appkey"
				case "login": UnitySendMessage("nativeLoginCallback", "0 " + user + " " + (s_MsgBlock ? "true" : "false") + " " + user + " token-" + user + " token-" + user + " local"); break;
				case "logout": UnitySendMessage("nativeLogoutCallback", "0"); break;
				case "unlink": UnitySendMessage("nativeUnlinkCallback", "0"); break;
				// no messenger profile: "1"
				case "getSelfProfile": UnitySendMessage("nativeTalkProfile", "1"); break;
				case "msgBlock": s_MsgBlock = !s_MsgBlock; UnitySendMessage("nativeMessageBlock", s_MsgBlock ? "true" : "false"); break;
				// "code order": not paid
				case "pay": UnitySendMessage("nativePayCallback", "1 0"); break;
			}
		}

		// the messenger's profile pictures, which the share screen (UI_ShareFriendSelect) loads from the service's picture
		// host: a plain stand-in answer, a blank picture
		internal static bool IsPicture(string url) => url.StartsWith("http://thumbs.example/");

		static void UnitySendMessage(string methodName, string message)
		{
			GameObject go = GameObject.Find(Receiver);
			MonoBehaviour[] scripts = go == null ? new MonoBehaviour[0] : go.GetComponents<MonoBehaviour>();
			if (scripts.Length == 0) { Debug.LogError("UnitySendMessage: no object " + Receiver); return; }
			scripts[0].StartCoroutine(Deliver(go, methodName, message));
		}
		static IEnumerator Deliver(GameObject go, string methodName, string message)
		{
			yield return null;
			go.SendMessage(methodName, message, SendMessageOptions.RequireReceiver);
		}
	}
}
