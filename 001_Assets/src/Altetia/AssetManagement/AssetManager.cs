/*
 * Lazily created singleton that keeps global registries of asset library descriptions, shared
 * packages, individual assets, per-library bundle URLs and loaded Unity AssetBundles. Callers
 * register library VOs with AddAssetLibraryVO, then LoadLibrary or LoadLibraries builds an
 * AssetLibraryLoader, subscribes to loader and package events and starts the load. When a package
 * reports success, its asset VOs are merged into the global asset lookup under the chosen merge
 * rule, and they are removed again when that package unloads. Asset requests by key resolve
 * through that lookup to the owning package, which produces the object directly or through an
 * AssetLoader. Cache helpers compare an MD5 text file saved in persistentDataPath against each
 * external bundle's expected MD5, and disposal tears everything down and clears the static
 * instance.
 */
using Altetia.Core;
using Altetia.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Altetia.Events;

namespace Altetia.AssetManagement
{
    public class AssetManager : KAbstractDisposable
    {
        /// <summary>
        /// Appended to cached bundle file names built by GetCachedAssetBundlePath.
        /// </summary>
        internal const string ASSET_BUNDLE_EXTENSION = ".unity3d";
        /// <summary>
        /// Appended to the companion MD5 file name built by GetCachedAssetBundleMD5Path.
        /// </summary>
        internal const string ASSET_BUNDLE_MD5_EXTENSION = ".md5txt";
        
        /// <summary>
        /// Initial value of AssetPackageExpiryTime, assigned in the constructor; this class only
        /// stores and exposes it.
        /// </summary>
        private const float DEFAULT_ASSET_PACKAGE_EXPIRY_TIME = 2f;
        /// <summary>
        /// Prefix for the MD5 file, so library "Lib", package "Pkg" and platform "Plat" give
        /// "BMD5_Lib_Pkg_Plat.md5txt" beside the bundle "Lib_Pkg_Plat.unity3d".
        /// </summary>
        const string BUNDLE_MD5_PREFIX = "BMD5_";

        /// <summary>
        /// Set on the first Instance access and reset to null at the end of DisposeSelf.
        /// </summary>
        private static AssetManager sz_instance;

        /// <summary>
        /// Asset key to Asset, which pairs the asset's VO with its owning package; filled by
        /// MergeAssetVOsIntoGlobalLookup and emptied per package by RemoveAssetVOsFromGlobalLookup.
        /// </summary>
        private Dictionary<string, Asset> m_GlobalAssetsLookup;
        /// <summary>
        /// Library key to VO, filled by AddAssetLibraryVO; every key-based load, cache check and
        /// delete starts here.
        /// </summary>
        private Dictionary<string, AssetLibraryVO> m_GlobalAssetLibraryVOLookup;
        /// <summary>
        /// Keyed as "libraryKey_packageKey", so each library and package pair maps to one shared
        /// AssetPackage.
        /// </summary>
        private Dictionary<string, AssetPackage> m_GlobalAssetPackagesLookup;
        /// <summary>
        /// Per-library bundle URL overrides; libraries without one fall back to
        /// m_DefaultExternalBundleUrl.
        /// </summary>
        private Dictionary<string, string> m_GlobalExternalBundleUrlLookup;
        /// <summary>
        /// Loaded bundles under caller-chosen keys; AddAssetBundle uses Add, so a duplicate key
        /// throws.
        /// </summary>
        private Dictionary<string, AssetBundle> m_GlobalAssetBundlesLookup;

        private AssetManagerVO m_AssetManagerVO;
        private AssetModeVO m_ActiveAssetModeVO;
        private Transform m_ManagedAssetsHolder;
        private string m_DefaultExternalBundleUrl;
        private string m_AssetBundlePlatform;
        private float m_AssetPackageExpiryTime;

        
        public event EventHandler OnCachingPrepped;
        public event EventHandler OnDisposing;
        public event EventHandler OnDisposed;
        public event EventHandler<AssetLibraryLoaderEventArgs> OnLibraryLoaderLoadFailure;
        public event EventHandler<AssetLibraryLoaderEventArgs> OnLibraryLoaderCacheSaveFailure;


