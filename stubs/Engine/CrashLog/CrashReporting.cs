// Stand-in for Unity's crash-reporting service (UnityEngine.CrashLog): records the Init call and prints it.
using System;

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		/** The last Init call's arguments (null before any); stand-in only, for tests. */
		public static string ProjectKey { get; private set; }
		public static string Version { get; private set; }
		public static string UserId { get; private set; }

		static CrashReporting()
		{
			EngineLoop.OnReset += () => { ProjectKey = null; Version = null; UserId = null; };
		}

		public static void Init(string projectKey, string version, string userId)
		{
			ProjectKey = projectKey;
			Version = version;
			UserId = userId;
			Console.Out.WriteLine("[CrashReporting] Init(" + projectKey + ", " + version + ", " + userId + ")");
		}
	}
}
