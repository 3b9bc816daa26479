/*
 * Event data with no fields, the type UpdateUtil's update events pass.
 */
using System;
using UnityEngine;

namespace Altetia.Events
{
    public class UpdateEventArgs : EventArgs
    {

        public UpdateEventArgs() : base()
        {

        }
    }
}
