/// <summary>
/// Field-only PvP records. NTM_Target describes one opponent. PELVATIA_PvpTargetList returns a
/// target array and a top array of them, alongside the player's Rank, TopRank, worship count and a
/// long PvPCD. The worship and war report replies carry rt and err.
/// </summary>
public class NTM_Target
{
    public int Leader;
    public string Name;
    public int WeaponStar;
    public int Rank;
    //膜拜的次数
    public int WorshipCount;
    public int Pid;
    //技能组服务器预留字段
    public int SkillBadge;
    public int SkillBadgeRare;
}
//发送对战列表(20人) 
public class PELVATIA_PvpTargetList
{
    public int rt;
    public string err;      //错误返回字符
    public int Rank;        //挑战者的当前排名
    public int TopRank;     //PVP排名
    public int WorshipCount;
    public long PvPCD;
    public NTM_Target[] TargetList;
    public NTM_Target[] Top10List;
}

//膜拜
public class PELVATIA_Worship
{
    public int rt;
    public string err;
    public int CurPvEPower;
    public NTM_ItemChange ItemChange;
}

//PVP战报
public class PELVATIA_WarReport
{
    public int rt;
    public string err;
    public NTM_PvpBattleResult[] WarReports;
}
