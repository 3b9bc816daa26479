using System;

/**
 * Disposes what may be null. In the global namespace, like EventUtil.
 **/
public static class Janitor
{
	public static void SafeDispose(IDisposable _disposable)
	{
		if (_disposable != null)
		{
			_disposable.Dispose();
		}
	}
}
