/*
 * Downloads an asset bundle's raw bytes with GET, without a cache buster, using the asset bundle
 * retry and timeout settings. Validation copies the payload into AssetBundleBytes and fails when
 * it is null.
 */
using UnityEngine;

namespace Altetia.NetworkREST
{
	public class LoadAssetBundleRESTService : RESTService {

		public byte[] AssetBundleBytes;
		
		public LoadAssetBundleRESTService() {
			RequestMethod = RESTRequestMethod.GET;
			ShouldUseCacheBusting = false;
			
			MaxAttempts = RESTContent.GLOBAL_MAX_ASSET_BUNDLE_RETRIES;
			TimeoutSeconds = RESTContent.GLOBAL_ASSET_BUNDLE_TIMEOUT_SECONDS;
			RetryTimeoutSeconds = RESTContent.GLOBAL_ASSET_BUNDLE_RETRY_TIMEOUT_SECONDS;
		}

		protected override bool ValidateResponseData() {
			AssetBundleBytes = GetResponseBytePayload();
			
			return AssetBundleBytes != null;
		}
		
		protected override void DisposeSelf() {
			AssetBundleBytes = null;
			
			base.DisposeSelf();
		}
	}
}
