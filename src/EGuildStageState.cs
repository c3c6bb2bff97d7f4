// State of a guild stage (stage_state): 1 not opened, 2 opened (fought), 3 cleared, as UI_GuildBattle, UI_UnionBattleMap
// and StageWrapper read it; below opened means not opened.
public enum EGuildStageState
{
	eGS_OPENED = 2,
}
