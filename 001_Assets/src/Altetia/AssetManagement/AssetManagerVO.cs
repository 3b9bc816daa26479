/*
 * Holds the asset management settings: the asset modes, the libraries to load first, two keyword
 * strings and two bundle flags. SerializeProperties and DeserializeProperties handle the same
 * elements. The one exception is UseLocalBundlesInEditor, which is kept in PlayerPrefs on the
 * local machine instead of the serialized data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Altetia.Data;

namespace Altetia.AssetManagement
{
	public class AssetManagerVO : KAbstractDataVO
	{
		public List<AssetModeVO> 	AssetModes;
		public List<string>			InitialAssetLibraries;
		public string				AssetLibraryKeyword;
		public string				AssetPackageKeyword;
		public bool					UseLocalBundlesInEditor;
		public bool					ShouldLoadExternalBundlesFromStreamingAssets;
		//
		public AssetManagerVO()
		{
			OptInSerialization();
			AssetModes = new List<AssetModeVO>();
			InitialAssetLibraries = new List<string>();
		}
		//
		public override void SerializeProperties()
		{
			// Sorted copies are written, so the output order does not depend on the order the
			// lists were filled in, and the in-memory lists keep their own order. The
			// constructor's empty lists mean a fresh object serializes without a null list
			// reaching OrderBy.
			Serialization.SerializeListVO<AssetModeVO>("AssetModes", AssetModes.OrderBy(o => o.DisplayName).ToList());
			Serialization.SerializeList<string>("InitialAssetLibraries", InitialAssetLibraries.OrderBy(o => o).ToList());
			
			Serialization.SerializeElement("AssetLibraryKeyword", AssetLibraryKeyword);
			Serialization.SerializeElement("AssetPackageKeyword", AssetPackageKeyword);
			Serialization.SerializeElement("ShouldLoadExternalBundlesFromStreamingAssets", ShouldLoadExternalBundlesFromStreamingAssets);
			
			// The flag is stored as 1 or 0 under "KUseLocalBundlesInEditor", so it stays on the
			// local machine and is not part of the serialized output.
			PlayerPrefs.SetInt("KUseLocalBundlesInEditor", Convert.ToInt32(UseLocalBundlesInEditor));
		}
		//
		public override void DeserializeProperties()
		{
			AssetModes = Serialization.DeserializeListVO<AssetModeVO>("AssetModes");
			InitialAssetLibraries = Serialization.DeserializeList<string>("InitialAssetLibraries");
			
			AssetLibraryKeyword = Serialization.DeserializeElement<string>("AssetLibraryKeyword");
			AssetPackageKeyword = Serialization.DeserializeElement<string>("AssetPackageKeyword");
			ShouldLoadExternalBundlesFromStreamingAssets = Serialization.DeserializeElement<bool>("ShouldLoadExternalBundlesFromStreamingAssets");
			
			// When the key is missing, the default of 0 makes the flag read false until
			// SerializeProperties has saved a value.
			UseLocalBundlesInEditor = Convert.ToBoolean(PlayerPrefs.GetInt("KUseLocalBundlesInEditor", 0));
		}
	}
}
