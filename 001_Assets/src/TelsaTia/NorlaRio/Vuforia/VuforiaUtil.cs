/*
 * Static helpers that run the Vuforia AR camera and trackers and load or unload tracking data for
 * AR activities. Activities are split by trackable type. Image-target activities become data sets
 * on the ObjectTracker, and frame-marker activities become markers on the MarkerTracker, built
 * from sets held by TrackableDataSetManager. The marker and data-set routines stop the tracker
 * they change, make their changes, and restart it only if it had been running. Each created marker
 * and each newly found image-target behaviour gets a SimpleTrackableEventHandler, whose
 * OnTrackingChanged callers join through AddTrackingChangedHandler and
 * RemoveTrackingChangedHandler.
 */
using UnityEngine;

using Vuforia;

using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Vuforia.Events;

using System;
using System.Linq;
using System.Collections.Generic;

using VData = TelsaTia.NorlaRio.Vuforia.Data;

namespace TelsaTia.NorlaRio.Vuforia
{

    public class VuforiaUtil
    {

        #region Public Functions

        /// <summary>
        /// Shows the AR camera object and passes its camera to the game camera controller's
        /// settings update. It then initialises the back camera before starting it, and finally
        /// starts the object tracker.
        /// </summary>
        public static void Start()
        {
            Log("Start", "#EA78FF");

            AppContent.Instance.AR_CAMERA_CONTROLLER.gameObject.SetActive(true);
            AppContent.Instance.GAME_CAMERA_CONTROLLER.UpdateCameraSettings(AppContent.Instance.AR_CAMERA_CONTROLLER.Camera);

            // Initialize camera:
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);

            // Start camera:
            CameraDevice.Instance.Start();

            // Start the tracker:
            StartTracker();
        }

        /// <summary>
        /// Reverses Start: the tracker stops first, then the AR camera object is hidden if its
        /// controller is not null, and the camera is stopped before being deinitialised.
        /// </summary>
        public static void Stop()
        {
            Log("Stop", "#EA78FF");

            // Stop the tracker:
            StopTracker();

            // Stop and deinit the camera:
            if (AppContent.Instance.AR_CAMERA_CONTROLLER != null)
            {
                AppContent.Instance.AR_CAMERA_CONTROLLER.gameObject.SetActive(false);
            }
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
        }

        /// <summary>
        /// Does nothing when no ObjectTracker exists.
        /// </summary>
        public static void StartTracker()
        {
            Log("Start Tracker", "#EA78FF");

            // Get the tracker.
            ObjectTracker _objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            // Make sure its going.
            if (_objTracker != null)
            {
                _objTracker.Start();
            }
        }

        public static void StopTracker()
        {
            Log("Stop Tracker", "#EA78FF");

            // Get the tracker.
            ObjectTracker _objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            if (_objTracker != null)
            {
                _objTracker.Stop();
            }
        }

        /// <summary>
        /// Extended tracking is reset with the tracker stopped. The tracker is restarted only if it
        /// had been active, so an idle tracker stays idle.
        /// </summary>
        public static void ResetExtendedTracking()
        {
            Log("Reset Extended Tracking", "#EA78FF");

            ObjectTracker _objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (_objectTracker != null)
            {
                bool _wasActive = _objectTracker.IsActive;

                _objectTracker.Stop();
                _objectTracker.ResetExtendedTracking();

                if (_wasActive)
                {
                    _objectTracker.Start();
                }
            }
        }

        /// <summary>
        /// Each branch receives a new, possibly empty list; the empty case returns early inside the
        /// called routine.
        /// </summary>
        public static void LoadAndActivateActivities(IEnumerable<ARActivityVO> _activities)
        {
            Log("Load And Activate Activities", "#EA78FF");

            VuforiaUtil.LoadAndActivateDataSets(GetActivitiesWithTrackableType(_activities, TrackableType.ImageTarget));
            VuforiaUtil.LoadAndActivateFrameMarkerSets(GetActivitiesWithTrackableType(_activities, TrackableType.FrameMarker));
        }

