/*
 * Decides whether the app runs online or offline before startup continues. When the connection
 * manager reports an internet connection, the mode is set to Online and OnComplete fires
 * immediately. Otherwise an error modal is shown. Its Retry button reruns the same check, so the
 * command stays Running until a connection appears or the user chooses Go Offline.
 */
using System;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using Altetia.Net;

namespace TelsaTia.NorlaRio.Core.Preload {
    public class InitNetworkModeCommand : KAbstractDisposable, ICommand {
		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }


		public InitNetworkModeCommand() {
			CurrentState = CommandState.Idle;
		}

		protected override void DisposeSelf() {
			base.DisposeSelf();
		}

		public void Start() {
			// Only a Running command is guarded, so a repeat call during a pending modal is
			// ignored, while a completed command can run again.
			if(CurrentState == CommandState.Running)
				return;

			CurrentState = CommandState.Running;
			initNetworkMode();
		}

		private void initNetworkMode() {
			if(InternetConnectionManager.Instance.IsConnectedToInternet) {
				completeOnline();
				return;
			}
			// If the cached version differs from the current build number, only Retry is offered.
			// If they match, the user may also continue offline.
			var initData = CyteraPlayerPreferences.LastCachedVersion != AppContent.Instance.BUILD_NUMBER ? getForceOnlineInitData() : getOfflineOptionInitData();
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", initData, false, null, null);
		}

		private ErrorModalInitData getOfflineOptionInitData() {
			return new ErrorModalInitData {
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Title = "Continue Offline?",
				Message = "To get the newest books and purchase samples requires an internet connection. Do you want to enable your connection or continue in offline mode?",
				Button1Txt = "Retry",
				Button1Callback = initNetworkMode,
				Button2Txt = "Go Offline",
				Button2Callback = completeOffline
			};
		}

		private ErrorModalInitData getForceOnlineInitData() {
			return new ErrorModalInitData {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Connection Error?",
				Message = "An internet connection is required the first time you launch the app. Please check that Wi-fi is tunred on and try again. Offline mode will be available once the app has started once.",
				Button1Txt = "Retry",
				Button1Callback = initNetworkMode
			};
		}

		private void completeOnline()
		{
			AppContent.Instance.NETWORK_MODE = NorlaRioNetworkMode.Online;
			complete();
		}

		private void completeOffline() {
			AppContent.Instance.NETWORK_MODE = NorlaRioNetworkMode.Offline;
			complete();
		}

		private void complete() {
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
    }
}
