/*
 * Sets up the application's shared services in two phases and stores them on AppContent.Instance
 * for the rest of the app. Init records the static instance, the build number, crash reporting,
 * the content environment and the resume reset monitor, then hands off to the base class. Once the
 * base class reports its internals ready, OnAppInternalsInitialized creates the cameras and the
 * UI, locale, audio, REST, book, sample and photo managers, and wires global input and asset error
 * handlers. The preloader view appears one frame later, and Vuforia is stopped a frame after that.
 * DisposeSelf undoes the subscriptions and clears the static instance.
 */
using UnityEngine;

using System;
using System.IO;
using DG.Tweening;
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.Events;
using Altetia.IAP;
using Altetia.Util;
using Altetia.NetworkREST;
using Altetia.UI;
using Altetia.Locale;
using Altetia.Audio;
using Altetia.Command;
using Altetia.IAP.Command;

using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.Core.Logging;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Data.Constants;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Vuforia;
using TelsaTia.NorlaRio.Facebook.Command;
using TelsaTia.NorlaRio.Book.Command;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.UI.Commands;
using TelsaTia.NorlaRio.Sample.Command;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.IAP.Command;

using TelsaTia.NorlaRio.AppPhotos;
using TelsaTia.NorlaRio.Book;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.Tracking.Command;

using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Sample.UI.Views;

namespace TelsaTia.NorlaRio.Core
{
	public class NorlaRioApplication : KApplication
	{
		#region Private Members
		static NorlaRioApplication m_Instance = null;

		AppResumeResetMonitor m_ResetMonitor = null;
		#endregion

		#region Constructor
		public NorlaRioApplication()
		{
		}
		#endregion

		#region Properties
		public static NorlaRioApplication Instance
		{
			get { return m_Instance; }
		}
		#endregion
		
		#region Overrides
		protected override void Init()
		{
			m_Instance = this;

			// Must run before NorlaRioCrashReporting.Init, which reads BUILD_NUMBER as the report
			// version.
			InitBuildNumber();

			NorlaRioCrashReporting.Init();

			InitEnvironment ();

			InitAppResumeResetMonitor ();
			
			base.Init();
		}
		
		protected override void OnAppInternalsInitialized ()
		{
			InitCameras ();
			// The UI manager is created before the photo manager because a failure there shows a
			// modal through UI_MANAGER.
			InitUIManager();
			InitLocaleManager();
			InitAudioManager();
			InitRESTManager();
			InitBookManager();
			InitBookAssetManager();
			InitSampleManager();
			InitAppPhotoManager();
			InitAndroidBackButtonExit ();
			InitGlobalAssetErrorHandlers ();

			UpdateUtil.CallLaterFrames(1, InitPreloader);
			UpdateUtil.CallLaterFrames(2, VuforiaUtil.Stop);
		}

		void InitBuildNumber()
		{
			string repackagedDate = Altetia.Plugins.BuildNumber.BuildNumberPlugin.GetBuildNumber();

			// Hack temporary as we get all our builds working

			repackagedDate = NormalizeBuildNumber(repackagedDate);

			AppContent.Instance.BUILD_NUMBER = repackagedDate;
			
			Debug.Log("Build Nubmer Set: " + repackagedDate);
		}

		string NormalizeBuildNumber(string origBuildNumber)
		{
			string newBuildNumber = null;
			// Only the last dot-separated part is checked. Example: 1.2.0312345 ends in the
			// seven-character 0312345, so a dot is inserted five characters from the end, giving
			// 1.2.03.12345. An empty string yields a single empty part and is returned unchanged
			// with an error logged.
			string[] components = origBuildNumber.Split('.');
			string revisionPartStr = components[components.Length-1];

			if ( !string.IsNullOrEmpty(revisionPartStr) && revisionPartStr.Length == 7 )
			{
				// tweak the VV.MM.PPBBBBB format to VV.MM.PP.BBBBB
					
				newBuildNumber = origBuildNumber.Insert(origBuildNumber.Length-5, ".");

				Debug.Log (string.Format ("Successfully Transformed build number from {0} to {1}", origBuildNumber, newBuildNumber));
			}
			else
			{
				newBuildNumber = origBuildNumber;

				Debug.LogError ("Unexpected build number format! Was " + origBuildNumber + ". Should be VV.MM.PPBBBBB");
			}

			return newBuildNumber;
		}

