/*
 * Field-only configuration records in which every field is a string, apart from the server entry's
 * int I. That includes times, prices, priorities and flags, so callers must parse them before
 * numeric use. PELVATIA_LocoServerInfo bundles one config record with arrays of server and ad
 * entries.
 */
using UnityEngine;

//客户端请求的服务器数据
public class NTM_GameConfigInfo
{
    public string GameId;
    public string GameName;
    public string PatchUrl;
    public string UpdateUrl;
    public string ShareUrl;
    public string IsAuth;
    public string PlayerInfoUrl;
    public string ChatUrl;
	public string CommunityUrl;
    public string NoticeUrl;
    public string ConfigUrl;
    /// <summary>
    /// Held as a string, so it needs parsing before any numeric comparison.
    /// </summary>
    public string ServerMaxIndex;
}

public class NTM_GameServerInfo
{
    public int I;
    public string D; 
    public string A;
    public string N; 
    public string P;
    public string T;
	public string S;
    public string B;
}

public class NTM_GameAdInfo
{
    public string StartTime;
    public string EndTime;
    public string Timing;
    public string ID;
    public string Priority;
    public string UserType;
    public string ShowType;
    public string Url;
    public string Desc;
}

public class NTM_GameExchangeInfo
{
    public string RateId;
    public string ProductId;
    public string Price;
    public string Points;
    public string Gift;
    public string GiftPoints;
    public string PriceName;
    public string Type;
    public string ServiceCode;
}

public class PELVATIA_LocoServerInfo
{
    public NTM_GameConfigInfo GameConfigInfo;
    public NTM_GameServerInfo [] GameServerInfo;
    public NTM_GameAdInfo [] GameAdInfo;
}
