/*
 * Keeps the mail list, the plunder mail list, their last fetch times and a plunder parameter
 * lookup as static state; InitData resets them to the values they start with.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailsData {
    public static List<PELVATIA_MailInfo> m_MailList = null;
    public static float              m_LastGetMailListTime = 0.0f;

    public static List<PELVATIA_MailInfo> m_PlunderMailList = null;
    public static float              m_LastGetPlunderMailListTime = 0.0f;
    public static Dictionary<int, string> m_PlunderParamInfoDic = new Dictionary<int, string>();

    public static void InitData() {
        m_MailList = null;   
        m_LastGetMailListTime = 0.0f;

        m_PlunderMailList = null;
        m_LastGetPlunderMailListTime = 0.0f;
        m_PlunderParamInfoDic = new Dictionary<int, string>();
    }

}