		void InitEnvironment()
		{
			AppContent.Instance.ENVIRONMENT = "http://content-cdn.example/live/api/v1/content/";
		}
		
		void InitCameras()
		{
			GameObject __gameCamObject = GameObject.FindWithTag("Camera_Game3D");
			// Stores the controller even when it is null (tag not found or component missing), so
			// later code must handle a null GAME_CAMERA_CONTROLLER.
			GameCameraController __gameCamController = AppContent.Instance.GAME_CAMERA_CONTROLLER = __gameCamObject == null ? null : __gameCamObject.GetComponent<GameCameraController>();
			
			if (__gameCamController != null)
			{
				// Keeps the camera alive across scene loads.
				DontDestroyOnLoad(__gameCamController);
			}
			else
			{
				Debug.LogError("[APP STARTUP] - Camera with tag Camera_Game3D was not found.");
			}
			
			
			GameObject __arCamObject = GameObject.FindWithTag("Camera_AR3D");
			// Same lookup and null rules as the game camera, applied to the AR camera controller.
			NorlaRioCameraController __arCamController = AppContent.Instance.AR_CAMERA_CONTROLLER = __arCamObject == null ? null : __arCamObject.GetComponent<NorlaRioCameraController>();
			
			if (__arCamController != null)
			{
				DontDestroyOnLoad(__arCamController);
			}
			else
			{
				Debug.LogError("[APP STARTUP] - Camera with tag Camera_AR3D was not found.");
			}
		}
		
		void InitUIManager()
		{
			Debug.Log("[APP STARTUP] - Init UI Manager");
			
			UIManager __uiManager = AppContent.Instance.UI_MANAGER = UIManager.Create("MAIN");
			
			// Registers eight named layers, each with its own value, from 0 down to -90.
			__uiManager.AddLayer("VIEW", 	 0);
			__uiManager.AddLayer("GAME_HUD", -10);
			__uiManager.AddLayer("BOOK_HUD", -20);
			
			__uiManager.AddLayer("MODAL", -30);
			__uiManager.AddLayer("MODAL2", -40);
			__uiManager.AddLayer("MODAL3", -50);
			
			__uiManager.AddLayer("LOADER", -80);
			__uiManager.AddLayer("ERROR", -90);
		}
		
		void InitLocaleManager()
		{
			Debug.Log("[APP STARTUP] - Init Locale Manager");
			AppContent.Instance.LOCALE_MANAGER = new LocaleManager();
		}

		void InitAudioManager()
		{
			Debug.Log("[APP STARTUP] - Init Audio Manager");
			
			AppContent.Instance.AUDIO_MANAGER = AudioManager.Create();
			
			// Applies the saved mute setting as soon as the audio manager exists, before the group
			// volumes are set.
			CyteraPlayerPreferences.UpdateAudioManagerMute();

			AppContent.Instance.AUDIO_MANAGER.SetGroupVolume(AudioConstants.GROUP_MUSIC, 0.8f);
			AppContent.Instance.AUDIO_MANAGER.SetGroupVolume(AudioConstants.GROUP_CURRENT_BOOK_GAME_BACKGROUND_MUSIC, 0.8f);
		}
		
		void InitRESTManager()
		{
			Debug.Log("[APP STARTUP] - Init REST Manager");
			AppContent.Instance.REST_MANAGER = new RESTManager();
		}
		
		void InitBookManager()
		{
			Debug.Log("[APP STARTUP] - Init Book Manager");
			AppContent.Instance.BOOK_MANAGER = new BookManager();
		}
		
		void InitBookAssetManager()
		{
			Debug.Log("[APP STARTUP] - Init Book Asset Manager");
			AppContent.Instance.ACTIVITY_ASSET_MANAGER = new ActivityAssetManager();
		}

