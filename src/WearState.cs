/// <summary>
/// Four values with explicit numbers: Next 0, On 1, Last 2, Off 3.
/// </summary>
public enum WearState
{
    Next = 0,
    On = 1,
    Last = 2,
    Off = 3,
}
