/*
 * Shows a help modal whose only action is a close button that clears it. The button listener is
 * attached once the intro animation completes. It is removed when the outro starts or the modal is
 * disposed, so taps during the animations do nothing.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Core;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Views
{
    [Altetia.UI.UILayerAttribute("MODAL2")]
    [Altetia.UI.UIRequiredLibrary("LibraryShellCommonAssets")]
    public class BookDataHelpModal : AbstractKUGui
    {
        public Button CloseBtn;

        public override void Init()
        {
            base.Init();
        }

        protected override void DisposeSelf()
        {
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
            // Removing here and again in DisposeSelf causes no error, since removing a listener
            // that a UnityEvent no longer holds has no effect.
            removeBtnListeners();
            base.PlayOut();
        }

        private void addBtnListeners()
        {
            CloseBtn.onClick.AddListener(handleCloseBtnOnClick);
        }

        private void removeBtnListeners()
        {
            CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);
        }

        private void handleCloseBtnOnClick()
        {
            ClearSelf();
        }
    }
}
