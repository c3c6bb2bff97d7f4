/// <summary>
/// Login信息类
/// </summary>
public class LoginInfo
{
    /// <summary>
    /// Most fields start as empty strings rather than null.
    /// </summary>
    public string channelUserID = string.Empty;
    public string selfChannel = string.Empty;
    /// <summary>
    /// The channel defaults to "kk" instead of empty.
    /// </summary>
    public string channel = "kk";
    public string appChannel = string.Empty;
    public string session = string.Empty;
    public string openId = string.Empty;
    public string openKey = string.Empty;
    public string pf = string.Empty;
    public string pfKey = string.Empty;
    public string payToken = string.Empty;
    public string username = string.Empty;
    /// <summary>
    /// The password starts with a fixed non-empty default, unlike the other credential fields.
    /// </summary>
    public string password = "123456";
    public string client_id = string.Empty;
    /// <summary>
    /// 版本号
    /// </summary>
    public string sdkver = string.Empty;
}
