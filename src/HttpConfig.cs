/*
 * Holds three process-wide server URL strings in static fields behind plain get and set
 * properties. Each stays null until some caller assigns it.
 */
using UnityEngine;

public class HttpConfig
{

	private static string m_LoginSvrUrl;
	public static string LoginSvrUrl {
		get { return HttpConfig.m_LoginSvrUrl;  }
		set { HttpConfig.m_LoginSvrUrl = value; }
	}

	private static string m_GameSvrUrl;
	public static string GameSvrUrl {
		get { return HttpConfig.m_GameSvrUrl; }
		set { HttpConfig.m_GameSvrUrl = value; }
	}

	private static string m_ZoneSvrUrl;
	public static string ZoneSvrUrl {
		get { return HttpConfig.m_ZoneSvrUrl; }
		set { HttpConfig.m_ZoneSvrUrl = value; }
	}

}
