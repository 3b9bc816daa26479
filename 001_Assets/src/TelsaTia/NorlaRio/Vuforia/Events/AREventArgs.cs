/*
 * Carries one tracking change: the trackable's name, whether it is now tracked, and the activity
 * data attached to it. All three values are set only in the constructor.
 */
using System;

using UnityEngine;

using TelsaTia.NorlaRio.Game;

namespace TelsaTia.NorlaRio.Vuforia.Events
{
	/// <summary>
	/// AREventArgs class.
	/// </summary>
	public class AREventArgs : EventArgs 
	{
		public AREventArgs(string _trackableName, bool _isTracked, ARActivityVO _data)
		{
			TrackableName = _trackableName;
			IsTracked = _isTracked;
			ActivityData = _data;
		}

		// PROPERTIES
		public string TrackableName { get; private set; }
		public bool IsTracked { get; private set; }
		public ARActivityVO ActivityData { get; private set; }
	}
}