        /// <summary>
        /// The constructor can throw for an unsupported platform; sz_instance then stays null and
        /// each later access tries again.
        /// </summary>
        public static AssetManager Instance
        {
            get
            {
                if (sz_instance == null)
                {
                    sz_instance = new AssetManager();
                }
                return sz_instance;
            }
        }
        public Transform ManagedAssetsHolder
        {
            get { return m_ManagedAssetsHolder; }
        }
        public string DefaultExternalBundleURL
        {
            get { return m_DefaultExternalBundleUrl; }
            set { m_DefaultExternalBundleUrl = value; }
        }
        public AssetModeVO ActiveAssetModeVO
        {
            get { return m_ActiveAssetModeVO; }
            set { m_ActiveAssetModeVO = value; }
        }
        public AssetManagerVO AssetManagerVO
        {
            get { return m_AssetManagerVO; }
            set { m_AssetManagerVO = value; }
        }
        public float AssetPackageExpiryTime
        {
            get { return m_AssetPackageExpiryTime; }
            set { m_AssetPackageExpiryTime = value; }
        }
        /// <summary>
        /// Reads through ActiveAssetModeVO, so that property must be assigned before this is used.
        /// </summary>
        public float AssetMultiplier
        {
            get { return m_ActiveAssetModeVO.AssetMultiplier; }
        }
        public string AssetBundlePlatform
        {
            get { return m_AssetBundlePlatform; }
        }


        /// <summary>
        /// Private, so the only way to get a manager is the Instance property.
        /// </summary>
        private AssetManager()
        {
            m_GlobalAssetsLookup = new Dictionary<string, Asset>();
            m_GlobalAssetLibraryVOLookup = new Dictionary<string, AssetLibraryVO>();
            m_GlobalAssetPackagesLookup = new Dictionary<string, AssetPackage>();
            m_GlobalExternalBundleUrlLookup = new Dictionary<string, string>();
            m_GlobalAssetBundlesLookup = new Dictionary<string, AssetBundle>();

            // The holder is a plain GameObject placed a million units from the origin on each axis
            // and marked DontDestroyOnLoad, so it and anything parented under it survive scene
            // changes.
            GameObject managedAssetsHolderGO = new GameObject();
            managedAssetsHolderGO.name = "[Managed Assets Holder]";
            m_ManagedAssetsHolder = managedAssetsHolderGO.transform;
            m_ManagedAssetsHolder.position = new Vector3(-1000000f, -1000000f, -1000000f);
            GameObject.DontDestroyOnLoad(managedAssetsHolderGO);

            m_AssetPackageExpiryTime = DEFAULT_ASSET_PACKAGE_EXPIRY_TIME;

            // The platform string becomes the last part of every cached bundle file name and
            // selects the bundle entry inside each AssetPackageVO.
            m_AssetBundlePlatform = AssetUtil.RuntimePlatformToAssetPlatform();
            // Throwing here leaves the singleton unassigned, because the assignment in Instance
            // never completes.
            if (m_AssetBundlePlatform == "NOT_IMPLEMENTED")
            {
                throw new Exception("[Asset Manager] - Runtime Platform is " + Application.platform + " but no corresponding AssetPlatformConstants exist.");
            }
        }
        /// <summary>
        /// Polls every update rather than waiting in place; HandleOnPrepCachingProgress detaches
        /// itself once Unity's Caching system reports ready.
        /// </summary>
        public void PrepCaching()
        {
            UpdateUtil.OnUpdate += HandleOnPrepCachingProgress;
        }
        private void HandleOnPrepCachingProgress(object _sender, UpdateEventArgs _args)
        {
            // Until Caching.ready is true, each update call does nothing; on the first ready frame
            // the handler unsubscribes before notifying OnCachingPrepped.
            if (Caching.ready)
            {
                UpdateUtil.OnUpdate -= HandleOnPrepCachingProgress;
                EventUtil.NotifyEvent(OnCachingPrepped, this);
            }
        }
        /// <summary>
        /// Overwrites any earlier URL for the same library key.
        /// </summary>
        public void SetExternalBundleUrlForLibrary(string _url, string _assetLibraryKey)
        {
            m_GlobalExternalBundleUrlLookup[_assetLibraryKey] = _url;
        }
        /// <summary>
        /// Returns m_DefaultExternalBundleUrl, which may still be null, when no override was set
        /// for the key.
        /// </summary>
        public string GetExternalBundleUrlForLibrary(string _assetLibraryKey)
        {
            if(m_GlobalExternalBundleUrlLookup.ContainsKey(_assetLibraryKey))
            {
                return m_GlobalExternalBundleUrlLookup[_assetLibraryKey];
            }
            return m_DefaultExternalBundleUrl;
        }
        /// <summary>
        /// Clears Unity's Caching store; the bundle and MD5 files written under persistentDataPath
        /// are removed separately by DeleteCachedLibrary.
        /// </summary>
        public void WipeCache()
        {
            Caching.CleanCache();
        }

