// Stand-in for the Unity engine: Time (advanced by FrameLoop one frame at a time; real time is the sum of the frames' times,
// kept in double as the engine keeps them, so that they still move after 2^20 s, where a float sum of 1/30 s frames stops).
namespace UnityEngine
{
	public sealed class Time
	{
		static double s_Time, s_RealTime;
		internal static float time => (float)s_Time;
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup => (float)s_RealTime;
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			s_RealTime += dt;
			deltaTime = dt * timeScale;
			s_Time += deltaTime;
		}
		internal static void Reset()
		{
			s_Time = s_RealTime = deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
