// Player flag indexes (PlayerData.GetFlagValue), GameFlags values where the same flag has a name there, and the
// flag-by-key store key of the VIP time-limited package buys.
public static class FlagDefine
{
	public const int VipTimelimitBuyLog_Key = 128;

	public static class Enum
	{
		public const int GetHero_Flag = (int)GameFlags.NewHero;
		public const int ShoppingGude_Flag = (int)GameFlags.ShoppingGuide;
		public const int LevelUp_Flag = 44;
		public const int Entrust_Flag = (int)GameFlags.EntrustCourse;
	}
}
