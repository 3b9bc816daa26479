/*
 * Drives the rhyming-word game through the AppHarness text commands ("track", "wait", "tap") and
 * checks the printed screen that each command returns. The helpers read the view's current word
 * and the library's pairs from the live scene, so a book must be tracked before CurrentPair is
 * called.
 */
using System.Text.RegularExpressions;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Game.Core.WordRhyme;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using UnityEngine;
using Xunit;

namespace NorlaRio.Tests
{
	public class WordRhymeTests
	{
		/** First run: unlocks the book by its marker, plays it and tracks its WordRhyme page until the intro is over. */
		private static string TrackWordRhyme(AppHarness _app, string _unlockMarker, string _page)
		{
			_app.UnlockAndPlay(_unlockMarker);
			_app.Run("track " + _page);
			// The printout of this last wait is what callers check for HUD lines and bubbles.
			return _app.Run("wait 4");
		}

		/** The pair whose target word the HUD shows, from the game's word library. */
		private static AudioWordPair CurrentPair()
		{
			AudioWord word = Object.FindObjectOfType<WordRhymeView>().CurrentWord;
			// Pairs are matched on Target alone, so this is the pair whose target is the view's
			// current word.
			return Object.FindObjectOfType<WordRhymeLibrary>().Data.Find(pair => pair.Target == word);
		}

		/** The bubble showing that word in the printout ("Bubble2"). */
		private static string BubbleOf(string _screen, AudioWord _word)
		{
			// The regex captures "Bubble" plus one digit just before the quoted word, e.g. a line
			// with Bubble2 "cat" yields "Bubble2"; with no match the group value is an empty
			// string.
			return Regex.Match(_screen, "(Bubble\\d) \"" + _word.Text + "\"").Groups[1].Value;
		}

		[Fact]
		public void RightBubbleRaisesAMatchAndTheNextWordFollowsToodles()
		{
			using (AppHarness app = new AppHarness())
			{
				string screen = TrackWordRhyme(app, "Unlock_MickeyRhymeTime", "Game_MickeyRhymeTime_WordRhyme");
				Assert.Contains("GAME_HUD: MickeyRhymeTimeWordRhymeView", screen);
				Assert.Contains("      Toodles\n", screen);
				// No bubble appears until the continue button is tapped.
				Assert.DoesNotMatch("Bubble\\d", screen);

				// The bubbles turn about the vertical axis to face the camera.
				Transform bubbles = Object.FindObjectOfType<WordButton>().transform.parent, camera = AppContent.Instance.GAME_CAMERA_CONTROLLER.transform;
				AppContent.Instance.AR_CAMERA_CONTROLLER.transform.position = new Vector3(3f, 5f, 4f);
				app.Run("wait 1");
				Vector3 toCamera = camera.position - bubbles.position;
				// The angle is taken on the horizontal plane only, so the camera's height is
				// ignored; anything under one degree passes.
				Assert.True(Vector3.Angle(bubbles.forward, new Vector3(toCamera.x, 0f, toCamera.z)) < 1f);

				screen = app.Run("tap Toodles");
				AudioWordPair pair = CurrentPair();
				Assert.Contains("[" + pair.Target.Text + "]", screen);
				Assert.Contains("[Sound] " + pair.Target.Audio.name, screen);
				Assert.DoesNotContain("      Toodles\n", screen);

				screen = app.Run("tap " + BubbleOf(screen, pair.Match));
				Assert.Contains("[Sound] answer_correct", screen);
				Assert.Contains("[Sound] VO_MickeyRhymeTime_Success_", screen);
				Assert.DoesNotMatch("Bubble\\d", screen);
				Assert.Contains("      Toodles\n", screen);

				screen = app.Run("tap Toodles");
				AudioWordPair next = CurrentPair();
				// NotSame compares references, so the next round must use a different pair object.
				Assert.NotSame(pair, next);
				Assert.Contains("[" + next.Target.Text + "]", screen);
				Assert.NotEmpty(BubbleOf(screen, next.Match));
			}
		}

		[Fact]
		public void WrongBubbleRaisesNoMatchAndPopsOnItsThirdTap()
		{
			using (AppHarness app = new AppHarness())
			{
				TrackWordRhyme(app, "Unlock_OlafRhymingBday", "Game_OlafBday_WordRhyme");
				string screen = app.Run("wait 5");
				AudioWordPair pair = CurrentPair();
				string wrong = BubbleOf(screen, pair.Wrong[0]);

				for (int tap = 1; tap <= 3; tap++)
				{
					screen = app.Run("tap " + wrong);
					Assert.Contains("[Sound] answer_incorrect", screen);
					Assert.Contains("[Sound] VO_OlafBday_Fail_", screen);
					Assert.DoesNotContain("answer_correct", screen);
					Assert.Contains("[" + pair.Target.Text + "]", screen);
					// Taps one and two leave the wrong bubble in the printout; tap three removes
					// it and plays the pop sound.
					Assert.Equal(tap < 3, screen.Contains(wrong + " \""));
					Assert.Equal(tap == 3, screen.Contains("[Sound] bubble_pop"));
				}
				// Once the bubble is gone, the harness returns only this message instead of a
				// screen.
				Assert.Equal("no '" + wrong + "' on screen\n", app.Run("tap " + wrong));

				// Olaf's game has no continue button: the next word comes by itself.
				app.Run("tap " + BubbleOf(screen, pair.Match));
				app.Run("wait 5");
				Assert.NotSame(pair, CurrentPair());
			}
		}
	}
}
