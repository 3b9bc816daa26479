/*
 * Buys one unit of a product as a command and keeps the purchase status in TransactionResult.
 * Start sends the purchase request and subscribes to its events. Success and failure both copy the
 * request's result and then complete. Request start, teardown and result capture are virtual, so a
 * subclass can replace them.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.EventDispatch;
using Altetia.Util;
using System;

namespace Altetia.IAP.Command
{
	public class PurchaseProductCommand : KAbstractDisposable, ICommand
	{
		
		public event EventHandler OnComplete;
		protected ResultDispatcher<IAPPurchaseTransactionStatus> m_PurchaseRequest;
		public CommandState CurrentState{
			get; private set;
		}

		public IAPPurchaseTransactionStatus TransactionResult{
			get; private set;
		}

		string m_ProductID;

		public PurchaseProductCommand (string productID)
		{
			m_ProductID=productID;
			CurrentState=CommandState.Idle;
		}
		
		override protected void DisposeSelf ()
		{
			OnComplete = null;
			endPurchaseProduct();
			base.DisposeSelf ();
		}
		
		public void Start ()
		{
			CurrentState = CommandState.Running;
			purchaseProduct ();
		}

		protected virtual void purchaseProduct(){
			// The quantity is fixed at 1.
			m_PurchaseRequest=IAPProductManager.PurchaseProduct(m_ProductID,1);
			m_PurchaseRequest.OnSuccess+= HandlePurchaseRequestOnSuccess;
			m_PurchaseRequest.OnFail+= HandlePurchaseOnRequestFail;
		}

		protected virtual void endPurchaseProduct(){
			if (m_PurchaseRequest != null) {
				m_PurchaseRequest.OnFail-= HandlePurchaseOnRequestFail;
				m_PurchaseRequest.OnSuccess-= HandlePurchaseRequestOnSuccess;
				m_PurchaseRequest=null;
			}
		}

		void HandlePurchaseRequestOnSuccess (object sender, EventArgs e)
		{
			// logResult reads m_PurchaseRequest, so it must run before completeCommand, which sets
			// that field to null.
			logResult();
			completeCommand();
		}
		
		void HandlePurchaseOnRequestFail (object sender, EventArgs e)
		{
			logResult();
			completeCommand();
		}

		/// <summary>
		/// Runs for both success and failure, so TransactionResult is set whichever way the
		/// purchase ends.
		/// </summary>
		protected virtual void logResult(){
			TransactionResult=m_PurchaseRequest.Result;
		}

		void completeCommand(){
			// Handlers are detached before listeners are notified, so a listener that disposes the
			// command finds nothing left to detach.
			endPurchaseProduct();
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete,this);
		}
	}
}
