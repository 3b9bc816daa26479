using System;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Controls;
using Debug = Altetia.Debug.KDebug;
using KMath = Altetia.Math;
using KAnimationSequence = Altetia.Animation.KAnimationSequence;
using KAnimationSprite = Altetia.Animation.KAnimationSprite;
using KDropDown = Altetia.UI.Controls.KDropDown;
using KGuiView = Altetia.UI.KGuiView;
using KGUIObject = Altetia.UI.KGUIObject;
using KToggleSlider = Altetia.UI.Controls.KToggleSlider;
using KButton = Altetia.UI.Controls.KButton;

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
