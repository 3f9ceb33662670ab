// Stand-in for the Unity engine (PlayerPrefs): not Unity itself, written from what src/ calls.
// Kept in a text file, one line a key: type tag (i, f, s), key and value, tab-separated and escaped.
// Each Set appends its line (the last line of a key wins on load), so progress survives a restart without Save();
// Save, DeleteKey and DeleteAll rewrite the file compactly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		// Settable; by default env PLAYERPREFS_PATH, else Application.persistentDataPath + "/playerprefs.txt".
		public static string FilePath
		{
			get
			{
				if (path == null) path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				if (string.IsNullOrEmpty(path)) path = Application.persistentDataPath + "/playerprefs.txt";
				return path;
			}
			// Unity's PlayerPrefs has no settable file path or Reset; here assigning FilePath,
			// like Reset, drops the loaded keys, so the next read loads the file again.
			set { path = value; prefs = null; }
		}

		internal static void Reset() { prefs = null; }

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3 && p[0].Length == 1) prefs[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
					}
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
		static string Line(string key, KeyValuePair<char, string> v) { return v.Key + "\t" + Escape(key) + "\t" + Escape(v.Value) + "\n"; }

		static void Set(string key, char tag, string value)
		{
			KeyValuePair<char, string> v = new KeyValuePair<char, string>(tag, value);
			if (Prefs.TryGetValue(key, out KeyValuePair<char, string> old) && old.Key == tag && old.Value == value) return;
			prefs[key] = v;
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.AppendAllText(FilePath, Line(key, v), new UTF8Encoding(false));
		}

		static bool TryGet(string key, char tag, out string value)
		{
			value = null;
			if (key == null || !Prefs.TryGetValue(key, out KeyValuePair<char, string> v) || v.Key != tag) return false;
			value = v.Value;
			return true;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return TryGet(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return TryGet(key, 's', out string v) ? v : defaultValue;
		}

		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in Prefs) b.Append(Line(p.Key, p.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}
	}
}
