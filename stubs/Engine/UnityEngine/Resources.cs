// Stand-in for Unity's Resources and ResourceRequest: reads 001_Assets/Resources/<path>.json (prefab, {"asset"} made as its "type" key says, or text), .txt or .bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		private readonly Func<Object> m_Load;
		private Object m_Asset;
		private bool m_Loaded;

		internal ResourceRequest(Func<Object> load)
		{
			m_Load = load;
			CompleteNextFrame(() => { Object unused = asset; });
		}

		/** The loaded asset; asked for before the request is done, it loads at once (as Unity does). */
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

	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/** The same asset object for the same path; a prefab is a dormant GameObject asset (or its component of the type asked). */
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path.Replace('\\', '/').Trim('/');
			bool wantsText = type == typeof(TextAsset);
			string cacheKey = (wantsText ? "text:" : "asset:") + key;
			Object asset;
			if (!s_Cache.TryGetValue(cacheKey, out asset) || !Object.IsAlive(asset))
			{
				asset = Read(key, wantsText);
				if (ReferenceEquals(asset, null))
				{
					return null;
				}
				s_Cache[cacheKey] = asset;
			}
			return Pick(asset, type);
		}

		internal static Object Pick(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			if (!ReferenceEquals(go, null) && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return null;
		}

		private static Object Read(string key, bool wantsText)
		{
			// Files are read from disk under Application.dataPath/Resources when first asked for
			// and turned into assets here, whereas Unity loads assets imported into the build from
			// any folder named Resources.
			string basePath = Path.Combine(Application.dataPath, "Resources", key);
			string name = Path.GetFileName(key);
			if (File.Exists(basePath + ".json"))
			{
				byte[] bytes = File.ReadAllBytes(basePath + ".json");
				if (!wantsText)
				{
					string json = Encoding.UTF8.GetString(bytes);
					try
					{
						using (JsonDocument doc = PrefabReader.Parse(json))
						{
							if (PrefabReader.IsPrefab(doc.RootElement))
							{
								GameObject prefab = PrefabReader.Read(doc.RootElement);
								return prefab;
							}
							JsonElement unused;
							if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("asset", out unused))
							{
								return PrefabReader.CreateAsset(typeof(Object), doc.RootElement);
							}
						}
					}
					catch (JsonException e)
					{
						Debug.LogWarning("[Resources] " + key + ".json is not valid JSON (" + e.Message + "); loaded as text");
					}
				}
				return new TextAsset(name, bytes);
			}
			foreach (string ext in new[] { ".txt", ".bytes" })
			{
				if (File.Exists(basePath + ext))
				{
					return new TextAsset(name, File.ReadAllBytes(basePath + ext));
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest(() => Load(path, type));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded and s_Cache keeps its entries; the operation only completes on
			// the next frame, whereas Unity frees assets that nothing references any more.
			AsyncOperation op = new AsyncOperation();
			op.CompleteNextFrame(null);
			return op;
		}

		internal static void Reset()
		{
			s_Cache.Clear();
		}
	}
}
