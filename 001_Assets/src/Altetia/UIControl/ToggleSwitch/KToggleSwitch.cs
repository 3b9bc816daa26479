/*
 * Two-state switch: a press flips IsOn, and the thumb moves to the position of the on or off
 * marker.
 */
using UnityEngine;
using Altetia.Events;
using Altetia.Util;
using Altetia.Interaction;

namespace Altetia.UIControl.ToggleSwitch
{
    public class KToggleSwitch : AbstractUIControl
    {
        [SerializeField]
        public Transform OnStateTransform;

        [SerializeField]
        public Transform OffStateTransform;

        [SerializeField]
        public Transform ThumbButton;

        /// <summary>
        /// Holds -1, 0 or 1. The value -1 means never set: it reads as off, but it makes the first
        /// assignment, true or false, position the thumb.
        /// </summary>
        protected int m_IsOn = -1;

        public bool IsOn
        {
            get { return m_IsOn == 1 ? true : false; }
            set
            {
                int newValue = value ? 1 : 0;
                if (m_IsOn != newValue)
                {
                    m_IsOn = newValue;
                    UpdateState();
                }
            }
        }

        public override void Awake()
        {
            base.Awake();
            OnPressed += HandleOnPressed;
        }

        private void HandleOnPressed(object _sender, InteractionEventArgs _e)
        {
            // From the unset state, a press turns the switch on.
            IsOn = !IsOn;
        }

        protected virtual void UpdateState()
        {
            if (m_IsOn == 1)
            {
                ThumbButton.position = OnStateTransform.position;
            }
            else
            {
                ThumbButton.position = OffStateTransform.position;
            }
        }
    }
}
