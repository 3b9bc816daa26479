// Stand-in for DOTween's TweenExtensions (DG.Tweening): control of a tween (Play, Kill, Complete, IsPlaying, Duration).
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/** Resumes a paused tween that is not complete. */
		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.m_Active && !t.m_Complete)
			{
				t.m_Playing = true;
			}
			return t;
		}

		/** Kills the tween (no callbacks); complete first plays it to its end and calls OnComplete. */
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
			{
				TweenManager.Kill(t, complete);
			}
		}

		/** Plays the tween to its end at once and calls OnComplete; withCallbacks also fires a sequence's inner callbacks. */
		public static void Complete(this Tween t, bool withCallbacks = false)
		{
			if (t != null)
			{
				TweenManager.Complete(t, withCallbacks);
			}
		}

		/** Alive, not paused and not complete. */
		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.m_Active && t.m_Playing && !t.m_Complete;
		}

		/** Seconds, all loops (infinite loops: Infinity) or one loop. */
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			// A null tween throws here; DOTween logs and returns 0.
			return includeLoops ? t.FullDuration : t.m_Duration;
		}
	}
}
