/*
 * Sets each sample's ownership state from the IAP transactions stored locally, matching the
 * transaction ID to the sample's IAPProductID. Purchased maps to Owned, Deferred to
 * PurchaseRequested, and any other stored status to NotOwned. Samples with no stored transaction
 * keep their state. The work is synchronous, so OnComplete fires before Start returns. A failed or
 * empty load still completes, with no failure signal.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.IAP;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Data;
using System;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Sample.Command
{
    public class UpdateAllSamplePurchaseStatesCommand : KAbstractDisposable, ICommand
    {
        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }

        public UpdateAllSamplePurchaseStatesCommand()
            : base()
        {
            CurrentState = CommandState.Idle;
        }

        protected override void DisposeSelf()
        {
            OnComplete = null;

            base.DisposeSelf();
        }

        public void Start()
        {
            // There is no Idle guard, so each Start reruns the update and raises OnComplete again.
            CurrentState = CommandState.Running;

            updateSampleState();
            complete();
        }

        private void updateSampleState()
        {
            IEnumerable<SampleVO> samples = AppContent.Instance.SAMPLE_MANAGER.GetAllSamples();
            
            List<IAPTransactionVO> transactionsList;
            // A failed load is only logged; complete still runs in Start afterwards.
            if (!TransactionLocalStore.Load(out transactionsList))
            {
                UnityEngine.Debug.LogError("Loading saved transactions failed. App can continue but samples may not show the correct state");
                return;
            }

            // A successful load that yields no list changes nothing.
            if (transactionsList == null)
                return;

            foreach (SampleVO sample in samples)
            {
                // The first transaction with a matching ID is used, and later duplicates are
                // ignored.
                IAPTransactionVO transaction = transactionsList.Find((t) => { return t.ID == sample.IAPProductID; });
                if (transaction == null)
                    continue;

                UnityEngine.Debug.Log("Checking Transaction: " + transaction.ID + " " + Enum.GetName(typeof(IAPPurchaseTransactionStatus), transaction.State));
                
                switch (transaction.State)
                {
                    case IAPPurchaseTransactionStatus.Purchased:
                        sample.OwnershipState = SampleOwnershipState.Owned;
                        break;
                    
                    case IAPPurchaseTransactionStatus.Deferred:
                        sample.OwnershipState = SampleOwnershipState.PurchaseRequested;
                        break;
                    
                    // This can demote a sample that was already marked Owned.
                    default:
                        sample.OwnershipState = SampleOwnershipState.NotOwned;
                        break;
                }
            }
        }

        private void complete()
        {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
