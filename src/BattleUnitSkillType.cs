// Skill kinds of tbl_SkillInfo.SkillType as the battle skill buttons read them (SkillType values).
public enum BattleUnitSkillType
{
	COMMON_ATTACK = (int)SkillType.SKILL_TYPE_NORMAL,
	TEAM_ATTACK = (int)SkillType.SKILL_TYPE_SUPER,
	CHASE_SKILL = (int)SkillType.SKILL_TYPE_FOLLOWUP,
	COMBO_SKILL = (int)SkillType.SKILL_TYPE_TRIGGER,
	BACK_ATTACK = (int)SkillType.SKILL_TYPE_FIGHTBACK,
}
