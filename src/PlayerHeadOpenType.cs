/// <summary>
/// Two values: PlayerHead is implicitly 0 and SoulBox is implicitly 1.
/// </summary>
public enum PlayerHeadOpenType
{
    PlayerHead,
    SoulBox    
}
