/*
 * Modal view with one cancel button. A click unsubscribes the button and raises OnCancelClick with
 * the view as sender. The view does not clear itself here and leaves that to whoever handles the
 * event.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Views
{
    [UIRequiredLibrary("LibraryScanningInstructionsAssets")]
    [UILayer("MODAL")]
    public class ScanningInstructionsView : AbstractKUGui
    {
        # region Inspector Variables

        [SerializeField] Button m_CancelBtn;

        #endregion

        #region Public Events

        public event EventHandler OnCancelClick;

        #endregion

        #region Life Cycle

        public override void Init()
        {
            base.Init();
            AddListeners();
        }

        protected override void DisposeSelf()
        {
            RemoveListeners();
            base.DisposeSelf();
        }
        
        #endregion

        #region Listeners

        void HandleCancelBtnOnClick()
        {
            // Unsubscribing first means a second tap before subscribers react cannot raise the
            // event twice.
            RemoveListeners();
            EventUtil.NotifyEvent(OnCancelClick, this);
        }

        void AddListeners()
        {
            m_CancelBtn.onClick.AddListener(HandleCancelBtnOnClick);
        }

        void RemoveListeners()
        {
            m_CancelBtn.onClick.RemoveListener(HandleCancelBtnOnClick);
        }

        #endregion
    }
}
