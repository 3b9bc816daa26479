/*
 * A modal confirming that a sample's markers were saved. InitData fills placeholders in the saved
 * text from the sample and loads the sample's icon. The close button responds only between the end
 * of the entry animation and PlayOut, and it opens the print-instructions modal.
 */
using Altetia.AssetManagement;
using Altetia.UI;
using Altetia.UGUI.AssetManagement;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.UI.Views;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Sample.UI.Views {
	[UILayer ("MODAL"), UIRequiredLibrary ("LibraryBookAndSampleIconsAssets"), UIRequiredLibrary ("LibraryShellCommonAssets")]
	public class SampleSavedModal : AbstractKUGui {
		public Button CloseBtn;
		public TextMeshProUGUI SavedTxt;
		public Image SampleIcon;
		private SpriteAtlasLookup m_IconAtlas;

		public override void Init () {
			base.Init ();
		}

		public override void InitData (object _data) {
			base.InitData (_data);
			var data = _data as SampleSavedModalInitData;
			// Example: a sample with three AR activities fills the has placeholder with "have";
			// one with a single activity, or none, gets "has".
			SavedTxt.text = StringParser.ParseVars (SavedTxt.text, new Dictionary<string, string> {
				{ "description", data.Sample.Description },
				{ "has", (data.Sample.ARActivities != null && data.Sample.ARActivities.Length > 1) ? "have" : "has" }
			});
			// The modal owns this lookup and releases it in DisposeSelf.
			m_IconAtlas = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup> (data.Sample.IconAtlas);
			SampleIcon.sprite = m_IconAtlas.GetSpriteByName (data.Sample.IconSprite);
		}

		protected override void DisposeSelf () {
			removeBtnListeners ();
			Janitor.SafeDispose (m_IconAtlas);
			m_IconAtlas = null;
			base.DisposeSelf ();
		}

		public override void PlayInComplete () {
			base.PlayInComplete ();
			// Listeners attach only once the entry animation finishes, so a tap during the
			// animation does nothing.
			addBtnListeners ();
		}

		public override void PlayOut () {
			removeBtnListeners ();
			base.PlayOut ();
		}

		private void addBtnListeners () {
			CloseBtn.onClick.AddListener (handleCloseBtnOnClick);
		}

		private void removeBtnListeners () {
			CloseBtn.onClick.RemoveListener (handleCloseBtnOnClick);
		}

		private void handleCloseBtnOnClick () {
			AppContent.Instance.UI_MANAGER.Show<PrintInstructionsModal> ("ViewPrintInstructions.prefab");
		}
	}

	public class SampleSavedModalInitData {
		public SampleSavedModalInitData (SampleVO sample) {
			Sample = sample;
		}
		public SampleVO Sample { get; private set; }
	}

}
