/*
 * Walks every book and sample known to the app and asks the activity asset manager to register
 * their AR activity assets when those assets are already cached. The work is synchronous. Start
 * registers books, then samples, and completes within the same call, so OnComplete fires before
 * Start returns.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using System.Collections.Generic;
	using Altetia.Core;
	using Altetia.Command;
	using TelsaTia.NorlaRio.Book.Data;
	using TelsaTia.NorlaRio.Game;
	using TelsaTia.NorlaRio.Sample.Data;
	using TelsaTia.NorlaRio.Data.Content;

	public class RegisterCachedActivityAssetsCommand : KAbstractDisposable, ICommand
	{
		public RegisterCachedActivityAssetsCommand()
		{
			CurrentState = CommandState.Idle;
		}

		#region ICommand

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }

		#endregion

		protected override void DisposeSelf() {
			base.DisposeSelf();
		}

		public void Start() 
		{
			// Only a running command is skipped. A completed one can be started again, and then it
			// registers everything again.
			if (CurrentState == CommandState.Running) {
				return;
			}

			CurrentState = CommandState.Running;
			registerBooks();
			registerSamples();
			complete();
		}

		private void registerBooks()
		{
			IEnumerable<BookVO> allBooks = AppContent.Instance.BOOK_MANAGER.GetAllBooks();
			// Each book passes its whole ARActivities collection; the manager decides per activity
			// whether its assets are cached.
			foreach (var book  in allBooks) {
				AppContent.Instance.ACTIVITY_ASSET_MANAGER.RegisterActivityAssetsIfCached(book.ARActivities);
			}
		}

		private void registerSamples()
		{
			IEnumerable<SampleVO> allSamples = AppContent.Instance.SAMPLE_MANAGER.GetAllSamples();
			foreach (var sample in allSamples) {
				AppContent.Instance.ACTIVITY_ASSET_MANAGER.RegisterActivityAssetsIfCached(sample.ARActivities);
			}
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
