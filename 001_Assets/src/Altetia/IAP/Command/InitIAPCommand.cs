/*
 * Initializes the in-app purchase system with a public key as a command that moves from Idle to
 * Running to Complete. Start sends the initialize request and subscribes to its fail and success
 * events. Either outcome detaches the handlers and then completes in the same way, so listeners
 * are not told which outcome occurred. Disposing clears listeners and detaches from any pending
 * request.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.EventDispatch;
using System;

namespace Altetia.IAP.Command
{
	public class InitIAPCommand : KAbstractDisposable, ICommand
	{
		public event EventHandler OnComplete;
		public CommandState CurrentState{
			get; private set;
		}

		ResultDispatcher m_InitRequest;
		string m_IAPPublicKey;

		public InitIAPCommand(string IAPPublicKey){
			m_IAPPublicKey=IAPPublicKey;
			init ();
		}

		private void init(){
			CurrentState = CommandState.Idle;
		}

		override protected void DisposeSelf ()
		{
			OnComplete = null;
			endInitIAP ();
			base.DisposeSelf ();
		}

		public void Start ()
		{
			CurrentState = CommandState.Running;
			initIAP ();
		}

		private void complete(){
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete,this);
		}

		private void initIAP ()
		{
			m_InitRequest = startRequest ();
			m_InitRequest.OnFail += HandleInitRequestOnFail;
			m_InitRequest.OnSuccess += HandleInitRequestOnSuccess;
		}

		private void endInitIAP ()
		{
			// Null after a result or before Start, so dispose and the handlers can both call this
			// without harm.
			if (m_InitRequest == null) {
				return;
			}
			m_InitRequest.OnFail -= HandleInitRequestOnFail;
			m_InitRequest.OnSuccess -= HandleInitRequestOnSuccess;
			m_InitRequest = null;
		}

		private ResultDispatcher startRequest(){
			return IAPProductManager.Initialize (m_IAPPublicKey);
		}

		void HandleInitRequestOnFail (object sender, EventArgs e)
		{
			endInitIAP ();
			complete ();
		}

		void HandleInitRequestOnSuccess (object sender, EventArgs e)
		{
			endInitIAP ();
			complete ();
		}


	}
}
