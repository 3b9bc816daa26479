/*
 * Shows one book in the selectable book list: its thumbnail from a sprite atlas, a lock overlay
 * for books not owned and a selected highlight. A tap marks the cell selected and raises
 * OnSelected. BookSelectionList handles that event by clearing the previous selection and
 * recording this cell.
 */
using Altetia.Core;
using Altetia.UGUI.AssetManagement;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class BookSelectionCell : AbstractListCell<BookVO>, ISelectable
    {
        public Button HitArea;
        public GameObject SelectedState;
        public GameObject LockedState;
        public Image BookThumb;

        private SpriteAtlasLookup m_BookCoverAtlas;

        public event System.EventHandler OnSelected;

        public override void Awake()
        {
            base.Awake();

            SelectedState.SetActive(false);
            // Loaded once per cell in Awake and released in DisposeSelf; updateDisplay reads
            // thumbnails from it by the book's list asset key.
            m_BookCoverAtlas = Altetia.AssetManagement.AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>("MainView_KUSpriteLookup.prefab");
            addBtnListeners();
        }

        protected override void DisposeSelf()
        {
            removeBtnListeners();
            Janitor.SafeDispose(m_BookCoverAtlas);
            m_BookCoverAtlas = null;

            base.DisposeSelf();
        }

        private void addBtnListeners()
        {
            HitArea.onClick.AddListener(handleHitAreaOnClick);
        }

        private void removeBtnListeners()
        {
            HitArea.onClick.RemoveListener(handleHitAreaOnClick);
        }

        public override void Start()
        {
            base.Start();
        }

        public void SetSelected(bool selected)
        {
            // Skips work when the state is unchanged, so the list's Select call after a tap, which
            // sets true again, does nothing here.
            if (selected == SelectedState.activeSelf)
            {
                return;
            }
            SelectedState.SetActive(selected);
            // A selected cell stops accepting taps, so tapping it again cannot raise OnSelected a
            // second time.
            HitArea.interactable = !selected;
        }

        public void SetLocked(bool locked)
        {
            if (locked == LockedState.activeSelf)
            {
                return;
            }
            LockedState.SetActive(locked);
        }

        protected override void updateDisplay()
        {
            // A cell without data is hidden rather than shown empty.
            gameObject.SetActive(Data != null);

            if (Data == null)
            {
                return;
            }

            BookThumb.sprite = m_BookCoverAtlas.GetSpriteByName(Data.MainViewBookListAssetKey);
            SetLocked(Data.OwnershipState == BookOwnershipState.NotOwned);
        }

        private void handleHitAreaOnClick()
        {
            SetSelected(true);
            EventUtil.NotifyEvent(OnSelected, this);
        }
    }
}
