using UnityEngine;

using Altetia.Core;
using Altetia.Data;
using Altetia.Events;
using Altetia.Util;

using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.Vuforia
{
	/// <summary>
	/// Class <c>VuforiaApplicationController</c> handles Vuforia application flow.
	/// </summary>
	public class VuforiaApplicationController : KMonoBehaviour
	{
		/// <summary>
		/// The additive load of "ScenePreloader" started in Start. It is polled every update until
		/// it is done.
		/// </summary>
		private AsyncOperation m_SceneLoad;

		/// <summary>
		/// Start this instance.
		/// </summary>
		public override void Start()
		{
			base.Start();

			// Start loading scene in background.
			m_SceneLoad = Application.LoadLevelAdditiveAsync("ScenePreloader");

			// Hide load screen when loaded.
			UpdateUtil.OnUpdate += HandleLoadSceneOnUpdate;
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		protected override void DisposeSelf()
		{
			// Listener.
			UpdateUtil.OnUpdate -= HandleLoadSceneOnUpdate;

			// Reference.
			m_SceneLoad = null;

			// Base.
			base.DisposeSelf();
		}

		/// <summary>
		/// Wait for scene to load before cleaning up.
		/// </summary>
		private void HandleLoadSceneOnUpdate(object _sender, UpdateEventArgs _e)
		{
			if (m_SceneLoad.isDone)
			{
				UpdateUtil.OnUpdate -= HandleLoadSceneOnUpdate;
				// Unsubscribe first, then destroy this controller's own GameObject. DisposeSelf
				// unsubscribes as well, and that does nothing if the handler is already gone.
				Destroy(gameObject);
			}
		}
	}
}
