/*
 * Carries the captured texture from ScreenshotController to handlers such as those in
 * CreateAppPhotoCommand.
 */
using System;
using UnityEngine;

namespace TelsaTia.NorlaRio.AppPhotos.Events
{
    public class ScreenshotEventArgs : EventArgs
    {
        public ScreenshotEventArgs (Texture2D _screenshot) : base ()
        {
            Screenshot = _screenshot;
        }

        public Texture2D Screenshot { get; private set; } 
    }
}
