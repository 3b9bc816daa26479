/*
 * Process-wide mutable REST defaults: retry counts, retry timeouts and request timeouts in
 * seconds, with separate values for asset bundle downloads and a global response override
 * behaviour.
 */
namespace Altetia.NetworkREST
{
    public static class RESTContent
    {
        public static RESTResponseOverrideBehaviour GLOBAL_OVERRIDE_BEHAVIOUR;
        public static int GLOBAL_MAX_RETRIES = 3;
        public static float GLOBAL_RETRY_TIMEOUT_SECONDS = 0.5f;
        public static float GLOBAL_TIMEOUT_SECONDS = 20;
        public static int GLOBAL_MAX_ASSET_BUNDLE_RETRIES = 3;
        public static float GLOBAL_ASSET_BUNDLE_RETRY_TIMEOUT_SECONDS = 0.05f;
        public static float GLOBAL_ASSET_BUNDLE_TIMEOUT_SECONDS = 60;
    }
}
