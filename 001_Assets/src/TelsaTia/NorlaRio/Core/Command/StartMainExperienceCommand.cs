/*
 * Opens the main view, and on a player's first launch shows the activate-book modal first. The
 * first-time flag is cleared before the modal is shown, so later runs skip the modal. The command
 * completes synchronously right after the views are requested.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using TelsaTia.NorlaRio.Book.UI.Views;
	using TelsaTia.NorlaRio.Data.Content;
	using TelsaTia.NorlaRio.UI.Views;

	public class StartMainExperienceCommand : KAbstractDisposable, ICommand
	{
		public StartMainExperienceCommand()
		{
			CurrentState = CommandState.Idle;
		}
		
		#region ICommand

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }
		
		#endregion
		
		protected override void DisposeSelf() {
			base.DisposeSelf();
		}
		
		public void Start()
		{
			if (CurrentState == CommandState.Running) {
				return;
			}

			CurrentState = CommandState.Running;

			startExperience();
			complete();
		}

		private void startExperience()
		{
			if (CyteraPlayerPreferences.IsFirstTimePlayer) {
				CyteraPlayerPreferences.IsFirstTimePlayer = false;
				showActivateBook();
			}
			// Requested after the modal in the same call, so first-time players get both views.
			AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab", null);
		}

		private void showActivateBook()
		{
			// Offers a demo when no book is owned, and reminds about unlocking if the user
			// cancels.
			ActivateBookModalInitData data = new ActivateBookModalInitData()
			{
				ShowDemoIfNoBook = true,
				RemindBookUnlockOnCancel = true
			};
			AppContent.Instance.UI_MANAGER.Show<ActivateBookModal>("ViewActivateBook.prefab", data);
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
