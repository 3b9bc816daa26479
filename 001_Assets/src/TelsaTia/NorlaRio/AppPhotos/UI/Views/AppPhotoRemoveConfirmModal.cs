/*
 * Two-button confirmation modal: OK runs the action supplied in AppPhotoRemoveConfirmModalInitData
 * and then closes, while Cancel only closes. Button listeners are attached after the intro
 * completes and removed on PlayOut and disposal. The photo viewer uses it to confirm a deletion
 * before starting it.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
	[UILayerAttribute("MODAL3")]
    [UIRequiredLibraryAttribute("LibraryShellCommonAssets")]
	public class AppPhotoRemoveConfirmModal : AbstractKUGui
	{
		//
		// Display
		//
		public Button CancelBtn;

        public Button OKBtn;


        //
        // Initialization
        //

        public override void Init()
        {
            base.Init();

        }

        public override void InitData(object _data)
        {
            base.InitData(_data);

        }

        //
        // Lifecyle
        //

        protected override void DisposeSelf()
        {
            removeBtnListeners();
            base.DisposeSelf();
        }


        public override void PlayInComplete()
        {
            base.PlayInComplete();
            // Attaching here rather than in Init keeps both buttons inert while the modal animates
            // in.
            addBtnListeners();
        }


        public override void PlayOut()
        {
            // Removing listeners first prevents a repeated OK tap from invoking the action twice
            // during the outro.
            removeBtnListeners();
          
            base.PlayOut();
        }

        //
        // Utility Methods
        //

        private void addBtnListeners()
        {
            OKBtn.onClick.AddListener(handleOKBtnOnClick);

            CancelBtn.onClick.AddListener(handleCancelBtnOnClick);
        }


        private void removeBtnListeners()
        {
            OKBtn.onClick.RemoveListener(handleOKBtnOnClick);

            CancelBtn.onClick.RemoveListener(handleCancelBtnOnClick);
        }

        //
        // Event Handling
        //

        private void handleOKBtnOnClick()
        {
            (m_UIData as AppPhotoRemoveConfirmModalInitData).OKAction();
            // ClearSelf comes after the action, so the action runs before the modal starts
            // closing.
            ClearSelf();
        }


        private void handleCancelBtnOnClick()
        {
            // Cancel reads nothing from the init data; the pending action is simply dropped.
            ClearSelf();
        }
    }

    /// <summary>
    /// OKAction is a public field and can be replaced after construction; handleOKBtnOnClick reads
    /// it at click time.
    /// </summary>
    public class AppPhotoRemoveConfirmModalInitData
    {
        public AppPhotoRemoveConfirmModalInitData(Action oKAction)
        {
            OKAction = oKAction;
        }

        public Action OKAction;
    }
}
