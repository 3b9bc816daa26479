/*
 * Information modal on the ERROR layer with a single close button; the photo viewer shows it after
 * a photo has been saved to the device. It takes no data. Its button listener exists only between
 * the end of the intro animation and PlayOut or disposal.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
    [UIRequiredLibraryAttribute("LibraryShellCommonAssets")]
    [UILayerAttribute("ERROR")]
    public class AppPhotoSavedModal : AbstractKUGui
    {
        //
        // Display
        //

        public Button CloseBtn;

        //
        // Initialization
        //

        public override void Init()
        {
            base.Init();
        }

        //
        // Lifecyle
        //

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
            // Detaching before the outro keeps a second tap from calling ClearSelf again.
            removeBtnListeners();

            base.PlayOut();
        }

        //
        // Utility Methods
        //

        private void addBtnListeners()
        {
            CloseBtn.onClick.AddListener(handleCloseBtnOnClick);
        }


        private void removeBtnListeners()
        {
            CloseBtn.onClick.RemoveListener(handleCloseBtnOnClick);
        }

        //
        // Event Handling
        //

        private void handleCloseBtnOnClick()
        {
            ClearSelf();
        }
    }
}
