// Stand-in for the Unity engine's Screen, SystemInfo and QualitySettings: a fixed phone-like device.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static float dpi => 400f;
	}

	public static class SystemInfo
	{
		public static int graphicsMemorySize => 2048;
		public static int systemMemorySize => 4096;
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}
}
