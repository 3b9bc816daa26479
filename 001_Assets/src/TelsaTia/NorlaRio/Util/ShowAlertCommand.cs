/*
 * Shows a two-button modal through the app's UI manager and ties completion to the first button's
 * callback, so OnComplete is raised from the modal and not from Start.
 */
using System;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Util
{
	/// <summary>
	/// Warns that a link leaves the app. Completes only when the user goes on; Cancel leaves it running.
	/// </summary>
	public class ShowAlertCommand : KAbstractDisposable, ICommand
	{
		public ShowAlertCommand()
		{
			CurrentState = CommandState.Idle;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			// A Start while the modal is up, or after Cancel has left the state Running, returns
			// without showing another modal.
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;

			ErrorModalInitData data = new ErrorModalInitData()
			{
				Title = "Leaving the App",
				Message = "You are about to leave the app and go to a web page. Continue?",
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Button1Txt = "Continue",
				Button1Callback = Complete,
				Button2Txt = "Cancel"
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}

		#endregion

		protected override void DisposeSelf()
		{
			OnComplete = null;
			base.DisposeSelf();
		}

		/// <summary>
		/// Sets the state before notifying, so listeners already see Complete.
		/// </summary>
		private void Complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
