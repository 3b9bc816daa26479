/*
 * Event data carrying the AudioElement an audio event concerns, set at construction.
 */
using System;
using UnityEngine;
using Altetia.Interaction;
using Altetia.Audio;

namespace Altetia.Events
{
	public class AudioElementEventArgs : EventArgs 
	{
		public AudioElement Element;

		public AudioElementEventArgs(AudioElement _element)
		{
			Element = _element;
		}
	}
}
