// Keys of the player's flag map (PlayerData.GetFlagMapByKey); ExpeditionDrift is the first of one key per
// expedition drift bottle, after the highest key the code names (126).
public static class PlayerFlag
{
	public const int ExpeditionDrift = 127;
}
