// Stand-in-only entry for the device camera (no Vuforia counterpart): the Player's track/lose commands and tests call it.
using System.Collections.Generic;

namespace Vuforia
{
	public static class VuforiaStandIn
	{
		/** The pages the camera points at (found by a track that reached them, until lose or the camera stops), with their status. */
		private static readonly Dictionary<string, TrackableBehaviour.Status> s_InView = new Dictionary<string, TrackableBehaviour.Status>();

		static VuforiaStandIn()
		{
			UnityEngine.EngineLoop.OnReset += s_InView.Clear;
		}

		/** Whether the app has the camera running (CameraDevice Init + Start, not yet Stop). */
		public static bool IsCameraRunning
		{
			get { return CameraDevice.Instance.m_Started; }
		}

		/**
		 * Sets the status of every live trackable behaviour named trackableName and calls its handlers when the status
		 * changed. A found status (DETECTED, TRACKED, EXTENDED_TRACKED) only reaches trackables the camera can see: the
		 * camera running, their tracker active and, for an image target, its data set active. NOT_FOUND and UNKNOWN
		 * always apply. Returns how many behaviours now hold the status (0: no such trackable, or not in view).
		 */
		public static int SetTrackableStatus(string trackableName, TrackableBehaviour.Status status)
		{
			bool found = status == TrackableBehaviour.Status.DETECTED
				|| status == TrackableBehaviour.Status.TRACKED
				|| status == TrackableBehaviour.Status.EXTENDED_TRACKED;
			if (!found)
			{
				s_InView.Remove(trackableName);
			}
			int count = 0;
			foreach (TrackableBehaviour behaviour in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
			{
				if (behaviour.TrackableName != trackableName || (found && !CanSee(behaviour)))
				{
					continue;
				}
				behaviour.SetStatus(status);
				count++;
			}
			if (found && count > 0)
			{
				s_InView[trackableName] = status;
			}
			return count;
		}

		/** A tracker stopped or started: the pages in front of the camera are lost, or found again, as Vuforia reports them. */
		internal static void TrackerChanged()
		{
			foreach (TrackableBehaviour behaviour in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
			{
				TrackableBehaviour.Status status;
				if (behaviour.TrackableName != null && s_InView.TryGetValue(behaviour.TrackableName, out status))
				{
					behaviour.SetStatus(CanSee(behaviour) ? status : TrackableBehaviour.Status.NOT_FOUND);
				}
			}
		}

		/** The camera stopped: the user has turned away from the pages. */
		internal static void CameraStopped()
		{
			s_InView.Clear();
		}

		private static bool CanSee(TrackableBehaviour behaviour)
		{
			if (!IsCameraRunning)
			{
				return false;
			}
			ImageTarget target = behaviour.Trackable as ImageTarget;
			if (target != null)
			{
				return TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive && target.m_DataSet.m_Active;
			}
			return TrackerManager.Instance.GetTracker<MarkerTracker>().IsActive;
		}
	}
}
