/*
 * Restores earlier in-app purchases and then recomputes each sample's ownership from the stored
 * transactions, reporting both steps as one command. The two commands run in order inside a
 * SequentialCommand, and OnComplete fires when that sequence finishes. WasSuccessful mirrors only
 * the restore step's result. Start runs the sequence directly, with no platform-support check.
 */
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Sample.Command;
using System;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.IAP.Command
{
    /// <summary>
    /// Restore in app purchases. Further update samples to correct ownership state
    /// </summary>

    public class RestoreCyteraIAPPurchasesCommand : KAbstractDisposable, ICommand
    {
        public event EventHandler OnComplete;

        public CommandState CurrentState { get { return m_RestoreSequence.CurrentState; } }

        public bool WasSuccessful { get; private set; }

        private ICommand m_RestoreSequence;

        public RestoreCyteraIAPPurchasesCommand()
            : base()
        {
            Altetia.IAP.Command.RestoreIAPPurchasesCommand restoreCommand = new Altetia.IAP.Command.RestoreIAPPurchasesCommand();
            restoreCommand.OnComplete += HandleRestoreCommandOnComplete;

            Queue<ICommand> commands = new Queue<ICommand>();
            commands.Enqueue(restoreCommand);
            commands.Enqueue(new UpdateAllSamplePurchaseStatesCommand());

            m_RestoreSequence = new SequentialCommand(commands);
            m_RestoreSequence.OnComplete += HandleRestoreSequenceOnComplete;
        }


        public void Start()
        {
            m_RestoreSequence.Start();
        }


        private void HandleRestoreCommandOnComplete(object sender, EventArgs e)
        {
            // This is captured when the restore step finishes, before the ownership step runs, so
            // the restore outcome alone decides WasSuccessful.
            WasSuccessful = (sender as Altetia.IAP.Command.RestoreIAPPurchasesCommand).WasSuccessful;
        }

        private void HandleRestoreSequenceOnComplete(object sender, EventArgs e)
        {
            complete();
        }

        private void complete()
        {
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
