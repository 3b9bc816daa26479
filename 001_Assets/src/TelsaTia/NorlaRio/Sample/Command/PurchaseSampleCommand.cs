/*
 * Buys a sample's IAP product through PurchaseProductCommand and records the result on the sample
 * after the base logging. Deferred becomes PurchaseRequested, Purchased becomes Owned, and any
 * other result leaves the ownership state untouched.
 */
using Altetia.Core;
using Altetia.IAP;
using Altetia.IAP.Command;
using TelsaTia.NorlaRio.Sample.Data;
using UnityEngine;

namespace TelsaTia.NorlaRio.Sample.Command
{
    /// <summary>
    /// Submits a request to purchase in app membership and/or sample and processes results
    /// </summary>
    public class PurchaseSampleCommand : PurchaseProductCommand
    {
        private SampleVO m_Sample;

        /// <summary>
        /// The sample must be non-null, because its product ID is read for the base call.
        /// </summary>
        public PurchaseSampleCommand(SampleVO sample)
            : base(sample.IAPProductID)
        {
            m_Sample = sample;
        }

        protected override void logResult()
        {
            base.logResult();

            switch (m_PurchaseRequest.Result)
            {
                case IAPPurchaseTransactionStatus.Deferred:
                    m_Sample.OwnershipState = SampleOwnershipState.PurchaseRequested;
                    break;
                case IAPPurchaseTransactionStatus.Purchased:
                    m_Sample.OwnershipState = SampleOwnershipState.Owned;
                    break;
            }
        }
    }
}
