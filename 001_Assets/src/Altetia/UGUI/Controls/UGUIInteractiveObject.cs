/*
 * Turns the Unity EventSystem's pointer down, up and click callbacks and its select and deselect
 * callbacks on this object into C# events. Each callback wraps the incoming data in a new
 * UGUIInteractionEventArgs and raises the matching event with this object as sender; DisposeSelf
 * drops every subscriber.
 */
namespace Altetia.UGUI.Controls {
    using Altetia.Events;

    using Altetia.Core;
    using UnityEngine;
    using UnityEngine.EventSystems;


	public class UGUIInteractiveObject : KMonoBehaviour, IPointerDownHandler,IEventSystemHandler,IPointerUpHandler,IPointerClickHandler,ISelectHandler,IDeselectHandler
	{
        public event System.EventHandler<UGUIInteractionEventArgs> OnDown;
        public event System.EventHandler<UGUIInteractionEventArgs> OnUp;
        public event System.EventHandler<UGUIInteractionEventArgs> OnClick;
        public event System.EventHandler<UGUIInteractionEventArgs> OnSelected;
        public event System.EventHandler<UGUIInteractionEventArgs> OnDeselected;

		public override void Awake () {
			base.Awake ();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			EventUtil.NotifyEvent<UGUIInteractionEventArgs>(OnDown, this, new UGUIInteractionEventArgs(eventData));
		}

		public void OnPointerUp(PointerEventData eventData)
		{
            EventUtil.NotifyEvent<UGUIInteractionEventArgs>(OnUp, this, new UGUIInteractionEventArgs(eventData));
		}

		/// <summary>
		/// Unity calls this only when press and release land on the same object, after OnPointerUp.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
            EventUtil.NotifyEvent<UGUIInteractionEventArgs>(OnClick, this, new UGUIInteractionEventArgs(eventData));
		}

		/// <summary>
		/// Runs when the EventSystem makes this object its current selection; OnDeselect runs when
		/// it stops being the selection.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
		{
            EventUtil.NotifyEvent<UGUIInteractionEventArgs>(OnSelected, this, new UGUIInteractionEventArgs(eventData));
		}

		public void OnDeselect(BaseEventData eventData)
		{
            EventUtil.NotifyEvent<UGUIInteractionEventArgs>(OnDeselected, this, new UGUIInteractionEventArgs(eventData));
		}

		protected override void DisposeSelf()
		{
            OnDown = null;
            OnUp = null;
            OnClick = null;
            OnSelected = null;
            OnDeselected = null;

			base.DisposeSelf();
		}

	}
}
