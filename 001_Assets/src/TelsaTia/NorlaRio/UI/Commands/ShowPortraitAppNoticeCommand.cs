/*
 * Shows a one-button portrait-mode notice the first time the command runs, tracked by a persisted
 * preference flag, and completes at once on later runs. On the first run the flag is set before
 * the modal appears, so the notice is suppressed next time even if it is never dismissed. The
 * command stays Running until the modal's OK button calls complete.
 */
using System;
using Altetia.Core;
using Altetia.Command;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.UI.Commands
{
	/// <summary>
	/// Shows a prompt if the user is in the ar tab for the first time.
	/// </summary>
	public class ShowPortraitAppNoticeCommand : KAbstractDisposable, ICommand
	{
		public event EventHandler OnComplete;
		
		public CommandState CurrentState
		{
			get;
			private set;
		}
		
		public ShowPortraitAppNoticeCommand ()
		{
			CurrentState = CommandState.Idle;
		}
		
		protected override void DisposeSelf ()
		{
			OnComplete = null;
			base.DisposeSelf ();	
		}
		
		public void Start()
		{
			CurrentState = CommandState.Running;
			
			// On repeat runs OnComplete fires synchronously inside Start.
			if (CyteraPlayerPreferences.HasLaunchedARBefore)
			{
				complete();
				return;
			}
			
			CyteraPlayerPreferences.HasLaunchedARBefore = true;
			showPrompt();
		}
		
		private void showPrompt()
		{
			// Button1Callback is complete itself, so tapping OK is what finishes the command.
			ErrorModalInitData data = new ErrorModalInitData()
			{
				Title = string.Empty,
				Message = "This app is best viewed in portrait mode.",
				BtnLayout = ErrorModalButtonLayout.OneButton,
    			Button1Txt = "OK",
				Button1Callback = complete
    		};
			
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}
		
		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
