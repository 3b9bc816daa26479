/*
 * Plays whole-app scenarios through the harness's text commands and the screen text returned by
 * Start and Run. Before the action under test, TakeServerLog drains the server log so that the
 * next read holds only that action's requests. After a restart, screens are also checked for any
 * line starting with "! ".
 */
using System.IO;
using Xunit;

namespace NorlaRio.Tests
{
	public class LifeCycleTests
	{
		[Fact]
		public void PauseOverTwoHoursRestartsAndPreloadsAgainAShorterOneDoesNot()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				AppHarness.TakeServerLog();

				// The test expects pause 1 to keep the main view without fetching the payload, and
				// pause 3 to restart and fetch it.
				Assert.Contains("VIEW: MainView", app.Run("pause 1"));
				Assert.DoesNotContain("getPayload", AppHarness.TakeServerLog());

				string screen = app.Run("pause 3");

				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("\n! ", screen);
				Assert.Contains("getPayload", AppHarness.TakeServerLog());
			}
		}

		[Fact]
		public void BuildBelowTheRecommendedVersionCanSkipTheUpdate()
		{
			using (AppHarness app = new AppHarness())
			{
				// The payload is edited as the app starts so the recommended version is above the
				// build's, which must bring up the update prompt before the main view.
				string screen = app.StartWithPayloadChange("\"RecAppVersion_Android\": \"1.0.0\"", "\"RecAppVersion_Android\": \"1.0.0.2\"");

				Assert.Contains("\"Update Available\"", screen);
				Assert.DoesNotContain("MainView", screen);
				Assert.Contains("VIEW: MainView", app.Run("tap Skip"));
			}
		}

		[Fact]
		public void FailedBundleDownloadShowsTheConnectionErrorAndItsButtonRestarts()
		{
			using (AppHarness app = new AppHarness())
			{
				string bundle = Path.Combine(AppHarness.ContentPath, "bundles/1.0.0/Android/LibraryMainViewAssets_SD_Android_1.unity3d");
				// The bundle is hidden only while Start runs and is put back in finally, so
				// Restart can download it even if Start throws.
				File.Move(bundle, bundle + ".off");
				string screen;
				try
				{
					screen = app.Start();
				}
				finally
				{
					File.Move(bundle + ".off", bundle);
				}

				Assert.Contains("\"Connection Error!\"", screen);
				Assert.Contains("[Restart]", screen);
				AppHarness.TakeServerLog();

				screen = app.Run("tap Restart");

				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("ErrorModal", screen);
				Assert.Contains("getPayload", AppHarness.TakeServerLog());
			}
		}

		[Fact]
		public void CacheSaveFailureShowsOutOfSpaceAndRetrySavesTheBundle()
		{
			using (AppHarness app = new AppHarness())
			{
				// A device without room: writing the bundle to the cache fails as on a full disk.
				string cached = Path.Combine(AppHarness.DataPath, "LibraryMainViewAssets_SD_Android.unity3d");
				Directory.CreateDirectory(AppHarness.DataPath);
				File.CreateSymbolicLink(cached, "/dev/full");

				string screen = app.Start();

				Assert.Contains("\"Out of Space!\"", screen);
				// Removing the link lets Retry write a real file at the cache path.
				File.Delete(cached);

				screen = app.Run("tap Retry");

				Assert.Contains("VIEW: MainView", screen);
				Assert.True(File.Exists(cached));
			}
		}

		[Fact]
		public void APauseOverTwoHoursInTheARViewRestartsToTheMainViewWithOrWithoutATrackedPage()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");

				// the restart closes the scanning instructions, whose book HUD is still loading when the asset manager goes
				string screen = app.Run("pause 3");
				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("\n! ", screen);

				// The second round tracks a page before the long pause, covering the restart with
				// a tracked page.
				app.Run("tap Play");
				app.Run("track Game_OlafBday_Cover");
				screen = app.Run("pause 3");
				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("\n! ", screen);
			}
		}
	}
}
