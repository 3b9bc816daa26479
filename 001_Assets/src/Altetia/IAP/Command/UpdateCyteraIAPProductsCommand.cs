/*
 * Refreshes IAP product data and then recomputes every sample's ownership state, exposing the pair
 * as one command with a single OnComplete. The constructor chains UpdateIAPProductDataCommand and
 * UpdateAllSamplePurchaseStatesCommand into a SequentialCommand, and CurrentState reports that
 * sequence's state. WasSuccessful is copied only from the product-data step, so the ownership step
 * never changes it. When IAPProductManager.IsSupported is false, Start skips the sequence entirely
 * and completes at once with WasSuccessful false.
 */
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Sample.Command;
using System;
using System.Collections.Generic;

namespace Altetia.IAP.Command
{
    public class UpdateCyteraIAPProductsCommand : KAbstractDisposable, ICommand
    {
        public event EventHandler OnComplete;

        public CommandState CurrentState { get { return m_UpdateSequence.CurrentState; } }

        public bool WasSuccessful { get; private set; }

        private SequentialCommand m_UpdateSequence;


        /// <summary>
        /// The parameterless form keeps the update-required check by passing false.
        /// </summary>
        public UpdateCyteraIAPProductsCommand()
            : this(false)
        {

        }

        /// <summary>
        /// bypassUpdateRequiredCheck is handed unchanged to UpdateIAPProductDataCommand.
        /// </summary>
        public UpdateCyteraIAPProductsCommand(bool bypassUpdateRequiredCheck)
            : base()
        {
            UpdateIAPProductDataCommand updateDataCommand = new UpdateIAPProductDataCommand(bypassUpdateRequiredCheck);
            updateDataCommand.OnComplete += HandleUpdateIAPProductDataCommandOnComplete;

            Queue<ICommand> commands = new Queue<ICommand>();
            commands.Enqueue(updateDataCommand);
            commands.Enqueue(new UpdateAllSamplePurchaseStatesCommand());

            m_UpdateSequence = new SequentialCommand(commands);
            m_UpdateSequence.OnComplete += HandleUpdateSequenceOnComplete;
        }

        protected override void DisposeSelf()
        {
            OnComplete = null;

            // CurrentState reads through this sequence, so it must not be used after disposal.
            Janitor.SafeDispose(m_UpdateSequence);
            m_UpdateSequence = null;

            base.DisposeSelf();
        }

        public void Start()
        {
            if (IAPProductManager.IsSupported)
            {
                m_UpdateSequence.Start();
            }
            else 
            {
                IAPNotSupported();
            }
        }

        private void HandleUpdateIAPProductDataCommandOnComplete(object sender, EventArgs e)
        {
            WasSuccessful = (sender as UpdateIAPProductDataCommand).WasSuccessful;
        }

        private void HandleUpdateSequenceOnComplete(object sender, EventArgs e)
        {
            complete();
        }

        private void IAPNotSupported()
        {
            WasSuccessful = false;
            complete();
        }

        private void complete()
        {
            EventUtil.NotifyEvent(OnComplete, this);
        }

    }
}
