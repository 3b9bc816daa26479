/*
 * Gathers the asset packages named by library value objects and loads them together, reporting one
 * combined progress value and one success or failure. AddVOs must fill the package list before
 * Load. Load hooks each package's success, failure and cache-save-failure events, starts every
 * package, and polls progress on each update. Success is raised once the count of package
 * successes reaches the package count. The first package failure unhooks all packages, stops
 * polling and leaves the state FAILED, so Load may be called again. Packages whose cache save
 * failed wait in a queue for RetrySavingBundlesToCache.
 */
using System;
using Altetia.Core;
using Altetia.Enum;
using Altetia.Util;
using Altetia.Events;
using System.Collections.Generic;

using UnityEngine;
using Altetia;

namespace Altetia.AssetManagement
{

    public class AssetLibraryLoader : KAbstractDisposable
    {

        #region Fields

        /// <summary>
        /// Packages chosen by AddVOs; their count is the number of successes Load waits for.
        /// </summary>
        private List<AssetPackage> m_AssetPackages;
        private List<AssetPackage> m_CachePendingPackages;

        /// <summary>
        /// Sum of BytesTotal over the packages added in the latest AddVOs call; it is the
        /// denominator for byte-weighted progress.
        /// </summary>
        private float m_BytesTotal;

        /// <summary>
        /// Load runs only from UNLOADED or FAILED, and Unload does nothing when the state is
        /// already UNLOADED.
        /// </summary>
        private LoadableStateEnum m_State;


        private float m_Progress;

        /// <summary>
        /// Successes counted since the last Load; it is reset there before any package starts.
        /// </summary>
        private int m_SuccessfullyLoadedPackages;

        /// <summary>
        /// Key of a package that is kept even when it is absent from the fallback order, built as
        /// the manager's package keyword followed by "KInternal".
        /// </summary>
        private string m_KInternalFallback;

        #endregion

        #region Events

        public event EventHandler<AssetLibraryLoaderEventArgs> OnLoadProgress;
        public event EventHandler<AssetLibraryLoaderEventArgs> OnLoadSuccess;
        public event EventHandler<AssetLibraryLoaderEventArgs> OnLoadFailure;
        public event EventHandler<AssetLibraryLoaderEventArgs> OnCacheSaveFailure;

        #endregion

        #region Properties

        public float Progress
        {
            get { return m_Progress; }
        }

        internal List <AssetPackage> AssetPackages
        {
            get { return m_AssetPackages; }
        }

        #endregion

        #region Constructor / Initialization

        /// <summary>
        /// Reads AssetManager.Instance, so the manager must exist before a loader is built.
        /// </summary>
        internal AssetLibraryLoader() 
        {
			m_AssetPackages = new List<AssetPackage>();
            m_CachePendingPackages = new List<AssetPackage>();

			m_State = LoadableStateEnum.UNLOADED;

            m_KInternalFallback = AssetManager.Instance.AssetManagerVO.AssetPackageKeyword + "KInternal";
        }
           
		#endregion

        #region Package Model / Controller

		/// <summary>
		/// Walks every package of every library and keeps only those whose key is in the active
		/// mode's PackageFallbackOrder or equals the internal fallback key. For example, with a
		/// fallback order of "hd" and "sd", a package keyed "ld" is skipped. Kept packages come
		/// from GetOrCreateAssetPackage, and their byte sizes are summed.
		/// </summary>
		internal void AddVOs (IEnumerable<AssetLibraryVO> _assetLibraryVOs) 
		{
            m_BytesTotal = 0f;

            AssetPackageVO _package;
            AssetPackage _assetPackage;

            // first, set up our fallback order by adding the priority
            foreach (AssetLibraryVO _vo in _assetLibraryVOs)
            {
                foreach (KeyValuePair<string, AssetPackageVO> _entry in _vo.Packages)
                {
                    _package = _entry.Value;

                    if (AssetManager.Instance.ActiveAssetModeVO.PackageFallbackOrder.IndexOf(_entry.Key) != -1 || _entry.Key == m_KInternalFallback)
                    {
                        _assetPackage = AssetManager.Instance.GetOrCreateAssetPackage(_vo, _package);
                        m_BytesTotal += _assetPackage.BytesTotal;

                        m_AssetPackages.Add(_assetPackage);

                    }
                }
            }
		}

