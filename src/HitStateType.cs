// Bits of a hit's HitState that a shield swaps: the HP damage bits for the shield bit (SkillHitType values).
public enum HitStateType
{
	HPDAMAGETYPE = (int)SkillHitType.HIT_NORMAL | (int)SkillHitType.HIT_CIRTICAL,
	SHIELDTYPE = (int)SkillHitType.HIT_SHIELD,
}
