/*
 * Reapplies cached ownership by reading the list of owned book IDs from the local store and
 * setting each matching book in the book manager to Owned. Start runs the whole update
 * synchronously and then completes, so OnComplete fires during Start whether or not the load
 * succeeded. Books are only ever promoted to Owned here, never reset to NotOwned.
 */
using System;
using System.Collections.Generic;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine;

namespace TelsaTia.NorlaRio.Book.Command
{
    public class UpdateAllBookOwnershipStatesFromCache : KAbstractDisposable, ICommand
    {
        public UpdateAllBookOwnershipStatesFromCache()
        {
            CurrentState = CommandState.Idle;
        }

        public event EventHandler OnComplete;
        public CommandState CurrentState { get; private set; }

        protected override void DisposeSelf()
        {
            OnComplete = null;
            base.DisposeSelf();
        }

        public void Start()
        {
            CurrentState = CommandState.Running;
            updateBookOwnershipFromCache();
            complete();
        }

        private void updateBookOwnershipFromCache()
        {
            List<BookID> ownedBookIds;
            var success = BookOwnershipLocalStore.Load(out ownedBookIds);
            // A failed load is logged and skipped rather than stopping the command, so the command
            // still completes.
            if (!success)
            {
                Debug.LogError("Loading owned books failed. App can continue but user will have to unlock books again");
                return;
            }
            if (ownedBookIds == null)
            {
                return;
            }

            foreach (BookID ownedId in ownedBookIds)
            {
                Debug.Log("Marked book owned: " + Enum.GetName(typeof(BookID), ownedId));
                var book = AppContent.Instance.BOOK_MANAGER.GetBookById(ownedId);
                // IDs in the cache with no matching book in the manager are ignored.
                if (book == null)
                {
                    continue;
                }
                book.OwnershipState = BookOwnershipState.Owned;
            }
        }

        private void complete()
        {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
