using System;
using UnityEngine;

namespace Altetia.Core
{
	/**
	 * Base of the framework's behaviours: Dispose runs DisposeSelf once and destroys the GameObject.
	 **/
	public abstract class KMonoBehaviour : MonoBehaviour, IDisposable
	{
		public bool IsDisposed { get; private set; }

		protected KMonoBehaviour()
		{
			IsDisposed = false;
		}

		public virtual void Awake()
		{
		}

		public virtual void Start()
		{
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
			if (this != null && gameObject != null)
			{
				Destroy(gameObject);
			}
		}

		#endregion

		protected virtual void DisposeSelf()
		{
		}
	}
}
