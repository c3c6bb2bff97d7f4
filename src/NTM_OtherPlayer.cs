public class NTM_PlayerInfo
{
    public int pid;
    public int zid;
    public string name;
    public NTM_Hero major;
    public int fightpoint;
    public int weaponstar;
}

public class NTM_PowerInfo
{
    public int CurPvEPower;
    public int MaxPvEPower;
    public int PvPPower;
    public int SkillPoint;
    /// <summary>
    /// Milliseconds since the Unix epoch; divide by 1000 for seconds.
    /// </summary>
    public long LastSkillPointUpdate; //ms since 1970/1/1 00:00:00.000
    public long LastPowerUpdate; //ms since 1970/1/1 00:00:00.000
}

// 玩家基础信息
public class NTM_BaseInfo
{
    public string Name;		// 名字
    public string Title;	// Guild
    public int Lv;			// Lv
    public int Exp;			// Exp
    public int VipLv;		// Vip等级
	public int Coin;		// 铜钱
	public int Diamond;		// 钻石
    /// <summary>
    /// Stamina and skill point counters with their last refresh times.
    /// </summary>
    public NTM_PowerInfo powerInfo;
}

// 其他玩家信息	
public class NTM_OtherPlayer
{
    public int pid;			// pid
    public string name;		// 名字
    public NTM_Hero major;	// 主角
    public int fightpoint;	// 战斗力
    public int viplv;		// Vip等级
    public int petid;		// 宠物ID
    public int exploit;		// 功勋
    public int type;		// 类型
    public int weaponstar;  // 武器星级
    public string guildname;
    public string guildicon;
}
