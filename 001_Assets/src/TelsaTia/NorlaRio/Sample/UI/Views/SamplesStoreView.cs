/*
 * A store screen listing every sample from the shared sample manager in catalog order. A close
 * button returns to the main view, and a web button shows an alert and then opens a URL from the
 * CMS_DATA config.
 */
using Altetia.ExternalLink.Utils;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.UI.Controls;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Util;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Sample.UI.Views {
	[UILayer ("VIEW"),
	UIRequiredLibrary ("LibrarySamplesStoreViewAssets"),
	UIRequiredLibrary ("LibrarySketchBgAssets"),
	UIRequiredLibrary ("LibraryBookAndSampleIconsAssets"),
	UIRequiredLibrary ("LibraryShellCommonAssets")]
	public class SamplesStoreView : AbstractKUGui {
		public Button CloseBtn;
		public SamplesList SamplesList;
		public Button IncredebooksWebBtn;

		public override void Init () {
			base.Init ();
			// Binds the full catalog, owned or not, so each cell decides for itself whether to
			// show a price, Pending or Purchased.
			SamplesList.Data = AppContent.Instance.SAMPLE_MANAGER.GetAllSamples ();
		}

		protected override void DisposeSelf () {
			removeBtnListeners ();
			base.DisposeSelf ();
		}

		public override void PlayInComplete () {
			base.PlayInComplete ();
			addBtnListeners ();
		}

		public override void PlayOut () {
			removeBtnListeners ();
			base.PlayOut ();
		}

		private void addBtnListeners () {
			CloseBtn.onClick.AddListener (handleCloseBtnOnClick);
			IncredebooksWebBtn.onClick.AddListener (handleIncredebooksWebBtnOnClick);
		}

		private void removeBtnListeners () {
			CloseBtn.onClick.RemoveListener (handleCloseBtnOnClick);
			IncredebooksWebBtn.onClick.RemoveListener (handleIncredebooksWebBtnOnClick);
		}

		private void handleCloseBtnOnClick () {
			AppContent.Instance.UI_MANAGER.Show<MainView> ("ViewMain.prefab");
		}

		private void handleIncredebooksWebBtnOnClick () {
			var cmd = new ShowAlertCommand ();
			// The URL is read from config only when the alert command completes, so the browser
			// opens after the alert rather than alongside it.
			cmd.OnComplete += (sender, e) => {
				ExternalLinkUtils.ShowWebURL (AppContent.Instance.CMS_DATA.Config.IncredebooksURL, true);
			};
			cmd.Start ();
		}
	}

}
