// Extended flag indexes (PlayerData.GetFlagValueEx, bits 0-63 of FlagValueEx): a bit that no other caller uses.
public static class PlayerFlagEx
{
	public const int Hand_BuyCannon_Guide = 59;
}
