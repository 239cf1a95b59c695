// Stand-in for UnityEngine's Random: value (0..1 inclusive), Range for floats (both ends
// inclusive) and ints (top excluded), from one shared System.Random that the driver may seed.

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		// For the driver and tests: makes the following draws repeatable.
		internal static void Seed(int seed) { s_Rng = new System.Random(seed); }

		public static float value { get { return s_Rng.Next(16777217) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min up to max - 1; min when they are equal; with max below min, max + 1 up to min.
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + s_Rng.Next(max - min);
			if (min > max)
				return min - s_Rng.Next(min - max);
			return min;
		}
	}
}
