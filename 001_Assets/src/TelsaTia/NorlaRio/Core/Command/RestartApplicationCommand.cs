/*
 * Tears down the app's singletons, purchase manager and tweens, then reloads from the reset scene.
 * Teardown runs in one synchronous pass inside Start, and OnComplete is raised right after the
 * scene load is requested.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using UnityEngine;
	using DG.Tweening;
	using Altetia.IAP;
	using TelsaTia.NorlaRio.Data.Content;
	using TelsaTia.NorlaRio.UI.Views;
	using TelsaTia.NorlaRio.Vuforia;

	public class RestartApplicationCommand : KAbstractDisposable, ICommand
	{
		public RestartApplicationCommand()
		{
			CurrentState = CommandState.Idle;
		}

		#region ICommand

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }

		#endregion

		protected override void DisposeSelf() {
			OnComplete = null;
			base.DisposeSelf();
		}

		public void Start()
		{
			if (CurrentState == CommandState.Running) {
				return;
			}
			
			CurrentState = CommandState.Running;
			restartApplication();
		}

		private void restartApplication()
		{
			UnityEngine.Debug.Log("------------------- RestartingApp -------------------");
			SpinnerLoaderView.Hide(true);
			VuforiaUtil.Start();

			// App content is disposed first, then the application instance, then the purchase
			// manager, all before any tween clearing or scene load.
			AppContent.Instance.Dispose();
			NorlaRioApplication.Instance.Dispose();
			IAPProductManager.DeInitialize();

			DOTween.Clear(true);

			// complete runs right after the load is requested, so listeners are notified within
			// the same call.
			Application.LoadLevel("SceneReset");
			complete();
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
