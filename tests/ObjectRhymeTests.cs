/*
 * Tests the object-rhyme game, in which the HUD asks for a word and the player taps the 3D object
 * that rhymes with it. Two fixed maps from HUD word to object name let a test find the right
 * object for whatever word the game asked for, and also pick a wrong one. Word reads the asked-for
 * word back from the screen text. The tests cover a right answer, a wrong answer and a page switch
 * before the HUD appears.
 */
using System.Collections.Generic;
using System.Linq;
using TelsaTia.NorlaRio.Game.Core.ObjectRhyme;
using UnityEngine;
using Xunit;

namespace NorlaRio.Tests
{
	public class ObjectRhymeTests
	{
		/** The character's word (shown on the HUD) to the 3D object that rhymes with it, as in the books' rhyming-pair libraries. */
		private static readonly Dictionary<string, string> s_Mickey = new Dictionary<string, string> { { "goat", "Boat" }, { "clock", "Sock" }, { "cake", "Rake" }, { "bee", "Tree" } };
		private static readonly Dictionary<string, string> s_Olaf = new Dictionary<string, string> { { "bake", "Cake" }, { "snow", "Bow" }, { "bed", "Sled" }, { "hat", "Cat" } };

		/** The word the HUD shows, else null. */
		private static string Word(string _screen, Dictionary<string, string> _pairs)
		{
			// A key counts only as a bracketed entry on its own line while a game HUD is shown, so
			// the word appearing elsewhere in the text, such as in a sound line, is not enough.
			return _pairs.Keys.FirstOrDefault(word => _screen.Contains("GAME_HUD: ") && _screen.Contains("  [" + word + "]\n"));
		}

		[Fact]
		public void TheRightObjectIsFoundAndTheNextWordCanBeAskedFor()
		{
			using (AppHarness app = new AppHarness())
			{
				// Walks the first-run path tap by tap: pick the book, play, confirm having it,
				// track its unlock marker, then dismiss the two notices that follow.
				app.Start();
				app.Run("tap Book_MickeyRhymeTime_BookList");
				app.Run("tap Play");
				app.Run("tap Yes");
				app.Run("track Unlock_MickeyRhymeTime");
				app.Run("tap OK");
				Assert.Contains("VIEW: ARView", app.Run("tap OK"));
				// Before the HUD is up, the tracked page shows the character with a GetWord button
				// under it.
				Assert.Contains("    Toodles\n      GetWord\n", app.Run("track Game_MickeyRhymeTime_ObjectRhyme"));
				Assert.Contains("GAME_HUD: MickeyRhymeTimeObjectRhymeView", app.Run("wait 1"));

				string screen = app.Run("tap GetWord");
				string word = Word(screen, s_Mickey);
				Assert.NotNull(word);
				Assert.Contains("[Sound] " + word + "\n", screen);
				// Once a word has been asked for, GetWord stays hidden until that word is found.
				Assert.DoesNotContain("GetWord", screen);
				Assert.Contains("[Sound] MickeyRhymeTime_ObjectRhyme_FirstTargetHelp_VO", screen);

				screen = app.Run("tap " + s_Mickey[word]);
				Assert.Contains("[Sound] SFX_Answer_Correct", screen);
				Assert.Contains("[Sound] VO_MickeyRhymeTime_Success_", screen);
				// After a correct find, the word leaves the HUD and GetWord comes back for the
				// next round.
				Assert.Null(Word(screen, s_Mickey));
				Assert.Contains("      GetWord\n", screen);

				string next = Word(app.Run("tap GetWord"), s_Mickey);
				Assert.NotNull(next);
				Assert.NotEqual(word, next);
			}
		}

		[Fact]
		public void AWrongObjectPlaysNotFoundAndLeavesTheWordStanding()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				app.Run("track Game_OlafBday_ObjectRhyme");
				app.Run("wait 1");
				string word = Word(app.Run("tap GetWord"), s_Olaf);
				// Takes the first object name that is not the answer to the current word.
				string wrong = s_Olaf.Values.First(item => item != s_Olaf[word]);

				string screen = app.Run("tap " + wrong);

				// Any tapped object first speaks its own name in lower case, and only then do the
				// fail sounds play.
				Assert.Contains("[Sound] " + wrong.ToLowerInvariant() + "\n", screen);
				Assert.Contains("[Sound] SFX_Answer_Incorrect", screen);
				Assert.Contains("[Sound] VO_OlafBday_Fail_", screen);
				// The asked-for word stays on the HUD, so the player can still find it.
				Assert.Equal(word, Word(screen, s_Olaf));
				Assert.DoesNotContain("GetWord", screen);
				Assert.Contains("[Sound] SFX_Answer_Correct", app.Run("tap " + s_Olaf[word]));
				Assert.NotNull(Object.FindObjectOfType<RhymableObject>().PlayFoundAnimation());
			}
		}

		[Fact]
		public void APageTrackedDuringTheIntroStopsTheGameBeforeItsHUDShows()
		{
			using (AppHarness app = new AppHarness())
			{
				app.UnlockAndPlay("Unlock_OlafRhymingBday");
				// Tracking the page starts only the intro; the HUD is not up yet.
				Assert.DoesNotContain("GAME_HUD", app.Run("track Game_OlafBday_ObjectRhyme"));

				// A different page is tracked while the intro is still running.
				app.Run("track Game_OlafBday_Cover");

				// The game must stop and its HUD must never come up, even after a wait longer than
				// the other tests need.
				Assert.DoesNotContain("ObjectRhymeView", app.Run("wait 3"));
			}
		}
	}
}
