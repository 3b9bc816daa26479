// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		private static readonly Dictionary<string, float> s_Floats = new Dictionary<string, float>();
		private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();
		private static string s_LoadedFrom;
		private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			Load();
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Load();
			float value;
			return s_Floats.TryGetValue(key, out value) ? value : defaultValue;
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

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			s_Floats[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			s_Strings[key] = value ?? string.Empty;
			Write();
		}

		public static bool HasKey(string key)
		{
			Load();
			return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Write();
		}

		public static void DeleteAll()
		{
			Load();
			s_Ints.Clear();
			s_Floats.Clear();
			s_Strings.Clear();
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
			s_Floats.Remove(key);
			s_Strings.Remove(key);
		}

		private class Prefs
		{
			public Dictionary<string, int> Int { get; set; }
			public Dictionary<string, float> Float { get; set; }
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
			s_Floats.Clear();
			s_Strings.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			try
			{
				Prefs prefs = JsonSerializer.Deserialize<Prefs>(File.ReadAllText(path), s_Json);
				Copy(prefs == null ? null : prefs.Int, s_Ints);
				Copy(prefs == null ? null : prefs.Float, s_Floats);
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
			Prefs prefs = new Prefs { Int = s_Ints, Float = s_Floats, String = s_Strings };
			File.WriteAllText(s_LoadedFrom, JsonSerializer.Serialize(prefs, s_Json));
		}

		internal static void Reset()
		{
			s_LoadedFrom = null;
			s_Ints.Clear();
			s_Floats.Clear();
			s_Strings.Clear();
		}
	}
}
