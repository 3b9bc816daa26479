/*
 * Start subscribes to UpdateUtil's frame event and checks the flag at once, so a flag that is
 * already true completes inside Start. Otherwise the flag is read each frame until it is true.
 */
using System;
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;

namespace Altetia.Command
{
	/**
	 * Completes on the first frame its flag reads true.
	 **/
	public class WaitOnFlagCommand : KAbstractDisposable, ICommand
	{
		private Func<bool> m_Flag;

		public WaitOnFlagCommand(Func<bool> _flag)
		{
			CurrentState = CommandState.Idle;
			m_Flag = _flag;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;
			UpdateUtil.OnUpdate += HandleOnUpdate;
			// Called directly with null event args, which the handler never reads.
			HandleOnUpdate(this, null);
		}

		#endregion

		private void HandleOnUpdate(object _sender, UpdateEventArgs _e)
		{
			// The Running check ignores any tick that arrives before Start.
			if (CurrentState == CommandState.Running && m_Flag())
			{
				UpdateUtil.OnUpdate -= HandleOnUpdate;
				CurrentState = CommandState.Complete;
				EventUtil.NotifyEvent(OnComplete, this);
			}
		}

		protected override void DisposeSelf()
		{
			UpdateUtil.OnUpdate -= HandleOnUpdate;
			OnComplete = null;
			base.DisposeSelf();
		}
	}
}
