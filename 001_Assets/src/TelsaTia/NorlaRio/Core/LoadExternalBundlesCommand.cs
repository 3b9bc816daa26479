/*
 * Loads the startup asset libraries, reports progress while they load, and signals completion when
 * done. Start marks the command Running. If a manifest exists and bundles come neither from
 * streaming assets nor from local editor bundles, it registers the manifest's libraries with the
 * asset manager and loads the initial libraries plus the cached activity libraries that are not
 * already cached. Otherwise it completes at once. Loader progress is copied into Progress and
 * raised again as OnProgress. On success the loader is released before OnComplete fires, and
 * DisposeSelf releases a loader that never reported success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Altetia.AssetManagement;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.Core {
    public class LoadExternalBundlesCommand : KAbstractDisposable, ICommand {
		public event EventHandler OnComplete;
		public event EventHandler OnProgress;

		public CommandState CurrentState { get; private set; }
		public float Progress { get; private set; }

		private AssetLibraryLoader m_InitialLibraries;

		public LoadExternalBundlesCommand() {
			CurrentState = CommandState.Idle;
		}

		protected override void DisposeSelf() {
			if(m_InitialLibraries != null) {
				m_InitialLibraries.Unload(false);
				m_InitialLibraries.Dispose();
				m_InitialLibraries = null;
			}

			OnComplete = null;

			base.DisposeSelf();
		}

		public void Start() {
			CurrentState = CommandState.Running;
			loadExternalBundles();   
		}

		private void loadExternalBundles() {
			var vo = AppContent.Instance.CMS_DATA.Config.AssetManifest;
			if(vo != null && !AssetManager.Instance.AssetManagerVO.ShouldLoadExternalBundlesFromStreamingAssets && !AssetManager.Instance.AssetManagerVO.UseLocalBundlesInEditor) {
				initLibraryManifest(vo);
				// Union drops names that appear in both lists, and the Where filter removes
				// libraries that are already cached. The query is lazy, so it is evaluated when
				// LoadLibraries enumerates it.
				var libs = AppContent.INITIAL_LOAD.Union(getCachedActivityLibraries()).Where(lib => !AssetManager.Instance.IsLibraryCached(lib));
				
				m_InitialLibraries = AssetManager.Instance.LoadLibraries(libs, false, AssetLibraryMergeEnum.OVERWRITE);
				m_InitialLibraries.OnLoadProgress += HandleOnLoadProgress;
				m_InitialLibraries.OnLoadSuccess += HandleOnLoadSuccess;
			} else {
				complete();
			}
		}

		private void initLibraryManifest(AggregateLibraryManifestVO vo) {
			var n = vo.AssetLibraries.Count;
			for(var i = 0; i < n; i++) {
				var lib = vo.AssetLibraries[i];
				AssetManager.Instance.AddAssetLibraryVO(lib);
			}
		}

		private IEnumerable<string> getCachedActivityLibraries() {
			return AppContent.Instance.ACTIVITY_ASSET_MANAGER.GetAllCachedActivityLibraries();
		}

		private void HandleOnLoadSuccess(object sender, AssetLibraryLoaderEventArgs e) {
			// The handlers are removed and the field is nulled here so that DisposeSelf later
			// skips the already unloaded and disposed loader.
			m_InitialLibraries.OnLoadProgress -= HandleOnLoadProgress;
			m_InitialLibraries.OnLoadSuccess -= HandleOnLoadSuccess;
			m_InitialLibraries.Unload(false);
			m_InitialLibraries.Dispose();
			m_InitialLibraries = null;

			complete();
		}

		private void HandleOnLoadProgress(object _sender, AssetLibraryLoaderEventArgs _args) {
			Progress = _args.Progress;
			EventUtil.NotifyEvent(OnProgress, this);
		}

		private void complete() {
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
    }
}
