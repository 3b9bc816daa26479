// Stand-in for Vuforia's (QCAR-era) camera behaviour and init result: initialises on Start, always successfully.
using System;
using UnityEngine;

namespace Vuforia
{
	public class QCARAbstractBehaviour : MonoBehaviour
	{
		private Action m_Initialized;
		private Action<QCARUnity.InitError> m_InitError;
		private bool m_IsInitialized;

		/** Called once Vuforia has initialised (at once when it already has). */
		public void RegisterQCARInitializedCallback(Action callback)
		{
			m_Initialized += callback;
			if (m_IsInitialized && callback != null)
			{
				callback();
			}
		}

		public void UnregisterQCARInitializedCallback(Action callback)
		{
			m_Initialized -= callback;
		}

		/** Kept for the caller's sake: the stand-in's initialisation never fails, so this is never called. */
		public void RegisterQCARInitErrorCallback(Action<QCARUnity.InitError> callback)
		{
			m_InitError += callback;
		}

		public void UnregisterQCARInitErrorCallback(Action<QCARUnity.InitError> callback)
		{
			m_InitError -= callback;
		}

		private void Start()
		{
			m_IsInitialized = true;
			Action handler = m_Initialized;
			if (handler != null)
			{
				handler();
			}
		}
	}

	public static class QCARUnity
	{
		public enum InitError
		{
			INIT_SUCCESS
		}
	}
}
