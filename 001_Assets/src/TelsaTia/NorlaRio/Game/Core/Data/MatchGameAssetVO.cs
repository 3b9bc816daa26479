/*
 * Asset descriptor for match games that carries the base game asset data plus a string naming the
 * rhyming pair assets, set once in the constructor and read-only afterwards.
 */
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.Core.Data
{
    public class MatchGameAssetVO : GameAssetVO
    {
        public MatchGameAssetVO(string _gameType, string _gameAssetKey, string _gameUIAssetKey, List<string> _requiredLibraries, string _rhymingPairAssets)
            : base(_gameType, _gameAssetKey, _gameUIAssetKey, _requiredLibraries)
        {
            RhymingPairAssets = _rhymingPairAssets;
        }

        public string RhymingPairAssets { get; private set; }
    }
}
