/*
 * Runs the augmented-reality screen: it starts the Vuforia tracker for the activities in its init
 * data and shows a scanning-instructions view. That view is replaced by a book HUD once a target
 * is found, the user cancels, or eight seconds pass. Tracking events drive one game at a time: a
 * game activity loads its asset libraries and prefab, parents the game under the tracked target
 * and turns on pinch and drag gestures, while a web-link activity shows an alert and then opens a
 * URL. m_IsCurrentGameBusy guards the asynchronous load and teardown, and m_NextTrackable holds
 * the target to build once the old game has finished deinitialising.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Altetia.AssetManagement;
using Altetia.UI;
using Altetia.Command;
using Altetia.Util;
using Altetia.Events;
using Altetia.ExternalLink.Utils;
using TelsaTia.NorlaRio.Core;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.Vuforia.Events;
using TelsaTia.NorlaRio.Vuforia;
using TelsaTia.NorlaRio.Util;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Book.UI.Views;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.UI.Views
{
	/// <summary>
	/// Pinch and drag recognizers are required components, so Awake can fetch both with
	/// GetComponent on the same GameObject.
	/// </summary>
	[UILayer("VIEW")]
    [RequireComponent(typeof(FingerGestures))]
    [RequireComponent(typeof(PinchRecognizer))]
    [RequireComponent(typeof(DragRecognizer))]
	public class ARView : AbstractUI
	{
		/// <summary>
		/// Tracking follows the AR camera, or the zoom-out transform when nothing is tracked;
		/// Locked follows the game's own lock transform and also enables vertical drag panning.
		/// </summary>
		enum ViewMode
		{
			Tracking = 0,
			Locked,
		}

		/// <summary>
		/// Camera target used in Tracking mode while no game target is tracked.
		/// </summary>
		[SerializeField]
		private Transform m_ZoomOutTransform;

		private ARViewInitData m_InitData;

		private PinchRecognizer m_PinchRecognizer;
		private DragRecognizer m_DragRecognizer;

		private BookHUDView m_BookHUDView;

		/// <summary>
		/// Prefab key of the game being loaded, always ending in .prefab after FormatAssetKey.
		/// </summary>
		private string m_GameAssetKey = null;
		private BaseGame m_CurrentGame = null;
		/// <summary>
		/// Trackable the current game was built for; compared with m_NextTrackable to decide
		/// whether a newly tracked target needs a different game.
		/// </summary>
		private string m_CurrentTrackable = null;
		/// <summary>
		/// Trackable waiting to be built; set on tracking, emptied when a game is created, when
		/// tracking is lost and in PlayOut, and checked after a game finishes deinitialising.
		/// </summary>
		private string m_NextTrackable = null;
		private ARActivityVO m_CurrentActivity = null;
		/// <summary>
		/// Transform of the component that raised the latest game tracking event; each loaded game
		/// is parented under it.
		/// </summary>
		private Transform m_TrackableContainer = null;

		/// <summary>
		/// Starting zoom given to each newly loaded game; pinches change the game's own Zoom, not
		/// this field.
		/// </summary>
		private float m_ZoomAmount = 1f;

		private GameCameraController m_GameCameraController = null;

		/// <summary>
		/// True from the moment a game starts loading or stopping until its prefab arrives or its
		/// deinit completes; while set, tracking events only record the target and the reset button
		/// does nothing.
		/// </summary>
		private bool m_IsCurrentGameBusy = false;
		/// <summary>
		/// Whether a game activity's target is tracked; web-link activities never change it.
		/// </summary>
		private bool m_IsTracking = false;

		private ViewMode m_CurrentViewMode = ViewMode.Tracking;
		/// <summary>
		/// Setting the mode also rewires the vertical drag handler and repositions the camera
		/// through UpdateViewMode.
		/// </summary>
		private ViewMode CurrentViewMode
		{
			get
			{
				return m_CurrentViewMode;
			}
			set
			{
				m_CurrentViewMode = value;

				UpdateViewMode();
			}
		}

		private ScanningInstructionsView m_InstructionsView;
		/// <summary>
		/// Handle of the delayed call that auto-closes the instructions view, kept so it can be
		/// cancelled.
		/// </summary>
		private uint m_CloseScanningInstructionsViewCall = 0;

		/// <summary>
		/// Loader for the current game's libraries, held so they can be unloaded when the game is
		/// torn down.
		/// </summary>
		private AssetLibraryLoader m_CurrentGameAssetLibrary = null;

		public ARView()
		{
		}

        public override void Awake()
		{
			base.Awake();

            m_PinchRecognizer = GetComponent<PinchRecognizer>();
            m_DragRecognizer = GetComponent<DragRecognizer>();
		}

		public override void InitData(object _data)
		{
            base.InitData(_data);

			// The shared game camera is reset first so no follow target or bounds carry over into
			// this screen.
			m_GameCameraController = AppContent.Instance.GAME_CAMERA_CONTROLLER;
			m_GameCameraController.Reset();

			m_InitData = m_UIData as ARViewInitData;

            // The book HUD is not requested here; it is loaded only when the instructions view
            // closes.
            ShowInstructions();
			InitTracker();

			AddListeners();
		}

		public override void PlayOut()
		{
			// Clearing the queued target first keeps HandleOnDeinitComplete from building another
			// game after StopCurrentGame tears down the current one.
			m_NextTrackable = null;
			RemoveListeners();
            StopCurrentGame();
			DeinitBookHUD();
            CloseInstructions();

            base.PlayOut();
		}

		protected override void DisposeSelf()
		{
			if(m_GameCameraController != null)
			{
				m_GameCameraController.StopFollowTarget();
				m_GameCameraController = null;
			}

            CloseInstructions();

			m_TrackableContainer = null;
			m_CurrentGame = null;

			UpdateUtil.CancelCall(m_CloseScanningInstructionsViewCall);

			RemoveListeners();
			// DeinitTracker returns early when InitData never ran, since m_InitData is then still
			// null.
			DeinitTracker();

            base.DisposeSelf();
        }
		
		//======================================================================
		// Event Handler Methods
		//======================================================================

		private void AddListeners()
		{
			// Every tracked target's state change arrives at HandleOnTrackingChanged;
			// RemoveListeners runs from both PlayOut and DisposeSelf.
			VuforiaUtil.AddTrackingChangedHandler(HandleOnTrackingChanged);
		}

		private void RemoveListeners()
		{
			VuforiaUtil.RemoveTrackingChangedHandler(HandleOnTrackingChanged);
		}

		private void AddGestureListeners()
		{
            // Gestures are attached only after a game reports load complete and detached in
            // StopCurrentGame, so the horizontal handler can use m_CurrentGame without a null
            // check.
            m_PinchRecognizer.OnGesture += HandlePinchRecognizerOnGesture;
			m_DragRecognizer.OnGesture += HandleDragRecognizerOnGestureHorizontal;
		}

		private void RemoveGestureListeners()
		{
            m_PinchRecognizer.OnGesture -= HandlePinchRecognizerOnGesture;
			m_DragRecognizer.OnGesture -= HandleDragRecognizerOnGestureHorizontal;
		}
		
		/// <summary>
		/// Locked adds the vertical-pan drag handler and Tracking removes it; removing a handler
		/// that was never added is a no-op for C# events.
		/// </summary>
		private void UpdateViewMode()
		{
			switch(m_CurrentViewMode)
			{
				case ViewMode.Locked:
			        m_DragRecognizer.OnGesture += HandleDragRecognizerOnGestureVertical;
					break;
				case ViewMode.Tracking:
					m_DragRecognizer.OnGesture -= HandleDragRecognizerOnGestureVertical;
					break;
			}

			UpdateCameraForViewMode();
		}

		/// <summary>
		/// Locked follows the game's CameraLockTransform whether or not a target is tracked, and
		/// does nothing without a game; Tracking follows the AR camera while tracked and
		/// m_ZoomOutTransform otherwise. The flag passed is true for every target except the AR
		/// camera.
		/// </summary>
		private void UpdateCameraForViewMode()
		{
			if(m_IsTracking)
			{
				switch(m_CurrentViewMode)
				{
					case ViewMode.Locked:
						if(m_CurrentGame != null)
						{
					        m_GameCameraController.FollowTarget(m_CurrentGame.CameraLockTransform, true);
						}
						break;
					case ViewMode.Tracking:
						m_GameCameraController.FollowTarget(AppContent.Instance.AR_CAMERA_CONTROLLER.transform, false);
						break;
				}
			}
			else
			{
				switch(m_CurrentViewMode)
				{
					case ViewMode.Locked:
						if(m_CurrentGame != null)
						{
					        m_GameCameraController.FollowTarget(m_CurrentGame.CameraLockTransform, true);
						}
						break;
					case ViewMode.Tracking:
						m_GameCameraController.FollowTarget(m_ZoomOutTransform, true);
						break;
				}
			}
		}
		
		/// <summary>
		/// Adds the delta to the game's zoom, then copies the game's bounds into the camera again
		/// so the camera uses the values after the zoom change.
		/// </summary>
		private void UpdateGameZoom(float _zoom)
		{
            m_CurrentGame.Zoom += _zoom;
            m_GameCameraController.GameBounds = m_CurrentGame.GameBounds;
		}
		
		//======================================================================
		// Button Event Handlers
		//======================================================================

		private void HandleResetButtonOnClick(object _sender, EventArgs _e)
		{
			// Ignored when there is no game or one is still loading or stopping.
			if(m_CurrentGame != null && !m_IsCurrentGameBusy)
			{
				// The tracker is stopped and extended tracking cleared so the target must be
				// detected again; StopCurrentGame then starts the asynchronous deinit.
				VuforiaUtil.StopTracker();
				VuforiaUtil.ResetExtendedTracking();
				
				StopCurrentGame();
				// Tracking is marked lost and help hidden until a tracking event reports the
				// target again.
				m_IsTracking = false;
				m_BookHUDView.ShowHelp = false;

				// Wait 2 frames before reactivating the tracker.
				UpdateUtil.CallLaterFrames(2, VuforiaUtil.StartTracker);
			}
		}

		private void HandleCameraToggleButtonOnClick(object _sender, EventArgs _e)
		{
			// Goes through the CurrentViewMode property so the drag handler and camera follow the
			// new mode.
			switch(m_CurrentViewMode)
			{
				case ViewMode.Locked:
					CurrentViewMode = ViewMode.Tracking;
					break;
				case ViewMode.Tracking:
					CurrentViewMode = ViewMode.Locked;
					break;
			}
		}

		private void HandleHelpButtonOnClick(object _sender, EventArgs _e)
		{
            // Help exists only for game activities; for a web-link activity, or before any
            // activity is tracked, the click does nothing.
            var activity = m_CurrentActivity as GameARActivityVO;

            if(activity == null)
            {
                return;
            }

            var ARHelpViewInit = new ARHelpViewInitData(activity.Help);
            AppContent.Instance.UI_MANAGER.Show<ARHelpView>("ViewARHelp.prefab", ARHelpViewInit, false, null, null);
        }

        //======================================================================
        // Gesture Event Handlers
        //======================================================================

        private void HandlePinchRecognizerOnGesture(PinchGesture _gesture)
        {
			// Example: a pinch Delta of 100 adds 100 × 0.005 = 0.5 to the game's zoom.
			UpdateGameZoom(_gesture.Delta * 0.005f);
		}
		
		private void HandleDragRecognizerOnGestureHorizontal(DragGesture _gesture)
		{
			// Dividing by zoom slows rotation when zoomed in: DeltaMove.x of 10 at zoom 2 lowers
			// RotationY by 10 × 0.3 / 2 = 1.5.
			m_CurrentGame.RotationY -= (_gesture.DeltaMove.x * 0.3f) / m_CurrentGame.Zoom;
		}
		
		private void HandleDragRecognizerOnGestureVertical(DragGesture _gesture)
		{
			if(m_CurrentGame != null)
			{
				// Same zoom scaling: DeltaMove.y of 10 at zoom 2 lowers PanVertical by 0.75. The
				// null check covers drags in Locked mode before any game is loaded.
				m_GameCameraController.PanVertical -= (_gesture.DeltaMove.y * 0.15f) / m_CurrentGame.Zoom;
			}
		}

        //======================================================================
        // Instructions Methods
        //======================================================================
        
        private void ShowInstructions()
        {
            // The view loads asynchronously; the instance arrives in the loader's completion
            // handler.
            var loader = AppContent.Instance.UI_MANAGER.Show<ScanningInstructionsView>("ViewScanningInstructions.prefab", null, false, null, null);
            loader.OnComplete += HandleScanningInstructionsViewLoaderOnComplete;
        }

        private void HandleScanningInstructionsViewLoaderOnComplete(object _sender, UILoaderEventArgs<ScanningInstructionsView> _e)
        {
            // Unsubscribes first so the handler runs once per loader; if this view was disposed
            // meanwhile, no cancel handler or timer is set up.
            _e.Loader.OnComplete -= HandleScanningInstructionsViewLoaderOnComplete;

            if(IsDisposed)
            {
                return;
            }

            m_InstructionsView = _e.Loader.UIInstance;

            m_InstructionsView.OnCancelClick += HandleScanningInstructionsViewOnCancelClick;

			// close view if no book is found in 8 seconds
			m_CloseScanningInstructionsViewCall = UpdateUtil.CallLaterSeconds(8f, CloseInstructions);
        }

        /// <summary>
        /// Does nothing once the view is gone, so tracking, the timer, cancel and PlayOut can all
        /// call it; only the call that actually closes the view shows the book HUD.
        /// </summary>
        private void CloseInstructions()
        {
            if(m_InstructionsView == null)
            {
                return;
            }

			// Cancels the pending auto-close so it cannot fire after the view has already closed.
			UpdateUtil.CancelCall(m_CloseScanningInstructionsViewCall);

            m_InstructionsView.OnCancelClick -= HandleScanningInstructionsViewOnCancelClick;
            m_InstructionsView.ClearSelf();
            m_InstructionsView = null;

			ShowBookHUD();
        }

        private void HandleScanningInstructionsViewOnCancelClick(object _sender, EventArgs _e)
        {
            CloseInstructions();

			// Closing first cancels the auto-close timer and unhooks the cancel handler before the
			// main view is shown.
			AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab", null, false, null, null);
        }
		
		//======================================================================
		// Book HUD Methods
		//======================================================================
        
        private void ShowBookHUD()
        {
			// The HUD prefab key and the asset library it requires both come from the init data.
			var loader = AppContent.Instance.UI_MANAGER.Show<BookHUDView>(m_InitData.HUDAssetKey, null, false, null, new string[] { m_InitData.HUDAssetLibrary });
			loader.OnComplete += HandleBookHUDUILoaderOnComplete;
		}

		/// <summary>
		/// Unhooks the three button handlers before clearing the HUD; does nothing if the HUD never
		/// finished loading.
		/// </summary>
		private void DeinitBookHUD()
		{
			if(m_BookHUDView == null)
			{
				return;
			}

			m_BookHUDView.OnResetClick -= HandleResetButtonOnClick;
			m_BookHUDView.OnCameraToggleClick -= HandleCameraToggleButtonOnClick;
			m_BookHUDView.OnHelpClick -= HandleHelpButtonOnClick;

			m_BookHUDView.ClearSelf();
			m_BookHUDView = null;
		}

		//======================================================================
		// BookHUD Event Handlers
		//======================================================================

        private void HandleBookHUDUILoaderOnComplete(object _sender, UILoaderEventArgs<BookHUDView> _e)
        {
            _e.Loader.OnComplete -= HandleBookHUDUILoaderOnComplete;
            
            // If this view was disposed while the HUD loaded, the new HUD is cleared at once
            // rather than wired up.
            if(IsDisposed)
            {
                _e.Loader.UIInstance.ClearSelf();
                return;
            }

            m_BookHUDView = _e.Loader.UIInstance;
			m_BookHUDView.OnResetClick += HandleResetButtonOnClick;
            m_BookHUDView.OnCameraToggleClick += HandleCameraToggleButtonOnClick;
            m_BookHUDView.OnHelpClick += HandleHelpButtonOnClick;
			// A target may already have been found while the HUD loaded, so help visibility starts
			// in step with the current tracking state.
			m_BookHUDView.ShowHelp = m_IsTracking;
		}

		//======================================================================
		// Vuforia Tracker Methods
		//======================================================================

		private void InitTracker()
        {
			// Starts Vuforia and loads and activates the targets of every activity in the init
			// data; DeinitTracker reverses both steps.
			VuforiaUtil.Start();
            VuforiaUtil.LoadAndActivateActivities(m_InitData.Activities);
        }
        
        private void DeinitTracker()
        {
            if(m_InitData == null)
            {
                return;
            }

            VuforiaUtil.Stop();
            VuforiaUtil.DeactivateAndUnloadActivities(m_InitData.Activities);
        }

		//======================================================================
		// Vuforia Tracker Event Handlers
		//======================================================================

		private void HandleOnTrackingChanged(object _sender, AREventArgs _e)
        {
            Log(string.Format("HandleOnTrackingChanged: IsTracked={0}", _e.IsTracked), "#00BAFF");

            // Any tracked target, game or web link, closes the instructions view.
            if(_e.IsTracked)
            {
                CloseInstructions();
            }

            if(_e.ActivityData is GameARActivityVO)
            {
                // The camera is repositioned right away, even while a game is busy, so losing a
                // game target in Tracking mode moves it to the zoom-out transform.
                m_IsTracking = _e.IsTracked;
                UpdateCameraForViewMode();
                
                if(m_IsTracking)
                {
                    m_CurrentActivity = _e.ActivityData;
                    m_NextTrackable = _e.TrackableName;
                    // The sender is the tracked component; its transform becomes the parent of the
                    // next game.
                    m_TrackableContainer = (_sender as Component).transform;

                    // While a game is loading or stopping, the target is only recorded;
                    // HandleOnDeinitComplete builds it once a teardown ends.
                    if(m_IsCurrentGameBusy)
                    {
                        return;
                    }

                    if(m_CurrentGame != null)
                    {
                        // A different target hides the spinner and tears down the current game,
                        // whose deinit callback then creates the queued one; the same target keeps
                        // the current game running.
                        if(m_NextTrackable != m_CurrentTrackable)
                        {
                            SpinnerLoaderView.Hide();
                            StopCurrentGame();
                        }
                    }
                    else
                    {
                        CreateGame();
                    }

                    if(m_BookHUDView != null)
                    {
                        m_BookHUDView.ShowHelp = true;
                    }
                }
                else
                {
                    // Losing the target empties the queue and resets extended tracking; the
                    // current game stays in place.
                    m_NextTrackable = null;
                    VuforiaUtil.ResetExtendedTracking();
                }
            }
            else if(_e.ActivityData is WebLinkARActivityVO)
            {
                // Web-link activities react only to being found, and they hide the help button.
                if(_e.IsTracked)
                {
                    m_CurrentActivity = _e.ActivityData;

                    if(m_BookHUDView != null)
                    {
                        m_BookHUDView.ShowHelp = false;
                    }
                    
                    ActivateWebLinkActivity(_e.ActivityData as WebLinkARActivityVO);
                }
            }
        }

		private void ActivateWebLinkActivity(WebLinkARActivityVO activity)
		{
			string url;
			// The URL is looked up in the CMS config by the activity's JSON key; an unknown key
			// means nothing happens.
			if (!AppContent.Instance.CMS_DATA.Config.TryGetByJSONKey(activity.CmsUrlJsonKey, out url))
			{
				return;
			}

			Log("Launching URL: " + url);

			var showAlertCommand = new ShowAlertCommand();
			// The URL opens only once the alert command completes.
			showAlertCommand.OnComplete += delegate(object sender, EventArgs e)
			{
				ExternalLinkUtils.ShowWebURL(url, true);
			};
			showAlertCommand.Start();
		}

		//======================================================================
		// Game Methods
		//======================================================================

        private void StopCurrentGame()
        {
            Log("StopCurrentGame", "#00BAFF");
            // Busy is set before anything else and is cleared in HandleOnDeinitComplete.
            m_IsCurrentGameBusy = true;

			if(m_GameCameraController != null)
			{
                m_GameCameraController.StopFollowTarget();
                m_GameCameraController.Reset();
			}

			// Gestures are removed before deinit so no drag or pinch reaches the game during
			// teardown.
			RemoveGestureListeners();

            if(m_CurrentGame != null)
            {
                // Deinit reports completion through OnDeinitComplete, where the game is disposed
                // and a queued target may be built.
                m_CurrentGame.OnDeinitComplete += HandleOnDeinitComplete;
                m_CurrentGame.Deinit();
            }
        }

		private void CreateGame()
		{
			Log("CreateGame", "#00BAFF");
			m_IsCurrentGameBusy = true;

			// Copies settings from the AR camera into the game camera before the new game appears.
			AppContent.Instance.GAME_CAMERA_CONTROLLER.UpdateCameraSettings(AppContent.Instance.AR_CAMERA_CONTROLLER.Camera);

            // Takes the queued target: it becomes current and the queue is emptied.
            m_CurrentTrackable = m_NextTrackable;
            m_NextTrackable = null;

            string assetKey;
            // A non-empty DebugGameType replaces the trackable name as the prefab key, so every
            // target loads that same debug game.
            if(string.IsNullOrEmpty(m_InitData.DebugGameType))
            {
                assetKey = m_CurrentTrackable;
            }
            else
            {
                assetKey = m_InitData.DebugGameType;
            }

            m_GameAssetKey = FormatAssetKey(assetKey);

			// Libraries load before the prefab is requested; each step has its own completion
			// handler.
			var command = new SequentialCommand();

            var loadLibrariesCommand = new LoadLibrariesCommand(GetCurrentGameAssetLibraries(), true, false);
            loadLibrariesCommand.OnComplete += HandleOnLoadGameLibrariesSuccess;
            command.AppendCommand(loadLibrariesCommand);

            var getAssetCommand = new GetAssetAsyncCommand(m_GameAssetKey);
            getAssetCommand.OnComplete += HandleOnLoadGameAssetSuccess;
            command.AppendCommand(getAssetCommand);
            
            // The spinner is hidden in HandleGameOnLoadComplete, or when a different target
            // interrupts the game.
            SpinnerLoaderView.Show();
			command.Start();
		}

        /// <summary>
        /// Returns the libraries of the first activity whose trackable names contain the current
        /// trackable, or null when none matches.
        /// </summary>
        private IEnumerable<string> GetCurrentGameAssetLibraries()
        {
            foreach(var activity in m_InitData.Activities)
            {
                if(activity.TrackableNames.Contains(m_CurrentTrackable))
                {
                    return activity.AssetLibraries;
                }
            }

            return null;
        }

        private void HandleOnLoadGameLibrariesSuccess(object _sender, EventArgs _e)
        {
            var loadLibrariesCommand = (LoadLibrariesCommand)_sender;
            loadLibrariesCommand.OnComplete -= HandleOnLoadGameLibrariesSuccess;
            // The loader is stored even after dispose so DisposeCurrentGameLibrary can unload it
            // at once.
            m_CurrentGameAssetLibrary = loadLibrariesCommand.AssetLibraryLoader;

            if(IsDisposed)
            {
                DisposeCurrentGameLibrary();
                return;
            }
        }

        private void HandleOnLoadGameAssetSuccess(object _sender, EventArgs _e)
        {
            var getAssetCommand = (GetAssetAsyncCommand)_sender;
            getAssetCommand.OnComplete -= HandleOnLoadGameAssetSuccess;

            if(IsDisposed)
            {
                return;
            }

            // Busy clears as soon as the prefab arrives, before the game's own load finishes.
            m_IsCurrentGameBusy = false;
            
            // The game is parented under the tracked target and given the stored zoom before Init;
            // its OnLoadComplete later enables gestures.
            m_CurrentGame = getAssetCommand.Loader.GetAssetComponent<BaseGame>(m_GameAssetKey);
            m_CurrentGame.transform.parent = m_TrackableContainer;
			m_CurrentGame.Zoom = m_ZoomAmount;
			m_CurrentGame.OnLoadComplete += HandleGameOnLoadComplete;
            m_CurrentGame.Init();

            // Camera bounds are taken from the game after Init has run.
            m_GameCameraController.GameBounds = m_CurrentGame.GameBounds;
        }

		private void HandleGameOnLoadComplete(object sender, EventArgs e)
		{
			m_CurrentGame.OnLoadComplete -= HandleGameOnLoadComplete;
			SpinnerLoaderView.Hide();

			// Gestures and the camera target are set only now that the game has finished loading.
			AddGestureListeners();
			UpdateCameraForViewMode();
		}

        private void HandleOnDeinitComplete(object _sender, EventArgs _e)
        {
            Log("HandleOnDeinitComplete", "#00BAFF");
			// Tracking events during teardown may have set a new follow target, so following is
			// stopped again before the game goes away.
			if(m_GameCameraController != null)
			{
				m_GameCameraController.StopFollowTarget();
			}
            var game = (BaseGame)_sender;
            game.OnDeinitComplete -= HandleOnDeinitComplete;
			// The game is disposed, then its libraries; busy clears before any queued target is
			// built.
			game.Dispose();
			m_CurrentGame = null;

            DisposeCurrentGameLibrary();
            m_IsCurrentGameBusy = false;

            // A target recorded during teardown is built now; after PlayOut the queue is null, so
            // nothing is rebuilt.
            if(m_NextTrackable != null)
            {
                CreateGame();
            }
		}

        private void DisposeCurrentGameLibrary()
        {
            // Returns early when no library is held; otherwise it unloads, disposes and forgets
            // the loader.
            if(m_CurrentGameAssetLibrary == null)
            {
                return;
            }

            m_CurrentGameAssetLibrary.Unload(false);
            m_CurrentGameAssetLibrary.Dispose();
            m_CurrentGameAssetLibrary = null;
        }

        private string FormatAssetKey(string _assetKey)
        {
            // Example: "Foo" becomes "Foo.prefab", while "Foo.prefab" is returned unchanged.
            if(_assetKey.EndsWith(".prefab"))
            {
                return _assetKey;
            }
            else
            {
                return string.Format("{0}.prefab", _assetKey);
            }
        }

		//======================================================================
		// Log Methods
		//======================================================================

        private void Log(object _message, string _color = "#00BAFF")
        {
            // A null color logs plain text; otherwise the message is wrapped in Unity rich-text
            // color tags, and the color defaults to #00BAFF.
            if(_color == null)
            {
				Debug.Log(string.Format("[ARView] - {0}", _message.ToString()));
            }
            else
            {
				Debug.Log(string.Format("<color={0}>[ARView] - {1}</color>", _color, _message.ToString()));
            }
        }
	}
}
