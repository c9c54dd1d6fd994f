// Stands in for Unity's PlayerPrefs: kept in memory, saved to a file in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only string and int preferences are kept here; Unity's PlayerPrefs also has GetFloat,
	/// SetFloat and DeleteKey.
	/// </summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
		}

		static Store data;

		static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.json"); } }

		static Store D
		{
			get { return data ?? (data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store()); }
		}

		[ModuleInitializer]
		internal static void Hook()
		{
			Host.Resetting += () => data = null;
			Host.Quitting += Save;
		}

		public static string GetString(string key, string defaultValue = "") { string v; return D.s.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { D.i.Remove(key); D.s[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { int v; return D.i.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { D.s.Remove(key); D.i[key] = value; }
		public static bool HasKey(string key) { return D.s.ContainsKey(key) || D.i.ContainsKey(key); }
		public static void DeleteAll() { data = new Store(); }

		public static void Save()
		{
			if (data == null) return;
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}
	}
}
