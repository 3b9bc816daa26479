// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData (uGUI): plain data the Player fills in.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem m_EventSystem;
		private bool m_Used;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		/// <summary>
		/// Unlike Unity, this stub has no Reset method, so once Use is called, used stays true.
		/// </summary>
		public bool used { get { return m_Used; } }

		public void Use()
		{
			m_Used = true;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2,
		}

		public PointerEventData(EventSystem eventSystem)
			: base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public GameObject pointerPress { get; set; }
		public bool dragging { get; set; }
	}
}
