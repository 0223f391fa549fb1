// Stand-in for UnityEngine.PlayerPrefs: kept in memory and saved to a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		/// <summary>Stand-in only: the file the prefs are kept in.</summary>
		public static string StandInFilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values { get { if (s_Values == null) Load(); return s_Values; } }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		/// <summary>
		/// Lines that don't split into exactly three parts, unknown type letters, and bad base64 or
		/// a number in the wrong format are skipped, so a damaged file loses only those entries.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		/// <summary>Writes the file: one "type key value" line each (type i/f/s; key and value base64).</summary>
		public static void Save()
		{
			if (s_Values == null) return;
			var sb = new StringBuilder();
			foreach (var kv in s_Values)
			{
				string t, v;
				if (kv.Value is int) { t = "i"; v = ((int)kv.Value).ToString(CultureInfo.InvariantCulture); }
				else if (kv.Value is float) { t = "f"; v = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture); }
				else { t = "s"; v = B64((string)kv.Value); }
				sb.Append(t).Append(' ').Append(B64(kv.Key)).Append(' ').Append(v).Append('\n');
			}
			File.WriteAllText(StandInFilePath, sb.ToString());
		}

		static void Load()
		{
			s_Values = new Dictionary<string, object>();
			var path = StandInFilePath;
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				var p = line.Split(' ');
				if (p.Length != 3) continue;
				try
				{
					var key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
					if (p[0] == "i") s_Values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
					else if (p[0] == "f") s_Values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
					else if (p[0] == "s") s_Values[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
				}
				catch (FormatException) { }
			}
		}

		static string B64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

		/// <summary>Stand-in only: forget the in-memory values; they are read from the file again on next use.</summary>
		public static void StandInReload() { s_Values = null; }
	}
}
