// Stand-in for Unity's Time: a fixed 1/30 s step that EngineLoop adds up; nothing reads the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		public const float Step = 1f / 30f;

		private static double s_Time;
		private static double s_UnscaledTime;
		private static float s_TimeScale = 1f;
		private static int s_FrameCount;

		public static float deltaTime { get { return Step * s_TimeScale; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)s_Time; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		/** Scaled time as a double (waits compare against it without float drift). */
		internal static double Exact { get { return s_Time; } }

		internal static void Advance()
		{
			s_Time += (double)Step * s_TimeScale;
			s_UnscaledTime += Step;
			s_FrameCount++;
		}

		/** Jumps the clocks forward without running frames (e.g. the app paused for a while). */
		internal static void Skip(double seconds)
		{
			s_Time += seconds;
			s_UnscaledTime += seconds;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}
}
