// Stand-in for the Unity engine's Time: a fixed step of 1/60 s a frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double t;

		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
		public static float time => (float)t;
		public static float fixedDeltaTime => 1f / 60f;
		public static float deltaTime => fixedDeltaTime * timeScale;
	}
}
