/*
 * Writes one purchase transaction to the local transaction store as a command. A successful write
 * completes the command. A failed write shows a one-button error modal whose Retry callback runs
 * the same write again, so the command stays Running until a write succeeds.
 */
using Altetia.Command;
using Altetia.Core;
using System;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Data.Content;

namespace Altetia.IAP.Command
{
	public class LogIAPTransactionCommand : KAbstractDisposable, ICommand
	{
		IAPTransactionVO m_Transaction;
		public event EventHandler OnComplete;

		public LogIAPTransactionCommand (IAPTransactionVO transaction)
		{
			m_Transaction=transaction;
			CurrentState=CommandState.Idle;
		}

		public CommandState CurrentState{
			get; private set;
		}
		
		override protected void DisposeSelf ()
		{
			OnComplete = null;
			base.DisposeSelf ();
		}
		
		public void Start ()
		{
			CurrentState = CommandState.Running;
			logTransaction();
		}

		void logTransaction(){
			// UpdateOrAdd returning false is what leads to the retry modal; there is no limit on
			// retries.
			if(TransactionLocalStore.UpdateOrAdd(m_Transaction)){
				complete();
			}
			else {
				showError();
			}
		}

		void showError ()
		{
			ErrorModalInitData data = new ErrorModalInitData() {
					Title = "Out of Space",
					Message = "Out of disk space, clear disk space and tap retry to complete your purchase",
					BtnLayout = ErrorModalButtonLayout.OneButton,
					Button1Txt = "Retry",
					Button1Callback = logTransaction,
				};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>(@"ViewError.prefab", data, true, null, null);
		}

		void complete(){
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete,this);
		}
	}
}
