/*
 * Asks the purchase manager to restore previous purchases as a command. Start sends the request.
 * Each outcome records WasSuccessful, detaches the handlers and then notifies OnComplete, so
 * listeners can read the outcome from the command. Disposing clears listeners and detaches from
 * any pending request.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.EventDispatch;
using Altetia.Util;
using System;

namespace Altetia.IAP.Command
{
	public class RestoreIAPPurchasesCommand : KAbstractDisposable, ICommand
	{
		
		public event EventHandler OnComplete;
		public CommandState CurrentState{
			get; private set;
		}

		/// <summary>
		/// Set before complete runs, and only meaningful once CurrentState is Complete.
		/// </summary>
		public bool WasSuccessful{
			get; private set;
		}

		ResultDispatcher m_RestorePurchasesResult;

		public RestoreIAPPurchasesCommand ()
		{
			CurrentState=CommandState.Idle;
		}
		
		override protected void DisposeSelf ()
		{
			OnComplete = null;
			endRestorePurchases();
			base.DisposeSelf ();
		}
		
		public void Start ()
		{
			CurrentState = CommandState.Running;
			restorePurchases();
		}
		
		private void restorePurchases(){			
			m_RestorePurchasesResult=IAPProductManager.RestorePurchases();
			m_RestorePurchasesResult.OnFail+= HandleRestorePurchasesOnFail;
			m_RestorePurchasesResult.OnSuccess+= HandleRestorePurchasesOnSuccess;
		}
		
		private void endRestorePurchases(){
			// Returning on null lets dispose run after a handler has already cleared the request.
			if (m_RestorePurchasesResult == null) {
				return;
			}
			m_RestorePurchasesResult.OnFail-= HandleRestorePurchasesOnFail;
			m_RestorePurchasesResult.OnSuccess-= HandleRestorePurchasesOnSuccess;
			m_RestorePurchasesResult=null;
		}
		
		void HandleRestorePurchasesOnFail (object sender, EventArgs e)
		{
			WasSuccessful=false;
			endRestorePurchases();
			complete();
		}
		
		void HandleRestorePurchasesOnSuccess (object sender, EventArgs e)
		{
			WasSuccessful=true;
			endRestorePurchases();
			complete();
		}
		
		void complete(){
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete,this);
		}
	}
}
