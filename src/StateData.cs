//MatchInfo_Display_Mode 显示类型(1胜率 2出场次数 3伤害 4承伤 5总PVP胜场 6总PVPD胜场 7总MOBA胜场 8总MOBAD胜场)
public enum MatchInfo_Display_Mode
{
    Win_Rate = 1,
    Appearance_Count = 2,
    Damage = 3,
    BearDamage = 4,
    TatalPVP = 5,
    TatalPVPD = 6,
    TatalMOBA = 7,
    TatalMOBAD = 8,
}

/// <summary>
/// Static badge counters and free-draw data shared across the app. InitData restores the same
/// defaults as the field initializers, so a changed default must be edited in both places.
/// </summary>
public class StateData
{
    /// <summary>
    /// 好友请求，申请列表的小图标。
    /// </summary>
    public static int ApplyFriend = 0;

    /// <summary>
    /// 领取体力，好友列表上的小图标。
    /// </summary>
    public static int GetFriendPVEPower = 0;

    /// <summary>
    /// 新邮件，邮箱按钮上的小图标。
    /// </summary>
    public static int NewMail = 0;

    /// <summary>
    /// 命石多抽方案的的免费倒计时
    /// </summary>
    public static long[] NextFreeTime;

    /// <summary>
    /// 命石免费次数
    /// </summary>
    public static int FreeTimes = 5;

	/// <summary>
	/// 初始数据
	/// </summary>
    public static void InitData ()
    {
        ApplyFriend = 0;
        GetFriendPVEPower = 0;
        NewMail = 0;
		FreeTimes = 5;
        // NextFreeTime is null after load and after InitData, so it must be assigned before it is
        // indexed.
        NextFreeTime = null;
    }
}
