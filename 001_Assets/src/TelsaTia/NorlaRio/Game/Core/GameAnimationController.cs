/*
 * Drives a game's animations by handing intro, failure and success playback to a serialized
 * character animation controller and passing its intro completion on as this object's own
 * OnIntroComplete event. The outro has no animation here and reports completion at once.
 * Subclasses can override the Play methods and use IntroComplete, OutroComplete and
 * WaitForAnimationComplete to build their own sequences.
 */
using Altetia.Core;
using System;
using System.Collections;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    public class GameAnimationController : KMonoBehaviour
    {
        public event EventHandler OnIntroComplete;

        public event EventHandler OnOutroComplete;

        [SerializeField]
        private CharacterAnimationController m_CharacterAnimationController;

        public CharacterAnimationController CharacterAnimationController
        {
            get
            {
                return m_CharacterAnimationController;
            }
        }

        protected override void DisposeSelf()
        {
            OnIntroComplete = null;
            OnOutroComplete = null;
            m_CharacterAnimationController.OnIntroComplete -= HandleCharacterOnIntroComplete;
            base.DisposeSelf();
        }

        public virtual void PlayIntro()
        {
            // The subscription fires once: the handler removes itself when it runs, so repeated
            // intros do not stack handlers.
            m_CharacterAnimationController.OnIntroComplete += HandleCharacterOnIntroComplete;
            m_CharacterAnimationController.PlayIntro();
        }

        public virtual void PlayOutro()
        {
            OutroComplete();
        }

        public virtual void PlayFailed()
        {
            m_CharacterAnimationController.PlayFailed();
        }

        public virtual void PlaySuccess()
        {
            m_CharacterAnimationController.PlaySuccess();
        }

        protected void IntroComplete()
        {
            EventUtil.NotifyEvent(OnIntroComplete, this);
        }

        protected void OutroComplete()
        {
            EventUtil.NotifyEvent(OnOutroComplete, this);
        }

        /// <summary>
        /// Checks once per frame until the animation stops playing, then invokes the callback; it
        /// has to be started as a coroutine for the per-frame wait to work.
        /// </summary>
        protected IEnumerator WaitForAnimationComplete(Animation _animation, Action _callback)
        {
            while (_animation.isPlaying)
            {
                yield return null;
            }

            _callback();
        }

        private void HandleCharacterOnIntroComplete(object _sender, EventArgs _e)
        {
            // Unhooking before raising the event means a listener that calls PlayIntro again
            // subscribes afresh without receiving a duplicate notification.
            m_CharacterAnimationController.OnIntroComplete -= HandleCharacterOnIntroComplete;
            IntroComplete();
        }
    }
}
