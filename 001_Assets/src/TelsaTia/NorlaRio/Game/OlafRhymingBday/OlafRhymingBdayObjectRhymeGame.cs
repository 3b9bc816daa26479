/*
 * Object-rhyme game for the birthday book. It loads rhyming pair data and its own audio library,
 * then shows the object-rhyme view. The audio controller takes intro and first-target help clips,
 * music and effects from this game's library. Its success and fail narration comes from the shared
 * common library.
 */
using Altetia.AssetManagement;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game.Core.ObjectRhyme;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayObjectRhymeGame : ObjectRhymeGame<OlafRhymingBdayObjectRhymeView>
    {
        #region Properties
        
        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string>()
                {
                    "OlafBdayObjectRhymeRhymingPairAssets.prefab",
                    "OlafBdayObjectRhymeAudioLibrary.prefab"
                };
                return assets;
            }
        }

        #endregion

        protected override UILoader<OlafRhymingBdayObjectRhymeView> ShowGameHUDView()
        {
            return AppContent.Instance.UI_MANAGER.Show<OlafRhymingBdayObjectRhymeView>("ViewGameOlafBdayObjectRhyme.prefab");
        }

        protected override RhymingPairLibrary GetRhymingPairs( AssetLoader _assetLoader )
        {
            // Reads the pair data from the loader passed in by the base class.
            return _assetLoader.GetAssetComponent<RhymingPairLibrary>("OlafBdayObjectRhymeRhymingPairAssets.prefab");
        }

        protected override void InitAudioController()
        {
            // The common library comes from AssetManager rather than this game's loader, because
            // it is not listed in RequiredAssets.
            var commonLibrary = AssetManager.Instance.GetNewAssetComponent<Core.GameAudioLibrary>("OlafBdayCommonAudioLibrary.prefab");
            // The game library is read as an ObjectRhymeAudioLibrary because only that type
            // supplies NarratorFirstTargetHelp.
            var gameLibrary = AssetLoader.GetAssetComponent<Core.ObjectRhyme.ObjectRhymeAudioLibrary>("OlafBdayObjectRhymeAudioLibrary.prefab");

            m_AudioController = new Core.ObjectRhyme.ObjectRhymeAudioController(gameLibrary.NarratorIntroClips, gameLibrary.NarratorFirstTargetHelp);
            m_AudioController.BackgroundMusicClips = gameLibrary.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = commonLibrary.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = commonLibrary.NarratorFailClips;
            m_AudioController.SoundEffectClips = gameLibrary.SoundEffectClips;

            // Both libraries are disposed once their clips are assigned.
            gameLibrary.Dispose();
            commonLibrary.Dispose();
        }
    }
}
