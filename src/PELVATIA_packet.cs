/*
 * Plain data shapes with only public fields and no methods, so each class just carries values, and
 * several nest other message types as fields.
 */
using System.Collections.Generic;

public class PELVATIA_Target
{
	public string Name;
	public int Leader;
	public int Weapon;
	public int SkillBadge;
	public int Lv;
}

public class PELVATIA_ExpeditonInfo
{
	public int rt;
	public int Schedule;
	public int LockPos;
	/// <summary>
	/// Target is a class reference, so it stays null until a PELVATIA_Target is assigned.
	/// </summary>
	public PELVATIA_Target Target;
}

public class PELVATIA_ExpeditionRequest
{
	public int rt;
	public int Leader;
	public NTM_LineUp[] Lineup;
}

//친한 교관과 증표 교체
public class PELVATIA_MeltBadge
{
	public int rt;
	public string err;
	public NTM_ItemChange ItemChange;
}

//행운의 닌코 삼색힘 요청
public class PELVATIA_LuckeyCat
{
	public int rt;
	public string err;
	public NTM_ItemChange ItemChange;
	public int Diamond;
	public NTM_FortuneInfos[] FortuneInfos;
}

//공지 알림
public class PELVATIA_LuckeyCatNotice
{
	public int rt;
	public string err;
	public NTM_FortuneInfos[] FortuneInfos;
}

/// <summary>
/// Shared by PELVATIA_LuckeyCat and PELVATIA_LuckeyCatNotice as array elements, each pairing a name
/// with a diamond count.
/// </summary>
public class NTM_FortuneInfos
{
	public string name;
	public int diamond;
}

//위탁 시간 단축
public class PELVATIA_UnLockEntrust
{
	public int rt;
	public string err;
	public NTM_ItemChange ItemChange;
	public PELVATIA_Consignation Entrust;
}

public class PELVATIA_KKFriendGameInfo
{
	public int rt;
	public KKFriendGameInfo[] UserInfos;
}

public class PELVATIA_InviteFriendReward
{
	public int rt;
	public string err;
	public NTM_ItemChange ItemChange;
}

public class GuildNotice
{
	public int dbIndex;
	public long logTime;
	public int logType;
	public string[] logContent;
}

public class PELVATIA_GuildNoticeList
{
	public int rt;
	/// <summary>
	/// Unlike the arrays elsewhere, this is a List, so entries can be added after creation; it is
	/// null until assigned.
	/// </summary>
	public List<GuildNotice> LogNotice;
}
