/*
 * Match view with a left and a right card. Both cards are hidden on Awake. ShowCard fills the left
 * card first and the right card second. A click on either card is re-raised as OnCardClick with
 * the view as sender. The view also names its sprite atlas lookup prefab.
 */
using Altetia.UI;
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.Match;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    [UIRequiredLibrary("LibraryOlafBdayMatchViewAssets")]
    public class OlafRhymingBdayMatchView : MatchView
    {
        #region Inspector Variables

        [SerializeField] MatchCard m_LeftCard;
        [SerializeField] MatchCard m_RightCard;

        #endregion

        #region Public Events

        public event EventHandler OnCardClick;

        #endregion

        #region Properties

        protected override string SpriteAtlas
        {
            get
            {
                return "OlafBdayMatchViewUI_KUSpriteLookup.prefab";
            }
        }

        #endregion

        #region Public Methods

        public void HideCards()
        {
            m_LeftCard.gameObject.SetActive(false);
            m_RightCard.gameObject.SetActive(false);
        }

        public virtual void ShowCard(string _sprite)
        {
            MatchCard card;
            // Choice of card: with both hidden, the left is used. With the left showing, the right
            // is used. A third call with both showing overwrites the right card's image.
            if(!m_LeftCard.gameObject.activeSelf)
            {
                card = m_LeftCard;
            }
            else
            {
                card = m_RightCard;
            }
            card.gameObject.SetActive(true);
            // The sprite is looked up by name in MatchViewAtlas, so the name must exist in that
            // atlas.
            card.Image = MatchViewAtlas.GetSpriteByName(_sprite);
        }

        #endregion

        #region Life Cycle

        public override void Awake()
        {
            base.Awake();
            AddListeners();
            HideCards();
        }

        protected override void DisposeSelf()
        {
            RemoveListeners();
            base.DisposeSelf();
        }
        
        #endregion

        #region Listeners

        void AddListeners()
        {
            m_LeftCard.OnClick += HandleCardOnClick;
            m_RightCard.OnClick += HandleCardOnClick;
        }
        
        void RemoveListeners()
        {
            m_LeftCard.OnClick -= HandleCardOnClick;
            m_RightCard.OnClick -= HandleCardOnClick;
        }

        void HandleCardOnClick(object _sender, EventArgs _e)
        {
            // The sender becomes the view, so subscribers cannot tell which card was clicked.
            EventUtil.NotifyEvent(OnCardClick, this);
        }

        #endregion
    }
}
