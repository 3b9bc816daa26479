/*
 * Holds the app configuration from the CMS "Config" element: minimum and recommended versions,
 * store and social links, and asset-bundle locations. Several keys carry a platform suffix, which
 * is fixed here to "Android". The root bundle URL and asset manifest keys also carry the app
 * version, taken from the first three parts of BUILD_NUMBER, so only entries that match this build
 * are read. SerializeProperties and DeserializeProperties use the same keys, and TryGetByJSONKey
 * reads any other key straight from the parsed data.
 */
using Altetia.Data;
using Altetia.AssetManagement;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.CMS.Data.VO
{
	public class CyteraConfigCMSVO : KAbstractDataVO
	{
		public CyteraConfigCMSVO()
		{
			OptInSerialization();
		}

		// ******************************* PUBLIC PROPERTIES *******************************

		public string MinAppVersion { get; private set; }
		public string RecAppVersion { get; private set; }
		public string AppStoreURL { get; private set; }
		/// <summary>
		/// InitCMSDataCommand joins this with AssetBaseURL to set the asset manager's default
		/// bundle URL.
		/// </summary>
		public string RootAssetBundleURL { get; private set; }
		public AggregateLibraryManifestVO AssetManifest { get; private set; }
		public string AssetBaseURL { get; private set; }
		public string ImagicademyURL { get; private set; }
		public string MoreAppsURL { get; private set; }
		public string MoreBooksURL { get; private set; }
		public string IncredebooksURL { get; private set; }
		public string IncredebooksPrivacyPolicyURL { get; private set; }
		public string IncredebooksFacebookWebURL { get; private set; }
		public string IncredebooksFacebookAppURL { get; private set; }
		public string IncredebooksTwitterWebURL { get; private set; }
		public string IncredebooksTwitterAppURL { get; private set; }
		public bool IsIncredebooksDemoVideoEnabled { get; private set; }
		public string IncredebooksDemoVideoURL { get; private set; }
		public string IncredebooksTermsOfServiceURL { get; private set; }

		// ******************************* MANIFEST KEYS *******************************

		private string MANIFEST_VERSION = "1.1";

		/// <summary>
		/// Every platform-suffixed key therefore ends in "_Android", for example
		/// "AppStoreURL_Android".
		/// </summary>
		private string getPlatformSuffix () 
		{
			return "Android";
		}

		private string getAssetManifestKey() 
		{
			return "AssetManifest_" + getPlatformSuffix() + "_" + getAppVersion();
		}

		private string getAppVersion () 
		{
			string[] buildArr = AppContent.Instance.BUILD_NUMBER.Split('.');
			return string.Format("{0}.{1}.{2}", buildArr[0], buildArr[1], buildArr[2]);
		}

		private string getRootAssetBundleURLKey () 
		{
			// For example "RootAssetBundleURL_2.3.1"; the key changes when any of the first three
			// version parts changes, but not with a fourth part.
			return string.Format("RootAssetBundleURL_{0}", getAppVersion());
		}

		// ******************************* ABSTRACT DATA VO *******************************

		public override void SerializeProperties()
		{
			// The keys written here must match those read in DeserializeProperties; changing a key
			// in one place but not the other loses that value on a round trip.
			base.SerializeProperties();
			
			Serialization.SerializeElement("MinAppVersion_" + getPlatformSuffix(),		this.MinAppVersion);
			Serialization.SerializeElement("RecAppVersion_" + getPlatformSuffix(),		this.RecAppVersion);
			Serialization.SerializeElement("AppStoreURL_" + getPlatformSuffix(), 		this.AppStoreURL);
			Serialization.SerializeElement(getRootAssetBundleURLKey(),					this.RootAssetBundleURL);
			// The manifest is written as a nested VO under the version-keyed name.
			Serialization.SerializeElementVO(getAssetManifestKey(),						this.AssetManifest);
			Serialization.SerializeElement("AssetBaseURL", 								this.AssetBaseURL);
			Serialization.SerializeElement("ImagicademyURL",							this.ImagicademyURL);
			Serialization.SerializeElement("MoreAppsURL_" + getPlatformSuffix(),		this.MoreAppsURL);
			Serialization.SerializeElement("MoreBooksURL",								this.MoreBooksURL);
			Serialization.SerializeElement("IncredebooksURL",							this.IncredebooksURL);
			Serialization.SerializeElement("IncredebooksPrivacyPolicyURL",				this.IncredebooksPrivacyPolicyURL);
			Serialization.SerializeElement("IncredebooksFacebookWebURL",				this.IncredebooksFacebookWebURL);
			Serialization.SerializeElement("IncredebooksFacebookAppURL_" + getPlatformSuffix(), 	this.IncredebooksFacebookAppURL);
			Serialization.SerializeElement("IncredebooksTwitterWebURL",					this.IncredebooksTwitterWebURL);
			Serialization.SerializeElement("IncredebooksTwitterAppURL_" + getPlatformSuffix(), 	this.IncredebooksTwitterAppURL);
			// Unlike the property name, the JSON key has no "Is" prefix.
			Serialization.SerializeElement("IncredebooksDemoVideoEnabled",				this.IsIncredebooksDemoVideoEnabled);
			Serialization.SerializeElement("IncredebooksDemoVideoURL",					this.IncredebooksDemoVideoURL);
			Serialization.SerializeElement("IncredebooksTermsOfServiceURL",				this.IncredebooksTermsOfServiceURL);
		}

		public override void DeserializeProperties()
		{
			base.DeserializeProperties();

			// Keys are computed when this runs, so BUILD_NUMBER on AppContent must be set before
			// this VO is deserialized.
			MinAppVersion = Serialization.DeserializeElement<string>("MinAppVersion_" + getPlatformSuffix());
			RecAppVersion = Serialization.DeserializeElement<string>("RecAppVersion_" + getPlatformSuffix());
			AppStoreURL = Serialization.DeserializeElement<string>("AppStoreURL_" + getPlatformSuffix());
			RootAssetBundleURL = Serialization.DeserializeElement<string>(getRootAssetBundleURLKey());
			AssetManifest = Serialization.DeserializeElementVO<AggregateLibraryManifestVO>(getAssetManifestKey());
			AssetBaseURL = Serialization.DeserializeElement<string>("AssetBaseURL");
			ImagicademyURL = Serialization.DeserializeElement<string>("ImagicademyURL");
			MoreAppsURL = Serialization.DeserializeElement<string>("MoreAppsURL_" + getPlatformSuffix());
			MoreBooksURL = Serialization.DeserializeElement<string>("MoreBooksURL");
			IncredebooksURL = Serialization.DeserializeElement<string>("IncredebooksURL");
			IncredebooksPrivacyPolicyURL = Serialization.DeserializeElement<string>("IncredebooksPrivacyPolicyURL");
			IncredebooksFacebookWebURL = Serialization.DeserializeElement<string>("IncredebooksFacebookWebURL");
			IncredebooksFacebookAppURL = Serialization.DeserializeElement<string>("IncredebooksFacebookAppURL_" + getPlatformSuffix());
			IncredebooksTwitterWebURL = Serialization.DeserializeElement<string>("IncredebooksTwitterWebURL");
			IncredebooksTwitterAppURL = Serialization.DeserializeElement<string>("IncredebooksTwitterAppURL_" + getPlatformSuffix());
			IsIncredebooksDemoVideoEnabled = Serialization.DeserializeElement<bool>("IncredebooksDemoVideoEnabled");
			IncredebooksDemoVideoURL = Serialization.DeserializeElement<string>("IncredebooksDemoVideoURL");
			IncredebooksTermsOfServiceURL = Serialization.DeserializeElement<string>("IncredebooksTermsOfServiceURL");
		}
		
		// ******************************* UTIL *******************************

		public bool TryGetByJSONKey<T>(string key, out T val)	
		{
			// Checks presence and type first, so a missing key, or a key asked for as the wrong
			// type (for example a string read as bool), returns false with default(T). This also
			// reads keys that have no property, such as entries with a suffix other than Android.
			if (Serialization.ContainsKeyOfType<T>(key)) 
			{
				val = Serialization.DeserializeElement<T>(key);
				return true;
			} 
			else 
			{
				val = default(T);
				return false;
			}
		}
	}
}
