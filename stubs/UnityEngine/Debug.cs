// Stand-in for the Unity engine: Debug (log lines go to the console; warnings and errors to standard error).
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message ?? "Null")); }
		// the context object only links the line to an object in the editor's console: not kept here
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		internal static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		// nothing is drawn here
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