        /// <summary>
        /// A call while LOADING or LOADED is ignored, so this loader never starts its packages
        /// twice.
        /// </summary>
        internal void Load(bool _loadBundleIntoMemory)
		{
            if (m_State == LoadableStateEnum.UNLOADED || m_State == LoadableStateEnum.FAILED)
            {
                m_State = LoadableStateEnum.LOADING;

                m_SuccessfullyLoadedPackages = 0;

                int _index = 0;
                int _length = m_AssetPackages.Count;
                AssetPackage _package;

                if (_length == 0)
                {
                    // With no packages, success is dispatched one frame later rather than inside
                    // Load, so handlers attached after Load returns still see it.
                    UpdateUtil.CallLaterFrames(1, DispatchSuccess);
                }
                else
                {
                    for (_index = 0; _index < _length; _index++)
                    {
						_package = m_AssetPackages [_index];
						// Listeners go on before the package's Load call, so an event raised from
						// inside that call is still caught.
						AddPackageListeners (_package);
                        _package.Load(_loadBundleIntoMemory);
					}

					UpdateUtil.OnUpdate += HandleLoadPackagesOnUpdate;
				}
			}
		}

        #endregion

        #region Caching Management

        /// <summary>
        /// Queues the package for a later retry and forwards the failure to this loader's
        /// listeners.
        /// </summary>
        private void HandleOnCacheSaveFailure(object _sender, AssetPackageEventArgs _args)
        {
            m_CachePendingPackages.Add(_args.Package);

            EventUtil.NotifyEvent<AssetLibraryLoaderEventArgs>(OnCacheSaveFailure, this, new AssetLibraryLoaderEventArgs(this));
        }

        public void RetrySavingBundlesToCache()
        {
            int _index = 0;
            int _length = m_CachePendingPackages.Count;
            AssetPackage _package;

            for (_index = 0; _index < _length; _index++)
            {
                _package = m_CachePendingPackages[_index];
                _package.RetrySavingBundleToCache();
            }

            // Removes only the entries present when the loop began, so anything appended during
            // the retries stays queued.
            m_CachePendingPackages.RemoveRange(0, _length);
        }

        #endregion Caching Management

        #region Package Event Management

		/// <summary>
		/// One failing package fails the whole library. Listeners come off every package, including
		/// ones still loading, but no package is unloaded here.
		/// </summary>
		private void HandleOnPackageLoadFailure(object _sender, AssetPackageEventArgs _args) 
		{
            int _index = 0;
            int _length = m_AssetPackages.Count;
            AssetPackage _package;

            for (_index = 0; _index < _length; _index++)
            {
                _package = m_AssetPackages[_index];
                RemovePackageListeners(_package);
            }

			UpdateUtil.OnUpdate -= HandleLoadPackagesOnUpdate;
			m_State = LoadableStateEnum.FAILED;
			
			EventUtil.NotifyEvent<AssetLibraryLoaderEventArgs>(OnLoadFailure, this, new AssetLibraryLoaderEventArgs (this));
		}

        /// <summary>
        /// Each success unhooks only its own package; with three packages, the third success stops
        /// polling and dispatches overall success.
        /// </summary>
        private void HandleOnPackageLoadSuccess (object _sender, AssetPackageEventArgs _args) 
		{
            RemovePackageListeners(_args.Package);
            m_SuccessfullyLoadedPackages++;

            if (m_SuccessfullyLoadedPackages >= m_AssetPackages.Count)
            {
                UpdateUtil.OnUpdate -= HandleLoadPackagesOnUpdate;
                DispatchSuccess();
            }
		}

