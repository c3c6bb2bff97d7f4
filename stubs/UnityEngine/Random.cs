// Stand-in for the Unity engine: Random, a seeded generator (Range int max exclusive, float max inclusive).
namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = System.Environment.TickCount;
		private static System.Random s_Rand = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rand = new System.Random(value); }
		}

		public static float value { get { return s_Rand.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		public static int Range(int min, int max) { return max <= min ? min : s_Rand.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int RandomRange(int min, int max) { return Range(min, max); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}
