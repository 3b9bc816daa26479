/*
 * Five game type keys, the book cover plus four games, each held as a PascalCase string.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{

    public static class GameTypeConstants
    {
		public const string COVER = "BookCover";
        public const string MATCH = "MatchGame";
        public const string OBJECT_RHYME = "ObjectRhymeGame";
        public const string SEEK_AND_FIND = "SeekAndFindGame";
        public const string WORD_RHYME = "WordRhymeGame";
    }
}
