/*
 * Builds a fixed catalogue of book descriptions in the constructor and serves lookups by BookID.
 * initBooks fills a set of shared local variables for one book, builds that book's array of AR
 * activities and hands everything to addBook, then reuses the same locals for the next book.
 * Nothing is added or removed after construction, so the dictionary is read-only in practice.
 */
using System.Collections.Generic;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Game;

namespace TelsaTia.NorlaRio.Book
{
	public class BookManager
	{
		private readonly Dictionary<BookID, BookVO> m_Books;
		
		public BookManager()
		{
			m_Books = new Dictionary<BookID, BookVO>();
			initBooks();
		}
		
		private void initBooks()
		{
			// These locals are shared by every book block, so each block must assign all of them
			// before its addBook call or it will carry over the previous book's value.
			BookID id;
			string name;
			string gameHUDPrefabName;
			string unlockLibrary;
			string unlockFunction;
			string iconLookup;
			string iconKey;
			ARActivityVO[] activities;

			//////////////////////////////////////
			id = BookID.OLAF_BDAY_CYO;
			name = "Olaf Wants a Birthday";
			gameHUDPrefabName = "ViewOlafRhymingBdayHUD.prefab";
			unlockLibrary = "LibraryOlafBdayCommonAssets";
			unlockFunction = "Unlock_OlafRhymingBday";
			iconLookup = "BookAndSampleIcons_KUSpriteLookup.prefab";
			iconKey = "OlafBookIcon";
			// Each activity takes a marker-pack trackable, an identifier string, two string lists
			// and an ARHelpVO with its help text.
			activities = new ARActivityVO[]
			{
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_OlafRhymingBday_Cover",
					new List<string>{ "Game_OlafBday_Cover" },
					new List<string>{ "LibraryOlafBdayCoverAssets" },
					new ARHelpVO("Take a picture with Olaf.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_OlafRhymingBday_Match",
					new List<string>{ "Game_OlafBday_Match" },
					new List<string>
					{
						"LibraryOlafBdayMatchAssets",
						"LibraryOlafBdayMatchViewAssets"
					},
					new ARHelpVO("Tap on presents to match rhyming words.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_OlafRhymingBday_ObjectRhyme",
					new List<string>{ "Game_OlafBday_ObjectRhyme" },
					new List<string>
					{
						"LibraryOlafBdayObjectRhymeAssets",
						"LibraryOlafBdayObjectRhymeViewAssets"
					},
					new ARHelpVO("Search for items that rhyme with Olaf's word.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_OlafRhymingBday_SeekAndFind",
					new List<string>{ "Game_OlafBday_SeekAndFind" },
					new List<string>{ "LibraryOlafBdaySeekAndFindAssets" },
					new ARHelpVO("Tap items to hear a rhyme.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_OlafRhymingBday_WordRhyme",
					new List<string>{ "Game_OlafBday_WordRhyme" },
					new List<string>{ "LibraryOlafBdayWordRhymeAssets" },
					new ARHelpVO("Tap the word that rhymes with Olaf's word.")
				)
			};
			// The last two arguments are written inline rather than through the shared locals, so
			// each addBook call must supply its own.
			addBook(new BookVO(
				id, 
				name, 
				gameHUDPrefabName, 
				unlockLibrary, 
				unlockFunction, 
				iconLookup,
				iconKey,
				activities, 
				"MainView_Feature_Book_OlafBday_KUSpriteLookup.prefab",
				"Book_OlafBDay_BookList"
			));


			//////////////////////////////////////
			id = BookID.MICKEY_RHYME_TIME;
			name = "Mickey and Donald's Rhyme Time";
			gameHUDPrefabName = "ViewMickeyRhymeTimeHUD.prefab";
			unlockLibrary = "LibraryMickeyRhymeTimeCommonAssets";
			unlockFunction = "Unlock_MickeyRhymeTime";
			iconLookup = "BookAndSampleIcons_KUSpriteLookup.prefab";
			iconKey = "MickeyBookIcon";
			activities = new ARActivityVO[]
			{
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_MickeyRhymeTime_Cover",
					new List<string>{ "Game_MickeyRhymeTime_Cover" },
					new List<string>{ "LibraryMickeyRhymeTimeCoverAssets" },
					new ARHelpVO("Take a picture with Mickey.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_MickeyRhymeTime_Match",
					new List<string>{ "Game_MickeyRhymeTime_Match" },
					new List<string>
					{
						"LibraryMickeyRhymeTimeMatchAssets",
						"LibraryMickeyRhymeTimeMatchViewAssets" 
					},
					new ARHelpVO("Tap the two cards with items that rhyme.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_MickeyRhymeTime_ObjectRhyme",
					new List<string>{ "Game_MickeyRhymeTime_ObjectRhyme" },
					new List<string>
					{
						"LibraryMickeyRhymeTimeObjectRhymeAssets",
						"LibraryMickeyRhymeTimeObjectRhymeViewAssets"
					},
					new ARHelpVO("Find the item that rhymes with Toodle's word.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_MickeyRhymeTime_SeekAndFind",
					new List<string>{ "Game_MickeyRhymeTime_SeekAndFind" },
					new List<string>{ "LibraryMickeyRhymeTimeSeekAndFindAssets" },
					new ARHelpVO("Tap on items to hear a rhyme.")
				),
				new GameARActivityVO
				(
					TrackableType.MARKER_PACK,
					"MI_IB_Cytera_MickeyRhymeTime_WordRhyme",
					new List<string>{ "Game_MickeyRhymeTime_WordRhyme" },
					new List<string>{ "LibraryMickeyRhymeTimeWordRhymeAssets" },
					new ARHelpVO("Tap the bubble that rhymes with Toodle's word.")
				)
			};
			addBook(new BookVO(
				id, 
				name, 
				gameHUDPrefabName, 
				unlockLibrary, 
				unlockFunction, 
				iconLookup,
				iconKey,
				activities, 
				"MainView_Feature_Book_MickeyRhymeTime_KUSpriteLookup.prefab",
				"Book_MickeyRhymeTime_BookList"
			));
		}
		
		private void addBook(BookVO vo)
		{
			// Dictionary.Add throws ArgumentException on a repeated ID, so a duplicate book makes
			// the constructor fail.
			m_Books.Add(vo.ID, vo);
		}
		
		public BookVO GetBookById(BookID _bookId)
		{
			// Returns null for an ID that has no entry instead of throwing.
			return m_Books.ContainsKey(_bookId) ? m_Books[_bookId] : null;
		}
		
		public ICollection<BookVO> GetAllBooks()
		{
			// Returns the dictionary's live value collection, which rejects Add and Remove through
			// ICollection. Dictionary does not promise any order, so callers should not rely on
			// getting the books back in the order initBooks added them.
			return m_Books.Values;
		}
		
	}
}
