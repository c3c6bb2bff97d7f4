// Conditions of a skill's target/self effect (tbl_SkillInfo.EffectTargetCondtion); numbered in order of first use, 0 for none.
public enum EffectConditionEnum
{
	TRIGGER_RAND = 1,
	TARGET_STATE,
	TARGET_HPRANTO,
	CASTER_LEADER,
	LAST_ACTION_KILL,
	TARGET_TAG,
}
