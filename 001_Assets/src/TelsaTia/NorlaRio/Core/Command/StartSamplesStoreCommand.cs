/*
 * Prepares and opens the samples store. It shows a spinner, then runs a sequence that first
 * enforces an internet connection and then refreshes the IAP products. If the connection check
 * cancels or the product refresh reports failure, cancelSampleStorePrep hides the spinner, stops
 * the sequence and completes without opening the store. On success, the spinner is hidden and the
 * store view is shown before completing. complete() raises OnComplete and, when
 * AutoDisposeOnComplete is set, disposes the command afterwards.
 */
using UnityEngine;
using System;

using Altetia.Command;
using Altetia.Core;
using Altetia.Util;

using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Core.Command 
{
	public class StartSamplesStoreCommand : KAbstractDisposable, ICommand
	{
		#region Public Properties
		public event EventHandler OnComplete;
		public CommandState CurrentState {get; private set;}
		public bool AutoDisposeOnComplete {get; set;}
		#endregion

		#region Private Members
		SequentialCommand m_StartSamplesStoreSequence = null;
		#endregion

		#region Constructor
		public StartSamplesStoreCommand(bool autoDisposeOnComplete)
		{
			CurrentState = CommandState.Idle;
			AutoDisposeOnComplete = autoDisposeOnComplete;
		}
		#endregion

		#region Overrides
		protected override void DisposeSelf ()
		{
			OnComplete = null;

			if (m_StartSamplesStoreSequence != null )
			{
				m_StartSamplesStoreSequence.Dispose();
			}
			m_StartSamplesStoreSequence = null;

			base.DisposeSelf ();
		}
		#endregion

		#region Public Methods
		public void Start()
		{
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;

			SpinnerLoaderView.Show ();

			m_StartSamplesStoreSequence = new SequentialCommand();
			m_StartSamplesStoreSequence.OnComplete += HandleStartSamplesStoreOnComplete;
			// cancelSampleStorePrep is handed to the connection step as its cancel callback, so
			// that path completes this command without reaching the product update.
			m_StartSamplesStoreSequence.AppendCommand(new EnforceInternetConnectionCommand(cancelSampleStorePrep));

			Altetia.IAP.Command.UpdateCyteraIAPProductsCommand __cmd = new Altetia.IAP.Command.UpdateCyteraIAPProductsCommand ();
			__cmd.OnComplete += HandleUpdateIAPProductsOnComplete;
			m_StartSamplesStoreSequence.AppendCommand(__cmd);
			m_StartSamplesStoreSequence.Start();

		}
		#endregion

		#region Private Methods

		void HandleUpdateIAPProductsOnComplete (object sender, EventArgs e)
		{
			Altetia.IAP.Command.UpdateCyteraIAPProductsCommand __command = sender as Altetia.IAP.Command.UpdateCyteraIAPProductsCommand;

			// On failure, an error modal offers Restart or Close and the preparation is cancelled,
			// so the store view is never shown.
			if (!__command.WasSuccessful)
			{
				ErrorModalInitData __data = new ErrorModalInitData{
					BtnLayout = ErrorModalButtonLayout.TwoButtons,
					Title ="Error",
					Message = string.Format ("Purchases are not supported on this device. Setup {0} account in your device's settings and restart the app.", "a Google Play"),
					Button1Txt = "Restart",
					Button1Callback = restartApp,
					Button2Txt = "Close"
				};
			
				AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", __data);

				cancelSampleStorePrep ();
			}
		}

		void restartApp ()
		{
			new Core.Command.RestartApplicationCommand ().Start ();
		}

		void cancelSampleStorePrep()
		{
			SpinnerLoaderView.Hide ();
			
			m_StartSamplesStoreSequence.Stop ();
			complete ();
		}

		void HandleStartSamplesStoreOnComplete(object sender, EventArgs e)
		{
			SpinnerLoaderView.Hide ();

			AppContent.Instance.UI_MANAGER.Show<Sample.UI.Views.SamplesStoreView>("ViewSampleStore.prefab");
			complete ();
		}

		void complete()
		{
			CurrentState = CommandState.Complete;

			EventUtil.NotifyEvent(OnComplete, this);
			
			// Disposal happens after listeners are notified, so OnComplete handlers still see a
			// live command; Dispose then clears OnComplete and disposes the sequence.
			if (AutoDisposeOnComplete)
			{
				Dispose();
			}
		}
		#endregion
	}
}
