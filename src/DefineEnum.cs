// Identity values of tbl_HeroInfo that decide what a killed unit drops (HeroIdentity values).
public class DefineEnum
{
	public enum ModelIdentity
	{
		DROP_ONLY_GOLD = (int)HeroIdentity.Goblin,
		DROP_PLUNDER = (int)HeroIdentity.Treasure,
	}
}
