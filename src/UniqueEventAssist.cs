/// <summary>
/// One event of the login reply: its EventID and its JSON text.
/// </summary>
public class UniqueEventAssist
{
    public int m_ID;
    public string m_Json;
}
