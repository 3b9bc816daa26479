/*
 * Makes a UI word tile that shows a sprite and a label and re-raises its Unity button's click as a
 * C# OnClick event, with itself as sender. The button listener is only added in Start, so clicks
 * before Start raise nothing. Disposal drops every OnClick subscriber.
 */
using Altetia.Core;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
    public class VisualWordControl : KMonoBehaviour
    {
        #region Events
        public event EventHandler OnClick;
        #endregion

        #region UnitySerializedFields
        [SerializeField]
        private Button m_Button;
        [SerializeField]
        private TextMeshProUGUI m_Text;
        [SerializeField]
        private Image m_Image;
        #endregion

        #region Properties
        public Sprite Image
        {
            set
            {
                m_Image.sprite = value;
            }
        }
        public string Text
        {
            set
            {
                m_Text.text = value;
            }
        }
        #endregion

        #region Methods
        protected override void DisposeSelf()
        {
            OnClick = null;
            base.DisposeSelf();
        }

        public override void Start()
        {
            base.Start();
            m_Button.onClick.AddListener(HandleOnButtonClick);
        }

        /// <summary>
        /// Empties both the label and the picture so no stale word shows before the next one is
        /// assigned.
        /// </summary>
        public void Clear()
        {
            m_Text.text = string.Empty;
            m_Image.sprite = null;
        }
        #endregion

        #region EventHandling
        private void HandleOnButtonClick()
        {
            EventUtil.NotifyEvent(OnClick, this);
        }
        #endregion
    }
}
