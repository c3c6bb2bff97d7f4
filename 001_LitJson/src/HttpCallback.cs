//Https请求回调

public delegate void HttpCallback(HttpResult ret, string strJson);
/// <summary>
/// ServerError is -1 and Success is 0, so NetworkErr becomes 1 and each later member follows in
/// order.
/// </summary>
public enum HttpResult
{
    ServerError = -1,
    Success = 0,
    NetworkErr,
    UserAlreadyExist, //用户已经存在了
    PwdWrong, //登入的密码不对
    TokenInvaild
}
