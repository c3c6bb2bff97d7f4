/// <summary>
/// Internal enum of three unlock kinds, implicitly numbered 0 to 2.
/// </summary>
internal enum StageUnlockType
{
    Level,
    Stage,
    Quest,
}
