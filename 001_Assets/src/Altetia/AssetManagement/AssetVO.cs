/*
 * Pairs an asset Key with its Path, and writes and reads both under those element names. Neither
 * string has a default value, so both start out null.
 */
using Altetia.Data;

namespace Altetia.AssetManagement
{
	public class AssetVO : KAbstractDataVO
	{
		public string					Key;
		public string					Path;
		//
		public AssetVO()
		{
			OptInSerialization();
		}
		//
		public override void SerializeProperties()
		{
			Serialization.SerializeElement("Key", Key);
			Serialization.SerializeElement("Path", Path);
		}
		//
		public override void DeserializeProperties()
		{
			Key = Serialization.DeserializeElement<string>("Key");
			Path = Serialization.DeserializeElement<string>("Path");
		}
	}
}
