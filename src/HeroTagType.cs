// Index of a hero tag in a stage's BUFF array; numbered in order of first use.
public enum HeroTagType
{
	Attacker = 0,
}
