/*
 * Generic base for match games that sequences load, intro, HUD and play. After assets load it sets
 * up audio, fetches the rhyming pairs from the subclass and plays the intro. When the intro
 * animation finishes it loads the HUD view; once that view exists it builds the
 * MatchGameController, and it starts the game when the view finishes playing in. Controller events
 * trigger success or fail feedback through delayed calls, whose IDs are kept so disposal can
 * cancel them.
 */
using Altetia.AssetManagement;
using Altetia.Events;
using Altetia.UGUI.AssetManagement;
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    public abstract class MatchGame<TGameView> : BaseGame where TGameView : MatchView
    {
        [SerializeField]
        private MatchGameAnimationController m_AnimationController;

        protected MatchGameController m_GameController;
        protected MatchAudioController m_AudioController;
        protected TGameView m_GameView;
        protected RhymingPairLibrary m_RhymingPairs;

		private SpriteAtlasLookup m_MatchViewAtlas;

        /// <summary>
        /// IDs returned by UpdateUtil.CallLaterSeconds; every scheduled ID is kept here until
        /// DisposeSelf cancels them.
        /// </summary>
        private readonly List<uint> m_DelayedCalls = new List<uint>();

        protected MatchGame()
        {
        }

        /// <summary>
        /// Objects handed to the game controller; the default returns a new empty list on each
        /// read, so subclasses override it to supply their own.
        /// </summary>
        protected virtual List<MatchableObject> MatchableObjects
        {
            get { return new List<MatchableObject>(); }
        }

        /// <summary>
        /// Cancels pending delayed calls first, so none runs against a disposed member, then
        /// unhooks handlers before disposing the controller, audio and pair library.
        /// </summary>
        protected override void DisposeSelf()
        {
            foreach (uint callID in m_DelayedCalls)
            {
                UpdateUtil.CancelCall(callID);
            }

            if (m_GameController != null)
            {
                m_GameController.OnMatchFound -= HandleOnMatchFound;
                m_GameController.OnMatchNotFound -= HandleOnMatchNotFound;
                m_GameController.OnGameComplete -= HandleOnGameComplete;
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
        /// The play-out handler is hooked before ClearSelf so a play-out that completes at once is
        /// still caught, and DeinitComplete then runs from it; without a view, deinit completes
        /// immediately.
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

        protected virtual string SpriteAtlas
        {
            get { return string.Empty; }
        }
        
        /// <summary>
        /// Order matters: audio must exist before PlayIntro uses it, and m_RhymingPairs must be set
        /// before InitGameController later passes it on.
        /// </summary>
        protected override void InternalLoadComplete(AssetLoader _assetLoader)
        {
            base.InternalLoadComplete(_assetLoader);
            
            InitAudioController();

            m_RhymingPairs = GetRhymingPairs();

            PlayIntro();
        }

		protected abstract UILoader<TGameView> ShowGameHUDView();

        protected virtual MatchGameController InitGameController()
        {
            return new MatchGameController(m_GameView, m_RhymingPairs, MatchableObjects, m_AudioController);
        }

        protected abstract RhymingPairLibrary GetRhymingPairs();

        private void PlayIntro()
        {
            m_AudioController.PlayBackgroundMusic();
            m_AudioController.PlayNarratorIntro();

            // Subscribe before starting the intro so a completion raised during PlayIntro is not
            // missed.
            m_AnimationController.OnIntroComplete += HandleOnIntroComplete;
            m_AnimationController.PlayIntro();
        }

        private void HandleOnIntroComplete(object _sender, EventArgs _e)
        {
            m_AnimationController.OnIntroComplete -= HandleOnIntroComplete;

            var uiLoader = ShowGameHUDView();
            uiLoader.OnProgress += HandleUILoaderOnProgress;
            uiLoader.OnComplete += HandleUILoaderOnComplete;
        }

        private void HandleUILoaderOnProgress(object _sender, AssetLibraryLoaderEventArgs e)
        {
        }

        private void HandleUILoaderOnComplete(object _sender, UILoaderEventArgs<TGameView> _e)
        {
            _e.Loader.OnProgress -= HandleUILoaderOnProgress;
            _e.Loader.OnComplete -= HandleUILoaderOnComplete;

            // If the game was disposed while the HUD loaded, stop here without wiring the view or
            // creating a controller; the loader handlers are already removed.
            if (IsDisposed)
                return;

            // Register event handler
            m_GameView = _e.Loader.UIInstance;
            m_GameView.OnPlayInComplete += HandleGameViewOnPlayInComplete;

            m_GameController = InitGameController();
            m_GameController.OnMatchFound += HandleOnMatchFound;
            m_GameController.OnMatchNotFound += HandleOnMatchNotFound;
            m_GameController.OnGameComplete += HandleOnGameComplete;
        }

        /// <summary>
        /// Unsubscribes first so play starts only once per play-in; virtual so subclasses can add
        /// steps.
        /// </summary>
        protected virtual void HandleGameViewOnPlayInComplete(object _sender, UIEventArgs _e)
        {
            m_GameView.OnPlayInComplete -= HandleGameViewOnPlayInComplete;

            m_GameController.StartGame();
        }

        private void HandleGameViewOnPlayOutComplete(object _sender, UIEventArgs _e)
        {
            m_GameView.OnPlayOutComplete -= HandleGameViewOnPlayOutComplete;

            DeinitComplete();
        }

        /// <summary>
        /// Success feedback: animation now, correct sound at 0.8 seconds, narrator success line at
        /// 1.3 seconds.
        /// </summary>
        private void HandleOnMatchFound(object _sender, EventArgs _e)
        {
            m_AnimationController.PlaySuccess();
            
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(0.8f, () => { m_AudioController.PlaySoundEffect("answer_correct", 0.5f); }));
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.3f, m_AudioController.PlayNarratorSuccess));
        }

        /// <summary>
        /// Fail feedback: animation now, incorrect sound at 0.5 seconds, narrator fail line at 1.3
        /// seconds.
        /// </summary>
        private void HandleOnMatchNotFound(object _sender, EventArgs _e)
        {
            m_AnimationController.PlayFailed();
            
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(0.5f, () => { m_AudioController.PlaySoundEffect("answer_incorrect", 0.5f); }));
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.3f, m_AudioController.PlayNarratorFail));
        }

        /// <summary>
        /// Same feedback as a match, then the game resets at 1.8 seconds, half a second after the
        /// narrator line starts.
        /// </summary>
        private void HandleOnGameComplete(object _sender, EventArgs _e)
        {
            m_AnimationController.PlaySuccess();
            
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(0.8f, () => { m_AudioController.PlaySoundEffect("answer_correct", 0.5f); }));
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.3f, m_AudioController.PlayNarratorSuccess));
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(1.8f, ResetGame));
        }

        protected virtual void ResetGame()
        {
            m_GameController.ResetGame();
        }
    }
}
