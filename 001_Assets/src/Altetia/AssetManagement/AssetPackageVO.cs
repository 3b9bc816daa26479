/*
 * Describes one asset package: its key, an internal flag, a streaming flag, and dictionaries of
 * bundle entries and asset entries. The fields are written and read in the same order, each under
 * its own name.
 */
using System.Collections.Generic;
using Altetia.Data;

namespace Altetia.AssetManagement
{
	public class AssetPackageVO : KAbstractDataVO
	{
		public bool 						IsInternal;
		public string						Key;
		/// <summary>
		/// The constructor creates neither dictionary, so both stay null until they are
		/// deserialized or assigned.
		/// </summary>
		public Dictionary<string, AssetBundleVO>	AssetBundles;
		public Dictionary<string, AssetVO>			Assets;
		public bool							IsStreaming;
		//
		public AssetPackageVO()
		{
			OptInSerialization();
		}
		//
		public override void SerializeProperties()
		{
			Serialization.SerializeElement("IsInternal", IsInternal);
			Serialization.SerializeElement("Key", Key);
			Serialization.SerializeDictionaryVO<AssetBundleVO>("AssetBundles", AssetBundles);
			Serialization.SerializeDictionaryVO<AssetVO>("Assets", Assets);
			Serialization.SerializeElement("IsStreaming", IsStreaming);
		}
		//
		public override void DeserializeProperties()
		{
			IsInternal = Serialization.DeserializeElement<bool>("IsInternal");
			Key = Serialization.DeserializeElement<string>("Key");
			AssetBundles = Serialization.DeserializeDictionaryVO<AssetBundleVO>("AssetBundles");
			Assets = Serialization.DeserializeDictionaryVO<AssetVO>("Assets");
			IsStreaming = Serialization.DeserializeElement<bool>("IsStreaming");
		}
	}
}
