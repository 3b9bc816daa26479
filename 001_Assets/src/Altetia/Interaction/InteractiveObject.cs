/*
 * Component that receives the manager's internal press and focus calls and raises matching events.
 * Each press call stores the cursor position, raises its event with fresh InteractionEventArgs,
 * then copies the args' passthrough flag into the shared state, which decides whether the
 * manager's cast continues behind this object.
 */
using System;
using UnityEngine;
using Altetia.Core;

namespace Altetia.Interaction
{
    public class InteractiveObject : KMonoBehaviour
    {
        public event EventHandler<InteractionEventArgs> OnDown;
        public event EventHandler<InteractionEventArgs> OnUp;
        public event EventHandler<InteractionEventArgs> OnUpOutside;
        public event EventHandler<InteractionEventArgs> OnPressed;
        public event EventHandler<InteractionEventArgs> OnMove;
        public event EventHandler<InteractionEventArgs> OnFocusGained;
        public event EventHandler<InteractionEventArgs> OnFocusLost;

        public bool AllowInteractionPassthrough = false;

        /// <summary>
        /// Set by a press and cleared by any release, inside or outside, so OnPressed fires only
        /// when a release follows a press on this object.
        /// </summary>
        protected bool m_IsDown = false;

        private Vector2 m_MouseScreenPosition;

        public Vector2 MouseScreenPosition { get { return m_MouseScreenPosition; } }

        private bool m_IsInFocus;
        public bool IsInFocus
        {
            get
            {
                return m_IsInFocus;
            }
            private set
            {
                m_IsInFocus = value;
            }
        }

        public InteractiveObject()
            : base()
        {

        }

        private void StoreState(InteractionState _state)
        {
            m_MouseScreenPosition = _state.MouseScreenPosition;
        }

        internal void MPressDown(InteractionState _state)
        {
            m_IsDown = true;
            StoreState(_state);

            InteractionEventArgs _e = new InteractionEventArgs(this);

            EventUtil.NotifyEvent(OnDown, this, _e);

            // Carries AllowInteractionPassthrough, or a handler's override of it, back to the
            // manager's cast loop.
            _state.PassthroughCurrentInteraction = _e.PassthroughCurrentInteraction;
        }

        internal void MPressUp(InteractionState _state)
        {
            // Captured before clearing so OnPressed, raised after OnUp with the same args, only
            // marks a completed press and release on this object.
            bool _wasDown = m_IsDown;
            m_IsDown = false;
            StoreState(_state);

            InteractionEventArgs _e = new InteractionEventArgs(this);

            EventUtil.NotifyEvent(OnUp, this, _e);

            if (_wasDown)
            {
                EventUtil.NotifyEvent(OnPressed, this, _e);
            }

            _state.PassthroughCurrentInteraction = _e.PassthroughCurrentInteraction;
        }

        internal void MPressUpOutside(InteractionState _state)
        {
            m_IsDown = false;
            StoreState(_state);

            InteractionEventArgs _e = new InteractionEventArgs(this);

            EventUtil.NotifyEvent(OnUpOutside, this, _e);

            _state.PassthroughCurrentInteraction = _e.PassthroughCurrentInteraction;
        }

        internal void MPressMove(InteractionState _state)
        {
            StoreState(_state);

            InteractionEventArgs _e = new InteractionEventArgs(this);

            EventUtil.NotifyEvent(OnMove, this, _e);

            _state.PassthroughCurrentInteraction = _e.PassthroughCurrentInteraction;
        }

        /// <summary>
        /// Focus calls don't touch the interaction state, so focus handlers can't request
        /// passthrough.
        /// </summary>
        internal void MFocusGained()
        {
            m_IsInFocus = true;
            EventUtil.NotifyEvent(OnFocusGained, this, new InteractionEventArgs(this));
        }

        internal void MFocusLost()
        {
            m_IsInFocus = false;
            EventUtil.NotifyEvent(OnFocusLost, this, new InteractionEventArgs(this));
        }

        protected override void DisposeSelf()
        {
            OnDown = null;
            OnUp = null;
            OnUpOutside = null;
            OnPressed = null;
            OnMove = null;

            OnFocusGained = null;
            OnFocusLost = null;

            base.DisposeSelf();
        }
    }
}
