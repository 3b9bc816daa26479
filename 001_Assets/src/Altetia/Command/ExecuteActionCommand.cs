/*
 * Runs its action inside Start and raises OnComplete before Start returns; a null action still
 * completes. Start has no state check, so each call runs the action again.
 */
using System;
using Altetia.Core;

namespace Altetia.Command
{
	/**
	 * Calls its action and completes.
	 **/
	public class ExecuteActionCommand : KAbstractDisposable, ICommand
	{
		private Action m_Action;

		public ExecuteActionCommand(Action _action)
		{
			CurrentState = CommandState.Idle;
			m_Action = _action;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			CurrentState = CommandState.Running;
			if (m_Action != null)
			{
				m_Action();
			}
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}

		#endregion

		protected override void DisposeSelf()
		{
			OnComplete = null;
			m_Action = null;
			base.DisposeSelf();
		}
	}
}