		void InitSampleManager()
		{
			Debug.Log("[APP STARTUP] - Init Sample Manager");
			AppContent.Instance.SAMPLE_MANAGER = new SampleManager ();
		}
		void InitAppPhotoManager()
		{
			Debug.Log("[APP STARTUP] - Init App Photo Manager");
			// An IOException while creating the photo manager leaves APP_PHOTO_MANAGER unassigned
			// and shows a fatal error modal instead of throwing; startup continues.
			try
			{
				AppContent.Instance.APP_PHOTO_MANAGER = new AppPhotoManager ();
			} catch (IOException)
			{
				ShowFatalError("Your device is full. Please delete some photos or clear up some space on your device.");
			}
		}

		void ShowFatalError(string message)
		{
			// No button layout or callbacks are set, so the modal uses the ErrorModalInitData
			// defaults.
			ErrorModalInitData __data = new ErrorModalInitData
			{
				Title = "Error",
				Message = message
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", __data);
		}

		void InitAndroidBackButtonExit()
		{
			UpdateUtil.OnUpdate += HandleCheckForAndroidBackButtonExitOnUpdate;
		}

		void HandleCheckForAndroidBackButtonExitOnUpdate (object _sender, UpdateEventArgs _args)
		{
			// Checked every frame; in Unity, Escape is the Android back key. Each press shows the
			// quit modal, and only Yes has a callback, which quits.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ErrorModalInitData __data = new ErrorModalInitData
				{
					BtnLayout = ErrorModalButtonLayout.TwoButtons,
					Title = "Quit Application?",
					Message = "Are you sure you want to quit?",
					Button1Txt = "No",
					Button2Txt = "Yes",
					Button2Callback = Application.Quit
				};
				
				AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", __data);
			}
		}

		void InitAppResumeResetMonitor()
		{
			m_ResetMonitor = new AppResumeResetMonitor ();
		}

		void InitGlobalAssetErrorHandlers()
		{
			// Both handlers stay subscribed for the application's lifetime and are removed in
			// DisposeSelf.
			AssetManager.Instance.OnLibraryLoaderCacheSaveFailure += HandleOnLibraryLoaderCacheSaveFailure;
			AssetManager.Instance.OnLibraryLoaderLoadFailure += HandleOnLibraryLoaderLoadFailure;
		}

		void HandleOnLibraryLoaderLoadFailure (object _sender, AssetLibraryLoaderEventArgs _args)
		{
			ErrorModalInitData __data = new ErrorModalInitData
			{
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Connection Error!",
				Message = "There was an error loading assets. Please restart the app.",
				Button1Txt = "Restart",
				Button1Callback = delegate {
					// A load failure offers only a restart, which runs RestartApplicationCommand.
					new Core.Command.RestartApplicationCommand().Start();
				}
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", __data);
		}

		void HandleOnLibraryLoaderCacheSaveFailure (object _sender, AssetLibraryLoaderEventArgs _args)
		{
			// Retry is bound to the failing loader from the event args, so it retries saving that
			// loader's bundles instead of restarting.
			ErrorModalInitData __data = new ErrorModalInitData
			{
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Out of Space!",
				Message = "There is not enough room on your device for this to run. Please delete some content on your device and tap retry or close the app and try again later.",
				Button1Txt = "Retry",
				Button1Callback = _args.Loader.RetrySavingBundlesToCache
			};
		
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", __data);
		}
		
		protected override void InitTweenEngine ()
		{
			base.InitTweenEngine ();
			// Base setup runs first; then DOTween is initialised with recycling and safe mode
			// enabled and default logging.
			DOTween.Init(true, true, LogBehaviour.Default);
		}
		
		void InitPreloader ()
		{
			Debug.Log("Showing Preloader");
			AppContent.Instance.UI_MANAGER.Show<PreloaderView>("ViewPreloader.prefab");
		}
		
		protected override void DisposeSelf()
		{
			// The reset monitor is disposed and the handlers added by the init methods are removed
			// before the static instance is cleared.
			Janitor.SafeDispose(m_ResetMonitor);
			m_ResetMonitor = null;

			AssetManager.Instance.OnLibraryLoaderCacheSaveFailure -= HandleOnLibraryLoaderCacheSaveFailure;
			AssetManager.Instance.OnLibraryLoaderLoadFailure -= HandleOnLibraryLoaderLoadFailure;

			UpdateUtil.OnUpdate -= HandleCheckForAndroidBackButtonExitOnUpdate;

			m_Instance = null;
			
			base.DisposeSelf();
		}
		#endregion
	}
}
