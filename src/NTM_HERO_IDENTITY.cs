// Identity column of tbl_HeroInfo (HeroIdentity values); GIRLS_REPLACE (an NPC shown with a stand-in model) has
// no HeroIdentity entry and takes the next number.
public enum NTM_HERO_IDENTITY
{
	NTM_HERO_IDENTITY_NPC = (int)HeroIdentity.Normal,
	NTM_HERO_IDENTITY_MONSTER = (int)HeroIdentity.Monster,
	NTM_HERO_IDENTITY_BOSS = (int)HeroIdentity.Boss,
	NTM_HERO_IDENTITY_GIRLS_REPLACE = 11,
}
