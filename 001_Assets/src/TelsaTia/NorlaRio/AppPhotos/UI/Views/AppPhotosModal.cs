/*
 * Shows the app's stored photos in a list and lets the user pick some in edit mode, then either
 * copy them to the device album or delete them, each after a confirmation modal. Init subscribes
 * to the shared AppPhotoManager and fills the list. Button and list listeners are added only once
 * the show animation completes, and they are removed in PlayOut and DisposeSelf. A confirmed
 * action shows the spinner, waits for its ready event and then calls the manager; the manager's
 * success or failure events hide the spinner, and on success they also refresh the list, the full
 * badge and the edit buttons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.UI;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.AppPhotos.Events;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
	/// <summary>
	/// Passed to AppPhotoViewerModal when a cell is tapped; ShowControls starts false and
	/// HandleOnCellClick sets it from the parents-mode flag.
	/// </summary>
	public class AppPhotoViewerInitData
	{
		public bool ShowControls { get; set; }
		public AppPhotoVO Photo { get; set; }
		
		public AppPhotoViewerInitData(AppPhotoVO photo)
		{
			Photo = photo;
			ShowControls = false;
		}
	}
		
	[UILayer("MODAL"), UIRequiredLibrary("LibraryAppPhotosViewAssets"), UIRequiredLibrary("LibraryShellCommonAssets")]
	public class AppPhotosModal : AbstractKUGui
	{
		public GameObject FullBadge;
		public GameObject EditControls;
		public Button SaveBtn;
		public Button DeleteBtn;
		public Button CancelBtn;
		public Button CloseBtn;
		public AppPhotosList PhotoList;
		private AppPhotoManager m_AppPhotoManager;
		/// <summary>
		/// Null when the modal was shown without AppPhotosModalInitData, because the as-cast yields
		/// null for any other type.
		/// </summary>
		protected AppPhotosModalInitData m_Data { get { return m_UIData as AppPhotosModalInitData; } }
		private ICollection<AppPhotoVO> m_AppPhotos;
		private bool m_IsInParentsMode;
		
		public override void Init()
		{
			base.Init();
			InitAppPhotoManager();
			UpdatePhotoList();
			UpdateEditMode();
		}

		public override void InitData(object _data)
		{
			base.InitData(_data);
			// Without init data the modal runs outside parents mode, so the viewer opens without
			// controls.
			m_IsInParentsMode = m_Data != null && m_Data.IsInParentsMode;
		}

		protected override void DisposeSelf()
		{
			// Removing the listeners again after PlayOut does nothing, because removing a handler
			// that is not attached leaves both UnityEvent and C# events unchanged.
			removeBtnListeners();
			base.DisposeSelf();
		}

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			addBtnListeners();
		}

		public override void PlayOut()
		{
			removeBtnListeners();
			// Unsubscribes from the manager and clears m_AppPhotoManager, so manager events raised
			// after PlayOut no longer reach this modal.
			DeinitAppPhotoManager();
			base.PlayOut();
		}

		private void addBtnListeners()
		{
			SaveBtn.onClick.AddListener(handleSaveBtnOnClick);
			DeleteBtn.onClick.AddListener(handleDeleteBtnOnClick);
			CancelBtn.onClick.AddListener(handleCancelBtnOnClick);
			CloseBtn.onClick.AddListener(handleCloseBtnOnClick);
			PhotoList.OnEditModeToggle += HandleOnListEditModeToggle;
			PhotoList.OnCellClick += HandleOnCellClick;
			PhotoList.OnSelectionChange += HandleOnSelectionChange;
		}

		private void removeBtnListeners()
		{
			SaveBtn.onClick.RemoveListener(handleSaveBtnOnClick);
			DeleteBtn.onClick.RemoveListener(handleDeleteBtnOnClick);
			CancelBtn.onClick.RemoveListener(handleCancelBtnOnClick);
			CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);
			PhotoList.OnEditModeToggle -= HandleOnListEditModeToggle;
			PhotoList.OnCellClick -= HandleOnCellClick;
			PhotoList.OnSelectionChange -= HandleOnSelectionChange;
		}

		private void handleCloseBtnOnClick()
		{
			ClearSelf();
		}

		private void HandleOnListEditModeToggle(object _sender, EventArgs _e)
		{
			UpdateEditMode();
		}
		
		private void HandleOnCellClick(object _sender, AppPhotoListEventArgs _e)
		{
			AppPhotoViewerInitData data = new AppPhotoViewerInitData(_e.Data);
			data.ShowControls = m_IsInParentsMode;
			AppContent.Instance.UI_MANAGER.Show<AppPhotoViewerModal>("ViewAppPhotoViewer.prefab", data);
		}
		
		private void HandleOnSelectionChange(object _sender, EventArgs _e)
		{
			UpdateEditControlsEnabled();
		}
		
		#region Update View
		
		private void UpdateEditControlsEnabled()
		{
			// Save and Delete need at least one selected photo, while Cancel and Close stay
			// enabled.
			bool selectionExists = PhotoList.NumSelected > 0;
			SaveBtn.interactable = selectionExists;
			DeleteBtn.interactable = selectionExists;
		}
		#endregion
		
		#region App Photo Manager
		#region ButtonHandling
		private void handleSaveBtnOnClick()
		{
			ErrorModalInitData data = new ErrorModalInitData{
				Title = "Move Photos?",
				Message = "Are you sure you want to move these photos to your device?",
				BtnLayout = ErrorModalButtonLayout.TwoButtons,
				Button1Txt = "NO",
				Button2Txt = "OK",
				Button2Callback = MoveSelectedPhotos
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}
		
		private void handleDeleteBtnOnClick()
		{
			AppPhotoRemoveConfirmModalInitData data = new AppPhotoRemoveConfirmModalInitData(DeleteSelectedPhotos);
			AppContent.Instance.UI_MANAGER.Show<AppPhotoRemoveConfirmModal>("ViewAppPhotoRemoveConfirm.prefab", data);
		}
		
		private void DeleteSelectedPhotos()
		{
			// The delete starts only when the spinner reports ready, so the spinner is on screen
			// before the manager begins work.
			SpinnerLoaderView.OnViewReady += HandleSpinnerReadyDeletePhotos;
			SpinnerLoaderView.Show();
		}
		
		private void HandleSpinnerReadyDeletePhotos(object _sender, EventArgs _e)
		{
			// Unsubscribing first limits this handler to one run per confirmation; otherwise a
			// spinner shown later for another reason would delete the current selection again.
			SpinnerLoaderView.OnViewReady -= HandleSpinnerReadyDeletePhotos;
			m_AppPhotoManager.DeletePhotos(PhotoList.SelectedData);
		}
		
		private void MoveSelectedPhotos()
		{
			SpinnerLoaderView.OnViewReady += HandleSpinnerReadyCopyPhotos;
			SpinnerLoaderView.Show();
		}
		
		private void HandleSpinnerReadyCopyPhotos(object _sender, EventArgs _e)
		{
			SpinnerLoaderView.OnViewReady -= HandleSpinnerReadyCopyPhotos;
			// The selection is read when the spinner becomes ready, not when the confirmation was
			// accepted.
			m_AppPhotoManager.CopyPhotosToDeviceAlbum(PhotoList.SelectedData, true);
		}
		
		private void handleCancelBtnOnClick()
		{
			PhotoList.CurrentMode = AppPhotosList.Mode.Default;
		}
		#endregion
		
		#region AppPhotoManager
		private void InitAppPhotoManager()
		{
			m_AppPhotoManager = AppContent.Instance.APP_PHOTO_MANAGER;
			m_AppPhotoManager.OnPhotosSaveToDeviceSuccess += HandleOnPhotosSaveToDeviceSuccess;
			m_AppPhotoManager.OnPhotosSaveToDeviceFailure += HandleOnPhotosSaveToDeviceFailure;
			m_AppPhotoManager.OnPhotosDeleteSuccess += HandleOnPhotosDeleteSuccess;
			m_AppPhotoManager.OnPhotosDeleteFailure += HandleOnPhotosDeleteFailure;
			
			UpdatePhotosFullBadge();
		}

		private void DeinitAppPhotoManager()
		{
			m_AppPhotoManager.OnPhotosSaveToDeviceSuccess -= HandleOnPhotosSaveToDeviceSuccess;
			m_AppPhotoManager.OnPhotosSaveToDeviceFailure -= HandleOnPhotosSaveToDeviceFailure;
			m_AppPhotoManager.OnPhotosDeleteSuccess -= HandleOnPhotosDeleteSuccess;
			m_AppPhotoManager.OnPhotosDeleteFailure -= HandleOnPhotosDeleteFailure;
			m_AppPhotoManager = null;
		}
		
		private void HandleOnPhotosSaveToDeviceSuccess(object _sender, EventArgs _e)
		{
			SpinnerLoaderView.Hide();
			AppContent.Instance.UI_MANAGER.Show<AppPhotoSavedModal>("ViewAppPhotoSaved.prefab");
			UpdatePhotoList();
			UpdatePhotosFullBadge();
			UpdateEditControlsEnabled();
		}
		
		private void HandleOnPhotosSaveToDeviceFailure(object _sender, EventArgs _e)
		{
			SpinnerLoaderView.Hide();
			ErrorModalInitData data = new ErrorModalInitData{
				Title = "Error",
				Message = "There was an error while saving photos to your album.",
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Button1Txt = "OK"
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}
		
		private void HandleOnPhotosDeleteSuccess(object _sender, AppPhotoEventArgs _e)
		{
			SpinnerLoaderView.Hide();
			UpdatePhotoList();
			UpdatePhotosFullBadge();
			UpdateEditControlsEnabled();
		}
		
		private void HandleOnPhotosDeleteFailure(object _sender, AppPhotoEventArgs _e)
		{
			SpinnerLoaderView.Hide();
			ErrorModalInitData data = new ErrorModalInitData{
				Title = "Error",
				Message = "There was an error while deleting photos.",
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Button1Txt = "OK"
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", data);
		}
		#endregion
		#endregion
		
		#region Data
		private void UpdatePhotoList()
		{
			m_AppPhotos = m_AppPhotoManager.GetAllPhotos();
			PhotoList.Data = m_AppPhotos;
			
			// An empty list ends edit mode, for example after the last photo is deleted, since
			// nothing is left to select.
			if (PhotoList.CurrentMode == AppPhotosList.Mode.Edit
				&& m_AppPhotos.Count == 0)
			{
				PhotoList.CurrentMode = AppPhotosList.Mode.Default;
			}
		}
		#endregion
		
		#region View State
		private void UpdateEditMode()
		{
			// Save and Delete are refreshed before the controls appear, so they match the current
			// selection.
			if (PhotoList.CurrentMode == AppPhotosList.Mode.Edit)
			{
				UpdateEditControlsEnabled();
				EditControls.SetActive(true);
			}
			else
			{
				EditControls.SetActive(false);
			}
		}
		
		private void UpdatePhotosFullBadge()
		{
			// The badge shows when either IsDiskFull or IsPhotosFull is true.
			FullBadge.SetActive(m_AppPhotoManager.IsDiskFull || m_AppPhotoManager.IsPhotosFull);
		}
		#endregion
	}
}
