/*
 * Tests unlocking a book by tracking its unlock marker. The tests check which book becomes owned
 * and that ownership survives restarts through an encrypted store file. They also check how the
 * book list shows selected and locked books, and that a marker tracked before the camera runs is
 * ignored. State reads a book's ownership from the book manager.
 */
using System.IO;
using System.Linq;
using Altetia.Security.Crypto;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using Xunit;

namespace NorlaRio.Tests
{
	public class UnlockTests
	{
		private static BookOwnershipState State(BookID _id)
		{
			return AppContent.Instance.BOOK_MANAGER.GetBookById(_id).OwnershipState;
		}

		[Fact]
		public void ScanningTheOlafUnlockMarkerOwnsOnlyOlafAcrossARestartAndStartsTheBook()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// Yes answers the activation modal and opens the unlock view.
				Assert.Contains("VIEW: UnlockBookView", app.Run("tap Yes"));

				string screen = app.Run("track Unlock_OlafRhymingBday");
				Assert.Contains("MODAL: UnlockBookConfirmedModal", screen);
				Assert.Contains("\"Olaf Wants a Birthday is unlocked!\"", screen);
				// Only the book whose marker was tracked becomes owned.
				Assert.Equal(BookOwnershipState.Owned, State(BookID.OLAF_BDAY_CYO));
				Assert.Equal(BookOwnershipState.NotOwned, State(BookID.MICKEY_RHYME_TIME));

				// StartBookCommand's first step for a new user: the portrait notice.
				Assert.Contains("\"This app is best viewed in portrait mode.\"", app.Run("tap OK"));

				// Ownership is read back from the store file after a restart.
				screen = app.Start();
				Assert.DoesNotContain("ActivateBookModal", screen);
				Assert.Equal(BookOwnershipState.Owned, State(BookID.OLAF_BDAY_CYO));
				Assert.Equal(BookOwnershipState.NotOwned, State(BookID.MICKEY_RHYME_TIME));
			}
		}

		[Fact]
		public void BookCellsGivenOtherBooksShowTheirLocks()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				Assert.Contains("[Book_OlafBDay_BookList] (disabled)\n  \"Selected\"\n  [Book_MickeyRhymeTime_BookList]\n  \"Locked\"", app.Run("tap Cancel"));

				// Sets the list's Data directly to the books in reverse order, and the screen
				// command then prints the cells again.
				UnityEngine.Object.FindObjectOfType<MainView>().BookList.Data = AppContent.Instance.BOOK_MANAGER.GetAllBooks().Reverse();

				// Each cell's labels follow its button: the now-first cell is both selected and
				// locked, while the owned book's cell shows neither.
				Assert.Contains("[Book_MickeyRhymeTime_BookList] (disabled)\n  \"Selected\"\n  \"Locked\"\n  [Book_OlafBDay_BookList]\n  [Parents]", app.Run("screen"));
			}
		}

		[Fact]
		public void PlayOnABookNotOwnedShowsTheActivateBookModal()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// No at the activation modal leads to the demo video notice; OK closes it and
				// leaves no modal.
				Assert.Contains("MODAL: PostDemoVideoModal", app.Run("tap No"));
				Assert.DoesNotContain("MODAL:", app.Run("tap OK"));

				string screen = app.Run("tap Play");
				Assert.Contains("MODAL: ActivateBookModal", screen);
				Assert.Contains("\"Do you have Olaf Wants a Birthday?\"", screen);
			}
		}

		[Fact]
		public void AStoreFileWrittenWithAnotherKeyDoesNotLoadAsOwned()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				app.Run("tap Yes");
				app.Run("track Unlock_OlafRhymingBday");
				// Re-encrypts the store file's plain bytes under a different key, so the restart
				// must not read the book as owned.
				string path = Path.Combine(AppHarness.DataPath, "BODataQ4BC79.dat");
				byte[] plain = AESHasher.Decrypt(AESHasher.GetHashKey("LOCAL_STORE_KEY_PLACEHOLDER"), File.ReadAllBytes(path));
				File.WriteAllBytes(path, AESHasher.Encrypt(AESHasher.GetHashKey("ANOTHER_KEY"), plain));

				app.Start();

				Assert.Equal(BookOwnershipState.NotOwned, State(BookID.OLAF_BDAY_CYO));
			}
		}

		[Fact]
		public void APageTrackedBeforeTheCameraRunsIsNotRememberedAndUnlocksWhenTrackedInTheUnlockView()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// Before Yes the camera is not running, so the marker has no trackable, and the
				// unlock view opened afterwards does not show it as tracked.
				Assert.StartsWith("no trackable", app.Run("track Unlock_OlafRhymingBday"));
				Assert.DoesNotContain("AR: Unlock_OlafRhymingBday", app.Run("tap Yes"));

				Assert.Contains("\"Olaf Wants a Birthday is unlocked!\"", app.Run("track Unlock_OlafRhymingBday"));
			}
		}
	}
}
