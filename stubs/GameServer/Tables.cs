// Stand-in for the game's server: the game's tables (Resources/Json/GameData/NAME.txt or .json, JSON lists of rows,
// the files the client reads too), for what the server computes from them (quests, stages, heroes, items).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Tables
{
	static readonly Dictionary<string, List<JsonObject>> s_Rows = new Dictionary<string, List<JsonObject>>();
	static string s_Dir;

	static string Dir()
	{
		if (s_Dir != null)
			return s_Dir;
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
				return s_Dir = Path.Combine(d.FullName, "Resources", "Json", "GameData");
		return s_Dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Json", "GameData");
	}

	public static JsonNode Load(string name)
	{
		foreach (string ext in new[] { ".txt", ".json", "" })
		{
			string file = Path.Combine(Dir(), name + ext);
			if (!File.Exists(file))
				continue;
			try
			{
				return JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			}
			catch (JsonException e)
			{
				Console.Error.WriteLine(file + ": " + e.Message);
			}
		}
		return null;
	}

	public static List<JsonObject> Rows(string name)
	{
		if (s_Rows.TryGetValue(name, out List<JsonObject> rows))
			return rows;
		rows = new List<JsonObject>();
		if (Load(name) is JsonArray list)
			foreach (JsonNode row in list)
				if (row is JsonObject o)
					rows.Add(o);
		return s_Rows[name] = rows;
	}

	public static JsonObject Row(string name, string key, int id) => Rows(name).Find(r => Int(r, key) == id);

	public static int Int(JsonObject row, string field)
	{
		JsonNode n = row?[field];
		if (n is JsonValue v)
		{
			if (v.TryGetValue(out int i))
				return i;
			if (v.TryGetValue(out double d))
				return (int)d;
			if (v.TryGetValue(out string s) && int.TryParse(s, out i))
				return i;
		}
		return 0;
	}

	public static int[] Ints(JsonObject row, string field)
	{
		List<int> list = new List<int>();
		if (row?[field] is JsonArray a)
			foreach (JsonNode n in a)
				list.Add(n is JsonValue v && v.TryGetValue(out int i) ? i : 0);
		return list.ToArray();
	}
}
