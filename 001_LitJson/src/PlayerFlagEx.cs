// Extended flag indexes (PlayerData.GetFlagValueEx), after the highest one GameFlagExs names.
public static class PlayerFlagEx
{
	public const int Hand_BuyCannon_Guide = 64;
}
