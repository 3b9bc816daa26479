/*
 * Describes one asset library as a Key plus its packages, stored by name, and writes and reads
 * both under the element names "Key" and "Packages".
 */
using System.Collections.Generic;
using Altetia.Data;

namespace Altetia.AssetManagement
{
	public class AssetLibraryVO : KAbstractDataVO
	{
		public string Key;
		/// <summary>
		/// The constructor does not create this dictionary, so it stays null until
		/// DeserializeProperties runs or a caller assigns it.
		/// </summary>
		public Dictionary<string, AssetPackageVO> Packages;
		//
		public AssetLibraryVO()
		{
			OptInSerialization();
		}
		//
		public override void SerializeProperties()
		{
			Serialization.SerializeElement("Key", Key);
			Serialization.SerializeDictionaryVO<AssetPackageVO>("Packages", Packages);
		}
		//
		public override void DeserializeProperties()
		{
			Key = Serialization.DeserializeElement<string>("Key");
			Packages = Serialization.DeserializeDictionaryVO<AssetPackageVO>("Packages");
		}
	}
}
