/*
 * Base class for a word-rhyme game scene, generic over its HUD view type. After loading, the game
 * creates its audio, takes the word pair data from the subclass and plays the intro; when the
 * intro finishes, the HUD view is loaded. Once the view has loaded, a WordRhymeGameController is
 * built from the view, the word buttons and the data. When the view finishes playing in, bubble
 * billboarding starts and the game begins one second later. Match events from the controller drive
 * the success or failure animations and timed audio. Subclasses supply the HUD loader, the data
 * library and optional button delays.
 */
using DG.Tweening;
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.Events;
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public abstract class WordRhymeGame<TGameView> : BaseGame where TGameView : WordRhymeView
	{
		[SerializeField]
		protected WordRhymeAnimationController m_AnimationController;

		[SerializeField]
		private List<WordButton> m_WordButtons;

		[SerializeField]
		private Transform m_WordStartPosition;

		[SerializeField]
		private Transform m_BubbleContainer;

		[SerializeField]
		protected Simple3DButton m_ContinueBtn;

		private WordRhymeGameController m_GameController;
		protected WordRhymeAudioController m_AudioController;
		private TGameView m_GameView;
		private WordRhymeLibrary m_AudioWordPairs;
		private Transform m_CameraTransform;

		/// <summary>
		/// Ids of scheduled calls, kept so that DisposeSelf can cancel any call that is still
		/// pending.
		/// </summary>
		private readonly List<uint> m_DelayedCalls = new List<uint>();

		public override void Awake()
		{
			base.Awake();

			m_CameraTransform = AppContent.Instance.GAME_CAMERA_CONTROLLER.transform;

			if (m_ContinueBtn != null)
			{
				// The continue button starts at zero scale; the controller scales it up when it is
				// enabled.
				m_ContinueBtn.transform.localScale = Vector3.zero;
			}

			for (int i = 0; i < m_WordButtons.Count; i++)
			{
				// Every word button is hidden before any round starts.
				m_WordButtons[i].Hide(0);
			}
		}

		protected override void DisposeSelf()
		{
			// Pending calls are cancelled first, so no timer reaches the controllers that are
			// disposed below.
			foreach (var call in m_DelayedCalls)
			{
				UpdateUtil.CancelCall(call);
			}

			UpdateUtil.OnLateUpdate -= UpdateBubbles;

			m_CameraTransform = null;
			transform.DOKill();

			if (m_GameController != null)
			{
				m_GameController.OnMatchFound -= HandleOnMatchFound;
				m_GameController.OnMatchNotFound -= HandleOnMatchNotFound;
				m_GameController.OnShowWordButtons -= HandleOnShowWordButtons;
				m_GameController.Dispose();
				m_GameController = null;
			}

			if (m_AudioController != null)
			{
				m_AudioController.Dispose();
				m_AudioController = null;
			}

			if (m_GameView != null)
			{
				m_GameView.OnPlayInComplete -= HandleGameViewOnPlayInComplete;
				m_GameView = null;
			}

			if (m_AudioWordPairs != null)
			{
				m_AudioWordPairs.Dispose();
				m_AudioWordPairs = null;
			}

			base.DisposeSelf();
		}

		public override void Deinit()
		{
			if (m_GameView != null)
			{
				// Completion is reported only after the HUD finishes playing out; if no view was
				// ever loaded, it is reported at once.
				m_GameView.OnPlayOutComplete += HandleGameViewOnPlayOutComplete;
				m_GameView.ClearSelf();
			}
			else
			{
				DeinitComplete();
			}
		}

		protected virtual void InternalIntroComplete()
		{
		}

		protected override void InternalLoadComplete(AssetLoader _assetLoader)
		{
			base.InternalLoadComplete(_assetLoader);

			InitAudioController();

			m_AudioWordPairs = GetAudioWordPairs(_assetLoader);

			PlayIntro();
		}

		private void PlayIntro()
		{
			m_AudioController.PlayBackgroundMusic();
			m_AudioController.PlayNarratorIntro();

			// The handler removes itself when it fires, so the intro leads into exactly one HUD
			// load.
			m_AnimationController.OnIntroComplete += HandleOnIntroComplete;
			m_AnimationController.PlayIntro();
		}

		private void HandleOnIntroComplete(object _sender, System.EventArgs _e)
		{
			InternalIntroComplete();

			m_AnimationController.OnIntroComplete -= HandleOnIntroComplete;

			UILoader<TGameView> loader = ShowGameHUDView();
			loader.OnProgress += HandleUILoaderOnProgress;
			loader.OnComplete += HandleUILoaderOnComplete;
		}

		private void HandleUILoaderOnProgress(object sender, AssetLibraryLoaderEventArgs e)
		{
		}

		private void HandleUILoaderOnComplete(object _sender, UILoaderEventArgs<TGameView> _e)
		{
			_e.Loader.OnProgress -= HandleUILoaderOnProgress;
			_e.Loader.OnComplete -= HandleUILoaderOnComplete;

			// The HUD can finish loading after this game is disposed; the loader handlers are
			// already detached, and returning here keeps a controller from being built for a dead
			// game.
			if (IsDisposed)
			{
				return;
			}

			m_GameView = _e.Loader.UIInstance;
			m_GameView.OnPlayInComplete += HandleGameViewOnPlayInComplete;

			// The two delay getters are read once here, so their values are fixed for the lifetime
			// of this controller.
			m_GameController = new WordRhymeGameController(m_GameView, m_WordButtons, m_WordStartPosition,
				m_AudioWordPairs.Data, GetShowWordButtonsDelay(), GetHideWordButtonsDelay(),
				m_AudioController, m_ContinueBtn);
			m_GameController.OnMatchFound += HandleOnMatchFound;
			m_GameController.OnMatchNotFound += HandleOnMatchNotFound;
			m_GameController.OnShowWordButtons += HandleOnShowWordButtons;
		}

		private void HandleGameViewOnPlayInComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayInComplete -= HandleGameViewOnPlayInComplete;

			UpdateUtil.OnLateUpdate += UpdateBubbles;
			// StartGame runs one second after the view has played in, and the call id is kept so
			// dispose can cancel it.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1, m_GameController.StartGame));
		}

		private void HandleGameViewOnPlayOutComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayOutComplete -= HandleGameViewOnPlayOutComplete;
			DeinitComplete();
		}

		private void HandleOnMatchFound(object _sender, System.EventArgs _e)
		{
			m_AnimationController.PlaySuccess();

			// On a match, the success animation plays at once, the correct-answer sound at 1s and
			// the narrator at 2s; a miss plays its sound at 1.5s instead.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.0f, () =>
			{
				m_AudioController.PlaySoundEffect("answer_correct", 0.5f);
			}));

			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(2f, m_AudioController.PlayNarratorSuccess));
		}

		private void HandleOnMatchNotFound(object _sender, System.EventArgs _e)
		{
			m_AnimationController.PlayFailed();

			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.5f, () =>
			{
				m_AudioController.PlaySoundEffect("answer_incorrect", 0.5f);
			}));

			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(2f, m_AudioController.PlayNarratorFail));
		}

		private void HandleOnShowWordButtons(object sender, System.EventArgs e)
		{
			m_AnimationController.PlayShowWordButtonAnimation();
		}

		private void UpdateBubbles(object _sender, UpdateEventArgs _e)
		{
			// Only the yaw is kept, so the bubble container faces the camera while staying
			// upright; this runs every late update once the view has played in.
			var rot = Quaternion.LookRotation(m_CameraTransform.position - m_BubbleContainer.position);
			m_BubbleContainer.rotation = Quaternion.Euler(0, rot.eulerAngles.y, 0);
		}

		protected abstract UILoader<TGameView> ShowGameHUDView();

		protected abstract WordRhymeLibrary GetAudioWordPairs(AssetLoader _assetLoader);

		/// <summary>
		/// Both delays default to zero; subclasses override them to wait before showing the word
		/// buttons or to stretch the hide phase.
		/// </summary>
		protected virtual float GetShowWordButtonsDelay()
		{
			return 0;
		}

		protected virtual float GetHideWordButtonsDelay()
		{
			return 0;
		}
	}
}
