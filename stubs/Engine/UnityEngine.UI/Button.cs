// Stand-in for Unity's UnityEngine.UI.Button (uGUI): onClick, run by a tap (Press) or a left-button pointer click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		/**
		 * Stand-in only: what a user's tap does. When the button is active, enabled and interactable, runs onClick
		 * (a listener's exception is logged, as the event system does) and returns true; otherwise does nothing.
		 */
		public bool Press()
		{
			if (!IsActive() || !IsInteractable())
			{
				return false;
			}
			try
			{
				m_OnClick.Invoke();
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
			}
			return true;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}
	}
}
