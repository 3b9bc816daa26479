/*
 * Makes sure the given book is owned before a start-book flow goes on. An owned book completes the
 * command immediately. Otherwise the activate-book modal is shown for that book.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using Altetia.Core;
	using Altetia.Command;

	using TelsaTia.NorlaRio.Book.UI.Views;
	using TelsaTia.NorlaRio.Book.Data;
	using TelsaTia.NorlaRio.Data.Content;
	using Altetia.UI;

	public class ShowActivateBookModalCommand : KAbstractDisposable, ICommand
	{
		private BookVO m_Book;

		public ShowActivateBookModalCommand(BookVO book)
		{
			CurrentState = CommandState.Idle;
			m_Book = book;
		}
		
		#region ICommand

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }
		
		#endregion
		
		public void Start()
		{
			CurrentState = CommandState.Running;

			// Ownership is read when Start runs, not when the command is built, so a change in
			// between is seen.
			if (m_Book.OwnershipState == BookOwnershipState.Owned) {
				Complete();
				return;
			}

			ActivateBookModalInitData modalInitData = new ActivateBookModalInitData()
			{
				Book = m_Book
			};
			
			AppContent.Instance.UI_MANAGER.Show<ActivateBookModal>("ViewActivateBook.prefab", modalInitData);
		}

		protected override void DisposeSelf() {
			OnComplete = null;
			base.DisposeSelf();
		}

		private void Complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
