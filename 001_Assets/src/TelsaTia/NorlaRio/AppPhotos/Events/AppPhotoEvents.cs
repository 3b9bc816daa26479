/*
 * Argument types for photo events. AppPhotoManager raises its add and delete events with the empty
 * AppPhotoEventArgs, while AppPhotoListEventArgs carries one photo.
 */
using System;
using TelsaTia.NorlaRio.AppPhotos.Data;

namespace TelsaTia.NorlaRio.AppPhotos.Events
{
    public class AppPhotoEventArgs : EventArgs
    {
        public AppPhotoEventArgs () : base ()
        {
        }
    }

    public class AppPhotoListEventArgs : EventArgs
    {
        public AppPhotoListEventArgs (AppPhotoVO _data) : base ()
        {
            Data = _data;
        }

        public AppPhotoVO Data { get; private set; } 
    }
}
