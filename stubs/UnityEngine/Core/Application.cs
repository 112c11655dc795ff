// Stand-in for the Unity engine's Application and Resources, and the SceneManagement namespace the game imports.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Fixed at Android, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".local", "share", "game");
				Directory.CreateDirectory(d);
				return d;
			}
		}

		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

		public static void LoadLevel(string name) => Host.pendingScene = name;
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.resources.TryGetValue(path, out var o) ? o : null;
	}
}

namespace UnityEngine.SceneManagement
{
	internal class Placeholder
	{
	}
}
