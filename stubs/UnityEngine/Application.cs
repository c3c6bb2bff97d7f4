// Stand-in for the Unity engine: Application (this machine's folders, platform, level loading, quit) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

	public sealed class Application
	{
		static string s_Base;
		// the game's folder on this machine: $GAME_DATA_DIR, else ~/.local/share/GameClient
		static string Base()
		{
			if (s_Base == null)
			{
				s_Base = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(s_Base)) s_Base = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameClient");
			}
			return s_Base;
		}
		static string Dir(string path) { Directory.CreateDirectory(path); return path; }
		public static string persistentDataPath => Dir(Base());
		public static string dataPath => Dir(Path.Combine(Base(), "Data"));
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		// the first scene, the one holding UI_GameStart: the game goes back to it to log in again
		public static string loadedLevelName { get; internal set; } = "LV_Login";

		public static void LoadLevel(string name) { FrameLoop.s_PendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			FrameLoop.s_PendingLevel = levelName;
			return FrameLoop.s_PendingLevelOp = new AsyncOperation();
		}
		// no browser here: the address is logged
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { FrameLoop.QuitRequested = true; }
	}
}
