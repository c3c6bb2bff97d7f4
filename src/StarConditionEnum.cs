// Tower star goals (first field of tbl GetStar2/GetStar3), numbered as the cases of BattleMain.CheckStarCondition handle them.
public enum StarConditionEnum
{
	KILL_TARGET = 2,
	ADD_SPECIFIED_BUFF = 3,
	SKILL_COMBO = 6,
	DAMAGE = 8,
	SINGLE_KILL = 10,
	KILL = 11,
	MULTI_PYH_KILL = 12,
	MULTI_MAGIC_KILL = 13,
}
