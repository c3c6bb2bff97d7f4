/// <summary>
/// Names of a hero model's attach points, the index into its BattleHero_PointsInfo.PointsArray.
/// </summary>
public class HeroPoseUtility
{
    public enum HeroPoint
    {
        Body,
    }
}
