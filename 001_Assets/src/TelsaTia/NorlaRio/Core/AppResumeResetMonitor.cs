/*
 * Restarts the application when it resumes after being paused for more than two hours. It records
 * the real time at each pause and compares against it on resume. It listens from construction
 * until it is disposed.
 */
using System;
using UnityEngine;
using Altetia.Core;
using TelsaTia.NorlaRio.Core.Command;

namespace TelsaTia.NorlaRio.Core
{
	public class AppResumeResetMonitor : KAbstractDisposable
	{
		/// <summary>
		/// Converted to seconds when compared: 2 hours is 7200 seconds.
		/// </summary>
		private const double PAUSE_HOURS_RESET = 2;

		private float m_AppPauseTime;

		public AppResumeResetMonitor() 
		{
			addListeners();
		}

		protected override void DisposeSelf()
		{
			removeListeners();

			base.DisposeSelf();
		}

		private void addListeners() 
		{
			KApplication.OnAppPaused += this.HandleOnAppPaused;
			KApplication.OnAppResumed += this.HandleOnAppResumed;
		}

		private void removeListeners() 
		{
			KApplication.OnAppPaused -= this.HandleOnAppPaused;
			KApplication.OnAppResumed -= this.HandleOnAppResumed;
		}

		private void HandleOnAppPaused(object sender, EventArgs e) 
		{
			m_AppPauseTime = Time.realtimeSinceStartup;
		}

		private void HandleOnAppResumed(object sender, EventArgs e) 
		{
			Debug.Log("[AppResumeResetMonitor] - Checking if reset is required");
			// For example, a pause at 100 s and a resume at 7400 s give 7300, which is above 7200,
			// so the app restarts. If no pause was recorded, the field is 0 and the difference is
			// the time since startup.
			float pausedTime = Time.realtimeSinceStartup - m_AppPauseTime;
			if(pausedTime > TimeSpan.FromHours(PAUSE_HOURS_RESET).TotalSeconds) {
				Debug.Log(string.Format("[AppResumeResetMonitor] - App has been paused for {0} seconds. Resetting...", pausedTime));
				restartApp();
			}
			else {
				Debug.Log(string.Format("[AppResumeResetMonitor] - App has been paused for {0} seconds. Restart not required", pausedTime));
			}
		}

		private void restartApp()
		{
			new RestartApplicationCommand().Start();
		}
	}
}
