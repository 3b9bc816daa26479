/*
 * Cover game that loads one audio library prefab and builds its audio controller from it.
 * InitAudioController takes the narrator intro and background music clips from the library, hands
 * them to a CoverAudioController, then disposes the library component.
 */
using TelsaTia.NorlaRio.Game.Core.Cover;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    public class MickeyRhymeTimeCoverGame : CoverGame
    {
        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string> {
                    "MickeyRhymeTimeCoverAudioLibrary.prefab"
                };

                return assets;
            }
        }

        protected override void InitAudioController()
        {
            var audioLibrary = AssetLoader.GetAssetComponent<Core.GameAudioLibrary>("MickeyRhymeTimeCoverAudioLibrary.prefab");
            m_AudioController = new CoverAudioController(audioLibrary.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = audioLibrary.BackgroundMusicClips;
            audioLibrary.Dispose();
        }
    }
}
