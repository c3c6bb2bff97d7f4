/// <summary>
/// Three values with explicit numbers: Next 0, Last 1, Player 2.
/// </summary>
public enum PlayerState
{
    Next = 0,
    Last = 1,
    Player = 2,
}
