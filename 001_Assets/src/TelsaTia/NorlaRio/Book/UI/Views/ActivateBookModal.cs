/*
 * Asks the user whether to activate a book and fills the book's title into the message. Yes opens
 * UnlockBookView and passes RemindBookUnlockOnCancel as its first-time-user flag. When
 * ShowDemoIfNoBook is set, No opens either the demo video view or the post-demo modal, depending
 * on a config flag; otherwise No opens the main view. Both buttons close this modal after opening
 * the next screen.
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
    [Altetia.UI.UILayerAttribute("MODAL")]
    [Altetia.UI.UIRequiredLibrary("LibraryActivateBookViewAssets")]
    [Altetia.UI.UIRequiredLibrary("LibraryShellCommonAssets")]
    public class ActivateBookModal : AbstractKUGui
    {
        public Image BookIcon;
        public TextMeshProUGUI Message;
        public Button YesBtn;
        public Button NoBtn;

        protected ActivateBookModalInitData m_Data
        {
            get { return m_UIData as ActivateBookModalInitData; }
        }

        public override void Init()
        {
            base.Init();
        }

        public override void InitData(object _data)
        {
            base.InitData(_data);

            // Replaces the placeholder in the prefab's message text; for example, a template
            // "Activate {book name}?" becomes "Activate a book?" when no book is given.
            if (m_Data.Book == null)
            {
                Message.text = Message.text.Replace("{book name}", "a book");
            }
            else
            {
                Message.text = Message.text.Replace("{book name}", m_Data.Book.Title);
            }
        }

        protected override void DisposeSelf()
        {
            removeBtnListeners();
            base.DisposeSelf();
        }

        public override void PlayInComplete()
        {
            base.PlayInComplete();
            // Listeners are attached only after the intro animation finishes and removed when the
            // outro starts, so taps during either animation are ignored.
            addBtnListeners();
        }

        public override void PlayOut()
        {
            removeBtnListeners();
            base.PlayOut();
        }

        private void addBtnListeners()
        {
            YesBtn.onClick.AddListener(handleYesBtnOnClick);
            NoBtn.onClick.AddListener(handleNoBtnOnClick);
        }

        private void removeBtnListeners()
        {
            YesBtn.onClick.RemoveListener(handleYesBtnOnClick);
            NoBtn.onClick.RemoveListener(handleNoBtnOnClick);
        }

        private void handleYesBtnOnClick()
        {
            var data = new UnlockBookModalInitData()
            {
                IsFirstTimeUser = m_Data.RemindBookUnlockOnCancel
            };
            AppContent.Instance.UI_MANAGER.Show<UnlockBookView>("ViewUnlockBook.prefab", data);
            ClearSelf();
        }

        private void handleNoBtnOnClick()
        {
            if (m_Data.ShowDemoIfNoBook)
            {
                // The config flag chooses between playing the demo video and going straight to the
                // post-demo modal.
                if (AppContent.Instance.CMS_DATA.Config.IsIncredebooksDemoVideoEnabled)
                {
                    AppContent.Instance.UI_MANAGER.Show<DemoVideoView>("ViewDemoVideo.prefab");
                }
                else
                {
                    AppContent.Instance.UI_MANAGER.Show<PostDemoVideoModal>("ViewPostDemoVideo.prefab");
                }
            }
            else
            {
                AppContent.Instance.UI_MANAGER.Show<MainView>("ViewMain.prefab");
            }

            ClearSelf();
        }
    }

    /// <summary>
    /// Settings the opener passes in: the book to name, whether No leads to the demo flow, and
    /// whether the unlock view should treat the user as first-time.
    /// </summary>
    public class ActivateBookModalInitData
    {
        public BookVO Book;
        public bool ShowDemoIfNoBook;
        public bool RemindBookUnlockOnCancel;
    }
}
