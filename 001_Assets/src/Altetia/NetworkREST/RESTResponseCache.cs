/*
 * Keeps REST responses in one JSON file under the app's persistent data path, as a dictionary from
 * a URL string to a response value object. Each Get and UpdateOrAdd reads and parses the whole
 * file, and each UpdateOrAdd rewrites the whole file, so no entries are held in memory between
 * calls. A stored version tag that does not match the current one loads as an empty lookup, which
 * the next save overwrites.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using Altetia.Data;
using Altetia.Util;

namespace Altetia.NetworkREST
{
	public static class RESTResponseCache {

		/// <summary>
		/// Root object of the file: the lookup, written together with a version string.
		/// </summary>
		private class RESTResponseCacheVO : KAbstractDataVO
		{
			private const string CURRENT_VERSION = "1.2";

			public Dictionary<string, RESTResponseVO> Lookup;

			public RESTResponseCacheVO () {
				OptInSerialization();
			}

			public static RESTResponseCacheVO CreateEmpty() {
				return new RESTResponseCacheVO() { Lookup = new Dictionary<string, RESTResponseVO>() };
			}
			
			public override void SerializeProperties() {
				base.SerializeProperties();
				Serialization.SerializeDictionaryVO<RESTResponseVO>("Lookup", Lookup);
				Serialization.SerializeElement("version", CURRENT_VERSION);
			}
			
			public override void DeserializeProperties() {
				base.DeserializeProperties();
				string currVersion = Serialization.DeserializeElement<string>("version");
				// A mismatched version drops every stored entry instead of reading data of another
				// layout.
				if (currVersion == CURRENT_VERSION) {
					Lookup = Serialization.DeserializeDictionaryVO<RESTResponseVO>("Lookup");
				} else {
					Debug.LogWarning("[RESTResponseCacheVO] - data on file system is not a supported version. Clearing cache...");
					Lookup = new Dictionary<string, RESTResponseVO>();
				}
			}
		}
		
		private static readonly string ROOT;
		
		private static readonly string PATH;
		
		static RESTResponseCache() {
			ROOT = Application.persistentDataPath + "/";
			
			PATH = "RESTCache.json";
		}
		
		private static string FullPath {
			get {
				return ROOT + PATH;
			}
		}
		
		/// <summary>
		/// Returns true with an empty lookup when no file exists, so a first run is not an error. A
		/// read or parse exception is logged, also yields an empty lookup, and returns false so Get
		/// treats the cache as a miss.
		/// </summary>
		private static bool Load(out RESTResponseCacheVO vo) {
			if (!File.Exists(FullPath)) {
				Debug.Log("RESTResponseCache - Nothing to Load");
				
				vo = RESTResponseCacheVO.CreateEmpty();
				
				return true;
			}
			
			try {
				string response = File.ReadAllText(FullPath);
				
				vo = new RESTResponseCacheVO();
				vo.Serialization.DeserializeFromJSONString(response);
				
			} catch (Exception e) {
				Debug.LogError("RESTResponseCache - Load Failed: " + e.Message);
				
				vo = RESTResponseCacheVO.CreateEmpty();
				
				return false;
			}
			
			Debug.Log(string.Format("RESTResponseCache - Load Success, {0} responses loaded from cache", vo.Lookup.Count));
			
			return true;
		}
		
		private static bool Save(RESTResponseCacheVO vo) {
			// Serializing happens before the try block, so only failures while creating or writing
			// the file are caught and return false.
			string json = vo.Serialization.SerializeToJSONString();
			
			try {
				FileUtil.CreateFileIfNotExist(FullPath);
				File.WriteAllText(FullPath, json);
			} catch (Exception e) {
				Debug.LogError("RESTResponseCache - Save Failed: " + e.Message);
				
				return false;
			}
			
			Debug.Log(string.Format("RESTResponseCache - Save Success, {0} responses cached", vo.Lookup.Count));
			
			return true;
		}
		
		public static bool UpdateOrAdd(string url, RESTResponseVO vo) {
			RESTResponseCacheVO cacheVO;
			// a cache that fails to load is empty here, and the save below replaces it
			Load(out cacheVO);
			
			// Writing the same URL again replaces its entry, so each URL holds only its latest
			// response.
			if (cacheVO.Lookup.ContainsKey(url)) {
				Debug.Log("RESTResponseCache - Updated: " + vo.ToString());

				cacheVO.Lookup[url] = vo;
			} else {
				Debug.Log("RESTResponseCache - Added: " + vo.ToString());

				cacheVO.Lookup.Add(url, vo);
			}

			return Save(cacheVO);
		}
		
		public static bool Get(string url, out RESTResponseVO vo) {
			RESTResponseCacheVO cacheVO;
			// A failed load and a missing key both report a miss with a null response.
			if (!Load(out cacheVO)) {
				vo = null;
				return false;
			}
			
			if (!cacheVO.Lookup.ContainsKey(url)) {
				Debug.Log("RESTResponseCache - Response not cached for URL: " + url);
				vo = null;
				return false;
			}
			
			vo = cacheVO.Lookup[url];
			
			Debug.Log("RESTResponseCache - Successfully retreived cached response for URL: " + url);

			return true;
		}
		
		/// <summary>
		/// Deletes the whole file. A missing file counts as success, and later loads start from an
		/// empty lookup.
		/// </summary>
		public static bool Clear() {
			if (!File.Exists(FullPath)) {
				Debug.Log("RESTResponseCache - Clear Not Required");
				
				return true;
			}
			
			try {
				File.Delete(FullPath);
			} catch (Exception e) {
				Debug.LogError("RESTResponseCache - Clear Failed: " + e.Message);
				
				return false;
			}
			
			Debug.Log("RESTResponseCache - Clear Success");
			
			return true;
		}
	}
}
