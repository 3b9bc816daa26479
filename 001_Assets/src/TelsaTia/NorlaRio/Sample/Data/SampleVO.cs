/*
 * Describes one store sample: display colours, text, AR activities, icon and background asset
 * keys, printable markers and an optional in-app product ID. Whether the sample can be bought is
 * derived from that ID. The same check sets the starting ownership state when the object is built.
 */
using TelsaTia.NorlaRio.Game;
using UnityEngine;

namespace TelsaTia.NorlaRio.Sample.Data {
	public class SampleVO {

		public string IconAtlas;
		public string IconSprite;
		public string MarkerImagesLibrary;
		public SampleMarkerPrintoutVO[] MarkerImages;
		public string[] FallbackImages;

		/// <summary>
		/// Starts from setDefaultOwnershipState; SampleCell re-reads it every frame to refresh its
		/// price banner.
		/// </summary>
		public SampleOwnershipState OwnershipState;

		/// <summary>
		/// Forwards with a null product ID, so IsPurchasable is false and the sample starts Owned.
		/// </summary>
		public SampleVO (
			Color storeBannerColor,
			Color storeOutlineColor,
			string title,
			string description,
			ARActivityVO[] arActivities,
			string storeBgAssetKey,
			string iconAtlas,
			string iconSprite,
			string markerImagesLibrary,
			SampleMarkerPrintoutVO[] markerImages
		) : this (storeBannerColor, storeOutlineColor, title, description, arActivities, storeBgAssetKey, iconAtlas, iconSprite, markerImagesLibrary, markerImages, null) {
		}
		
		public SampleVO (
			Color storeBannerColor,
			Color storeOutlineColor,
			string title,
			string description,
			ARActivityVO[] arActivities,
			string storeBgAssetKey,
			string iconAtlas,
			string iconSprite,
			string markerImagesLibrary,
			SampleMarkerPrintoutVO[] markerImages,
			string IAPProductID
		) {
				StoreBannerColor = storeBannerColor;
				StoreOutlineColor = storeOutlineColor;
			Title = title;
			Description = description;
			ARActivities = arActivities;
			StoreBgAssetKey = storeBgAssetKey;
			IconAtlas = iconAtlas;
			IconSprite = iconSprite;
			MarkerImagesLibrary = markerImagesLibrary;
			MarkerImages = markerImages;

			this.IAPProductID = IAPProductID;
			// Must follow the IAPProductID assignment, because the default state is derived from
			// it.
			setDefaultOwnershipState ();
		}

		public Color StoreOutlineColor { get; set; }
		public Color StoreBannerColor { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string StoreBgAssetKey { get; set; }
		public ARActivityVO[] ARActivities { get; set; }
		public string IAPProductID { get; set; }
		public bool IsPurchasable {
			get { return !string.IsNullOrEmpty (IAPProductID); }
		}

		public bool IsCacheUserManageable {
			get { return IsPurchasable; }
		}

		private void setDefaultOwnershipState () {
			// Example: a null ID makes IsPurchasable false and the sample starts Owned; a
			// non-empty product ID makes it start NotOwned.
			OwnershipState = IsPurchasable ? SampleOwnershipState.NotOwned : SampleOwnershipState.Owned;
		}
	}
}
