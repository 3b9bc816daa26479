using UnityEngine;

namespace Altetia.Util
{
	public static class AssetUtil
	{
		/// <summary>The asset-bundle platform name of the running platform, or "NOT_IMPLEMENTED".</summary>
		public static string RuntimePlatformToAssetPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				default:
					return "NOT_IMPLEMENTED";
			}
		}

		/// <summary>Instantiates a copy of the object and returns the copy's component of type T.</summary>
		public static T ExtractComponent<T>(GameObject _original) where T : Component
		{
			GameObject copy = (GameObject)Object.Instantiate(_original);
			return copy.GetComponent<T>();
		}
	}
}
