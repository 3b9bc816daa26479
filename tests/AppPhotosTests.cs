using System.IO;
using System.Linq;
using System.Threading;
using TelsaTia.NorlaRio.AppPhotos;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.AppPhotos.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine;
using Xunit;

namespace NorlaRio.Tests
{
	/// <summary>
	/// Each test drives the app through its own AppHarness, reads the screen dump that Run returns,
	/// and checks the photo files on disk directly.
	/// </summary>
	public class AppPhotosTests
	{
		/// <summary>
		/// Taken photos live here as an image file and a thumbnail file. Photos that are moved out
		/// go to GALLERY.
		/// </summary>
		private static readonly string PHOTOS = Path.Combine(AppHarness.DataPath, "AppPhotos");
		private static readonly string GALLERY = Path.Combine(AppHarness.DataPath, "Gallery");

		/** First run: unlocks Olaf by its marker, plays it and tracks a page, so the book HUD is up. */
		private static void playOlaf(AppHarness _app)
		{
			_app.UnlockAndPlay("Unlock_OlafRhymingBday");
			_app.Run("track Game_OlafBday_Match");
		}

		private static AppPhotoVO[] photos()
		{
			return AppContent.Instance.APP_PHOTO_MANAGER.GetAllPhotos().ToArray();
		}

		private static bool hasFiles(AppPhotoVO _photo)
		{
			// Either file left behind makes this true, so a false result means both the image and
			// the thumbnail are gone.
			return File.Exists(Path.Combine(PHOTOS, _photo.Image.Path)) || File.Exists(Path.Combine(PHOTOS, _photo.Thumb.Path));
		}

		[Fact]
		public void PhotoTakenFromTheHUDIsSavedWithItsThumbnailAndListedAfterARestart()
		{
			using (AppHarness app = new AppHarness())
			{
				playOlaf(app);
				Assert.Contains("[Sound] Camera_Shutter_Click", app.Run("tap TakePhoto"));

				AppPhotoVO photo = Assert.Single(photos());
				// The thumbnail is a quarter of the photo on each side: 540 / 4 = 135 and 960 / 4
				// = 240.
				Assert.Equal(new[] { 540, 960, 135, 240 }, new[] { photo.Image.Width, photo.Image.Height, photo.Thumb.Width, photo.Thumb.Height });
				// The file holds raw RGB at 3 bytes a pixel: 540 * 960 * 3 = 1,555,200 bytes. Any
				// other encoding would change the length.
				Assert.Equal(540 * 960 * 3, new FileInfo(Path.Combine(PHOTOS, photo.Image.Path)).Length);
				Assert.Equal(135 * 240 * 3, new FileInfo(Path.Combine(PHOTOS, photo.Thumb.Path)).Length);

				// Starting again is the restart, so the list below has to come from what was
				// stored. The HUD then needs the book played and a page tracked again.
				app.Start();
				app.Run("tap Play");
				app.Run("track Game_OlafBday_Match");
				string list = app.Run("tap Photos");
				Assert.Contains("MODAL: AppPhotosModal\n  \"Photos\"\n  [Close]\n  [AppPhotosCell]\n  <image: 135x240>\n", list);
				string viewer = app.Run("tap AppPhotosCell");
				Assert.Contains("MODAL2: AppPhotoViewerModal\n  [Close]\n  <image: 540x960>\n  [Save]\n  [Delete]\n", viewer);
			}
		}

		[Fact]
		public void MovingCopiesPhotosToTheGalleryAndRemovesThemFromTheApp()
		{
			using (AppHarness app = new AppHarness())
			{
				playOlaf(app);
				for (int i = 0; i < 3; i++)
				{
					app.Run("tap TakePhoto");
				}
				// The checks below assume the first AppPhotosCell shows taken[0].
				AppPhotoVO[] taken = photos();
				app.Run("tap Photos");

				// one from the viewer
				app.Run("tap AppPhotosCell");
				Assert.Contains("\"Move Photo?\"", app.Run("tap Save"));
				// The saved confirmation appears under ERROR: in the dump. It must be dismissed
				// with OK before the list takes taps again.
				Assert.Contains("ERROR: AppPhotoSavedModal", app.Run("tap YES"));
				// The gallery file is named by the photo Id alone.
				Assert.True(File.Exists(Path.Combine(GALLERY, taken[0].Id)));
				Assert.False(hasFiles(taken[0]));
				Assert.Equal(2, photos().Length);

				// two by a hold, selected in edit mode
				app.Run("tap OK");
				// A 2.5 second hold enters edit mode, and Save stays disabled until a cell is
				// selected.
				Assert.Contains("[Save] (disabled)", app.Run("hold AppPhotosCell 2.5"));
				app.Run("tap AppPhotosCell");
				// "#2" names the second cell of that name.
				app.Run("tap AppPhotosCell#2");
				Assert.Contains("\"Move Photos?\"", app.Run("tap Save"));
				string screen = app.Run("tap OK");
				Assert.Contains("ERROR: AppPhotoSavedModal", screen);
				Assert.DoesNotContain("[AppPhotosCell]", screen);
				Assert.Empty(photos());
				// The gallery ends up holding exactly the three ids, in any order.
				Assert.Equal(taken.Select(p => p.Id).OrderBy(id => id), Directory.GetFiles(GALLERY).Select(Path.GetFileName).OrderBy(id => id));
				Assert.False(hasFiles(taken[1]) || hasFiles(taken[2]));
			}
		}

