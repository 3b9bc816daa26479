/*
 * Holds the string keys for loadable asset groups and for the files inside them, so every caller
 * shares one spelling of each name. Names without an extension name a group. Names ending in
 * .prefab, .wav or .bytes name a single file. Each file constant sits just after the group it is
 * laid out under, but nothing in the code links a file to its group, so that pairing rests only on
 * order and naming. Two books get parallel blocks of ten groups each, built from the same stems
 * with a different book prefix.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class AssetConstants
    {
        #region Library Constants

        /// <summary>
        /// Most group values are Library, then a view or content stem, then Assets, spelled in
        /// CamelCase to match the identifier: LIBRARY_ACTIVATE_BOOK_VIEW_ASSETS holds
        /// LibraryActivateBookViewAssets.
        /// </summary>
        public const string LIBRARY_ACTIVATE_BOOK_VIEW_ASSETS = "LibraryActivateBookViewAssets";
        /// <summary>
        /// Sprite lookup files end in _KUSpriteLookup.prefab, and the part before that suffix
        /// usually repeats the stem of the group above, here ActivateBookView.
        /// </summary>
        public const string ACTIVATE_BOOK_VIEW_KUSPRITE_LOOKUP_PREFAB = "ActivateBookView_KUSpriteLookup.prefab";

        public const string LIBRARY_ADD_BOOKS_ANYTIME_VIEW_ASSETS = "LibraryAddBooksAnytimeViewAssets";
        public const string ADD_BOOKS_ANYTIME_VIEW_KUSPRITE_LOOKUP_PREFAB = "AddBooksAnytimeView_KUSpriteLookup.prefab";

        public const string LIBRARY_APP_PHOTOS_VIEW_ASSETS = "LibraryAppPhotosViewAssets"; 
        public const string APP_PHOTOS_VIEW_KUSPRITE_LOOKUP_PREFAB = "AppPhotosView_KUSpriteLookup.prefab";

        public const string LIBRARY_ARHELP_VIEW_ASSETS = "LibraryARHelpViewAssets";
        /// <summary>
        /// The file stem here is ARHelpViewUI, not the group's ARHelpView stem. Lookup file names
        /// therefore cannot always be built by adding the suffix to the group stem, and each must
        /// be kept exactly as written.
        /// </summary>
        public const string ARHELP_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "ARHelpViewUI_KUSpriteLookup.prefab";

        public const string LIBRARY_BOOK_AND_SAMPLE_ICONS_ASSETS = "LibraryBookAndSampleIconsAssets";
        public const string BOOK_AND_SAMPLE_ICONS_KUSPRITE_LOOKUP_PREFAB = "BookAndSampleIcons_KUSpriteLookup.prefab";

        /// <summary>
        /// This value ends in HUDView rather than Assets, so adding or stripping an Assets ending
        /// cannot produce it.
        /// </summary>
        public const string LIBRARY_BOOK_HUDVIEW = "LibraryBookHUDView";

        /// <summary>
        /// This is the only .wav name in the class. It stands in its own block, with no group
        /// constant directly above it.
        /// </summary>
        public const string CAMERA_SHUTTER_CLICK_WAV = "Camera_Shutter_Click.wav";

        public const string LIBRARY_LOADER_VIEW_ASSETS = "LibraryLoaderViewAssets";
        public const string LOADER_VIEW_KUSPRITE_LOOKUP_PREFAB = "LoaderView_KUSpriteLookup.prefab";

        public const string LIBRARY_MAIN_VIEW_ASSETS = "LibraryMainViewAssets";
        /// <summary>
        /// The main view group lists three lookups: one featured-book lookup per book, then the
        /// general MainView lookup.
        /// </summary>
        public const string MAIN_VIEW_FEATURE_BOOK_MICKEY_RHYME_TIME_KUSPRITE_LOOKUP_PREFAB = "MainView_Feature_Book_MickeyRhymeTime_KUSpriteLookup.prefab";
        public const string MAIN_VIEW_FEATURE_BOOK_OLAF_BDAY_KUSPRITE_LOOKUP_PREFAB = "MainView_Feature_Book_OlafBday_KUSpriteLookup.prefab";
        public const string MAIN_VIEW_KUSPRITE_LOOKUP_PREFAB = "MainView_KUSpriteLookup.prefab";

        /// <summary>
        /// Each book's ten groups use the same stems in the same order: CommonAssets, CoverAssets,
        /// FreeSampleAssets, IAPSampleAssets, MatchAssets, MatchViewAssets, ObjectRhymeAssets,
        /// ObjectRhymeViewAssets, SeekAndFindAssets and WordRhymeAssets. The second book's block
        /// repeats this one with its own prefix.
        /// </summary>
        public const string LIBRARY_MICKEY_RHYME_TIME_COMMON_ASSETS = "LibraryMickeyRhymeTimeCommonAssets";
        /// <summary>
        /// In both books, the common group, the cover group and each game group carry one
        /// AudioLibrary prefab. The two view groups carry only a sprite lookup, and the sample
        /// groups carry only .bytes files.
        /// </summary>
        public const string MICKEY_RHYME_TIME_COMMON_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeCommonAudioLibrary.prefab";
        public const string MICKEY_RHYME_TIME_COMMON_UI_KUSPRITE_LOOKUP_PREFAB = "MickeyRhymeTimeCommonUI_KUSpriteLookup.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_COVER_ASSETS = "LibraryMickeyRhymeTimeCoverAssets";
        /// <summary>
        /// Without .prefab, this name equals the cover trackable name in TrackableConstants,
        /// Game_MickeyRhymeTime_Cover. The same equality holds for all ten Game_ prefabs across
        /// both books, so renaming either side means the two strings no longer match.
        /// </summary>
        public const string GAME_MICKEY_RHYME_TIME_COVER_PREFAB = "Game_MickeyRhymeTime_Cover.prefab";
        public const string MICKEY_RHYME_TIME_COVER_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeCoverAudioLibrary.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_FREE_SAMPLE_ASSETS = "LibraryMickeyRhymeTimeFreeSampleAssets";
        /// <summary>
        /// Every .bytes name here has a sibling that adds _fallback before the extension. The free
        /// group holds a coupon and Sample1, so two files with their fallbacks give four constants.
        /// </summary>
        public const string MICKEY_RHYME_TIME_FREE_COUPON_BYTES = "MickeyRhymeTime_Free_Coupon.bytes";
        public const string MICKEY_RHYME_TIME_FREE_COUPON_FALLBACK_BYTES = "MickeyRhymeTime_Free_Coupon_fallback.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE1_BYTES = "MickeyRhymeTime_Sample1.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE1_FALLBACK_BYTES = "MickeyRhymeTime_Sample1_fallback.bytes";

        /// <summary>
        /// This group mirrors the free group, with an IAP coupon and samples 2 and 3 in place of
        /// sample 1. Three files, each with a fallback, give six .bytes names.
        /// </summary>
        public const string LIBRARY_MICKEY_RHYME_TIME_IAPSAMPLE_ASSETS = "LibraryMickeyRhymeTimeIAPSampleAssets";
        public const string MICKEY_RHYME_TIME_IAP_COUPON_BYTES = "MickeyRhymeTime_IAP_Coupon.bytes";
        public const string MICKEY_RHYME_TIME_IAP_COUPON_FALLBACK_BYTES = "MickeyRhymeTime_IAP_Coupon_fallback.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE2_BYTES = "MickeyRhymeTime_Sample2.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE2_FALLBACK_BYTES = "MickeyRhymeTime_Sample2_fallback.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE3_BYTES = "MickeyRhymeTime_Sample3.bytes";
        public const string MICKEY_RHYME_TIME_SAMPLE3_FALLBACK_BYTES = "MickeyRhymeTime_Sample3_fallback.bytes";

        /// <summary>
        /// This match group holds three files: the game prefab, its AudioLibrary and a
        /// RhymingPairAssets prefab. Both object rhyme groups hold the same three kinds.
        /// </summary>
        public const string LIBRARY_MICKEY_RHYME_TIME_MATCH_ASSETS = "LibraryMickeyRhymeTimeMatchAssets";
        public const string GAME_MICKEY_RHYME_TIME_MATCH_PREFAB = "Game_MickeyRhymeTime_Match.prefab";
        public const string MICKEY_RHYME_TIME_MATCH_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeMatchAudioLibrary.prefab";
        public const string MICKEY_RHYME_TIME_MATCH_RHYMING_PAIR_ASSETS_PREFAB = "MickeyRhymeTimeMatchRhymingPairAssets.prefab";

        /// <summary>
        /// The match and object rhyme view groups each hold exactly one sprite lookup. Seek and
        /// find and word rhyme have no view group in either book.
        /// </summary>
        public const string LIBRARY_MICKEY_RHYME_TIME_MATCH_VIEW_ASSETS = "LibraryMickeyRhymeTimeMatchViewAssets";
        public const string MICKEY_RHYME_TIME_MATCH_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "MickeyRhymeTimeMatchViewUI_KUSpriteLookup.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_OBJECT_RHYME_ASSETS = "LibraryMickeyRhymeTimeObjectRhymeAssets";
        public const string GAME_MICKEY_RHYME_TIME_OBJECT_RHYME_PREFAB = "Game_MickeyRhymeTime_ObjectRhyme.prefab";
        public const string MICKEY_RHYME_TIME_OBJECT_RHYME_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeObjectRhymeAudioLibrary.prefab";
        public const string MICKEY_RHYME_TIME_OBJECT_RHYME_RHYMING_PAIR_ASSETS_PREFAB = "MickeyRhymeTimeObjectRhymeRhymingPairAssets.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_OBJECT_RHYME_VIEW_ASSETS = "LibraryMickeyRhymeTimeObjectRhymeViewAssets";
        /// <summary>
        /// This file stem reads ObjectRhymeMatchViewUI, while the other book's object rhyme lookup
        /// reads ObjectRhymeViewUI. The two are not built from one pattern, so each must be kept
        /// exactly as written.
        /// </summary>
        public const string MICKEY_RHYME_TIME_OBJECT_RHYME_MATCH_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "MickeyRhymeTimeObjectRhymeMatchViewUI_KUSpriteLookup.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_SEEK_AND_FIND_ASSETS = "LibraryMickeyRhymeTimeSeekAndFindAssets";
        public const string GAME_MICKEY_RHYME_TIME_SEEK_AND_FIND_PREFAB = "Game_MickeyRhymeTime_SeekAndFind.prefab";
        public const string MICKEY_RHYME_TIME_SEEK_AND_FIND_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeSeekAndFindAudioLibrary.prefab";
        /// <summary>
        /// Seek and find groups carry four files: the game prefab, its AudioLibrary,
        /// FindableObjectAssets and ReadAlongAssets.
        /// </summary>
        public const string MICKEY_RHYME_TIME_SEEK_AND_FIND_FINDABLE_OBJECT_ASSETS_PREFAB = "MickeyRhymeTimeSeekAndFindFindableObjectAssets.prefab";
        public const string MICKEY_RHYME_TIME_SEEK_AND_FIND_READ_ALONG_ASSETS_PREFAB = "MickeyRhymeTimeSeekAndFindReadAlongAssets.prefab";

        public const string LIBRARY_MICKEY_RHYME_TIME_WORD_RHYME_ASSETS = "LibraryMickeyRhymeTimeWordRhymeAssets";
        public const string GAME_MICKEY_RHYME_TIME_WORD_RHYME_PREFAB = "Game_MickeyRhymeTime_WordRhyme.prefab";
        public const string MICKEY_RHYME_TIME_WORD_RHYME_AUDIO_LIBRARY_PREFAB = "MickeyRhymeTimeWordRhymeAudioLibrary.prefab";
        /// <summary>
        /// Word rhyme groups carry a DataLibrary prefab in the place where match and object rhyme
        /// groups carry RhymingPairAssets.
        /// </summary>
        public const string MICKEY_RHYME_TIME_WORD_RHYME_DATA_LIBRARY_PREFAB = "MickeyRhymeTimeWordRhymeDataLibrary.prefab";

        public const string LIBRARY_OLAF_BDAY_COMMON_ASSETS = "LibraryOlafBdayCommonAssets";
        public const string OLAF_BDAY_COMMON_AUDIO_LIBRARY_PREFAB = "OlafBdayCommonAudioLibrary.prefab";
        public const string OLAF_BDAY_COMMON_UI_KUSPRITE_LOOKUP_PREFAB = "OlafBdayCommonUI_KUSpriteLookup.prefab";

        public const string LIBRARY_OLAF_BDAY_COVER_ASSETS = "LibraryOlafBdayCoverAssets";
        public const string GAME_OLAF_BDAY_COVER_PREFAB = "Game_OlafBday_Cover.prefab";
        public const string OLAF_BDAY_COVER_AUDIO_LIBRARY_PREFAB = "OlafBdayCoverAudioLibrary.prefab";

        public const string LIBRARY_OLAF_BDAY_FREE_SAMPLE_ASSETS = "LibraryOlafBdayFreeSampleAssets";
        /// <summary>
        /// This book's .bytes file names spell BDay with a capital D, while its group and prefab
        /// names use Bday. The two forms differ under exact string comparison, so keep each
        /// spelling as written.
        /// </summary>
        public const string OLAF_BDAY_FREE_COUPON_BYTES = "OlafBDay_Free_Coupon.bytes";
        public const string OLAF_BDAY_FREE_COUPON_FALLBACK_BYTES = "OlafBDay_Free_Coupon_fallback.bytes";
        public const string OLAF_BDAY_SAMPLE1_BYTES = "OlafBDay_Sample1.bytes";
        public const string OLAF_BDAY_SAMPLE1_FALLBACK_BYTES = "OlafBDay_Sample1_fallback.bytes";

        public const string LIBRARY_OLAF_BDAY_IAPSAMPLE_ASSETS = "LibraryOlafBdayIAPSampleAssets";
        public const string OLAF_BDAY_IAP_COUPON_BYTES = "OlafBDay_IAP_Coupon.bytes";
        public const string OLAF_BDAY_IAP_COUPON_FALLBACK_BYTES = "OlafBDay_IAP_Coupon_fallback.bytes";
        public const string OLAF_BDAY_SAMPLE2_BYTES = "OlafBDay_Sample2.bytes";
        public const string OLAF_BDAY_SAMPLE2_FALLBACK_BYTES = "OlafBDay_Sample2_fallback.bytes";
        public const string OLAF_BDAY_SAMPLE3_BYTES = "OlafBDay_Sample3.bytes";
        public const string OLAF_BDAY_SAMPLE3_FALLBACK_BYTES = "OlafBDay_Sample3_fallback.bytes";

        public const string LIBRARY_OLAF_BDAY_MATCH_ASSETS = "LibraryOlafBdayMatchAssets";
        public const string GAME_OLAF_BDAY_MATCH_PREFAB = "Game_OlafBday_Match.prefab";
        /// <summary>
        /// Six numbered gift prefabs, Gift_0 through Gift_5, appear only in this book's match
        /// group. Their names carry no book prefix, unlike every other game file in the class.
        /// </summary>
        public const string GIFT_0_PREFAB = "Gift_0.prefab";
        public const string GIFT_1_PREFAB = "Gift_1.prefab";
        public const string GIFT_2_PREFAB = "Gift_2.prefab";
        public const string GIFT_3_PREFAB = "Gift_3.prefab";
        public const string GIFT_4_PREFAB = "Gift_4.prefab";
        public const string GIFT_5_PREFAB = "Gift_5.prefab";
        public const string OLAF_BDAY_MATCH_AUDIO_LIBRARY_PREFAB = "OlafBdayMatchAudioLibrary.prefab";
        public const string OLAF_BDAY_MATCH_RHYMING_PAIR_ASSETS_PREFAB = "OlafBdayMatchRhymingPairAssets.prefab";

        public const string LIBRARY_OLAF_BDAY_MATCH_VIEW_ASSETS = "LibraryOlafBdayMatchViewAssets";
        public const string OLAF_BDAY_MATCH_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "OlafBdayMatchViewUI_KUSpriteLookup.prefab";
        /// <summary>
        /// A new group starts here even though no blank line separates it from the match view
        /// lookup above.
        /// </summary>
        public const string LIBRARY_OLAF_BDAY_OBJECT_RHYME_ASSETS = "LibraryOlafBdayObjectRhymeAssets";
        public const string GAME_OLAF_BDAY_OBJECT_RHYME_PREFAB = "Game_OlafBday_ObjectRhyme.prefab";
        public const string OLAF_BDAY_OBJECT_RHYME_AUDIO_LIBRARY_PREFAB = "OlafBdayObjectRhymeAudioLibrary.prefab";
        public const string OLAF_BDAY_OBJECT_RHYME_RHYMING_PAIR_ASSETS_PREFAB = "OlafBdayObjectRhymeRhymingPairAssets.prefab";

        public const string LIBRARY_OLAF_BDAY_OBJECT_RHYME_VIEW_ASSETS = "LibraryOlafBdayObjectRhymeViewAssets";
        public const string OLAF_BDAY_OBJECT_RHYME_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "OlafBdayObjectRhymeViewUI_KUSpriteLookup.prefab";

        public const string LIBRARY_OLAF_BDAY_SEEK_AND_FIND_ASSETS = "LibraryOlafBdaySeekAndFindAssets";
        public const string GAME_OLAF_BDAY_SEEK_AND_FIND_PREFAB = "Game_OlafBday_SeekAndFind.prefab";
        public const string OLAF_BDAY_SEEK_AND_FIND_AUDIO_LIBRARY_PREFAB = "OlafBdaySeekAndFindAudioLibrary.prefab";
        public const string OLAF_BDAY_SEEK_AND_FIND_FINDABLE_OBJECT_ASSETS_PREFAB = "OlafBdaySeekAndFindFindableObjectAssets.prefab";
        public const string OLAF_BDAY_SEEK_AND_FIND_READ_ALONG_ASSETS_PREFAB = "OlafBdaySeekAndFindReadAlongAssets.prefab";

        public const string LIBRARY_OLAF_BDAY_WORD_RHYME_ASSETS = "LibraryOlafBdayWordRhymeAssets";
        public const string GAME_OLAF_BDAY_WORD_RHYME_PREFAB = "Game_OlafBday_WordRhyme.prefab";
        public const string OLAF_BDAY_WORD_RHYME_AUDIO_LIBRARY_PREFAB = "OlafBdayWordRhymeAudioLibrary.prefab";
        public const string OLAF_BDAY_WORD_RHYME_DATA_LIBRARY_PREFAB = "OlafBdayWordRhymeDataLibrary.prefab";

        /// <summary>
        /// The parents and print instructions groups each hold a single lookup whose stem repeats
        /// the group's view name.
        /// </summary>
        public const string LIBRARY_PARENTS_VIEW_ASSETS = "LibraryParentsViewAssets";
        public const string PARENTS_VIEW_KUSPRITE_LOOKUP_PREFAB = "ParentsView_KUSpriteLookup.prefab";

        public const string LIBRARY_PRINT_INSTRUCTIONS_VIEW_ASSETS = "LibraryPrintInstructionsViewAssets";
        public const string PRINT_INSTRUCTIONS_VIEW_KUSPRITE_LOOKUP_PREFAB = "PrintInstructionsView_KUSpriteLookup.prefab";

        /// <summary>
        /// This group value ends in Prefabs rather than Assets. The block below it lists
        /// ViewXxx.prefab names instead of sprite lookups.
        /// </summary>
        public const string LIBRARY_PROCESSED_PREFABS = "LibraryProcessedPrefabs";

        /// <summary>
        /// Each view constant is VIEW_ plus the file stem in upper snake case, so
        /// ViewActivateBook.prefab becomes VIEW_ACTIVATE_BOOK_PREFAB.
        /// </summary>
        public const string VIEW_ACTIVATE_BOOK_PREFAB = "ViewActivateBook.prefab";
        public const string VIEW_ADD_BOOKS_ANYTIME_PREFAB = "ViewAddBooksAnytime.prefab";
        public const string VIEW_AGE_GATE_PREFAB = "ViewAgeGate.prefab";
        public const string VIEW_APP_PHOTO_LIMIT_WARNING_PREFAB = "ViewAppPhotoLimitWarning.prefab";
        public const string VIEW_APP_PHOTO_REMOVE_CONFIRM_PREFAB = "ViewAppPhotoRemoveConfirm.prefab";
        public const string VIEW_APP_PHOTOS_PREFAB = "ViewAppPhotos.prefab";
        public const string VIEW_APP_PHOTO_SAVED_PREFAB = "ViewAppPhotoSaved.prefab";
        public const string VIEW_APP_PHOTO_VIEWER_PREFAB = "ViewAppPhotoViewer.prefab";
        public const string VIEW_AR_PREFAB = "ViewAR.prefab";
        public const string VIEW_ARHELP_PREFAB = "ViewARHelp.prefab";
        public const string VIEW_BOOK_DATA_HELP_PREFAB = "ViewBookDataHelp.prefab";
        public const string VIEW_DEBUG_PREFAB = "ViewDebug.prefab";
        public const string VIEW_DELETE_BOOK_DATA_CONFIRM_PREFAB = "ViewDeleteBookDataConfirm.prefab";
        public const string VIEW_DEMO_VIDEO_PREFAB = "ViewDemoVideo.prefab";
        public const string VIEW_ERROR_PREFAB = "ViewError.prefab"; 
        /// <summary>
        /// Each book has one view prefab for each of its four games: match, object rhyme, seek and
        /// find, and word rhyme. No view prefab is listed for the cover.
        /// </summary>
        public const string VIEW_GAME_MICKEY_RHYME_TIME_MATCH_PREFAB = "ViewGameMickeyRhymeTimeMatch.prefab";
        public const string VIEW_GAME_MICKEY_RHYME_TIME_OBJECT_RHYME_PREFAB = "ViewGameMickeyRhymeTimeObjectRhyme.prefab";
        public const string VIEW_GAME_MICKEY_RHYME_TIME_SEEK_AND_FIND_PREFAB = "ViewGameMickeyRhymeTimeSeekAndFind.prefab";
        public const string VIEW_GAME_MICKEY_RHYME_TIME_WORD_RHYME_PREFAB = "ViewGameMickeyRhymeTimeWordRhyme.prefab";
        public const string VIEW_GAME_OLAF_BDAY_MATCH_PREFAB = "ViewGameOlafBdayMatch.prefab";
        public const string VIEW_GAME_OLAF_BDAY_OBJECT_RHYME_PREFAB = "ViewGameOlafBdayObjectRhyme.prefab";
        public const string VIEW_GAME_OLAF_BDAY_SEEK_AND_FIND_PREFAB = "ViewGameOlafBdaySeekAndFind.prefab";
        public const string VIEW_GAME_OLAF_BDAY_WORD_RHYME_PREFAB = "ViewGameOlafBdayWordRhyme.prefab";
        public const string VIEW_LOADER_PREFAB = "ViewLoader.prefab";
        public const string VIEW_MAIN_PREFAB = "ViewMain.prefab";
        public const string VIEW_MANAGE_BOOK_DATA_PREFAB = "ViewManageBookData.prefab";
        /// <summary>
        /// The two HUD prefabs name the books in a different form from the Game_ prefabs,
        /// OlafRhymingBday against OlafBday. This is the same form the per-book tracking data sets
        /// use.
        /// </summary>
        public const string VIEW_MICKEY_RHYME_TIME_HUD_PREFAB = "ViewMickeyRhymeTimeHUD.prefab";
        public const string VIEW_OLAF_RHYMING_BDAY_HUD_PREFAB = "ViewOlafRhymingBdayHUD.prefab";
        public const string VIEW_PARENTS_PREFAB = "ViewParents.prefab";
        public const string VIEW_POST_DEMO_VIDEO_PREFAB = "ViewPostDemoVideo.prefab";
        public const string VIEW_PRELOADER_PREFAB = "ViewPreloader.prefab";
        public const string VIEW_PRINT_INSTRUCTIONS_PREFAB = "ViewPrintInstructions.prefab";
        public const string VIEW_SAMPLE_SAVED_PREFAB = "ViewSampleSaved.prefab";
        /// <summary>
        /// The view prefab says SampleStore, while the group further down says SamplesStore.
        /// Neither string is built from the other.
        /// </summary>
        public const string VIEW_SAMPLE_STORE_PREFAB = "ViewSampleStore.prefab";
        public const string VIEW_SCANNING_INSTRUCTIONS_PREFAB = "ViewScanningInstructions.prefab";
        public const string VIEW_SPINNER_LOADER_PREFAB = "ViewSpinnerLoader.prefab";
        public const string VIEW_UNLOCK_BOOK_PREFAB = "ViewUnlockBook.prefab";
        public const string VIEW_UNLOCK_BOOK_CONFIRMED_PREFAB = "ViewUnlockBookConfirmed.prefab";

        /// <summary>
        /// This group holds lookups for two separate views, the saved-sample view and the store
        /// view.
        /// </summary>
        public const string LIBRARY_SAMPLES_STORE_VIEW_ASSETS = "LibrarySamplesStoreViewAssets";
        public const string SAMPLE_SAVED_VIEW_KUSPRITE_LOOKUP_PREFAB = "SampleSavedView_KUSpriteLookup.prefab";
        public const string SAMPLES_STORE_VIEW_KUSPRITE_LOOKUP_PREFAB = "SamplesStoreView_KUSpriteLookup.prefab";

        public const string LIBRARY_SCANNING_INSTRUCTIONS_ASSETS = "LibraryScanningInstructionsAssets";
        public const string SCANNING_INSTRUCTIONS_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "ScanningInstructionsViewUI_KUSpriteLookup.prefab";

        public const string LIBRARY_SHELL_COMMON_ASSETS = "LibraryShellCommonAssets";
        /// <summary>
        /// The file stem, UICommon, does not repeat the group's ShellCommon stem, unlike most
        /// lookups above.
        /// </summary>
        public const string UICOMMON_KUSPRITE_LOOKUP_PREFAB = "UICommon_KUSpriteLookup.prefab";

        public const string LIBRARY_SKETCH_BG_ASSETS = "LibrarySketchBgAssets";
        public const string SKETCH_BG_KUSPRITE_LOOKUP_PREFAB = "SketchBg_KUSpriteLookup.prefab";

        public const string LIBRARY_UNLOCK_BOOK_VIEW_ASSETS = "LibraryUnlockBookViewAssets";
        public const string UNLOCK_BOOK_VIEW_UI_KUSPRITE_LOOKUP_PREFAB = "UnlockBookViewUI_KUSpriteLookup.prefab";

        #endregion
    }
}
