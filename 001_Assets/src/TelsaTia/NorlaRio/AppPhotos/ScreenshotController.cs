/*
 * Renders a set of cameras into one off-screen texture and copies the result into a new Texture2D,
 * which it delivers through OnScreenshotComplete. The constructor sorts the supplied camera list
 * in place by ascending depth. The cameras then draw in that order onto the shared target, so
 * higher-depth cameras land on top. TakeScreenshot runs one coroutine at a time: it waits for the
 * end of the frame, renders, reads the pixels back, releases the temporary target and raises the
 * event. Disposal stops a pending capture and clears the same list object the caller passed in.
 */
using Altetia.Core;
using TelsaTia.NorlaRio.AppPhotos.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Altetia.Util;
using Smaa;

namespace TelsaTia.NorlaRio.AppPhotos
{
    public class ScreenshotController : KAbstractDisposable
    {
        //
        // Properties
        //

        public TextureFormat ScreenshotTextureFormat = TextureFormat.RGB24;
        public int RenderTextureDepthBuffer = 24;
        public RenderTextureFormat RenderTextureFormat = RenderTextureFormat.Default;
        /// <summary>
        /// Multisample count passed to RenderTexture.GetTemporary. It and the depth bits and format
        /// above are read each time a capture starts, so changes apply to the next capture.
        /// </summary>
        public int RenderTextureAntiAliasing = 8;

        //
        // Members
        //

        private List<Camera> m_Cameras;
        /// <summary>
        /// Non-null while a capture is in progress. TakeScreenshot uses it to ignore further
        /// requests until the coroutine clears it at its end.
        /// </summary>
        private Coroutine m_Coroutine;

        //
        // Events
        //

        public event EventHandler<ScreenshotEventArgs> OnScreenshotComplete;

        //
        // Constructor
        // 

        public ScreenshotController(List<Camera> _cameras)
        {
            m_Cameras = _cameras;
            // Example: cameras with depths 2, -1 and 0 end up ordered -1, 0, 2 and render in that
            // order. Equal depths compare as 0, and List.Sort gives no fixed order between them.
            m_Cameras.Sort((_x, _y) => {
                if (_x.depth > _y.depth)
                {
                    return 1;
                }
                else if (_x.depth < _y.depth)
                {
                    return -1;
                }
                return 0;
            });
        }

        //
        // Methods
        //

        protected override void DisposeSelf()
        {
            OnScreenshotComplete = null;

            if (m_Coroutine != null)
            {
                CoroutineUtil.StopCoroutineFunction(m_Coroutine);
            }
            m_Coroutine = null;

            if (m_Cameras != null)
            {
                m_Cameras.Clear();
            }
            m_Cameras = null;

            base.DisposeSelf();
        }

        public void TakeScreenshot(int width, int height)
        {
            if (m_Coroutine == null)
            {
                m_Coroutine = CoroutineUtil.StartCoroutineFunction(TakeScreenshotCoroutine(width, height));
            }
        }

        protected IEnumerator TakeScreenshotCoroutine(int width, int height)
        {
            // Waiting for the end of the frame lets the frame's own rendering finish before the
            // cameras are redrawn into the capture target.
            yield return new WaitForEndOfFrame();

            RenderTexture rt = RenderTexture.GetTemporary(width, height, RenderTextureDepthBuffer, RenderTextureFormat, RenderTextureReadWrite.Default, RenderTextureAntiAliasing);
            Texture2D screenShot = new Texture2D(rt.width, rt.height, ScreenshotTextureFormat, false);

            foreach (Camera cam in m_Cameras) {
                // SMAA is switched on only for this camera's render into the capture and switched
                // off afterwards. It is therefore off after each capture, whatever its state was
                // before.
                SMAA smaa = cam.GetComponent<SMAA>();
                if (smaa != null)
                {
                    smaa.enabled = true;
                }
                cam.targetTexture = rt;
                cam.Render();
                // Clearing the target returns the camera to drawing to the screen.
                cam.targetTexture = null;
                if (smaa != null)
                {
                    smaa.enabled = false;
                }
            }

            RenderTexture.active = rt;
            // ReadPixels copies from the active render texture, so rt is made active just for this
            // read and the active slot is reset afterwards.
            screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;

            RenderTexture.ReleaseTemporary(rt);

            // The Texture2D is handed to listeners; this controller keeps no reference to it.
            EventUtil.NotifyEvent<ScreenshotEventArgs>(OnScreenshotComplete, this, new ScreenshotEventArgs(screenShot));

            // Clearing the handle is what lets the next TakeScreenshot call start a new capture.
            m_Coroutine = null;
        }
    }
}
