/*
 * A 3D object that is clicked through Unity's event system by way of its required Collider. Clicks
 * raise OnClick only while the button is enabled. Setting Enabled also toggles the collider, so a
 * disabled button stops receiving pointer hits. Subclasses hook into InternalPointerClick, which
 * runs before subscribers are notified.
 */
using System;
using Altetia.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TelsaTia.NorlaRio.Game
{
    [RequireComponent(typeof(Collider))]
    public class Simple3DButton : KMonoBehaviour, IPointerClickHandler
    {
        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                m_Collider.enabled = m_Enabled;
            }
        }

        private Collider m_Collider;
        private bool m_Enabled = true;

        public event EventHandler OnClick;

        public override void Awake()
        {
            base.Awake();
            m_Collider = GetComponent<Collider>();
        }

        protected override void DisposeSelf()
        {
            OnClick = null;
            base.DisposeSelf();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_Enabled)
            {
                InternalPointerClick();
                OnClick.NotifyEvent(this);
            }
        }

        protected virtual void InternalPointerClick()
        {
        }
    }
}
