// Attach point index on a hero model (BattleTest_ActionManager); numbered in order of first use.
public enum PointTypeEnum
{
	SuperSkillPoint = 0,
	MainPoint,
}