        /// <summary>
        /// Library "Lib" with package "Pkg" gives key "Lib_Pkg"; the first call creates and stores
        /// the package, and later calls return that same instance.
        /// </summary>
        internal AssetPackage GetOrCreateAssetPackage(AssetLibraryVO _libraryVO, AssetPackageVO _packageVO)
        {
            AssetPackage ret;
            string packageKey = _libraryVO.Key + "_" + _packageVO.Key;
            if (!m_GlobalAssetPackagesLookup.ContainsKey(packageKey))
            {
                ret = new AssetPackage(_libraryVO, _packageVO);
                m_GlobalAssetPackagesLookup.Add(packageKey, ret);
            }
            else
            {
                ret = m_GlobalAssetPackagesLookup[packageKey];
            }
            return ret;

        }
        /// <summary>
        /// The null check comes first because Dictionary.ContainsKey throws on a null key; an
        /// unknown key also yields null.
        /// </summary>
        internal AssetBundle GetAssetBundle(string _key)
        {
            if (_key != null && m_GlobalAssetBundlesLookup.ContainsKey(_key))
            {
                return m_GlobalAssetBundlesLookup[_key];
            }
            return null;
        }
        /// <summary>
        /// Unload(false) frees the bundle but leaves objects already loaded from it alive, unlike
        /// the Unload(true) used in DisposeSelf; an unknown key does nothing.
        /// </summary>
        internal void UnloadAssetBundle(string _key)
        {
            AssetBundle bundle = GetAssetBundle(_key);
            if (bundle != null)
            {
                bundle.Unload(false);
                m_GlobalAssetBundlesLookup.Remove(_key);
            }
        }
        internal void AddAssetBundle(string _key, AssetBundle _bundle)
        {
            m_GlobalAssetBundlesLookup.Add(_key, _bundle);
        }

