// Identity column of tbl_HeroInfo for battle creatures (HeroIdentity values); the two bug kinds have no
// HeroIdentity entry and take the next numbers.
public enum CreatureIdentity
{
	BOSS = (int)HeroIdentity.Boss,
	AIDER_BUG = 11,
	FIRE_BUG = 12,
}
