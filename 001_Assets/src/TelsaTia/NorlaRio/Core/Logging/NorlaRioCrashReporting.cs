using UnityEngine;
using UnityEngine.CrashLog;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.Core.Logging 
{
	public static class NorlaRioCrashReporting 
	{
		static bool m_IsInitialized = false;

		public static void Init()
		{
			if (m_IsInitialized)
			{
				return;
			}

			string __deviceInfoId = string.Format ("{0}_{1}", SystemInfo.deviceModel, SystemInfo.deviceUniqueIdentifier);
			string __version = AppContent.Instance.BUILD_NUMBER;

#if UNITY_EDITOR
			__deviceInfoId = "EDITOR_" + __deviceInfoId;
#endif

			CrashReporting.Init("YOUR_CRASHLOG_PROJECT_KEY", __version, __deviceInfoId);
			m_IsInitialized = true;
		}
	}
}
