/*
 * Exercises the parents area, reached by tapping Parents and passing the age gate with an adult
 * age. The tests cover deleting one book's data, muting sound, opening saved photos and restoring
 * purchases. Each one checks both the screen text and the app's managers. isCached checks for a
 * bundle file named after its library in the harness data folder, so it reflects what is on disk,
 * not what is loaded.
 */
using System.IO;
using System.Linq;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Data;
using UnityEngine;
using Xunit;

namespace NorlaRio.Tests
{
	public class ParentsTests
	{
		private static string openParents(AppHarness _app)
		{
			_app.Run("tap Parents");
			_app.Run("type AgeInput 30");
			return _app.Run("tap Submit");
		}

		private static bool isCached(string _library)
		{
			return File.Exists(Path.Combine(AppHarness.DataPath, _library + "_SD_Android.unity3d"));
		}

		[Fact]
		public void DeletingABooksDataRemovesItsCachedBundlesAndTheyDownloadAgainOnPlay()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				// Cancel leaves the AR view, so the parents menu can be opened from the main view.
				app.Run("tap Cancel");
				openParents(app);

				Assert.Contains("<image: OlafBookIcon>\n  \"Olaf Wants a Birthday\"\n  [Delete]", app.Run("tap Manage Book Data"));
				Assert.Contains("\"Delete the data of Olaf Wants a Birthday?\"", app.Run("tap Delete"));
				// Cancelling the confirmation must leave the book's bundles on disk.
				app.Run("tap Cancel");
				Assert.True(isCached("LibraryOlafBdayMatchAssets"));

				app.Run("tap Delete");
				string screen = app.Run("tap OK");

				Assert.DoesNotContain("Olaf Wants a Birthday", screen);
				// Deleting a book removes its page libraries but keeps the common library cached.
				Assert.False(isCached("LibraryOlafBdayMatchAssets"));
				Assert.False(isCached("LibraryOlafBdayCoverAssets"));
				Assert.True(isCached("LibraryOlafBdayCommonAssets"));
				app.Run("tap Close");
				app.Run("tap Close");
				// Reading the log here drops earlier requests, so the later check sees only what
				// Play fetches.
				AppHarness.TakeServerLog();
				Assert.Contains("VIEW: ARView", app.Run("tap Play"));
				// Play downloads the deleted library again, gets a 200 and caches it.
				Assert.Contains("LibraryOlafBdayMatchAssets_SD_Android_1.unity3d 200", AppHarness.TakeServerLog());
				Assert.True(isCached("LibraryOlafBdayMatchAssets"));
			}
		}

		[Fact]
		public void MutePersistsAcrossARestart()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				Assert.Contains("[Sound] (on)", openParents(app));

				Assert.Contains("[Sound] (off)", app.Run("tap Sound"));
				Assert.True(AppContent.Instance.AUDIO_MANAGER.IsMuted);

				// The mute setting must be read back after a restart, both by the audio manager
				// and by the parents screen.
				app.Start();
				Assert.True(AppContent.Instance.AUDIO_MANAGER.IsMuted);
				Assert.Contains("[Sound] (off)", openParents(app));
			}
		}

		[Fact]
		public void PhotosOpenInParentsModeWhereTheViewerOffersSharing()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// Adds one photo, given as two textures of different sizes, directly through the
				// photo manager so the Photos list has a cell to open.
				AppContent.Instance.APP_PHOTO_MANAGER.AddPhoto(new Texture2D(8, 6, TextureFormat.RGB24, false), new Texture2D(4, 3, TextureFormat.RGB24, false));
				openParents(app);

				Assert.Contains("MODAL: AppPhotosModal", app.Run("tap Photos"));
				Assert.Contains("[Share]", app.Run("tap AppPhotosCell"));
			}
		}

		[Fact]
		public void RestorePurchasesAgainstTheUnpaidStoreOwnsNothing()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				openParents(app);

				string screen = app.Run("tap Restore Purchases");

				// Restore queries the store's inventory. With nothing bought in this session, no
				// spinner remains a second later and no purchasable sample becomes owned.
				Assert.Contains("[GoogleIAB] queryInventory", screen);
				Assert.DoesNotContain("SpinnerLoaderView", app.Run("wait 1"));
				Assert.All(AppContent.Instance.SAMPLE_MANAGER.GetAllSamples().Where(s => s.IsPurchasable),
					s => Assert.Equal(SampleOwnershipState.NotOwned, s.OwnershipState));
			}
		}
	}
}
