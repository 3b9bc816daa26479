// Stand-in for Unity's AssetBundle, its requests and Caching: a bundle file is one JSON object, asset path to prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		private readonly Func<Object> m_Load;
		private Object m_Asset;
		private bool m_Loaded;

		internal AssetBundleRequest(Func<Object> load)
		{
			m_Load = load;
			CompleteNextFrame(() => { Object unused = asset; });
		}

		public Object asset
		{
			get
			{
				if (!m_Loaded)
				{
					m_Loaded = true;
					m_Asset = m_Load();
				}
				return m_Asset;
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		private readonly Dictionary<string, JsonElement> m_Entries = new Dictionary<string, JsonElement>();
		private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		private bool m_Unloaded;

		private AssetBundle()
		{
			m_Name = string.Empty;
		}

		/** Reads the bundle on the next frame; invalid bytes give a null assetBundle. */
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			byte[] copy = binary == null ? null : (byte[])binary.Clone();
			request.CompleteNextFrame(() => request.assetBundle = CreateFromMemoryImmediate(copy));
			return request;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			if (binary == null || binary.Length == 0)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			try
			{
				// The bundle bytes are read as UTF-8 JSON text whose root object maps each asset
				// path to its entry, unlike Unity's binary bundle format. Other bytes fail here
				// and give null, with an error logged.
				using (JsonDocument doc = PrefabReader.Parse(Encoding.UTF8.GetString(binary)))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object)
					{
						throw new JsonException("the root is not an object");
					}
					AssetBundle bundle = new AssetBundle();
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						bundle.m_Entries[p.Name] = p.Value.Clone();
					}
					return bundle;
				}
			}
			catch (Exception e) when (e is JsonException || e is DecoderFallbackException)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'. (" + e.Message + ")");
				return null;
			}
		}

		public bool Contains(string name)
		{
			return FindKey(name) != null;
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		/** An entry by its path, case-insensitively, or by its file name with or without extension. */
		public Object LoadAsset(string name, Type type)
		{
			if (m_Unloaded)
			{
				Debug.LogError("The AssetBundle has been unloaded; cannot load '" + name + "'.");
				return null;
			}
			string key = FindKey(name);
			if (key == null)
			{
				return null;
			}
			Object asset;
			if (!m_Loaded.TryGetValue(key, out asset) || !IsAlive(asset))
			{
				asset = Make(key, m_Entries[key], type);
				if (ReferenceEquals(asset, null))
				{
					return null;
				}
				m_Loaded[key] = asset;
			}
			return Resources.Pick(asset, type ?? typeof(Object));
		}

		/** A text entry is a TextAsset; an {"asset"} entry is made as its "type" key says, else as the type asked; else a prefab. */
		private static Object Make(string key, JsonElement entry, Type asked)
		{
			string shortName = Path.GetFileNameWithoutExtension(key);
			if (entry.ValueKind == JsonValueKind.String)
			{
				return new TextAsset(shortName, Encoding.UTF8.GetBytes(entry.GetString()));
			}
			JsonElement unused;
			if (entry.ValueKind == JsonValueKind.Object && entry.TryGetProperty("asset", out unused))
			{
				return PrefabReader.CreateAsset(asked ?? typeof(Object), entry);
			}
			if (PrefabReader.IsPrefab(entry))
			{
				return PrefabReader.Read(entry);
			}
			Debug.LogWarning("[AssetBundle] entry '" + key + "' is neither a prefab, an asset nor a text");
			return null;
		}

		private string FindKey(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (m_Entries.ContainsKey(name))
			{
				return name;
			}
			foreach (string key in m_Entries.Keys)
			{
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
				{
					return key;
				}
			}
			foreach (string key in m_Entries.Keys)
			{
				if (string.Equals(Path.GetFileName(key), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase))
				{
					return key;
				}
			}
			return null;
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return LoadAssetAsync(name, typeof(T));
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(() => LoadAsset(name, type));
		}

		/** Later loads fail; with unloadAllLoadedObjects the assets already loaded are destroyed too. */
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Unloaded = true;
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_Loaded.Values)
				{
					if (IsAlive(asset))
					{
						asset.DestroyNow();
					}
				}
			}
			m_Loaded.Clear();
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		/// <summary>
		/// This stub returns true without deleting anything, while Unity's CleanCache removes the
		/// cached bundles.
		/// </summary>
		public static bool CleanCache()
		{
			return true;
		}
	}
}
