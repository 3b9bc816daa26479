// Stand-in for Unity's ray casts: Ray, RaycastHit(2D), LayerMask, Physics/Physics2D and colliders, each collider taken as its world-space box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return ReferenceEquals(m_Collider, null) ? null : m_Collider.transform; } }
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return ReferenceEquals(m_Collider, null) ? null : m_Collider.transform; } }
	}

	public struct LayerMask
	{
		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}

	/** A 3D collider; the base class itself stands for a unit box around its transform. */
	public class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/** The world-space box around the collider. */
		public Bounds bounds
		{
			get { return WorldBox(LocalCenter(), LocalSize()); }
		}

		internal virtual Vector3 LocalCenter()
		{
			return Vector3.zero;
		}

		internal virtual Vector3 LocalSize()
		{
			return Vector3.one;
		}

		/** The world box around a local box, through the transform's position, rotation and scale. */
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 half = size * 0.5f;
			Bounds box = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -half.x : half.x),
					center.y + ((i & 2) == 0 ? -half.y : half.y),
					center.z + ((i & 4) == 0 ? -half.z : half.z));
				box.Encapsulate(t.TransformPoint(corner));
			}
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Vector3 LocalCenter()
		{
			return m_Center;
		}

		internal override Vector3 LocalSize()
		{
			return m_Size;
		}
	}

	/** A 2D collider; the base class itself stands for a unit square around its transform (in its x-y plane). */
	public class Collider2D : Behaviour
	{
		/** The world-space box around the collider (z is the transform's). */
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector2 offset = LocalOffset();
				Vector2 half = LocalSize() * 0.5f;
				Bounds box = new Bounds(t.TransformPoint(offset), Vector3.zero);
				for (int i = 0; i < 4; i++)
				{
					Vector3 corner = new Vector3(offset.x + ((i & 1) == 0 ? -half.x : half.x), offset.y + ((i & 2) == 0 ? -half.y : half.y), 0f);
					box.Encapsulate(t.TransformPoint(corner));
				}
				return box;
			}
		}

		internal virtual Vector2 LocalOffset()
		{
			return Vector2.zero;
		}

		internal virtual Vector2 LocalSize()
		{
			return Vector2.one;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		private Vector2 m_Offset = Vector2.zero;
		private Vector2 m_Size = Vector2.one;

		public Vector2 offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		public Vector2 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Vector2 LocalOffset()
		{
			return m_Offset;
		}

		internal override Vector2 LocalSize()
		{
			return m_Size;
		}
	}

	/** Ray casts against the enabled colliders on active GameObjects whose layer is in the mask (not those the ray starts in); the nearest hit wins (the older collider on a tie). */
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live<Collider>(layerMask))
			{
				if (!c.enabled)
				{
					continue;
				}
				float distance;
				if (HitBox(ray, c.bounds, out distance) && distance <= maxDistance && (!found || distance < hitInfo.m_Distance))
				{
					found = true;
					hitInfo.m_Collider = c;
					hitInfo.m_Distance = distance;
					hitInfo.m_Point = ray.GetPoint(distance);
				}
			}
			return found;
		}

		/** The distance along the ray to where it enters the box; no hit when the ray starts inside or on it, as in Unity. */
		internal static bool HitBox(Ray ray, Bounds box, out float distance)
		{
			float near = 0f;
			float far = float.PositiveInfinity;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 min = box.min;
			Vector3 max = box.max;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(da) < 1e-9f)
				{
					if (oa < lo || oa > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - oa) / da;
				float t2 = (hi - oa) / da;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				near = Math.Max(near, t1);
				far = Math.Min(far, t2);
				if (near > far)
				{
					return false;
				}
			}
			distance = near;
			return near > 1e-4f;
		}

		/** Live components of a type on active GameObjects whose layer is in the mask, in creation order. */
		internal static List<T> Live<T>(int layerMask) where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					T typed = c as T;
					if (!ReferenceEquals(typed, null) && !typed.m_Destroyed)
					{
						found.Add(typed);
					}
				}
			}
			return found;
		}
	}

	public static class Physics2D
	{
		/** Where the ray crosses the plane of each enabled 2D collider (its z) inside its box; the nearest crossing within distance. */
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			bool found = false;
			foreach (Collider2D c in Physics.Live<Collider2D>(layerMask))
			{
				if (!c.enabled)
				{
					continue;
				}
				Bounds box = c.bounds;
				float z = box.center.z;
				float t;
				if (Math.Abs(ray.direction.z) < 1e-9f)
				{
					if (Math.Abs(ray.origin.z - z) > 1e-6f)
					{
						continue;
					}
					t = 0f;
				}
				else
				{
					t = (z - ray.origin.z) / ray.direction.z;
				}
				if (t < 0f || t > distance || (found && t >= hit.m_Distance))
				{
					continue;
				}
				Vector3 p = ray.GetPoint(t);
				if (p.x < box.min.x || p.x > box.max.x || p.y < box.min.y || p.y > box.max.y)
				{
					continue;
				}
				found = true;
				hit.m_Collider = c;
				hit.m_Distance = t;
				hit.m_Point = new Vector2(p.x, p.y);
			}
			return hit;
		}
	}
}
