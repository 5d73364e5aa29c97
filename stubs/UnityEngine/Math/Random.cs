// Stand-in for UnityEngine.Random (Unity 4 API): one seeded generator shared by the game.
namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

		// In [0, 1], both ends included.
		public static float value { get { return (float)(s_Rng.Next(0x1000001) / (double)0x1000000); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; min when they are equal; (max, min] when max < min.
		public static int Range(int min, int max)
		{
			return min < max ? (int)(min + s_Rng.NextInt64((long)max - min)) : min > max ? (int)(min - s_Rng.NextInt64((long)min - max)) : min;
		}
	}
}
