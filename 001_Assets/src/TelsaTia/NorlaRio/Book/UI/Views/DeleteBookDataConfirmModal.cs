/*
 * Asks the user to confirm deleting a book's cached data and shows the book title in its heading.
 * The caller supplies the deletion as an action in DeleteBookDataConfirmModalInitData. OK runs
 * that action and closes the modal, while Cancel only closes it. The buttons respond only between
 * the end of the intro animation and the start of the outro.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Core;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Views
{
    [Altetia.UI.UILayerAttribute("MODAL2")]
    [Altetia.UI.UIRequiredLibrary("LibraryShellCommonAssets")]
    public class DeleteBookDataConfirmModal : AbstractKUGui
    {
        public Button CancelBtn;
        public Button OKBtn;
        public TextMeshProUGUI TitleTxt;

        public override void Init()
        {
            base.Init();
        }

        public override void InitData(object _data)
        {
            base.InitData(_data);
            // Substitutes the init data's title for the "book title" variable in the prefab's
            // heading text, so the init data must be a DeleteBookDataConfirmModalInitData.
            TitleTxt.text = Altetia.Util.StringParser.ParseVars(TitleTxt.text, new System.Collections.Generic.Dictionary<string, string>() { { "book title", (_data as DeleteBookDataConfirmModalInitData).Title } });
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
            removeBtnListeners();
            base.PlayOut();
        }

        private void addBtnListeners()
        {
            OKBtn.onClick.AddListener(handleOKBtnOnClick);
            CancelBtn.onClick.AddListener(handleCancelBtnOnClick);
        }

        private void removeBtnListeners()
        {
            OKBtn.onClick.RemoveListener(handleOKBtnOnClick);
            CancelBtn.onClick.RemoveListener(handleCancelBtnOnClick);
        }

        private void handleOKBtnOnClick()
        {
            (m_UIData as DeleteBookDataConfirmModalInitData).OKAction.Invoke();
            ClearSelf();
        }

        private void handleCancelBtnOnClick()
        {
            ClearSelf();
        }
    }

    public class DeleteBookDataConfirmModalInitData
    {
        /// <summary>
        /// Runs only when OK is pressed; CachedActivityCollectionCell passes a delete of its
        /// activities' cached assets.
        /// </summary>
        public System.Action OKAction;
        public string Title;

        public DeleteBookDataConfirmModalInitData(Action oKAction, string title)
        {
            OKAction = oKAction;
            Title = title;
        }
    }
}
