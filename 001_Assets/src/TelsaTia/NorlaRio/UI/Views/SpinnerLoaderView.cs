using System;
using Altetia.Events;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.UI.Views
{
	/**
	 * A spinner over everything while the app is busy. OnViewReady tells when it is shown.
	 **/
	[UILayer("LOADER")]
	public class SpinnerLoaderView : AbstractKUGui
	{
		/// <summary>
		/// This must match the UILayer attribute on the class, or Hide clears the wrong layer.
		/// </summary>
		private const string LOADER_LAYER = "LOADER";

		public static event EventHandler OnViewReady;

		/// <summary>
		/// Set by Hide and reset by Show. It covers a Hide that arrives before the prefab has
		/// finished loading.
		/// </summary>
		private static bool s_IsHideRequested;

		public static void Show()
		{
			s_IsHideRequested = false;
			UILoader<SpinnerLoaderView> loader = AppContent.Instance.UI_MANAGER.Show<SpinnerLoaderView>("ViewSpinnerLoader.prefab");
			// The handler is static and removes itself in HandleLoaderOnComplete, so each Show
			// adds one subscription and the handler drops it again.
			loader.OnComplete += HandleLoaderOnComplete;
		}

		public static void Hide(bool _immediate = false)
		{
			s_IsHideRequested = true;
			if (AppContent.Instance.UI_MANAGER != null)
			{
				// When there is no UI manager, Hide only records the request.
				AppContent.Instance.UI_MANAGER.ClearLayer(LOADER_LAYER);
			}
		}

		private static void HandleLoaderOnComplete(object _sender, UILoaderEventArgs<SpinnerLoaderView> _e)
		{
			_e.Loader.OnComplete -= HandleLoaderOnComplete;
			if (s_IsHideRequested)
			{
				// hidden while it was still loading
				_e.Loader.UIInstance.ClearSelf();
			}
		}

		public override void Init()
		{
			base.Init();
			// shown (played in): a handler may hide it at once
			EventUtil.NotifyEvent(OnViewReady, null);
		}
	}
}
