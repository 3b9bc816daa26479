/*
 * Uses the camera to look for unlock markers and unlocks the first recognised book the user does
 * not yet own. Init starts Vuforia with the unlock frame-marker set and subscribes to tracking
 * changes; DisposeSelf reverses both. A tracked marker is mapped to its book and an
 * UnlockBookCommand runs. On success a confirmation modal is shown, and once it plays out the book
 * is started; on failure scanning resumes. Cancel returns to the main view, first showing an extra
 * modal for first-time users.
 */
using System;
using Altetia.UI;
using Altetia.Events;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Vuforia.Data;
using TelsaTia.NorlaRio.Vuforia.Events;
using TelsaTia.NorlaRio.Vuforia;
using TelsaTia.NorlaRio.Book.Command;
using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Book.UI.Views 
{
	/// <summary>
	/// Optional init data; without it the view treats the user as not first-time.
	/// </summary>
	public class UnlockBookModalInitData 
	{
		public bool IsFirstTimeUser;

		public UnlockBookModalInitData()
		{
			IsFirstTimeUser = false;
		}
	}

	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryUnlockBookViewAssets")]
	public class UnlockBookView : AbstractKUGui 
	{
		public Button CancelBtn;

		private bool IsFirstTimeUser
		{
			// False when no init data was passed. Any init data that is given must be an
			// UnlockBookModalInitData, because another type makes the as-cast null and the member
			// access then throws.
			get { return this.m_UIData != null && (m_UIData as UnlockBookModalInitData).IsFirstTimeUser; }
		}

		/// <summary>
		/// Set once an unowned book is found, and while true every further tracking event is
		/// ignored, so only one unlock runs at a time. It is reset only when the unlock fails.
		/// </summary>
		private bool m_UnlockableBookFound;
		private FrameMarkerSetVO m_FrameMarkerSet;
		private BookVO m_UnlockedBook;

		public UnlockBookView() 
		{
		}

		public override void Init() 
		{
			base.Init();

			m_UnlockableBookFound = false;

			m_FrameMarkerSet = TrackableDataSetManager.GetFrameMarkerSetByKey("IncredebooksCytera_UnlockBook");
			VuforiaUtil.Start();
			VuforiaUtil.CreateFrameMarkers(m_FrameMarkerSet);

			AddListeners();
		}

		public override void InitData(object _data) 
		{
			base.InitData(_data);
		}

		protected override void DisposeSelf()
		{
			RemoveListeners();

			VuforiaUtil.Stop();
			VuforiaUtil.DestroyFrameMarkers(m_FrameMarkerSet);

			base.DisposeSelf();
		}

		private void HandleCancelBtnOnClick()
		{
			if(IsFirstTimeUser) AppContent.Instance.UI_MANAGER.Show<AddBooksAnytimeModal>("ViewAddBooksAnytime.prefab");
			ExitView();
		}

		private void AddListeners()
		{
			CancelBtn.onClick.AddListener(HandleCancelBtnOnClick);
			VuforiaUtil.AddTrackingChangedHandler(HandleOnTrackingChanged);
		}

		private void RemoveListeners()
		{
			CancelBtn.onClick.RemoveListener(HandleCancelBtnOnClick);
			VuforiaUtil.RemoveTrackingChangedHandler(HandleOnTrackingChanged);
		}

		private void HandleOnTrackingChanged(object _sender, AREventArgs _e) 
		{
			if(m_UnlockableBookFound) return;

			if(_e.IsTracked)
			{
				var bookVO = GetBookVOByTrackable(_e.TrackableName);
				// Books that are already owned are skipped without setting the flag, so scanning
				// continues.
				if(bookVO.OwnershipState != BookOwnershipState.Owned)
				{
					m_UnlockableBookFound = true;
					UnlockBook(bookVO);
				}
			}
		}

		private void resetSearchForBook() 
		{
			m_UnlockableBookFound = false;
		}

		private BookVO GetBookVOByTrackable(string _trackableName) 
		{
			ICollection<BookVO> books = AppContent.Instance.BOOK_MANAGER.GetAllBooks();
			// First throws InvalidOperationException if no book's UnlockTrackableName matches the
			// tracked name.
			return books.First (book => book.UnlockTrackableName == _trackableName);
		}

		private void UnlockBook(BookVO _bookVO) 
		{
			var unlockBookCommand = new UnlockBookCommand(_bookVO);
			unlockBookCommand.OnComplete += HandleUnlockBookOnComplete;
			unlockBookCommand.Start();
		}

		private void HandleUnlockBookOnComplete(object sender, EventArgs e) 
		{
			var unlockBookCommand = sender as UnlockBookCommand;
			if(!unlockBookCommand.WasSuccessful)
			{
				resetSearchForBook();
			}
			else
			{
				// Kept in a field because the book is still needed later, after the confirmation
				// modal plays out.
				m_UnlockedBook = unlockBookCommand.Book;

				//show modal
				var unlockBookConfirmedInitData = new UnlockBookConfirmedModalInitData(unlockBookCommand.Book);
				var showModalCommand = AppContent.Instance.UI_MANAGER.Show<UnlockBookConfirmedModal>("ViewUnlockBookConfirmed.prefab", unlockBookConfirmedInitData);
				showModalCommand.OnComplete += HandleUnlockBookConfirmModalLoadOnComplete;
			}
		}

		private void HandleUnlockBookConfirmModalLoadOnComplete(object sender, UILoaderEventArgs<UnlockBookConfirmedModal> e) 
		{
			// Unsubscribes at once so this handler runs a single time per load.
			e.Loader.OnComplete -= HandleUnlockBookConfirmModalLoadOnComplete;
			e.Loader.UIInstance.OnPlayOutComplete += HandleUnlockBookConfirmModalOnPlayOutComplete;
		}

		private void HandleUnlockBookConfirmModalOnPlayOutComplete(object sender, UIEventArgs e) 
		{
			e.UIElement.OnPlayOutComplete -= HandleUnlockBookConfirmModalOnPlayOutComplete;
			new StartBookCommand(m_UnlockedBook).Start();
		}

		private void ExitView()
		{
			AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab");
		}
	}
}
