// Stand-in for the Unity engine: Resources (text assets read from FrameLoop.ResourcesPath; a prefab path that is not
// shipped gives a blank placeholder GameObject, kept per path like a loaded asset, with the children that its
// PATH.prefab file names, which the host may fill further: PrefabLoaded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly string[] s_Extensions = { ".txt", ".json", ".bytes", "" };
		static readonly Dictionary<string, GameObject> s_Placeholders = new Dictionary<string, GameObject>();

		internal static string DecodeText(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
		internal static TextAsset LoadText(string folder, string path)
		{
			foreach (string ext in s_Extensions)
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) return new TextAsset { m_Name = Path.GetFileNameWithoutExtension(path), m_Bytes = File.ReadAllBytes(file) };
			}
			return null;
		}
		internal static GameObject Placeholder(string path)
		{
			if (s_Placeholders.TryGetValue(path, out GameObject go) && go) return go;
			s_Placeholders[path] = go = new GameObject(Path.GetFileName(path), true) { isPlaceholder = true };
			// the prefab's own tree, where the game finds its children by name alone: their paths, one a line, in PATH.prefab;
			// a path may end with the child's local position ("items/item 0 159 0") where the game lays rows out from it
			string tree = Path.Combine(FrameLoop.ResourcesPath, path + ".prefab");
			if (File.Exists(tree))
				foreach (string line in File.ReadAllLines(tree))
				{
					string[] w = line.Trim().Split(' ');
					float x = 0, y = 0, z = 0;
					bool at = w.Length >= 4 && float.TryParse(w[w.Length - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
						&& float.TryParse(w[w.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
						&& float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
					string child = at ? string.Join(" ", w, 0, w.Length - 3) : line.Trim();
					if (child.Length == 0) continue;
					Transform t = go.transform.Find(child);
					if (at) t.localPosition = new Vector3(x, y, z);
				}
			FrameLoop.PrefabLoaded?.Invoke(path, go);
			return go;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		internal static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset t = LoadText(FrameLoop.ResourcesPath, path);
				if (t != null) return t;
			}
			return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? Placeholder(path) : null;
		}
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string p = assetPath.StartsWith("Assets/") ? assetPath.Substring(7) : assetPath;
			return Load(Path.ChangeExtension(p, null), type);
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_IsDone = true };
	}
}