        /// <summary>
        /// Logs an error and returns null for an unknown key; every public Get method below
        /// resolves its key through here.
        /// </summary>
        private Asset GetAsset(string _key)
        {
            if (!m_GlobalAssetsLookup.ContainsKey(_key))
            {
                Debug.LogError("[Asset Manager] - Asset with key " + _key + " does not exist in the global lookup!");
                return null;
            }
            else
            {
                return m_GlobalAssetsLookup[_key];
            }
        }
        /// <summary>
        /// Resolves the key to its Asset and delegates to the owning package with the asset's VO.
        /// </summary>
        public T GetNewAsset<T>(string _key) where T : UnityEngine.Object
        {
            Asset asset = GetAsset(_key);
            return asset.Package.GetNewAsset<T>(asset.AssetVO);
        }
        /// <summary>
        /// The loader is created here and returned at once; the owning package reports results
        /// through it.
        /// </summary>
        public AssetLoader GetNewAssetAsync(string _key)
        {
            AssetLoader ret = new AssetLoader();
            Asset asset = GetAsset(_key);
            asset.Package.GetNewAssetAsync(ret, asset.AssetVO);
            return ret;
        }
        /// <summary>
        /// All keys share one AssetLoader, so a caller can follow a batch spread across several
        /// packages through a single object.
        /// </summary>
        public AssetLoader GetNewAssetsAsync(List<string> _keys)
        {
            AssetLoader ret = new AssetLoader();
            for(int i = 0; i < _keys.Count; i++)
            {
                Asset asset = GetAsset(_keys[i]);
                asset.Package.GetNewAssetAsync(ret, asset.AssetVO);
            }
            return ret;
        }
        public T GetNewAssetComponent<T>(string _key) where T : UnityEngine.Component
        {
            Asset asset = GetAsset(_key);
            return asset.Package.GetNewAssetComponent<T>(asset.AssetVO);
        }
        /// <summary>
        /// Has no separate path: it calls GetNewAssetAsync, and the plural form below likewise
        /// calls GetNewAssetsAsync.
        /// </summary>
        public AssetLoader GetNewAssetComponentAsync(string _key)
        {
            return GetNewAssetAsync(_key);
        }
        public AssetLoader GetNewAssetComponentsAsync(List<string> _keys)
        {
            return GetNewAssetsAsync(_keys);
        }
        public T GetManagedAsset<T>(string _key) where T : UnityEngine.Object
        {
            Asset asset = GetAsset(_key);
            return asset.Package.GetManagedAsset<T>(asset.AssetVO);
        }
        public AssetLoader GetManagedAssetAsync(string _key)
        {
            AssetLoader ret = new AssetLoader();
            Asset asset = GetAsset(_key);
            asset.Package.GetManagedAssetAsync(ret, asset.AssetVO);
            return ret;
        }
        public AssetLoader GetManagedAssetsAsync(List<string> _keys)
        {
            AssetLoader ret = new AssetLoader();
            for(int i = 0; i < _keys.Count; i++)
            {
                Asset asset = GetAsset(_keys[i]);
                asset.Package.GetManagedAssetAsync(ret, asset.AssetVO);
            }
            return ret;
        }
        public T GetManagedAssetComponent<T>(string _key) where T : UnityEngine.Component
        {
            Asset asset = GetAsset(_key);
            return asset.Package.GetManagedAssetComponent<T>(asset.AssetVO);
        }
        /// <summary>
        /// Same as GetManagedAssetAsync; the plural form below likewise calls
        /// GetManagedAssetsAsync.
        /// </summary>
        public AssetLoader GetManagedAssetComponentAsync(string _key)
        {
            return GetManagedAssetAsync(_key);
        }
        public AssetLoader GetManagedAssetComponentsAsync(List<string> _keys)
        {
            return GetManagedAssetsAsync(_keys);
        }
        
        /// <summary>
        /// Wraps the key in a one-element array and goes through the key-based LoadLibraries.
        /// </summary>
        public AssetLibraryLoader LoadLibrary(string _assetLibraryKey, bool _loadBundleIntoMemory, AssetLibraryMergeEnum _mergeRule = AssetLibraryMergeEnum.ERROR)
        {
            string[] keys = { _assetLibraryKey };
            return LoadLibraries(keys, _loadBundleIntoMemory, _mergeRule);
        }
        public AssetLibraryLoader LoadLibrary(AssetLibraryVO _assetLibraryVO, bool _loadBundleIntoMemory, AssetLibraryMergeEnum _mergeRule = AssetLibraryMergeEnum.ERROR)
        {
            List<AssetLibraryVO> vos = new List<AssetLibraryVO>();
            vos.Add(_assetLibraryVO);
            return LoadLibraries(vos, _loadBundleIntoMemory, _mergeRule);
        }
        /// <summary>
        /// Every key is resolved before a loader is created, so one unregistered key throws and
        /// nothing starts loading.
        /// </summary>
        public AssetLibraryLoader LoadLibraries(IEnumerable<string> _assetLibraryKeys, bool _loadBundleIntoMemory, AssetLibraryMergeEnum _mergeRule = AssetLibraryMergeEnum.ERROR)
        {
            List<AssetLibraryVO> vos = new List<AssetLibraryVO>();
            AssetLibraryVO vo;
            foreach (string key in _assetLibraryKeys)
            {
                if(!m_GlobalAssetLibraryVOLookup.ContainsKey(key))
                {
                    throw new Exception("Tried to get AssetLibraryVO with key " + key + " but it doesn't exist. Did you add it with AssetManager.Instance.AddAssetLibraryVO?");
                }
                else
                {
                    vo = m_GlobalAssetLibraryVOLookup[key];
                    vos.Add(vo);
                }
            }
            return LoadLibraries(vos, _loadBundleIntoMemory, _mergeRule);
        }
        /// <summary>
        /// Handlers are attached and merge rules set before Load is called, so events raised during
        /// or after loading reach them.
        /// </summary>
        public AssetLibraryLoader LoadLibraries(IEnumerable<AssetLibraryVO> _assetLibraryVOs, bool _loadBundleIntoMemory, AssetLibraryMergeEnum _mergeRule = AssetLibraryMergeEnum.ERROR)
        {
            AssetLibraryLoader loader = new AssetLibraryLoader();
            loader.AddVOs(_assetLibraryVOs);
            loader.OnLoadSuccess += HandleOnLibraryLoaderSuccess;
            loader.OnLoadFailure += HandleOnLibraryLoaderFailure;
            loader.OnCacheSaveFailure += HandleOnLibraryLoaderCacheSaveFailure;

            List<AssetPackage> packages = loader.AssetPackages;
            for(int i = 0; i < packages.Count; i++)
            {
                // The merge rule is written onto the package itself and read later by
                // MergeAssetVOsIntoGlobalLookup when that package succeeds.
                AssetPackage package = packages[i];
                package.MergeRule = _mergeRule;
                package.OnLoadSuccess += HandleOnPackageLoadSuccess;
                package.OnLoadFailure += HandleOnPackageLoadFailure;
            }
            
            // The loader is returned so callers can follow its outcome; the manager raises no
            // success event of its own.
            loader.Load(_loadBundleIntoMemory);
            return loader;
        }

