// Stands in for UnityEngine.PlayerPrefs: int/float/string values kept in persistentDataPath/PlayerPrefs.json, written through.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each Set or delete rewrites a JSON file at once, unlike Unity, which keeps prefs in a
	/// platform store and writes them on Save or quit.
	/// </summary>
	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;

		static string file { get { return Path.Combine(PlayerLoop.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> all
		{
			get
			{
				if (prefs != null)
					return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
						prefs[p.Key] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return all.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			all[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static void DeleteKey(string key) { if (all.Remove(key)) Save(); }
		public static void DeleteAll() { all.Clear(); Save(); }
		public static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(all, Formatting.Indented)); }
	}
}
