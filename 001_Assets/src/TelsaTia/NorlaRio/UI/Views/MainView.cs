/*
 * Main menu: Init fills the book list from the book manager. Once play-in completes, the view
 * selects the last book viewed, or the first book, and wires the list, the selected-book display
 * and the buttons until play-out. Selecting a book shows it and stores its ID as the last book.
 * The Try Samples toggle clears the selection and shows samples. The parents screen and the
 * samples store are opened only from an age gate modal's callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Altetia.Events;
using Altetia.Util;
using Altetia.UI;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Book.UI.Controls;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.Sample.UI.Controls;
using TelsaTia.NorlaRio.UI.Controls;
using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.AppPhotos.Command;
using TelsaTia.NorlaRio.AppPhotos.UI.Views;

namespace TelsaTia.NorlaRio.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	[UIRequiredLibrary("LibraryMainViewAssets")]
	[UIRequiredLibrary("LibrarySketchBgAssets")]
	public class MainView : AbstractKUGui
	{
		public BookSelectionList 				BookList;
		public Button            				ParentsBtn;
		public TwoStateButton    				TrySamplesBtn;
		public SelectedBookDisplay 				BookDisplay;
		
		public override void Init()
		{
			base.Init();
			
			// populate book list
			BookList.Data = AppContent.Instance.BOOK_MANAGER.GetAllBooks();
		}

		protected override void DisposeSelf()
		{
			removeBtnListeners();
			base.DisposeSelf();
		}

		public override void PlayIn()
		{
			// The base play-in starts one frame later.
			UpdateUtil.CallLaterFrames(1, base.PlayIn);			
		}

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			addBtnListeners();
			
			// select the last book the user was into if it exists
			BookVO lastBook = AppContent.Instance.BOOK_MANAGER.GetBookById(CyteraPlayerPreferences.LastBook);
			if (lastBook != null)
			{
				BookList.Select(lastBook);
			}
			else
			{
				// Index 0 is used when no stored ID matches a book.
				BookList.Select(0);
			}
		}

		public override void PlayOut()
		{
			removeBtnListeners();
			base.PlayOut();
		}
				
		private void addBtnListeners()
		{
			ParentsBtn.onClick.AddListener(handleParentsOnClick);
			// The click arrives through the toggle's Button; the handler then reads IsOn.
			TrySamplesBtn.GetComponent<Button>().onClick.AddListener(handleTrySamplesOnValueChanged);
			
			BookList.OnBookSelected += HandleOnBookSelected;

			BookDisplay.OnPlayBook += HandleOnPlayBook;
			BookDisplay.OnPlaySamples += HandleOnPlaySamples;
			BookDisplay.OnBuySamples += HandleOnBuySamples;
		}

		private void removeBtnListeners ()
		{
			ParentsBtn.onClick.RemoveListener(handleParentsOnClick);
			TrySamplesBtn.GetComponent<Button>().onClick.RemoveListener(handleTrySamplesOnValueChanged);
			
			BookList.OnBookSelected -= HandleOnBookSelected;

			BookDisplay.OnPlayBook -= HandleOnPlayBook;
			BookDisplay.OnPlaySamples -= HandleOnPlaySamples;
			BookDisplay.OnBuySamples -= HandleOnBuySamples;
		}
		
		private void handleParentsOnClick()
		{
			// go one step deeper to parents by going through age gate first
			AgeGateInitData data = new AgeGateInitData(showParentsView);
			AppContent.Instance.UI_MANAGER.Show<AgeGateModal>("ViewAgeGate.prefab", data);
		}
		
		private void showParentsView()
		{
			AppContent.Instance.UI_MANAGER.Show<ParentsView>("ViewParents.prefab");
		}
		
		private void handleTrySamplesOnValueChanged()
		{
			// Clicks that turn the toggle off do nothing.
			if (!TrySamplesBtn.IsOn)
			{
				return;
			}

			BookList.SelectNone();
			// The toggle stays disabled until a book is picked, which enables it again and
			// switches it off.
			TrySamplesBtn.GetComponent<Button>().interactable = false;

			BookDisplay.ShowSamples ();
		}
						
		private void HandleOnBookSelected (object sender, EventArgs e)
		{			
			// note switch
			TrySamplesBtn.GetComponent<Button>().interactable = true;
			TrySamplesBtn.IsOn = false;			

			BookDisplay.ShowBook( BookList.SelectedData );
			
			// record as last book being viewed
			CyteraPlayerPreferences.LastBook = BookList.SelectedData.ID;
		}

		private void HandleOnPlayBook(object sender, EventArgs e)
		{			
			// Starts the book currently shown in the display, not the list selection.
			new StartBookCommand(BookDisplay.CurrentBook).Start();
		}
		
		private void HandleOnPlaySamples(object sender, EventArgs e)
		{
			// Pass all AR activities to Start Samples command
			var arActivitiesFlatList = AppContent.Instance.SAMPLE_MANAGER.GetUserOwnedSamples().SelectMany(sample => sample.ARActivities);
			new StartSamplesCommand(arActivitiesFlatList).Start ();			
		}
		
		private void HandleOnBuySamples(object sender, EventArgs e)
		{
			// The store opens only once the age gate calls prepSamplesStore.
			AgeGateInitData data = new AgeGateInitData(prepSamplesStore);
			AppContent.Instance.UI_MANAGER.Show<AgeGateModal>("ViewAgeGate.prefab", data);
		}
		
		private void prepSamplesStore()
		{
			// @see gs-89
			new StartSamplesStoreCommand(true).Start();
		}
	}
}
