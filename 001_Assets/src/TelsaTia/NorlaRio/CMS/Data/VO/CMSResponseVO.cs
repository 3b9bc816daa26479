/*
 * Generic envelope for CMS responses: a success flag, a message and a code, plus a payload of type
 * T read from the nested "data" element.
 */
using Altetia.Data;

namespace TelsaTia.NorlaRio.CMS.Data.VO
{
	public class CMSResponseVO<T> : KAbstractDataVO where T : KAbstractDataVO, new()
	{
		public bool IsSuccessful { get; private set; }
		public string Message { get; private set; }
		public string Code { get; private set; }
		public T Data { get; private set; }

		public CMSResponseVO()
		{
			OptInSerialization();
		}

		public override void SerializeProperties()
		{
			base.SerializeProperties();

			Serialization.SerializeElement("success", IsSuccessful);
			Serialization.SerializeElement("message", Message);
			Serialization.SerializeElement("code", Code);

			Serialization.SerializeElementVO("data", Data);
		}

		public override void DeserializeProperties()
		{
			base.DeserializeProperties();

			// GetServerDataService accepts a response only when success is true and code is "OK".
			IsSuccessful = Serialization.DeserializeElement<bool>("success");
			Message = Serialization.DeserializeElement<string>("message");
			Code = Serialization.DeserializeElement<string>("code");

			// Data is filled as a separate T instance from the nested object.
			Data = Serialization.DeserializeElementVO<T>("data");
		}
	}
}
