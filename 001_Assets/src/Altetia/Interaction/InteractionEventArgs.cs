/*
 * Event data for an interactive object; passthrough starts from the object's own setting, and
 * handlers may change it before the manager reads it back.
 */
using System;
using UnityEngine;

namespace Altetia.Interaction
{
	public class InteractionEventArgs : EventArgs 
	{
		public InteractiveObject Target;

        public bool PassthroughCurrentInteraction { get; set; }

		public InteractionEventArgs(InteractiveObject _target)
		{
			Target = _target;
			PassthroughCurrentInteraction = _target.AllowInteractionPassthrough;
		}
	}
}
