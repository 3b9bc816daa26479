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
	
		public AssetLibraryLoader AssetLibararyLoader { get; private set; }

		public CommandState CurrentState { get; private set; }

		public float Progress { get; private set; }

		public void Start()
		{
			CurrentState = CommandState.Running;
			AssetLibararyLoader = AssetManager.Instance.LoadLibraries(m_Libraries, m_LoadBundleIntoMemory, AssetLibraryMergeEnum.OVERWRITE);
			AssetLibararyLoader.OnLoadProgress += HandleOnLoadProgress;
			AssetLibararyLoader.OnLoadSuccess += HandleOnLoadSuccess;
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
			EventUtil.NotifyEvent(OnComplete, this);
			DisposeAssetLibraryLoader();
		}

		private void DisposeAssetLibraryLoader()
		{
			if (AssetLibararyLoader == null) {
				return;
			}

			AssetLibararyLoader.OnLoadProgress -= HandleOnLoadProgress;
			AssetLibararyLoader.OnLoadSuccess -= HandleOnLoadSuccess;

			if (m_UnloadOnComplete) {
				AssetLibararyLoader.Unload(true);
				AssetLibararyLoader.Dispose();
			}

			AssetLibararyLoader = null;
		}
	}
}
