/*
 * Tracks which AR activities have every asset library bundled in the persistent data folder, and
 * deletes activities' cached libraries through AssetManager. RegisterActivityAssetsIfCached fills
 * the list from files on disk, and GetAllCachedActivityLibraries reads it.
 * DeleteCachedActivityAssets clears both the cache and the list, then raises OnBookAssetsDeleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Altetia.AssetManagement;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game
{
	/**
	 * Keeps track of the AR activities whose asset libraries are cached on the device, and deletes them.
	 **/
	public class ActivityAssetManager
	{
		public event EventHandler OnBookAssetsDeleted;

		private readonly List<ARActivityVO> m_CachedActivities = new List<ARActivityVO>();

		/// <summary>Registers each activity that has a bundle of every one of its libraries in the cache folder.</summary>
		public void RegisterActivityAssetsIfCached(IEnumerable<ARActivityVO> _activities)
		{
			foreach (ARActivityVO activity in _activities)
			{
				// An activity with no libraries is never registered; Contains compares by
				// reference, so the same instance is added only once.
				if (activity.AssetLibraries.Count > 0 && activity.AssetLibraries.All(hasCachedBundle) && !m_CachedActivities.Contains(activity))
				{
					m_CachedActivities.Add(activity);
				}
			}
		}

		public IEnumerable<string> GetAllCachedActivityLibraries()
		{
			return m_CachedActivities.SelectMany(activity => activity.AssetLibraries).Distinct().ToList();
		}

		public bool AreActivityAssetsCached(IEnumerable<ARActivityVO> _activities)
		{
			List<string> libraries = _activities.SelectMany(activity => activity.AssetLibraries).Distinct().ToList();
			return libraries.Count > 0 && AssetManager.Instance.AreLibrariesCached(libraries);
		}

		public void DeleteCachedActivityAssets(IEnumerable<ARActivityVO> _activities)
		{
			// ToList lets the activities be read twice: once for their libraries and once for
			// RemoveAll.
			List<ARActivityVO> activities = _activities.ToList();
			AssetManager.Instance.DeleteCachedLibraries(activities.SelectMany(activity => activity.AssetLibraries).Distinct().ToList());
			m_CachedActivities.RemoveAll(activities.Contains);
			EventUtil.NotifyEvent(OnBookAssetsDeleted, this);
		}

		private static bool hasCachedBundle(string _libraryKey)
		{
			// Checks the folder first, since GetFiles throws when it is missing; a key "LibA"
			// matches any file named LibA_ followed by anything and the bundle extension.
			return Directory.Exists(Application.persistentDataPath)
				&& Directory.GetFiles(Application.persistentDataPath, _libraryKey + "_*" + AssetManager.ASSET_BUNDLE_EXTENSION).Length > 0;
		}
	}
}
