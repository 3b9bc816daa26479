/*
 * Records a book as owned in the local ownership store and marks its BookVO owned, as a one-shot
 * command. Start sets the state to Running and tries the store write. On success it sets
 * WasSuccessful and raises OnComplete. On failure it shows an error modal whose Retry button
 * repeats the write and whose Cancel button completes with WasSuccessful false, so the command
 * stays Running while the modal is open and OnComplete fires only after success or cancel.
 */
using System;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using UnityEngine;


namespace TelsaTia.NorlaRio.Book.Command
{
    public class UnlockBookCommand : KAbstractDisposable, ICommand
    {
        public UnlockBookCommand(BookVO book)
        {
            Book = book;
            CurrentState = CommandState.Idle;
        }

        public event EventHandler OnComplete;
        public CommandState CurrentState { get; private set; }
        public BookVO Book { get; private set; }
        public bool WasSuccessful { get; private set; }

        protected override void DisposeSelf()
        {
            // Drops all subscribers so a disposed command neither keeps listeners alive nor
            // notifies them.
            OnComplete = null;
            base.DisposeSelf();
        }

        public void Start()
        {
            CurrentState = CommandState.Running;
            unlockBook();
        }

        private void unlockBook()
        {
            var success = BookOwnershipLocalStore.AddUnique(Book.ID);
            if (success)
            {
                // The in-memory book changes only after the store accepted the ID, so memory and
                // store agree.
                Book.OwnershipState = BookOwnershipState.Owned;
                WasSuccessful = true;
                complete();
            }
            else
            {
                showError();
            }
        }

        private void showError()
        {
            ErrorModalInitData data = new ErrorModalInitData()
            {
                Title = "Out of Space",
                Message = "Out of disk space, clear disk space and tap retry to complete your unlock",
                BtnLayout = ErrorModalButtonLayout.TwoButtons,
                Button1Txt = "Retry",
                Button1Callback = unlockBook,
                Button2Txt = "Cancel",
                Button2Callback = cancel
            };

            AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data, true);
        }

        private void cancel()
        {
            WasSuccessful = false;
            complete();
        }

        private void complete()
        {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
