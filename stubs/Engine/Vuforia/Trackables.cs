// Stand-in for Vuforia's trackables: Trackable, ImageTarget, Marker, the TrackableBehaviours and their event handler.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public class Trackable
	{
		public string Name { get; internal set; }
	}

	public class ImageTarget : Trackable
	{
		internal DataSet m_DataSet;
		internal bool m_ExtendedTracking;

		public bool StartExtendedTracking()
		{
			m_ExtendedTracking = true;
			return true;
		}
	}

	public class Marker : Trackable
	{
		internal int m_MarkerID;
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	/** A trackable's scene object. Its status changes only through VuforiaStandIn.SetTrackableStatus (the camera). */
	public abstract class TrackableBehaviour : MonoBehaviour
	{
		public enum Status
		{
			NOT_FOUND,
			UNKNOWN,
			DETECTED,
			TRACKED,
			EXTENDED_TRACKED
		}

		internal Trackable m_Trackable;
		private readonly List<ITrackableEventHandler> m_Handlers = new List<ITrackableEventHandler>();

		public string TrackableName { get { return m_Trackable == null ? null : m_Trackable.Name; } }
		public Trackable Trackable { get { return m_Trackable; } }
		public Status CurrentStatus { get; private set; }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (!m_Handlers.Contains(handler))
			{
				m_Handlers.Add(handler);
			}
		}

		public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			return m_Handlers.Remove(handler);
		}

		/** Sets the status and, when it changed, calls the registered handlers (an exception is reported, not thrown). */
		internal void SetStatus(Status status)
		{
			Status previous = CurrentStatus;
			if (previous == status)
			{
				return;
			}
			CurrentStatus = status;
			foreach (ITrackableEventHandler handler in m_Handlers.ToArray())
			{
				try
				{
					handler.OnTrackableStateChanged(previous, status);
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
				}
			}
		}
	}

	public class ImageTargetBehaviour : TrackableBehaviour
	{
		public ImageTarget ImageTarget { get { return m_Trackable as ImageTarget; } }
	}

	public class MarkerAbstractBehaviour : TrackableBehaviour
	{
	}
}
