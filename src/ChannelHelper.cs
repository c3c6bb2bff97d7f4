/*
 * Static bridge to Java code on Android. Each Plugin method logs its own name as a warning, wraps
 * a named Java class, reads that class's static m_CurrentActivity object and calls one instance
 * method on it with the given arguments. When that object is null the call is silently skipped,
 * and the string-returning bundle lookup then gives string.Empty. PluginGetDeviceID returns
 * string.Empty without calling Java. DeviceInfo is a separate component that draws a device-ID
 * string as an on-screen label.
 */
using UnityEngine;

public class ChannelHelper
{
    public static void PluginOnHttpSendGet(string url, string[] keys, string[] values, int timeout)
    {
        Debug.LogWarning("PluginOnHttpSendGet");

        // The using blocks dispose the Java class and activity references right after each call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   // The Java method is matched by name and by a signature built from these
                	   // argument types: string, string[], string[], int.
                	   jo.Call("HttpGetRequest", url, keys, values, timeout);
                	}
                }
            }
        }
    }
    
	public static void PluginOnHttpSendPost(string url, string[] keys, string[] values, byte[] param, int timeout)
    {
        Debug.LogWarning("PluginOnHttpSendPost");
      		 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {        
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   // Same as the GET call, with the raw byte[] body placed before the timeout.
                	   jo.Call("HttpPostRequest", url, keys, values, param, timeout);
                	}
                }
            }
        }
      		 
    }
    
	public static string PluginOnGetBundleName()
    {
        Debug.LogWarning("PluginOnGetBundleName");
        
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {        
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   // Returning from inside the using blocks still disposes both references.
                	   // The code below is reached only when the activity object is null.
                	   return jo.Call<string>("GetBundleName" );
                	}
                }
            }
        }
        
        return string.Empty;
    }

    public static void PluginOnRegister(string platformId, string roleId, string roleName, string serverId)
    {
        Debug.LogWarning("PluginOnRegister");
        
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {        
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   jo.Call("OnRegister", platformId, roleId, roleName, serverId);
                	}
                }
            }
        }
    }

    public static void PluginOnLogin(string platformId, string roleId, string roleName, string serverId)
    {
        Debug.LogWarning("PluginOnLogin");
        
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {        
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   // Login passes the same four strings as register, under a different Java
                	   // method name.
                	   jo.Call("OnLogin", platformId, roleId, roleName, serverId);
                	}
                }
            }
        }
    }

    public static void PluginOnCreateRole(string roleName)
    {
        Debug.LogWarning("PluginOnCreateRole");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity"))
        {        
            if (jc != null)
            {
                using (AndroidJavaObject jo = jc.GetStatic< AndroidJavaObject >("m_CurrentActivity"))
                {
                	if( jo != null )
                	{
                	   jo.Call("OnCreateRole", roleName);
                	}
                }
            }
        }
    }

    public static string PluginGetDeviceID()
    {
        Debug.LogWarning("PluginGetDeviceID");
        return string.Empty;
    }
}

public class DeviceInfo : MonoBehaviour {

    private string deviceID;
    private string mac;

    void Start () {
	}

    void OnGUI()
    {
        // Drawn on every OnGUI pass in a fixed 200 by 50 rectangle at (10, 130) in screen pixels.
        GUI.Label(new Rect(10, 130, 200, 50), deviceID);
    }
}
