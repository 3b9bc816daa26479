// Stand-in for Unity's Random: one seeded generator (fixed default seed), so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		public const int DefaultSeed = 12345;

		private static System.Random s_Random = new System.Random(DefaultSeed);

		public static void InitState(int seed)
		{
			s_Random = new System.Random(seed);
		}

		/** Float in [0, 1]. */
		public static float value { get { return (float)s_Random.NextDouble(); } }

		/** Min inclusive, max exclusive (max when min >= max returns min). */
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}

		/** Min and max inclusive. */
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_Random.NextDouble();
		}

		internal static void Reset()
		{
			InitState(DefaultSeed);
		}
	}
}
