/*
 * Builds a fixed catalog of store samples once, in the constructor, and serves it to callers. The
 * list holds four entries in insertion order. For each of two books there is a free one-page
 * sample, followed by a purchasable pack that passes a product ID as its last constructor
 * argument. SampleVO derives its starting ownership from that ID, so the free entries start Owned
 * and the packs start NotOwned. GetUserOwnedSamples filters on that state, while GetAllSamples
 * returns every entry.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Game;
using System.Collections.Generic;
using System.Linq;

namespace TelsaTia.NorlaRio.Sample.Data {
	/// <summary>
	/// Each construction builds four new SampleVO objects, so ownership changes made to one
	/// instance's entries are not seen through another instance.
	/// </summary>
	public class SampleManager {
		/// <summary>
		/// Only initSamples fills this list and nothing here removes entries, so the order stays as
		/// inserted.
		/// </summary>
		private readonly List<SampleVO> m_Samples;

		public SampleManager () {
			m_Samples = new List<SampleVO> ();
			// Must run after the list is created on the line above, because initSamples appends to
			// it.
			initSamples ();
		}

		/// <summary>
		/// Appends entries in display order. The free samples use the ten-argument SampleVO
		/// constructor, which leaves IAPProductID null, so they start Owned. Each pack passes a
		/// product ID as its final argument and starts NotOwned. A pack mixes image-target game
		/// activities with a frame-marker web-link activity that has an empty asset list, and it
		/// carries one printout per activity. Each printout pairs a primary marker asset key with a
		/// fallback key.
		/// </summary>
		private void initSamples () {
			// Each book reuses one colour pair for the banner and outline of both its free sample
			// and its pack, so the two cells for a book match.
			var oilCypress = ColorUtil.HexToColor32 ("0x0f658cFF");
			var oliveChartreuse = ColorUtil.HexToColor32 ("0x315b29FF");
			var richElectricBlue = ColorUtil.HexToColor32 ("0x004462FF");
			var darkGreen = ColorUtil.HexToColor32 ("0x0b3105FF");
			/*
             Olaf Wants a Birthday sample PAGE
             */
			m_Samples.Add (new SampleVO (
				oilCypress,
				richElectricBlue,
				"Olaf Wants a Birthday",
				"1 Digital Activity Sample Page",
				new ARActivityVO[] {
					new GameARActivityVO (
						TrackableType.ImageTarget,
						"MI_IB_Cytera_OlafRhymingBday_IAP_1_Sample",
						new List<string> () { "Game_OlafBday_Cover" },
						new List<string> () { "LibraryOlafBdayCoverAssets" },
						new ARHelpVO ("Take a picture with Olaf.")
					)
				},
				"Book_OlafBday_SampleBg",
				"BookAndSampleIcons_KUSpriteLookup.prefab",
				"OlafSampleIcon",
				"LibraryOlafBdayFreeSampleAssets",
				new SampleMarkerPrintoutVO[] {
					new SampleMarkerPrintoutVO ("OlafBDay_Sample1.bytes", "OlafBDay_Sample1_fallback.bytes"),
					new SampleMarkerPrintoutVO ("OlafBDay_Free_Coupon.bytes", "OlafBDay_Free_Coupon_fallback.bytes")
				})
			);

			// IAP
			m_Samples.Add (new SampleVO (
				oilCypress,
				richElectricBlue,
				"Olaf Wants a Birthday",
				"2 Digital Activity Pages",
				new ARActivityVO[] {
					new GameARActivityVO (TrackableType.ImageTarget,
						"MI_IB_Cytera_OlafRhymingBday_IAP_2",
						new List<string> () { "Game_OlafBday_SeekAndFind" },
						new List<string> () { "LibraryOlafBdaySeekAndFindAssets" },
						new ARHelpVO ("Tap items to hear a rhyme.")
					),
					new GameARActivityVO (
						TrackableType.ImageTarget,
						"MI_IB_Cytera_OlafRhymingBday_IAP_3",
						new List<string> () { "Game_OlafBday_ObjectRhyme" },
						new List<string> () { "LibraryOlafBdayObjectRhymeAssets", "LibraryOlafBdayObjectRhymeViewAssets" },
						new ARHelpVO ("Search for items that rhyme with Olaf's word.")
					),
					new WebLinkARActivityVO (
						TrackableType.FrameMarker,
						"MI_IB_Cytera_OlafRhymingBday_Coupon",
						new List<string> (),
						"CouponURL_OlafBDay")
				},
				"Book_OlafBday_SampleBg",
				"BookAndSampleIcons_KUSpriteLookup.prefab",
				"OlafMultiSampleIcon",
				"LibraryOlafBdayIAPSampleAssets",
				new SampleMarkerPrintoutVO[] {
					new SampleMarkerPrintoutVO ("OlafBDay_Sample2.bytes", "OlafBDay_Sample2_fallback.bytes"),
					new SampleMarkerPrintoutVO ("OlafBDay_Sample3.bytes", "OlafBDay_Sample3_fallback.bytes"),
					new SampleMarkerPrintoutVO ("OlafBDay_IAP_Coupon.bytes", "OlafBDay_IAP_Coupon_fallback.bytes")
				},
			"incredebooks.cytera.olafbirthday.activitypack")
			);

			/*
			Mickey and Donald's Rhyme Time sample PAGE
			*/
			m_Samples.Add (new SampleVO (
				oliveChartreuse,
				darkGreen,
				"Mickey and Donald's Rhyme Time",
				"1 Digital Activity Sample Page",
				new ARActivityVO[] {
					new GameARActivityVO (
						TrackableType.ImageTarget,
						"MI_IB_Cytera_MickeyRhymeTime_IAP_1_Sample",
						new List<string> { "Game_MickeyRhymeTime_Cover" },
						new List<string> { "LibraryMickeyRhymeTimeCoverAssets" },
						new ARHelpVO ("Take a picture with Mickey.")
					)
				},
				"Book_MickeyRhymeTime_SampleBg",
				"BookAndSampleIcons_KUSpriteLookup.prefab",
				"MickeySampleIcon",
				"LibraryMickeyRhymeTimeFreeSampleAssets",
				new SampleMarkerPrintoutVO[] {
					new SampleMarkerPrintoutVO ("MickeyRhymeTime_Sample1.bytes", "MickeyRhymeTime_Sample1_fallback.bytes"),
					new SampleMarkerPrintoutVO ("MickeyRhymeTime_Free_Coupon.bytes", "MickeyRhymeTime_Free_Coupon_fallback.bytes")
				}
			));

			// IAP
			m_Samples.Add (new SampleVO (
				oliveChartreuse,
				darkGreen,
				"Mickey and Donald's Rhyme Time",
				"2 Digital Activity Pages",
				new ARActivityVO[] {
					new GameARActivityVO (
						TrackableType.ImageTarget,
						"MI_IB_Cytera_MickeyRhymeTime_IAP_2",
						new List<string> { "Game_MickeyRhymeTime_SeekAndFind" },
						new List<string> { "LibraryMickeyRhymeTimeSeekAndFindAssets" },
						new ARHelpVO ("Tap on items to hear a rhyme.")
					),
					new GameARActivityVO (
						TrackableType.ImageTarget,
						"MI_IB_Cytera_MickeyRhymeTime_IAP_3",
						new List<string> { "Game_MickeyRhymeTime_WordRhyme" },
						new List<string> { "LibraryMickeyRhymeTimeWordRhymeAssets" },
						new ARHelpVO ("Tap the bubble that rhymes with Toodle's word.")
					),
					new WebLinkARActivityVO (
						TrackableType.FrameMarker,
						"MI_IB_Cytera_MickeyRhymeTime_Coupon",
						new List<string> (),
						"CouponURL_MickeyRhymeTime")
				},
				"Book_MickeyRhymeTime_SampleBg",
				"BookAndSampleIcons_KUSpriteLookup.prefab",
				"MickeyMultiSampleIcon",
				"LibraryMickeyRhymeTimeIAPSampleAssets",
				new SampleMarkerPrintoutVO[] {
					new SampleMarkerPrintoutVO ("MickeyRhymeTime_Sample2.bytes", "MickeyRhymeTime_Sample2_fallback.bytes"),
					new SampleMarkerPrintoutVO ("MickeyRhymeTime_Sample3.bytes", "MickeyRhymeTime_Sample3_fallback.bytes"),
					new SampleMarkerPrintoutVO ("MickeyRhymeTime_IAP_Coupon.bytes", "MickeyRhymeTime_IAP_Coupon_fallback.bytes")
				},
				"incredebooks.cytera.mickeydonaldrhymetime.activitypack"
			)
			);
		}

		public IEnumerable<SampleVO> GetUserOwnedSamples () {
			// Where runs lazily, when the result is enumerated rather than when this method
			// returns, so it reflects OwnershipState at that moment. With the initial data it
			// yields the two free samples until a pack's state becomes Owned.
			return m_Samples.Where (sample => sample.OwnershipState == SampleOwnershipState.Owned);
		}

		public IEnumerable<SampleVO> GetAllSamples () {
			// Returns the backing list itself, typed as IEnumerable, so callers get the same
			// SampleVO objects whose ownership state the cells display.
			return m_Samples;
		}

	}

}
