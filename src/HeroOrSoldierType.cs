// Identity column of tbl_HeroInfo (HeroIdentity values); Divinity has no HeroIdentity entry and takes the next number.
public enum HeroOrSoldierType
{
	Hero = (int)HeroIdentity.Normal,
	Enemy = (int)HeroIdentity.Monster,
	Boss = (int)HeroIdentity.Boss,
	Divinity = 11,
}
