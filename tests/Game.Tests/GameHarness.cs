using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("GameLastOrderer", "Game.Tests")]

// All collections run in the order of their names, those of the game ("Game ...") after the others: the game they start loads
// the real tables once and keeps them, and each goes on from where the one before left it (the start, the account
// that creates the character, then the jobs from the main screen).
public class GameLastOrderer : ITestCollectionOrderer
{
	public System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> collections)
	{
		return System.Linq.Enumerable.OrderBy(collections, c => (c.DisplayName.StartsWith("Game ") ? "1" : "0") + c.DisplayName, System.StringComparer.Ordinal);
	}
}

// Tests that use it belong to a collection "Game ...", so that no other test resets the engine between them.
// Runs the game as a user does: the server stand-in in its own process on a free port of 127.0.0.1, and the
// Player's scene and touch commands in this process. The game's statics live for the whole test run, so the
// game is started once and every job test goes on from where the previous one left it.
public static class GameHarness
{
	public static readonly string Root = FindRoot();
	static Process s_Server;
	static bool s_Started;

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// the game from UI_GameStart, pointed at the server stand-in; a fresh data folder for its saved settings
	public static void Start()
	{
		if (s_Started) return;
		s_Started = true;
		string server = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), Path.Combine("stubs", "GameServer"));
		// the server on a free port of 127.0.0.1, waited for until it prints its address (it listens then; no request is sent
		// before, which could take the port from it); a server that ends before (the port taken meanwhile) is tried again
		int port = 0;
		for (int tries = 0; tries < 5; tries++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			s_Server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(server, "GameServer.dll") + "\" " + port) { RedirectStandardOutput = true, RedirectStandardError = true });
			s_Server.ErrorDataReceived += (o, e) => { };
			s_Server.BeginErrorReadLine();
			if (s_Server.StandardOutput.ReadLine() != null) break;
		}
		AppDomain.CurrentDomain.ProcessExit += (o, e) => { try { s_Server.Kill(); } catch (Exception) { } };
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + port);
		if (Directory.Exists(data)) Directory.Delete(data, true);
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		FrameLoop.Reset();
		FrameLoop.ResourcesPath = Path.Combine(Root, "Resources");
		// the tables that tests before read from their own folder go (ResourceMgr keeps the text assets it read)
		ResourceMgr.ReleaseAllRes();
		// the tutorial's guides start with the lessons closed (the game's own switch), so that they wait for the job
		// tests of the tutorial instead of holding the screens of the others
		ShowFPS.s_CloseLesson = true;
		HttpConfig.ZoneSvrUrl = "http://127.0.0.1:" + port;
		FrameLoop.SceneLoaded = Program.LoadScene;
		FrameLoop.PrefabLoaded = Program.LoadPrefab;
		// the curtain's prefab that a test before made without the host (for a message) goes, so that the host fills it in
		UnityEngine.Object.DestroyImmediate(Resources.Load("Prefabs/UI/Camera/UI_Curtain"));
		Program.LoadScene(Application.loadedLevelName);
	}

	// the Player's commands, one after the other, each followed by a few frames; what they printed
	public static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		Program.s_Out = output;
		foreach (string command in commands)
		{
			// a touch waits, as a player does, till the waiting screen of a request under way (a town's sync comes now and
			// then) is gone: it takes touches
			for (int i = 0; i < 180 && command.StartsWith("click ") && GameObject.Find("UI Curtain/UI_Waiting") != null; i++)
				FrameLoop.Run(1f / 30f);
			Program.Command(command);
			FrameLoop.Run(0.1f);
		}
		return output.ToString();
	}

	// the start as a first-time user goes through it, once: the logo, the agreement, the login, the sign-in and the
	// server choice; the screens seen on the way are kept for the start test
	public static readonly System.Collections.Generic.List<string> StartScreens = new System.Collections.Generic.List<string>();
	public static void ToServerChoice()
	{
		Start();
		if (StartScreens.Count > 0) return;
		StartScreens.Add(WaitFor("UI_CompanyLogoGI"));
		StartScreens.Add(WaitFor("UI_UserTreaty"));
		Run("click UI Root/UI_UserTreaty/zu1/arrow/arrow_bg", "click UI Root/UI_UserTreaty/zu2/arrow/arrow_bg", "click UI Root/UI_UserTreaty/ok/OK");
		StartScreens.Add(WaitFor("huangse"));
		// the login button is touched again until the sign-in has answered with the server choice
		string servers = "";
		for (int i = 0; i < 5 && !servers.Contains("\"Local\""); i++)
		{
			Run("click UI Root/UI_QQLogin/huangse");
			servers = WaitFor("\"Local\"", 10f);
		}
		StartScreens.Add(servers);
	}

	// runs frames until the screen shows the text (a name, a label text) with no loading or waiting screen over it (they take
	// touches), or the game time runs out; the main hero's level-up, which a fight's experience may bring on the way, and a
	// won fight's new combo record (its banner) are closed as a player closes them
	public static string WaitFor(string text, float seconds = 30f)
	{
		string tree = Run("tree");
		for (float t = 0; t < seconds && (!tree.Contains(text) || tree.Contains("UI_Loading") || tree.Contains("UI_Waiting")); t += 0.5f)
		{
			if (tree.Contains("UI_HeroLvUp") && !text.Contains("UI_HeroLvUp"))
				Run("click UI Root/UI_HeroLvUp/ok_btn");
			if (tree.Contains("UI_BreakRecord") && !text.Contains("UI_BreakRecord"))
				Run("click UI Root/UI_BreakRecord/grayObj");
			FrameLoop.Run(0.5f);
			tree = Run("tree");
		}
		return tree;
	}
}
