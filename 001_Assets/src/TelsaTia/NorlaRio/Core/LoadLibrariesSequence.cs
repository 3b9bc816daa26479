/*
 * Runs a queue of library-load commands one at a time and reports overall progress across them.
 * AppendCommand hooks each command's progress and completion. Start records the queue length as
 * the total and dequeues commands in turn, disposing each one when it finishes. Stop ends the
 * chain after the current command without cancelling that command. Dispose releases the current
 * command and every queued one.
 */
namespace TelsaTia.NorlaRio.Core {

	using System;
	using Altetia.Core;
	using Altetia.Command;
	using System.Collections.Generic;

	public class LoadLibrariesSequence : KAbstractDisposable, ICommand
	{
		private Queue<LoadLibrariesCommand> m_Queue;
		private LoadLibrariesCommand m_CurrentCommand;
		/// <summary>
		/// Completed count and total feed Progress; the total is fixed when Start runs.
		/// </summary>
		private int m_CommandsComplete;
		private int m_CommandsTotal;

		public LoadLibrariesSequence() : this(new Queue<LoadLibrariesCommand>()) {
		}

		public LoadLibrariesSequence(Queue<LoadLibrariesCommand> subCommands)
		{
			CurrentState = CommandState.Idle;
			m_Queue = subCommands;
		}

		#region ICommand

		public event EventHandler OnStart;
		public event EventHandler OnProgress;
		public event EventHandler OnComplete;

		public float Progress { get; private set; }
		public CommandState CurrentState { get; private set; }

		#endregion

		protected override void DisposeSelf() {
			OnStart = null;
			OnProgress = null;
			OnComplete = null;
			disposeCurrentCommand();

			while (m_Queue != null && m_Queue.Count > 0) {
				LoadLibrariesCommand command = m_Queue.Dequeue();
				command.Dispose();
			}

			m_Queue.Clear();
			base.DisposeSelf();
		}

		public virtual void AppendCommand(LoadLibrariesCommand command)
		{
			// These handlers are added before the per-run completion handler in startNextCommand,
			// so the completed count is updated before the next command starts.
			command.OnProgress += HandleCommandOnProgress;
			command.OnComplete += HandleCommandOnComplete;
			m_Queue.Enqueue(command);
		}

		private void HandleCommandOnProgress(object sender, EventArgs e) {
			LoadLibrariesCommand command = sender as LoadLibrariesCommand;
			DispatchProgress(command.Progress);
		}

		private void HandleCommandOnComplete(object sender, EventArgs e) {
			LoadLibrariesCommand command = sender as LoadLibrariesCommand;
			command.OnProgress -= HandleCommandOnProgress;
			command.OnComplete -= HandleCommandOnComplete;
			m_CommandsComplete++;
			DispatchProgress();
		}
		
		public void Start()
		{
			if (CurrentState == CommandState.Running) {
				return;
			}

			m_CommandsComplete = 0;
			// A Start after Stop counts only the commands still queued, and the completed count
			// restarts at zero.
			m_CommandsTotal = m_Queue.Count;
			CurrentState = CommandState.Running;
			startNextCommand();
		}

		public void Stop()
		{
			if (CurrentState != CommandState.Running) {
				return;
			}
			CurrentState = CommandState.Idle;
		}

		private void startNextCommand()
		{
			// An empty queue completes at once without raising OnProgress.
			if (m_Queue.Count == 0) {
				completeQueue();
			} else {
				m_CurrentCommand = m_Queue.Dequeue();
				m_CurrentCommand.OnComplete += HandleCurrentCommandOnComplete;
				m_CurrentCommand.Start();
			}
		}

		private void HandleCurrentCommandOnComplete(object sender, EventArgs e)
		{
			completeCurrentCommand();

			// After Stop the state is Idle, so the finished command is disposed but no next one
			// starts.
			if (CurrentState == CommandState.Running) {
				startNextCommand();
			}
		}

		private void completeCurrentCommand()
		{
			disposeCurrentCommand();
		}

		private void disposeCurrentCommand()
		{
			if (m_CurrentCommand == null) {
				return;
			}

			m_CurrentCommand.OnComplete -= HandleCurrentCommandOnComplete;
			if (m_CurrentCommand is IDisposable) {
				((IDisposable)m_CurrentCommand).Dispose();
			}

			m_CurrentCommand = null;
		}

		private void completeQueue()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}

		private void DispatchProgress(float _commandProgress = 0f)
		{
			// Finished commands plus the current command's fraction, over the total. With 4
			// commands, 1 done and the current one at 0.5, this gives (0.5 + 1) / 4 = 0.375. A
			// completion dispatches with 0, so 2 done gives 0.5.
			Progress = (_commandProgress + m_CommandsComplete) / m_CommandsTotal;
			EventUtil.NotifyEvent(OnProgress, this);
		}
	}
}