        public static void DeactivateAndUnloadActivities(IEnumerable<ARActivityVO> _activities)
        {
            Log("Deactivate And Unload Activities", "#EA78FF");

            VuforiaUtil.DeactivateAndUnloadDataSets(GetActivitiesWithTrackableType(_activities, TrackableType.ImageTarget));
            VuforiaUtil.DeactivateAndUnloadFrameMarkerSets(GetActivitiesWithTrackableType(_activities, TrackableType.FrameMarker));
        }
        
        /// <summary>
        /// Returns on a missing tracker or an empty list before touching tracker state. For each
        /// activity, the frame-marker set keyed by its DataSetName supplies the markers to create.
        /// </summary>
        public static void LoadAndActivateFrameMarkerSets(List<ARActivityVO> _activities)
        {
            Log("LoadAndActivateFrameMarkerSets", "#EA78FF");

            MarkerTracker _markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();

            if (_markerTracker == null)
            {
                LogError("Tracker couldn't be found.");
                return;
            }

            int _frameMarkerSets = _activities.Count;

            if (_frameMarkerSets == 0)
            {
                return;
            }

            bool _wasActive = false;

            // Records whether the tracker was running, so the final restart returns it to the same
            // state.
            if (_markerTracker.IsActive)
            {
                _wasActive = true;
                _markerTracker.Stop();
            }

            foreach (ARActivityVO _activityData in _activities)
            {
                VData.FrameMarkerSetVO _frameMarkerSet = VData.TrackableDataSetManager.GetFrameMarkerSetByKey(_activityData.DataSetName);
                List<VData.FrameMarkerVO> _frameMarkers = _frameMarkerSet.MarkerSet;

                foreach (VData.FrameMarkerVO _frameMarker in _frameMarkers)
                {
                    Log(string.Format("Marker created: {0}", _frameMarker.TrackableName), "#EA78FF");

                    // Created with the marker's id, trackable name and width from the set.
                    MarkerAbstractBehaviour _marker = _markerTracker.CreateMarker(_frameMarker.MarkerId, _frameMarker.TrackableName, _frameMarker.Width);

                    SimpleTrackableEventHandler _trackableEventHandler = _marker.gameObject.AddComponent<SimpleTrackableEventHandler>();

                    // Binds the handler to the activity, so tracking events on this marker can be
                    // tied back to it.
                    _trackableEventHandler.ActivityData = _activityData;
                }
            }

            if (_wasActive)
            {
                _markerTracker.Start();
            }
        }

        /// <summary>
        /// Mirrors the load routine but finds each marker by id. A marker the tracker does not know
        /// is logged and skipped, and the rest are still destroyed.
        /// </summary>
        public static void DeactivateAndUnloadFrameMarkerSets(List<ARActivityVO> _activities)
        {
            Log("Deactivate And Unload Frame Marker Sets", "#EA78FF");

            MarkerTracker _markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();

            if (_markerTracker == null)
            {
                LogError("Tracker couldn't be found.");
                return;
            }

            int _frameMarkerSets = _activities.Count;

            if (_frameMarkerSets == 0)
            {
                return;
            }

            bool _wasActive = false;

            if (_markerTracker.IsActive)
            {
                _wasActive = true;
                _markerTracker.Stop();
            }

            foreach (ARActivityVO _activityData in _activities)
            {
                VData.FrameMarkerSetVO _frameMarkerSet = VData.TrackableDataSetManager.GetFrameMarkerSetByKey(_activityData.DataSetName);
                List<VData.FrameMarkerVO> _frameMarkers = _frameMarkerSet.MarkerSet;

                foreach (VData.FrameMarkerVO _frameMarker in _frameMarkers)
                {
                    // Markers are looked up by id, not by name.
                    Marker _marker = _markerTracker.GetMarkerByMarkerID(_frameMarker.MarkerId);

                    if (_marker == null)
                    {
                        LogError(string.Format("Marker was null: {0}", _frameMarker.TrackableName));
                        continue;
                    }

                    Log(string.Format("Marker destroyed: {0}", _frameMarker.TrackableName), "#EA78FF");
                    _markerTracker.DestroyMarker(_marker, true);
                }
            }

            if (_wasActive)
            {
                _markerTracker.Start();
            }
        }

