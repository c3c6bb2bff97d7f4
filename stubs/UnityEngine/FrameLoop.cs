// Stand-in for the Unity engine: FrameLoop (stand-in only), the engine's player loop that the host and the tests drive:
// each frame advances Time, runs Start/Update, the agents' walk, coroutines/LateUpdate, then destroys what Destroy marked.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class FrameLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> s_Pending = new List<(Object, float)>();

		public static bool QuitRequested;
		// called after Application.LoadLevel has loaded a level, with its name: the host puts in what that scene holds
		public static Action<string> SceneLoaded;
		// called when a prefab path is first loaded, with the path and its blank placeholder: the host puts in what that prefab holds
		public static Action<string, GameObject> PrefabLoaded;
		internal static string s_PendingLevel;
		internal static AsyncOperation s_PendingLevelOp;
		static string s_ResourcesPath;
		public static string ResourcesPath
		{
			get { return s_ResourcesPath ??= FindResources(); }
			set { s_ResourcesPath = value; }
		}
		static string FindResources()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "Resources");
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		public static List<GameObject> AllRoots => s_Objects.FindAll(go => !go.m_Destroyed && go.transform.m_Parent is null);

		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (int n = (int)Math.Ceiling(seconds / deltaTime - 1E-4f); n > 0 && !QuitRequested; n--)
			{
				// while a WWW request is open, frames go at the pace of real time, so that a reply comes in as soon in game time;
				// the ends of requests that no frame waited for are dropped first, else the frames would not wait
				if (WWW.s_InFlight > 0)
				{
					while (WWW.s_Finished.Wait(0)) { }
					WWW.s_Finished.Wait(TimeSpan.FromSeconds(deltaTime));
				}
				RunFrame(deltaTime);
			}
		}

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			MonoBehaviour[] behaviours = s_Behaviours.ToArray();
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed) CallStart(mb);
			Call(behaviours, "FixedUpdate");
			Call(behaviours, "Update");
			NavMeshAgent.Walk(deltaTime);
			StepCoroutines(false);
			Call(behaviours, "LateUpdate");
			StepCoroutines(true);
			foreach ((Object obj, float at) p in s_Pending.ToArray())
				if (p.at <= Time.time) { s_Pending.Remove(p); if (!p.obj.m_Destroyed) DestroyNow(p.obj); }
			if (s_PendingLevel != null) LoadLevel();
		}
		// the level is loaded at the end of the frame: every object of the level before goes, then the new level comes in
		static void LoadLevel()
		{
			string level = s_PendingLevel;
			AsyncOperation op = s_PendingLevelOp;
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			foreach (GameObject go in AllRoots) DestroyNow(go);
			Application.loadedLevelName = level;
			SceneLoaded?.Invoke(level);
			if (op != null) op.m_IsDone = true;
		}
		static void CallStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			if (mb.CallMessage("Start") is System.Collections.IEnumerator e) mb.StartCoroutine(e);
		}
		static void Call(MonoBehaviour[] behaviours, string message)
		{
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed) mb.CallMessage(message);
		}
		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)owner && (match == null || match(c))) c.m_Done = true;
		}

		internal static void MarkDestroy(Object obj, float t) { s_Pending.Add((obj, Time.time + t)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) DestroyTree(go);
			else if (obj is Transform tr) DestroyTree(tr.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed) return;
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			go.transform.m_Parent?.m_Children.Remove(go.transform);
			s_Objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_Live) { mb.m_Live = false; mb.CallMessage("OnDisable"); }
				if (mb.m_Awoken) mb.CallMessage("OnDestroy");
				StopCoroutines(mb, null);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// destroys every object and clears time (for tests)
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.transform.m_Parent is null) DestroyTree(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Pending.Clear();
			QuitRequested = false;
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			Time.Reset();
			Application.loadedLevelName = "LV_Login";
		}
	}
}
