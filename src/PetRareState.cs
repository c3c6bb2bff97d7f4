// Pet rarity steps that open a skill (UI_SuccessDialog); numbered in order of first use.
public enum PetRareState
{
	NewSkillOne = 1,
	NewSkillTwo,
	CanLearnNewSkill,
	CanLearnNewSkill2,
}
