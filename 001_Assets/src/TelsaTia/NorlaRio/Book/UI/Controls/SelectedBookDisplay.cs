/*
 * Shows the featured book, or a samples panel when no book is set, with play, play-samples and
 * buy-samples buttons that only raise events. ShowBook records the new book at once and plays a
 * DOTween sequence on this object's CanvasGroup. The sequence fades out, swaps the content in
 * updateData, fades back in and then hides FadeGraphic. A new call kills any sequence still
 * running, and the swap reads CurrentBook when it runs, so rapid calls end on the latest book.
 * Each book's art comes from a sprite atlas loaded by its feature lookup key and released on each
 * swap and on dispose.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.UGUI.AssetManagement;
using TelsaTia.NorlaRio.Book.Data;
using UnityEngine;
using UnityEngine.UI;


namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class SelectedBookDisplay : KMonoBehaviour
    {
        private const float TRANSITION_TIME = 0.5f;
        private const string ASSET_KEY_TITLE = "Book_Feature_Title";
        /// <summary>
        /// Fixed sprite names looked up in whichever book's feature atlas is loaded, so the same
        /// names serve every book.
        /// </summary>
        private const string ASSET_KEY_BG_WIDE = "Book_Feature_Bg_Wide";
        private const string ASSET_KEY_BG_TALL = "Book_Feature_Bg_Tall";
        private const string ASSET_KEY_PLAYBTN = "Book_Feature_PlayBtn";

        public GameObject BookInfoContainer;
        public Button PlayBtn;
        public CanvasGroup FadeGraphic;
        public Image BookTitleImg;
        public RectTransform BookBGContainer;
        public Image BookBgImgTall;
        public Image BookBgImgWide;
        public GameObject SamplesInfoContainer;
        public Button PlaySamplesBtn;
        public Button BuySamplesBtn;

        public event EventHandler OnPlayBook;
        public event EventHandler OnPlaySamples;
        public event EventHandler OnBuySamples;

        private BookVO m_CurrentBook;
        public BookVO CurrentBook
        {
            get { return m_CurrentBook; }
            private set { m_CurrentBook = value; }
        }

        private Sequence m_CurrentSeq;
        private SpriteAtlasLookup m_BookAtlas;
        private CanvasGroup m_FadeGroup;

        public override void Awake()
        {
            base.Awake();

            // The fade tweens drive this CanvasGroup on the same object, not FadeGraphic.
            m_FadeGroup = GetComponent<CanvasGroup>();
            FadeGraphic.alpha = 0;

            // The background shape is chosen once here from the container's size and is not
            // checked again later.
            initFeatureBgType();
            addListeners();
        }

        protected override void DisposeSelf()
        {
            removeListeners();
            cancelShowBook();

            Janitor.SafeDispose(m_BookAtlas);
            m_BookAtlas = null;
            base.DisposeSelf();
        }

        public override void Start()
        {
            base.Start();
        }

        private void addListeners()
        {
            PlayBtn.onClick.AddListener(handlePlayOnClick);
            PlaySamplesBtn.onClick.AddListener(handlePlaySamplesOnClick);
            BuySamplesBtn.onClick.AddListener(handleBuySamplesOnClick);
        }

        private void removeListeners()
        {
            PlayBtn.onClick.RemoveListener(handlePlayOnClick);
            PlaySamplesBtn.onClick.RemoveListener(handlePlaySamplesOnClick);
            BuySamplesBtn.onClick.RemoveListener(handleBuySamplesOnClick);
        }

        private void initFeatureBgType()
        {
            // Width at least equal to height counts as wide: 1024 by 768 or a square 500 by 500
            // gives wide, while 600 by 900 gives tall.
            bool isWide = BookBGContainer.rect.width >= BookBGContainer.rect.height;
            BookBgImgTall.gameObject.SetActive(!isWide);
            BookBgImgWide.gameObject.SetActive(isWide);
        }

        private void handlePlayOnClick()
        {
            EventUtil.NotifyEvent(OnPlayBook, this);
        }

        private void handlePlaySamplesOnClick()
        {
            EventUtil.NotifyEvent(OnPlaySamples, this);
        }

        private void handleBuySamplesOnClick()
        {
            EventUtil.NotifyEvent(OnBuySamples, this);
        }

        public void ShowSamples()
        {
            if (CurrentBook == null)
            {
                return;
            }

            ShowBook(null);
        }

        public void ShowBook(BookVO book)
        {
            // Repeating the current book, or passing null while samples are already shown, changes
            // nothing.
            if (CurrentBook == book)
            {
                return;
            }

            CurrentBook = book;

            // Killing without completing stops the old sequence without running its remaining
            // callbacks, so its swap and fade-graphic hide do not fire; the new sequence below
            // does both.
            cancelShowBook();
            FadeGraphic.gameObject.SetActive(true);

            m_CurrentSeq = DOTween.Sequence();
            var getter = new DOGetter<float>(() => { return m_FadeGroup.alpha; });
            var setter = new DOSetter<float>((float a) => { m_FadeGroup.alpha = a; });

            // Each half lasts 0.25 seconds, so a full switch takes half a second, and updateData
            // runs at the fully faded midpoint.
            m_CurrentSeq.Append(DOTween.To(getter, setter, 0, 0.25f));
            m_CurrentSeq.AppendCallback(updateData);
            m_CurrentSeq.Append(DOTween.To(getter, setter, 1, 0.25f));
            m_CurrentSeq.AppendCallback(disableFadeGraphic);

            m_CurrentSeq.Play();
        }

        private void disableFadeGraphic()
        {
            FadeGraphic.gameObject.SetActive(false);
        }

        private void cancelShowBook()
        {
            if (m_CurrentSeq == null)
            {
                return;
            }

            m_CurrentSeq.Kill(false);
            m_CurrentSeq = null;
        }

        private void updateData()
        {
            // generic book assets
            Janitor.SafeDispose(m_BookAtlas);
            m_BookAtlas = null;

            // A null CurrentBook means samples mode: the samples panel replaces the book info
            // panel.
            SamplesInfoContainer.SetActive(CurrentBook == null);
            BookInfoContainer.SetActive(CurrentBook != null);

            if (CurrentBook != null)
            {
                // The previous atlas was released above, so only the current book's atlas is held.
                m_BookAtlas = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>(CurrentBook.MainViewFeatureLookupKey);
                PlayBtn.image.sprite = m_BookAtlas.GetSpriteByName(ASSET_KEY_PLAYBTN);
                BookTitleImg.sprite = m_BookAtlas.GetSpriteByName(ASSET_KEY_TITLE);
                // SetNativeSize sizes the title image to the new sprite's own pixel size.
                BookTitleImg.SetNativeSize();

                // Only the background chosen in initFeatureBgType gets a sprite.
                if (BookBgImgTall.gameObject.activeSelf)
                {
                    BookBgImgTall.sprite = m_BookAtlas.GetSpriteByName(ASSET_KEY_BG_TALL);
                }
                else
                {
                    BookBgImgWide.sprite = m_BookAtlas.GetSpriteByName(ASSET_KEY_BG_WIDE);
                }
            }
        }
    }
}
