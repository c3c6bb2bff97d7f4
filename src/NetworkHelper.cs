/// <summary>
/// Stand-in for the device plugin that reports the network type: this machine has no mobile data, so it is on wifi.
/// </summary>
public class NetworkHelper
{
    public static bool PluginIsWifi()
    {
        return true;
    }
}
