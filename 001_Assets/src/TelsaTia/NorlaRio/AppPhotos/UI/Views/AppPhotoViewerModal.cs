/*
 * Full-size viewer for one stored app photo, with actions to save it to the device, share it
 * natively and delete it. InitData subscribes to the shared photo manager's save and delete result
 * events, sets which share buttons show and loads the image. Save and delete each go through a
 * confirmation modal first. After confirmation the spinner is shown, and the manager is called
 * only once the spinner reports ready. The manager's result events then close the viewer on
 * success or open an error modal on failure, and disposal removes both the button listeners and
 * the manager subscriptions.
 */
using Altetia.SimpleShare.Command;
using Altetia.UI;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.AppPhotos.Events;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
    [UIRequiredLibrary("LibraryShellCommonAssets")]
    [UIRequiredLibrary("LibraryAppPhotosViewAssets")]
    [UILayer("MODAL2")]
    public class AppPhotoViewerModal : AbstractKUGui
    {
        public Button CloseBtn;
        public Image Photo;
        public Button SaveToDeviceBtn;
        public Button ShareToFacebookBtn;
        public Button ShareToTwitterBtn;
        public Button ShareToAndroidBtn;
        public Button DeleteBtn;

        /// <summary>
        /// The photo being shown; loading, saving, sharing and deleting all act on this value set
        /// in InitData.
        /// </summary>
        private AppPhotoVO m_AppPhotoVO;
        private bool m_CloseByDelete;

        /// <summary>
        /// Held so DeinitAppPhotoManager unsubscribes from the same instance it subscribed to.
        /// </summary>
        private AppPhotoManager m_AppPhotoManager;


        protected override void DisposeSelf()
        {
            removeBtnListeners();
            // The manager comes from the AppContent singleton and is not owned by this view. Its
            // events must be unhooked, or a closed viewer would still react to later save and
            // delete results.
            DeinitAppPhotoManager();
            base.DisposeSelf();
        }


        public override void InitData(object _data)
        {
            base.InitData(_data);
            AppPhotoViewerInitData initData = _data as AppPhotoViewerInitData;
            // Subscribing here, before any button listener exists, means results of actions
            // started from this view are always received.
            InitAppPhotoManager();
            // ShowControls governs only the native share button; the Facebook and Twitter buttons
            // are hidden in every case.
            setControlsVisibility(initData.ShowControls);
            m_AppPhotoVO = initData.Photo;
            UpdatePhoto();
        }


        public override void PlayInComplete()
        {
            base.PlayInComplete();

            // Button listeners attach only after the show animation completes.
            addBtnListeners();
        }


        public override void PlayOut()
        {
            removeBtnListeners();
            base.PlayOut();
        }


        private void addBtnListeners()
        {
            CloseBtn.onClick.AddListener(handleCloseBtnOnClick);

            SaveToDeviceBtn.onClick.AddListener(handleSaveToDeviceBtnOnClick);

            ShareToFacebookBtn.onClick.AddListener(handleShareToFacebookBtnOnClick);

            ShareToTwitterBtn.onClick.AddListener(handleShareToTwitterBtnOnClick);

            ShareToAndroidBtn.onClick.AddListener(handleShareToAndroidBtnOnClick);

            DeleteBtn.onClick.AddListener(handleDeleteBtnOnClick);
        }


        private void removeBtnListeners()
        {
            CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);

            SaveToDeviceBtn.onClick.RemoveListener(handleSaveToDeviceBtnOnClick);

            ShareToFacebookBtn.onClick.RemoveListener(handleShareToFacebookBtnOnClick);

            ShareToTwitterBtn.onClick.RemoveListener(handleShareToTwitterBtnOnClick);

            ShareToAndroidBtn.onClick.RemoveListener(handleShareToAndroidBtnOnClick);

            DeleteBtn.onClick.RemoveListener(handleDeleteBtnOnClick);

        }

        private void InitAppPhotoManager() {
            // Each of the four handlers attached here is detached one-for-one in
            // DeinitAppPhotoManager.
            m_AppPhotoManager = AppContent.Instance.APP_PHOTO_MANAGER;
            m_AppPhotoManager.OnPhotosSaveToDeviceSuccess += HandleOnPhotosSaveToDeviceSuccess;
            m_AppPhotoManager.OnPhotosSaveToDeviceFailure += HandleOnPhotosSaveToDeviceFailure;
            m_AppPhotoManager.OnPhotosDeleteSuccess += HandleOnPhotosDeleteSuccess;
            m_AppPhotoManager.OnPhotosDeleteFailure += HandleOnPhotosDeleteFailure;
        }

        private void DeinitAppPhotoManager() {
            m_AppPhotoManager.OnPhotosSaveToDeviceSuccess -= HandleOnPhotosSaveToDeviceSuccess;
            m_AppPhotoManager.OnPhotosSaveToDeviceFailure -= HandleOnPhotosSaveToDeviceFailure;
            m_AppPhotoManager.OnPhotosDeleteSuccess -= HandleOnPhotosDeleteSuccess;
            m_AppPhotoManager.OnPhotosDeleteFailure -= HandleOnPhotosDeleteFailure;
            m_AppPhotoManager = null;
        }

        private void setControlsVisibility(bool visible)
        {
             ShareToFacebookBtn.gameObject.SetActive(false);
             ShareToTwitterBtn.gameObject.SetActive(false);

            // Example: ShowControls false hides the native share button; the save, delete and
            // close buttons are not touched here.
            ShareToAndroidBtn.gameObject.SetActive(visible);
        }


        private void UpdatePhoto()
        {
            // Loads the full image named by the photo record. If the manager returns null, Photo
            // keeps whatever sprite it already had.
            Texture2D image = AppContent.Instance.APP_PHOTO_MANAGER.LoadImage(m_AppPhotoVO.Image);
            if(image != null) {
                // The sprite covers the whole texture and has a centred pivot.
                Photo.sprite = Sprite.Create(image, new Rect(0f, 0f, image.width, image.height), new Vector2(0.5f, 0.5f));
            }
        }

        private void handleCloseBtnOnClick()
        {
            ClearSelf();
        }


        private void handleSaveToDeviceBtnOnClick()
        {
            // Asks before copying. Only the YES button has a callback, MovePhoto, so NO starts
            // nothing.
            ErrorModalInitData initData = new ErrorModalInitData() {
                Title = "Move Photo?",
                Message = "Are you sure you want to move this photo to your device?",
                BtnLayout = ErrorModalButtonLayout.TwoButtons,
                Button1Txt = "NO",
                Button2Txt = "YES",
                Button2Callback = MovePhoto };
            AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", initData, false, null, null);

        }

        private void HandleOnPhotosSaveToDeviceSuccess(object _sender, EventArgs _e)
        {
            // The saved notice is opened first, and then the viewer closes itself.
            AppContent.Instance.UI_MANAGER.Show<AppPhotoSavedModal>("ViewAppPhotoSaved.prefab", null, false, null, null);
            m_CloseByDelete = true;
            ClearSelf();
        }

        private void HandleOnPhotosSaveToDeviceFailure(object _sender, EventArgs _e)
        {
            // The viewer stays open on failure, so the photo is still shown and the action can be
            // tried again.
            ErrorModalInitData initData = new ErrorModalInitData()
            {
                Title = "Error",
                Message = "There was an error while saving photos to your album.",
                BtnLayout = ErrorModalButtonLayout.OneButton,
                Button1Txt = "OK"
            };
            AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", initData, false, null, null);
        }


        private void handleShareToFacebookBtnOnClick()
        {
        }

        private void handleShareToTwitterBtnOnClick()
        {
        }


        private void handleShareToAndroidBtnOnClick()
        {
            // Shares the texture behind the currently displayed sprite, which is the image loaded
            // by UpdatePhoto.
            NativeSharePhoto nsp = new NativeSharePhoto((Photo.sprite.texture));
            nsp.Start();
        }


        private void handleDeleteBtnOnClick()
        {
            // DeletePhoto is passed as the confirm modal's OK action, so nothing is deleted unless
            // OK is pressed.
            AppPhotoRemoveConfirmModalInitData initData = new AppPhotoRemoveConfirmModalInitData(DeletePhoto);
            AppContent.Instance.UI_MANAGER.Show<AppPhotoRemoveConfirmModal>("ViewAppPhotoRemoveConfirm.prefab", initData, false, null, null);
        }

        private void HandleOnPhotosDeleteSuccess(object _sender, AppPhotoEventArgs _e)
        {
            // The spinner was shown by DeletePhoto and is hidden on both delete success and delete
            // failure.
            SpinnerLoaderView.Hide();
            m_CloseByDelete = true;
            ClearSelf();
        }

        private void HandleOnPhotosDeleteFailure(object _sender, AppPhotoEventArgs _e)
        {
            SpinnerLoaderView.Hide();

            ErrorModalInitData initData = new ErrorModalInitData()
            {
                Title = "Error",
                Message = "There was an error while deleting photos.",
                BtnLayout = ErrorModalButtonLayout.OneButton,
                Button1Txt = "OK"
            };
            AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", initData, false, null, null);
        }

        private void DeletePhoto()
        {
            // Deletion waits for the spinner's ready event, so the loader is on screen before the
            // manager starts work.
            SpinnerLoaderView.OnViewReady += HandleSpinnerReadyDeletePhotos;
            SpinnerLoaderView.Show();
        }

        private void HandleSpinnerReadyDeletePhotos(object _sender, EventArgs _e)
        {
            // Unsubscribing first makes this handler one-shot; otherwise any later spinner ready
            // event would delete the photo again.
            SpinnerLoaderView.OnViewReady -= HandleSpinnerReadyDeletePhotos;

            // The result comes back through OnPhotosDeleteSuccess or OnPhotosDeleteFailure,
            // handled above.
            m_AppPhotoManager.DeletePhoto(m_AppPhotoVO, false);
        }

        private void MovePhoto()
        {
            // Same spinner-then-act sequence as DeletePhoto, here leading to
            // CopyPhotoToDeviceAlbum.
            SpinnerLoaderView.OnViewReady += HandleSpinnerReadyCopyPhotos;
            SpinnerLoaderView.Show();
        }

        private void HandleSpinnerReadyCopyPhotos(object _sender, EventArgs _e)
        {
            // One-shot for the same reason as the delete handler: a later spinner ready event must
            // not copy the photo again.
            SpinnerLoaderView.OnViewReady -= HandleSpinnerReadyCopyPhotos;

            // The outcome comes back through the save-to-device success or failure event
            // subscribed in InitAppPhotoManager.
            m_AppPhotoManager.CopyPhotoToDeviceAlbum(m_AppPhotoVO, true);
        }
    }
}
