/*
 * Covers starting a book in the AR view and what follows. The tests check that its libraries are
 * downloaded and cached, that tracked pages start and replace games, and that leaving the AR view
 * while a game is starting leaves nothing behind. They also check how loading several books' page
 * trackables behaves. Most tests drive the app through AppHarness commands and read the screen
 * text. Some reach into the scene or call VuforiaUtil, EngineLoop and GameAudioController
 * directly, to reach states that the commands cannot time precisely.
 */
using System.Collections.Generic;
using System.Linq;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Vuforia;
using UnityEngine;
using Vuforia;
using Xunit;

namespace NorlaRio.Tests
{
	public class PlayBookTests
	{
		[Fact]
		public void PlayOnAnOwnedBookDownloadsItsLibrariesOnceAndReachesTheARView()
		{
			using (AppHarness app = new AppHarness())
			{
				string screen = app.UnlockAndPlay("Unlock_OlafRhymingBday");
				Assert.Contains("VIEW: ARView", screen);
				Assert.Contains("MODAL: ScanningInstructionsView", screen);
				// Taking the log here leaves the later check with only what the second Play
				// requests.
				string requests = AppHarness.TakeServerLog();
				Assert.Contains("LibraryOlafBdayCommonAssets_SD_Android_1.unity3d 200", requests);
				Assert.Contains("LibraryOlafBdayCoverAssets_SD_Android_1.unity3d 200", requests);

				Assert.Contains("VIEW: MainView", app.Run("tap Cancel"));
				Assert.Contains("VIEW: ARView", app.Run("tap Play"));
				// The second Play finds the libraries cached and requests no bundle.
				Assert.DoesNotContain(".unity3d", AppHarness.TakeServerLog());
			}
		}

		[Fact]
		public void TrackingTheCoverPagePlaysTheCoverGameWhichResetRestartsUntilAnotherPageIsTracked()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");

				string screen = app.Run("track Game_OlafBday_Cover");
				Assert.Contains("BOOK_HUD: OlafRhymingBdayHUDView", screen);
				Assert.Contains("AR: Game_OlafBday_Cover (TRACKED)\n  Game_OlafBday_Cover\n    Olaf", screen);
				Assert.Contains("[Sound] MUS_OlafBday_Cover", screen);
				Assert.Contains("[Sound] VO_OlafBday_Cover_Intro_1", screen);
				BaseGame game = Object.FindObjectOfType<BaseGame>();
				// The running game hangs under the tracked page's trackable in the hierarchy.
				Assert.Equal("Game_OlafBday_Cover", game.transform.parent.GetComponent<TrackableBehaviour>().TrackableName);
				Assert.Contains("[Sound] VO_OlafBday_Cover_Intro_2", app.Run("wait 4"));
				Assert.Contains("\"Take a picture with Olaf.\"", app.Run("tap Help"));
				app.Run("tap OK");
				Assert.Contains("[Sound] VO_OlafBday_Cover_Intro_1", app.Run("tap Reset"));
				// Reset destroys the old game and starts the intro again; Unity's overloaded ==
				// makes a destroyed object compare equal to null.
				Assert.True(game == null);
				// Keeps the restarted game, so tracking the next page can be shown to destroy it
				// as well.
				game = Object.FindObjectOfType<BaseGame>();

				screen = app.Run("track Game_OlafBday_Match");
				Assert.DoesNotContain("  Game_OlafBday_Cover\n", screen);
				Assert.True(game == null);
			}
		}

		[Fact]
		public void HomeDuringAGamesIntroLeavesTheARViewForTheMainView()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				app.Run("track Game_OlafBday_Match");

				string screen = app.Run("tap Home");

				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("ARView", screen);
				Assert.DoesNotContain("Game_OlafBday_Match", screen);
				// Going home also stops the camera.
				Assert.False(VuforiaStandIn.IsCameraRunning);
				// Waiting past the intro shows that the game's HUD does not come up later.
				Assert.DoesNotContain("GAME_HUD", app.Run("wait 4"));
			}
		}

		[Fact]
		public void ADragWithTheCameraLockedBeforeAnyPageIsTrackedDoesNothing()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				// With no page tracked, the camera is locked and then a drag is sent; the output
				// must contain no line starting with "! ".
				app.Run("wait 9");
				app.Run("tap CameraToggle");

				Assert.DoesNotContain("\n! ", app.Run("drag 0 20"));
			}
		}

		[Fact]
		public void TheARViewClearedWhileItsGamesHUDIsStillStartingLeavesNoGameHUD()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				app.Run("track Game_OlafBday_Match");
				// Runs at most 300 frames one at a time and stops at the first frame where a
				// MatchView exists, so the clear lands while the HUD is still starting.
				for (int i = 0; i < 300 && Object.FindObjectOfType<MatchView>() == null; i++)
				{
					EngineLoop.RunFrame();
				}

				// Clears the AR view directly, at a moment no harness command could hit.
				Object.FindObjectOfType<ARView>().ClearSelf();

				string screen = app.Run("wait 1");
				Assert.DoesNotContain("\n! ", screen);
				Assert.DoesNotContain("GAME_HUD", screen);
			}
		}

		[Fact]
		public void LoadingAndUnloadingAnotherBooksPagesLeavesTheFirstBooksPagesWithOneHandlerEach()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				ARActivityVO[] olaf = AppContent.Instance.BOOK_MANAGER.GetBookById(BookID.OLAF_BDAY_CYO).ARActivities;
				ARActivityVO[] mickey = AppContent.Instance.BOOK_MANAGER.GetBookById(BookID.MICKEY_RHYME_TIME).ARActivities;
				// Loads both books' activities and then unloads the second book's. Single throws
				// when there is not exactly one handler, so a handler added twice, or one lost in
				// the unload, fails the check.
				VuforiaUtil.LoadAndActivateActivities(olaf);
				VuforiaUtil.LoadAndActivateActivities(mickey);
				VuforiaUtil.DeactivateAndUnloadActivities(mickey);
				EngineLoop.RunFrame();

				TrackableBehaviour cover = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Single(b => b.TrackableName == "Game_OlafBday_Cover");
				// The cover's one handler must still point at the first book's own activity
				// object.
				Assert.Same(olaf[0], cover.GetComponents<SimpleTrackableEventHandler>().Single().ActivityData);
			}
		}

		[Fact]
		public void AGamesNarratorIntroRaisesItsCompletionAndMusicStartedAgainAfterAStopPlaysUntilTheNextStop()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// Two 1-second intro clips and a 60-second music clip: a 3-second wait outlasts
				// the intro but not the music.
				GameAudioController audio = new GameAudioController(new List<AudioClip> { new AudioClip("Intro_1", 1f), new AudioClip("Intro_2", 1f) });
				audio.BackgroundMusicClips = new List<AudioClip> { new AudioClip("Music", 60f) };
				bool introComplete = false;
				audio.OnNarratorIntroComplete += (sender, e) => introComplete = true;

				audio.PlayNarratorIntro();
				// Music is started, stopped and started again, and must end up playing.
				audio.PlayBackgroundMusic();
				audio.StopBackgroundMusic();
				audio.PlayBackgroundMusic();
				app.Run("wait 3");

				Assert.True(introComplete);
				Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.clip.name == "Music" && source.isPlaying);
				// Two stops in a row; a second later, no source is still playing the music clip.
				audio.StopBackgroundMusic();
				audio.StopBackgroundMusic();
				app.Run("wait 1");
				Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), source => source.clip.name == "Music" && source.isPlaying);
			}
		}
	}
}
