/*
 * Loads one asset by key and exposes the finished loader to the caller. Start runs only from Idle,
 * so a completed command cannot be restarted. The loader from the success event replaces Loader
 * and stays available until dispose, which releases it through Janitor.SafeDispose.
 */
namespace TelsaTia.NorlaRio.Core {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using Altetia.AssetManagement;

	public class GetAssetAsyncCommand : KAbstractDisposable, ICommand
	{
		public GetAssetAsyncCommand(string assetKey) {
			CurrentState = CommandState.Idle;
			AssetKey = assetKey;
		}

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }

		public string AssetKey { get; private set; }
		public AssetLoader Loader { get; private set; }

		protected override void DisposeSelf() {
			OnComplete = null;
			endGetAssetAsync();
			base.DisposeSelf();
		}

		public void Start() {
			// Stricter than a running check: both Running and Complete states return here.
			if (CurrentState != CommandState.Idle) {
				return;
			}

			CurrentState = CommandState.Running;
			getAssetAsync();
		}

		private void getAssetAsync()
		{
			// Releases any previous loader before asking for a new one, so only one loader is held
			// at a time.
			endGetAssetAsync();
			Loader = AssetManager.Instance.GetNewAssetAsync(AssetKey);
			Loader.OnLoadSuccess += HandleOnLoadSuccess;
			Loader.Load();
		}

		private void endGetAssetAsync()
		{
			Janitor.SafeDispose(Loader);
			Loader = null;
		}
		
		void HandleOnLoadSuccess(object _sender, AssetLoaderEventArgs _e)
		{
			// Takes the loader reported by the event, which is the one callers read from Loader
			// after completion.
			Loader = _e.Loader;
			complete();
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
