// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (uGUI): the current event system and the selected GameObject.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;

		private GameObject m_CurrentSelected;

		/** The first enabled EventSystem (null once it is disabled or destroyed). */
		public static EventSystem current
		{
			get { return s_Current; }
			set { s_Current = value; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/** Sends OnDeselect to the old selection and OnSelect to the new one. */
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == m_CurrentSelected)
			{
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
		}

		private void OnEnable()
		{
			if (s_Current == null)
			{
				s_Current = this;
			}
		}

		private void OnDisable()
		{
			if (ReferenceEquals(s_Current, this))
			{
				s_Current = null;
			}
		}
	}
}
