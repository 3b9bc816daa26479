/*
 * Modal on the MODAL layer that closes through a single button after running a caller-supplied
 * callback. The callback arrives in an AppPhotoLimitWarningModalInitData passed as the view's
 * data. The button listener is attached only once the intro animation completes and is detached on
 * PlayOut and on disposal.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
    [UIRequiredLibraryAttribute("LibraryShellCommonAssets")]
    [UILayerAttribute("MODAL")]
    public class AppPhotoLimitWarningModal : AbstractKUGui
    {
        //
        // Display
        //

        public Button CloseBtn;

        //
        // Lifecycle
        //

        public override void Init()
        {
            base.Init();
        }

        //
        // Data
        //

        public override void InitData(object _data)
        {
            base.InitData(_data);
        }


        //
        // Life Cycle
        //

        protected override void DisposeSelf()
        {
            removeBtnListeners();

            base.DisposeSelf();
        }

        public override void PlayInComplete()
        {
            base.PlayInComplete();
            // Listeners are added only after the intro finishes, so taps during the show animation
            // do nothing.
            addBtnListeners();
        }

        public override void PlayOut()
        {
            // Detaching before the outro stops a second tap from running the callback again while
            // the modal animates out.
            removeBtnListeners();

            base.PlayOut();
        }


        //
        // Event Handling
        //

        private void addBtnListeners()
        {
            CloseBtn.onClick.AddListener(handleCloseBtnOnClick);
        }

        private void removeBtnListeners()
        {
            CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);
        }

        private void handleCloseBtnOnClick()
        {
            // The callback runs before ClearSelf, while m_UIData is still set. A null callback is
            // skipped and the modal still closes.
            triggerCloseCallback();
            ClearSelf();
        }


        //
        // Utility Methods
        //

        private void triggerCloseCallback()
        {
            Action closeCallback = (m_UIData as AppPhotoLimitWarningModalInitData).CloseCallback;
            if (closeCallback != null)
            {
                closeCallback();
            }
        }
    }

    /// <summary>
    /// Carries the optional action to run when the modal's close button is pressed.
    /// </summary>
    public class AppPhotoLimitWarningModalInitData
    {
        public AppPhotoLimitWarningModalInitData(Action closeCallback)
        {
            CloseCallback = closeCallback;
        }

        public Action CloseCallback { get; private set; }
    }
}
