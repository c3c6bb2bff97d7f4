/// <summary>
/// Seven values numbered implicitly from None at 0 to Guild at 6.
/// </summary>
public enum HardLevel
{
    None,

    Normal,

    Hard,

    Hell,

    Activity,
	
	Course,
	
	Guild
}