        #endregion

        #region Success - Failure Management

        private void DispatchSuccess()
        {
            // State and progress are final before the event fires, so handlers read LOADED and 1.
            m_State = LoadableStateEnum.LOADED;
            m_Progress = 1f;

            EventUtil.NotifyEvent<AssetLibraryLoaderEventArgs>(OnLoadSuccess, this, new AssetLibraryLoaderEventArgs(this));
        }

        #endregion

        #region Unloading

        /// <summary>
        /// Also runs while LOADING: it cancels polling and passes immediate to each package's
        /// Unload. The cache retry queue is left unchanged.
        /// </summary>
        public void Unload(bool immediate = false)
        {
            if (m_State != LoadableStateEnum.UNLOADED)
            {
                UpdateUtil.OnUpdate -= HandleLoadPackagesOnUpdate;

                int _index = 0;
                int _length = m_AssetPackages.Count;
                AssetPackage _package;

                for (_index = 0; _index < _length; _index++)
                {
                    _package = m_AssetPackages[_index];
                    RemovePackageListeners(_package);
                    _package.Unload(immediate);
                }

                m_State = LoadableStateEnum.UNLOADED;
            }
        }

		#endregion

		#region Update

		private void HandleLoadPackagesOnUpdate (object _sender, UpdateEventArgs _args) 
		{
            // Guards against an update arriving after disposal, when the package list is null.
            if(IsDisposed)
            {
                return;
            }

			int _index = 0;
			int _length = m_AssetPackages.Count;
			AssetPackage _package;

            float _loadPercentage = 0;

			for (_index = 0; _index < _length; _index++) 
			{
				_package = m_AssetPackages [_index];
				// ratio of package in total asset: <package loaded bytes> / <total bytes of all packages>
				// should match the ratio of bytes loaded so far by each package automatically.
				_loadPercentage += m_BytesTotal > 0 ? _package.BytesTotal * _package.Progress / m_BytesTotal : _package.Progress / _length;
			}

            // Example: packages of 300 and 100 bytes at progress 0.5 and 1 give 300*0.5/400 +
            // 100*1/400 = 0.625. If the byte total is 0, two packages at 0.5 and 1 count equally
            // and give 0.75.
            m_Progress = _loadPercentage;

            // Raised on every update while loading, even when the value has not changed.
            EventUtil.NotifyEvent<AssetLibraryLoaderEventArgs>(OnLoadProgress, this, new AssetLibraryLoaderEventArgs (this));
		}

        #endregion

        #region Private Methods

        private void AddPackageListeners(AssetPackage _package)
        {
            _package.OnLoadSuccess += HandleOnPackageLoadSuccess;
            _package.OnLoadFailure += HandleOnPackageLoadFailure;
            _package.OnCacheSaveFailure += HandleOnCacheSaveFailure;
        }

        private void RemovePackageListeners(AssetPackage _package)
        {
            _package.OnLoadSuccess -= HandleOnPackageLoadSuccess;
            _package.OnLoadFailure -= HandleOnPackageLoadFailure;
            _package.OnCacheSaveFailure -= HandleOnCacheSaveFailure;
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Unhooks the packages and empties the list without unloading them, then drops all event
        /// subscribers.
        /// </summary>
        protected override void DisposeSelf()
        {
            UpdateUtil.OnUpdate -= HandleLoadPackagesOnUpdate;

            if (m_AssetPackages != null)
            {
                int _index = 0;
                int _length = m_AssetPackages.Count;
                AssetPackage _package;

                for (_index = 0; _index < _length; _index++)
                {
                    _package = m_AssetPackages[_index];
                    RemovePackageListeners(_package);
                }

                m_AssetPackages.Clear();
                m_AssetPackages = null;
            }

            OnCacheSaveFailure = null;
            OnLoadProgress = null;
            OnLoadSuccess = null;
            OnLoadFailure = null;

            base.DisposeSelf();
        }
           
		#endregion
	}
}
