/*
 * Tests app start: the first-run main view and the activation modal, what a second start remembers
 * and reads from the cache, and the switch between samples and book display. It also covers how a
 * failed payload, offline mode and a minimum-version check each change the start. Failures are
 * made by changing the harness's content files or session before app.Start.
 */
using System.IO;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Data.Content;
using Xunit;

namespace NorlaRio.Tests
{
	public class StartupTests
	{
		[Fact]
		public void FirstStartShowsBothBooksUnderTheActivateBookModal()
		{
			using (AppHarness app = new AppHarness())
			{
				string screen = app.Start();

				Assert.Contains("VIEW: MainView", screen);
				// The selected book's cell is shown disabled; on a first start that is the first
				// book in the list.
				Assert.Contains("[Book_OlafBDay_BookList] (disabled)", screen);
				Assert.Contains("[Book_MickeyRhymeTime_BookList]", screen);
				Assert.Contains("<image: OlafBday_Title>", screen);
				Assert.Contains("MODAL: ActivateBookModal", screen);
				Assert.Equal("http://content-cdn.example", AppContent.Instance.CMS_DATA.Config.AssetBaseURL);
				Assert.Equal(2, AppContent.Instance.CMS_DATA.Books.Count);
			}
		}

		[Fact]
		public void SecondStartRemembersTheBookAndLoadsBundlesFromTheCache()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				Assert.Contains("LibraryMainViewAssets_SD_Android_1.unity3d 200", AppHarness.TakeServerLog());
				// Selecting the other book updates the title image at once.
				Assert.Contains("<image: MickeyRhymeTime_Title>", app.Run("tap Book_MickeyRhymeTime_BookList"));

				string screen = app.Start();

				// A second start skips the activation modal and keeps the last selected book in
				// player preferences. It fetches the payload again but no bundle.
				Assert.DoesNotContain("ActivateBookModal", screen);
				Assert.Contains("[Book_MickeyRhymeTime_BookList] (disabled)", screen);
				Assert.Contains("<image: MickeyRhymeTime_Title>", screen);
				Assert.Equal(BookID.MICKEY_RHYME_TIME, CyteraPlayerPreferences.LastBook);
				string requests = AppHarness.TakeServerLog();
				Assert.Contains("getPayload", requests);
				Assert.DoesNotContain(".unity3d", requests);
			}
		}

		[Fact]
		public void TrySamplesSwitchesTheDisplayUntilABookIsSelected()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();

				string samples = app.Run("tap Try Samples");
				// While samples are shown, Try Samples is a disabled "on" toggle and Play Samples
				// replaces Play.
				Assert.Contains("[Try Samples] (on) (disabled)", samples);
				Assert.Contains("[Play Samples]", samples);
				Assert.DoesNotContain("[Play]", samples);

				string book = app.Run("tap Book_OlafBDay_BookList");
				Assert.Contains("[Try Samples] (off)", book);
				Assert.Contains("[Play]", book);
				Assert.DoesNotContain("[Play Samples]", book);
			}
		}

		[Fact]
		public void FailedPayloadRequestOffersRetryThatCompletesThePreload()
		{
			using (AppHarness app = new AppHarness())
			{
				string payload = Path.Combine(AppHarness.ContentPath, "getPayload.json");
				// Moving the payload away makes the payload request fail. The finally block moves
				// it back even if Start throws, which also lets the Retry below succeed.
				File.Move(payload, payload + ".off");
				string screen;
				try
				{
					screen = app.Start();
				}
				finally
				{
					File.Move(payload + ".off", payload);
				}

				Assert.Contains("ERROR: ErrorModal", screen);
				Assert.Contains("\"Connection Error!\"", screen);
				Assert.DoesNotContain("MainView", screen);

				screen = app.Run("tap Retry");

				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("ErrorModal", screen);
			}
		}

		[Fact]
		public void OfflineStartUsesTheCachedPayloadOnceTheAppHasStartedOnline()
		{
			using (AppHarness app = new AppHarness())
			{
				// On a very first start nothing is cached, so offline gives no Go Offline choice.
				// After one online start, an offline start offers to continue with the cached
				// payload.
				app.Session.Offline = true;
				string screen = app.Start();
				Assert.Contains("\"Connection Error?\"", screen);
				Assert.DoesNotContain("[Go Offline]", screen);

				app.Session.Offline = false;
				app.Start();
				app.Session.Offline = true;
				screen = app.Start();
				Assert.Contains("\"Continue Offline?\"", screen);

				screen = app.Run("tap Go Offline");

				Assert.Contains("VIEW: MainView", screen);
				Assert.Equal("http://content-cdn.example", AppContent.Instance.CMS_DATA.Config.AssetBaseURL);
				// Going offline makes no payload request at all.
				Assert.DoesNotContain("getPayload", AppHarness.TakeServerLog());
			}
		}

		[Fact]
		public void BuildBelowTheMinimumVersionIsBlockedByUpdateRequired()
		{
			using (AppHarness app = new AppHarness())
			{
				// Raises the payload's minimum Android version so the running build falls below
				// it.
				string screen = app.StartWithPayloadChange("\"MinAppVersion_Android\": \"1.0.0\"", "\"MinAppVersion_Android\": \"1.1.0\"");

				Assert.Contains("\"Update Required\"", screen);
				screen = app.Run("tap Update");
				// Passing the screen as the message shows it if the check fails.
				Assert.True(screen.Contains("[OpenURL] http://store.example/"), screen);
				// The update screen stays, and the main view never appears.
				Assert.DoesNotContain("MainView", app.Run("wait 5"));
			}
		}
	}
}
