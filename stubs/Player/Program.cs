// Stand-in for the host: the first scene (the start object, UI_GameStart, under "UI Root" and its UI camera) and the
// touch screen. It runs frames, about 30 a second, and reads commands on standard input: tree, click PATH,
// input PATH TEXT, wait SECONDS, quit. The game's log goes to standard error, what the screen shows to standard out.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float Frame = 1f / 30f;
	public static TextWriter s_Out;

	public static void Main(string[] args)
	{
		s_Out = Console.Out;
		Console.SetOut(Console.Error);
		if (args.Length > 0) FrameLoop.ResourcesPath = Path.GetFullPath(args[0]);
		FrameLoop.SceneLoaded = LoadScene;
		LoadScene(Application.loadedLevelName);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!FrameLoop.QuitRequested)
		{
			// while no command comes, frames go on at their pace, so replies and timers come in
			if (!lines.TryTake(out string line, (int)(Frame * 1000))) { FrameLoop.Run(Frame); continue; }
			Command(line.Trim());
			FrameLoop.Run(3 * Frame);
		}
	}

	// what the scene of that name holds: the login scene, the start object; the loading and opening scenes, their script;
	// a town, its main camera and its scene script under the interface root
	public static void LoadScene(string name)
	{
		if (name == "LV_Login")
		{
			GameObject start = new GameObject("UI_GameStart");
			start.transform.parent = UIRoot().transform;
			start.AddComponent<UI_GameStart>();
			return;
		}
		if (name == "LV_Loading") new GameObject(name).AddComponent<LV_Loading>();
		if (name == "LV_Opening") new GameObject(name).AddComponent<LV_Opening>();
		if (name.StartsWith("LV_Town"))
		{
			UIRoot();
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			new GameObject(name).AddComponent<Town_SceneCtrl>();
		}
	}

	// the interface root that a scene holds, with its UI camera
	static GameObject UIRoot()
	{
		GameObject root = new GameObject("UI Root");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		return root;
	}

	public static void Command(string line)
	{
		string verb = line.Split(' ')[0];
		string rest = line.Substring(verb.Length).Trim();
		switch (verb)
		{
			case "tree":
				foreach (GameObject go in FrameLoop.AllRoots) if (go.activeInHierarchy) s_Out.Write(Print(go.transform, ""));
				s_Out.WriteLine(".");
				break;
			case "click":
				GameObject target = Find(rest);
				if (target != null) UICamera.Touch(target);
				break;
			case "input":
				// the text is the last word (the path may hold spaces: "UI Root/...")
				int cut = rest.LastIndexOf(' ');
				GameObject field = cut < 0 ? null : Find(rest.Substring(0, cut));
				if (field != null) foreach (UIInput input in field.GetComponents<UIInput>()) input.value = rest.Substring(cut + 1);
				else if (cut > 0) s_Out.WriteLine("no input field: " + rest.Substring(0, cut));
				break;
			case "wait":
				FrameLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "quit":
				FrameLoop.QuitRequested = true;
				break;
			case "":
				break;
			default:
				s_Out.WriteLine("commands: tree | click PATH | input PATH TEXT | wait SECONDS | quit");
				break;
		}
	}

	// an active object by its path from a root, as tree prints it (children are looked at, never made)
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject root in FrameLoop.AllRoots)
		{
			if (root.name != names[0] || !root.activeInHierarchy) continue;
			Transform t = root.transform;
			for (int i = 1; i < names.Length && t != null; i++)
			{
				Transform next = null;
				for (int c = 0; c < t.childCount && next == null; c++)
					if (t.GetChild(c).name == names[i] && t.GetChild(c).gameObject.activeInHierarchy) next = t.GetChild(c);
				t = next;
			}
			if (t != null) return t.gameObject;
		}
		s_Out.WriteLine("not found: " + path);
		return null;
	}

	// the lines of an object and its active children; a blank object (no component but its place) shows only for its children
	static string Print(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string line = indent + go.name;
		foreach (UILabel label in go.GetComponents<UILabel>())
			if (label.text != "") line += "  \"" + label.text.Replace("\n", "\\n") + "\"";
		foreach (UISprite sprite in go.GetComponents<UISprite>())
			if (!string.IsNullOrEmpty(sprite.spriteName)) line += "  <" + sprite.spriteName + ">";
		if (go.GetComponents<UIEventListener>().Length > 0 || go.GetComponents<UIButton>().Length > 0 || Array.Exists(go.GetComponents<Collider>(), c => c.enabled))
			line += "  [button]";
		string children = "";
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeInHierarchy) children += Print(t.GetChild(i), indent + "  ");
		return go.GetComponents<Component>().Length == 1 && children == "" ? "" : line + "\n" + children;
	}
}