        /// <summary>
        /// Like the activity-based loader, but for one set given directly; no empty check is
        /// needed, and no activity is bound to the new handlers.
        /// </summary>
        public static void CreateFrameMarkers(VData.FrameMarkerSetVO _markerSet)
        {
            Log("Create Frame Markers", "#EA78FF");

            MarkerTracker _markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();

            if (_markerTracker == null)
            {
                LogError("Tracker couldn't be found.");
                return;
            }

            bool _wasActive = false;

            if (_markerTracker.IsActive)
            {
                _wasActive = true;
                _markerTracker.Stop();
            }

            foreach (VData.FrameMarkerVO _frameMarker in _markerSet.MarkerSet)
            {
                Log(string.Format("Marker created: {0}", _frameMarker.TrackableName), "#EA78FF");

                MarkerAbstractBehaviour _marker = _markerTracker.CreateMarker(_frameMarker.MarkerId, _frameMarker.TrackableName, _frameMarker.Width);

                _marker.gameObject.AddComponent<SimpleTrackableEventHandler>();
            }

            if (_wasActive)
            {
                _markerTracker.Start();
            }
        }

        /// <summary>
        /// Counterpart of CreateFrameMarkers; unknown marker ids are logged and skipped.
        /// </summary>
        public static void DestroyFrameMarkers(VData.FrameMarkerSetVO _markerSet)
        {
            Log("Destroy Frame Markers", "#EA78FF");

            MarkerTracker _markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();

            if (_markerTracker == null)
            {
                LogError("Tracker couldn't be found.");
                return;
            }

            bool _wasActive = false;

            if (_markerTracker.IsActive)
            {
                _wasActive = true;
                _markerTracker.Stop();
            }

            foreach (VData.FrameMarkerVO _frameMarker in _markerSet.MarkerSet)
            {
                Marker _marker = _markerTracker.GetMarkerByMarkerID(_frameMarker.MarkerId);

                if (_marker == null)
                {
                    LogError(string.Format("Marker was null: {0}", _frameMarker.TrackableName));
                    continue;
                }

                Log(string.Format("Marker destroyed: {0}", _frameMarker.TrackableName), "#EA78FF");
                _markerTracker.DestroyMarker(_marker, true);
            }

            if (_wasActive)
            {
                _markerTracker.Start();
            }
        }

