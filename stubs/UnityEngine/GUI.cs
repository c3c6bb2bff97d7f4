// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUISkin, GUILayer). Nothing is drawn and
// there is no pointer on it: a button is never pressed, a text field gives back its text; the settings are kept.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static string TextField(Rect position, string text) { return text; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUILayer : Behaviour { }

	public class Font : Object { }

	public enum FontStyle { Normal = 0, Italic = 2 }

	public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }
}
