// Stand-in for the Unity engine (UnityEngine.Random): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public static class Random
	{
		// Seeded like Unity (differently each run) unless the RANDOM_SEED setting fixes the sequence, as the tests do.
		static readonly System.Random rng = int.TryParse(System.Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();

		// Int range: max is excluded; with min > max the result lies in (max, min], as in Unity; min == max gives min.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + rng.NextInt64((long)max - min));
			if (min > max) return (int)(min - rng.NextInt64((long)min - max));
			return min;
		}

		// Float range: both ends included.
		public static float Range(float min, float max)
		{
			float t = rng.Next(0x1000001) / (float)0x1000000;
			return min + (max - min) * t;
		}
	}
}
