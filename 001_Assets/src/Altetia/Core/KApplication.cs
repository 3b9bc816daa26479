using System;
using System.Collections.Generic;
using Altetia.AssetManagement;
using UnityEngine;

namespace Altetia.Core
{
	/**
	 * The application's root behaviour: on Start it sets up the asset manager from its settings in Resources,
	 * loads the initial libraries, inits the tween engine, then hands on to OnAppInternalsInitialized.
	 * Tells of the app pausing and resuming through OnAppPaused / OnAppResumed. Dispose disposes the asset manager too.
	 **/
	public class KApplication : KMonoBehaviour
	{
		public const string ASSET_MANAGER_SETTINGS_PATH = "AssetManagerSettings";

		public static event EventHandler OnAppPaused;
		public static event EventHandler OnAppResumed;

		#region Unity

		public override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(gameObject);
		}

		public override void Start()
		{
			base.Start();
			Init();
		}

		private void OnApplicationPause(bool _paused)
		{
			EventUtil.NotifyEvent(_paused ? OnAppPaused : OnAppResumed, this);
		}

		#endregion

		#region Init

		protected virtual void Init()
		{
			InitAssetManager();
			InitTweenEngine();
			OnAppInternalsInitialized();
		}

		protected virtual void InitAssetManager()
		{
			string settings = Resources.Load<TextAsset>(ASSET_MANAGER_SETTINGS_PATH).text;
			AssetManager assetManager = AssetManager.Instance;

			AssetManagerVO assetManagerVO = new AssetManagerVO();
			assetManagerVO.Serialization.DeserializeFromJSONString(settings);
			assetManager.AssetManagerVO = assetManagerVO;
			assetManager.ActiveAssetModeVO = PickAssetMode(assetManagerVO.AssetModes, Mathf.Max(Screen.width, Screen.height));

			AggregateLibraryManifestVO internalLibraries = new AggregateLibraryManifestVO();
			internalLibraries.Serialization.DeserializeFromJSONString(settings);
			foreach (AssetLibraryVO libraryVO in internalLibraries.AssetLibraries)
			{
				assetManager.AddAssetLibraryVO(libraryVO);
			}

			if (assetManagerVO.InitialAssetLibraries.Count > 0)
			{
				assetManager.LoadLibraries(assetManagerVO.InitialAssetLibraries, true, AssetLibraryMergeEnum.OVERWRITE);
			}
		}

		/// <summary>The mode with the highest threshold the screen size reaches; the first mode when it reaches none.</summary>
		protected static AssetModeVO PickAssetMode(List<AssetModeVO> _modes, int _screenSize)
		{
			AssetModeVO picked = _modes[0];
			foreach (AssetModeVO mode in _modes)
			{
				if (mode.ThresholdScreenSize <= _screenSize && (picked.ThresholdScreenSize > _screenSize || mode.ThresholdScreenSize > picked.ThresholdScreenSize))
				{
					picked = mode;
				}
			}
			return picked;
		}

		protected virtual void InitTweenEngine()
		{
		}

		protected virtual void OnAppInternalsInitialized()
		{
		}

		#endregion

		/** The asset manager set up on Start goes with the app, so that a restart loads the libraries of the new payload. */
		protected override void DisposeSelf()
		{
			AssetManager.Instance.Dispose();
			base.DisposeSelf();
		}
	}
}
