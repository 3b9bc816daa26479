using UnityEngine;
using System;

using Altetia.Core;

using Vuforia;

using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Vuforia.Events;

namespace TelsaTia.NorlaRio.Vuforia
{
	/// <summary>
	/// <c>SimpleTrackableEventHandler</c> filters and notifies Vuforia tracking events.
	/// </summary>
	public class SimpleTrackableEventHandler : KMonoBehaviour, ITrackableEventHandler
	{
		// EVENTS
		public event EventHandler<AREventArgs> OnTrackingChanged;

		// PROPERTIES
		public ARActivityVO ActivityData																{	get; set;												}

		// Components.
		private TrackableBehaviour m_TrackableBehaviour;

		// INITIALIZATION

		/// <summary>
		/// Start this instance.
		/// </summary>
		public override void Start()
		{
			base.Start();

            // Components.
			m_TrackableBehaviour = GetComponent<TrackableBehaviour>();
			// Renames the GameObject after its trackable, for example "[Trackable] - Page1". The
			// registration below is undone in DisposeSelf.
			name = string.Format("[Trackable] - {0}", m_TrackableBehaviour.TrackableName);

            // Register handler to subscribe to changes to this trackable.
            m_TrackableBehaviour.RegisterTrackableEventHandler(this);
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		protected override void DisposeSelf()
		{
			OnTrackingChanged = null;
			ActivityData = null;

			// Null if Start never ran, and then there is nothing to unregister.
			if (m_TrackableBehaviour != null)
			{
				// Component.
				m_TrackableBehaviour.UnregisterTrackableEventHandler(this);

				// Reference.
				m_TrackableBehaviour = null;
			}

			base.DisposeSelf();
		}

		// HANDLERS

		/// <summary>
		/// Filter and notify Vuforia tracking state changes.
		/// </summary>
		/// <param name="previousStatus">Previous Vuforia status.</param>
		/// <param name="newStatus">Current Vuforia status.</param>
		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
		{
			Debug.Log(string.Format("Trackable State Changed: name={0}, state={1}", m_TrackableBehaviour.TrackableName, newStatus));

			switch (newStatus)
			{
				// Lost: reported with false.
				case TrackableBehaviour.Status.NOT_FOUND:
					// Notify AR has been lost.
					EventUtil.NotifyEvent(OnTrackingChanged, this, new AREventArgs(m_TrackableBehaviour.TrackableName, false, ActivityData));
					break;

				// UNKNOWN and DETECTED raise nothing, so listeners see only found and lost.
				case TrackableBehaviour.Status.UNKNOWN:
					break;

				case TrackableBehaviour.Status.DETECTED:
					break;

				case TrackableBehaviour.Status.TRACKED:
				// Both count as found. A move from TRACKED to EXTENDED_TRACKED therefore raises a
				// second found event with no lost event in between.
				case TrackableBehaviour.Status.EXTENDED_TRACKED:
					// Notify acquired target.
					EventUtil.NotifyEvent(OnTrackingChanged, this, new AREventArgs(m_TrackableBehaviour.TrackableName, true, ActivityData));
					break;
			}
		}
	}
}
