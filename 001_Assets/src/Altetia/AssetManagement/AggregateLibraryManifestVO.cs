/*
 * Holds the list of asset library records from a manifest and writes it to, and reads it back
 * from, the "AssetLibraries" list entry through the serialization base class.
 */
using Altetia.Data;
using System.Collections.Generic;

namespace Altetia.AssetManagement {
	public class AggregateLibraryManifestVO : KAbstractDataVO {
		public List<AssetLibraryVO> AssetLibraries;
		
		public AggregateLibraryManifestVO() : base() {
			OptInSerialization();
		}

		public override void SerializeProperties() {
			Serialization.SerializeListVO<AssetLibraryVO>("AssetLibraries", this.AssetLibraries);
		}

		public override void DeserializeProperties() {
			AssetLibraries = Serialization.DeserializeListVO<AssetLibraryVO>("AssetLibraries");
		}
	}


}
