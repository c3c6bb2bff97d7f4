/// <summary>
/// Four values numbered 0 to 3, plus nothing at -1.
/// </summary>
public enum OffTipsType
{
    nothing = -1,
    item = 0,
    hero = 1,
    commonHero = 2,
    sgininHero = 3,
}
