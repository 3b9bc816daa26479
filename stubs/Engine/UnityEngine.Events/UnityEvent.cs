// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners only, called in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			if (call != null)
			{
				m_Calls.Add(call);
			}
		}

		/** Removes every registration of that method on that target. */
		public void RemoveListener(UnityAction call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		/** Calls the listeners registered when Invoke starts, in order; a listener's exception stops the rest, as in Unity. */
		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
			{
				call();
			}
		}
	}

	public abstract class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			if (call != null)
			{
				m_Calls.Add(call);
			}
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
