/*
 * Each frame the hidden behaviour raises the pre-update event, runs the delayed calls that are
 * due, then raises the update event; the late-update event follows in LateUpdate. Subscribing or
 * scheduling creates the host, and destroying the current host clears every handler and pending
 * call.
 */
using System;
using System.Collections.Generic;
using Altetia.Events;
using UnityEngine;

namespace Altetia.Util
{
	/**
	 * Frame events and delayed calls for plain objects. Hosts itself on a hidden behaviour,
	 * created on first use, so it ticks before any KApplication exists.
	 **/
	public static class UpdateUtil
	{
		private class DelayedCall
		{
			public uint ID;
			public int FramesLeft;
			public float CallTime;
			public bool IsFrameCall;
			public Action Callback;
		}

		/// <summary>
		/// Puts this Update ahead of behaviours with a higher execution order, so subscribers tick
		/// before them.
		/// </summary>
		[DefaultExecutionOrder(-10000)]
		internal class UpdateUtilBehaviour : MonoBehaviour
		{
			private void Update()
			{
				EventUtil.NotifyEvent(s_OnPreUpdate, null, new UpdateEventArgs());
				runDelayedCalls();
				EventUtil.NotifyEvent(s_OnUpdate, null, new UpdateEventArgs());
			}

			private void LateUpdate()
			{
				EventUtil.NotifyEvent(s_OnLateUpdate, null, new UpdateEventArgs());
			}

			private void OnDestroy()
			{
				// Only the current host clears the shared state, so destroying a stale host leaves
				// a newer host's state alone.
				if (s_Host == this)
				{
					s_OnPreUpdate = null;
					s_OnUpdate = null;
					s_OnLateUpdate = null;
					s_Calls.Clear();
					s_Host = null;
				}
			}
		}

		private static UpdateUtilBehaviour s_Host;
		private static EventHandler<UpdateEventArgs> s_OnPreUpdate;
		private static EventHandler<UpdateEventArgs> s_OnUpdate;
		private static EventHandler<UpdateEventArgs> s_OnLateUpdate;
		private static readonly List<DelayedCall> s_Calls = new List<DelayedCall>();
		private static uint s_NextID = 1;

		#region Events

		public static event EventHandler<UpdateEventArgs> OnPreUpdate
		{
			add { EnsureHost(); s_OnPreUpdate += value; }
			remove { s_OnPreUpdate -= value; }
		}

		public static event EventHandler<UpdateEventArgs> OnUpdate
		{
			add { EnsureHost(); s_OnUpdate += value; }
			remove { s_OnUpdate -= value; }
		}

		public static event EventHandler<UpdateEventArgs> OnLateUpdate
		{
			add { EnsureHost(); s_OnLateUpdate += value; }
			remove { s_OnLateUpdate -= value; }
		}

		#endregion

		internal static MonoBehaviour EnsureHost()
		{
			// Unity's null check is also true for a destroyed host, so a destroyed host is
			// replaced.
			if (s_Host == null)
			{
				GameObject host = new GameObject("UpdateUtil");
				UnityEngine.Object.DontDestroyOnLoad(host);
				s_Host = host.AddComponent<UpdateUtilBehaviour>();
			}
			return s_Host;
		}

		#region Delayed calls

		public static uint CallLaterFrames(int _frames, Action _callback)
		{
			return addCall(new DelayedCall { FramesLeft = _frames, IsFrameCall = true, Callback = _callback });
		}

		public static uint CallLaterSeconds(float _seconds, Action _callback)
		{
			return addCall(new DelayedCall { CallTime = Time.time + _seconds, Callback = _callback });
		}

		public static void CancelCall(uint _id)
		{
			s_Calls.RemoveAll(call => call.ID == _id);
		}

		private static uint addCall(DelayedCall _call)
		{
			EnsureHost();
			// IDs start at 1. CancelCall with an ID that is not pending does nothing.
			_call.ID = s_NextID++;
			s_Calls.Add(_call);
			return _call.ID;
		}

		private static void runDelayedCalls()
		{
			List<DelayedCall> due = new List<DelayedCall>();
			// Iterates over a snapshot, so a call that a callback schedules in this pass is first
			// checked on the next Update.
			foreach (DelayedCall call in s_Calls.ToArray())
			{
				// FramesLeft is decremented before the test: 2 runs on the second Update after
				// scheduling, and 0 runs on the next one.
				if (call.IsFrameCall ? --call.FramesLeft <= 0 : Time.time >= call.CallTime)
				{
					due.Add(call);
				}
			}
			foreach (DelayedCall call in due)
			{
				// A call that an earlier callback cancelled in this pass is no longer in the list,
				// so it is skipped.
				if (s_Calls.Remove(call))
				{
					call.Callback();
				}
			}
		}

		#endregion
	}
}
