// Stand-in for Unity's GameObject: components, activation, tags and the scene's live-object registry.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		/** Live (scene) GameObjects in creation order; dormant prefab assets are not in it. */
		internal static readonly List<GameObject> s_Live = new List<GameObject>();

		/** While above zero, new GameObjects are dormant assets (the prefab reader). */
		internal static int s_CreatingAsset;

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		private string m_Tag = "Untagged";

		public GameObject()
			: this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_IsAsset = s_CreatingAsset > 0;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (!m_IsAsset)
			{
				s_Live.Add(this);
			}
		}

		public GameObject(string name, params Type[] components)
			: this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, and null or empty becomes "Untagged", unlike Unity, which
			// throws when the tag is not defined in the project's tag list.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		#region Activation

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy { get { return !m_IsAsset && !m_Destroyed && ActiveInTree; } }

		/** Active by the activeSelf chain alone (also for dormant assets). */
		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			RefreshActivation();
		}

		/** Sends Awake/OnEnable/OnDisable to the subtree's behaviours whose state changed. */
		internal void RefreshActivation()
		{
			if (EngineLoop.s_Suppress > 0 || m_IsAsset || m_Destroyed)
			{
				return;
			}
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && !mb.m_Destroyed && ReferenceEquals(mb.m_GameObject, this))
				{
					mb.Refresh();
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (ReferenceEquals(child.m_Parent, m_Transform))
				{
					child.m_GameObject.RefreshActivation();
				}
			}
		}

		#endregion

		#region Components

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asked for a type that is not a Component: " + componentType);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (typeof(RectTransform).IsAssignableFrom(componentType))
				{
					UseRectTransform();
				}
				return m_Transform;
			}
			if (componentType.IsAbstract)
			{
				Debug.LogError("Cannot add a component of the abstract type " + componentType.FullName);
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (required != null && ReferenceEquals(GetComponent(required), null))
					{
						AddComponent(required);
					}
				}
			}
			Component c = CreateComponent(componentType);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null) && EngineLoop.s_Suppress == 0 && !m_IsAsset)
			{
				mb.Refresh();
			}
			return c;
		}

		internal static Component CreateComponent(Type type)
		{
			try
			{
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
		}

		/** Replaces the plain Transform by a RectTransform, keeping pose, parent and children. */
		internal RectTransform UseRectTransform()
		{
			RectTransform rt = m_Transform as RectTransform;
			if (!ReferenceEquals(rt, null))
			{
				return rt;
			}
			Transform old = m_Transform;
			rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (!ReferenceEquals(old.m_Parent, null))
			{
				int index = IndexOfRef(old.m_Parent.m_Children, old);
				old.m_Parent.m_Children[index] = rt;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = rt;
				rt.m_Children.Add(child);
			}
			old.m_Children.Clear();
			old.m_Destroyed = true;
			m_Components[IndexOfRef(m_Components, (Component)old)] = rt;
			m_Transform = rt;
			return rt;
		}

		public T GetComponent<T>()
		{
			return Cast<T>(GetComponent(typeof(T)));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return CastAll<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return Cast<T>(GetComponentInChildren(typeof(T), false));
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return CastAll<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found, false);
			return found.ToArray();
		}

		private bool Collect(Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !ActiveInTree)
			{
				return false;
			}
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.m_GameObject.Collect(type, includeInactive, found, firstOnly) && firstOnly)
				{
					return true;
				}
			}
			return false;
		}

		public T GetComponentInParent<T>()
		{
			return Cast<T>(GetComponentInParent(typeof(T)));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				if (!t.m_GameObject.ActiveInTree)
				{
					continue;
				}
				Component c = t.m_GameObject.GetComponent(type);
				if (!ReferenceEquals(c, null))
				{
					return c;
				}
			}
			return null;
		}

		internal static T Cast<T>(Component c)
		{
			return ReferenceEquals(c, null) ? default(T) : (T)(object)c;
		}

		internal static T[] CastAll<T>(Component[] cs)
		{
			T[] result = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				result[i] = (T)(object)cs[i];
			}
			return result;
		}

		#endregion

		#region Find

		/** An active GameObject by name, or by a path of names ("Parent/Child", "/Root/Child"). */
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in s_Live.ToArray())
			{
				if (go.activeInHierarchy && go.MatchesPath(parts, fromRoot))
				{
					return go;
				}
			}
			return null;
		}

		private bool MatchesPath(string[] parts, bool fromRoot)
		{
			Transform t = m_Transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (ReferenceEquals(t, null) || t.m_GameObject.m_Name != parts[i])
				{
					return false;
				}
				t = t.m_Parent;
			}
			return !fromRoot || ReferenceEquals(t, null);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined just gives null in this stub, unlike Unity, which throws a
		/// UnityException for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in s_Live.ToArray())
			{
				if (go.activeInHierarchy && go.m_Tag == tag)
				{
					return go;
				}
			}
			return null;
		}

		#endregion

		#region Destroy

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			DisableTree();
			DestroyTree();
			Transform parent = m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null))
			{
				RemoveRef(parent.m_Children, m_Transform);
				m_Transform.m_Parent = null;
			}
		}

		private void DisableTree()
		{
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && mb.m_EnabledState)
				{
					mb.m_EnabledState = false;
					EngineLoop.Send(mb, "OnDisable");
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.DisableTree();
			}
		}

		private void DestroyTree()
		{
			if (m_Destroyed)
			{
				return;
			}
			foreach (Component c in m_Components.ToArray())
			{
				c.DestroyComponent(false);
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.DestroyTree();
			}
			foreach (Component c in m_Components)
			{
				c.m_Destroyed = true;
			}
			m_Destroyed = true;
			RemoveRef(s_Live, this);
		}

		#endregion
	}
}
