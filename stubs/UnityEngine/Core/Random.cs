// Stand-in for the Unity engine's Random: one seedable generator.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// Never 1, unlike Unity's value, which includes 1.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => min + (int)(rng.NextDouble() * (max - min));
		public static float Range(float min, float max) => min + value * (max - min);
		public static Quaternion rotation => Quaternion.Euler(value * 360f, value * 360f, value * 360f);
	}
}
