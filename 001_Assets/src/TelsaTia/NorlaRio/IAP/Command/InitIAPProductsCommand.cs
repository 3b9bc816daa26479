/*
 * Command that registers in-app purchase products. Start sets the state to Running and adds the
 * product ID of every purchasable sample not yet owned. It then sets the state to Complete and
 * raises OnComplete, all within the same Start call. Dispose clears OnComplete so subscribers are
 * released.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.IAP;
using TelsaTia.NorlaRio.Data.Content;
using System;
using System.Linq;
using UnityEngine;

namespace TelsaTia.NorlaRio.IAP.Command
{
    public class InitIAPProductsCommand : KAbstractDisposable, ICommand
    {
        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }

        public InitIAPProductsCommand()
        {
            CurrentState = CommandState.Idle;
        }

        protected override void DisposeSelf()
        {            
            OnComplete = null;
            base.DisposeSelf();
        }

        #region ICommand

        public void Start()
        {
            CurrentState = CommandState.Running;
            initProducts();
        }

        #endregion

        void initProducts()
        {
            addUnownedSamples();

            complete();
        }

        void addUnownedSamples()
        {
            // Where is evaluated lazily as the loop runs. Any ownership state other than Owned
            // counts as unowned.
            var unownedSamples = AppContent.Instance.SAMPLE_MANAGER.GetAllSamples().Where(s => s.IsPurchasable && s.OwnershipState != Sample.Data.SampleOwnershipState.Owned);

            foreach(var sample in unownedSamples)
            {
                Debug.Log("IAPTrackingUnownedProduct - " + sample.IAPProductID);
                IAPProductManager.AddProduct(sample.IAPProductID);
            }
        }

        void complete()
        {
            CurrentState = CommandState.Complete;
            // Complete is set before the event is raised, so handlers see the final state.
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