        /// <summary>
        /// Forwards without unsubscribing, so a loader can report cache save failures and still
        /// later succeed or fail.
        /// </summary>
        private void HandleOnLibraryLoaderCacheSaveFailure(object _sender, AssetLibraryLoaderEventArgs _args)
        {
            EventUtil.NotifyEvent(OnLibraryLoaderCacheSaveFailure, this, _args);
        }
        /// <summary>
        /// Success only detaches the manager's handlers; package-level merging happens in
        /// HandleOnPackageLoadSuccess.
        /// </summary>
        private void HandleOnLibraryLoaderSuccess(object _sender, AssetLibraryLoaderEventArgs _args)
        {
            _args.Loader.OnLoadSuccess -= HandleOnLibraryLoaderSuccess;
            _args.Loader.OnLoadFailure -= HandleOnLibraryLoaderFailure;
            _args.Loader.OnCacheSaveFailure -= HandleOnLibraryLoaderCacheSaveFailure;
        }
        /// <summary>
        /// Detaches first, then forwards the failure to the manager's public event.
        /// </summary>
        private void HandleOnLibraryLoaderFailure(object _sender, AssetLibraryLoaderEventArgs _args)
        {
            _args.Loader.OnLoadSuccess -= HandleOnLibraryLoaderSuccess;
            _args.Loader.OnLoadFailure -= HandleOnLibraryLoaderFailure;
            _args.Loader.OnCacheSaveFailure -= HandleOnLibraryLoaderCacheSaveFailure;

            EventUtil.NotifyEvent(OnLibraryLoaderLoadFailure, this, _args);
        }
        /// <summary>
        /// A failed package is only detached; nothing of it was merged.
        /// </summary>
        private void HandleOnPackageLoadFailure(object _sender, AssetPackageEventArgs _args)
        {
            AssetPackage package = _args.Package;
            package.OnLoadSuccess -= HandleOnPackageLoadSuccess;
            package.OnLoadFailure -= HandleOnPackageLoadFailure;
        }
        /// <summary>
        /// Swaps load handlers for OnUnloaded, so the package's assets are withdrawn from the
        /// global lookup when it unloads.
        /// </summary>
        private void HandleOnPackageLoadSuccess(object _sender, AssetPackageEventArgs _args)
        {
            AssetPackage package = _args.Package;
            package.OnLoadSuccess -= HandleOnPackageLoadSuccess;
            package.OnLoadFailure -= HandleOnPackageLoadFailure;
            package.OnUnloaded += HandleOnPackageUnloaded;

            // AreContentsMerged keeps a package from merging its assets twice if it reports
            // success more than once.
            if (!package.AreContentsMerged)
            {
                package.AreContentsMerged = true;
                MergeAssetVOsIntoGlobalLookup(package);
            }
        }
        /// <summary>
        /// Detaches and withdraws the package's assets only if they were merged, then clears the
        /// flag so a later success can merge again.
        /// </summary>
        private void HandleOnPackageUnloaded(object _sender, AssetPackageEventArgs _args)
        {
            AssetPackage package = _args.Package;
            package.OnUnloaded -= HandleOnPackageUnloaded;
            if (package.AreContentsMerged)
            {
                RemoveAssetVOsFromGlobalLookup(package);
                package.AreContentsMerged = false;
            }
        }
        /// <summary>
        /// For each asset VO in the package, a key already in the global lookup is handled by the
        /// package's merge rule. With "a" owned by another package and this package holding "a" and
        /// "b": OVERWRITE disposes the old "a" and adds both; IGNORE adds only "b"; ERROR, also the
        /// default, throws on "a".
        /// </summary>
        private void MergeAssetVOsIntoGlobalLookup(AssetPackage _package)
        {
            Dictionary<string, AssetVO> assets = _package.PackageVO.Assets;
            AssetLibraryMergeEnum mergeRule = _package.MergeRule;
            Asset asset, oldAsset;
            AssetVO vo;
            bool shouldMerge;
            string voKey;
            foreach (KeyValuePair<string, AssetVO> kvp in assets)
            {
                vo = kvp.Value;
                // The lookup is keyed by the VO's own Key, not by the dictionary key it is stored
                // under in the package.
                voKey = vo.Key;

                shouldMerge = true;
                if (m_GlobalAssetsLookup.ContainsKey(voKey))
                {
                    switch (mergeRule)
                    {
                        case AssetLibraryMergeEnum.OVERWRITE:
                            oldAsset = m_GlobalAssetsLookup[voKey];
                            m_GlobalAssetsLookup.Remove(voKey);
                            oldAsset.Dispose();
                            break;
                        case AssetLibraryMergeEnum.IGNORE:
                            shouldMerge = false;
                            break;
                        case AssetLibraryMergeEnum.ERROR:
                        default:
                            oldAsset = m_GlobalAssetsLookup[voKey];
                            shouldMerge = false;
                            throw new Exception("Trying to add Asset with Key " + voKey + " from " + _package.LibraryVO.Key + " - " + _package.PackageVO.Key + " but it already exists in " + oldAsset.Package.LibraryVO.Key + " - " + oldAsset.Package.PackageVO.Key);
                    }
                }

                if (shouldMerge)
                {
                    asset = new Asset();
                    asset.AssetVO = vo;
                    asset.Package = _package;
                    m_GlobalAssetsLookup.Add(voKey, asset);
                }
            }
        }
        /// <summary>
        /// An entry is removed only if it still points at this package, so an asset replaced by
        /// OVERWRITE or kept under IGNORE by another package stays. Every VO of the package is
        /// disposed either way.
        /// </summary>
        private void RemoveAssetVOsFromGlobalLookup(AssetPackage _package)
        {
            Dictionary<string, AssetVO> assets = _package.PackageVO.Assets;
            AssetVO vo;
            Asset asset;
            foreach (KeyValuePair<string, AssetVO> kvp in assets)
            {
                vo = kvp.Value;
                if (m_GlobalAssetsLookup.TryGetValue(vo.Key, out asset) && asset.Package == _package)
                {
                    m_GlobalAssetsLookup.Remove(vo.Key);
                }
                vo.Dispose();
            }
        }
        
