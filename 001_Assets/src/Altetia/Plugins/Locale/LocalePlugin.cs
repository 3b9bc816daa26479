/*
 * Reads the device language and region codes on Android by calling static methods of a Java helper
 * class through Unity's JNI bridge, disposing the class handle after each call.
 */
using System;
using UnityEngine;

namespace Altetia.Plugins.Locale
{
	public static class LocalePlugin
	{
		public static string GetLanguageCode() {
			AndroidJavaClass cls = new AndroidJavaClass("com.altetia.utils.AltetiaUtils");
			String languageCode = cls.CallStatic<String>("getLanguageCode");

			cls.Dispose();

			return languageCode;
		}

		public static string GetRegionCode() {
			AndroidJavaClass cls = new AndroidJavaClass("com.altetia.utils.AltetiaUtils");
			String regionCode = cls.CallStatic<String>("getRegionCode");

			cls.Dispose();

			return regionCode;
		}
	}
}
