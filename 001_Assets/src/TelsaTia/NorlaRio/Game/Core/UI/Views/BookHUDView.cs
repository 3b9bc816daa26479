/*
 * Runs the in-book HUD: Reset, Help and Camera Toggle clicks become events for the owner to
 * handle, Home shows a spinner and then loads the main view, and Photos opens the saved-photos
 * gallery. Taking a photo shows a flash and waits one frame, then runs a CreateAppPhotoCommand
 * through a ScreenshotController built over the AR camera, the game camera and, if one exists, a
 * UI camera. Init must run before any click, because it creates the controller, fetches the photo
 * manager and then wires the buttons. DisposeSelf stops any capture still running and then undoes
 * those steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.AppPhotos;
using TelsaTia.NorlaRio.AppPhotos.Command;
using TelsaTia.NorlaRio.AppPhotos.UI.Views;
using TelsaTia.NorlaRio.UI.Controls;

namespace TelsaTia.NorlaRio.Game.Core.UI.Views
{
	[UILayer("BOOK_HUD")]	
	[UIRequiredLibrary("LibraryBookHUDView")]
	public class BookHUDView : AbstractKUGui
	{
		public event EventHandler	OnResetClick;
		public event EventHandler	OnCameraToggleClick;
		public event EventHandler	OnHelpClick;
		
		/// <summary>
		/// Write-only; hiding the button also stops its click handler from being reachable.
		/// </summary>
		public bool ShowHelp 
		{
			set { m_HelpButton.gameObject.SetActive(value); }
		}
		
#pragma warning disable 109		

		[SerializeField] private new Button 			m_HomeButton;
		[SerializeField] private new Button 			m_ResetButton;
		[SerializeField] private new Button 			m_PhotosButton;
		[SerializeField] private new Button 			m_HelpButton;
		[SerializeField] private new Button 			m_TakePhotoButton;
		[SerializeField] private new Button 			m_CameraToggleButton;
		[SerializeField] private new GameObject			m_PhotosFullBadge;
		[SerializeField] private new Image				m_Flash;
#pragma warning restore

		private ScreenshotController					m_ScreenshotController;
		private AppPhotoManager							m_AppPhotoManager;
		private CreateAppPhotoCommand					m_CreateAppPhotoCmd;
		/// <summary>
		/// Each flag records that a limit warning was shown since Init, so the Photos button warns
		/// only once; taking a photo warns every time but still sets the flag.
		/// </summary>
		private bool									m_DiskFullWarning;
		private bool									m_PhotosFullWarning;
		
		public override void Awake()
		{
			base.Awake();

			// The flash stays hidden until a capture starts; a null command means no capture is
			// running.
			m_CreateAppPhotoCmd = null;
			m_Flash.gameObject.SetActive(false);
		}
		
		public override void Init()
		{
			base.Init();
			
			m_DiskFullWarning 	= false;
			m_PhotosFullWarning = false;
			
			// Controller and manager come before the listeners so that a click always finds them
			// set.
			InitScreenshotController();
			InitAppPhotoManager();
			AddListeners();
		}

		protected override void DisposeSelf()
		{
			OnResetClick		= null;
			OnCameraToggleClick = null;

			// A capture still running is unhooked and disposed here, so its completion handler
			// cannot run on a disposed view.
			if (m_CreateAppPhotoCmd != null)
			{
				m_CreateAppPhotoCmd.OnComplete -= HandleOnCreateAppPhotoComplete;
				Janitor.SafeDispose(m_CreateAppPhotoCmd);
				m_CreateAppPhotoCmd = null;
			}
			
			RemoveListeners();
			DeinitScreenshotController();
			DeinitAppPhotoManager();

			base.DisposeSelf();
		}
		
		private void AddListeners()
		{
			m_HomeButton.onClick.AddListener(HandleHomeButtonOnClicked);			
			m_ResetButton.onClick.AddListener(HandleResetButtonOnClick);
			m_PhotosButton.onClick.AddListener(HandlePhotosButtonOnClick);
			m_HelpButton.onClick.AddListener(HandleHelpButtonOnClick);
			m_TakePhotoButton.onClick.AddListener(HandleTakePhotoButtonOnClick);
			m_CameraToggleButton.onClick.AddListener(HandleCameraToggleButtonOnClick);
		}
				
		private void RemoveListeners()
		{		
			m_HomeButton.onClick.RemoveListener(HandleHomeButtonOnClicked);
			m_ResetButton.onClick.RemoveListener(HandleResetButtonOnClick);
			m_PhotosButton.onClick.RemoveListener(HandlePhotosButtonOnClick);			
			m_HelpButton.onClick.RemoveListener(HandleHelpButtonOnClick);
			m_TakePhotoButton.onClick.RemoveListener(HandleTakePhotoButtonOnClick);
			m_CameraToggleButton.onClick.RemoveListener(HandleCameraToggleButtonOnClick);
		}
		
		private void ShowAppPhotos()
		{
			UILoader<AppPhotosModal> loader = AppContent.Instance.UI_MANAGER.Show<AppPhotosModal>("ViewAppPhotos.prefab");
			loader.OnComplete += HandleAppPhotosModalLoaderOnComplete;
		}
		
		private void HandleAppPhotosModalLoaderOnComplete(object _sender, Altetia.Events.UILoaderEventArgs<AppPhotosModal> _e)
		{
			// One-shot subscription; the modal instance exists only once loading has finished.
			_e.Loader.OnComplete -= HandleAppPhotosModalLoaderOnComplete;
			
			AppPhotosModal modal = _e.Loader.UIInstance;
			// The badge is refreshed when the gallery finishes playing out, so any change made
			// while it was open is shown.
			modal.OnPlayOutComplete += HandleAppPhotosModalOnPlayOutComplete;
		}
		
		private void UpdatePhotosFullBadge()
		{
			// The badge shows when either limit is reached.
			m_PhotosFullBadge.SetActive(m_AppPhotoManager.IsDiskFull || m_AppPhotoManager.IsPhotosFull);
		}
		
		private void ShowPhotosFullModal(Action _callback)
		{
			AppPhotoLimitWarningModalInitData data = new AppPhotoLimitWarningModalInitData(_callback);
			AppContent.Instance.UI_MANAGER.Show<AppPhotoLimitWarningModal>("ViewAppPhotoLimitWarning.prefab", data);
		}
		
		private void ShowDiskFullModal(Action _callback)
		{
			ErrorModalInitData data = new ErrorModalInitData
			{
				Title 			  = "Photos Full",
				Message 		  = "Your device is full. Please delete some photos or clear up some space on your device.",
				BtnLayout 		  = ErrorModalButtonLayout.OneButton,
				Button1Txt 		  = "OK",
				Button1Callback   = _callback,
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}

		private void HandleHomeButtonOnClicked()
		{
			// The main view is requested only once the spinner is ready, and the spinner is hidden
			// once the main view has loaded.
			SpinnerLoaderView.OnViewReady += HandleOnViewReady;
			SpinnerLoaderView.Show ();
		}
		private void HandleOnViewReady(object sender, EventArgs e)
		{			
			SpinnerLoaderView.OnViewReady -= HandleOnViewReady;
			Altetia.UI.UILoader<MainView>    loader 		= TelsaTia.NorlaRio.Data.Content.AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab");	
			loader.OnComplete += HandleOnComplete;			
		}
		void HandleOnComplete (object sender, Altetia.Events.UILoaderEventArgs<MainView> e)
		{
			e.Loader.OnComplete -= HandleOnComplete;
			SpinnerLoaderView.Hide ();
		}
		
		private void HandleResetButtonOnClick()
		{
			EventUtil.NotifyEvent(OnResetClick,this);
		}

		private void HandlePhotosButtonOnClick()
		{
			// Disk full is checked before photos full. Each warning is shown once, and its OK
			// callback opens the gallery; for example, with a full disk the first click shows the
			// modal and the second goes straight to the gallery.
			if (!m_DiskFullWarning && m_AppPhotoManager.IsDiskFull)
			{
				m_DiskFullWarning = true;
				ShowDiskFullModal(ShowAppPhotos);
			}
			else if (!m_PhotosFullWarning && m_AppPhotoManager.IsPhotosFull)
			{
				m_PhotosFullWarning = true;
				ShowPhotosFullModal(ShowAppPhotos);
			}
			else
			{
				ShowAppPhotos();
			}
		}
		
		private void HandleTakePhotoButtonOnClick()
		{
			// Disabling the button blocks repeat taps; the full branches re-enable it at once, and
			// a capture re-enables it in HandleOnCreateAppPhotoComplete.
			m_TakePhotoButton.enabled = false;
			
			if (m_AppPhotoManager.IsDiskFull)
			{
				m_DiskFullWarning = true;
				ShowDiskFullModal(null);
				m_TakePhotoButton.enabled = true;
			}
			else if (m_AppPhotoManager.IsPhotosFull)
			{
				m_PhotosFullWarning = true;
				ShowPhotosFullModal(null);
				m_TakePhotoButton.enabled = true;
			}
			else
			{
				m_Flash.gameObject.SetActive(true);
				// TakePhoto runs one frame after the flash image is turned on.
				UpdateUtil.CallLaterFrames(1, TakePhoto);
			}
		}
		
		private void HandleHelpButtonOnClick()
		{
			EventUtil.NotifyEvent(OnHelpClick, this);
		}
		
		private void HandleCameraToggleButtonOnClick()
		{
			EventUtil.NotifyEvent(OnCameraToggleClick, this);
		}
		
		private void HandleAppPhotosModalOnPlayOutComplete(object _sender, Altetia.Events.UIEventArgs _e)
		{
			_e.UIElement.OnPlayOutComplete -= HandleAppPhotosModalOnPlayOutComplete;
			UpdatePhotosFullBadge();
		}
		
		private void InitScreenshotController()
		{
			List<Camera> cameras = new List<Camera>();
			cameras.Add(AppContent.Instance.AR_CAMERA_CONTROLLER.Camera);
			cameras.Add(AppContent.Instance.GAME_CAMERA_CONTROLLER.Camera);
			
			// UI camera is optional
			GameObject go = GameObject.FindWithTag("Camera_UI2D");
			// Without this camera the controller is built over the AR and game cameras only.
			if (go != null)
			{
				cameras.Add(go.GetComponent<Camera>());
			}
					
			m_ScreenshotController = new ScreenshotController(cameras);
		}
		
		private void DeinitScreenshotController()
		{
			if (m_ScreenshotController != null)
			{
				m_ScreenshotController.Dispose();
				m_ScreenshotController = null;
			}
		}
		
		private void TakePhoto()
		{
			if (m_CreateAppPhotoCmd != null)
			{
				return; // don't allow multiple creates
			}
			
			// The command gets the shared photo manager and the screenshot controller built in
			// Init.
			m_CreateAppPhotoCmd = new CreateAppPhotoCommand(m_AppPhotoManager, m_ScreenshotController);
			m_CreateAppPhotoCmd.OnComplete += HandleOnCreateAppPhotoComplete;
			m_CreateAppPhotoCmd.Start();
			
			// The shutter sound plays as the capture starts, not when it completes.
			TelsaTia.NorlaRio.Data.Content.AppContent.Instance.AUDIO_MANAGER.Play("Camera_Shutter_Click.wav");
		}
		
		private void HandleOnCreateAppPhotoComplete(object sender, EventArgs e)
		{
			m_CreateAppPhotoCmd.OnComplete -= HandleOnCreateAppPhotoComplete;
			
			UpdatePhotosFullBadge();
			
			// The flash fades to alpha 0 over 0.6 seconds, then alpha goes back to 1 and the image
			// is hidden, so the next capture starts fully opaque.
			m_Flash.DOFade(0, .6f).OnComplete(() => 
			{
				Color color = m_Flash.color;
				color.a = 1;
				m_Flash.color = color;
				m_Flash.gameObject.SetActive(false);
			});
			
			m_TakePhotoButton.enabled = true;			
			
			// Clearing the field lets TakePhoto accept the next capture.
			Janitor.SafeDispose(m_CreateAppPhotoCmd);
			m_CreateAppPhotoCmd = null;
		}
		
		private void InitAppPhotoManager()
		{
			m_AppPhotoManager = TelsaTia.NorlaRio.Data.Content.AppContent.Instance.APP_PHOTO_MANAGER;
			// The badge matches the stored photo state as soon as the HUD opens.
			UpdatePhotosFullBadge();
		}
		
		private void DeinitAppPhotoManager()
		{
			m_AppPhotoManager = null;
		}
	}
}
