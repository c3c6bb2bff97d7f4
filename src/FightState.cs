// Index ranges of a DeBuffOnDamage effect's first parameter: below EFFECT_NUMBER the 16 battle states
// (BattleObject state slots), then the attributes up to ASPD.
public enum FightState
{
	EFFECT_NUMBER = 16,
	ASPD,
}
