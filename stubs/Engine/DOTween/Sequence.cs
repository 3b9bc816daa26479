// Stand-in for DOTween's Sequence (DG.Tweening): tweens, intervals and callbacks placed on one time line and played as one tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/** A sequence's own ease is not applied (none of the callers sets one): its time line runs linearly. */
	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			public float At;
			public Tween Tween;
			public TweenCallback Callback;
			/** Played to its end (or fired) in the current forward loop. */
			public bool DoneForward;
			/** Played back to its start in the current backward (yoyo) loop. */
			public bool DoneBackward;
			/** The nested tween's own time when last played. */
			public float LastLocal;
		}

		private readonly List<Item> m_Items = new List<Item>();
		private float m_LastInsert;
		private int m_CurrentLoop = -1;

		internal Sequence()
		{
			m_Ease = Ease.Linear;
		}

		#region Building

		/** Adds the tween at the end of the sequence. */
		public Sequence Append(Tween t)
		{
			return Insert(m_Duration, t);
		}

		/** Adds the tween where the last tween, callback or interval was added. */
		public Sequence Join(Tween t)
		{
			return Insert(m_LastInsert, t);
		}

		/** Adds the tween at a time position; it then plays only as part of this sequence. */
		public Sequence Insert(float atPosition, Tween t)
		{
			if (t == null || !t.m_Active || t.m_Parent != null || ReferenceEquals(t, this))
			{
				Debug.LogWarning("DOTween: a killed, already nested or null tween cannot be added to a Sequence");
				return this;
			}
			TweenManager.Nest(t, this);
			Add(new Item { At = atPosition, Tween = t });
			m_LastInsert = atPosition;
			m_Duration = Math.Max(m_Duration, atPosition + t.NestedDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			m_LastInsert = m_Duration;
			m_Duration += Math.Max(0f, interval);
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(m_Duration, callback);
		}

		/** A callback at a time position (a position past the end makes the sequence longer). */
		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			if (callback == null)
			{
				return this;
			}
			Add(new Item { At = atPosition, Callback = callback });
			m_LastInsert = atPosition;
			m_Duration = Math.Max(m_Duration, atPosition);
			return this;
		}

		/** Keeps the items ordered by time position, in the order added among equal positions. */
		private void Add(Item item)
		{
			int index = m_Items.Count;
			while (index > 0 && m_Items[index - 1].At > item.At)
			{
				index--;
			}
			m_Items.Insert(index, item);
		}

		#endregion

		#region Playing

		internal override void Goto(float prev, float next, bool callbacks)
		{
			m_Started = true;
			if (next < prev)
			{
				ApplyPosition(PositionAt(next));
				return;
			}
			if (m_Duration <= 0f)
			{
				PlayLoop(0, 0f, callbacks);
				return;
			}
			int first = LoopOf(prev);
			int last = LoopOf(next);
			for (int loop = first; loop <= last; loop++)
			{
				float local = loop == last ? next - loop * m_Duration : m_Duration;
				PlayLoop(loop, Mathf.Clamp(local, 0f, m_Duration), callbacks);
			}
		}

		/** Plays one loop up to a local time: forward loops fire callbacks and end nested tweens; yoyo's backward loops only set values. */
		private void PlayLoop(int loop, float local, bool callbacks)
		{
			bool backward = m_LoopType == LoopType.Yoyo && loop % 2 == 1;
			if (loop != m_CurrentLoop)
			{
				m_CurrentLoop = loop;
				foreach (Item item in m_Items)
				{
					item.DoneForward = false;
					item.DoneBackward = false;
					item.LastLocal = backward && item.Tween != null ? item.Tween.NestedDuration : 0f;
					Sequence nested = item.Tween as Sequence;
					if (nested != null && !backward)
					{
						nested.Rewind();
					}
				}
			}
			Item[] items = m_Items.ToArray();
			if (!backward)
			{
				float position = local;
				foreach (Item item in items)
				{
					if (item.DoneForward || item.At > position + Epsilon)
					{
						continue;
					}
					if (item.Callback != null)
					{
						item.DoneForward = true;
						if (callbacks)
						{
							Call(item.Callback);
						}
						continue;
					}
					Tween t = item.Tween;
					if (!t.m_Active || t.TargetDestroyed)
					{
						item.DoneForward = true;
						continue;
					}
					float d = t.NestedDuration;
					float time = Math.Max(0f, position - item.At);
					if (time >= d - Epsilon)
					{
						time = d;
					}
					t.Goto(item.LastLocal, time, callbacks);
					item.LastLocal = time;
					t.m_Elapsed = time;
					if (time >= d)
					{
						item.DoneForward = true;
						t.m_Complete = true;
						if (callbacks)
						{
							Call(t.m_OnComplete);
						}
					}
				}
			}
			else
			{
				float position = m_Duration - local;
				for (int i = items.Length - 1; i >= 0; i--)
				{
					Item item = items[i];
					if (item.DoneBackward || item.Callback != null || item.At + item.Tween.NestedDuration < position)
					{
						continue;
					}
					Tween t = item.Tween;
					if (!t.m_Active || t.TargetDestroyed)
					{
						item.DoneBackward = true;
						continue;
					}
					float time = Math.Max(position - item.At, 0f);
					t.Goto(item.LastLocal, time, false);
					item.LastLocal = time;
					t.m_Elapsed = time;
					if (time <= 0f)
					{
						item.DoneBackward = true;
					}
				}
			}
		}

		/** Position on the time line at a time (yoyo's odd loops run backward). */
		private float PositionAt(float time)
		{
			int loop = LoopOf(time);
			float local = Mathf.Clamp(time - loop * m_Duration, 0f, m_Duration);
			return m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - local : local;
		}

		/** Sets the nested tweens' values at a position without callbacks (a nested sequence moved backward). */
		private void ApplyPosition(float position)
		{
			for (int i = m_Items.Count - 1; i >= 0; i--)
			{
				Item item = m_Items[i];
				if (item.Tween == null || !item.Tween.m_Active || item.Tween.TargetDestroyed || (item.At > position && item.LastLocal <= 0f))
				{
					continue;
				}
				float time = Mathf.Clamp(position - item.At, 0f, item.Tween.NestedDuration);
				item.Tween.Goto(item.LastLocal, time, false);
				item.LastLocal = time;
				item.DoneForward = time >= item.Tween.NestedDuration;
			}
		}

		/** Makes the next forward play start the time line afresh (a parent sequence restarts a loop). */
		private void Rewind()
		{
			m_CurrentLoop = -1;
			m_Elapsed = 0f;
			m_Complete = false;
		}

		#endregion
	}
}
