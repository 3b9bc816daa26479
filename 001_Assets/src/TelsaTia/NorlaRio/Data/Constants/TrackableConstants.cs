/*
 * Holds names and IDs for tracking data sets and their trackables, grouped by book. Each book has
 * nine data sets: cover, four games, three IAP sample pages and a coupon. It also has trackable
 * names for the cover and for each game. Those trackable names equal the Game_ prefab names in
 * AssetConstants without .prefab, so Game_OlafBday_Match pairs with Game_OlafBday_Match.prefab. A
 * single unlock data set serves both books, each of which has its own unlock marker ID and
 * trackable name.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class TrackableConstants
    {
        #region UnlockBook Trackable Constants

        /// <summary>
        /// Both books' unlock trackables below belong to this one data set, whose name has a
        /// different form from the per-book data sets that follow.
        /// </summary>
        public const string DATA_SET_UNLOCK_BOOK = "IncredebooksCytera_UnlockBook";

        /// <summary>
        /// Marker IDs are plain ints, each paired by name with the trackable name on the next line.
        /// The four IDs in this class are 24, 35, 30 and 41, all different, so no ID stands for two
        /// trackables here.
        /// </summary>
        public const int MARKER_ID_UNLOCK_OLAF_RHYMING_BDAY = 24;
        public const string TRACKABLE_NAME_UNLOCK_OLAF_RHYMING_BDAY = "Unlock_OlafRhymingBday";
        /// <summary>
        /// Nothing in the code ties this int to the string after it. The pairing holds only by
        /// naming and position, so change both together.
        /// </summary>
        public const int MARKER_ID_UNLOCK_MICKEY_RHYME_TIME = 35;
        public const string TRACKABLE_NAME_UNLOCK_MICKEY_RHYME_TIME = "Unlock_MickeyRhymeTime";

        #endregion

        #region OlafRhymingBday Trackable Constants

        //SeekAndFind
        public const string DATA_SET_OLAF_RHYMING_BDAY_SEEK_AND_FIND = "MI_IB_Cytera_OlafRhymingBday_SeekAndFind";

        //Match
        public const string DATA_SET_OLAF_RHYMING_BDAY_MATCH = "MI_IB_Cytera_OlafRhymingBday_Match";

        //ObjectRhyme
        public const string DATA_SET_OLAF_RHYMING_BDAY_OBJECT_RHYME = "MI_IB_Cytera_OlafRhymingBday_ObjectRhyme";

        //WordRhyme
        public const string DATA_SET_OLAF_RHYMING_BDAY_WORD_RHYME = "MI_IB_Cytera_OlafRhymingBday_WordRhyme";

        //Cover
        public const string DATA_SET_OLAF_RHYMING_BDAY_COVER = "MI_IB_Cytera_OlafRhymingBday_Cover";

        //IAP 1 Sample
        public const string DATA_SET_OLAF_RHYMING_BDAY_IAP_1_SAMPLE = "MI_IB_Cytera_OlafRhymingBday_IAP_1_Sample";

        //IAP 2
        public const string DATA_SET_OLAF_RHYMING_BDAY_IAP_2 = "MI_IB_Cytera_OlafRhymingBday_IAP_2";

        //IAP 3
        public const string DATA_SET_OLAF_RHYMING_BDAY_IAP_3 = "MI_IB_Cytera_OlafRhymingBday_IAP_3";


        //SeekAndFind
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_SEEK_AND_FIND = "Game_OlafBday_SeekAndFind";

        //Match
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_MATCH = "Game_OlafBday_Match";
        
        //ObjectRhyme
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_OBJECT_RHYME = "Game_OlafBday_ObjectRhyme";
        
        //WordRhyme
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_WORD_RHYME = "Game_OlafBday_WordRhyme";
        
        //Cover
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_COVER = "Game_OlafBday_Cover";


        //Coupon
        public const string DATA_SET_OLAF_COUPON = "MI_IB_Cytera_OlafRhymingBday_Coupon";
        /// <summary>
        /// The coupon marker uses the same ID-plus-name form as the unlock markers, with the
        /// coupon's own data set on the line above.
        /// </summary>
        public const int MARKER_ID_COUPON_OLAF_RHYMING_BDAY = 30;
        /// <summary>
        /// The trackable name ends in _Coupon_1 while its data set name carries no number. Each
        /// book declares only this one coupon trackable.
        /// </summary>
        public const string TRACKABLE_NAME_OLAF_RHYMING_BDAY_COUPON_1 = "Coupon_OlafBday_Coupon_1";

        #endregion

        #region MickeyRhymeTime Trackable Constants

        //SeekAndFind
        public const string DATA_SET_MICKEY_RHYME_TIME_SEEK_AND_FIND = "MI_IB_Cytera_MickeyRhymeTime_SeekAndFind";

        //Match
        public const string DATA_SET_MICKEY_RHYME_TIME_MATCH = "MI_IB_Cytera_MickeyRhymeTime_Match";
        
        //ObjectRhyme
        public const string DATA_SET_MICKEY_RHYME_TIME_OBJECT_RHYME = "MI_IB_Cytera_MickeyRhymeTime_ObjectRhyme";

        //WordRhyme
        public const string DATA_SET_MICKEY_RHYME_TIME_WORD_RHYME = "MI_IB_Cytera_MickeyRhymeTime_WordRhyme";

        //Cover
        public const string DATA_SET_MICKEY_RHYME_TIME_COVER = "MI_IB_Cytera_MickeyRhymeTime_Cover";

        //IAP 1 Sample
        public const string DATA_SET_MICKEY_RHYME_TIME_IAP_1_SAMPLE = "MI_IB_Cytera_MickeyRhymeTime_IAP_1_Sample";
        
        //IAP 2
        public const string DATA_SET_MICKEY_RHYME_TIME_IAP_2 = "MI_IB_Cytera_MickeyRhymeTime_IAP_2";
        
        //IAP 3
        public const string DATA_SET_MICKEY_RHYME_TIME_IAP_3 = "MI_IB_Cytera_MickeyRhymeTime_IAP_3";
        

        //Match
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_MATCH = "Game_MickeyRhymeTime_Match";

        //ObjectRhyme
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_OBJECT_RHYME = "Game_MickeyRhymeTime_ObjectRhyme";

        //SeekAndFind
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_SEEK_AND_FIND = "Game_MickeyRhymeTime_SeekAndFind";

        //WordRhyme
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_WORD_RHYME = "Game_MickeyRhymeTime_WordRhyme";

        //Cover
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_COVER = "Game_MickeyRhymeTime_Cover";


        //Coupon
        public const string DATA_SET_MICKEY_COUPON = "MI_IB_Cytera_MickeyRhymeTime_Coupon";
        /// <summary>
        /// This coupon marker uses the same ID-and-name pairing as the other book's coupon. Its
        /// value, 41, differs from every other marker ID in the class.
        /// </summary>
        public const int MARKER_ID_COUPON_MICKEY_RHYME_TIME = 41;
        
        public const string TRACKABLE_NAME_MICKEY_RHYME_TIME_COUPON_1 = "Coupon_MickeyRhymeTime_Coupon_1";

        #endregion
    }
}
