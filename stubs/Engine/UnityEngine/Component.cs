// Stand-in for Unity's Component, Behaviour and MonoBehaviour (lifecycle messages, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		private static int s_NextOrder;

		internal GameObject m_GameObject;
		internal int m_Order;

		/// <summary>
		/// Unity creates components only through AddComponent and warns when one is made with new,
		/// whereas in this stub the public constructor works. Each new component gets the next
		/// creation number. Register uses that number to order behaviours that share an execution
		/// order, and EngineLoop.Reset restarts the count.
		/// </summary>
		public Component()
		{
			m_Order = ++s_NextOrder;
		}

		internal static void ResetOrder()
		{
			s_NextOrder = 0;
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName()
		{
			return ReferenceEquals(m_GameObject, null) ? m_Name : m_GameObject.m_Name;
		}

		internal override void SetName(string value)
		{
			if (ReferenceEquals(m_GameObject, null))
			{
				m_Name = value;
			}
			else
			{
				m_GameObject.m_Name = value;
			}
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			DestroyComponent(true);
		}

		/** Sends the component's last messages; detach when the component alone is destroyed. */
		internal virtual void DestroyComponent(bool detach)
		{
			if (detach)
			{
				m_Destroyed = true;
				if (!ReferenceEquals(m_GameObject, null))
				{
					RemoveRef(m_GameObject.m_Components, this);
				}
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				OnEnabledChanged();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && !ReferenceEquals(m_GameObject, null) && m_GameObject.activeInHierarchy; }
		}

		internal virtual void OnEnabledChanged()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnabledState;
		internal bool m_Started;
		internal bool m_Registered;

		internal override void OnEnabledChanged()
		{
			if (!ReferenceEquals(m_GameObject, null) && !m_GameObject.m_IsAsset && EngineLoop.s_Suppress == 0)
			{
				Refresh();
			}
		}

		/** Brings the messages up to date: Awake once when first active, then OnEnable/OnDisable. */
		internal void Refresh()
		{
			if (m_Destroyed || ReferenceEquals(m_GameObject, null) || m_GameObject.m_IsAsset)
			{
				return;
			}
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				EngineLoop.Register(this);
				EngineLoop.Send(this, "Awake");
				if (m_Destroyed)
				{
					return;
				}
				active = m_GameObject.activeInHierarchy;
			}
			bool want = active && m_Enabled && m_Awoken;
			if (want && !m_EnabledState)
			{
				m_EnabledState = true;
				EngineLoop.Send(this, "OnEnable");
			}
			else if (!want && m_EnabledState)
			{
				m_EnabledState = false;
				EngineLoop.Send(this, "OnDisable");
			}
			if (!m_GameObject.activeInHierarchy)
			{
				EngineLoop.StopCoroutines(this, null);
			}
		}

		internal override void DestroyComponent(bool detach)
		{
			if (m_EnabledState)
			{
				m_EnabledState = false;
				EngineLoop.Send(this, "OnDisable");
			}
			EngineLoop.StopCoroutines(this, null);
			EngineLoop.CancelInvokes(this, null);
			if (m_Awoken)
			{
				EngineLoop.Send(this, "OnDestroy");
			}
			EngineLoop.Unregister(this);
			base.DestroyComponent(detach);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (m_Destroyed || ReferenceEquals(m_GameObject, null) || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			EngineLoop.AddCoroutine(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.m_Owner, this))
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine != null)
			{
				EngineLoop.StopCoroutines(this, routine);
			}
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		#endregion
	}
}
