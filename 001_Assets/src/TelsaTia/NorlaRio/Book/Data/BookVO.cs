/*
 * Holds the fixed description of one book: its ID, its title and the asset keys used by the HUD,
 * icon and main-view screens. It also holds the book's AR activities and an ownership state that
 * can change.
 */
using Altetia.Data;
using TelsaTia.NorlaRio.Game;

namespace TelsaTia.NorlaRio.Book.Data
{
    public class BookVO : KAbstractDataVO
    {
        public BookVO(
            BookID id,
            string title,
            string bookHUDAssetKey,
            string bookHUDRequiredLibrary,
            string unlockTrackableName,
            string iconAtlas,
            string iconSprite,
            ARActivityVO[] arActivities,
            string mainViewFeatureLookupKey,
            string mainViewBookListAssetKey)
        {
            ID = id;
            Title = title;
            BookHUDAssetKey = bookHUDAssetKey;
            BookHUDRequiredLibrary = bookHUDRequiredLibrary;
            UnlockTrackableName = unlockTrackableName;
            IconAtlas = iconAtlas;
            IconSprite = iconSprite;
            ARActivities = arActivities;
            MainViewFeatureLookupKey = mainViewFeatureLookupKey;
            MainViewBookListAssetKey = mainViewBookListAssetKey;
            // Every book starts NotOwned; UnlockBookCommand and the cache update command set it to
            // Owned.
            OwnershipState = BookOwnershipState.NotOwned;
        }

        public BookID ID { get; private set; }
        public string Title { get; private set; }
        public string BookHUDAssetKey { get; private set; }
        public string BookHUDRequiredLibrary { get; private set; }
        public string UnlockTrackableName { get; private set; }
        /// <summary>
        /// SelectedBookDisplay loads its feature atlas by this key, and list cells look up their
        /// thumbnail sprite by MainViewBookListAssetKey.
        /// </summary>
        public string MainViewFeatureLookupKey { get; private set; }
        public string MainViewBookListAssetKey { get; private set; }
        public string IconAtlas { get; private set; }
        public string IconSprite { get; private set; }
        /// <summary>
        /// Unlike the other members, activities and ownership state have public setters and can
        /// change after construction.
        /// </summary>
        public ARActivityVO[] ARActivities { get; set; }
        public BookOwnershipState OwnershipState { get; set; }
    }
}
