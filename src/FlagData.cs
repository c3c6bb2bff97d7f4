// Player flag index (PlayerData.GetFlagValue), after the ones GameFlags and FlagDefine name.
public enum FlagData
{
	FLAG_REC_NEWER_IN_BATTLE_END = 45,
}
