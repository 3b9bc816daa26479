// Stand-in for Unity's YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/** Waits while keepWaiting is true (polled once a frame). */
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	/** An operation that finishes on a later frame (EngineLoop completes it). */
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		internal void Complete()
		{
			if (m_IsDone)
			{
				return;
			}
			m_IsDone = true;
			m_Progress = 1f;
		}

		/** Runs the work at the start of the next frame, then marks the operation done. */
		internal void CompleteNextFrame(Action work)
		{
			EngineLoop.RunNextFrame(() =>
			{
				try
				{
					if (work != null)
					{
						work();
					}
				}
				finally
				{
					Complete();
				}
			});
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Finished;
		private object m_Wait;
		private int m_WaitFrame;
		private bool m_WaitInEndPhase;
		private double m_WaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Finished = true;
			m_Stack.Clear();
			m_Wait = null;
		}

		/** Runs the routine to its next yield (nested enumerators run inline). */
		internal void Step()
		{
			while (!m_Finished)
			{
				if (m_Stack.Count == 0)
				{
					m_Finished = true;
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
					Stop();
					return;
				}
				if (m_Finished)
				{
					// The routine stopped itself (StopCoroutine from inside it).
					return;
				}
				if (!moved)
				{
					m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				m_Wait = y;
				m_WaitFrame = Time.frameCount;
				m_WaitInEndPhase = EngineLoop.s_InEndOfFrame;
				WaitForSeconds ws = y as WaitForSeconds;
				m_WaitUntil = ws != null ? Time.Exact + ws.m_Seconds : 0;
				return;
			}
		}

		/** Whether the current yield is over; endOfFrame is the phase after LateUpdate. */
		internal bool IsReady(bool endOfFrame)
		{
			if (m_Wait is WaitForEndOfFrame)
			{
				return endOfFrame && (!m_WaitInEndPhase || Time.frameCount > m_WaitFrame);
			}
			if (endOfFrame || Time.frameCount <= m_WaitFrame)
			{
				return false;
			}
			if (m_Wait == null)
			{
				return true;
			}
			if (m_Wait is WaitForSeconds)
			{
				return Time.Exact + 1E-6 >= m_WaitUntil;
			}
			AsyncOperation op = m_Wait as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			CustomYieldInstruction custom = m_Wait as CustomYieldInstruction;
			if (custom != null)
			{
				return !custom.keepWaiting;
			}
			Coroutine co = m_Wait as Coroutine;
			if (co != null)
			{
				return co.m_Finished;
			}
			return true;
		}
	}
}
