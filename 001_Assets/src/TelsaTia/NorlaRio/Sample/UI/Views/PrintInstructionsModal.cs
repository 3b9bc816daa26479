/*
 * Modal whose close button clears the modal itself.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Sample.UI.Views
{
	/// <summary>
	/// How to print the sample pages just saved to the device album (shown after SampleSavedModal).
	/// </summary>
	[UILayer("MODAL")]
	[UIRequiredLibrary("LibraryPrintInstructionsViewAssets")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	public class PrintInstructionsModal : AbstractKUGui
	{
		#region Inspector Variables

		public Button CloseBtn;

		#endregion

		#region AbstractUI

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			// Added only after play-in, so taps during the entry animation do nothing.
			CloseBtn.onClick.AddListener(HandleCloseBtnOnClick);
		}

		public override void PlayOut()
		{
			// Removed before play-out and again on dispose; RemoveListener for a listener that is
			// not registered has no effect.
			CloseBtn.onClick.RemoveListener(HandleCloseBtnOnClick);
			base.PlayOut();
		}

		protected override void DisposeSelf()
		{
			CloseBtn.onClick.RemoveListener(HandleCloseBtnOnClick);
			base.DisposeSelf();
		}

		#endregion

		private void HandleCloseBtnOnClick()
		{
			ClearSelf();
		}
	}
}
