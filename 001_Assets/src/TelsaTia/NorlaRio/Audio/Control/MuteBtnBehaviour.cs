/*
 * Audio toggle button that starts on when sound is not muted and, on each click, stores the
 * inverse of IsOn as the mute preference.
 */
using System;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Controls;

namespace TelsaTia.NorlaRio.Audio.Control
{
	public class MuteBtnBehaviour : TwoStateButton
	{
		public override void Awake()
		{
			base.Awake();
			IsOn = !CyteraPlayerPreferences.IsMuted;
		}
		
		protected override void ButtonClick()
		{
			CyteraPlayerPreferences.IsMuted = !IsOn;
		}
	}
}
