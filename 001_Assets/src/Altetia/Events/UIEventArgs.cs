/*
 * Event data carrying the AbstractUI element an event concerns, set at construction.
 */
using System;
using UnityEngine;
using Altetia.Interaction;
using Altetia.UI;

namespace Altetia.Events
{
	public class UIEventArgs : EventArgs 
	{
        public AbstractUI UIElement;

        public UIEventArgs(AbstractUI _uiElement)
		{
            UIElement = _uiElement;
		}
	}
}
