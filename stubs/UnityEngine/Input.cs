// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode (no keyboard or touch screen here: nothing is
// pressed; the host's clicks go through NGUI's UICamera instead).
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began = 0, Moved = 1 }
	public struct Touch
	{
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}
	public sealed class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => 0;
		public static bool anyKeyDown => false;
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetKeyUp(KeyCode key) => false;
		public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
	}
}
