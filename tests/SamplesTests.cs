/*
 * Tests the samples store. The tests cover the age gate in front of it, buying an activity pack
 * against the harness store, saving its printouts to a gallery folder, restoring purchases, and
 * playing only the pages of owned samples. GoogleIAB.TestPurchaseAnswer sets how a purchase ends;
 * the unpaid test leaves it unset and gets a purchase error. Ownership is read from the sample
 * manager's SampleVO and the purchase log through TransactionLocalStore, in several cases again
 * after app.Start restarts the app.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Altetia.IAP;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.IAP.Command;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.UI.Views;
using Xunit;

namespace NorlaRio.Tests
{
	public class SamplesTests
	{
		private const string OLAF_PACK = "incredebooks.cytera.olafbirthday.activitypack";

		private static string openStore(AppHarness _app, string _age)
		{
			_app.Run("tap Try Samples");
			_app.Run("tap Get More Samples");
			_app.Run("type AgeInput " + _age);
			return _app.Run("tap Submit");
		}

		private static SampleVO olafPack()
		{
			// First throws if no sample has this product ID.
			return AppContent.Instance.SAMPLE_MANAGER.GetAllSamples().First(s => s.IAPProductID == OLAF_PACK);
		}

		[Fact]
		public void AgeGatePassesAtThirteenAndBlocksUnderThirteen()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// An age of 13 opens the store and 12 blocks it. After one blocked answer, Get
				// More Samples shows the block at once without asking again.
				try
				{
					string store = openStore(app, "13");
					Assert.Contains("VIEW: SamplesStoreView", store);
					Assert.Contains("\"$0.99\"", store);

					app.Run("tap Close");
					string blocked = openStore(app, "12");
					Assert.Contains("Please ask a parent.", blocked);
					Assert.DoesNotContain("SamplesStoreView", blocked);
					app.Run("tap Close");
					Assert.Contains("Please ask a parent.", app.Run("tap Get More Samples"));
				}
				finally
				{
					// the block lasts until the process ends, as on a device
					typeof(AgeGateModal).GetField("IsAgeGateBlocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
				}
			}
		}

		[Fact]
		public void UnpaidPurchaseShowsTheErrorAndLeavesTheSampleNotOwned()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				openStore(app, "30");

				// The "#2" control is the paid pack: buying it saves the pack's printouts, while
				// the plain name saves the free sample's.
				string screen = app.Run("tap Olaf Wants a Birthday#2");

				Assert.Contains("\"Purchase Error\"", screen);
				Assert.Equal(SampleOwnershipState.NotOwned, olafPack().OwnershipState);
				Assert.DoesNotContain("SampleSavedModal", app.Run("tap OK"));
				List<IAPTransactionVO> logged;
				// Load returns true with a null list, meaning the store reads fine but holds no
				// transaction; no gallery folder is created either.
				Assert.True(TransactionLocalStore.Load(out logged));
				Assert.Null(logged);
				Assert.False(Directory.Exists(Path.Combine(AppHarness.DataPath, "Gallery")));
			}
		}

		[Fact]
		public void PurchaseIsOwnedLoggedSavesItsPrintoutsAndSurvivesARestart()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				openStore(app, "30");
				GoogleIAB.TestPurchaseAnswer = GoogleIAB.PurchaseAnswer.Purchased;

				string screen = app.Run("tap Olaf Wants a Birthday#2");

				// The message counts two activity pages, yet three files are saved, because the
				// pack's coupon is saved as well.
				Assert.Contains("\"Saved! 2 Digital Activity Pages have been saved to your photo album.\"", screen);
				Assert.Contains("\"Purchased\"", screen);
				Assert.Equal(SampleOwnershipState.Owned, olafPack().OwnershipState);
				List<IAPTransactionVO> logged;
				Assert.True(TransactionLocalStore.Load(out logged));
				Assert.Equal(IAPPurchaseTransactionStatus.Purchased, logged.Single(t => t.ID == OLAF_PACK).State);
				// File names are sorted so the comparison does not depend on directory order.
				string[] gallery = Directory.GetFiles(Path.Combine(AppHarness.DataPath, "Gallery")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
				Assert.Equal(new[] { "OlafBDay_IAP_Coupon", "OlafBDay_Sample2", "OlafBDay_Sample3" }, gallery);
				// The first saved file must begin with the PNG signature, so a real image was
				// written.
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Path.Combine(AppHarness.DataPath, "Gallery", gallery[0])).Take(4));
				Assert.Contains("MODAL: PrintInstructionsModal", app.Run("tap OK"));

				// After a restart, ownership comes back from saved state and the store still shows
				// the pack as purchased.
				app.Start();

				Assert.Equal(SampleOwnershipState.Owned, olafPack().OwnershipState);
				Assert.Contains("\"Purchased\"", openStore(app, "30"));
			}
		}

		[Fact]
		public void AFailedPrintoutSaveOffersRetryThatSavesThemAll()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				string gallery = Path.Combine(AppHarness.DataPath, "Gallery");
				// A plain file sits where the gallery folder must be created, so saving the
				// printouts fails.
				File.WriteAllText(gallery, "a file where the gallery folder goes");
				openStore(app, "30");

				string screen = app.Run("tap Olaf Wants a Birthday");
				Assert.Contains("\"There was a problem saving images to your photo album.", screen);
				Assert.DoesNotContain("SampleSavedModal", screen);

				// Removing the blocking file lets Retry create the folder and save both free
				// printouts.
				File.Delete(gallery);
				Assert.Contains("MODAL: SampleSavedModal", app.Run("tap Retry"));
				Assert.Equal(new[] { "OlafBDay_Free_Coupon", "OlafBDay_Sample1" }, Directory.GetFiles(gallery).Select(Path.GetFileName).OrderBy(n => n).ToArray());
			}
		}

		[Fact]
		public void RestorePurchasesMarksTheStoresPurchaseOwnedAgain()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				openStore(app, "30");
				GoogleIAB.TestPurchaseAnswer = GoogleIAB.PurchaseAnswer.Purchased;
				app.Run("tap Olaf Wants a Birthday#2");
				// With the local log and ownership cleared, the store's own record is the only
				// trace of the purchase left to restore.
				TransactionLocalStore.Clear();
				olafPack().OwnershipState = SampleOwnershipState.NotOwned;

				RestoreCyteraIAPPurchasesCommand restore = new RestoreCyteraIAPPurchasesCommand();
				restore.Start();
				// Gives the restore command time to finish before its result is read.
				app.Run("wait 1");

				Assert.True(restore.WasSuccessful);
				Assert.Equal(SampleOwnershipState.Owned, olafPack().OwnershipState);
				List<IAPTransactionVO> logged;
				Assert.True(TransactionLocalStore.Load(out logged));
				Assert.Equal(IAPPurchaseTransactionStatus.Purchased, logged.Single(t => t.ID == OLAF_PACK).State);
			}
		}

		[Fact]
		public void PlaySamplesStartsOnlyTheOwnedSamplesPages()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				app.Run("tap Try Samples");
				app.Run("tap Play Samples");
				Assert.Contains("VIEW: ARView", app.Run("tap OK"));

				// The free samples unlock both books' covers. A page of an unbought pack, or of a
				// book not owned, has no trackable.
				Assert.Contains("AR: Game_OlafBday_Cover (TRACKED)", app.Run("track Game_OlafBday_Cover"));
				Assert.Contains("AR: Game_MickeyRhymeTime_Cover (TRACKED)", app.Run("track Game_MickeyRhymeTime_Cover"));
				Assert.StartsWith("no trackable", app.Run("track Game_OlafBday_ObjectRhyme"));
				Assert.StartsWith("no trackable", app.Run("track Coupon_OlafBday_Coupon_1"));
			}
		}

		[Fact]
		public void APurchasedPacksCouponPageOpensItsLinkAfterTheLeaveTheAppNotice()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				openStore(app, "30");
				GoogleIAB.TestPurchaseAnswer = GoogleIAB.PurchaseAnswer.Purchased;
				app.Run("tap Olaf Wants a Birthday#2");
				// Dismisses the saved notice and the print instructions, then closes the store.
				app.Run("tap OK");
				app.Run("tap OK");
				app.Run("tap Close");
				app.Run("tap Try Samples");
				app.Run("tap Play Samples");
				Assert.Contains("VIEW: ARView", app.Run("tap OK"));

				// Tracking the bought pack's coupon page first asks to leave the app, and Continue
				// opens the coupon link in a web view.
				Assert.Contains("\"Leaving the App\"", app.Run("track Coupon_OlafBday_Coupon_1"));
				Assert.Contains("[WebView] http://incredebooks.example/coupons/olaf-wants-a-birthday", app.Run("tap Continue"));
			}
		}
	}
}
