/*
 * Modal on the MODAL layer with a single close button that clears the modal. The button listener
 * is added only once PlayInComplete runs and is removed on PlayOut and on dispose, so clicks
 * before play-in finishes or after play-out starts do nothing.
 */
using Altetia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
    [UILayer("MODAL")]
    [UIRequiredLibrary("LibraryAddBooksAnytimeViewAssets")]
    [UIRequiredLibrary("LibraryShellCommonAssets")]
    public class AddBooksAnytimeModal : AbstractKUGui
    {

        #region inspector props
        public Button CloseBtn;
        #endregion inspector props

        #region public methods overrides
        public override void Init()
        {
            base.Init();
        }

        public override void InitData (object _data)
        {
            base.InitData (_data);
        }

        protected override void DisposeSelf()
        {
            this.removeBtnListeners();
            base.DisposeSelf();
        }
        #endregion public methods overrides


        public override void PlayInComplete()
        {
            base.PlayInComplete();
            this.addBtnListeners();
        }

        public override void PlayOut()
        {
            this.removeBtnListeners();
            base.PlayOut();
        }
        #region private methods
        private void addBtnListeners()
        {
            this.CloseBtn.onClick.AddListener(this.handleCloseBtnOnClick);
        }

        

        /// <summary>
        /// Runs from both PlayOut and DisposeSelf; UnityEvent.RemoveListener does nothing when the
        /// listener is absent, so the second call has no effect.
        /// </summary>
        private void removeBtnListeners()
        {
            this.CloseBtn.onClick.RemoveListener(this.handleCloseBtnOnClick);
        }

        private void handleCloseBtnOnClick()
        {
            this.ClearSelf();
        }
        #endregion private methods

    }
}
