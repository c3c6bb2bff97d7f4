using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// The device values the requests carry, the role played and the outside links. Stand-in for the phone's device and
/// sign-in plugin: the values are this machine's (a PC has no IMEI or advertising id, so those are empty).
/// </summary>
public class GameInfo
{
    public static string RoleID = string.Empty;

    public static string OS { get { return SystemInfo.operatingSystem; } }
    public static string _OsVersion { get { return SystemInfo.operatingSystem; } }
    public static string _PhoneType { get { return SystemInfo.deviceModel; } }
    public static string _DeviceID { get { return System.Environment.MachineName; } }
    public static string _IMEI { get { return string.Empty; } }
    public static string _IDFA { get { return string.Empty; } }

    public static string MacAddr
    {
        get
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.GetPhysicalAddress().GetAddressBytes().Length > 0)
                {
                    return ni.GetPhysicalAddress().ToString();
                }
            }
            return string.Empty;
        }
    }

    // The "key" cookie sent beside the login token. How the sign-in plugin derives it from the token is not in
    // the code; this stand-in sends the token itself.
    public static string GetLoginParam(string token)
    {
        return token;
    }

    public static void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
