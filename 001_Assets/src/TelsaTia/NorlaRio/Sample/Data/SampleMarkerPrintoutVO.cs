/*
 * Pairs the asset key of one printable marker image with a fallback asset key.
 */
namespace TelsaTia.NorlaRio.Sample.Data {
	public class SampleMarkerPrintoutVO {
		public SampleMarkerPrintoutVO (string _imageAssetKey, string _fallbackImageAssetKey) {
			ImageAssetKey = _imageAssetKey;
			FallbackImageAssetKey = _fallbackImageAssetKey;
		}

		public string ImageAssetKey { get; set; }
		public string FallbackImageAssetKey { get; set; }
		
	}

}
