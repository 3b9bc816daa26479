/*
 * Drives the match game through an AppHarness: each test plays a book's Match page, taps cards by
 * name and checks both the screen text and the MatchableObject states. Matchables returns the
 * cards in the scene sorted by name, and Partner maps a card to the card holding the other word of
 * its RhymingPair. Together they let a test pick a right or a wrong pair for whatever words were
 * dealt. Because the order comes from the names, index 0 is the same card each time Matchables is
 * called within one deal.
 */
using System.Collections.Generic;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Game.Core.Match;
using UnityEngine;
using Xunit;

namespace NorlaRio.Tests
{
	public class MatchTests
	{
		/** A new user unlocks the book by its marker, plays it and points the camera at the Match page until its HUD is up. */
		private static string PlayMatchPage(AppHarness _app, string _book, string _page)
		{
			_app.UnlockAndPlay("Unlock_" + _book);
			_app.Run("track " + _page);
			return _app.Run("wait 3");
		}

		private static List<MatchableObject> Matchables()
		{
			// FindObjectsOfType gives no defined order, so the list is sorted by ordinal name;
			// tests that take index 0, or call Matchables more than once, rely on this to get the
			// same card.
			List<MatchableObject> matchables = new List<MatchableObject>(Object.FindObjectsOfType<MatchableObject>());
			matchables.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return matchables;
		}

		/** The object that holds the other word of _object's rhyming pair. */
		private static MatchableObject Partner(MatchableObject _object)
		{
			// Takes the first library pair that holds this card's word on either side; the next
			// line then picks the side that is not this card's word.
			RhymingPair pair = Object.FindObjectOfType<RhymingPairLibrary>().Data.Find(p => p.First == _object.Word || p.Second == _object.Word);
			AudioVisualWord other = pair.First == _object.Word ? pair.Second : pair.First;
			// Matches on the word, so the result is null if no card in the current deal holds the
			// other word; Partner rescans the scene on every call.
			return Matchables().Find(m => m.Word == other);
		}

		[Fact]
		public void MickeyRightPairBecomesMatchedAndRaisesAMatch()
		{
			using (AppHarness app = new AppHarness())
			{
				Assert.Contains("GAME_HUD: MickeyRhymeTimeMatchView\n  [Card1]\n  [Card2]", PlayMatchPage(app, "MickeyRhymeTime", "Game_MickeyRhymeTime_Match"));
				MatchableObject first = Matchables()[0];
				MatchableObject second = Partner(first);

				// The first tap flips the card and plays its word's sound.
				Assert.Contains("[Sound] " + first.Word.Key, app.Run("tap " + first.name));
				// A flipped card cannot be tapped again until the pair is resolved.
				Assert.Equal("'" + first.name + "' is not interactable\n", app.Run("tap " + first.name));
				string screen = app.Run("tap " + second.name);

				Assert.Equal(MatchableObjectState.Matched, first.CurrentState);
				Assert.Equal(MatchableObjectState.Matched, second.CurrentState);
				Assert.Contains("[" + second.name + "] (disabled)\n  <image: " + second.Word.Key + ">", screen);
				Assert.Contains("[Sound] SFX_Answer_Correct", screen);
				Assert.Contains("[Sound] VO_MickeyRhymeTime_Success_", screen);

				// Each match puts one flower in the basket's six slots.
				MatchableObject third = Matchables().Find(m => m.CurrentState == MatchableObjectState.Unflipped);
				app.Run("tap " + third.name);
				app.Run("tap " + Partner(third).name);
				// Reads as 1 for the basket's own Transform, 6 for its slots and 2 for the flowers
				// after two matches: the first pair and the third card's pair.
				Assert.Equal(1 + 6 + 2, Object.FindObjectOfType<MickeyRhymeTimeFlowerBasket>().GetComponentsInChildren<Transform>().Length);
			}
		}

		[Fact]
		public void OlafWrongPairTurnsBack()
		{
			using (AppHarness app = new AppHarness())
			{
				PlayMatchPage(app, "OlafRhymingBday", "Game_OlafBday_Match");
				MatchableObject first = Matchables()[0];
				// Partner is recomputed for each candidate; the first card by name that is neither
				// the first card nor its partner is taken.
				MatchableObject wrong = Matchables().Find(m => m != first && m != Partner(first));

				Assert.Contains("GAME_HUD: OlafRhymingBdayMatchView\n  [" + first.Word.Key + "]", app.Run("tap " + first.name));
				// A repeat tap on the flipped card plays nothing.
				Assert.DoesNotContain("[Sound]", app.Run("tap " + first.name));
				string screen = app.Run("tap " + wrong.name);

				Assert.Equal(MatchableObjectState.Unflipped, first.CurrentState);
				Assert.Equal(MatchableObjectState.Unflipped, wrong.CurrentState);
				Assert.Contains("[Sound] SFX_Answer_Incorrect", screen);
				Assert.Contains("[Sound] VO_OlafBday_Fail_", screen);
				// BOOK_HUD follows the game HUD line directly, so the word shown after the first
				// tap has been cleared.
				Assert.Contains("GAME_HUD: OlafRhymingBdayMatchView\nBOOK_HUD", screen);
				Assert.Contains("      " + first.name + "\n", screen);
			}
		}

		[Theory]
		[InlineData("MickeyRhymeTime", "Game_MickeyRhymeTime_Match")]
		[InlineData("OlafRhymingBday", "Game_OlafBday_Match")]
		public void MatchingAllPairsCompletesAndDealsANewSet(string _book, string _page)
		{
			using (AppHarness app = new AppHarness())
			{
				PlayMatchPage(app, _book, _page);
				List<AudioVisualWord> firstSet = Matchables().ConvertAll(m => m.Word);

				// Every tap is worked out before any is sent. Each loop pass removes one card and
				// its partner from left, so n pairs give 2n taps. All Partner lookups run while
				// the first deal is still in the scene.
				List<MatchableObject> left = Matchables();
				List<string> taps = new List<string>();
				while (left.Count > 0)
				{
					MatchableObject partner = Partner(left[0]);
					taps.Add("tap " + left[0].name);
					taps.Add("tap " + partner.name);
					left.Remove(partner);
					left.RemoveAt(0);
				}
				taps.ForEach(tap => app.Run(tap));
				// Gives the completed round time to finish and deal the next set.
				app.Run("wait 3");

				Assert.All(Matchables(), m => Assert.Equal(MatchableObjectState.Unflipped, m.CurrentState));
				// No card of the new set may repeat a word from the first set.
				Assert.All(Matchables(), m => Assert.DoesNotContain(m.Word, firstSet));
			}
		}
	}
}
