using System.IO;
using UnityEngine;

// The engine stand-in and the game keep static state: the tests run one at a time.

static class GameTestEnv
{
	// What GameData.Init reads itself, beyond the tables read on first use.
	static readonly (string, string)[] s_Base = { ("config", "{}"), ("LocalizationText", "[]"), ("hero_tag_collection", "[]"),
		("combo_skill_info", "[]"), ("pet_att_info", "[]") };

	// A fresh frame loop and player (the game's own logout reset), with a Resources folder that holds only the given
	// tables (Json/GameData/<name>.txt), registered as GameData.Init does at the start.
	public static void Start(params (string name, string json)[] tables)
	{
		FrameLoop.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "GameTestsResources" + System.Environment.ProcessId);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Directory.CreateDirectory(Path.Combine(dir, "Json", "GameData"));
		foreach ((string name, string json) t in System.Linq.Enumerable.Concat(s_Base, tables))
			File.WriteAllText(Path.Combine(dir, "Json", "GameData", t.name + ".txt"), t.json);
		FrameLoop.ResourcesPath = dir;
		ResourceMgr.ReleaseAllRes();
		StaticData.InitData();
		GameData.Init();
	}
}
