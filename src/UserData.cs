/// <summary>
/// Keeps a static string-keyed store of objects in memory. The typed getData overloads convert a
/// stored value with Convert and return the given default when the key is missing or the conversion
/// throws. SetUserData writes player flags through PlayerData, and UserKey names one of those flag
/// indexes.
/// </summary>
public class UserData {
	// Player flag indexes (SetUserData, PlayerData.GetFlagValue), after PlayerData.EN_Flag
	public static class UserKey {
		public const int HeroRareUp = 47;
	}

	static System.Collections.Generic.Dictionary<string, object> mDicData=new System.Collections.Generic.Dictionary<string, object>();
	
	public static void removeData(string key) {
		if (mDicData.ContainsKey(key)) {
			mDicData.Remove(key);
		}
	}
	
	/// <summary>
	/// Adds the key or overwrites its value, so a duplicate key never throws.
	/// </summary>
	public static void setData(string key, object obj)  {
		if (mDicData.ContainsKey(key)) {
			mDicData[key]=obj;
		} else {
			mDicData.Add(key, obj);
		}
	}
	
	public static object getData(string key, object defObj=null)  {
		if (mDicData.ContainsKey(key)) {
			return mDicData[key];
		}
		
		return defObj;
	}
	
	/// <summary>
	/// The default argument's type picks the overload: getData("k", 5) converts to int, and a
	/// stored "x" gives back 5.
	/// </summary>
	public static int getData(string key, int defInt=0) {
		if (mDicData.ContainsKey(key)) {
			try
			{
			    return System.Convert.ToInt32(mDicData[key]);
			}
			catch
			{
			    return defInt;
			}
		}
		return defInt;
	}
	
	public static char getData(string key, char defChar=' ') {
		if (mDicData.ContainsKey(key)) {
			try
			{
			    return System.Convert.ToChar(mDicData[key]);
			}
			catch
			{
			    return defChar;
			}
		}
		return defChar;
	}
	
	public static bool getData(string key, bool defBool=false) {
		if (mDicData.ContainsKey(key)) {
			try
			{
			    return  System.Convert.ToBoolean(mDicData[key]);
			}
			catch
			{
			    return defBool;
			}
		}
		return defBool;
	}
	
	public static string getData(string key, string defStr=null) {
		if (mDicData.ContainsKey(key)) {
			try
			{
			    return  System.Convert.ToString(mDicData[key]);
			}
			catch
			{
			    return defStr;
			}
		}
		return defStr;
	}

    public static void SetUserData(int flag, bool setFlag = true)
    {
        // When setFlag is false, nothing is written.
        if (setFlag)
        {
            PlayerData.SetFlagValue(flag, true);
        }
    }
}
