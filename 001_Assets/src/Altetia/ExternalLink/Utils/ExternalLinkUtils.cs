/*
 * Opens a link in an in-app web view, or tries an app URL first and falls back to the web view.
 * ShowApp creates a helper that subscribes to the application pause event and starts a coroutine
 * that opens the app URL and waits one second. A pause inside that window counts as the app having
 * opened, so the handler sets the flag, unsubscribes and stops the coroutine before the fallback
 * can be shown.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Altetia.ExternalLink.Utils
{
    public static class ExternalLinkUtils
    {
        public static void ShowWebURL(string webUrl, bool showControls){
			Debug.Log("[ExternalLinkUtils] - Show Web URL "+webUrl);
           // Both flags passed to the web view are the negation of showControls.
           EtceteraAndroid.showCustomWebView(webUrl,!showControls,!showControls);
        }

        public static void ShowApp(string appUrl, string webUrlFallback, bool showControls)
		{
			// The helper is not stored; the pause subscription and the running coroutine are what
			// reference it.
			new ShowAppHelper(appUrl,webUrlFallback,showControls);
		}

		private class ShowAppHelper{
			private const float APP_OPEN_TIMEOUT = 1;

			bool m_AppUrlWorked;
			Coroutine m_OpenAppRoutine;

			public ShowAppHelper(string appUrl, string webUrlFallback, bool showControls)
			{
				Core.KApplication.OnAppPaused += HandleOnAppPaused;
				m_OpenAppRoutine = Util.CoroutineUtil.StartCoroutineFunction(this.tryOpenAppUrl(appUrl,webUrlFallback,showControls));
			}

			void HandleOnAppPaused (object sender, EventArgs e)
			{
				m_AppUrlWorked = true;
				Core.KApplication.OnAppPaused -= HandleOnAppPaused;
				Util.CoroutineUtil.StopCoroutineFunction(m_OpenAppRoutine);
			}

			private IEnumerator tryOpenAppUrl(string appUrl, string webUrlFallback, bool showControls)
			{
				Application.OpenURL(appUrl);
				yield return new WaitForSeconds(APP_OPEN_TIMEOUT);
				// Unsubscribing once the wait ends means a pause that comes later no longer
				// touches this helper.
				Core.KApplication.OnAppPaused -= HandleOnAppPaused;

				if (!m_AppUrlWorked)
				{
					ShowWebURL(webUrlFallback, showControls);
				}
			}
		}
    }
}
