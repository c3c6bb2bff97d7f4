// Skill limit kind of tbl_SkillInfo.SkillLimit; numbered in order of first use, 0 for none.
public enum SkillLimitEnum
{
	CRIT = 1,
	KILL,
}
