/*
 * Base game flow for seek-and-find levels. After assets load, it fetches read-along and audio-word
 * data through subclass hooks and plays the intro. When the intro animation ends, it loads the HUD
 * view, then builds the game controller, and it starts play once the view's play-in finishes. The
 * one-shot handlers unsubscribe themselves. Deinit waits for the view's play-out before calling
 * DeinitComplete, and DisposeSelf cancels scheduled calls, detaches handlers and disposes what the
 * game holds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Altetia.AssetManagement;
using Altetia.UI;
using Altetia.Events;
using Altetia.Util;

using TelsaTia.NorlaRio.Game.Core.UI.Views;

using TelsaTia.NorlaRio.ReadAlong.Data;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	public abstract class SeekAndFindGame<TGameView> : BaseGame where TGameView : SeekAndFindView
	{
		[SerializeField] protected SeekAndFindGameAnimationController m_AnimationController;
		[SerializeField] protected FindableObject m_MainCharacter;
		[SerializeField] protected List<FindableObject> m_FindableObjects;

		protected SeekAndFindGameController m_GameController;
		protected SeekAndFindAudioController m_AudioController;
		protected TGameView m_GameView;
		protected ReadAlongDataLibrary m_ReadAlongData;
		protected AudioWordLibrary m_AudioWordData;

		/// <summary>
		/// Ids returned by UpdateUtil.CallLaterSeconds, kept so DisposeSelf can cancel calls that
		/// have not yet fired.
		/// </summary>
		protected readonly List<uint> m_DelayedCalls = new List<uint>();

		public override void Awake ()
		{
			base.Awake();

			for (int i = 0; i < m_FindableObjects.Count; i++)
			{
				// Objects start scaled to zero; SeekAndFindGameController.ResetGame later shows a
				// subset of them.
				m_FindableObjects[i].Hide();
			}
		}

		protected override void DisposeSelf ()
		{
			foreach (uint _callId in m_DelayedCalls)
			{
				UpdateUtil.CancelCall(_callId);
			}

			if (m_GameController != null)
			{
				m_GameController.OnObjectClicked -= HandleOnObjectClicked;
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

			if (m_ReadAlongData != null)
			{
				m_ReadAlongData.Dispose();
				m_ReadAlongData = null;
			}

            if (m_AudioWordData != null)
            {
                m_AudioWordData.Dispose();
                m_AudioWordData = null;
            }

			base.DisposeSelf();
		}

		public override void Deinit ()
		{
			if (m_GameView != null)
			{
				// With a view, completion waits for its play-out; before the HUD has loaded there
				// is no view, so completion happens at once.
				m_GameView.OnPlayOutComplete += HandleGameViewOnPlayOutComplete;
				m_GameView.ClearSelf();
			}
			else
			{
				DeinitComplete();
			}
		}

		protected virtual SeekAndFindGameController InitGameController()
		{
			// The controller receives this game's own FindableObject list, so its shuffling and
			// clearing act on m_FindableObjects too.
			return new SeekAndFindGameController(m_GameView, m_MainCharacter, m_FindableObjects, m_ReadAlongData, m_AudioWordData, m_AudioController);
		}

		protected abstract UILoader<TGameView> ShowGameHUDView();

		protected override void InternalLoadComplete (AssetLoader _assetLoader)
		{
			base.InternalLoadComplete(_assetLoader);

			// Runs before PlayIntro, which calls into m_AudioController.
			InitAudioController();

			m_ReadAlongData = GetReadAlongData(_assetLoader);
            m_AudioWordData = GetAudioWordData(_assetLoader);

			PlayIntro();
		}

		protected abstract ReadAlongDataLibrary GetReadAlongData(AssetLoader _assetLoader);
        protected abstract AudioWordLibrary GetAudioWordData(AssetLoader _assetLoader);

		private void PlayIntro()
		{
			m_AudioController.PlayBackgroundMusic();
			m_AudioController.PlayNarratorIntro();

			m_AnimationController.OnIntroComplete += HandleOnIntroComplete;
			m_AnimationController.PlayIntro();
		}

		private void HandleOnIntroComplete(object _sender, EventArgs _e)
		{
			m_AnimationController.OnIntroComplete -= HandleOnIntroComplete;

			UILoader<TGameView> loader = ShowGameHUDView();
			loader.OnProgress += HandleUILoaderOnProgress;
			loader.OnComplete += HandleUILoaderOnComplete;
		}

		private void HandleUILoaderOnProgress(object _sender, AssetLibraryLoaderEventArgs _e)
		{}

		private void HandleUILoaderOnComplete(object _sender, UILoaderEventArgs<TGameView> _e)
		{
			_e.Loader.OnProgress -= HandleUILoaderOnProgress;
			_e.Loader.OnComplete -= HandleUILoaderOnComplete;

			// The HUD loads asynchronously, so the game may have been disposed in the meantime;
			// the handlers are detached first either way.
			if (IsDisposed)
			{
				return;
			}

			m_GameView = _e.Loader.UIInstance;
			m_GameView.OnPlayInComplete += HandleGameViewOnPlayInComplete;

			// Created only once the view exists, because the controller's constructor uses the
			// view.
			m_GameController = InitGameController();
			m_GameController.OnObjectClicked += HandleOnObjectClicked;
		}

		private void HandleGameViewOnPlayInComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayInComplete -= HandleGameViewOnPlayInComplete;

			// Objects appear only after the HUD has finished animating in.
			m_GameController.StartGame();
		}

		private void HandleGameViewOnPlayOutComplete(object _sender, UIEventArgs _e)
		{
			m_GameView.OnPlayOutComplete -= HandleGameViewOnPlayOutComplete;

			DeinitComplete();
		}

		private void HandleOnObjectClicked(object _sender, EventArgs _e)
		{
		}

		private void HandleOnGameComplete()
		{
			// Resets the round 1.5 s later; the id is stored so disposal can cancel the call.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.5f, m_GameController.ResetGame));
		}
	}
}
