/*
 * Refreshes in-app purchase product details as a command, often finishing at once without a
 * request. Start checks the network mode, the update-required flag and platform support. Only
 * online with an update required, or bypassed, and with IAP supported sends a request. Offline or
 * not-required both count as success, while unsupported counts as failure. WasSuccessful is set
 * before OnComplete fires in every path.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.EventDispatch;
using Altetia.Util;
using System;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Core.Net;

namespace Altetia.IAP.Command
{
	public class UpdateIAPProductDataCommand : KAbstractDisposable, ICommand
	{
		
		public event EventHandler OnComplete;
		public CommandState CurrentState{
			get; private set;
		}
		
		public bool WasSuccessful{
			get; private set;
		}
		
		ResultDispatcher m_UpdateProductsResult;
		bool m_BypassUpdateRequiredCheck;

		/// <summary>
		/// The parameterless form keeps the update-required check.
		/// </summary>
		public UpdateIAPProductDataCommand():this(false){
		}

		public UpdateIAPProductDataCommand (bool bypassUpdateRequiredCheck)
		{
			m_BypassUpdateRequiredCheck=bypassUpdateRequiredCheck;
			CurrentState=CommandState.Idle;
		}
		
		override protected void DisposeSelf ()
		{
			OnComplete = null;
			endUpdateProductData();
			base.DisposeSelf ();
		}
		
		public void Start ()
		{
			CurrentState = CommandState.Running;
			// Example: online with bypass false and IsProductDetailsUpdateRequired false takes the
			// else branch and reports success without calling the manager.
			if (AppContent.Instance.NETWORK_MODE == NorlaRioNetworkMode.Online &&
			    (m_BypassUpdateRequiredCheck || IAPProductManager.IsProductDetailsUpdateRequired)
			      )
			{
				if(!IAPProductManager.IsSupported){
					HandleIAPNotSupported ();
				}
				else {
					updateProductData ();
				}
			}
			else {
				// Skipping the update is reported as success, not failure.
				WasSuccessful=true;
				complete();
			}
		}

		void HandleIAPNotSupported ()
		{
			WasSuccessful=false;
			complete ();
		}
		
		private void updateProductData(){			
			m_UpdateProductsResult=IAPProductManager.UpdateProductDetails();
			m_UpdateProductsResult.OnSuccess+= HandleProductUpdateOnSuccess;
			m_UpdateProductsResult.OnFail+= HandleProductUpdateOnFail;
		}
		
		void HandleProductUpdateOnFail (object sender, EventArgs e)
		{
			WasSuccessful=false;
			// Listeners are notified before the handlers are detached here. If a listener disposes
			// the command, endUpdateProductData runs first from DisposeSelf, and the later call
			// finds null and returns.
			complete();
			endUpdateProductData();
		}
		
		void HandleProductUpdateOnSuccess (object sender, EventArgs e)
		{
			WasSuccessful=true;
			complete();
			endUpdateProductData();
		}
		
		void endUpdateProductData ()
		{
			// The null check makes a second call harmless.
			if (m_UpdateProductsResult != null) {
				m_UpdateProductsResult.OnFail-= HandleProductUpdateOnFail;
				m_UpdateProductsResult.OnSuccess-= HandleProductUpdateOnSuccess;
				m_UpdateProductsResult=null;
			}
		}
		
		void complete(){
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete,this);
		}
	}
}
