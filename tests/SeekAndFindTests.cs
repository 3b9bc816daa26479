/*
 * Tests the seek-and-find game. Tapping a findable object plays a click, the object's rhyme audio
 * and a reaction, and shows the rhyme's couplets one after another with the rhyming words
 * highlighted. Timed waits step through the couplets and check that everything is cleared once the
 * rhyme ends. A second test taps another object while a rhyme is still playing.
 */
using Xunit;

namespace NorlaRio.Tests
{
	public class SeekAndFindTests
	{
		/** First run: unlocks the book by its marker, goes through the confirmed modal and the portrait notice into the AR view, tracks the page and waits out the intro. */
		private static string PlaySeekAndFind(AppHarness _app, string _unlock, string _page)
		{
			_app.UnlockAndPlay(_unlock);
			_app.Run("track " + _page);
			return _app.Run("wait 5");
		}

		[Fact]
		public void TapOnAFindableObjectPlaysAReactionAndItsRhymeWithTheDueLineHighlighted()
		{
			using (AppHarness app = new AppHarness())
			{
				Assert.Contains("GAME_HUD: OlafRhymingBdaySeekAndFindView", PlaySeekAndFind(app, "Unlock_OlafRhymingBday", "Game_OlafBday_SeekAndFind"));

				string screen = app.Run("tap Cake");
				// The click sound plays before the rhyme, and the reaction object appears under
				// the tapped object.
				Assert.Contains("[Sound] Findable_Object_Click\n[Sound] Rhyme_Cake\n", screen);
				Assert.Contains("    Cake\n      Candles\n", screen);
				Assert.Contains("\"A birthday cake with candles <color=#3366FF>bright</color>,\\nMake a wish with all your <color=#3366FF>might</color>!\"", screen);

				// After 1.5 seconds the second couplet replaces the first.
				screen = app.Run("wait 1.5");
				Assert.Contains("\"Sweet and frosty, pink and <color=#3366FF>white</color>,\\nLet's all have a tasty <color=#3366FF>bite</color>!\"", screen);
				Assert.DoesNotContain("candles <color", screen);

				// Three seconds later the reaction and all highlighted text are gone, and no "! "
				// line was printed.
				screen = app.Run("wait 3");
				Assert.DoesNotContain("Candles", screen);
				Assert.DoesNotContain("<color=", screen);
				Assert.DoesNotContain("\n! ", screen);
			}
		}

		[Fact]
		public void TapDuringARhymeCancelsTheReactionPlayingAndReadsTheNewRhyme()
		{
			using (AppHarness app = new AppHarness())
			{
				PlaySeekAndFind(app, "Unlock_MickeyRhymeTime", "Game_MickeyRhymeTime_SeekAndFind");
				Assert.Contains("    Toodles\n      Mouseketools\n", app.Run("tap Toodles"));

				// The new tap removes the first object's reaction and its couplet and reads the
				// new rhyme.
				string screen = app.Run("tap Pluto");

				Assert.DoesNotContain("Mouseketools", screen);
				Assert.DoesNotContain("Toodles, Toodles", screen);
				Assert.Contains("\"Pluto wags his happy <color=#FF3333>tail</color>,\\nHe found a stick beside a <color=#FF3333>pail</color>.\"", screen);
				Assert.Contains("[Sound] Rhyme_Pluto", screen);
			}
		}
	}
}
