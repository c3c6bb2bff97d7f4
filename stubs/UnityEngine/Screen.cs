// Stand-in for the Unity engine: Screen (the size of the window the game draws in; no window here).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}
}
