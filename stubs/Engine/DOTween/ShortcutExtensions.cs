// Stand-in for DOTween's ShortcutExtensions (DG.Tweening, with the uGUI module's DOFade): tweens of a Transform or Graphic, targeted at it.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return FloatTween(target, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return FloatTween(target, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return FloatTween(target, () => target.localPosition.z, z =>
			{
				Vector3 p = target.localPosition;
				p.z = z;
				target.localPosition = p;
			}, endValue, duration);
		}

		/** Shakes the local rotation (Euler degrees) around its start and ends on it; randomness is ignored (deterministic). */
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
		{
			return TweenManager.Add(new ShakeTweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato));
		}

		/** Shakes the local scale around its start and ends on it; randomness is ignored (deterministic). */
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
		{
			return TweenManager.Add(new ShakeTweener(target, () => target.localScale, v => target.localScale = v, duration, new Vector3(strength, strength, strength), vibrato));
		}

		/** Fades the graphic's colour alpha (Image, Text, TMP texts). */
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return FloatTween(target, () => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration);
		}

		/** Kills the component's tweens (not nested ones); complete first plays them to their end. Returns how many. */
		public static int DOKill(this Component target, bool complete = false)
		{
			return TweenManager.KillTarget(target, complete);
		}

		/** Plays the component's tweens to their end at once, calling their OnComplete. Returns how many. */
		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return TweenManager.CompleteTarget(target, withCallbacks);
		}

		private static Tweener FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new ValueTweener<float>(target, getter, setter, 0f, false, endValue, duration, Mathf.LerpUnclamped));
		}

		private static Tweener Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return TweenManager.Add(new ValueTweener<Vector3>(target, getter, setter, Vector3.zero, false, endValue, duration, Vector3.LerpUnclamped));
		}
	}
}
