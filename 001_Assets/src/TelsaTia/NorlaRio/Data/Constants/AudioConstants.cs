/*
 * Shared audio ints: an endless-loop count of -1 and six group IDs from -1 to -6, each distinct.
 * INFINITE_LOOPS equals GROUP_SFX numerically.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class AudioConstants
    {
        #region Audio Constants

        public const int INFINITE_LOOPS = -1;

        public const int GROUP_VOICE = -3;
        public const int GROUP_MUSIC = -2;
        public const int GROUP_SFX = -1;
        public const int GROUP_CURRENT_BOOK_GAME_SFX = -4;
        public const int GROUP_CURRENT_BOOK_GAME_NARRATOR = -5;
        public const int GROUP_CURRENT_BOOK_GAME_BACKGROUND_MUSIC = -6;

        #endregion
    }
}
