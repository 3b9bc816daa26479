/*
 * Holds a flow until the device is online, and gives the user a way out. IsInternetConnected needs
 * both the app's Online network mode and a live connection; when it holds, Start completes at
 * once. Otherwise an error modal is shown, and its content depends on the mode. Retry re-runs the
 * same check, Restart launches a restart command, and Cancel runs the caller's cancel action
 * before completing.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using Altetia.Net;
	using TelsaTia.NorlaRio.Core.Net;
	using TelsaTia.NorlaRio.Data.Content;
	using TelsaTia.NorlaRio.UI.Views;

	public class EnforceInternetConnectionCommand : KAbstractDisposable, ICommand {

		/// <summary>
		/// Supplied by the caller and invoked on Cancel; it is cleared on dispose.
		/// </summary>
		Action m_CancelAction;

		public EnforceInternetConnectionCommand(Action cancelAction) {
			m_CancelAction = cancelAction;
			CurrentState = CommandState.Idle;
		}

		public event EventHandler OnComplete;
		public CommandState CurrentState { get; private set; }

		public bool IsInternetConnected { get { return AppContent.Instance.NETWORK_MODE == NorlaRioNetworkMode.Online && InternetConnectionManager.Instance.IsConnectedToInternet; } }

		protected override void DisposeSelf() {
			m_CancelAction = null;
			base.DisposeSelf();
		}

		public void Start()
		{
			if (CurrentState == CommandState.Running) {
				return;
			}

			CurrentState = CommandState.Running;
			checkInternetConnection();
		}

		private void checkInternetConnection()
		{
			if (IsInternetConnected) {
				complete();
				return;
			}

			// Online mode with no connection gets the retryable modal. Offline mode cannot be
			// fixed by retrying, so it gets the restart modal.
			ErrorModalInitData initData = AppContent.Instance.NETWORK_MODE == NorlaRioNetworkMode.Online ? getOnlineModeData() : getOfflineModeData();
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", initData);
		}

		/// <summary>
		/// Retry loops back through checkInternetConnection: success completes, and failure shows a
		/// fresh modal.
		/// </summary>
		private ErrorModalInitData getOnlineModeData()
		{
			return new ErrorModalInitData()
			{
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Title = "Error",
				Message = "You need an internet connection to do this. Make sure you are connected to the internet before hitting retry",
				Button1Txt = "Retry",
				Button1Callback = checkInternetConnection,
				Button2Txt = "Cancel",
				Button2Callback = cancel
			};
		}

		private ErrorModalInitData getOfflineModeData()
		{
			return new ErrorModalInitData()
			{
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Title = "Error",
				Message = "The app is currently in offline mode. Make sure you are connected to the internet and restart to get the newest content!",
				Button1Txt = "Restart",
				Button1Callback = restartApp,
				Button2Txt = "Cancel",
				Button2Callback = cancel
			};
		}

		/// <summary>
		/// Does not complete this command; the restart command disposes the app content and reloads
		/// the scene instead.
		/// </summary>
		private void restartApp()
		{
			new RestartApplicationCommand().Start();
		}

		private void cancel()
		{
			// The cancel action runs before OnComplete, so the caller's own cancel handling
			// happens before completion listeners run.
			m_CancelAction.Invoke();
			complete();
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
