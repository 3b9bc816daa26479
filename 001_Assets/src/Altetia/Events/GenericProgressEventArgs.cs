/*
 * Event data carrying a single float progress value, set at construction.
 */
using System;

namespace Altetia.Events
{
    public class GenericProgressEventArgs : EventArgs
    {

        public float Progress;

        public GenericProgressEventArgs(float _progress)
        {
            Progress = _progress;
        }

    }
}
