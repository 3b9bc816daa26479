/*
 * Cover page game for the birthday book. It lists one audio library to load and builds a
 * CoverAudioController from that library's narrator intro and background music clips.
 */
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayCoverGame : Core.Cover.CoverGame
    {
        #region Properties

        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string>()
                {
                    "OlafBdayCoverAudioLibrary.prefab"
                };
                return assets;
            }
        }

        #endregion

        #region Private Methods

        protected override void InitAudioController()
        {
            var audioLibrary = AssetLoader.GetAssetComponent<Core.GameAudioLibrary>("OlafBdayCoverAudioLibrary.prefab");
            m_AudioController = new Core.Cover.CoverAudioController(audioLibrary.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = audioLibrary.BackgroundMusicClips;
            // The library is read only during setup and is disposed once its clips have been
            // assigned to the controller.
            audioLibrary.Dispose();
        }

        #endregion
    }
}
