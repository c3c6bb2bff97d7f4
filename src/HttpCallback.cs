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
    TokenInvaild,
    // Codes of a reply's rt field that single requests check by name (Success is rt 0).
    InitPlayerError = 1, //initplayer
    SameName = 1, //createguild
    AlreadyJoinGuildErr = 7, //createguild: 已加入过公会, the code that guild replies use for it
    NoDough = 1, //openguildstage: active value not enough
    LevelError = 2, //openguildstage: guild level too low
    DbError = 4 //openguildstage: the guild replies' system error code
}
