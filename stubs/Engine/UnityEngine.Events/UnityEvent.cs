// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): runtime listeners only, called in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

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
}
