/*
 * Wraps one asset-manager library load as a command that reports start, progress and completion.
 * Start begins the load with overwrite merging and passes the loader's progress fraction on
 * through Progress and OnProgress. On success it raises OnComplete and then releases the loader.
 * The unloadOnComplete flag decides whether the loaded libraries are also unloaded.
 */
namespace TelsaTia.NorlaRio.Core {

	using System;
	using System.Collections.Generic;
	using Altetia.Core;
	using Altetia.Command;
	using Altetia.AssetManagement;

	public class LoadLibrariesCommand : KAbstractDisposable, ICommand
	{
		private IEnumerable<string> m_Libraries;
		private bool m_LoadBundleIntoMemory;
		private bool m_UnloadOnComplete;

		public LoadLibrariesCommand(IEnumerable<string> _libraries, bool _loadBundleIntoMemory, bool unloadOnComplete) {
			CurrentState = CommandState.Idle;
			m_Libraries = _libraries;
			m_LoadBundleIntoMemory = _loadBundleIntoMemory;
			m_UnloadOnComplete = unloadOnComplete;
		}

		public event EventHandler OnStart;
		public event EventHandler OnProgress;
		public event EventHandler OnComplete;
	
		public AssetLibraryLoader AssetLibraryLoader { get; private set; }

		public CommandState CurrentState { get; private set; }

		public float Progress { get; private set; }

		public void Start()
		{
			CurrentState = CommandState.Running;
			AssetLibraryLoader = AssetManager.Instance.LoadLibraries(m_Libraries, m_LoadBundleIntoMemory, AssetLibraryMergeEnum.OVERWRITE);
			AssetLibraryLoader.OnLoadProgress += HandleOnLoadProgress;
			AssetLibraryLoader.OnLoadSuccess += HandleOnLoadSuccess;
			// OnStart is raised after the handlers are attached, and Progress stays 0 until the
			// loader first reports.
			EventUtil.NotifyEvent(OnStart, this);
		}

		protected override void DisposeSelf() {
			DisposeAssetLibraryLoader();
			OnStart = null;
			OnProgress = null;
			OnComplete = null;
			base.DisposeSelf();
		}

		private void HandleOnLoadProgress(object _sender, AssetLibraryLoaderEventArgs _args)
		{
			Progress = _args.Progress;
			EventUtil.NotifyEvent(OnProgress, this);
		}

		private void HandleOnLoadSuccess(object sender, AssetLibraryLoaderEventArgs e)
		{
			CurrentState = CommandState.Complete;
			// Listeners run before the loader is released, so AssetLibraryLoader can still be read
			// inside an OnComplete handler.
			EventUtil.NotifyEvent(OnComplete, this);
			// If a listener disposes this command during OnComplete, the loader is already
			// released, and this call returns at the null check.
			DisposeAssetLibraryLoader();
		}

		private void DisposeAssetLibraryLoader()
		{
			if (AssetLibraryLoader == null) {
				return;
			}

			AssetLibraryLoader.OnLoadProgress -= HandleOnLoadProgress;
			AssetLibraryLoader.OnLoadSuccess -= HandleOnLoadSuccess;

			// Without unloadOnComplete the loader is only detached, not unloaded or disposed, so
			// the loaded libraries stay in place.
			if (m_UnloadOnComplete) {
				AssetLibraryLoader.Unload(true);
				AssetLibraryLoader.Dispose();
			}

			AssetLibraryLoader = null;
		}
	}
}
