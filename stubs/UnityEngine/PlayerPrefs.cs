// Stands in for the Unity engine's UnityEngine.PlayerPrefs (headless, for running the game without Unity): a plain text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			return values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string s;
			float v;
			return values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		public static void Save()
		{
			string path = EngineHost.PlayerPrefsPath;
			if (string.IsNullOrEmpty(path)) return;
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in values) text.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
			File.WriteAllText(path, text.ToString());
		}

		/// <summary>
		/// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, string value)
		{
			values[key] = value;
			Save();
		}

		internal static void Load(string path)
		{
			values.Clear();
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
	}
}
