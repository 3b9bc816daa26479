using System;

/**
 * Raises events null-safely. In the global namespace: callers import neither Altetia.Core nor Altetia.Util.
 **/
public static class EventUtil
{
	public static void NotifyEvent(this EventHandler _handler, object _sender)
	{
		if (_handler != null)
		{
			_handler(_sender, EventArgs.Empty);
		}
	}

	public static void NotifyEvent<T>(EventHandler _handler, object _sender) where T : EventArgs
	{
		NotifyEvent(_handler, _sender);
	}

	public static void NotifyEvent<T>(EventHandler<T> _handler, object _sender, T _args) where T : EventArgs
	{
		if (_handler != null)
		{
			_handler(_sender, _args);
		}
	}
}