        /// <summary>
        /// Each activity's data set must pass DataSet.Exists, then load, then activate. A data set
        /// that fails to load or activate is destroyed and the next activity is tried. Afterwards,
        /// every image-target behaviour lacking a handler gets one, is bound to an activity and
        /// starts extended tracking.
        /// </summary>
        public static void LoadAndActivateDataSets(List<ARActivityVO> _activities)
        {
            Log("Load And Activate DataSets", "#EA78FF");

            // Get the tracker.
            ObjectTracker _objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            // Log error if null.
            if (_objTracker == null)
            {
                LogError("Could not find ObjectTracker");
                return;
            }

            int _dataSets = _activities.Count;

            if (_dataSets == 0)
            {
                return;
            }

            bool _wasActive = false;

            // Stop the tracker and remember if we were running.
            if (_objTracker.IsActive)
            {
                _wasActive = true;
                _objTracker.Stop();
            }

            string _dataSetName;

            foreach (ARActivityVO _dataSetData in _activities)
            {
                _dataSetName = _dataSetData.DataSetName;

                // A missing data set is logged and skipped, and the remaining activities are still
                // processed.
                if (!DataSet.Exists(_dataSetName))
                {
                    LogError(string.Format("Could not find data set: '{0}'", _dataSetName));
                    continue;
                }

                // Create new data set object w/ path.
                DataSet _dataSet = _objTracker.CreateDataSet();
                if (!_dataSet.Load(_dataSetName))
                {
                    // Log error if not loaded.
                    LogError(string.Format("Could not load data set: '{0}'", _dataSetName));
                    // The created data set is destroyed, so a failed load leaves nothing behind on
                    // the tracker.
                    _objTracker.DestroyDataSet(_dataSet, false);
                    continue;
                }

                // Activate the data set.
                if (!_objTracker.ActivateDataSet(_dataSet))
                {
                    // Log error if we couldn't activate.
                    LogError(string.Format("Could not activate data set: '{0}'", _dataSetName));
                    _objTracker.DestroyDataSet(_dataSet, false);
                    continue;
                }

                Log(string.Format("Data set loaded and activated: '{0}'", _dataSetName), "#EA78FF");
            }

            // Walks all trackable behaviours, not only those from this call's data sets.
            StateManager _stateManager = TrackerManager.Instance.GetStateManager();
            IEnumerable<TrackableBehaviour> _trackableBehaviours = _stateManager.GetTrackableBehaviours();

            foreach (TrackableBehaviour _trackableBehaviour in _trackableBehaviours)
            {
                ImageTargetBehaviour _imageTargetBehaviour = _trackableBehaviour as ImageTargetBehaviour;

                // Skipping behaviours that already carry a handler keeps targets from earlier
                // calls bound to their first activity and avoids a second handler on one object.
                if (_imageTargetBehaviour == null || _imageTargetBehaviour.GetComponent<SimpleTrackableEventHandler>() != null) continue;

                SimpleTrackableEventHandler _trackableEventHandler = _imageTargetBehaviour.gameObject.AddComponent<SimpleTrackableEventHandler>();
        
                // The first activity whose TrackableNames contains this target's name, or null if
                // no activity lists it.
                _trackableEventHandler.ActivityData = GetActivityWithTrackableName(_activities, _imageTargetBehaviour.TrackableName);

                // Extended tracking starts only for targets that received a handler in this pass.
                _imageTargetBehaviour.ImageTarget.StartExtendedTracking();
            }

            // Make sure we restart the tracker if we were running.
            if (_wasActive)
            {
                _objTracker.Start();
            }
        }

        /// <summary>
        /// Returns on an empty list before doing anything else. Trackable behaviours whose names
        /// belong to the given activities are destroyed first, even before the tracker is looked up
        /// or stopped. Matching active data sets are then deactivated and destroyed with the
        /// tracker stopped.
        /// </summary>
        public static void DeactivateAndUnloadDataSets(List<ARActivityVO> _activities)
        {
            Log("Deactivate And Unload DataSets", "#EA78FF");

            int _dataSets = _activities.Count;
            if (_dataSets == 0)
            {
                return;
            }

            StateManager _stateManager = TrackerManager.Instance.GetStateManager();
            IEnumerable<TrackableBehaviour> _trackableBehaviours = _stateManager.GetTrackableBehaviours();

            // Trackables are gathered in full before any behaviour is destroyed, so the
            // enumeration finishes before the state manager changes.
            List<Trackable> _trackables = new List<Trackable>();
            foreach (TrackableBehaviour _trackableBehaviour in _trackableBehaviours)
            {
                if (GetActivityWithTrackableName(_activities, _trackableBehaviour.TrackableName) != null)
                {
                    _trackables.Add(_trackableBehaviour.Trackable);
                }
            }

            foreach (Trackable _trackable in _trackables)
            {
                _stateManager.DestroyTrackableBehavioursForTrackable(_trackable, true);
            }

            // Get the tracker.
            ObjectTracker _objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            bool _wasActive = false;

            // Log error if null.
            if (_objTracker == null)
            {
                LogError("Could not find ObjectTracker");
                return;
            }

            // Stop the tracker and remember if we were running.
            if (_objTracker.IsActive)
            {
                _wasActive = true;
                _objTracker.Stop();
            }

            // Active data sets are read once with the tracker stopped and matched against every
            // activity.
            var _activeDataSets = _objTracker.GetActiveDataSets();

            var _markedForDestroy = new List<DataSet>();

            foreach (ARActivityVO _dataSetData in _activities)
            {
                foreach (var _activeDataSet in _activeDataSets)
                {
                    // Matches on the file name without extension, so a data set whose path ends in
                    // Foo.xml matches the name Foo. The Contains check keeps a data set shared by
                    // two activities from being listed twice.
                    if (System.IO.Path.GetFileNameWithoutExtension(_activeDataSet.Path) == _dataSetData.DataSetName && !_markedForDestroy.Contains(_activeDataSet))
                    {
                        _markedForDestroy.Add(_activeDataSet);
                    }
                }
            }

            foreach (var _itemToDestroy in _markedForDestroy)
            {
                // Each data set is deactivated before it is destroyed.
                _objTracker.DeactivateDataSet(_itemToDestroy);
                _objTracker.DestroyDataSet(_itemToDestroy, false);
            }
            // Make sure we restart the tracker if we were running.
            if (_wasActive)
            {
                _objTracker.Start();
            }
        }

