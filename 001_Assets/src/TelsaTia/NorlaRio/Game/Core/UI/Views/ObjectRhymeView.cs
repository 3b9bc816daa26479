/*
 * Makes an abstract HUD view that shows the current rhyming word through one VisualWordControl and
 * forwards its clicks as OnClickCurrentWord, with this view as sender. Subclasses choose the
 * sprite atlas by overriding SpriteAtlas. Awake loads that atlas. The CurrentWord setter then
 * looks up the sprite named by the pair's first Key. Start clears and hides the tile until a word
 * is set.
 */
using Altetia.AssetManagement;
using Altetia.UGUI.AssetManagement;
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core.ObjectRhyme;
using TelsaTia.NorlaRio.UI.Views;
using System;
using static DG.Tweening.ShortcutExtensions;
using static DG.Tweening.TweenSettingsExtensions;

namespace TelsaTia.NorlaRio.Game.Core.UI.Views
{
    [UILayer("GAME_HUD")]
    public abstract class ObjectRhymeView : AbstractKUGui
    {
        #region Events
        public event EventHandler OnClickCurrentWord;
        #endregion

        #region UnitySerializedFields
        [UnityEngine.SerializeField]
        private VisualWordControl m_VisualWord;
        #endregion

        #region PrivateFields
        private SpriteAtlasLookup m_ObjectRhymeViewAtlas;
        #endregion

        #region Properties
        /// <summary>
        /// This is the atlas name handed to the asset manager in Awake. Subclasses override it to
        /// pick their own atlas.
        /// </summary>
        protected virtual string SpriteAtlas { get { return string.Empty; } }

        public RhymingPair CurrentWord
        {
            set {
                // A null pair only hides the tile without clearing it, so the last sprite and text
                // stay until the next non-null word overwrites them.
                if(value != null)
                {
                    m_VisualWord.gameObject.SetActive(true);
                    m_VisualWord.Image = m_ObjectRhymeViewAtlas.GetSpriteByName(value.First.Key);
                    m_VisualWord.Text = value.First.Text;
                } else
                {
                    m_VisualWord.gameObject.SetActive(false);
                }
            }
        }
        #endregion

        #region Methods
        public override void Awake()
        {
            base.Awake();
            m_ObjectRhymeViewAtlas = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>(SpriteAtlas);
        }

        public override void Start()
        {
            base.Start();

            m_VisualWord.Clear();
            m_VisualWord.gameObject.SetActive(false);
            // Subscribed here and removed in DisposeSelf, so the view holds no handler on the tile
            // after disposal.
            m_VisualWord.OnClick += HandleVisualWordOnClick;
        }

        protected override void DisposeSelf()
        {
            m_VisualWord.OnClick -= HandleVisualWordOnClick;
            OnClickCurrentWord = null;
            m_VisualWord.transform.DOKill();
            base.DisposeSelf();
        }

        public void RemindUser()
        {
            // Setting 0.9 before tweening to one makes the tile pop: it jumps to 0.9, then springs
            // past 1 and settles there over one second.
            m_VisualWord.transform.localScale = new UnityEngine.Vector3(0.9f, 0.9f, 0.9f);
            m_VisualWord.transform.DOScale(UnityEngine.Vector3.one, 1f).SetEase(DG.Tweening.Ease.OutElastic);
        }
        #endregion

        #region EventHandling
        private void HandleVisualWordOnClick(object _sender, EventArgs _e)
        {
            EventUtil.NotifyEvent(OnClickCurrentWord, this);
        }
        #endregion
    }
}
