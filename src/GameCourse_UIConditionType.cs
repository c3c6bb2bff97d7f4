// Screens that a UI guide condition names (GameCourse, condition UI); numbered in order of first use, 0 for none.
public enum GameCourse_UIConditionType
{
	MAINUI = 1,
	MONEY,
	COATOFARM,
	BADGE,
	HERO,
	CAMPAIGN,
	PUB,
	WORLDMAP,
	PET,
	MISSION,
	TRANSFORMATION,
	MALL,
	EXPEDITION,
	HEROATTRIBUTE,
	COMBOSKILLSET,
	EQUIPUPGRADE,
}
