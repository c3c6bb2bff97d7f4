using System.Collections.Generic;
using LitJson;

/// <summary>
/// JSON to and from the game's classes (server replies, table rows, saved data), handed on to LitJson.
/// </summary>
public class GameJson
{
    public static T ToObject<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    public static string ToJson(object obj)
    {
        return JsonMapper.ToJson(obj);
    }

    // The ids of the unique things (heroes, pets, equipment...) a reply hands out in ItemChange.Unique.
    public static List<int> ToIDList(string json)
    {
        List<int> ids = new List<int>();
        foreach (UniqueItemAssist item in ToUniqueItemList(json))
        {
            ids.Add(item.m_ID);
        }
        return ids;
    }

    // Each entry of ItemChange.Unique with its "id" and its own JSON text, to be read into the class its id range names.
    public static List<UniqueItemAssist> ToUniqueItemList(string json)
    {
        List<UniqueItemAssist> list = new List<UniqueItemAssist>();
        JsonData root = JsonMapper.ToObject(json);
        if (!root.IsObject || !root.ContainsKey("ItemChange") || root["ItemChange"] == null || !root["ItemChange"].IsObject
            || !root["ItemChange"].ContainsKey("Unique") || root["ItemChange"]["Unique"] == null)
        {
            return list;
        }
        JsonData unique = root["ItemChange"]["Unique"];
        for (int i = 0; i < unique.Count; i++)
        {
            UniqueItemAssist item = new UniqueItemAssist();
            item.m_ID = (int)unique[i]["id"];
            item.m_Json = unique[i].ToJson();
            list.Add(item);
        }
        return list;
    }

    // Each event of the login reply's "Events" with its EventID and its own JSON text; the EventID picks the event class.
    public static List<UniqueEventAssist> ToUniqueEventList(string json)
    {
        List<UniqueEventAssist> list = new List<UniqueEventAssist>();
        if (string.IsNullOrEmpty(json))
        {
            return list;
        }
        JsonData root = JsonMapper.ToObject(json);
        if (!root.IsObject || !root.ContainsKey("Events") || root["Events"] == null)
        {
            return list;
        }
        JsonData events = root["Events"];
        for (int i = 0; i < events.Count; i++)
        {
            UniqueEventAssist item = new UniqueEventAssist();
            item.m_ID = (int)events[i]["EventID"];
            item.m_Json = events[i].ToJson();
            list.Add(item);
        }
        return list;
    }
}
