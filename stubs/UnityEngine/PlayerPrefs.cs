// Stand-in for Unity's PlayerPrefs: preferences kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// stand-in: what is written, by key, as int, float or string, in the order first written
		public static IReadOnlyDictionary<string, object> entries { get { return values; } }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key) {
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key) {
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key) {
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}
}
