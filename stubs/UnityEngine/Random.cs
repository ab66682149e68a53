// Stand-in for UnityEngine.Random: seedable generator with the engine's range rules (int max excluded, float max included).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int seed { set { InitState(value); } }

		// uniform in [0, 1], both ends included
		public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + rng.Next(max - min);
			return min - rng.Next(min - max);
		}
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
