/// <summary>
/// Plain record of a stage's id, stars, times played and maximum.
/// </summary>
public class StageDynamic
{
    public int id;
    public int stars;
    public int timesPlayed;
    public int timesMax;

    public StageDynamic()
    {
    }
}
