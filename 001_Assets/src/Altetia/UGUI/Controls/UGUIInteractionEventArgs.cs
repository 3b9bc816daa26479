/*
 * Event arguments that carry the EventSystem data of one UI interaction to UGUIInteractiveObject's
 * listeners.
 */
namespace Altetia.UGUI.Controls {
    using Altetia.Events;
    using Altetia.Core;
    using UnityEngine;
    using UnityEngine.EventSystems;


    public class UGUIInteractionEventArgs : System.EventArgs {
        public BaseEventData EventData;

        public UGUIInteractionEventArgs(BaseEventData _eventData)
        {
            EventData = _eventData;
        }

    }

}
