/*
 * Event data carrying a UILoader for one AbstractUI type, set at construction.
 */
using System;
using Altetia.UI;

namespace Altetia.Events
{
    public class UILoaderEventArgs<T> : EventArgs where T : AbstractUI
    {

        public UILoader<T> Loader;

        public UILoaderEventArgs(UILoader<T> _loader)
        {
            Loader = _loader;
        }
    }
}
