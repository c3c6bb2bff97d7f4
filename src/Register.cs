/// <summary>
/// Field-only login records. The login reply carries user details and server IDs, and the server
/// list reply pairs NTM_Server entries with an NTM_LoginInfo ip and port.
/// </summary>
public class PELVATIA_Login
{
    public int rt;
    public int uid;
    public string uname;
    public int lastserverid;
    public int[] roleserverid;
    public string err;      //错误返回字符
    public string ip;
}

public class PELVATIA_Register
{
    public int rt;
    public string err;      //错误返回字符
}

public class NTM_LoginInfo
{
    public string ip;
    public int port;
}

public class PELVATIA_ServerList
{
    public int rt;
    public NTM_Server[] serverlist;
    public NTM_LoginInfo loginaddr;
};
