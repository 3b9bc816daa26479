using UnityEngine;
using Altetia.NetworkREST;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.CMS.Data.VO;

namespace TelsaTia.NorlaRio.CMS.Net
{
    public class GetServerDataService : BaseNorlaRioService
    {
        public InitDataCMSVO CMSData;

        public GetServerDataService(string _appVersion, string _language, string _region) : base() 
		{
			URL = AppContent.Instance.ENVIRONMENT + "getPayload";

			AddParam("appVersion", _appVersion);
			AddParam("language", _language);
			AddParam("region", _region);
			AddParam("device", "Android");
        }

        #region implemented abstract members of BaseNorlaRioService
        protected override bool ValidateResponseData()
        {
			var root = new CMSResponseVO<InitDataCMSVO>();

			string txtPayload = GetResponseTextPayload();

// Log the JSON is in debug build
#if (DEBUG_FILE || DEBUG_LOG)
			Debug.Log(txtPayload);
#endif

            try 
            {
				root.Serialization.DeserializeFromJSONString(txtPayload);
			} 
			catch (System.Exception e) 
			{
				HandleJSONError(txtPayload, e);
				return false;
			}

			if (root.IsSuccessful && root.Code == "OK") 
			{
				CMSData = root.Data;
				return true;
			} 
			else 
			{
				HandleServerError(txtPayload);
				return false;
			}
        }

        protected override void DisposeSelf()
        {
            base.DisposeSelf();
        }
        #endregion
    }
}
