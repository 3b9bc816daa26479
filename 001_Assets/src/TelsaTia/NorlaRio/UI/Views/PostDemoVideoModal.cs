using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
	/// <summary>
	/// Shown after the demo video (or in its place); closing it leads on to the main view.
	/// </summary>
	[UILayer("MODAL")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	public class PostDemoVideoModal : AbstractKUGui
	{
		#region Inspector Variables

		public Button CloseBtn;

		#endregion

		#region AbstractUI

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			// Attached only after play-in; PlayOut and DisposeSelf both detach it.
			CloseBtn.onClick.AddListener(HandleCloseBtnOnClick);
		}

		public override void PlayOut()
		{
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
			AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab");
			// The main view is shown before this modal clears itself.
			ClearSelf();
		}
	}
}
