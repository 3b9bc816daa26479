/*
 * UI card that wraps a Button, an Image and a particle system. It re-raises button clicks as its
 * own OnClick event, with itself as sender, and plays its particles on a match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Altetia.Core;
using Altetia.Util;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    public class MatchCard : KMonoBehaviour
    {
        public event EventHandler OnClick;

        [SerializeField]
        protected Button m_Button;
        [SerializeField]
        protected Image m_Image;
        [SerializeField]
        protected ParticleSystem m_Particles;
        [SerializeField]
        protected Transform m_UIContainer;

        /// <summary>
        /// Setting a sprite also resizes the image to the sprite's native size.
        /// </summary>
        public Sprite Image { set { m_Image.sprite = value; m_Image.SetNativeSize(); } }

        private bool m_Enabled;
        /// <summary>
        /// Keeps the button's interactable flag in step with this value.
        /// </summary>
        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; m_Button.interactable = m_Enabled; } }

        public override void Start()
        {
            base.Start();

            m_Button.onClick.AddListener(HandleOnButtonClick);
        }

        /// <summary>
        /// Removes the listener added in Start and drops every OnClick subscriber before base
        /// cleanup.
        /// </summary>
        protected override void DisposeSelf()
        {
            m_Button.onClick.RemoveListener(HandleOnButtonClick);

            OnClick = null;

            base.DisposeSelf();
        }

        public void DoMatch()
        {
            m_Particles.Play();
        }

        protected virtual void HandleOnButtonClick()
        {
            EventUtil.NotifyEvent(OnClick, this);
        }
    }
}
