// Stand-in for DOTween's Tween and Tweener (DG.Tweening): a time line of one or more loops that the frame loop advances by Time.deltaTime.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		/** Times this close count as equal, so float steps of 1/30 s land on positions such as 0.5 s. */
		internal const float Epsilon = 1E-5f;

		internal object m_Target;
		/** One loop's length in seconds. */
		internal float m_Duration;
		/** Loops to play; -1 plays forever. */
		internal int m_Loops = 1;
		internal LoopType m_LoopType = LoopType.Restart;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		/** Time played so far, all loops. */
		internal float m_Elapsed;
		/** False once killed. */
		internal bool m_Active = true;
		internal bool m_Playing = true;
		internal bool m_Complete;
		internal bool m_Started;
		/** The sequence this tween is nested in (it then plays only as part of it). */
		internal Sequence m_Parent;

		internal float FullDuration
		{
			get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
		}

		/** The length the tween takes inside a sequence: infinite loops count once. */
		internal float NestedDuration
		{
			get { return m_Duration * Math.Max(1, m_Loops); }
		}

		/** A target that is a destroyed engine object. */
		internal bool TargetDestroyed
		{
			get
			{
				UnityEngine.Object o = m_Target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		/** The loop a time falls in; a time on a loop's end belongs to that loop. */
		internal int LoopOf(float time)
		{
			if (m_Duration <= 0f || time <= 0f)
			{
				return 0;
			}
			return Math.Max(0, (int)Math.Ceiling(time / m_Duration) - 1);
		}

		/** Brings the tween from time prev to time next (both within its full duration); callbacks false skips a sequence's inner callbacks. */
		internal abstract void Goto(float prev, float next, bool callbacks);

		/** Calls a callback; its exception is logged and the tweens go on (DOTween's safe mode). */
		internal static void Call(TweenCallback callback)
		{
			if (callback == null)
			{
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
			}
		}
	}

	/** A tween of one value from a start to an end. */
	public abstract class Tweener : Tween
	{
		/** Reads the start value (first played frame). */
		internal abstract void Startup();

		/** Sets the value at a progress (0 start, 1 end; may overshoot). */
		internal abstract void Apply(float progress);

		/** From(): the given value becomes the start, the current one the end, and the target jumps to the start now. */
		internal abstract void MakeFrom();

		internal override void Goto(float prev, float next, bool callbacks)
		{
			if (!m_Started)
			{
				m_Started = true;
				Startup();
			}
			float t = 1f;
			if (m_Duration > 0f)
			{
				int loop = LoopOf(next);
				t = Mathf.Clamp01((next - loop * m_Duration) / m_Duration);
				if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
				{
					t = 1f - t;
				}
			}
			Apply(Easing.Evaluate(m_Ease, t));
		}
	}

	internal sealed class ValueTweener<T> : Tweener
	{
		private readonly DOGetter<T> m_Getter;
		private readonly DOSetter<T> m_Setter;
		private readonly Func<T, T, float, T> m_Lerp;
		private T m_Start;
		private T m_End;
		private bool m_HasStart;

		/** getter null: a tween from a given start value. */
		internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T start, bool hasStart, T end, float duration, Func<T, T, float, T> lerp)
		{
			m_Target = target;
			m_Getter = getter;
			m_Setter = setter;
			m_Start = start;
			m_HasStart = hasStart;
			m_End = end;
			m_Duration = Math.Max(0f, duration);
			m_Lerp = lerp;
		}

		internal override void Startup()
		{
			if (!m_HasStart)
			{
				m_Start = m_Getter();
				m_HasStart = true;
			}
		}

		internal override void Apply(float progress)
		{
			m_Setter(m_Lerp(m_Start, m_End, progress));
		}

		internal override void MakeFrom()
		{
			if (m_Getter == null)
			{
				return;
			}
			T current = m_Getter();
			m_Start = m_End;
			m_End = current;
			m_HasStart = true;
			m_Setter(m_Start);
		}
	}

	/** A shake of a Vector3 around its start value: a damped wave of `vibrato` half-swings that ends back on the start (no randomness). */
	internal sealed class ShakeTweener : Tweener
	{
		private readonly DOGetter<Vector3> m_Getter;
		private readonly DOSetter<Vector3> m_Setter;
		private readonly Vector3 m_Strength;
		private readonly int m_Vibrato;
		private Vector3 m_Start;

		internal ShakeTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato)
		{
			m_Target = target;
			m_Getter = getter;
			m_Setter = setter;
			m_Duration = Math.Max(0f, duration);
			m_Strength = strength;
			m_Vibrato = Math.Max(1, vibrato);
			m_Ease = Ease.Linear;
		}

		internal override void Startup()
		{
			m_Start = m_Getter();
		}

		internal override void Apply(float progress)
		{
			float t = Mathf.Clamp01(progress);
			float wave = t >= 1f ? 0f : Mathf.Sin(t * m_Vibrato * Mathf.PI) * (1f - t);
			m_Setter(m_Start + m_Strength * wave);
		}

		internal override void MakeFrom()
		{
		}
	}
}
