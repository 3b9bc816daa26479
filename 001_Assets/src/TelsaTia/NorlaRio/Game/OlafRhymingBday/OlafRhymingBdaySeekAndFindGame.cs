/*
 * Seek-and-find game for the birthday book. It loads read-along data, findable-object word data
 * and an audio library, then shows the seek-and-find view. Its audio controller uses only this
 * game's library (intro, music and effects) and assigns no success or fail narration.
 */
using Altetia.AssetManagement;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game.Core.SeekAndFind;
using TelsaTia.NorlaRio.ReadAlong.Data;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdaySeekAndFindGame : SeekAndFindGame<OlafRhymingBdaySeekAndFindView>
    {
        #region Properties

        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string>()
                {
                    "OlafBdaySeekAndFindReadAlongAssets.prefab",
                    "OlafBdaySeekAndFindFindableObjectAssets.prefab",
                    "OlafBdaySeekAndFindAudioLibrary.prefab"
                };
                return assets;
            }
        }

        #endregion

        protected override UILoader<OlafRhymingBdaySeekAndFindView> ShowGameHUDView()
        {
            return AppContent.Instance.UI_MANAGER.Show<OlafRhymingBdaySeekAndFindView>("ViewGameOlafBdaySeekAndFind.prefab");
        }

        protected override ReadAlongDataLibrary GetReadAlongData(AssetLoader _assetLoader)
        {
            // The read-along data is taken from the loader the base class passes in, using a name
            // listed in RequiredAssets.
            return _assetLoader.GetAssetComponent<ReadAlongDataLibrary>("OlafBdaySeekAndFindReadAlongAssets.prefab");
        }

        protected override AudioWordLibrary GetAudioWordData(AssetLoader _assetLoader)
        {
            // The findable objects are read as an AudioWordLibrary component of their prefab.
            return _assetLoader.GetAssetComponent<AudioWordLibrary>("OlafBdaySeekAndFindFindableObjectAssets.prefab");
        }

        protected override void InitAudioController()
        {
            var audioLibrary = AssetLoader.GetAssetComponent<Core.GameAudioLibrary>("OlafBdaySeekAndFindAudioLibrary.prefab");
            m_AudioController = new Core.SeekAndFind.SeekAndFindAudioController(audioLibrary.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = audioLibrary.BackgroundMusicClips;
            m_AudioController.SoundEffectClips = audioLibrary.SoundEffectClips;
            // The library is disposed once its clips are assigned.
            audioLibrary.Dispose();
        }
    }
}
