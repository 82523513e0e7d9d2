// Stand-in for UnityEngine's Random: seeded pseudo-random numbers over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int currentSeed;

		public static int seed
		{
			get { return currentSeed; }
			// Unity's generator is xorshift128, so a given seed yields other numbers here than in
			// Unity.
			set { currentSeed = value; rng = new System.Random(value); }
		}

		public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			return max + 1 + rng.Next(0, min - max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
	}
}
