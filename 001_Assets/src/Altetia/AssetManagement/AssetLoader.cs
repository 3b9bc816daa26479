/*
 * Collects Unity asynchronous load requests, from Resources or from an AssetBundle, keyed by asset
 * key. After Load it polls them on every update, averages their progress and raises success once
 * all of them report done. Requests are added before Load, and loaded objects are read back by key
 * through the getters.
 */
using System;
using Altetia.Core;
using Altetia.Enum;
using Altetia.Util;
using Altetia.Events;

using UnityEngine;
using System.Collections.Generic;

namespace Altetia.AssetManagement
{
    public class AssetLoader : KAbstractDisposable
    {

        #region Fields

        private LoadableStateEnum m_State;


        private float m_Progress;

        /// <summary>
        /// Request count captured by Load; it is both the progress divisor and the number of done
        /// requests needed for success.
        /// </summary>
        private int m_TotalRequests;

        /// <summary>
        /// One bundle per asset key; Dictionary.Add throws ArgumentException if the same key is
        /// added twice.
        /// </summary>
        private Dictionary<string, AsyncAssetLoadBundle> m_LoadBundles;

        #endregion

        #region Events

        public event EventHandler<AssetLoaderEventArgs> OnLoadProgress;
        public event EventHandler<AssetLoaderEventArgs> OnLoadSuccess;

        #endregion

        #region Properties

        public float Progress
        {
            get { return m_Progress; }
        }

        #endregion

        #region Constructor / Initialization

        internal AssetLoader()
        {
			m_State = LoadableStateEnum.UNLOADED;
            m_LoadBundles = new Dictionary<string, AsyncAssetLoadBundle>();
        }

        #endregion

        #region Loading

        internal void AddInternalRequest(ResourceRequest _request, AssetVO _assetVO, AssetPackage _package, bool _isManaged)
        {
            AsyncAssetLoadBundle _aBundle = new AsyncAssetLoadBundle(_request, _assetVO, _package, _isManaged);
            m_LoadBundles.Add(_assetVO.Key, _aBundle);
        }

        internal void AddExternalRequest(AssetBundleRequest _request, AssetVO _assetVO, AssetPackage _package, bool _isManaged)
        {
            AsyncAssetLoadBundle _aBundle = new AsyncAssetLoadBundle(_request, _assetVO, _package, _isManaged);
            m_LoadBundles.Add(_assetVO.Key, _aBundle);
        }

        /// <summary>
        /// Runs only from UNLOADED or FAILED. With no requests, success comes one frame later
        /// instead of inside Load.
        /// </summary>
        internal void Load()
		{
            if (m_State == LoadableStateEnum.UNLOADED || m_State == LoadableStateEnum.FAILED)
            {
                m_State = LoadableStateEnum.LOADING;
                if(m_LoadBundles.Count <= 0) {
                    UpdateUtil.CallLaterFrames(1, DispatchSuccess);
                } else {
                    m_TotalRequests = m_LoadBundles.Count;
                    UpdateUtil.OnUpdate += HandleLoadAssetOnUpdate;
                }
			}
		}

        #endregion

        #region Success - Failure Management

        private void DispatchSuccess()
        {
            // Unsubscribes first, so success fires only once even though it is reached from inside
            // the update handler.
            UpdateUtil.OnUpdate -= HandleLoadAssetOnUpdate;

            m_State = LoadableStateEnum.LOADED;
            m_Progress = 1f;

            EventUtil.NotifyEvent<AssetLoaderEventArgs>(OnLoadSuccess, this, new AssetLoaderEventArgs(this));
        }

        #endregion

        #region Update

        private void HandleLoadAssetOnUpdate(object _sender, UpdateEventArgs _args)
        {
            if (IsDisposed)
            {
                return;
            }

            // Example: four requests at progress 1, 1, 0.5 and 0 give 2.5 / 4 = 0.625. Completion
            // is counted by IsDone, not by progress.
            float _totalProgress = 0;
            int _numCompletedRequests = 0;
            AsyncAssetLoadBundle _aBundle;
            
            foreach (var entry in m_LoadBundles)
            {
                _aBundle = entry.Value;
                _totalProgress += _aBundle.Progress;
                
                if(_aBundle.IsDone) {
                    _numCompletedRequests++;
                }
            }

            // The divisor is never zero here, because polling is subscribed only when at least one
            // request exists.
            m_Progress = _totalProgress / m_TotalRequests;

            if(_numCompletedRequests >= m_TotalRequests) {
                DispatchSuccess();
            }

			// Still raised on the frame in which success was dispatched, and then it carries
			// progress 1.
			EventUtil.NotifyEvent<AssetLoaderEventArgs>(OnLoadProgress, this, new AssetLoaderEventArgs (this));
		}

		#endregion

        #region Getters

        /// <summary>
        /// An unknown key logs an error and returns default(T), which is null.
        /// </summary>
        public T GetAsset<T>(string _key) where T : UnityEngine.Object
        {
            if (!m_LoadBundles.ContainsKey(_key))
            {
                Debug.LogError("[Asset Loader] - Asset with key " + _key + " does not exist in this loader!");
                return default(T);
            }

            AsyncAssetLoadBundle _assetLoadBundle = m_LoadBundles[_key];
            return _assetLoadBundle.GetAsset<T>();
        }

        /// <summary>
        /// Same key check as GetAsset, with the result taken from the bundle's GetAssetComponent.
        /// </summary>
        public T GetAssetComponent<T>(string _key) where T : UnityEngine.Component
        {
            if (!m_LoadBundles.ContainsKey(_key))
            {
                Debug.LogError("[Asset Loader] - Asset with key " + _key + " does not exist in this loader!");
                return default(T);
            }

            AsyncAssetLoadBundle _assetLoadBundle = m_LoadBundles[_key];
            return _assetLoadBundle.GetAssetComponent<T>();
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Disposes every bundle, then drops the dictionary and all event subscribers.
        /// </summary>
        protected override void DisposeSelf()
        {
            UpdateUtil.OnUpdate -= HandleLoadAssetOnUpdate;

            if (m_LoadBundles != null)
            {
                foreach (var entry in m_LoadBundles)
                {
                    entry.Value.Dispose();
                }

                m_LoadBundles.Clear();
                m_LoadBundles = null;
            }

            OnLoadProgress = null;
            OnLoadSuccess = null;

            base.DisposeSelf();
        }
           
		#endregion
	}
}
