using System.Collections.Generic;
using UnityEngine;
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.Vuforia
{
	/// <summary>
	/// Class <c>GameCameraController</c> manages main camera that views the game scene.		
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class GameCameraController : KMonoBehaviour
	{
		// INSPECTOR PROPERTIES
		[SerializeField]
		private Camera m_Camera;

		/// <summary>
		/// Serialized hack component.
		/// </summary>
		[SerializeField]
		private Transform m_HackAndroidFix;

		// PROPERTIES
		public Camera Camera																			{	get 							{	return m_Camera;		}	}

		// Tracking.
		private Transform m_FollowTarget;
		private bool m_IsStatic;

		// Match or follow distance.
		private float m_FollowExactThreshold;
		private float m_FollowExactStaticThreshold = 0.001f;
		private float m_FollowExactDynamicThreshold = 3f;

		// Follow the target.
		private float m_FollowSpeed = 8f;
		private float m_PanVertical;
		private float m_PanVerticalMin = -10f;
		private float m_PanVerticalMax = 45f;
		private float m_PanVerticalCurrent;
		public float PanVertical
		{
			get
			{
				return m_PanVertical;
			}
			set
			{
				// Pan input is ignored until the camera has matched its target. FollowTarget and
				// StopFollowTarget clear the match.
				if (!m_IsMatched) return;

				m_PanVertical = Mathf.Clamp(value, m_PanVerticalMin, m_PanVerticalMax);
				// The value is an absolute angle, so the camera turns by the difference from the
				// last applied angle. Setting 30 after 10 turns 20 degrees about the world X axis
				// through the origin.
				this.transform.RotateAround(Vector3.zero, Vector3.right, m_PanVertical - m_PanVerticalCurrent);
				m_PanVerticalCurrent = m_PanVertical;
				m_PanVerticalCurrent = Mathf.Clamp(value, m_PanVerticalMin, m_PanVerticalMax);
			}
		}

		// Sets the bounds to keep the AR card inside the viewport.
		private bool m_IsMatched;
		private Bounds m_GameBounds;
		private readonly List<Vector3> m_BoundsPoints = new List<Vector3>();
		public Bounds GameBounds
		{
			set
			{
				m_GameBounds = value;

				Vector3 min = value.min;
				Vector3 max = value.max;

				// Caches the eight corners of the box so UpdateClipPlanes can find the farthest
				// one.
				m_BoundsPoints.Clear();
				m_BoundsPoints.Add(new Vector3(min.x, min.y, min.z));
				m_BoundsPoints.Add(new Vector3(max.x, min.y, min.z));
				m_BoundsPoints.Add(new Vector3(min.x, max.y, min.z));
				m_BoundsPoints.Add(new Vector3(max.x, max.y, min.z));

				m_BoundsPoints.Add(new Vector3(min.x, min.y, max.z));
				m_BoundsPoints.Add(new Vector3(max.x, min.y, max.z));
				m_BoundsPoints.Add(new Vector3(min.x, max.y, max.z));
				m_BoundsPoints.Add(new Vector3(max.x, max.y, max.z));
			}
		}

		// INITIALIZATION

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		protected override void DisposeSelf()
		{
			StopFollowTarget();

			base.DisposeSelf();
		}

		// UPDATES

		/// <summary>
		/// Updates the camera settings.
		/// </summary>
		/// <param name="_camera">Source camera.</param>
		public void UpdateCameraSettings(Camera _camera)
		{
			m_Camera.projectionMatrix = _camera.projectionMatrix;
		}

		// FOLLOWING

		/// <summary>
		/// Follows the target.
		/// </summary>
		/// <param name="_followTarget">Follow target.</param>
		/// <param name="_isStatic">If set to <c>true</c> the target is static.</param>
		public void FollowTarget(Transform _followTarget, bool _isStatic)
		{
			// Passing the current target again changes nothing and keeps the existing match state.
			if (_followTarget == m_FollowTarget) return;

			// Reset.
			StopFollowTarget();

			// Track.
			m_FollowTarget = _followTarget;
			m_IsStatic = _isStatic;
			m_IsMatched = false;

			// Match exact component.
			m_FollowExactThreshold = m_IsStatic ? m_FollowExactStaticThreshold : m_FollowExactDynamicThreshold;

			// Initiate follow.
			StartFollowTarget();
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			// Both cameras get the same pose: 10 units above the origin, looking straight down.
			Transform arCamera = AppContent.Instance.AR_CAMERA_CONTROLLER.transform;
			Vector3 cameraResetPosition = new Vector3(0f, 10f, 0f);
			transform.position = cameraResetPosition;
			arCamera.position = cameraResetPosition;

			Quaternion cameraResetRotation = Quaternion.Euler(90f, 0f, 0f);
			transform.rotation = cameraResetRotation;
			arCamera.rotation = cameraResetRotation;
		}

		/// <summary>
		/// Stops the follow target.
		/// </summary>
		public void StopFollowTarget()
		{
			// Both handlers are removed so a new target never inherits an old subscription.
			// Removing a handler that is not subscribed does nothing.
			UpdateUtil.OnLateUpdate -= ApproachTargetTransform;
			UpdateUtil.OnLateUpdate -= MatchTargetTransform;

			// Reset matching.
			m_IsMatched = false;

			// Reset tracking.
			m_FollowTarget = null;
		}

		/// <summary>
		/// Starts the follow target.
		/// </summary>
		private void StartFollowTarget()
		{
			UpdateUtil.OnLateUpdate += ApproachTargetTransform;
		}

		// HANDLERS

		/// <summary>
		/// Approachs the target.
		/// </summary>
		/// <param name="_sender">Sender.</param>
		/// <param name="_e">E.</param>
		private void ApproachTargetTransform(object _sender, UpdateEventArgs _e)
		{
			// Approach.
			float translate = Time.deltaTime * m_FollowSpeed;
			// Lerp and Slerp clamp the factor to 0..1. At 60 fps each frame closes about 8/60 ≈
			// 0.13 of the gap. A frame of 0.125 s or longer jumps straight to the target.
			transform.position = Vector3.Lerp(transform.position, m_FollowTarget.position, translate);
			transform.rotation = Quaternion.Slerp(transform.rotation, m_FollowTarget.rotation, translate);

			// If matched, use direct match rather than smooth approach.
			if (Mathf.Abs(Vector3.Distance(transform.position, m_FollowTarget.position)) < m_FollowExactThreshold)
			{
				UpdateUtil.OnLateUpdate -= ApproachTargetTransform;
				m_IsMatched = true;

				if (m_IsStatic)
				{
					// A static target is matched once. No per-frame match handler is added.
					MatchTargetTransform(null, null);
				}
				else
				{
					UpdateUtil.OnLateUpdate += MatchTargetTransform;
				}
			}

			// Update the frustum.
			UpdateClipPlanes();
			UpdateHackTexture();
		}

		/// <summary>
		/// Matchs the target.
		/// </summary>
		/// <param name="_sender">Sender.</param>
		/// <param name="_e">E.</param>
		private void MatchTargetTransform(object _sender, UpdateEventArgs _e)
		{
			transform.position = m_FollowTarget.position;
			transform.rotation = m_FollowTarget.rotation;

			// Update the frustum.
			UpdateClipPlanes();
			UpdateHackTexture();
		}

		/// <summary>
		/// Updates the frustum.
		/// Set the near far to include the maximum of the camera.
		/// </summary>
		private void UpdateClipPlanes()
		{
			// The clip planes stay unchanged until GameBounds has been set.
			if (m_BoundsPoints.Count == 0) return;

			// Find the distance to the furthest point on the object.
			Vector3 cameraPosition = transform.position;
			// Safe as a starting value because at least one corner exists here.
			float maxDistance = float.MinValue;
			float d;
			for (int i = 0; i < m_BoundsPoints.Count; i++)
			{
				d = Vector3.Distance(cameraPosition, m_BoundsPoints[i]);
				if (d > maxDistance) maxDistance = d;
			}

			// The near plane sits at the nearest point of the bounds, but no closer than 0.1.
			// Inside the bounds ClosestPoint returns the camera position, so the near plane
			// becomes 0.1.
			m_Camera.nearClipPlane = Mathf.Max(Vector3.Distance(cameraPosition, m_GameBounds.ClosestPoint(cameraPosition)), 0.1f);
			m_Camera.farClipPlane = maxDistance;
		}

		private void UpdateHackTexture()
		{
			Vector3 fixPos = m_HackAndroidFix.localPosition;
			// Keeps m_HackAndroidFix one unit past the near clip plane along local z, so it
			// follows the frustum every time it is updated.
			fixPos.z = m_Camera.nearClipPlane + 1f;
			m_HackAndroidFix.localPosition = fixPos;
		}
	}
}
