/*
 * Shows one entry in the list of cached activity downloads: the book title, an icon loaded from
 * its own sprite atlas, and a delete button. Tapping delete opens DeleteBookDataConfirmModal. Only
 * that modal's OK button deletes the cached assets of the entry's activities, through the activity
 * asset manager.
 */
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.UGUI.AssetManagement;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Book.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Controls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class CachedActivityCollectionCell : AbstractListCell<CachedActivityCollectionCellVO>
    {
        public Image BookIcon;
        public TextMeshProUGUI BookTitleTxt;
        public Button DeleteBtn;

        private SpriteAtlasLookup m_IconAtlas;

        public override void Awake()
        {
            base.Awake();
            addBtnListeners();
        }

        protected override void DisposeSelf()
        {
            removeBtnListeners();
            Janitor.SafeDispose(m_IconAtlas);
            m_IconAtlas = null;
            base.DisposeSelf();
        }

        private void addBtnListeners()
        {
            DeleteBtn.onClick.AddListener(handleDeleteBtnOnClick);
        }

        private void removeBtnListeners()
        {
            DeleteBtn.onClick.RemoveListener(handleDeleteBtnOnClick);
        }

        public override void Start()
        {
            base.Start();
        }

        protected override void updateDisplay()
        {
            // Text and icon are cleared and the previous icon atlas released before the null
            // check, so a rebound or emptied cell never shows the old book's title or icon.
            gameObject.SetActive(Data != null);

            BookTitleTxt.text = string.Empty;
            BookIcon.sprite = null;
            Janitor.SafeDispose(m_IconAtlas);
            if (Data == null)
            {
                return;
            }

            BookTitleTxt.text = Data.Title;
            // Each rebind loads a fresh atlas for the new data; DisposeSelf releases the last one.
            m_IconAtlas = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>(Data.IconAtlas);
            BookIcon.sprite = m_IconAtlas.GetSpriteByName(Data.IconSprite);
        }

        private void handleDeleteBtnOnClick()
        {
            var data = new DeleteBookDataConfirmModalInitData(
                () =>
                {
                    // Data is read when OK is pressed, not when delete is tapped, so the delete
                    // uses whatever the cell holds at that moment.
                    AppContent.Instance.ACTIVITY_ASSET_MANAGER.DeleteCachedActivityAssets(Data.Activities);
                },
                Data.Title);

            AppContent.Instance.UI_MANAGER.Show<DeleteBookDataConfirmModal>("ViewDeleteBookDataConfirm.prefab", data);
        }
    }
}
