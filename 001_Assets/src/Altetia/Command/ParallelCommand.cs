/*
 * Start runs only from Idle. It subscribes to every command, starts them all, then counts
 * completions until the count reaches the array length. Disposing it disposes every child command.
 */
using System;
using Altetia.Core;

namespace Altetia.Command
{
	/**
	 * Starts all its commands at once and completes when every one of them has completed.
	 **/
	public class ParallelCommand : KAbstractDisposable, ICommand
	{
		private ICommand[] m_Commands;
		private int m_CommandsComplete;

		public ParallelCommand(ICommand[] _commands)
		{
			CurrentState = CommandState.Idle;
			m_Commands = _commands;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			if (CurrentState != CommandState.Idle)
			{
				return;
			}

			CurrentState = CommandState.Running;
			m_CommandsComplete = 0;
			// Every command is subscribed before any starts, since a command can complete inside
			// its own Start and would otherwise go uncounted.
			foreach (ICommand command in m_Commands)
			{
				command.OnComplete += HandleCommandOnComplete;
			}
			foreach (ICommand command in m_Commands)
			{
				command.Start();
			}
			// Covers an empty array (0 >= 0) and commands that all completed inside Start. The
			// Running check makes OnComplete fire only once.
			checkComplete();
		}

		#endregion

		private void HandleCommandOnComplete(object _sender, EventArgs _e)
		{
			((ICommand)_sender).OnComplete -= HandleCommandOnComplete;
			m_CommandsComplete++;
			checkComplete();
		}

		private void checkComplete()
		{
			if (CurrentState == CommandState.Running && m_CommandsComplete >= m_Commands.Length)
			{
				CurrentState = CommandState.Complete;
				EventUtil.NotifyEvent(OnComplete, this);
			}
		}

		protected override void DisposeSelf()
		{
			OnComplete = null;
			foreach (ICommand command in m_Commands)
			{
				command.OnComplete -= HandleCommandOnComplete;
				Janitor.SafeDispose(command as IDisposable);
			}
			base.DisposeSelf();
		}
	}
}
