/*
 * Top-level CMS payload: the app Config, a Copy dictionary of string values by key, and a list of
 * per-book settings. GetServerDataService reads it from the response's "data" element, and
 * InitCMSDataCommand stores it as AppContent.CMS_DATA.
 */
using System.Collections.Generic;
using Altetia.Data;

namespace TelsaTia.NorlaRio.CMS.Data.VO
{
    public class InitDataCMSVO : KAbstractDataVO
    {
		public CyteraConfigCMSVO Config { get; private set; }
		public Dictionary<string, string> Copy { get; private set; }
		public List<BookCMSVO> Books { get; private set; }

		public InitDataCMSVO()
		{
			OptInSerialization();
		}

		public override void SerializeProperties()
		{
			base.SerializeProperties();
			Serialization.SerializeElementVO("Config", Config);
			Serialization.SerializeDictionary("Copy", Copy);

			Serialization.SerializeListVO<BookCMSVO>("Books", Books);
		}

		public override void DeserializeProperties()
		{
			base.DeserializeProperties();
			Config = Serialization.DeserializeElementVO<CyteraConfigCMSVO>("Config");
			Copy = Serialization.DeserializeDictionary<string>("Copy");
			Books = Serialization.DeserializeListVO<BookCMSVO>("Books");
		}
    }
}
