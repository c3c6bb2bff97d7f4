/*
 * Static holder for version strings. The Version and VersionShow setters cut the value at its
 * first carriage return, so "1.04\r\n" is stored as "1.04"; a null value makes IndexOf throw. The
 * VersionShow getter appends "K" on every read without storing it, so the field holding "abc"
 * reads back as "abcK".
 */
using System;
using UnityEngine;

//版本比较器
public class VerCtrl
{
    private static string m_Date = string.Empty;
    /// <summary>
    /// 当前版本日期
    /// </summary>
    public static string Date { get { return m_Date; } set { m_Date = value; } }

    private static string m_Version = string.Empty;
    /// <summary>
    /// 当前版本号
    /// </summary>
    public static string Version
    {
        get
        { //1.04	
            return m_Version;
        }
        set
        {
            m_Version = value;

            int seq = m_Version.IndexOf("\r");
            if (seq != -1)
            {
                m_Version = m_Version.Substring(0, seq);
            }
        }
    }

    private static string m_VersionShow = string.Empty;
    /// <summary>
    /// 当前首页版本年份号
    /// </summary>
    public static string VersionShow
    {
        get
        {
            string ver = m_VersionShow;
            ver += "K";
            return ver;
        }
        set
        {
            m_VersionShow = value;

            int seq = m_VersionShow.IndexOf("\r");
            if (seq != -1)
            {
                m_VersionShow = m_VersionShow.Substring(0, seq);
            }
        }
    }
}
