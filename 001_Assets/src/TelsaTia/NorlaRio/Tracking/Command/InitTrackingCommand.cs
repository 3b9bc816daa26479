/*
 * Runs a one-shot setup step that, on Android only, calls a static Java method on the app's main
 * activity class, then marks the command Complete and raises OnComplete, all synchronously inside
 * Start. A static flag limits the platform call to once per process, however many instances run.
 */
using System;
using Altetia.Core;
using Altetia.Command;

namespace TelsaTia.NorlaRio.Tracking.Command
{
	/// <summary>
	/// Initialize the tracking manager.
	/// </summary>
	public class InitTrackingCommand : KAbstractDisposable, ICommand
	{
		public event EventHandler OnComplete;
		
		public CommandState CurrentState
		{
			get;
			private set;
		}
		
		public InitTrackingCommand ()
		{
			CurrentState = CommandState.Idle;
		}
		
		protected override void DisposeSelf ()
		{
			OnComplete = null;
			base.DisposeSelf ();	
		}
		
		public void Start()
		{
			CurrentState = CommandState.Running;
			
			initTrackingManager();
			// Completion is raised before Start returns, so listeners must subscribe to OnComplete
			// before calling Start.
			complete();
		}

		private void initTrackingManager()
		{
			if (m_HasInitialized)
				return;

			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
			{
				UnityEngine.AndroidJavaClass androidClass = new UnityEngine.AndroidJavaClass("com.customdisney.MIIBCyteraMainActivity");
				androidClass.CallStatic("setFlurrySessionKey", "FLURRY_SESSION_KEY");
				androidClass.Dispose();
			}

			m_HasInitialized = true;

		}
		
		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
		
		/// <summary>
		/// Shared by every instance: a second command skips the platform call but still completes.
		/// </summary>
		private static bool m_HasInitialized = false;
	}
}
