// Stand-in for the Unity engine: scene render and quality settings. Nothing is drawn; the values set are kept.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}

	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public static class QualitySettings
	{
		public static float shadowDistance = 150f;
	}
}
