/*
 * Renders one store sample in the samples list and drives its buy button. When Data is assigned,
 * updateDisplay clears the old contents and loads the sample's icon atlas. It then sets colours,
 * text and the button background, and updatePriceTxt writes the banner from purchasability and
 * ownership. Update repaints the banner whenever the ownership state differs from the one last
 * shown. A click either saves the markers, shows an approval notice, or starts a purchase; the
 * purchase result shows a modal or, on success, saves the markers.
 */
using Altetia.AssetManagement;
using Altetia.IAP;
using Altetia.UGUI.AssetManagement;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Command;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.Sample.UI.Views;
using TelsaTia.NorlaRio.UI.Controls;
using TelsaTia.NorlaRio.UI.Views;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Sample.UI.Controls {
	public class SampleCell : AbstractListCell<SampleVO> {

		public Image SampleBGImage;
		public TextMeshProUGUI SampleTitleTxt;
		public TextMeshProUGUI SampleDescriptionTxt;
		public TextMeshProUGUI PriceBannerTxt;
		public Button BuyBtn;
		public Image SampleIcon;
		public Image BannerBg;
		/// <summary>
		/// Owned by this cell and destroyed in DisposeSelf.
		/// </summary>
		private Material m_PriceBannerMat;
		private SpriteAtlasLookup m_SamplesBgAssetLookup;
		private SpriteAtlasLookup m_SampleIconAssetLookup;

		private const string PRICE_BANNER_TXT_NON_PURCHASABLE = "Sample";
		private const string PRICE_BANNER_TXT_PURCHASE_REQUESTED = "Pending";
		private const string PRICE_BANNER_TXT_PURCHASED = "Purchased";

		/// <summary>
		/// The ownership state last written to the banner; it is null when the banner shows no
		/// purchasable state.
		/// </summary>
		private SampleOwnershipState? m_OwnershipStateDisplayed;

		public override void Awake () {
			base.Awake ();
			m_OwnershipStateDisplayed = null;
			// The background lookup serves every sample this cell shows, so it is loaded once
			// here. The icon lookup varies per sample and is loaded in updateDisplay.
			m_SamplesBgAssetLookup = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup> ("SamplesStoreView_KUSpriteLookup.prefab");
			// Instantiate clones the shared material; assigning the clone back makes later
			// SetColor calls affect only this cell's banner text.
			m_PriceBannerMat = Instantiate (PriceBannerTxt.fontSharedMaterial);
			PriceBannerTxt.fontSharedMaterial = m_PriceBannerMat;
			addBtnListeners ();
		}

		protected override void DisposeSelf () {
			// Releases everything Awake and updateDisplay acquired. Listeners come off first so a
			// click cannot reach a half-disposed cell.
			removeBtnListeners ();
			Janitor.SafeDispose (m_SamplesBgAssetLookup);
			m_SamplesBgAssetLookup = null;
			Destroy (m_PriceBannerMat);
			m_PriceBannerMat = null;
			Janitor.SafeDispose (m_SampleIconAssetLookup);
			m_SampleIconAssetLookup = null;
            base.DisposeSelf ();
        }
        
        private void addBtnListeners () {
			BuyBtn.onClick.AddListener (handleBuyBtnOnClick);
		}

		private void removeBtnListeners () {
			BuyBtn.onClick.RemoveListener (handleBuyBtnOnClick);
		}

		public override void Start () {
			base.Start ();
		}

		public void Update () {
			// Picks up ownership changes made outside the cell without a full updateDisplay. The
			// comparison lifts the enum to a nullable type, so a null displayed state never equals
			// a real one.
			if (Data != null && m_OwnershipStateDisplayed != Data.OwnershipState) {
				updatePriceTxt ();
			}
		}

		protected override void updateDisplay () {
			// A cell with no sample is hidden but still cleared below, so a recycled cell never
			// keeps the previous sample's text, sprite or icon lookup.
			gameObject.SetActive (Data != null);

			SampleTitleTxt.text = string.Empty;
			SampleDescriptionTxt.text = string.Empty;
			BuyBtn.image.sprite = null;
			m_OwnershipStateDisplayed = null;
			// The old icon lookup is disposed before a new one is loaded, because each sample can
			// name a different icon atlas.
			Janitor.SafeDispose (m_SampleIconAssetLookup);
			m_SampleIconAssetLookup = null;

			if (Data == null) {
				return;
			}

			m_PriceBannerMat.SetColor ("_UnderlayColor", Data.StoreOutlineColor);
			BannerBg.color = Data.StoreBannerColor;
			m_SampleIconAssetLookup = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup> (Data.IconAtlas);
			SampleIcon.sprite = m_SampleIconAssetLookup.GetSpriteByName (Data.IconSprite);
			SampleTitleTxt.text = Data.Title;
			SampleDescriptionTxt.text = Data.Description;
			BuyBtn.image.sprite = m_SamplesBgAssetLookup.GetSpriteByName (Data.StoreBgAssetKey);

			updatePriceTxt ();
		}

		private void updatePriceTxt () {
			// Example: a purchasable NotOwned sample shows the store price for its IAPProductID,
			// PurchaseRequested shows Pending and Owned shows Purchased. A free sample shows
			// Sample whatever its state.
			if (Data == null) {
				m_OwnershipStateDisplayed = null;
				PriceBannerTxt.text = string.Empty;
			} else if (!Data.IsPurchasable) {
				m_OwnershipStateDisplayed = null;
				PriceBannerTxt.text = PRICE_BANNER_TXT_NON_PURCHASABLE;
			} else {
				// Recorded before the switch so that Update stops calling this method until the
				// state changes again.
				m_OwnershipStateDisplayed = Data.OwnershipState;
				switch (Data.OwnershipState) {
					case SampleOwnershipState.NotOwned:
					PriceBannerTxt.text = IAPProductManager.GetProductPrice (Data.IAPProductID);
					break;
					case SampleOwnershipState.PurchaseRequested:
					PriceBannerTxt.text = PRICE_BANNER_TXT_PURCHASE_REQUESTED;
					break;
					case SampleOwnershipState.Owned:
					PriceBannerTxt.text = PRICE_BANNER_TXT_PURCHASED;
					break;
					default:
					throw new NotSupportedException ("Ownership state " + Enum.GetName (typeof (SampleOwnershipState), Data.OwnershipState) + " not supported");
				}
			}
		}

		private void handleBuyBtnOnClick () {
			if (Data == null) {
				return;
			}
			// Free samples are checked first, so they always go straight to saving their markers
			// whatever their ownership state.
			if (!Data.IsPurchasable || Data.OwnershipState == SampleOwnershipState.Owned) {
				SaveSample ();
			} else if (Data.OwnershipState == SampleOwnershipState.PurchaseRequested) {
				ShowAwaitingApproval ();
			}else if (Data.OwnershipState == SampleOwnershipState.NotOwned) {
				BuySample ();
			}
		}

		private void BuySample () {
			SpinnerLoaderView.Show ();
			var cmd = new PurchaseSampleCommand (Data);
			cmd.OnComplete += HandlePurchaseSampleOnComplete;
			cmd.Start ();
		}

		private void HandlePurchaseSampleOnComplete (object sender, EventArgs e) {
			var cmd = sender as PurchaseSampleCommand;
			// Any other transaction status shows no modal, but the cell is still refreshed and the
			// spinner hidden.
			switch (cmd.TransactionResult) {
				case IAPPurchaseTransactionStatus.Purchased:
				ShowPurchaseSuccessModal (); 
				break;
				case IAPPurchaseTransactionStatus.Deferred:
				ShowPurchaseDeferredModal ();
				break;
				case IAPPurchaseTransactionStatus.Failed:
				ShowPurchaseFailedModal ();
				break;
			}
			updateDisplay ();
			SpinnerLoaderView.Hide ();
		}

		private void ShowPurchaseSuccessModal () {
			// A successful purchase shows no modal of its own and goes straight to saving, which
			// opens the saved modal when it completes.
			SaveSample ();
		}

		private void ShowPurchaseDeferredModal () {
			var modalData = new ErrorModalInitData () {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Purchase Requested",
				Message = "A request to purchase " + Data.Description + " has been successfully sent.",
				Button1Txt = "OK"
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal> ("ViewError.prefab", modalData);
		}

		private void ShowPurchaseFailedModal () {
			var modalData = new ErrorModalInitData () {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Purchase Error",
				Message = "There was an error completing the purchase. Please check your internet connection and try again",
				Button1Txt = "OK"
			};

			AppContent.Instance.UI_MANAGER.Show<ErrorModal> ("ViewError.prefab", modalData);
		}

		private void SaveSample () {
			SpinnerLoaderView.Show ();
			var cmd = new SaveSampleMarkersToAlbumCommand (Data);
			cmd.OnComplete += HandleSaveSampleOnComplete;
			UpdateUtil.CallLaterFrames (1, cmd.Start); //IF WE DONT WAIT 1 FRAME, SOMETIMES THE IAP WINDOW DOESN'T CLOSE BEFORE SHOWING SAMPLE MODAL
		}

		private void HandleSaveSampleOnComplete (object sender, EventArgs e) {
			SpinnerLoaderView.Hide ();
			var cmd = sender as SaveSampleMarkersToAlbumCommand;
			// On failure the spinner is already hidden and nothing else is shown.
			if (!cmd.WasSuccessful) {
				return;
			}
			var modalData = new SampleSavedModalInitData (Data);
			AppContent.Instance.UI_MANAGER.Show<SampleSavedModal> ("ViewSampleSaved.prefab", modalData);
		}

		private void ShowAwaitingApproval () {
			var modalData = new ErrorModalInitData () {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Awaiting Approval",
				Message = "We are currently waiting for your parents to approve this purchase. Check back again later when they have given you permission.",
				Button1Txt = "OK"
			};
			AppContent.Instance.UI_MANAGER.Show<ErrorModal> ("ViewError.prefab", modalData);
		}

	}

}
