/*
 * Exports one stored photo to the device gallery. Start loads the image through AppPhotoManager,
 * writes it to the shared temp PNG and passes that file to EtceteraAndroid.saveImageToGallery,
 * using the photo id as its name. Every path ends in Complete, which sets CurrentState and raises
 * OnComplete after DidSucceed is already set.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;
using System;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.AppPhotos.Events;

namespace TelsaTia.NorlaRio.AppPhotos.Command
{
    public class CopyPhotoToAlbumCommand : KAbstractDisposable, ICommand
    {
        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }

        public bool DidSucceed { get; private set; }

        private AppPhotoManager m_AppPhotoManager;
        private string          m_TempImagePath;
        private AppPhotoVO      m_Photo;
        private bool            m_IsMove;

        public CopyPhotoToAlbumCommand(AppPhotoManager _appPhotoManager, string _tempImagePath, AppPhotoVO _photo, bool _isMove)
        {
            m_AppPhotoManager = _appPhotoManager;
            m_TempImagePath   = _tempImagePath;
            m_Photo           = _photo;
            m_IsMove          = _isMove;
        }

        public void Start()
        {
            UnityEngine.Texture2D photo = m_AppPhotoManager.LoadImage(m_Photo.Image);
            // A null texture from LoadImage or a failed PNG write fails the command without
            // touching the gallery.
            if (photo == null || !m_AppPhotoManager.SaveTempImage(photo))
            {
                CompleteFailure();
                return;
            }
            UnityEngine.Debug.Log("Temp Image created: " + m_TempImagePath);

            CopyToDeviceAlbum();
        }

        protected override void DisposeSelf()
        {
            OnComplete      = null;
            m_AppPhotoManager = null;
            m_Photo           = null;

            base.DisposeSelf();
        }

        private void CopyToDeviceAlbum()
        {
            if (EtceteraAndroid.saveImageToGallery(m_TempImagePath, m_Photo.Id))
            {
                CompleteSuccess();
            }
            else
            {
                CompleteFailure();
            }
        }

        private void CompleteSuccess()
        {
            DidSucceed = true;
            // A move deletes the stored photo only after the gallery save has succeeded. The
            // delete is silenced, so the manager's own delete listeners do not fire for each
            // export.
            if (m_IsMove)
            {
                m_AppPhotoManager.DeletePhoto(m_Photo, true);
            }
            
            Complete();
        }

        private void HandleOnPhotosDeleteComplete(object _sender, AppPhotoEventArgs _e)
        {
            m_AppPhotoManager.OnPhotosDeleteSuccess -= HandleOnPhotosDeleteComplete;
            m_AppPhotoManager.OnPhotosDeleteFailure -= HandleOnPhotosDeleteComplete;
            Complete();
        }

        private void CompleteFailure()
        {
            DidSucceed = false;
            Complete();
        }

        /// <summary>
        /// Every path through Start is synchronous, so OnComplete is raised before Start returns.
        /// </summary>
        private void Complete()
        {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(this.OnComplete, this);
        }
    }
}