        /// <summary>
        /// Reaches only the handlers present now, so behaviours created by later loads are not
        /// subscribed; call it after loading.
        /// </summary>
        public static void AddTrackingChangedHandler(EventHandler<AREventArgs> _eventHandler)
        {
            Log("Add Tracking Changed Handler", "#EA78FF");

            StateManager _stateManager = TrackerManager.Instance.GetStateManager();
            IEnumerable<TrackableBehaviour> _trackableBehaviours = _stateManager.GetTrackableBehaviours();

            foreach (TrackableBehaviour _trackableBehaviour in _trackableBehaviours)
            {
                SimpleTrackableEventHandler _trackableEventHandler = _trackableBehaviour.gameObject.GetComponent<SimpleTrackableEventHandler>();

                if (_trackableEventHandler != null)
                {
                    _trackableEventHandler.OnTrackingChanged += _eventHandler;
                }
            }
        }

        /// <summary>
        /// Mirrors AddTrackingChangedHandler over the handlers present at the time of the call.
        /// </summary>
        public static void RemoveTrackingChangedHandler(EventHandler<AREventArgs> _eventHandler)
        {
            Log("Remove Tracking Changed Handler", "#EA78FF");

            StateManager _stateManager = TrackerManager.Instance.GetStateManager();
            IEnumerable<TrackableBehaviour> _trackableBehaviours = _stateManager.GetTrackableBehaviours();

            foreach (TrackableBehaviour _trackableBehaviour in _trackableBehaviours)
            {
                SimpleTrackableEventHandler _trackableEventHandler = _trackableBehaviour.gameObject.GetComponent<SimpleTrackableEventHandler>();

                if (_trackableEventHandler != null)
                {
                    _trackableEventHandler.OnTrackingChanged -= _eventHandler;
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Keeps input order and always returns a new list, which is empty when nothing matches.
        /// </summary>
        private static List<ARActivityVO> GetActivitiesWithTrackableType(IEnumerable<ARActivityVO> _activities, TrackableType _trackableType)
        {
            IEnumerator<ARActivityVO> _enumerator = _activities.GetEnumerator();

            List<ARActivityVO> _acts = new List<ARActivityVO>();

            while (_enumerator.MoveNext())
            {
                if (_enumerator.Current.TrackableType == _trackableType)
                {
                    _acts.Add(_enumerator.Current);
                }
            }

            return _acts;
        }

        /// <summary>
        /// First match wins; returns null when no activity lists the name.
        /// </summary>
        private static ARActivityVO GetActivityWithTrackableName(List<ARActivityVO> _activities, string _trackableName)
        {
            foreach (ARActivityVO _act in _activities)
            {
                if (_act.TrackableNames.Contains(_trackableName))
                {
                    return _act;
                }
            }

            return null;
        }

        /// <summary>
        /// A null colour logs plain text; otherwise the message is wrapped in a Unity rich-text
        /// color tag.
        /// </summary>
        private static void Log(object _message, string _color = "#EA78FF")
        {
            if (_color == null)
            {
                Debug.Log(string.Format("[VuforiaUtil] - {0}", _message.ToString()));
            }
            else
            {
                Debug.Log(string.Format("<color={0}>[VuforiaUtil] - {1}</color>", _color, _message.ToString()));
            }
        }

        /// <summary>
        /// Errors are logged without colour.
        /// </summary>
        private static void LogError(object _message)
        {
            Debug.LogError(string.Format("[VuforiaUtil] - {0}", _message.ToString()));
        }

        #endregion

    }

}
