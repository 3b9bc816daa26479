/*
 * Adds a two-card display to the match game. Each match-button click shows the clicked word's card
 * before the base class handles the click. The cards are hidden again on each new try and on
 * reset. The controller subscribes to the view's card clicks in its constructor and unsubscribes
 * on dispose.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.Match;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayMatchGameController : MatchGameController
    {
        private OlafRhymingBdayMatchView m_GameView;

        public OlafRhymingBdayMatchGameController(MatchView _view, RhymingPairLibrary _data,
            List<MatchableObject> _matchableObjects, MatchAudioController _audioController) : base(_view, _data, 
                _matchableObjects, _audioController)
        {
            // If the view is not an OlafRhymingBdayMatchView, the 'as' cast yields null and the
            // subscription on the next line throws.
            m_GameView = _view as OlafRhymingBdayMatchView;
            m_GameView.OnCardClick += HandleOnCardClick;
        }

        protected override void DisposeSelf()
        {
            // The null check makes a second dispose skip the unsubscribe instead of throwing.
            if (m_GameView != null)
            {
                m_GameView.OnCardClick -= HandleOnCardClick;
                m_GameView = null;
            }

            base.DisposeSelf();
        }

        public override void ResetGame()
        {
            m_GameView.HideCards();
            base.ResetGame();
        }

        void HandleOnCardClick(object _sender, EventArgs _e)
        {
        }

        protected override void HandleMatchButtonOnClick(object _sender, EventArgs _e)
        {
            var match = _sender as MatchableObject;
            // The word key is passed as the sprite name that the view looks up in its atlas.
            m_GameView.ShowCard(match.Word.Key);
            base.HandleMatchButtonOnClick(_sender, _e);
        }
        
        protected override void StartNextTry(bool _flipCards)
        {
            base.StartNextTry(_flipCards);
            // Cards are hidden after the base has set up the next try.
            m_GameView.HideCards();
        }
    }
}
