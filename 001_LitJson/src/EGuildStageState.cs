// State of a guild stage (stage_state): below opened means not opened, as UI_GuildBattle compares it.
public enum EGuildStageState
{
	eGS_OPENED = 1,
}
