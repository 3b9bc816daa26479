/*
 * Runs the full flow for opening a book in AR as one sequence of sub-commands. Start builds the
 * sequence in this order: camera access check, ownership modal, portrait notice, loader view,
 * library loading, a wait until the loader UI reports complete, then showing the AR view. Handlers
 * on single steps feed shared state back into this class, chiefly m_LoaderView, which the loading
 * and waiting steps read. The command completes when the whole sequence finishes, or early when
 * camera access is denied.
 */
namespace TelsaTia.NorlaRio.Core.Command {

	using System;
	using System.Collections.Generic;
	using Altetia.Core;
	using Altetia.AssetManagement;
	using Altetia.Command;
	using TelsaTia.NorlaRio.UI.Commands;
	using TelsaTia.NorlaRio.UI.Views;
	using TelsaTia.NorlaRio.Book.Data;
	using TelsaTia.NorlaRio.Vuforia;
	using TelsaTia.NorlaRio.Data.Content;
	using Altetia.Events;

	public class StartBookCommand : KAbstractDisposable, ICommand
	{
		private BookVO m_Book;
		/// <summary>
		/// Created in Start; disposed in DisposeSelf unless it is still running.
		/// </summary>
		private SequentialCommand m_StartBookSequence;
		/// <summary>
		/// Set when the loader step completes and null before that. The progress handlers and the
		/// wait flag read it.
		/// </summary>
		private LoaderView m_LoaderView;

		public StartBookCommand(BookVO book)
		{
			CurrentState = CommandState.Idle;
			m_Book = book;
		}
		
		#region ICommand

		public event EventHandler OnComplete;
	
		public CommandState CurrentState { get; private set; }
		
		#endregion

		protected override void DisposeSelf() {
			OnComplete = null;
			// A sequence that is still running is only released, not disposed.
			if (m_StartBookSequence != null && m_StartBookSequence.CurrentState != CommandState.Running) {
				m_StartBookSequence.Dispose();
			}
			m_StartBookSequence = null;
			m_LoaderView = null;
			base.DisposeSelf();
		}

		public void Start() {
			if (CurrentState == CommandState.Running) {
				return;
			}

			CurrentState = CommandState.Running;

			// Create a sequence for starting a book
			m_StartBookSequence = new SequentialCommand();
			m_StartBookSequence.OnComplete += HandleStartBookSequenceOnComplete;
			m_StartBookSequence.AppendCommand(InitCheckForCameraAccessCommand());
			m_StartBookSequence.AppendCommand(new ShowActivateBookModalCommand(m_Book));
			m_StartBookSequence.AppendCommand(new ShowPortraitAppNoticeCommand());
			m_StartBookSequence.AppendCommand(InitShowLoaderViewCommand());
			// The loader step is appended before library loading, so m_LoaderView is assigned by
			// the time a progress handler calls SetLoadProgress.
			m_StartBookSequence.AppendCommand(InitLoadBookLibrariesCommand());
			// Loading can finish before the loader UI does, so this waits on IsLoaderUIComplete
			// before the AR view is shown.
			m_StartBookSequence.AppendCommand(new WaitOnFlagCommand(IsLoaderUIComplete));
			m_StartBookSequence.AppendCommand(new ExecuteActionCommand(ShowARView));
			m_StartBookSequence.Start();
		}

		private ICommand InitCheckForCameraAccessCommand()
		{
			CheckForCameraAccessCommand command = new CheckForCameraAccessCommand();
			command.OnComplete += HandleCheckForCameraAccessComplete;
			return command;
		}

		private ICommand InitShowLoaderViewCommand()
		{
			ShowLoaderViewCommand command = new ShowLoaderViewCommand();
			command.OnComplete += HandleShowLoaderViewComplete;
			return command;
		}

		private bool IsLoaderUIComplete()
		{
			// Returns false while no view has been assigned yet.
			return m_LoaderView != null && m_LoaderView.IsComplete;
		}

		private ICommand InitLoadBookLibrariesCommand()
		{
			// Collects the HUD library plus every activity's libraries. Duplicates are not
			// removed, and the cache check below happens when Start builds the sequence, not when
			// loading begins.
			List<string> allLibraries = new List<string>();
			allLibraries.Add(m_Book.BookHUDRequiredLibrary);

			foreach (var activity in m_Book.ARActivities) {
				allLibraries.AddRange(activity.AssetLibraries);
			}

			LoadLibrariesSequence sequence = new LoadLibrariesSequence();
			sequence.OnProgress += HandleLoadLibrariesOnProgress;
			sequence.OnComplete += HandleLoadLibrariesOnComplete;

			foreach (string library in allLibraries) {
				if (AssetManager.Instance.IsLibraryCached(library)) {
					continue;
				}

				// Each uncached library gets its own command. It loads without pulling the bundle
				// into memory and is unloaded on completion, so progress advances one library at a
				// time. If every library is cached, the sequence is empty and completes straight
				// away.
				sequence.AppendCommand(new LoadLibrariesCommand(new string[] { library }, false, true));
			}

			return sequence;
		}

		private void HandleLoadLibrariesOnComplete(object sender, EventArgs e)
		{
			LoadLibrariesSequence sequence = sender as LoadLibrariesSequence;
			sequence.OnProgress -= HandleLoadLibrariesOnProgress;
			sequence.OnComplete -= HandleLoadLibrariesOnComplete;
			// Forces the bar to full. This also covers an empty sequence that never dispatched
			// progress.
			m_LoaderView.SetLoadProgress(1f);
		}

		private void HandleLoadLibrariesOnProgress(object sender, EventArgs e)
		{
			LoadLibrariesSequence sequence = sender as LoadLibrariesSequence;
			m_LoaderView.SetLoadProgress(sequence.Progress);
		}
		
		private void HandleCheckForCameraAccessComplete(object _sender, EventArgs _e)
		{
			CheckForCameraAccessCommand command = _sender as CheckForCameraAccessCommand;
			command.OnComplete -= HandleCheckForCameraAccessComplete;
			// Without camera access the sequence is stopped and this command completes at once,
			// skipping the remaining steps.
			if (!command.HasCameraAccess) {
				m_StartBookSequence.Stop();
				Complete();
			}
		}

		private void HandleShowLoaderViewComplete(object _sender, EventArgs _e)
		{
			ShowLoaderViewCommand command = _sender as ShowLoaderViewCommand;
			command.OnComplete -= HandleShowLoaderViewComplete;
			m_LoaderView = command.View;
		}

		private void ShowARView()
		{
			ARViewInitData arViewInitData = new ARViewInitData(m_Book.ARActivities, m_Book.BookHUDRequiredLibrary, m_Book.BookHUDAssetKey);
			AppContent.Instance.UI_MANAGER.Show<ARView>("ViewAR.prefab", arViewInitData);
		}

		private void HandleStartBookSequenceOnComplete(object _sender, EventArgs _e)
		{
			Complete();
		}

		private void Complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
