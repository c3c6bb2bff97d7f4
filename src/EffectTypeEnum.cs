// Effect kinds as BattleSpell reads tbl_EffectInfo.EffectType: below HP_MODIFY are the damage/heal kinds of BattleEffect.effectproc (0-22); the others take the EffectType values.
public enum EffectTypeEnum
{
	HP_MODIFY = 100,
	IMMUNE = (int)EffectType.EFFECT_TYPE_IMMUNE,
	NOCRIT_TO_CRIT = 105,
	ADD_SHIELD = (int)EffectType.EFFECT_TYPE_TRIGGER_SHIELD,
}
