// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();
		private static string s_LoadedFrom;
		private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { WriteIndented = true };

		public static int GetInt(string key, int defaultValue)
		{
			Load();
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			Load();
			string value;
			return s_Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			s_Ints[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			s_Strings[key] = value ?? string.Empty;
			Write();
		}

		/** Every change is written at once; Save has nothing left to do. */
		public static void Save()
		{
		}

		private static void Remove(string key)
		{
			Load();
			s_Ints.Remove(key);
			s_Strings.Remove(key);
		}

		private class Prefs
		{
			public Dictionary<string, int> Int { get; set; }
			public Dictionary<string, string> String { get; set; }
		}

		/** (Re)reads the file when persistentDataPath changed since the last read. */
		private static void Load()
		{
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (path == s_LoadedFrom)
			{
				return;
			}
			s_LoadedFrom = path;
			s_Ints.Clear();
			s_Strings.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			try
			{
				Prefs prefs = JsonSerializer.Deserialize<Prefs>(File.ReadAllText(path), s_Json);
				Copy(prefs == null ? null : prefs.Int, s_Ints);
				Copy(prefs == null ? null : prefs.String, s_Strings);
			}
			catch (JsonException e)
			{
				Debug.LogWarning("[PlayerPrefs] ignoring unreadable " + path + ": " + e.Message);
			}
		}

		private static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			if (from != null)
			{
				foreach (KeyValuePair<string, T> pair in from)
				{
					to[pair.Key] = pair.Value;
				}
			}
		}

		private static void Write()
		{
			Load();
			Prefs prefs = new Prefs { Int = s_Ints, String = s_Strings };
			File.WriteAllText(s_LoadedFrom, JsonSerializer.Serialize(prefs, s_Json));
		}

		internal static void Reset()
		{
			s_LoadedFrom = null;
			s_Ints.Clear();
			s_Strings.Clear();
		}
	}
}
