// Stand-in for the Unity engine's PlayerPrefs: a JSON file PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions opt = new JsonSerializerOptions { IncludeFields = true };
		static Data data;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Data D => data ?? (data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), opt) : new Data());

		internal static void Unload() => data = null;

		public static bool HasKey(string key) => D.ints.ContainsKey(key) || D.floats.ContainsKey(key) || D.strings.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => D.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => D.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.strings.TryGetValue(key, out var v) ? v : defaultValue;
		/// <summary>
		/// Each type keeps its own table, so a key set as an int and later as a string holds both
		/// values; Unity keeps one value per key.
		/// </summary>
		public static void SetInt(string key, int value) => D.ints[key] = value;
		public static void SetFloat(string key, float value) => D.floats[key] = value;
		public static void SetString(string key, string value) => D.strings[key] = value;
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D, opt));
	}
}
