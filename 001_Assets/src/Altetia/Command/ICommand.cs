using System;

namespace Altetia.Command
{
	public enum CommandState
	{
		Idle,
		Running,
		Complete
	}

	/**
	 * A unit of work that starts and tells when it is complete.
	 **/
	public interface ICommand
	{
		event EventHandler OnComplete;

		CommandState CurrentState { get; }

		void Start();
	}
}
