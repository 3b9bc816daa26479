/*
 * Word-rhyme game for the birthday book. It loads word-rhyme data and its own audio library, then
 * shows the word-rhyme view. Audio mixes this game's intro, music and effects with success and
 * fail narration from the shared common library. Button show and hide delays are taken from the
 * animation controller.
 */
using Altetia.AssetManagement;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game.Core.WordRhyme;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayWordRhymeGame : WordRhymeGame<OlafRhymingBdayWordRhymeView>
    {
        #region Properties

        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string>() {
                    "OlafBdayWordRhymeDataLibrary.prefab",
                    "OlafBdayWordRhymeAudioLibrary.prefab"
                };
                return assets;
            }
        }

        #endregion

        protected override UILoader<OlafRhymingBdayWordRhymeView> ShowGameHUDView()
        {
            return AppContent.Instance.UI_MANAGER.Show<OlafRhymingBdayWordRhymeView>("ViewGameOlafBdayWordRhyme.prefab");
        }

        protected override WordRhymeLibrary GetAudioWordPairs(AssetLoader _assetLoader)
        {
            return AssetLoader.GetAssetComponent<WordRhymeLibrary>("OlafBdayWordRhymeDataLibrary.prefab");
        }

        protected override void InitAudioController()
        {
            // The common library comes from AssetManager because it is not in RequiredAssets. Both
            // libraries are disposed after assignment.
            var commonLibrary = AssetManager.Instance.GetNewAssetComponent<Core.GameAudioLibrary>("OlafBdayCommonAudioLibrary.prefab");
            var gameLibrary = AssetLoader.GetAssetComponent<Core.GameAudioLibrary>("OlafBdayWordRhymeAudioLibrary.prefab");

            m_AudioController = new Core.WordRhyme.WordRhymeAudioController(gameLibrary.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = gameLibrary.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = commonLibrary.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = commonLibrary.NarratorFailClips;
            m_AudioController.SoundEffectClips = gameLibrary.SoundEffectClips;

            gameLibrary.Dispose();
            commonLibrary.Dispose();
        }

        protected override float GetShowWordButtonsDelay()
        {
            // With OlafWordRhymeAnimationController this resolves to m_ShowWordsDelay, 3.5 s by
            // default.
            return m_AnimationController.GetShowWordButtonsAnimationDelay();
        }

        protected override float GetHideWordButtonsDelay()
        {
            // With OlafWordRhymeAnimationController this is the longest success animation length.
            return m_AnimationController.GetHideWordButtonsAnimationDelay();
        }
    }
}
