// Stand-in for the Unity engine: Handheld. There is no device screen here, so a full-screen movie is not shown.
namespace UnityEngine
{
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Hidden = 3 }
}
