// Stand-in for the Unity engine: Time (advanced by FrameLoop one frame at a time; real time is the sum of the frames' times).
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
