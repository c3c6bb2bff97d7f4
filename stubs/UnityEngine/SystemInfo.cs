// Stand-in for the Unity engine: SystemInfo (answers for this machine).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel => RuntimeInformation.OSArchitecture + " " + Environment.MachineName;
		public static string graphicsDeviceName => "Null Device";
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}
}
