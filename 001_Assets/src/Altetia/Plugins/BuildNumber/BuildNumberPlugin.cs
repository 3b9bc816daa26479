using System;
using UnityEngine;

namespace Altetia.Plugins.BuildNumber
{
	/// <summary>
	/// Asks the Android side for the build number through the current Unity activity; the Java
	/// objects are disposed only after the string has been returned.
	/// </summary>
	public static class BuildNumberPlugin
	{
		public static string GetBuildNumber() {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaClass cls = new AndroidJavaClass ("com.altetia.utils.AltetiaUtils");
			String number = cls.CallStatic<String>("getBuildNumber", act);

			cls.Dispose ();
			act.Dispose ();
			jc.Dispose ();

			return number;
		}

		// returns {-1: less, 0: equal, 1: greater than} than reference build number
		public static int CompareBuildNumbers(string _currentBuild, string _referenceBuild) {
			// equal
			if (_currentBuild == _referenceBuild) {
				return 0;
			}

			string[] currBuildParts = _currentBuild.Split('.');
			string[] refBuildParts = _referenceBuild.Split('.');

			int currLength = currBuildParts.Length;
			int refLength = refBuildParts.Length;

			int maxLength = Mathf.Max(currLength, refLength);

			// compare each subpart of major build number i.e. 1.1.1 vs 1.1.2: 1 vs 1 then 1 vs 2
			for (int i = 0; i < maxLength; i++) {
				// Missing trailing parts count as zero, so "1.2" equals "1.2.0". A part that is
				// not a number throws FormatException, including the empty part in "1..2".
				int currVal = (i < currLength) ? int.Parse(currBuildParts[i]) : 0;
				int refVal = (i < refLength) ? int.Parse(refBuildParts[i]) : 0;

				// less than
				if (currVal < refVal) {
					return -1;
				}

				// greater than
				if (currVal > refVal) {
					return 1;
				}
			}

			// equal
			return 0;
		}
	}
}
