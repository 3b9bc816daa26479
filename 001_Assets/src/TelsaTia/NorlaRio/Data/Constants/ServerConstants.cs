/*
 * Server strings: the OK response marker, the content API base address and the payload endpoint
 * name.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class ServerConstants
    {
        #region CMS Constants

        public const string RESPONSE_OK = "OK";
        public const string CMS_BASE_URL = "http://content.example/live/api/v1/content/";

        public const string URL_LOAD_SERVER_DATA = "getPayload";

        #endregion
    }
}
