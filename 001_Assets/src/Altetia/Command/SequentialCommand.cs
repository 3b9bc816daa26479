/*
 * Owns a queue. Each command is dequeued, subscribed and started; when it completes it is
 * unsubscribed and disposed before the next one starts. Stop only sets Idle, so the running
 * command finishes but the next is not started, and a later Start resumes from the queue.
 * Disposing the sequence disposes the current command and every queued one.
 */
using System;
using System.Collections.Generic;
using Altetia.Core;

namespace Altetia.Command
{
	/**
	 * Runs its commands one after the other, disposing each as it completes, then completes.
	 **/
	public class SequentialCommand : KAbstractDisposable, ICommand
	{
		private Queue<ICommand> m_Queue;
		private ICommand m_CurrentCommand;

		public SequentialCommand() : this(new Queue<ICommand>())
		{
		}

		public SequentialCommand(Queue<ICommand> _subCommands)
		{
			CurrentState = CommandState.Idle;
			m_Queue = _subCommands;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		#endregion

		protected override void DisposeSelf()
		{
			OnComplete = null;
			disposeCurrentCommand();

			while (m_Queue.Count > 0)
			{
				Janitor.SafeDispose(m_Queue.Dequeue() as IDisposable);
			}

			base.DisposeSelf();
		}

		public virtual void AppendCommand(ICommand _command)
		{
			m_Queue.Enqueue(_command);
		}

		public void Start()
		{
			if (CurrentState == CommandState.Running)
			{
				return;
			}

			CurrentState = CommandState.Running;
			// If Start follows Stop while a command is still running, that command's completion
			// moves the sequence on, so no second command is started here.
			if (m_CurrentCommand == null)
			{
				startNextCommand();
			}
		}

		public void Stop()
		{
			if (CurrentState != CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Idle;
		}

		private void startNextCommand()
		{
			// An empty queue completes at once, including when Start is called again after
			// completion.
			if (m_Queue.Count == 0)
			{
				completeQueue();
			}
			else
			{
				m_CurrentCommand = m_Queue.Dequeue();
				m_CurrentCommand.OnComplete += HandleCurrentCommandOnComplete;
				m_CurrentCommand.Start();
			}
		}

		private void HandleCurrentCommandOnComplete(object _sender, EventArgs _e)
		{
			disposeCurrentCommand();

			if (CurrentState == CommandState.Running)
			{
				startNextCommand();
			}
		}

		private void disposeCurrentCommand()
		{
			if (m_CurrentCommand == null)
			{
				return;
			}

			// Unsubscribed before disposal, so a later raise from that command no longer reaches
			// this sequence.
			m_CurrentCommand.OnComplete -= HandleCurrentCommandOnComplete;
			Janitor.SafeDispose(m_CurrentCommand as IDisposable);
			m_CurrentCommand = null;
		}

		private void completeQueue()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
