/*
 * Shows the loader view and finishes only once the view is loaded and has played its intro. Start
 * asks the UI manager for the view and waits for the loader's OnComplete to get the instance. It
 * then waits for the view's OnPlayInComplete before completing. View is null until the loader
 * event fires.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using TelsaTia.NorlaRio.Data.Content;
	using TelsaTia.NorlaRio.UI.Views;
	using Altetia.Events;
	using Altetia.UI;

	public class ShowLoaderViewCommand : KAbstractDisposable, ICommand
	{
		LoaderView m_View;

		public ShowLoaderViewCommand()
		{
			CurrentState = CommandState.Idle;
		}
		
		#region ICommand

		public event EventHandler OnComplete;
		public CommandState CurrentState { get; private set; }
		
		#endregion
		
		public LoaderView View { get { return m_View; } }

		public void Start()
		{
			CurrentState = CommandState.Running;
			
			var loader = AppContent.Instance.UI_MANAGER.Show<LoaderView>("ViewLoader.prefab", null);
			loader.OnComplete += HandleLoaderViewOnComplete;
		}

		private void HandleLoaderViewOnComplete(object _sender, UILoaderEventArgs<LoaderView> _e)
		{
			// Each handler unsubscribes itself, so each step of the chain reacts only once.
			_e.Loader.OnComplete -= HandleLoaderViewOnComplete;
			// From here on, View returns the live instance, even before play-in finishes.
			m_View = _e.Loader.UIInstance;
			m_View.OnPlayInComplete += HandleLoaderViewOnPlayInComplete;
		}

		private void HandleLoaderViewOnPlayInComplete(object _sender, UIEventArgs _e)
		{
			m_View.OnPlayInComplete -= HandleLoaderViewOnPlayInComplete;
			Complete();
		}
		
		protected override void DisposeSelf() {
			OnComplete = null;
			base.DisposeSelf();
		}
		
		private void Complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
