/*
 * Drives one Object Rhyme session from loaded assets to teardown. Once assets load, it builds the
 * audio controller, gets the rhyming pairs from the subclass and plays the intro. When the intro
 * animation ends, the subclass shows the HUD view. Once that view has loaded, a game controller is
 * built on it, and the game starts only after the view's play-in finishes. Match events from the
 * controller trigger success or failure animations, followed by delayed sound effects and
 * narration whose call ids are kept so disposal can cancel them. Deinit plays the view out before
 * signalling completion.
 */
using Altetia.AssetManagement;
using Altetia.Events;
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	public abstract class ObjectRhymeGame<TGameView> : BaseGame where TGameView : ObjectRhymeView
	{
		#region Inspector Variables

		[SerializeField]
		private ObjectRhymeAnimationController m_AnimationController;

		[SerializeField]
		protected Simple3DButton m_GetWordButton;

		[SerializeField]
		private List<ObjectRhymeGroup> m_ObjectRhymeGroups;

		#endregion

		#region Variables

		protected ObjectRhymeAudioController m_AudioController;

		private ObjectRhymeGameController m_GameController;
		private TGameView m_GameView;
		private RhymingPairLibrary m_RhymingPairs;

		/// <summary>
		/// Ids returned by UpdateUtil.CallLaterSeconds; DisposeSelf cancels every one so none fires
		/// after the audio controller is disposed.
		/// </summary>
		private readonly List<uint> m_DelayedCalls = new List<uint>();

		#endregion

		#region Life Cycle

		protected override void DisposeSelf()
		{
			m_DelayedCalls.ForEach(UpdateUtil.CancelCall);
			m_AnimationController.OnIntroComplete -= HandleOnIntroComplete;

			if (m_GameController != null)
			{
				m_GameController.OnMatchFound -= HandleOnMatchFound;
				m_GameController.OnMatchNotFound -= HandleOnMatchNotFound;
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

			if (m_RhymingPairs != null)
			{
				m_RhymingPairs.Dispose();
				m_RhymingPairs = null;
			}

			base.DisposeSelf();
		}

		/// <summary>
		/// Without a view (intro not finished or HUD not loaded yet), completion is signalled at
		/// once; otherwise it comes only after the view has played out.
		/// </summary>
		public override void Deinit()
		{
			if (m_GameView != null)
			{
				m_GameView.OnPlayOutComplete += HandleGameViewOnPlayOutComplete;
				m_GameView.ClearSelf();
			}
			else
			{
				DeinitComplete();
			}
		}

		protected override void InternalLoadComplete(AssetLoader _assetLoader)
		{
			base.InternalLoadComplete(_assetLoader);

			// The audio controller must exist before PlayIntro, which uses it straight away.
			InitAudioController();

			m_RhymingPairs = GetRhymingPairs(_assetLoader);

			PlayIntro();
		}

		#endregion

		#region Protected Methods

		protected abstract UILoader<TGameView> ShowGameHUDView();

		protected abstract RhymingPairLibrary GetRhymingPairs(AssetLoader _assetLoader);

		/// <summary>
		/// Subclasses can return a derived controller here; the default passes every argument
		/// through unchanged.
		/// </summary>
		protected virtual ObjectRhymeGameController InitGameController(ObjectRhymeView _view, Simple3DButton _getWordButton, List<ObjectRhymeGroup> _objectRhymeGroups, RhymingPairLibrary _data, ObjectRhymeAudioController _audioController)
		{
			return new ObjectRhymeGameController(_view, _getWordButton, _objectRhymeGroups, _data, _audioController);
		}

		#endregion

		#region Private Methods

		private void PlayIntro()
		{
			m_AudioController.PlayBackgroundMusic();
			m_AudioController.PlayNarratorIntro();

			m_AnimationController.OnIntroComplete += HandleOnIntroComplete;
			m_AnimationController.PlayIntro();
		}

		#endregion

		#region Listeners

		private void HandleOnIntroComplete(object _sender, EventArgs _e)
		{
			m_AnimationController.OnIntroComplete -= HandleOnIntroComplete;

			UILoader<TGameView> loader = ShowGameHUDView();
			loader.OnComplete += HandleUILoaderOnComplete;
		}

		private void HandleUILoaderOnComplete(object _sender, UILoaderEventArgs<TGameView> _e)
		{
			_e.Loader.OnComplete -= HandleUILoaderOnComplete;

			// The HUD can finish loading after the game was disposed; the loader listener is
			// removed first, then the view is left unwired.
			if (IsDisposed)
			{
				return;
			}

			m_GameView = _e.Loader.UIInstance;
			m_GameView.OnPlayInComplete += HandleGameViewOnPlayInComplete;

			// Built before play-in ends, so HandleGameViewOnPlayInComplete finds a controller to
			// start.
			m_GameController = InitGameController(m_GameView, m_GetWordButton, m_ObjectRhymeGroups, m_RhymingPairs, m_AudioController);
			m_GameController.OnMatchFound += HandleOnMatchFound;
			m_GameController.OnMatchNotFound += HandleOnMatchNotFound;
		}

		private void HandleGameViewOnPlayInComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayInComplete -= HandleGameViewOnPlayInComplete;

			m_GameController.StartGame();
		}

		private void HandleGameViewOnPlayOutComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayOutComplete -= HandleGameViewOnPlayOutComplete;

			DeinitComplete();
		}

		private void HandleOnMatchFound(object _sender, EventArgs _e)
		{
			m_AnimationController.PlaySuccess();

			// On a match the correct-answer sound comes 0.8 s after the success animation starts,
			// and the narration at 1.3 s.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(0.8f, () => { m_AudioController.PlaySoundEffect("answer_correct", 0.5f); }));
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.3f, m_AudioController.PlayNarratorSuccess));
		}

		private void HandleOnMatchNotFound(object _sender, EventArgs _e)
		{
			m_AnimationController.PlayFailed();

			// On a miss the incorrect sound comes sooner, at 0.5 s; the narration is still at 1.3
			// s.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(0.5f, () => { m_AudioController.PlaySoundEffect("answer_incorrect", 0.5f); }));
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.3f, m_AudioController.PlayNarratorFail));
		}

		#endregion
	}
}
