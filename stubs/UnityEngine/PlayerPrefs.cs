// Stand-in for UnityEngine.PlayerPrefs: int/float/string values in memory, saved as JSON to Host.PrefsFile on Save and at quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		static Dictionary<string, object> Values { get { if (!loaded) Load(); return values; } }

		internal static void Load()
		{
			loaded = true;
			values = new Dictionary<string, object>();
			string file = Path.GetFullPath(Host.PrefsFile);
			if (!File.Exists(file)) return;
			var root = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
			if (root == null) return;
			foreach (var kv in root)
			{
				if (!(kv.Value is JsonObject o)) continue;
				if (o["int"] != null) values[kv.Key] = o["int"].GetValue<int>();
				else if (o["float"] != null) values[kv.Key] = (float)o["float"].GetValue<double>();
				else if (o["string"] != null) values[kv.Key] = o["string"].GetValue<string>();
			}
		}

		public static void Save()
		{
			var root = new JsonObject();
			foreach (var kv in Values)
			{
				var o = new JsonObject();
				if (kv.Value is int i) o["int"] = i;
				else if (kv.Value is float f) o["float"] = (double)f;
				else o["string"] = (string)kv.Value;
				root[kv.Key] = o;
			}
			string file = Path.GetFullPath(Host.PrefsFile);
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
