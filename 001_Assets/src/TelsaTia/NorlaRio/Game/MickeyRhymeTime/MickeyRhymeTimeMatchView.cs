/*
 * Handles card layout and the reset animation for the match game. Awake records each card's
 * designed position and parks the card at the hidden spot. ResetCards builds one DOTween sequence
 * that drops all cards out, unflips them, slides them back one after another and raises
 * OnCardsResetComplete.
 */
using System.Collections.Generic;
using Altetia.Events;
using Altetia.UI;
using UnityEngine;
using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    [UIRequiredLibrary("LibraryMickeyRhymeTimeMatchViewAssets")]
    public class MickeyRhymeTimeMatchView : Core.UI.Views.MatchView
    {
        [SerializeField]
        List<Core.Match.MickeyRhymeTimeMatchButton> m_MatchCards;
		private Sequence m_ResetCardsSequence;
		private Vector2 m_CardHiddenPosition;
        /// <summary>
        /// Holds each card's designed anchored position, captured once in Awake. A card may appear
        /// in m_MatchCards only once, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private readonly Dictionary<Core.Match.MickeyRhymeTimeMatchButton, Vector2> m_CardPositionLookup = new Dictionary<Core.Match.MickeyRhymeTimeMatchButton, Vector2>();

        public event System.EventHandler OnCardsResetComplete;

        protected override string SpriteAtlas
        {
            get
            {
                return "MickeyRhymeTimeMatchViewUI_KUSpriteLookup.prefab";
            }
        }
        public List<Core.Match.MickeyRhymeTimeMatchButton> MatchCards
        {
            get
            {
                return m_MatchCards;
            }
        }

        public override void Awake()
        {
            base.Awake();

			m_CardHiddenPosition = new Vector2(0, -140);
            m_MatchCards.ForEach((card) =>
                {
                    card.AtlasLookup = MatchViewAtlas;
                    m_CardPositionLookup.Add(card, card.GetComponent<RectTransform>().anchoredPosition);
                    card.GetComponent<RectTransform>().anchoredPosition = m_CardHiddenPosition;
                });
        }

        protected override void DisposeSelf()
        {
            // Clearing the event and killing the sequence stops a running reset from calling back
            // into a disposed view.
            OnCardsResetComplete = null;
            if (m_ResetCardsSequence != null)
            {
                m_ResetCardsSequence.Kill();
                m_ResetCardsSequence = null;
            }
            base.DisposeSelf();
        }

        public void ResetCards()
        {
            if (m_ResetCardsSequence != null)
                m_ResetCardsSequence.Kill();
            m_ResetCardsSequence = DOTween.Sequence();
            // Every exit tween joins at time 0, so all cards move together from their current
            // spots to the hidden spot over 0.3 s.
            m_MatchCards.ForEach((card) => m_ResetCardsSequence.Join(MoveCard(card, card.GetComponent<RectTransform>().anchoredPosition, m_CardHiddenPosition)));
            m_ResetCardsSequence.AppendCallback(UnflipCards);
            // Return tweens start at absolute times 0.4 + 0.1 × index, after the unflip callback
            // at 0.3 s. With four cards they start at 0.4, 0.5, 0.6 and 0.7 s, and the last lands
            // at 1.0 s, when OnComplete fires.
            for (int i = 0; i < m_MatchCards.Count; i++)
                m_ResetCardsSequence.Insert(0.4f + i * 0.1f, MoveCard(m_MatchCards[i], m_CardHiddenPosition, m_CardPositionLookup[m_MatchCards[i]]));
            m_ResetCardsSequence.OnComplete(ResetComplete);
        }

        Tweener MoveCard(Core.Match.MickeyRhymeTimeMatchButton _card, Vector2 _from, Vector2 _to)
        {
            RectTransform _rect = _card.GetComponent<RectTransform>();
            // The start and end positions are fixed when the tween is built, and the tween drives
            // a 0–1 factor that lerps between them.
            return DOTween.To((t) => _rect.anchoredPosition = Vector2.Lerp(_from, _to, t), 0f, 1f, 0.3f).SetEase(Ease.OutQuad);
        }

        void UnflipCards()
        {
            foreach(Core.Match.MickeyRhymeTimeMatchButton card in m_MatchCards)
                card.MatchableObject.CurrentState = Core.Match.MatchableObjectState.Unflipped;
        }

        void ResetComplete()
        {
            EventUtil.NotifyEvent(OnCardsResetComplete, this);
        }
    }
}
