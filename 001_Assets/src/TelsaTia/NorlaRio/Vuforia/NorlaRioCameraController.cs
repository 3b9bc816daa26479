using UnityEngine;

using Altetia.Core;
using Altetia.Util;

using Vuforia;

namespace TelsaTia.NorlaRio.Vuforia
{
	/// <summary>
	/// Class <c>NorlaRioCameraController</c> decouples handling of vuforia device initialization and tracking from gameplay code.			
	/// </summary>
	[RequireComponent(typeof(QCARAbstractBehaviour))]
	public class NorlaRioCameraController : KMonoBehaviour
	{
		// INSPECTOR PROPERTIES

		// PROPERTIES
		public bool IsInitialized																		{	get								{	return m_IsInitialized;				}	}

		// Camera.
		public Camera Camera																			{	get;	private set;												}

		// Vuforia.
		private QCARAbstractBehaviour m_QCARBehaviour;
		/// <summary>
		/// Stays false until the Vuforia initialized callback runs.
		/// </summary>
		private bool m_IsInitialized;

		/// <summary>
		/// Serialized debug flags for QCAR.
		/// </summary>
		[SerializeField]
		private bool m_SimulateInitError;

		// INITIALIZATION

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public override void Awake()
		{
			base.Awake();

			// Cached references.
			m_QCARBehaviour = GetComponent<QCARAbstractBehaviour>();

			// Register for Vuforia initialization event.
			m_QCARBehaviour.RegisterQCARInitializedCallback(HandleQCARInitialized);
			// These registrations are paired with the unregistrations in DisposeSelf. Both sides
			// must change together.
			m_QCARBehaviour.RegisterQCARInitErrorCallback(HandleQCARInitError);

			// Takes the first Camera on this object or its children. Null if there is none.
			Camera = GetComponentInChildren<Camera>();
		}
		
		/// <summary>
		/// Dispose this instance.
		/// </summary>
		protected override void DisposeSelf()
		{
			// Vuforia.
			m_QCARBehaviour.UnregisterQCARInitializedCallback(HandleQCARInitialized);
			m_QCARBehaviour.UnregisterQCARInitErrorCallback(HandleQCARInitError);
			m_QCARBehaviour = null;

			base.DisposeSelf();
		}

		// HANDLERS

		/// <summary>
		/// Handles the QCAR initialized.
		/// </summary>
		private void HandleQCARInitialized()
		{
			m_IsInitialized = true;
		}

		/// <summary>
		/// Handles the QCAR initialization error.
		/// </summary>
		/// <param name="initError">Init error.</param>
		private void HandleQCARInitError(QCARUnity.InitError initError)
		{
			// Only a real error clears the flag. INIT_SUCCESS leaves whatever the initialized
			// callback set.
			if (initError != QCARUnity.InitError.INIT_SUCCESS)
			{
				m_IsInitialized = false;
			}
		}
	}
}
