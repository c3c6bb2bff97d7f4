/// <summary>
/// Two values starting at 1, so Plunder implicitly takes 2.
/// </summary>
public enum PvPEndOpenType
{
    PvPEnd = 1,
    Plunder,
}
