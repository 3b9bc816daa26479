/*
 * Game asset record that carries one extra string, WordRhymeAssets, beside the fields passed to
 * the base; the constructor sets it once and it is read-only outside the class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Data
{
    public class WordRhymeGameAssetVO : GameAssetVO
    {
        public WordRhymeGameAssetVO(string _gameType, string _gameAssetKey, string _gameUIAssetKey,
            List<string> _requiredLibraries, string _wordRhymeAssets)
            : base(_gameType, _gameAssetKey, _gameUIAssetKey, _requiredLibraries)
        {
            WordRhymeAssets = _wordRhymeAssets;
        }

        public string WordRhymeAssets { get; private set; }
    }
}