		[Fact]
		public void DeletingRemovesThePhotosFilesOnlyWhenConfirmed()
		{
			using (AppHarness app = new AppHarness())
			{
				playOlaf(app);
				app.Run("tap TakePhoto");
				app.Run("tap TakePhoto");
				AppPhotoVO[] taken = photos();
				app.Run("tap Photos");

				app.Run("tap AppPhotosCell");
				Assert.Contains("MODAL3: AppPhotoRemoveConfirmModal", app.Run("tap Delete"));
				// Cancel goes back to the viewer and keeps both photos.
				Assert.Contains("MODAL2: AppPhotoViewerModal", app.Run("tap Cancel"));
				Assert.Equal(2, photos().Length);
				app.Run("tap Delete");
				Assert.DoesNotContain("AppPhotoViewerModal", app.Run("tap OK"));
				Assert.False(hasFiles(taken[0]));
				Assert.True(hasFiles(taken[1]));

				app.Run("hold AppPhotosCell 2.5");
				app.Run("tap AppPhotosCell");
				app.Run("tap Delete");
				Assert.DoesNotContain("[AppPhotosCell]", app.Run("tap OK"));
				Assert.Empty(photos());
				Assert.False(hasFiles(taken[1]));
				// Deleting never creates the gallery folder.
				Assert.False(Directory.Exists(GALLERY));
			}
		}

		[Fact]
		public void TheFortyFirstPhotoIsRefusedWithTheLimitWarning()
		{
			using (AppHarness app = new AppHarness())
			{
				playOlaf(app);
				AppPhotoManager manager = AppContent.Instance.APP_PHOTO_MANAGER;
				// Fills the store to 40 through the manager, without the HUD or the shutter.
				for (int i = 0; i < 40; i++)
				{
					Thread.Sleep(2); // photo ids are the time to the millisecond
					Assert.Equal(AppPhotoManager.AddPhotoResult.Success, manager.AddPhoto(new Texture2D(4, 4, TextureFormat.RGB24, false), new Texture2D(2, 2, TextureFormat.RGB24, false)));
				}

				string screen = app.Run("tap TakePhoto");

				Assert.Contains("MODAL: AppPhotoLimitWarningModal\n  \"Photos Full\"", screen);
				Assert.DoesNotContain("Camera_Shutter_Click", screen);
				Assert.Equal(40, photos().Length);
				// Each photo has two files matching "*_*", so 40 * 2 = 80 shows the refused photo
				// wrote nothing.
				Assert.Equal(80, Directory.GetFiles(PHOTOS, "*_*").Length);
				Assert.DoesNotContain("AppPhotoLimitWarningModal", app.Run("tap OK"));
			}
		}

		[Fact]
		public void APhotoThatFailsOnAFullDiskShowsTheFullBadgeAndTheNextTakePhotoWarns()
		{
			using (AppHarness app = new AppHarness())
			{
				playOlaf(app);
				// a device without room: saving the photo into the manifest fails as on a full disk
				string manifest = Path.Combine(PHOTOS, "AppPhotoManifest.txt");
				// /dev/full rejects every write as out of space, so saving through this link
				// fails. This needs a Linux host that allows creating symbolic links.
				File.Delete(manifest);
				File.CreateSymbolicLink(manifest, "/dev/full");

				// The failed save stores no photo and puts the full badge on the Photos button.
				Assert.Contains("  [Photos]\n  <image: Photos_FullBadge>\n", app.Run("tap TakePhoto"));
				Assert.Empty(photos());

				// While the badge is up, the next TakePhoto shows the full-device error instead of
				// taking a photo.
				string screen = app.Run("tap TakePhoto");
				Assert.Contains("ERROR: ErrorModal\n  \"Photos Full\"\n  \"Your device is full. Please delete some photos or clear up some space on your device.\"", screen);
				Assert.DoesNotContain("Camera_Shutter_Click", screen);
			}
		}

		[Fact]
		public void InParentsModeTheViewerSharesThePhotoThroughAnAndroidIntent()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				AppContent.Instance.APP_PHOTO_MANAGER.AddPhoto(new Texture2D(8, 6, TextureFormat.RGB24, false), new Texture2D(4, 3, TextureFormat.RGB24, false));
				// Opens the modal directly in parents mode. RunUntilIdle lets it finish loading
				// before the first tap.
				AppContent.Instance.UI_MANAGER.Show<AppPhotosModal>("ViewAppPhotos.prefab", new AppPhotosModalInitData { IsInParentsMode = true });
				app.Session.RunUntilIdle();

				Assert.Contains("[Share]", app.Run("tap AppPhotosCell"));
				string screen = app.Run("tap Share");

				// The photo is written here as a jpg first, and the intent points at that file.
				string jpg = Path.Combine(AppHarness.DataPath, "cache", "tmpNativeShare.jpg");
				Assert.Contains("[Android] com.unity3d.player.UnityPlayerActivity.startActivity(Intent { act=android.intent.action.SEND typ=image/* android.intent.extra.STREAM=file://" + jpg + " })", screen);
				Assert.True(File.Exists(jpg));
			}
		}
	}
}
