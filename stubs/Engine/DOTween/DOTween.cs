// Stand-in for DOTween's DOTween class and tween manager (DG.Tweening): creates tweens and advances them once a frame on EngineLoop.OnTweenUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/** Nothing to set up: the stand-in is always in safe mode and logs through Debug. */
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			TweenManager.Hook();
		}

		/** Kills every tween without completing it. */
		public static void Clear(bool destroy)
		{
			TweenManager.KillAll();
		}

		/** Kills the (not nested) tweens of a target; complete first plays them to their end. Returns how many. */
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.KillTarget(targetOrId, complete);
		}

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			TweenManager.Add(s);
			return s;
		}

		/** Tweens a value from what the getter reads when the tween starts to endValue. */
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new ValueTweener<float>(null, getter, setter, 0f, false, endValue, duration, Mathf.LerpUnclamped));
		}

		/** Tweens a value from startValue to endValue, handing each step to the setter. */
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return TweenManager.Add(new ValueTweener<float>(null, null, setter, startValue, true, endValue, duration, Mathf.LerpUnclamped));
		}
	}

	/** The playing tweens; nested tweens are played by their sequence and are not in the list. */
	internal static class TweenManager
	{
		private static readonly List<Tween> s_Tweens = new List<Tween>();
		private static bool s_Hooked;

		internal static void Hook()
		{
			if (s_Hooked)
			{
				return;
			}
			s_Hooked = true;
			EngineLoop.OnTweenUpdate += Update;
			EngineLoop.OnReset += KillAll;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			Hook();
			s_Tweens.Add(t);
			return t;
		}

		internal static void Nest(Tween t, Sequence parent)
		{
			s_Tweens.Remove(t);
			t.m_Parent = parent;
		}

		/** One frame: every playing tween moves on by Time.deltaTime; tweens made during it start next frame. */
		private static void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.m_Active || t.m_Parent != null)
				{
					continue;
				}
				if (t.TargetDestroyed)
				{
					Kill(t, false);
					continue;
				}
				if (!t.m_Playing || t.m_Complete)
				{
					continue;
				}
				try
				{
					float prev = t.m_Elapsed;
					float next = prev + dt;
					if (next >= t.FullDuration - Tween.Epsilon)
					{
						next = t.FullDuration;
					}
					t.m_Elapsed = next;
					t.Goto(prev, next, true);
					if (t.m_Active && next >= t.FullDuration)
					{
						Finish(t);
					}
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
					Kill(t, false);
				}
			}
		}

		/** Marks a tween complete, calls OnComplete, then kills it (auto-kill). */
		private static void Finish(Tween t)
		{
			t.m_Complete = true;
			t.m_Playing = false;
			Tween.Call(t.m_OnComplete);
			Kill(t, false);
		}

		/** Plays a (not nested, finite) tween to its end at once; withCallbacks also fires a sequence's inner callbacks. */
		internal static bool Complete(Tween t, bool withCallbacks)
		{
			if (!t.m_Active || t.m_Complete || t.m_Parent != null || t.m_Loops < 0)
			{
				return false;
			}
			float prev = t.m_Elapsed;
			t.m_Elapsed = t.FullDuration;
			try
			{
				t.Goto(prev, t.m_Elapsed, withCallbacks);
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
			}
			if (t.m_Active)
			{
				Finish(t);
			}
			return true;
		}

		/** Kills a tween (a nested one is then skipped by its sequence); complete first plays it to its end. */
		internal static void Kill(Tween t, bool complete)
		{
			if (!t.m_Active)
			{
				return;
			}
			if (complete)
			{
				Complete(t, true);
			}
			t.m_Active = false;
			t.m_Playing = false;
			s_Tweens.Remove(t);
		}

		internal static int KillTarget(object target, bool complete)
		{
			int count = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (t.m_Active && t.m_Parent == null && ReferenceEquals(t.m_Target, target))
				{
					Kill(t, complete);
					count++;
				}
			}
			return count;
		}

		internal static int CompleteTarget(object target, bool withCallbacks)
		{
			int count = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (ReferenceEquals(t.m_Target, target) && Complete(t, withCallbacks))
				{
					count++;
				}
			}
			return count;
		}

		internal static void KillAll()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				t.m_Active = false;
				t.m_Playing = false;
			}
			s_Tweens.Clear();
		}
	}
}
