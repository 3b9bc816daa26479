// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): ease, loops, OnComplete and From on a new tween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.m_Ease = ease;
			}
			return t;
		}

		/** loops -1 repeats forever; 0 counts as 1. */
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t != null)
			{
				t.m_Loops = loops < 0 ? -1 : System.Math.Max(1, loops);
				t.m_LoopType = loopType;
			}
			return t;
		}

		/** The callback run when the tween reaches its end (replaces an earlier one). */
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.m_OnComplete = action;
			}
			return t;
		}

		/** The tween plays from the given value to the current one; the target takes the given value at once. */
		public static T From<T>(this T t) where T : Tweener
		{
			if (t != null && t.m_Active && !t.m_Started)
			{
				t.MakeFrom();
			}
			return t;
		}
	}
}
