/*
 * Captures a photo in two steps through ScreenshotController events: a screenshot at half the
 * screen size, then, one frame later, a thumbnail at a quarter of that. Both textures are then
 * passed to AppPhotoManager.AddPhoto, and the command completes whatever AddPhoto returns. Each
 * handler unsubscribes itself before moving on, so the second TakeScreenshot call reaches only the
 * thumbnail handler.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;
using System;
using TelsaTia.NorlaRio.AppPhotos.Data;
using UnityEngine;
using TelsaTia.NorlaRio.AppPhotos.Events;

namespace TelsaTia.NorlaRio.AppPhotos.Command
{
    public class CreateAppPhotoCommand : KAbstractDisposable, ICommand
    {
        /// <summary>
        /// These sizes are read once, from the screen size when the class is first used. For
        /// example, 1920x1080 gives a 960x540 screenshot and a 240x135 thumbnail.
        /// </summary>
        public static readonly int SCREENSHOT_WIDTH  = Screen.width / 2;
        public static readonly int SCREENSHOT_HEIGHT = Screen.height / 2;
        public static readonly int THUMB_WIDTH       = Mathf.FloorToInt(SCREENSHOT_WIDTH  * 0.25f);
        public static readonly int THUMB_HEIGHT      = Mathf.FloorToInt(SCREENSHOT_HEIGHT * 0.25f);

        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }

        private AppPhotoManager    m_AppPhotoManager;
        private ScreenshotController m_ScreenshotController;

        private Texture2D m_Screenshot;
        private Texture2D m_Thumbnail;

        private uint m_DelayedCallbackHandle;
        private uint m_TakeThumbnailCall;       

        public CreateAppPhotoCommand(AppPhotoManager _appPhotoManager, ScreenshotController _screenshotController)
        {
            m_AppPhotoManager = _appPhotoManager;
            m_ScreenshotController = _screenshotController;            
        }

        public void Start()
        {
            TakeScreenshot();
        }

        private void TakeScreenshot()
        {
            m_ScreenshotController.OnScreenshotComplete += HandleOnScreenshotComplete;
            m_ScreenshotController.TakeScreenshot(SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT);
        }

        private void HandleOnScreenshotComplete(object _sender, ScreenshotEventArgs _e)
        {
            m_ScreenshotController.OnScreenshotComplete -= HandleOnScreenshotComplete;
            m_Screenshot = _e.Screenshot;
            // The thumbnail capture starts one frame later instead of inside this callback; the
            // stored handle lets DisposeSelf cancel it.
            m_TakeThumbnailCall = UpdateUtil.CallLaterFrames(1, TakeThumbnail);
        }

        private void TakeThumbnail()
        {
            // After disposal the controller is null, so a delayed call that still fires does
            // nothing.
            if (m_ScreenshotController == null)
            {
                return;
            }
            
            m_ScreenshotController.OnScreenshotComplete += HandleOnThumbnailComplete;
            m_ScreenshotController.TakeScreenshot(THUMB_WIDTH, THUMB_HEIGHT);
        }

        private void HandleOnThumbnailComplete(object _sender, ScreenshotEventArgs _e)
        {
            m_ScreenshotController.OnScreenshotComplete -= HandleOnThumbnailComplete;
            m_Thumbnail = _e.Screenshot;
            AddPhotoToManager();
        }

        private void AddPhotoToManager()
        {
            m_AppPhotoManager.AddPhoto(m_Screenshot, m_Thumbnail);
            Complete();
        }

        protected override void DisposeSelf()
        {           
            // Removing both handlers covers disposal at any step, whether or not a capture is
            // still pending.
            m_ScreenshotController.OnScreenshotComplete -= HandleOnScreenshotComplete;
            m_ScreenshotController.OnScreenshotComplete -= HandleOnThumbnailComplete;

            OnComplete = null;
            m_AppPhotoManager = null;
            m_ScreenshotController = null;

            UpdateUtil.CancelCall(m_DelayedCallbackHandle);
            UpdateUtil.CancelCall(m_TakeThumbnailCall);            
                        
            base.DisposeSelf();
        }

        private void Complete()
        {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(this.OnComplete, this);
        }
    }
}
