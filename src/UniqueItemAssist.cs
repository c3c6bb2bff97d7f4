/// <summary>
/// One unique thing of a reply's ItemChange: its id and its JSON text.
/// </summary>
public class UniqueItemAssist
{
    public int m_ID;
    public string m_Json;
}
