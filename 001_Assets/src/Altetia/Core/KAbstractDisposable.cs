using System;

namespace Altetia.Core
{
	/**
	 * Base of the framework's plain objects: Dispose runs DisposeSelf once.
	 **/
	public abstract class KAbstractDisposable : IDisposable
	{
		public bool IsDisposed { get; private set; }

		protected KAbstractDisposable()
		{
			IsDisposed = false;
		}

		#region IDisposable

		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			DisposeSelf();
		}

		#endregion

		protected virtual void DisposeSelf()
		{
		}
	}
}
