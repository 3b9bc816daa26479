/*
 * Lists the cached books and samples the user can manage, and keeps that list current while the
 * modal is shown. Init fills the list once. Button and deletion handlers are attached only after
 * the play-in animation completes, and detached again on PlayOut and on dispose. A deletion event
 * rebuilds the list so removed entries disappear. Books appear first, then samples.
 */
using System;
using Altetia.UI;
using UnityEngine.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Book.UI.Controls;
using System.Linq;

namespace TelsaTia.NorlaRio.Book.UI.Views 
{
	[UILayer("MODAL")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	[UIRequiredLibrary("LibraryBookAndSampleIconsAssets")]
	public class ManageBookDataModal : TelsaTia.NorlaRio.UI.Views.AbstractKUGui 
	{
		public Button CloseBtn;
		public Button HelpBtn;
		public CachedActivityCollectionList DataList;

		public ManageBookDataModal() 
		{
		}

		public override void Init() 
		{
			base.Init();
			updateDataList();
		}

		protected override void DisposeSelf() 
		{
			// This removal also runs after PlayOut has already removed the handlers; removing a
			// handler that is not attached to a UnityEvent or a C# event does nothing.
			removeBtnListeners();
			base.DisposeSelf();
		}

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			// Listening starts only after play-in, so clicks during the entry animation are
			// ignored.
			addBtnListeners();
		}

		public override void PlayOut() 
		{
			removeBtnListeners();
			base.PlayOut();
		}

		private void addBtnListeners() 
		{
			CloseBtn.onClick.AddListener(handleCloseBtnOnClick);
			HelpBtn.onClick.AddListener(handleHelpBtnOnClick);

			AppContent.Instance.ACTIVITY_ASSET_MANAGER.OnBookAssetsDeleted += HandleOnBookAssetsDeleted;
		}

		private void removeBtnListeners() 
		{
			CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);
			HelpBtn.onClick.RemoveListener(handleHelpBtnOnClick);

			AppContent.Instance.ACTIVITY_ASSET_MANAGER.OnBookAssetsDeleted -= HandleOnBookAssetsDeleted;
		}

		private void handleCloseBtnOnClick() 
		{
			ClearSelf();
		}

		private void handleHelpBtnOnClick() 
		{
			AppContent.Instance.UI_MANAGER.Show<BookDataHelpModal>("ViewBookDataHelp.prefab");
		}

		private void HandleOnBookAssetsDeleted(object sender, EventArgs e) 
		{
			updateDataList();
		}

		private void updateDataList() 
		{
			// The Where/Select/Concat chain is deferred, so the cache checks run whenever the
			// assigned sequence is enumerated, not at this line.
			var books = AppContent.Instance.BOOK_MANAGER.GetAllBooks()
				.Where(book => AppContent.Instance.ACTIVITY_ASSET_MANAGER.AreActivityAssetsCached(book.ARActivities))
				.Select(book => { return new CachedActivityCollectionCellVO(book.Title, book.IconAtlas, book.IconSprite, book.ARActivities); });

			// Samples must be marked IsCacheUserManageable as well as have cached assets; books
			// only need cached assets.
			var samples = AppContent.Instance.SAMPLE_MANAGER.GetAllSamples()
				.Where(sample => sample.IsCacheUserManageable && AppContent.Instance.ACTIVITY_ASSET_MANAGER.AreActivityAssetsCached(sample.ARActivities))
				.Select(sample => { return new CachedActivityCollectionCellVO(sample.Title, sample.IconAtlas, sample.IconSprite, sample.ARActivities); });

			DataList.Data = books.Concat(samples);
		}
	}
}
