/*
 * Asset description for a seek-and-find game. It passes the common game settings to GameAssetVO
 * and adds two strings naming the read-along and audio-word assets. Private setters fix both
 * strings at construction.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelsaTia.NorlaRio.Game.Core.Data
{
    public class SeekAndFindGameAssetVO : GameAssetVO
    {
        public SeekAndFindGameAssetVO(
            string _gameType,
            string _gameAssetKey,
            string _gameUIAssetKey,
			List<string> _requiredLibraries,
            string _readAlongAssets, string _audioWordAssets
            )
            : base(_gameType, _gameAssetKey, _gameUIAssetKey, _requiredLibraries)
        {
            ReadAlongAssets = _readAlongAssets;
            AudioWordAssets = _audioWordAssets;
        }

        public string ReadAlongAssets { get; private set; }
        public string AudioWordAssets { get; private set; }
    }
}
