/*
 * Command that tries to start the back camera through Vuforia and records the result in
 * HasCameraAccess. On success it completes at once. On failure it shows an error modal and
 * completes only when the modal's OK button is pressed.
 */
using System;
using Altetia.Command;
using Altetia.Core;
using Vuforia;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Vuforia
{
	/// <summary>
	/// Checks that the device camera can be opened; if not, tells the user. Completes either way: read HasCameraAccess.
	/// </summary>
	public class CheckForCameraAccessCommand : KAbstractDisposable, ICommand
	{
		public CheckForCameraAccessCommand()
		{
			CurrentState = CommandState.Idle;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			// A second Start while running is ignored; after completion the command can run again.
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;

			HasCameraAccess = CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
			if (HasCameraAccess)
			{
				Complete();
				return;
			}

			// Complete is the button callback, so OnComplete waits until the user dismisses the
			// modal.
			ErrorModalInitData data = new ErrorModalInitData()
			{
				Title = "Camera Access",
				Message = "This app needs the camera to see your book. Allow camera access in your device's settings and try again.",
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Button1Txt = "OK",
				Button1Callback = Complete
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}

		#endregion

		public bool HasCameraAccess { get; private set; }

		protected override void DisposeSelf()
		{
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
