// Extended flag indexes (PlayerData.GetFlagValueEx): the hero renting guide is flag 43, as UI_RentHeroMain and UI_RentHeroCheck read it.
public static class e_Flag_Extend
{
	public const int RENT_HERO_GUIDE = 43;
}
