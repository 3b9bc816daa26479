/*
 * Configures the match game: it names two prefabs to load, reads rhyming pairs and game audio from
 * them, opens the match view and builds the controller from the view's cards. A reset runs in two
 * stages. ResetGame subscribes to the view's OnCardsResetComplete and starts the card animation;
 * the handler then unsubscribes and resets the controller once the cards have settled.
 */
using System.Collections.Generic;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.Match;
namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    public class MickeyRhymeTimeMatchGame : MatchGame<MickeyRhymeTimeMatchView> 
	{
		protected override List<string> RequiredAssets
		{
			get{
				List<string> _assets = new List<string>();
				_assets.Add("MickeyRhymeTimeMatchRhymingPairAssets.prefab");
				_assets.Add("MickeyRhymeTimeMatchAudioLibrary.prefab");
				return _assets;
			}
		}

		protected override List<MatchableObject> MatchableObjects
		{
			// ConvertAll builds a new list on every read, in the same order as the view's cards.
			get{return m_GameView.MatchCards.ConvertAll<MatchableObject>((p) => p.MatchableObject);}
		}

		protected override RhymingPairLibrary GetRhymingPairs ()
		{
			return AssetLoader.GetAssetComponent<RhymingPairLibrary>("MickeyRhymeTimeMatchRhymingPairAssets.prefab");
		}

		protected override Altetia.UI.UILoader<MickeyRhymeTimeMatchView> ShowGameHUDView ()
        {
            return Data.Content.AppContent.Instance.UI_MANAGER.Show<MickeyRhymeTimeMatchView>("ViewGameMickeyRhymeTimeMatch.prefab");
        }

		protected override void InitAudioController ()
        {
			// Success and fail narration come from a shared library fetched separately through the
			// AssetManager. Intro, music and effects come from this game's own audio prefab. The
			// clip arrays are read before both libraries are disposed.
			GameAudioLibrary _commonAudioData = Altetia.AssetManagement.AssetManager.Instance.GetNewAssetComponent<GameAudioLibrary>("MickeyRhymeTimeCommonAudioLibrary.prefab");
            GameAudioLibrary _audioData = AssetLoader.GetAssetComponent<GameAudioLibrary>("MickeyRhymeTimeMatchAudioLibrary.prefab");
            m_AudioController = new MatchAudioController(_audioData.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = _audioData.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = _commonAudioData.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = _commonAudioData.NarratorFailClips;
            m_AudioController.SoundEffectClips = _audioData.SoundEffectClips;
            ((System.IDisposable)_audioData).Dispose();
			((System.IDisposable)_commonAudioData).Dispose();
        }

		protected override MatchGameController InitGameController ()
        {
            return new MickeyRhymeTimeMatchGameController(m_GameView, m_RhymingPairs, MatchableObjects, m_AudioController);
        }

        protected override void ResetGame()
        {
            // Removing the handler before adding it keeps a single subscription, even if ResetGame
            // runs again before the animation finishes.
            m_GameView.OnCardsResetComplete -= HandleOnResetCardsComplete;
            m_GameView.OnCardsResetComplete += HandleOnResetCardsComplete;
            m_GameView.ResetCards();
        }

        protected override void HandleGameViewOnPlayInComplete(object _sender, Altetia.Events.UIEventArgs _e)
        {
            base.HandleGameViewOnPlayInComplete(_sender, _e);
            // No subscription is added here, so HandleOnResetCardsComplete runs after this
            // animation only if one from ResetGame is still pending.
            m_GameView.ResetCards();
        }

        void HandleOnResetCardsComplete (object sender, System.EventArgs e)
        {
            m_GameView.OnCardsResetComplete -= HandleOnResetCardsComplete;
            m_GameController.ResetGame();
        }
	}
}
