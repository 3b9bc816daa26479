using Altetia.Data;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// 
    /// Holds the keys that identify the assets a game needs: the game type, the game asset,
    /// the game UI asset and the shared libraries the game depends on.
    /// 
    /// </summary>
    public class GameAssetVO : KAbstractDataVO
    {
        /// <summary>
        /// The constructor.  Initializes the game asset.
        /// </summary>
        /// <param name="_gameType">A key which identifies the type of game.</param>
        /// <param name="_gameAssetKey">A key which identifies the game asset.</param>
        /// <param name="_gameUIAssetKey">A key which identifies the game UI asset.</param>
        /// <param name="_requiredLibraries">The keys of the shared libraries required by the game.</param>
        public GameAssetVO(string _gameType, string _gameAssetKey, string _gameUIAssetKey, List<string> _requiredLibraries)
            : this(_gameType, _gameAssetKey)
        {
            // The two-key constructor has already set GameType and GameAssetKey. With that
            // constructor alone, these two stay null.
            GameUIAssetKey = _gameUIAssetKey;
            // The list is stored by reference, so later changes made through the caller's list
            // show up here.
            RequiredLibraries = _requiredLibraries;
        }

        /// <summary>
        /// The constructor.  Initializes the game asset.
        /// </summary>
        /// <param name="_gameType">A key which identifies the type of game.</param>
        /// <param name="_gameAssetKey">A key which identifies the game asset.</param>
        public GameAssetVO(string _gameType, string _gameAssetKey)
        {
            // Both keys are set only by a constructor, so they cannot change after construction.
            GameType = _gameType;
            GameAssetKey = _gameAssetKey;
        }

        /// <summary>
        /// Contains a key used to identify the type of game type that this asset is part of.
        /// </summary>
        public string GameType { get; private set; }

        /// <summary>
        /// Contains a key used to identify and find the required asset for the game.
        /// </summary>
        public string GameAssetKey { get; private set; }

        /// <summary>
        /// Contains a key used to identify and find the required UI asset for the game.
        /// </summary>
        public string GameUIAssetKey { get; private set; }

        /// <summary>
        /// Contains a collection of library assets that reference common content that are shared across different games.
        /// </summary>
        public List<string> RequiredLibraries { get; private set; }
    }
}
