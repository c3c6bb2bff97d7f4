/// <summary>
/// Field-only classes, each pairing an int rt and a string err with its payload. The payloads are
/// item changes, a refreshed entrust with power and two jagged reward tables, a first entrust list,
/// a mail parameter, missions, or town player groups. None of these classes holds logic.
/// </summary>
public class PELVATIA_Common
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_ResfreshEntrust 
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    public PELVATIA_Consignation Entrust;
    public int CurPvEPower;
    public int[][] BasicRewards;
    public int[][] ExRewards;
}

public class PELVATIA_FirstEntrusts
{
    public int rt;
    public string err;
    public PELVATIA_Consignation[] Entrusts;
}

public class PELVATIA_OpenMailInfo
{
    public int rt;
    public string err;      //错误返回字符
    public string Param;
}

public class PELVATIA_CommonQuest
{
    public int rt;
    public string err;      //错误返回字符
    public NTM_Mission[] missions;
    public int[] MissionsToAccept;
}

public class PELVATIA_CommonItem
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_SwitchTown
{
    public int rt;
    public string err;
    public NTM_OtherPlayer[][] Players;
}
