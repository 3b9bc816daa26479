// Stand-in for Vuforia's TrackerManager, ObjectTracker, MarkerTracker and StateManager: which trackables exist and can be seen.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	/** A tracker. Both start running, as Vuforia starts them when it initialises; the app stops and starts them. */
	public abstract class Tracker
	{
		public bool IsActive { get; private set; }

		internal Tracker()
		{
			IsActive = true;
		}

		public bool Start()
		{
			IsActive = true;
			VuforiaStandIn.TrackerChanged();
			return true;
		}

		public void Stop()
		{
			IsActive = false;
			VuforiaStandIn.TrackerChanged();
		}
	}

	public class ObjectTracker : Tracker
	{
		private readonly List<DataSet> m_DataSets = new List<DataSet>();

		public DataSet CreateDataSet()
		{
			DataSet dataSet = new DataSet();
			m_DataSets.Add(dataSet);
			return dataSet;
		}

		public bool ActivateDataSet(DataSet dataSet)
		{
			if (dataSet == null || dataSet.Path == null || !m_DataSets.Contains(dataSet))
			{
				return false;
			}
			dataSet.m_Active = true;
			return true;
		}

		public bool DeactivateDataSet(DataSet dataSet)
		{
			if (dataSet == null || !dataSet.m_Active)
			{
				return false;
			}
			dataSet.m_Active = false;
			return true;
		}

		/** Fails for an active data set, as Vuforia does; destroyTrackables also destroys the targets' scene objects. */
		public bool DestroyDataSet(DataSet dataSet, bool destroyTrackables)
		{
			if (dataSet == null || dataSet.m_Active || !m_DataSets.Remove(dataSet))
			{
				return false;
			}
			if (destroyTrackables)
			{
				foreach (ImageTarget target in dataSet.m_Trackables)
				{
					TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(target, true);
				}
			}
			return true;
		}

		public IEnumerable<DataSet> GetActiveDataSets()
		{
			return m_DataSets.FindAll(d => d.m_Active);
		}

		/// <summary>
		/// An empty body that always succeeds; Vuforia resets the extended tracking of the
		/// tracker's trackables.
		/// </summary>
		public bool ResetExtendedTracking()
		{
			return true;
		}
	}

	public class MarkerTracker : Tracker
	{
		internal readonly Dictionary<int, Marker> m_Markers = new Dictionary<int, Marker>();

		/** A frame marker and its scene object named after it; null when the id is taken, as Vuforia does. */
		public MarkerAbstractBehaviour CreateMarker(int markerID, string trackableName, float size)
		{
			if (m_Markers.ContainsKey(markerID))
			{
				Debug.LogError("[Vuforia] Marker id " + markerID + " already exists");
				return null;
			}
			Marker marker = new Marker { Name = trackableName, m_MarkerID = markerID };
			m_Markers[markerID] = marker;
			return TrackerManager.Instance.GetStateManager().CreateBehaviour<MarkerAbstractBehaviour>(marker);
		}

		public Marker GetMarkerByMarkerID(int markerID)
		{
			Marker marker;
			return m_Markers.TryGetValue(markerID, out marker) ? marker : null;
		}

		public bool DestroyMarker(Marker marker, bool destroyGameObject)
		{
			if (marker == null || !m_Markers.Remove(marker.m_MarkerID))
			{
				return false;
			}
			TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(marker, destroyGameObject);
			return true;
		}
	}

	public class StateManager
	{
		private readonly List<TrackableBehaviour> m_Behaviours = new List<TrackableBehaviour>();

		/** The live trackable behaviours, in creation order (a copy). */
		public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
		{
			m_Behaviours.RemoveAll(b => b == null);
			return m_Behaviours.ToArray();
		}

		public void DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObject)
		{
			foreach (TrackableBehaviour behaviour in m_Behaviours.ToArray())
			{
				if (ReferenceEquals(behaviour.m_Trackable, trackable))
				{
					m_Behaviours.Remove(behaviour);
					Object.Destroy(destroyGameObject ? (Object)behaviour.gameObject : behaviour);
				}
			}
		}

		internal T CreateBehaviour<T>(Trackable trackable) where T : TrackableBehaviour
		{
			T behaviour = new GameObject(trackable.Name).AddComponent<T>();
			behaviour.m_Trackable = trackable;
			m_Behaviours.Add(behaviour);
			return behaviour;
		}
	}

	public class TrackerManager
	{
		private static TrackerManager s_Instance;

		private readonly ObjectTracker m_ObjectTracker = new ObjectTracker();
		private readonly MarkerTracker m_MarkerTracker = new MarkerTracker();
		private readonly StateManager m_StateManager = new StateManager();

		static TrackerManager()
		{
			EngineLoop.OnReset += () => { s_Instance = null; };
		}

		public static TrackerManager Instance
		{
			get { return s_Instance ?? (s_Instance = new TrackerManager()); }
		}

		/// <summary>
		/// Both trackers exist from the start here, so this never needs InitTracker&lt;T&gt; first;
		/// in Vuforia it gives null until that tracker has been initialised.
		/// </summary>
		public T GetTracker<T>() where T : Tracker
		{
			if (m_ObjectTracker is T)
			{
				return m_ObjectTracker as T;
			}
			return m_MarkerTracker as T;
		}

		public StateManager GetStateManager()
		{
			return m_StateManager;
		}
	}
}
