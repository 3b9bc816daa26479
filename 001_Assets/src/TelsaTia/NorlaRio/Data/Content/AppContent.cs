/*
 * Lazily created shared singleton whose public fields hold the app's managers, configuration and
 * CMS data. DisposeSelf disposes the UI, locale, audio, REST and photo managers and the CMS data,
 * but not the book, activity-asset, sample or camera fields. It then clears the singleton, so the
 * next access to Instance builds an empty one.
 */
using System;
using System.Collections.Generic;
using Altetia.Audio;
using Altetia.Core;
using Altetia.Locale;
using Altetia.NetworkREST;
using Altetia.UI;
using TelsaTia.NorlaRio.AppPhotos;
using TelsaTia.NorlaRio.Book;
using TelsaTia.NorlaRio.CMS.Data.VO;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Data.Constants;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.Vuforia;

namespace TelsaTia.NorlaRio.Data.Content
{
	/**
	 * The app's shared state: its managers, the CMS data and the network mode. Disposed on restart.
	 **/
	public class AppContent : KAbstractDisposable
	{
		/// <summary>The shell's libraries that the preload downloads and caches.</summary>
		public static readonly IEnumerable<string> INITIAL_LOAD = new string[]
		{
			AssetConstants.LIBRARY_MAIN_VIEW_ASSETS,
			AssetConstants.LIBRARY_SKETCH_BG_ASSETS,
			AssetConstants.LIBRARY_ACTIVATE_BOOK_VIEW_ASSETS
		};

		private static AppContent s_Instance;

		public static AppContent Instance
		{
			get
			{
				// A disposed instance is cleared in DisposeSelf, so this creates a fresh instance
				// with every field null.
				if (s_Instance == null)
				{
					s_Instance = new AppContent();
				}
				return s_Instance;
			}
		}

		public string BUILD_NUMBER;
		public string ENVIRONMENT;
		public NorlaRioNetworkMode NETWORK_MODE;
		/// <summary>
		/// Disposed along with the managers, so whatever is stored here goes with this instance.
		/// </summary>
		public InitDataCMSVO CMS_DATA;

		public UIManager UI_MANAGER;
		public LocaleManager LOCALE_MANAGER;
		public AudioManager AUDIO_MANAGER;
		public RESTManager REST_MANAGER;
		public BookManager BOOK_MANAGER;
		public ActivityAssetManager ACTIVITY_ASSET_MANAGER;
		public SampleManager SAMPLE_MANAGER;
		public AppPhotoManager APP_PHOTO_MANAGER;
		public GameCameraController GAME_CAMERA_CONTROLLER;
		public NorlaRioCameraController AR_CAMERA_CONTROLLER;

		protected override void DisposeSelf()
		{
			Janitor.SafeDispose(UI_MANAGER);
			Janitor.SafeDispose(LOCALE_MANAGER);
			Janitor.SafeDispose(AUDIO_MANAGER);
			Janitor.SafeDispose(REST_MANAGER);
			Janitor.SafeDispose(APP_PHOTO_MANAGER);
			Janitor.SafeDispose(CMS_DATA);

			// Checked so that disposing an older instance after a newer one was created leaves the
			// newer one in place.
			if (s_Instance == this)
			{
				s_Instance = null;
			}
			base.DisposeSelf();
		}
	}
}
