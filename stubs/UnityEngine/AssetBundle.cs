// Stand-in for the Unity engine: AssetBundle. The packaged bundle "<folder>.assetbundle" stands for the folder of
// that name in FrameLoop.ResourcesPath: its main asset lists the folder's files, one a line; Load reads one of them.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string m_Folder;
		internal static AssetBundle FromFolder(string folder)
		{
			if (!Directory.Exists(folder)) return null;
			return new AssetBundle { m_Folder = folder, m_Name = Path.GetFileName(folder) };
		}
		public Object mainAsset
		{
			get
			{
				string list = string.Join("\n", Directory.GetFiles(m_Folder).Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal));
				return new TextAsset { m_Name = m_Name, m_Bytes = Encoding.UTF8.GetBytes(list) };
			}
		}
		public Object Load(string name, Type type)
		{
			if (!m_Destroyed && type.IsAssignableFrom(typeof(TextAsset))) return Resources.LoadText(m_Folder, name);
			return null;
		}
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
