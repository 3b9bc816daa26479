/*
 * Describes one platform build of an asset bundle. AssetPackage checks a download's hex MD5
 * against MD5, sizes its progress from BytesTotal, and adds "_" plus Version to the bundle's file
 * name.
 */
using Altetia.Data;

namespace Altetia.AssetManagement {
	public class AssetBundleVO : KAbstractDataVO {
		public float BytesTotal;
		public string MD5;
		public string AssetPlatform;
		public int Version;

		public AssetBundleVO() : base() {
			OptInSerialization();
		}

		public override void SerializeProperties() {
			Serialization.SerializeElement("AssetPlatform", this.AssetPlatform);
			// BytesTotal is a float, so it is stored as a float element; Version is an int.
			Serialization.SerializeElement("BytesTotal", this.BytesTotal);
			Serialization.SerializeElement("MD5", this.MD5);
			Serialization.SerializeElement("Version", this.Version);
		}

		public override void DeserializeProperties() {
			AssetPlatform = Serialization.DeserializeElement<string>("AssetPlatform");
			BytesTotal = Serialization.DeserializeElement<float>("BytesTotal");
			MD5 = Serialization.DeserializeElement<string>("MD5");
			Version = Serialization.DeserializeElement<int>("Version");
		}
	}
}
