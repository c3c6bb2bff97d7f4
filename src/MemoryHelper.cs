/*
 * Static helpers that read memory figures and trigger a restart or a garbage collection through
 * the Android activity, using JNI proxies. Each Plugin method looks up the activity class, reads
 * its static m_CurrentActivity field and calls a named Java method on it. Both proxies are
 * disposed by using blocks. When either proxy is null, the float getters return 0 and the void
 * methods do nothing. The extern declarations bind to functions linked into the app itself through
 * "__Internal".
 */
using UnityEngine;
using System.Runtime.InteropServices;

 
public class MemoryHelper
{
    /// <summary>
    /// "__Internal" resolves these functions from native code that is statically linked into the
    /// player binary, not from a separate library.
    /// </summary>
    [DllImport("__Internal")]
    private static extern float GetFreeMemory();

	[DllImport ("__Internal")]
	private static extern void LogMemoryInfo();

    [DllImport("__Internal")]
    private static extern void LogMemUsage();

    [DllImport("__Internal")]
    private static extern float GetUsedMemory();

    [DllImport("__Internal")]
    private static extern float GetRealMemoryAvailable();
 
	[DllImport ("__Internal")]  
	private static extern float GetTotalFreeMemory();  
    
	public static void PluginDoRestart()
	{
		
		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  
			{  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  
					{  
						currentActivity.Call("DoRestart");  
					}
				}
			}  
		}

	}

	
	/// <summary>
	/// Returns the float from the Java method getmem_USED. A result of 0 can mean either a real
	/// zero or that the activity could not be reached.
	/// </summary>
	public static float PluginGetUsedMemory()
	{
        
		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  
			{  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  
					{  
						return currentActivity.Call<float>("getmem_USED");  
					}
				}
			}  
		}

        return 0;
	}

	/// <summary>
	/// Reads the Java method getmem_UNUSED. As with the other getters, 0 is returned when the class
	/// or current activity is null.
	/// </summary>
	public static float PluginGetFreeMemory()
	{
		
		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  {  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  {  
						return currentActivity.Call<float>("getmem_UNUSED");  
					}
				}
			}  
		}
        
        return 0;
	}

	public static void PluginLogMemoryInfo()
	{
        return;
	}

	public static void PluginLogMemUsage()
	{
        return;
	}

	public static float PluginGetRealMemoryAvailable()
	{
		
		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  
			{  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  
					{  
						return currentActivity.Call<float>("getmem_UNUSED");  
					}
				}
			}  
		}

        return 0;
	}

	public static float PluginGetTotalFreeMemory()
	{
		
		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  
			{  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  
					{  
						return currentActivity.Call<float>("getmem_UNUSED");  
					}
				}
			}  
		}
        
        return 0;
	}

	/// <summary>
	/// Collects the managed heap first, then asks the Java side to collect as well through its
	/// systemGc method.
	/// </summary>
	public static void PluginSystemGc()
	{
		System.GC.Collect();

		using(AndroidJavaClass activity = new AndroidJavaClass("com.melrivik.hero.UnityPlayerNativeActivity")) {  
			if(activity != null)  
			{  
				using(AndroidJavaObject currentActivity = activity.GetStatic<AndroidJavaObject>("m_CurrentActivity")){
					if(currentActivity != null)  
					{  
						currentActivity.Call("systemGc");  
					}
				}
			}  
		}
		
	}
}
