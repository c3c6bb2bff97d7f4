/// <summary>
/// Four values numbered implicitly 0 to 3, from Korea to SoulBox.
/// </summary>
public enum PubType
{
    Korea,
    Korea_SoulBox,
    Normal,
    SoulBox,
};
