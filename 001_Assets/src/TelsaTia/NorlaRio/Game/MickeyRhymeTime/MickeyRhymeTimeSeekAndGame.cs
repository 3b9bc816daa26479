/*
 * Sets up the seek-and-find game from three prefabs: read-along data, the findable objects' audio
 * words and the audio library. Its controller subclass adds a list of permanent findable objects.
 * Their clicks go to the same handler as the others, and every click first cancels any reaction a
 * permanent object is playing.
 */
using System.Collections.Generic;
using Altetia.Events;
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.SeekAndFind;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.ReadAlong.Data;
using UnityEngine;
using TelsaTia.NorlaRio.Data.Content;
using Altetia.AssetManagement;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    public class MickeyRhymeTimeSeekAndGame : SeekAndFindGame<MickeyRhymeTimeSeekAndFindView>
    {
        [SerializeField]
        List<FindableObject> m_PermanentFindableObjects;

        protected override List<string> RequiredAssets
        {
            get{
                List<string> _assets = new List<string>();
                _assets.Add("MickeyRhymeTimeSeekAndFindReadAlongAssets.prefab");
                _assets.Add("MickeyRhymeTimeSeekAndFindFindableObjectAssets.prefab");
                _assets.Add("MickeyRhymeTimeSeekAndFindAudioLibrary.prefab");
                return _assets;
            }
        }

        protected override UILoader<MickeyRhymeTimeSeekAndFindView> ShowGameHUDView()
        {
            return AppContent.Instance.UI_MANAGER.Show<MickeyRhymeTimeSeekAndFindView>("ViewGameMickeyRhymeTimeSeekAndFind.prefab");
        }

        protected override ReadAlongDataLibrary GetReadAlongData(AssetLoader _assetLoader)
        {
            return _assetLoader.GetAssetComponent<ReadAlongDataLibrary>("MickeyRhymeTimeSeekAndFindReadAlongAssets.prefab");
        }

        protected override AudioWordLibrary GetAudioWordData(AssetLoader _assetLoader)
        {
            return _assetLoader.GetAssetComponent<AudioWordLibrary>("MickeyRhymeTimeSeekAndFindFindableObjectAssets.prefab");
        }

        protected override SeekAndFindGameController InitGameController()
        {
            // The permanent list comes before the regular findable objects, and only the regular
            // list reaches the base constructor.
            return new MickeyRhymeTimeSeekAndFindGameController(m_GameView, m_MainCharacter, m_PermanentFindableObjects, m_FindableObjects, m_ReadAlongData, m_AudioWordData, m_AudioController);
        }

        protected override void InitAudioController()
        {
            GameAudioLibrary _audioData = AssetLoader.GetAssetComponent<GameAudioLibrary>("MickeyRhymeTimeSeekAndFindAudioLibrary.prefab");
            // Unlike the other games, no shared library is loaded and no success or fail narration
            // is set; only intro, music and effects.
            m_AudioController = new SeekAndFindAudioController(_audioData.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = _audioData.BackgroundMusicClips;
            m_AudioController.SoundEffectClips = _audioData.SoundEffectClips;
            ((System.IDisposable)_audioData).Dispose();
        }
    }

    public class MickeyRhymeTimeSeekAndFindGameController : SeekAndFindGameController
    {
        List<FindableObject> m_permanentFindableObjects;
        public MickeyRhymeTimeSeekAndFindGameController(SeekAndFindView _view, FindableObject _mainCharacter, List<FindableObject> _permanentFindableObjects, List<FindableObject> _findableObjects, ReadAlongDataLibrary _readAlongData, AudioWordLibrary _audioWordData, GameAudioController _audioController) : base(_view, _mainCharacter, _findableObjects, _readAlongData, _audioWordData, _audioController)
        {
            m_permanentFindableObjects = _permanentFindableObjects;
            // Subscribes the overridden handler, so clicks on permanent objects take the same path
            // as clicks on regular ones.
            m_permanentFindableObjects.ForEach(fo => fo.OnClick += HandleFindableObjectOnClick);
        }

        protected override void HandleFindableObjectOnClick(object _sender, System.EventArgs _e)
        {
            // Cancelling first stops any reaction still running on a permanent object, including
            // the clicked one, before the base handler reacts to the new click.
            m_permanentFindableObjects.ForEach(fo => fo.CancelCurrentReaction());
            base.HandleFindableObjectOnClick(_sender, _e);
        }
    }
}
