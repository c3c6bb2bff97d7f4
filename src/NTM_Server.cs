using UnityEngine;

public class NTM_Server
{
    public string name;
    public string ip;
    public int port;
    /// <summary>
    /// Allowed states run from 0 to 5, as listed.
    /// </summary>
    public int state;		// status  0:Stop, 1:Maintain, 2:Run, 3:Hot, 4:New, 5:Recommend
    public int view;
    public int ServerID;
    /// <summary>
    /// 0 ranks by level, 1 ranks by login.
    /// </summary>
    public int Recommand;	// recommand type 0:level, 1:login
    public string tips;
    public int flag;  // enable or not for region
    public int datacheck;
}

public class NTM_GetAddr
{
    public string ip;
}

//Update Path
public class UpdatePath
{
    public string Rootpath;
    public string Rootfile;
}

public class NTM_UpdateInfo
{
    public UpdatePath UpdatePath;
    public string Version;
    public string FullPackagePath;
    public string SubVersion;
}
