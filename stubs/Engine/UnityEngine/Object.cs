// Stand-in for Unity's Object: identity, "destroyed equals null", Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID;

		internal int m_InstanceID;
		internal string m_Name;
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceID = NextInstanceID();
		}

		internal static int NextInstanceID()
		{
			return ++s_NextInstanceID;
		}

		internal static void ResetIDs()
		{
			s_NextInstanceID = 0;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		/** List lookups by reference: Equals makes every destroyed object equal to null and to each other. */
		internal static int IndexOfRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		internal static bool RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = IndexOfRef(list, item);
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
			return i >= 0;
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = IsAlive(x);
			bool yAlive = IsAlive(y);
			if (!xAlive || !yAlive)
			{
				return !xAlive && !yAlive;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return !IsAlive(this);
			}
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return (name ?? string.Empty) + " (" + GetType().FullName + ")";
		}

		/** The copy Instantiate makes of an object that is not a GameObject or Component: shallow by default. */
		protected internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = NextInstanceID();
			copy.m_Destroyed = false;
			return copy;
		}

		/** Destroys now, with the messages; overridden by GameObject and Component. */
		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
				return;
			}
			obj.DestroyNow();
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// The allowDestroyingAssets flag is ignored in this stub, so assets are destroyed like
			// any other object. In Unity, destroying an asset without passing true is refused with
			// an error.
			DestroyImmediate(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component)
			{
				go = ((Component)target).m_GameObject;
			}
			if (!IsAlive(go))
			{
				return;
			}
			// This stub marks the root GameObject even when the target is a child. Unity accepts
			// only root GameObjects or components on them, and otherwise logs a warning and does
			// not keep the object.
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		#endregion

		#region Find

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindLive(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in FindLive(typeof(T)))
			{
				found.Add((T)o);
			}
			return found.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(FindLive(type)).ToArray();
		}

		/** Live objects of a type on active GameObjects, in creation order. */
		private static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		#endregion
	}
}
