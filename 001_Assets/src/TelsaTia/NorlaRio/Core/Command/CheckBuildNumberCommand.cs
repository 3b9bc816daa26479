/*
 * Compares the running build number with the minimum and recommended versions from the CMS config,
 * and decides whether the user may carry on. Start runs the check once. A build below the minimum
 * gets a one-button update modal. A build below only the recommended version gets an
 * update-or-skip modal. Any other build completes at once. Completion sets the state and raises
 * OnComplete, and it comes either immediately or from the Skip button.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using Altetia.Plugins.BuildNumber;
	using TelsaTia.NorlaRio.Data.Content;
	using TelsaTia.NorlaRio.UI.Views;

	public class CheckBuildNumberCommand : KAbstractDisposable, ICommand 
	{
		public CheckBuildNumberCommand()
		{
			CurrentState = CommandState.Idle;
		}
		
		public event EventHandler OnComplete;
		public CommandState CurrentState { get; private set; }

		protected override void DisposeSelf() {
			base.DisposeSelf();
		}
		
		public void Start()
		{
			// A second Start while running is ignored, so a pending modal is not shown twice.
			if (CurrentState == CommandState.Running) {
				return;
			}

			CurrentState = CommandState.Running;
			checkBuildNumbers();
		}

		private void checkBuildNumbers()
		{
			string minBuildNumber = AppContent.Instance.CMS_DATA.Config.MinAppVersion;
			string recBuildNumber = AppContent.Instance.CMS_DATA.Config.RecAppVersion;

			// A result of -1 is treated as the current build being lower. The minimum is checked
			// first, so a build below both thresholds gets only the forced modal.
			if (BuildNumberPlugin.CompareBuildNumbers(AppContent.Instance.BUILD_NUMBER, minBuildNumber) == -1) {
				forceUpgrade();
			} else if (BuildNumberPlugin.CompareBuildNumbers(AppContent.Instance.BUILD_NUMBER, recBuildNumber) == -1) {
				reccommendUpgrade();
			} else {
				complete();
			}
		}

		/// <summary>
		/// Offers no skip: the single button opens the store page and does not call complete, so
		/// OnComplete is not raised from this modal.
		/// </summary>
		private void forceUpgrade()
		{
			ErrorModalInitData data = new ErrorModalInitData()
			{
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Update Required",
				Message = "There's lots of great new fixes and updates for your books. Update now see what you're missing!",
				Button1Txt = "Update",
				Button1Callback = handleOnUpgradeFromAppStore
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}

		private void reccommendUpgrade()
		{
			ErrorModalInitData data = new ErrorModalInitData()
			{
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Title = "Update Available",
				Message = "There's lots of great new fixes and updates for your books but you don't have to update now if you don't feel like it.",
				Button1Txt = "Update",
				Button1Callback = handleOnUpgradeFromAppStore,
				Button2Txt = "Skip",
				Button2Callback = handleOnSkipUpgrade
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}

		/// <summary>
		/// Skip is the only modal button that finishes the command; Update leaves it running.
		/// </summary>
		private void handleOnSkipUpgrade()
		{
			complete();
		}

		private void handleOnUpgradeFromAppStore()
		{
			UnityEngine.Application.OpenURL(AppContent.Instance.CMS_DATA.Config.AppStoreURL);
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
