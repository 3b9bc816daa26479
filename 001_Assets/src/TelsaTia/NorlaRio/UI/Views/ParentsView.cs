/*
 * Parents' area screen with four buttons: back to the main view, book data management, the photos
 * modal in parents mode, and restoring purchases. Button listeners are active only from play-in
 * completion until play-out starts, and are removed again on dispose.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.AppPhotos.UI.Views;
using TelsaTia.NorlaRio.Book.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.IAP.Command;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
	/// <summary>
	/// The parents' area, reached from the main view through the age gate: manage the downloaded book data, the app's
	/// photos in parents mode, restore purchases; its mute button is a MuteBtnBehaviour. Closing it goes back to the main view.
	/// </summary>
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryParentsViewAssets")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	public class ParentsView : AbstractKUGui
	{
		#region Inspector Variables

		public Button CloseBtn;
		public Button ManageBookDataBtn;
		public Button PhotosBtn;
		public Button RestorePurchasesBtn;

		#endregion

		#region AbstractUI

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			// Wired after play-in, so no button acts during the entry animation.
			addBtnListeners();
		}

		public override void PlayOut()
		{
			// Listeners come off before play-out begins, so a tap during the exit animation does
			// nothing.
			removeBtnListeners();
			base.PlayOut();
		}

		protected override void DisposeSelf()
		{
			removeBtnListeners();
			base.DisposeSelf();
		}

		#endregion

		private void addBtnListeners()
		{
			CloseBtn.onClick.AddListener(HandleCloseBtnOnClick);
			ManageBookDataBtn.onClick.AddListener(HandleManageBookDataBtnOnClick);
			PhotosBtn.onClick.AddListener(HandlePhotosBtnOnClick);
			RestorePurchasesBtn.onClick.AddListener(HandleRestorePurchasesBtnOnClick);
		}

		private void removeBtnListeners()
		{
			CloseBtn.onClick.RemoveListener(HandleCloseBtnOnClick);
			ManageBookDataBtn.onClick.RemoveListener(HandleManageBookDataBtnOnClick);
			PhotosBtn.onClick.RemoveListener(HandlePhotosBtnOnClick);
			RestorePurchasesBtn.onClick.RemoveListener(HandleRestorePurchasesBtnOnClick);
		}

		private void HandleCloseBtnOnClick()
		{
			AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab");
		}

		private void HandleManageBookDataBtnOnClick()
		{
			AppContent.Instance.UI_MANAGER.Show<ManageBookDataModal>("ViewManageBookData.prefab");
		}

		private void HandlePhotosBtnOnClick()
		{
			// Parents mode reaches the photos modal through its init data.
			AppContent.Instance.UI_MANAGER.Show<AppPhotosModal>("ViewAppPhotos.prefab", new AppPhotosModalInitData() { IsInParentsMode = true });
		}

		private void HandleRestorePurchasesBtnOnClick()
		{
			// The spinner covers the screen until the restore command raises OnComplete, whose
			// handler hides it.
			SpinnerLoaderView.Show();
			RestoreCyteraIAPPurchasesCommand cmd = new RestoreCyteraIAPPurchasesCommand();
			cmd.OnComplete += (sender, e) => SpinnerLoaderView.Hide();
			cmd.Start();
		}
	}
}
