using Altetia.Core;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.UI.Controls
{
	/**
	 * A Button that switches between on and off: a click flips IsOn, then calls ButtonClick.
	 * It listens from Awake, so IsOn has flipped before later listeners of the same click read it.
	 **/
	[RequireComponent(typeof(Button))]
	public class TwoStateButton : KMonoBehaviour
	{
		public bool IsOn { get; set; }

		public override void Awake()
		{
			base.Awake();
			GetComponent<Button>().onClick.AddListener(handleOnClick);
		}

		private void handleOnClick()
		{
			// IsOn flips before ButtonClick, so overrides read the new state.
			IsOn = !IsOn;
			ButtonClick();
		}

		protected virtual void ButtonClick()
		{
		}

		protected override void DisposeSelf()
		{
			// Removes the same delegate Awake added.
			GetComponent<Button>().onClick.RemoveListener(handleOnClick);
			base.DisposeSelf();
		}
	}
}
