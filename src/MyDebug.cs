/// <summary>
/// 日志类，可以统一修改是否开启日志
/// </summary>
public class MyDebug
{
    /// <summary>
    /// 是否开启日志输出，生成release版本时关闭
    /// </summary>
    public static bool IsEnable
    {
        get
        {
            return isEnable;
        }
        set
        {
            isEnable = value;
        }
    }

    /// <summary>
    /// Defaults to false, so every method below discards its message until something sets IsEnable
    /// to true.
    /// </summary>
    private static bool isEnable = false;

    #region normal log
    public static void Log(object message)
    {
        if (IsEnable)
        {
            // The "-->" prefix is added by string concatenation, so a null message logs just "-->"
            // instead of throwing.
            UnityEngine.Debug.Log("-->"+message);
        }
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (IsEnable)
        {
            // The context object is passed on so the Unity console can highlight it when this
            // entry is selected.
            UnityEngine.Debug.Log("-->" + message, context);
        }
    }

    public static void LogWarning(object message)
    {
        if (IsEnable)
        {
            UnityEngine.Debug.LogWarning("-->" + message);
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (IsEnable)
        {
            UnityEngine.Debug.LogWarning("-->" + message, context);
        }
    }

    public static void LogError(object message)
    {
        // Errors are dropped too while disabled, so failures reported only through this method
        // vanish when logging is off.
        if (IsEnable)
        {
            UnityEngine.Debug.LogError("-->" + message);
        }
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (IsEnable)
        {
            UnityEngine.Debug.LogError("-->" + message, context);
        }
    }
    #endregion
}