        /// <summary>
        /// Replaces any VO already registered under the same key.
        /// </summary>
        public void AddAssetLibraryVO(AssetLibraryVO _vo)
        {
            m_GlobalAssetLibraryVOLookup[_vo.Key] = _vo;
        }
        /// <summary>
        /// Stops at the first uncached library; an empty sequence returns true.
        /// </summary>
        public bool AreLibrariesCached(IEnumerable<string> _libraryKeys)
        {
            foreach(string key in _libraryKeys)
            {
                if(!IsLibraryCached(key))
                {
                    return false;
                }
            }
            return true;
        }
        public bool AreLibrariesCached(IEnumerable<AssetLibraryVO> _libraryVOs)
        {
            foreach (AssetLibraryVO vo in _libraryVOs)
            {
                if (!IsLibraryCached(vo))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// An unregistered key counts as not cached rather than throwing.
        /// </summary>
        public bool IsLibraryCached(string _libraryKey)
        {
            if (!m_GlobalAssetLibraryVOLookup.ContainsKey(_libraryKey))
            {
                return false;
            }
            else
            {
                AssetLibraryVO vo = m_GlobalAssetLibraryVOLookup[_libraryKey];
                return IsLibraryCached(vo);
            }
        }
        /// <summary>
        /// Only packages named in the active mode's PackageFallbackOrder, or the internal package,
        /// are checked. Internal and streaming packages, and all packages when external bundles
        /// come from StreamingAssets, need no cached copy and are skipped. Each remaining package
        /// needs both cached files present and a matching MD5, so a library with no package left to
        /// check counts as cached.
        /// </summary>
        public bool IsLibraryCached(AssetLibraryVO _libraryVO)
        {
            AssetPackageVO package;
            AssetBundleVO bundle;
            string path, cachedPath, cachedMD5;
            // With AssetPackageKeyword "Pkg" this gives "PkgKInternal"; both m_AssetManagerVO and
            // ActiveAssetModeVO must be assigned before calling.
            string internalPackageKey = m_AssetManagerVO.AssetPackageKeyword + "KInternal";
            foreach (KeyValuePair<string, AssetPackageVO> kvp in _libraryVO.Packages)
            {
                package = kvp.Value;
                if (ActiveAssetModeVO.PackageFallbackOrder.IndexOf(kvp.Key) == -1
                    && kvp.Key != internalPackageKey)
                {
                    continue;
                }

                if (!package.IsInternal && !package.IsStreaming && !m_AssetManagerVO.ShouldLoadExternalBundlesFromStreamingAssets)
                {
                    bundle = package.AssetBundles[AssetBundlePlatform];
                    path = GetCachedAssetBundleMD5Path(_libraryVO, package);
                    cachedPath = GetCachedAssetBundlePath(_libraryVO, package);
                    // Either file missing means the library is not cached; an unreadable MD5 file
                    // counts the same way.
                    if (File.Exists(path) && File.Exists(cachedPath))
                    {
                        try
                        {
                            cachedMD5 = File.ReadAllText(path);
                        }
                        catch(Exception)
                        {
                            return false;
                        }
                        // Plain string inequality, so the file must hold exactly the expected MD5
                        // text, with no extra whitespace and matching case.
                        if(cachedMD5 != bundle.MD5)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    continue;
                }
            }
            return true;
        }
        public void DeleteCachedLibraries(List<string> _libraryKeys)
        {
            for(int i = 0; i < _libraryKeys.Count; i++)
            {
                DeleteCachedLibrary(_libraryKeys[i]);
            }
        }
        public void DeleteCachedLibraries(List<AssetLibraryVO> _libraryVOs)
        {
            for (int i = 0; i < _libraryVOs.Count; i++)
            {
                DeleteCachedLibrary(_libraryVOs[i]);
            }
        }
        /// <summary>
        /// Unlike IsLibraryCached, an unregistered key throws here instead of returning a value.
        /// </summary>
        public void DeleteCachedLibrary(string _libraryKey)
        {
            if (!m_GlobalAssetLibraryVOLookup.ContainsKey(_libraryKey))
            {
                throw new Exception("Tried to get AssetLibraryVO with key " + _libraryKey + " but it doesn't exist. Did you add it with AssetManager.Instance.AddAssetLibraryVO?");
            }
            else
            {
                AssetLibraryVO vo = m_GlobalAssetLibraryVOLookup[_libraryKey];
                DeleteCachedLibrary(vo);
            }
        }
        /// <summary>
        /// Deletes the files of every non-internal package, with no filtering by asset mode or
        /// streaming flags as in IsLibraryCached. Each failed delete is logged and skipped; since
        /// the MD5 file goes first, a library whose bundle could not be deleted still reads as not
        /// cached.
        /// </summary>
        public void DeleteCachedLibrary(AssetLibraryVO _libraryVO)
        {
            AssetPackageVO package;
            string md5Path, cachedPath;
            foreach (KeyValuePair<string, AssetPackageVO> kvp in _libraryVO.Packages)
            {
                package = kvp.Value;
                if (!package.IsInternal)
                {
                    md5Path = GetCachedAssetBundleMD5Path(_libraryVO, package);
                    cachedPath = GetCachedAssetBundlePath(_libraryVO, package);
                    if (File.Exists(md5Path))
                    {
                        try
                        {
                            File.Delete(md5Path);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Unable to delete cached file with path " + md5Path + " due to exception : " + e.ToString() + "\n\nFailing silently.");
                        }
                    }
                    if (File.Exists(cachedPath))
                    {
                        try
                        {
                            File.Delete(cachedPath);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Unable to delete cached file with path " + cachedPath + " due to exception : " + e.ToString() + "\n\nFailing silently.");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gives persistentDataPath + "/Lib_Pkg_Plat.unity3d" for library "Lib", package "Pkg" and
        /// platform "Plat".
        /// </summary>
        public string GetCachedAssetBundlePath(AssetLibraryVO _libraryVO, AssetPackageVO _packageVO)
        {
            return Application.persistentDataPath + "/" + GetAssetBundleFileName(_libraryVO, _packageVO) + ASSET_BUNDLE_EXTENSION;
        }
        public string GetCachedAssetBundleMD5Path(AssetLibraryVO _libraryVO, AssetPackageVO _packageVO)
        {
            return Application.persistentDataPath + "/" + BUNDLE_MD5_PREFIX + GetAssetBundleFileName(_libraryVO, _packageVO) + ASSET_BUNDLE_MD5_EXTENSION;
        }
        /// <summary>
        /// The platform string is part of the name, so caches for different platforms use different
        /// files.
        /// </summary>
        public string GetAssetBundleFileName(AssetLibraryVO _libraryVO, AssetPackageVO _packageVO)
        {
            return _libraryVO.Key + "_" + _packageVO.Key + "_" + AssetBundlePlatform;
        }
        
        /// <summary>
        /// OnDisposing fires first while every registry is still intact; library VOs, packages and
        /// assets are then disposed in that order. Bundles use Unload(true), which also destroys
        /// objects loaded from them, and the holder GameObject is destroyed. Afterward the
        /// dictionaries are nulled, so any call that reaches them throws.
        /// </summary>
        protected override void DisposeSelf()
        {
            EventUtil.NotifyEvent(OnDisposing, this);
            OnDisposing = null;
            OnLibraryLoaderLoadFailure = null;
            OnLibraryLoaderCacheSaveFailure = null;
            UpdateUtil.OnUpdate -= HandleOnPrepCachingProgress;
            OnCachingPrepped = null;
            foreach (KeyValuePair<string, AssetLibraryVO> kvp in m_GlobalAssetLibraryVOLookup)
            {
                kvp.Value.Dispose();
            }
            foreach (KeyValuePair<string, AssetPackage> kvp in m_GlobalAssetPackagesLookup)
            {
                kvp.Value.Dispose();
            }
            foreach (KeyValuePair<string, Asset> kvp in m_GlobalAssetsLookup)
            {
                kvp.Value.Dispose();
            }
            foreach (KeyValuePair<string, AssetBundle> kvp in m_GlobalAssetBundlesLookup)
            {
                kvp.Value.Unload(true);
            }
            if(m_ManagedAssetsHolder != null)
            {
                GameObject.Destroy(m_ManagedAssetsHolder.gameObject);
            }
            
            m_GlobalAssetLibraryVOLookup.Clear();
            m_GlobalAssetPackagesLookup.Clear();
            m_GlobalAssetsLookup.Clear();
            m_GlobalAssetBundlesLookup.Clear();
            m_GlobalAssetLibraryVOLookup = null;
            m_GlobalAssetPackagesLookup = null;
            m_GlobalAssetsLookup = null;
            m_GlobalAssetBundlesLookup = null;

            // OnDisposed is raised after the teardown and before the base class runs its own
            // disposal.
            EventUtil.NotifyEvent(OnDisposed, this);
            OnDisposed = null;
            base.DisposeSelf();
            
            // Clearing the singleton makes the next Instance access build a new manager with a new
            // holder object.
            sz_instance = null;
        }
    }
}
