/*
 * Starts the preloader view's UI, then checks on each update tick until the view reports
 * IsUIStarted. At that point it unsubscribes and raises OnComplete.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;
using TelsaTia.NorlaRio.UI.Views;
using Altetia.Events;

namespace TelsaTia.NorlaRio.Core.Preload {
    public class StartUICommand : KAbstractDisposable, ICommand {
		public event System.EventHandler OnComplete;

		public CommandState CurrentState {get; private set;}
		private PreloaderView m_View;

		public StartUICommand(PreloaderView view) {
			CurrentState = CommandState.Idle;
			m_View = view;
		}

		protected override void DisposeSelf() {
			m_View = null;

			// The update event is static, so the handler must be removed here. Otherwise it would
			// keep firing after m_View has been cleared.
			UpdateUtil.OnUpdate -= HandleOnUpdate;

			base.DisposeSelf();
		}

		public void Start() {
			if(CurrentState == CommandState.Running)
				return;

			CurrentState = CommandState.Running;
			startUI();
		}
		
		private void startUI() {
			m_View.StartUI();
			UpdateUtil.OnUpdate += HandleOnUpdate;
		}

		private void HandleOnUpdate (object sender, UpdateEventArgs e) {
			if(m_View.IsUIStarted)
				complete();
		}

		private void complete() {
			// Unsubscribing first means completion fires only once, even though IsUIStarted stays
			// true on later ticks.
			UpdateUtil.OnUpdate -= HandleOnUpdate;

			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
    }
}
