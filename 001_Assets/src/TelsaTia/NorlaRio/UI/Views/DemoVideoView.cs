/*
 * Once the view has finished playing in, a coroutine plays the demo video full screen from a URL
 * built out of CMS config values, and two frames later it shows the post-demo modal. PlayOut and
 * DisposeSelf stop that coroutine, so the modal is not shown once the view is leaving. The button
 * listener hooks have no body.
 */
using UnityEngine;
using System.Collections;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.UI.Views
{
	[UILayer("VIEW")]
	public class DemoVideoView : AbstractKUGui
	{
		private Coroutine VideoCompleteRoutine;

		public override void Init ()
		{
			base.Init ();
		}
		
		protected override void DisposeSelf ()
		{
			removeBtnListeners ();
			stopVideo ();
			base.DisposeSelf ();
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
			
			startVideo ();
			addBtnListeners ();
		}
		
		public override void PlayOut ()
		{
			removeBtnListeners ();
			stopVideo ();
			base.PlayOut ();
		}
		
		void addBtnListeners ()
		{
		}
		
		void removeBtnListeners ()
		{
		}
		
		void startVideo ()
		{
			// The handle is kept so that stopVideo can cancel playback before completeDemo runs.
			VideoCompleteRoutine = StartCoroutine (nativeVideoPlayback());
		}
		
		void stopVideo ()
		{
			if (VideoCompleteRoutine != null) {
				StopCoroutine (VideoCompleteRoutine);
				VideoCompleteRoutine = null;
			}
		}
		
		IEnumerator nativeVideoPlayback ()
		{
			// The URL is the asset base URL with the demo video path appended, with no separator
			// added.
			string url = AppContent.Instance.CMS_DATA.Config.AssetBaseURL + AppContent.Instance.CMS_DATA.Config.IncredebooksDemoVideoURL;
			Handheld.PlayFullScreenMovie (url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
			// Two frames pass after the playback call before the demo counts as complete.
			yield return null;
			yield return null;
			
			completeDemo ();
		}
		
		private void completeDemo ()
		{
			stopVideo ();
			AppContent.Instance.UI_MANAGER.Show<PostDemoVideoModal>("ViewPostDemoVideo.prefab");
		}
	}
}
