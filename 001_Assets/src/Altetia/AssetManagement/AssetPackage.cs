/*
 * Loads one package of an asset library and hands out its assets, either from Unity Resources for
 * internal packages or from an external AssetBundle. The bundle comes from the streaming assets
 * folder, a temporary streaming folder, or a remote URL whose bytes are kept in a local cache
 * checked by MD5. External loads download the bytes with the REST loader, verify the hash, save
 * them to the cache, reach PRELOADED, and can then build the bundle in memory. That build is
 * polled every update, registered with the AssetManager, and ends in LOADED and OnLoadSuccess.
 * Load and Unload keep a live-request count; when it reaches zero the package unloads after the
 * manager's expiry time, or at once, and this drops every managed asset and instance. The package
 * disposes itself when the AssetManager is disposed.
 */
using Altetia.Core;
using Altetia.Enum;
using Altetia.Util;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Altetia.AssetManagement
{
    public class AssetPackage : KAbstractDisposable
    {
        /// <summary>
        /// Weights for Progress. They add up to 1, so Progress runs from 0 to 1 and the download
        /// counts for nine tenths of it.
        /// </summary>
        const float DOWNLOAD_PERCENTAGE = 0.9f;
        const float CREATION_PERCENTAGE = 0.1f;

        public event EventHandler<AssetPackageEventArgs> OnUnloaded;
        public event EventHandler<AssetPackageEventArgs> OnLoadSuccess;
        public event EventHandler<AssetPackageEventArgs> OnLoadFailure;
        /// <summary>
        /// Raised when saving the downloaded bundle to disk throws an IOException. The package then
        /// stays PRELOADING with its live request still held, and RetrySavingBundleToCache can
        /// finish the load.
        /// </summary>
        public event EventHandler<AssetPackageEventArgs> OnCacheSaveFailure;

        public AssetPackageVO PackageVO { get { return m_PackageVO; } }
        public AssetLibraryVO LibraryVO { get { return m_LibraryVO; } }
        public float BytesLoaded;
        public float BytesTotal;
        public bool AreContentsMerged;
        /// <summary>
        /// External packages move from UNLOADED or FAILED to PRELOADING, PRELOADED, LOADING and
        /// LOADED. Internal packages go from PRELOADING straight to LOADED one frame later, and
        /// ActualUnload sets the state back to UNLOADED.
        /// </summary>
        public LoadableStateEnum State = LoadableStateEnum.UNLOADED;
        public AssetLibraryMergeEnum MergeRule;

        private AssetPackageVO m_PackageVO;
        private AssetBundleVO m_AssetBundleVO;
        private AssetBundle m_AssetBundle;
        /// <summary>
        /// A reference count: each Load adds one, and each Unload or failed load removes one,
        /// clamped at zero. At zero the package either starts its expiry timer or unloads at once.
        /// </summary>
        private int m_LiveRequests;
        /// <summary>
        /// Set while the expiry timer runs; a new Load clears it, which makes the expiry check
        /// remove itself on its next update.
        /// </summary>
        private bool m_IsExpiring;
        private float m_ExpireTimeStamp;
        private float m_StartLoadTimeStamp;
		/// <summary>
		/// Any Load(true) sets this, and only ActualUnload clears it, so a later Load(false) does
		/// not cancel the memory load.
		/// </summary>
		private bool m_LoadBundleIntoMemory = false;

        /// <summary>
        /// Per-key caches of managed assets, managed component instances and shared async requests;
        /// ActualUnload empties all of them.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> m_AssetObjs = new Dictionary<string, UnityEngine.Object>();
        private Dictionary<string, Component> m_AssetComponents = new Dictionary<string, Component>();
        private Dictionary<string, ResourceRequest> m_InternalRequests = new Dictionary<string, ResourceRequest>();
        private Dictionary<string, AssetBundleRequest> m_ExternalRequests = new Dictionary<string, AssetBundleRequest>();
        private AssetLibraryVO m_LibraryVO;
        /// <summary>
        /// Handle of the one pending frame-delayed call. It is cancelled before a new one is
        /// scheduled and again on unload, so at most one is pending.
        /// </summary>
        private uint m_WaitID;
        private AssetManager m_AssetManager;
        private Altetia.NetworkREST.LoadAssetBundleRESTService m_Loader;
        private string m_AssetBundleURL;
        private string m_AssetBundleFileNamePrefix;
        private string m_AssetBundleFileNameVersionSuffix;
        private string m_CachedMD5Path;
        private string m_CachedAssetBundlePath;
        /// <summary>
        /// The hash read from the cache's MD5 file. It must equal the manifest MD5, and the bundle
        /// file must exist, for Load to read the bundle from the cache.
        /// </summary>
        private string m_CachedMD5Hash;
        /// <summary>
        /// The hash of the bytes just downloaded; CacheBundleLocally writes it to the MD5 file and
        /// then adopts it as the cached hash.
        /// </summary>
        private string m_PendingMD5Hash;
        private bool m_IsCached;
        private bool m_ShouldUseCaching;
        private string m_FilePrefix;

        private AssetBundleCreateRequest m_AssetBundleCreateRequest;
        private float m_AssetBundleCreationProgress;
        private float m_AssetBundleDownloadProgress;
        
        /// <summary>
        /// For example, halfway through the download with no bundle built yet this gives 0.5 × 0.9
        /// + 0 = 0.45; a finished download with half the bundle built gives 0.9 + 0.05 = 0.95.
        /// </summary>
        public float Progress
        {
            get
            {
                return m_AssetBundleDownloadProgress * DOWNLOAD_PERCENTAGE + m_AssetBundleCreationProgress * CREATION_PERCENTAGE;
            }
        }

        public AssetPackage(AssetLibraryVO _libraryVO, AssetPackageVO _packageVO)
        {
            m_PackageVO = _packageVO;
            m_LibraryVO = _libraryVO;

            m_AssetManager = AssetManager.Instance;
            m_AssetManager.OnDisposed += HandleOnAssetManagerDisposed;

            // Only the remote-download branch below turns caching on. Internal packages skip the
            // whole block and leave the URL, bundle record and prefix null.
            m_ShouldUseCaching = false;

            if (!m_PackageVO.IsInternal)
            {
                bool shouldOverrideBackup = m_AssetManager.AssetManagerVO.ShouldLoadExternalBundlesFromStreamingAssets;

                m_FilePrefix = (Application.platform == RuntimePlatform.Android) && (m_PackageVO.IsStreaming || shouldOverrideBackup) ? string.Empty : "file://";

                m_AssetBundleVO = m_PackageVO.AssetBundles[m_AssetManager.AssetBundlePlatform];
                BytesTotal = m_AssetBundleVO.BytesTotal;
                
                m_AssetBundleFileNamePrefix = m_AssetManager.GetAssetBundleFileName(m_LibraryVO, m_PackageVO);
                string assetBundleFolder = string.Empty;

                // The bundle comes from one of three places: the shipped streaming folder, the
                // temporary streaming folder when the manager's override is on, or the library's
                // external URL with local caching.
                if (m_PackageVO.IsStreaming)
                {
                    assetBundleFolder = m_FilePrefix + Application.streamingAssetsPath + "/SABundles";
                    // Shipped streaming bundles have no version suffix in their file name; the
                    // other two sources add "_" plus the manifest version.
                    m_AssetBundleFileNameVersionSuffix = string.Empty;
                }
                else if (shouldOverrideBackup)
                {
                    assetBundleFolder = m_FilePrefix + Application.streamingAssetsPath + "/TempSABundles";
                    m_AssetBundleFileNameVersionSuffix = "_" + m_AssetBundleVO.Version.ToString();
                }
                else
                {
                    assetBundleFolder = m_AssetManager.GetExternalBundleUrlForLibrary(_libraryVO.Key);
                    m_AssetBundleFileNameVersionSuffix = "_" + m_AssetBundleVO.Version.ToString();
                    m_ShouldUseCaching = true;

                    m_CachedMD5Path = m_AssetManager.GetCachedAssetBundleMD5Path(m_LibraryVO, m_PackageVO);
                    m_CachedAssetBundlePath = m_AssetManager.GetCachedAssetBundlePath(m_LibraryVO, m_PackageVO);
                    // If the MD5 file can't be read, the error is only logged and the cached hash
                    // stays null. Load then sees no match and downloads again.
                    try
                    {
                        if (File.Exists(m_CachedMD5Path))
                        {
                            m_CachedMD5Hash = File.ReadAllText(m_CachedMD5Path);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Unable to read text from " + m_CachedMD5Path + " due to Exception " + e.ToString());
                    }
                }

                // For example, with version 3 this builds folder + "/" + platform + "/" + the file
                // name prefix + "_3.unity3d"; streaming bundles end in just ".unity3d".
                m_AssetBundleURL = assetBundleFolder + "/" + m_AssetManager.AssetBundlePlatform + "/" + m_AssetBundleFileNamePrefix + m_AssetBundleFileNameVersionSuffix + ".unity3d";

            }
        }

        /// <summary>
        /// Load this instance.
        /// </summary>
        public void Load(bool _loadBundleIntoMemory)
        {
            if (IsDisposed)
            {
                throw new Exception("ERROR, Trying to load on a disposed Asset Package");
            }
            // Every call counts as a live request, even when a load is already running, so each
            // caller must call Unload once.
            IncrementLiveRequests();
			
			// This only ever turns the flag on; see m_LoadBundleIntoMemory.
			if(_loadBundleIntoMemory) {
				m_LoadBundleIntoMemory = _loadBundleIntoMemory;
			}

            // A failed package restarts from scratch here. Calls made while PRELOADING or LOADING
            // only add a live request, and the completion already pending raises OnLoadSuccess for
            // them.
            if (State == LoadableStateEnum.UNLOADED || State == LoadableStateEnum.FAILED)
            {
                Debug.Log("PRELOADING " + m_LibraryVO.Key + " - " + m_PackageVO.Key);
                m_StartLoadTimeStamp = Time.realtimeSinceStartup;
                State = LoadableStateEnum.PRELOADING;

                BytesLoaded = 0;
                if (!m_PackageVO.IsInternal)
                {
                    m_Loader = new Altetia.NetworkREST.LoadAssetBundleRESTService();
                    Debug.Log(string.Format("m_ShouldUseCaching: {0}, ", m_ShouldUseCaching));
                    Debug.Log(string.Format("m_AssetBundleVO.MD5: {0}, ", m_AssetBundleVO.MD5));
                    Debug.Log(string.Format("m_CachedMD5Hash: {0}, ", m_CachedMD5Hash));
                    // The cache is used only for remotely sourced bundles whose stored hash equals
                    // the manifest MD5 and whose bundle file is still on disk. Anything else
                    // fetches from m_AssetBundleURL.
                    if (m_ShouldUseCaching && m_AssetBundleVO.MD5 == m_CachedMD5Hash && File.Exists(m_CachedAssetBundlePath))
                    {
                        Debug.Log("PreLoading Cached Bundle");
                        m_IsCached = true;
                        m_Loader.URL = m_FilePrefix + m_CachedAssetBundlePath;
                    }
                    else
                    {
                        m_IsCached = false;
                        m_Loader.URL = m_AssetBundleURL;
                    }
                    Debug.Log(string.Format("m_IsCached: {0}, ", m_IsCached));

                    m_AssetBundleDownloadProgress = 0;
                    m_AssetBundleCreationProgress = 0;
                    Debug.Log("URL IS " + m_Loader.URL + " MD5 Is " + m_AssetBundleVO.MD5);

                    // These handlers are removed in CleanLoader, which runs on failure, after the
                    // bundle is built, and on unload.
                    m_Loader.OnSuccess += HandleLoaderOnSuccess;
                    m_Loader.OnFailure += HandleLoaderOnFailure;
                    m_Loader.OnProgress += HandleLoaderOnProgress;
                    m_Loader.Call();
                }
                else
                {
                    // Internal packages need no download, so they become LOADED on the next frame
                    // through HandleLoadComplete.
                    UpdateUtil.CancelCall(m_WaitID);
                    m_WaitID = UpdateUtil.CallLaterFrames(1, HandleLoadComplete);
                }
            }
            else if(State == LoadableStateEnum.PRELOADED)
            {
                // The downloaded bytes are still held by the loader, so only the in-memory build
                // remains.
                LoadIntoMemory();
            }
            else if (State == LoadableStateEnum.LOADED)
            {
                // Even an already-loaded package reports success one frame later, never inside the
                // Load call itself.
                UpdateUtil.CancelCall(m_WaitID);
                m_WaitID = UpdateUtil.CallLaterFrames(1, DispatchLoadSuccess);
            }
        }

        void HandleLoaderOnProgress(object _sender, Altetia.NetworkREST.RESTServiceEventArgs _args)
        {
            // For example, a fraction of 0.25 on a 2,000,000-byte bundle gives 500,000 bytes
            // loaded.
            BytesLoaded = m_Loader.DownloadProgress * BytesTotal;
            m_AssetBundleDownloadProgress = m_Loader.DownloadProgress;
        }

        void HandleLoaderOnFailure(object _sender, Altetia.NetworkREST.RESTServiceEventArgs _args)
        {
            Debug.LogError("[Asset Manager] - Package Load had the following error when preloading from " + m_Loader.URL + ": " + m_Loader.ServerMessage);
            // Resets the state before the failure event, so a listener that calls Load again
            // starts a fresh attempt.
            HandleFailure();
            EventUtil.NotifyEvent(OnLoadFailure, this, new AssetPackageEventArgs(this));
        }

        void HandleFailure()
        {
            // Releases the live request taken by Load and marks the package FAILED, so the next
            // Load downloads again.
            CleanLoader();

            DecrementLiveRequests();
            State = LoadableStateEnum.FAILED;
        }

        void HandleLoaderOnSuccess(object _sender, Altetia.NetworkREST.RESTServiceEventArgs _args)
        {
            m_AssetBundleDownloadProgress = 1;
            // Hashes the actual bytes received, whether they came from the network or from the
            // cache file.
            m_PendingMD5Hash = MD5Util.MD5HashToHexString(m_Loader.AssetBundleBytes);

            if (m_PendingMD5Hash != m_AssetBundleVO.MD5)
            {
                Debug.LogError("[Asset Manager] - PreLoaded package has MD5 Hash of " + m_PendingMD5Hash + " which does not match manifest of " + m_AssetBundleVO.MD5);
                // A corrupt cached bundle loses its MD5 file and cached hash. The next Load then
                // sees a mismatch and downloads from the URL.
                if (m_IsCached)
                {
                    m_CachedMD5Hash = null;
                    File.Delete(m_CachedMD5Path);
                }
                HandleLoaderOnFailure(_sender, _args);
            }
            else
            {
                RetrySavingBundleToCache();
            }
        }

        /// <summary>
        /// Public so that an OnCacheSaveFailure listener can try again. When the save succeeds, or
        /// no save is needed, loading carries on as if the download had just finished.
        /// </summary>
        public void RetrySavingBundleToCache()
        {
            if (CacheBundleLocally())
            {
                HandlePreloadComplete();
            }
        }

        /// <summary>
        /// The loader is not cleaned here, so LoadIntoMemory can still read its bytes on a later
        /// Load(true).
        /// </summary>
        void HandlePreloadComplete()
        {
            BytesLoaded = BytesTotal;
            State = LoadableStateEnum.PRELOADED;
            Debug.Log("[Asset Manager] - Time To PreLoad Package " + m_LibraryVO.Key + " - " + m_PackageVO.Key + ": " + (Time.realtimeSinceStartup - m_StartLoadTimeStamp));
            
            if (m_LoadBundleIntoMemory)
            {
                LoadIntoMemory();
            }
            else
            {
                // Without a memory load the package reports success while PRELOADED; the bundle is
                // not built and the asset getters will refuse external assets.
                DispatchLoadSuccess();
            }
        }

        bool CacheBundleLocally()
        {
            // Writes only remote downloads that were not already read from the cache. In every
            // other case it returns true and does nothing.
            if (m_ShouldUseCaching && !m_IsCached)
            {
                try
                {
                    // The bundle is written before its hash, so a failed bundle write never leaves
                    // a matching hash beside a bad file.
                    File.WriteAllBytes(m_CachedAssetBundlePath, m_Loader.AssetBundleBytes);
                    File.WriteAllText(m_CachedMD5Path, m_PendingMD5Hash);
                }
                catch (Exception e)
                {
                    Debug.LogError("Unable to write text to " + m_CachedMD5Path + " due to Exception " + e.ToString());

                    // An IOException, such as a full disk, keeps the package PRELOADING so a retry
                    // can work. Any other exception fails the whole load.
                    if (e is IOException)
                    {
                        EventUtil.NotifyEvent(OnCacheSaveFailure, this, new AssetPackageEventArgs(this));
                        return false;
                    }
                    else
                    {
                        HandleFailure();
                        EventUtil.NotifyEvent(OnLoadFailure, this, new AssetPackageEventArgs(this));
                        return false;
                    }
                }

                // Adopting the new hash here lets a later Load in this session use the cached
                // file.
                m_CachedMD5Hash = m_PendingMD5Hash;
            }

            return true;
        }

		void LoadIntoMemory() {
			State = LoadableStateEnum.LOADING;
			// Drops any bundle the manager holds under this URL before the new one is built and
			// registered under the same key.
			m_AssetManager.UnloadAssetBundle(m_AssetBundleURL);
			// The bundle is built asynchronously from the downloaded bytes; the update handler
			// below polls the request until it is done.
			m_AssetBundleCreateRequest = AssetBundle.CreateFromMemory(m_Loader.AssetBundleBytes);
			UpdateUtil.OnUpdate += HandleCheckAssetBundleDecompressionOnUpdate;
		}

        void HandleCheckAssetBundleDecompressionOnUpdate(object _sender, Altetia.Events.UpdateEventArgs _args)
        {
            // Checked once per update. Until it is done, only the creation progress is refreshed.
            if (m_AssetBundleCreateRequest.isDone)
            {
                m_AssetBundleCreationProgress = 1;

                m_AssetBundle = m_AssetBundleCreateRequest.assetBundle;

                m_AssetManager.AddAssetBundle(m_AssetBundleURL, m_AssetBundle);
                m_AssetBundleCreateRequest = null;
                UpdateUtil.OnUpdate -= HandleCheckAssetBundleDecompressionOnUpdate;

                // The bundle now exists, so the downloaded bytes and the loader are no longer
                // needed.
                CleanLoader();

                // If every caller called Unload during the build, the state stays LOADING and the
                // decrement (clamped at zero) starts the expiry timer instead of reporting
                // success.
                if (m_LiveRequests > 0)
                {
                    HandleLoadComplete();
                }
                else
                {
                    DecrementLiveRequests();
                }
            }
            else
            {
                m_AssetBundleCreationProgress = m_AssetBundleCreateRequest.progress;
            }
        }

        /// <summary>
        /// Releases one live request. Passing true skips the expiry delay when this was the last
        /// request; after Dispose the call does nothing.
        /// </summary>
        public void Unload(bool immediate=false)
        {
            if(IsDisposed)
            {
                return;
            }

            DecrementLiveRequests(immediate);
        }

        void HandleLoadComplete()
        {
            BytesLoaded = BytesTotal;
            State = LoadableStateEnum.LOADED;
            Debug.Log("[Asset Manager] - Time To Load Package " + m_LibraryVO.Key + " - " + m_PackageVO.Key + ": " + (Time.realtimeSinceStartup - m_StartLoadTimeStamp));
            DispatchLoadSuccess();
        }


        void DispatchLoadSuccess()
        {
            EventUtil.NotifyEvent(OnLoadSuccess, this, new AssetPackageEventArgs(this));
        }

        /// <summary>
        /// Removes the handlers first so the loader can't call back into this package after it is
        /// disposed.
        /// </summary>
        void CleanLoader()
        {
            if (m_Loader != null)
            {
                m_Loader.OnSuccess -= HandleLoaderOnSuccess;
                m_Loader.OnFailure -= HandleLoaderOnFailure;
                m_Loader.OnProgress -= HandleLoaderOnProgress;
                m_Loader.Dispose();
            }
        }

        #region Internal Assets methods

        void IncrementLiveRequests()
        {
            m_LiveRequests++;
            Debug.Log("[Asset Manager] - Live Requests for Package: " + m_LibraryVO.Key+ " - " + m_PackageVO.Key + " have been incremented to "+m_LiveRequests);
            // A new request during the expiry delay keeps the package loaded; the expiry check
            // notices the cleared flag and removes itself.
            if (m_IsExpiring)
            {
                Debug.Log("[Asset Manager] - Package: " + m_LibraryVO.Key + " - " + m_PackageVO.Key + " was expiring but should not.");
                m_IsExpiring = false;
            }
        }

        void DecrementLiveRequests(bool unloadImmediately=false)
        {
            m_LiveRequests--;
            if (m_LiveRequests < 0)
            {
                m_LiveRequests = 0;
            }
            Debug.Log("[Asset Manager] - Live Requests for Package: " + m_LibraryVO.Key + " - " + m_PackageVO.Key + " have been decremented to "+m_LiveRequests);
            // Only the last release unloads anything. Extra Unload calls at zero still reach this
            // branch and restart the unload logic.
            if (m_LiveRequests == 0)
            {
                if (unloadImmediately)
                {
                    ActualUnload();
                }
                else
                {
                    ScheduleUnload();
                }
            }
        }

        void ScheduleUnload()
        {
            // Returns early if a timer is already running, so the first release's timestamp is
            // kept.
            if (m_IsExpiring)
            {
                return;
            }
            Debug.Log("[Asset Manager] - Setting " + m_LibraryVO.Key + " - " + m_PackageVO.Key + " marked for expiry");
            m_ExpireTimeStamp = Time.realtimeSinceStartup;
            m_IsExpiring = true;

            UpdateUtil.OnUpdate += HandleCheckExpiryOnUpdate;
            
        }

        void HandleCheckExpiryOnUpdate(object _sender, Altetia.Events.UpdateEventArgs _args)
        {
            // Stops polling once the package has been disposed or its records cleared.
            if (IsDisposed || m_LibraryVO == null || m_PackageVO == null)
            {
                UpdateUtil.OnUpdate -= HandleCheckExpiryOnUpdate;
                return;
            }
            float timeElapsed = Time.realtimeSinceStartup-m_ExpireTimeStamp;
            if (!m_IsExpiring)
            {
                Debug.Log("[Asset Manager] - Checking for Expiry " + m_LibraryVO.Key + " - " + m_PackageVO.Key + " was cancelled. Removing Update Check. With time " + timeElapsed);
                UpdateUtil.OnUpdate -= HandleCheckExpiryOnUpdate;
                return;
            }
            // For example, with an expiry time of 30 seconds and a timer started at 100 seconds,
            // the package unloads on the first update at or after 130 seconds.
            if (timeElapsed >= m_AssetManager.AssetPackageExpiryTime)
            {
                Debug.Log("[Asset Manager] - Actually Expiring " + m_LibraryVO.Key + " - " + m_PackageVO.Key + ". With time " + timeElapsed);
                UpdateUtil.OnUpdate -= HandleCheckExpiryOnUpdate;
                ActualUnload();
            }
        }

        /// <summary>
        /// Returns the package to its initial UNLOADED state; a later Load downloads or reads from
        /// the cache again.
        /// </summary>
        void ActualUnload()
        {
            Debug.Log("[Asset Manager] - Actually Unloading Library: " + m_LibraryVO.Key + " - " + m_PackageVO.Key);
            CleanLoader();
            UpdateUtil.CancelCall(m_WaitID);
            UpdateUtil.OnUpdate -= HandleCheckExpiryOnUpdate;

            // Managed component instances exist only on this package's behalf, so their
            // GameObjects are destroyed; entries already destroyed elsewhere compare as null and
            // are skipped.
            foreach (KeyValuePair<string, Component> pair in m_AssetComponents)
            {
                if (pair.Value != null)
                {
                    UnityEngine.Object.Destroy(pair.Value.gameObject);
                }
            }
            m_AssetComponents.Clear();
            m_AssetObjs.Clear();
            m_InternalRequests.Clear();
            m_ExternalRequests.Clear();

            // The bundle is unloaded through the manager, because that is where it was registered
            // under m_AssetBundleURL.
            if (!m_PackageVO.IsInternal && m_AssetManager.GetAssetBundle(m_AssetBundleURL) != null)
            {
                m_AssetManager.UnloadAssetBundle(m_AssetBundleURL);
                m_AssetBundle = null;
            }
            State = LoadableStateEnum.UNLOADED;
			m_LoadBundleIntoMemory = false;
            BytesLoaded = 0;
            m_IsExpiring = false;
            EventUtil.NotifyEvent(OnUnloaded, this, new AssetPackageEventArgs(this));
            // Runs after the caches are cleared, so assets that only those caches referenced can
            // be released.
            Resources.UnloadUnusedAssets();
        }
        #endregion
        void HandleOnAssetManagerDisposed(object _sender, EventArgs _args)
        {
            // The package does not outlive the AssetManager it registers bundles with.
            Dispose();
        }

        #region Regular assets
        /// <summary>
        /// Each call loads the asset again and caches nothing. A result that isn't a T throws an
        /// InvalidCastException at the cast.
        /// </summary>
        public T GetNewAsset<T>(AssetVO _assetVO) where T:UnityEngine.Object
        {
            UnityEngine.Object newAsset;
            if (m_PackageVO.IsInternal)
            {
                // Internal assets come from Resources and ignore State, so this works even before
                // Load.
                newAsset = GetInternalAsset(_assetVO);
                return (T)newAsset;
            }
            else
            {
                // External assets need the built bundle, which exists only in the LOADED state;
                // otherwise the method returns null.
                if (State != LoadableStateEnum.LOADED)
                {
                    Debug.LogError("[Asset Manager] - Trying to load asset with key " + _assetVO.Key + " but the package " + m_LibraryVO.Key+ " - " + m_PackageVO.Key +" is not yet loaded!");
                    return null;
                }

                newAsset = GetExternalAsset(_assetVO);
                return (T)newAsset;
            }
        }

        public void GetNewAssetAsync(AssetLoader _loader, AssetVO _assetVO)
        {
            if (m_PackageVO.IsInternal)
            {
                ResourceRequest internalRequest = GetInternalAssetAsync(_assetVO);
                // The final false marks the request as unmanaged; GetManagedAssetAsync passes
                // true.
                _loader.AddInternalRequest(internalRequest, _assetVO, this, false);
            }
            else
            {
                if (State != LoadableStateEnum.LOADED)
                {
                    Debug.LogError("[Asset Manager] - Trying to load asset with key " + _assetVO.Key + " but the package " + m_LibraryVO.Key+ " - " + m_PackageVO.Key +" is not yet loaded!");
                    return;
                }
                AssetBundleRequest externalRequest = GetExternalAssetAsync(_assetVO);
                _loader.AddExternalRequest(externalRequest, _assetVO, this, false);
            }
        }
        #endregion

        #region Managed Assets
        /// <summary>
        /// Returns one shared object per asset key, kept until ActualUnload.
        /// </summary>
        public T GetManagedAsset<T>(AssetVO _assetVO) where T : UnityEngine.Object
        {
            if (m_AssetObjs.ContainsKey(_assetVO.Key))
            {
                return (T)m_AssetObjs[_assetVO.Key];
            }
            Debug.Log("[Asset Manager] - Creating new managed asset for: " + _assetVO.Key + " on package " + m_LibraryVO.Key + ":" + m_PackageVO.Key);
            UnityEngine.Object newAsset = this.GetNewAsset<UnityEngine.Object>(_assetVO);
            // Null results are not cached, so a call made before the package is LOADED can succeed
            // on a later try.
            if (newAsset != null)
            {
                m_AssetObjs.Add(_assetVO.Key, newAsset);
            }
            return (T)newAsset;
        }

        /// <summary>
        /// Stores the first finished request's asset under the key. Later calls for the same key
        /// return that stored object and ignore their request.
        /// </summary>
        internal T GetInternalManagedAssetAsync<T>(string _assetKey, ResourceRequest _request) where T : UnityEngine.Object
        {
            if (m_AssetObjs.ContainsKey(_assetKey))
            {
                return (T)m_AssetObjs[_assetKey];
            }
            T newAsset = (T)_request.asset;
            m_AssetObjs.Add(_assetKey, newAsset);
            return newAsset;
        }

        internal T GetExternalManagedAssetAsync<T>(string _assetKey, AssetBundleRequest _request) where T : UnityEngine.Object
        {
            if (m_AssetObjs.ContainsKey(_assetKey))
            {
                return (T)m_AssetObjs[_assetKey];
            }
            T newAsset = (T)_request.asset;
            m_AssetObjs.Add(_assetKey, newAsset);
            return newAsset;
        }

        /// <summary>
        /// Gives every caller asking for the same key the same in-flight request, so each asset is
        /// requested only once per package load.
        /// </summary>
        public void GetManagedAssetAsync(AssetLoader _loader, AssetVO _assetVO)
        {
            if (m_PackageVO.IsInternal)
            {
                ResourceRequest internalRequest;
                if (m_InternalRequests.ContainsKey(_assetVO.Key))
                {
                    internalRequest = m_InternalRequests[_assetVO.Key];
                }
                else
                {
                    internalRequest = GetInternalAssetAsync(_assetVO);
                    m_InternalRequests.Add(_assetVO.Key, internalRequest);
                }
                _loader.AddInternalRequest(internalRequest, _assetVO, this, true);
            }
            else
            {
                // The external path needs the built bundle, so nothing is queued unless the
                // package is LOADED.
                if (State != LoadableStateEnum.LOADED)
                {
                    Debug.LogError("[Asset Manager] - Trying to load asset with key " + _assetVO.Key + " but the package " + m_LibraryVO.Key+ " - " + m_PackageVO.Key +" is not yet loaded!");
                    return;
                }

                AssetBundleRequest externalRequest;
                if (m_ExternalRequests.ContainsKey(_assetVO.Key))
                {
                    externalRequest = m_ExternalRequests[_assetVO.Key];
                }
                else
                {
                    externalRequest = GetExternalAssetAsync(_assetVO);
                    m_ExternalRequests.Add(_assetVO.Key, externalRequest);
                }
                _loader.AddExternalRequest(externalRequest, _assetVO, this, true);
            }
        }
        #endregion

        #region Regular Components
        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <returns>The asset.</returns>
        public T GetNewAssetComponent<T>(AssetVO _assetVO) where T : UnityEngine.Component
        {
            UnityEngine.Object loadedPrefab = this.GetNewAsset<UnityEngine.Object>(_assetVO);
            GameObject newAssetInst = (GameObject)UnityEngine.Object.Instantiate(loadedPrefab);
            return newAssetInst.GetComponent<T>();
        }
        #endregion

        #region Managed Components
        /// <summary>
        /// Returns one shared instance per asset key. Its prefab comes from the managed asset cache
        /// under the same key.
        /// </summary>
        public T GetManagedAssetComponent<T>(AssetVO _assetVO) where T : UnityEngine.Component
        {
            if (m_AssetComponents.ContainsKey(_assetVO.Key))
            {
                return (T)m_AssetComponents[_assetVO.Key];
            }
            Debug.Log("[Asset Manager] - Creating new managed asset component for: " + _assetVO.Key + " on package " + m_LibraryVO.Key + ":" + m_PackageVO.Key);
            UnityEngine.Object loadedPrefab = this.GetManagedAsset<UnityEngine.Object>(_assetVO);
            GameObject newAssetInst = (GameObject)UnityEngine.Object.Instantiate(loadedPrefab);
            // The instance survives scene loads and sits under the manager's holder until
            // ActualUnload destroys it.
            UnityEngine.Object.DontDestroyOnLoad(newAssetInst);
            newAssetInst.transform.parent = m_AssetManager.ManagedAssetsHolder;
            T newComponent = newAssetInst.GetComponent<T>();
            m_AssetComponents.Add(_assetVO.Key, newComponent);
            return newComponent;
        }

        /// <summary>
        /// The same as GetManagedAssetComponent, but it builds the shared instance from a finished
        /// Resources request.
        /// </summary>
        internal T GetInternalManagedAssetComponentAsync<T>(string _assetKey, ResourceRequest _request) where T : UnityEngine.Component
        {
            if (m_AssetComponents.ContainsKey(_assetKey))
            {
                return (T)m_AssetComponents[_assetKey];
            }
            UnityEngine.Object loadedPrefab = this.GetInternalManagedAssetAsync<UnityEngine.Object>(_assetKey, _request);
            GameObject newAssetInst = (GameObject)UnityEngine.Object.Instantiate(loadedPrefab);
            UnityEngine.Object.DontDestroyOnLoad(newAssetInst);
            newAssetInst.transform.parent = m_AssetManager.ManagedAssetsHolder;
            T newComponent = newAssetInst.GetComponent<T>();
            m_AssetComponents.Add(_assetKey, newComponent);
            return newComponent;
        }

        /// <summary>
        /// The same, but it builds from a finished bundle request.
        /// </summary>
        internal T GetExternalManagedAssetComponentAsync<T>(string _assetKey, AssetBundleRequest _request) where T : UnityEngine.Component
        {
            if (m_AssetComponents.ContainsKey(_assetKey))
            {
                return (T)m_AssetComponents[_assetKey];
            }
            UnityEngine.Object loadedPrefab = this.GetExternalManagedAssetAsync<UnityEngine.Object>(_assetKey, _request);
            GameObject newAssetInst = (GameObject)UnityEngine.Object.Instantiate(loadedPrefab);
            UnityEngine.Object.DontDestroyOnLoad(newAssetInst);
            newAssetInst.transform.parent = m_AssetManager.ManagedAssetsHolder;
            T newComponent = newAssetInst.GetComponent<T>();
            m_AssetComponents.Add(_assetKey, newComponent);
            return newComponent;
        }
        #endregion

        #region Private methods
        UnityEngine.Object GetInternalAsset(AssetVO _assetVO)
        {
            string path = _assetVO.Path;
            // Resources.Load returns null for a missing path; that is logged and null goes back to
            // the caller.
            UnityEngine.Object loadedPrefab = Resources.Load(path);
            if (loadedPrefab != null)
            {
                return loadedPrefab;
            }
            else
            {
                Debug.LogError("[Asset Manager] - Asset with key " + _assetVO.Key + " cannot be found at path "+ path);
                return null;
            }
        }

        ResourceRequest GetInternalAssetAsync(AssetVO _assetVO)
        {
            string path = _assetVO.Path;
            ResourceRequest internalRequest = Resources.LoadAsync(path);
            if (internalRequest != null)
            {
                return internalRequest;
            }
            else
            {
                Debug.LogError("[Asset Manager] - Asset with key " + _assetVO.Key + " cannot be found at path "+path);
                return null;
            }
        }

        UnityEngine.Object GetExternalAsset(AssetVO _assetVO)
        {
            string path = _assetVO.Path;
            // m_AssetBundle is set only after the in-memory build, which is why the callers check
            // for LOADED first.
            UnityEngine.Object loadedPrefab = m_AssetBundle.LoadAsset(path);
            if (loadedPrefab != null)
            {
                return loadedPrefab;
            }
            else
            {
                Debug.LogError("[Asset Manager] - Asset with key " + _assetVO.Key + " cannot be found at path "+ path);
                return null;
            }
        }

        AssetBundleRequest GetExternalAssetAsync(AssetVO _assetVO)
        {
            string path = _assetVO.Path;
            AssetBundleRequest externalRequest = m_AssetBundle.LoadAssetAsync(path);
            if (externalRequest != null)
            {
                return externalRequest;
            }
            else
            {
                Debug.LogError("[Asset Manager] - Asset with key " + _assetVO.Key + " cannot be found at path "+path);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Teardown unhooks the update handlers and the pending call, then unloads, then clears all
        /// references.
        /// </summary>
        protected override void DisposeSelf()
        {
            Debug.Log("[Asset Manager] - Disposing " + m_LibraryVO.Key + " - " + m_PackageVO.Key);
            UpdateUtil.OnUpdate -= HandleCheckExpiryOnUpdate;
            UpdateUtil.OnUpdate -= HandleCheckAssetBundleDecompressionOnUpdate;
            UpdateUtil.CancelCall(m_WaitID);
            // ActualUnload still needs the package and library records for its logging, so it runs
            // before those are nulled.
            ActualUnload();
            m_AssetBundleCreateRequest = null;
            m_PackageVO = null;
            m_AssetBundleVO = null;
            m_AssetBundle = null;
            m_LibraryVO = null;

            if (m_Loader != null)
            {
                m_Loader.Dispose();
                m_Loader = null;
            }

            if (m_AssetManager != null)
            {
                m_AssetManager.UnloadAssetBundle(m_AssetBundleURL);
                m_AssetManager.OnDisposed -= HandleOnAssetManagerDisposed;
                m_AssetManager = null;
            }

            if (m_AssetObjs != null)
            {
                m_AssetObjs.Clear();
                m_AssetObjs = null;
            }

            if (m_AssetComponents != null)
            {
                m_AssetComponents.Clear();
                m_AssetComponents = null;
            }

            if (m_InternalRequests != null)
            {
                m_InternalRequests.Clear();
                m_InternalRequests = null;
            }
            if (m_ExternalRequests != null)
            {
                m_ExternalRequests.Clear();
                m_ExternalRequests = null;
            }

            // The events are cleared last, so the OnUnloaded raised by ActualUnload above still
            // reaches its listeners.
            OnLoadSuccess = null;
            OnUnloaded = null;
            OnLoadFailure = null;
            OnCacheSaveFailure = null;

            base.DisposeSelf();
        }
    }
}
