// Stand-in for Unity's Camera: projection settings and pinhole maths between world and screen; rendering gives blank images.
using System;

namespace UnityEngine
{
	/**
	 * Screen points are pixels from the bottom left of the camera's target (the screen, or targetTexture), z the
	 * distance in front of the camera. The projection is the perspective (or orthographic) one of the settings, or the
	 * projectionMatrix set last (cleared by ResetProjectionMatrix).
	 */
	public sealed class Camera : Behaviour
	{
		/** Unity's defaults, which the perspective and orthographic projections use. */
		private const float FieldOfView = 60f;
		private const float OrthographicSize = 5f;

		private float m_NearClipPlane = 0.3f;
		private float m_FarClipPlane = 1000f;
		private bool m_Orthographic;
		private float m_Depth;
		private int m_CullingMask = -1;
		private float m_Aspect = -1f;
		private RenderTexture m_TargetTexture;
		private bool m_HasCustomProjection;
		private Matrix4x4 m_CustomProjection;

		/** The first enabled camera on an active GameObject tagged "MainCamera", else the first camera on an active GameObject; null when none. */
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in GameObject.s_Live.ToArray())
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					foreach (Component c in go.m_Components)
					{
						Camera cam = c as Camera;
						if (ReferenceEquals(cam, null) || cam.m_Destroyed)
						{
							continue;
						}
						if (cam.m_Enabled && go.CompareTag("MainCamera"))
						{
							return cam;
						}
						if (ReferenceEquals(first, null))
						{
							first = cam;
						}
					}
				}
				return first;
			}
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		/** Width over height: the target's unless set. */
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); }
			set { m_Aspect = value; }
		}

		public RenderTexture targetTexture
		{
			get { return IsAlive(m_TargetTexture) ? m_TargetTexture : null; }
			set { m_TargetTexture = value; }
		}

		public int pixelWidth { get { return targetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? m_TargetTexture.height : Screen.height; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_HasCustomProjection)
				{
					return m_CustomProjection;
				}
				if (m_Orthographic)
				{
					float w = OrthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -OrthographicSize, OrthographicSize, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
			set
			{
				m_CustomProjection = value;
				m_HasCustomProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			m_HasCustomProjection = false;
		}

		/** Draws nothing: the target stays blank (RenderTexture.BlankColor). */
		public void Render()
		{
		}

		#region World and screen

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			Matrix4x4 p = projectionMatrix;
			float w = p.m30 * v.x + p.m31 * v.y + p.m32 * v.z + p.m33;
			if (Math.Abs(w) < 1e-12f)
			{
				w = 1e-12f;
			}
			float nx = (p.m00 * v.x + p.m01 * v.y + p.m02 * v.z + p.m03) / w;
			float ny = (p.m10 * v.x + p.m11 * v.y + p.m12 * v.z + p.m13) / w;
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, -v.z);
		}

		/** The world point at the screen point, position.z in front of the camera. */
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float nx = position.x / pixelWidth * 2f - 1f;
			float ny = position.y / pixelHeight * 2f - 1f;
			float vz = -position.z;
			// Solve the projection's x and y rows for the view-space x and y at that depth.
			float a = p.m00 - nx * p.m30;
			float b = p.m01 - nx * p.m31;
			float c = p.m10 - ny * p.m30;
			float d = p.m11 - ny * p.m31;
			float e = nx * (p.m32 * vz + p.m33) - p.m02 * vz - p.m03;
			float f = ny * (p.m32 * vz + p.m33) - p.m12 * vz - p.m13;
			float det = a * d - b * c;
			if (Math.Abs(det) < 1e-12f)
			{
				return transform.position;
			}
			float vx = (e * d - b * f) / det;
			float vy = (a * f - e * c) / det;
			return FromView(new Vector3(vx, vy, vz));
		}

		/** The ray from the near plane through the screen point. */
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 further = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
			return new Ray(near, further - near);
		}

		/** World to view space: the camera at the origin looking down -z, as Unity's worldToCameraMatrix. */
		private Vector3 ToView(Vector3 world)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (world - t.position);
			return new Vector3(local.x, local.y, -local.z);
		}

		private Vector3 FromView(Vector3 view)
		{
			Transform t = transform;
			return t.position + t.rotation * new Vector3(view.x, view.y, -view.z);
		}

		#endregion
	}
}
