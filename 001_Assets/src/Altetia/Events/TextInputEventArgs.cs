/*
 * Event data with no fields beyond those of EventArgs.
 */
using System;
using UnityEngine;

namespace Altetia.Events
{
    public class TextInputEventArgs : EventArgs
    {
        public TextInputEventArgs()
        {

        }

    }

}
