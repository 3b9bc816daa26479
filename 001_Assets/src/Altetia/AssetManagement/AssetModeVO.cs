/*
 * Describes one asset mode: a display name, a screen-size threshold, an asset multiplier and an
 * ordered list of package names to fall back through. Each field is serialized under its own name.
 * ToString joins the fallback list with commas.
 */
using System.Collections.Generic;
using Altetia.Data;

namespace Altetia.AssetManagement
{
	public class AssetModeVO : KAbstractDataVO
	{
		public string 		DisplayName;
		public int 			ThresholdScreenSize;
		public float 		AssetMultiplier;
		public List<string>	PackageFallbackOrder;
		//
		public AssetModeVO()
		{
			OptInSerialization();
			PackageFallbackOrder = new List<string>();
		}
		//
		public override void SerializeProperties()
		{
			Serialization.SerializeElement("DisplayName", DisplayName);
			Serialization.SerializeElement("ThresholdScreenSize", ThresholdScreenSize);
			Serialization.SerializeElement("AssetMultiplier", AssetMultiplier);
			Serialization.SerializeList<string>("PackageFallbackOrder", PackageFallbackOrder);
		}
		//
		public override void DeserializeProperties()
		{
			DisplayName = Serialization.DeserializeElement<string>("DisplayName");
			ThresholdScreenSize = Serialization.DeserializeElement<int>("ThresholdScreenSize");
			AssetMultiplier = Serialization.DeserializeElement<float>("AssetMultiplier");
			PackageFallbackOrder = Serialization.DeserializeList<string>("PackageFallbackOrder");
		}
		//
		public override string ToString()
		{
			string tValues = string.Empty;
			// The list is joined with a comma after each item, so ["a","b"] gives "a,b," before
			// the trailing comma is removed below.
			for (int i = 0, cnt = PackageFallbackOrder.Count; i < cnt; ++i)
			{
				tValues += PackageFallbackOrder[i] + ",";
			}
			// When the list is empty, tValues stays empty and this check keeps Substring from
			// getting a length of -1.
			if (tValues.Length > 0)
				tValues = tValues.Substring(0, tValues.Length - 1);

			// DisplayName is not part of this text.
			return string.Format("[AssetModeVO] - ThresholdScreenSize: {0} AssetMultiplier: {1} PackageFallbackOrder: {2}",
					ThresholdScreenSize, AssetMultiplier, tValues);
		}
	}
}
