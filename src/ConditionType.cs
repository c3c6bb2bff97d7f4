// Trigger condition kinds of the guide table (tbl_GameCourse.TriggerType); numbered in order of first use, 0 left for an empty slot.
public enum ConditionType
{
	GameFlag = 1,
	Level,
	Quest,
	UI,
	HeroType,
	Stage,
	StageStarLeast,
	StageStarMost,
	GameFlagEx,
	HeroLevel,
	HeroQuality,
	HeroGetOrLose,
}
