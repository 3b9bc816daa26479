/*
 * Word-rhyme character controller that plays the "Olaf_Blow" animation with a delayed particle
 * burst, then returns to idle when the clip's length has passed. It also supplies the show and
 * hide delays that OlafWordRhymeAnimationController forwards to the game.
 */
using Altetia.Util;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    [RequireComponent(typeof(Animation))]
    public class OlafMainCharacterAnimationControllerWordRhyme : CharacterAnimationController
    {
        public ParticleSystem OlafBlowParticles;
        
        //Timing
        [SerializeField] float m_ParticleTriggerDelay = 1.12f;
        [SerializeField] float m_ShowWordsDelay = 3.5f;

        #region CharacterAnimationController

        public override void PlayIdle()
        {
            // Clearing pending calls stops a particle or completion callback from an interrupted
            // blow firing after idle starts.
            ClearDelayedCalls();
            base.PlayIdle();
        }

        #endregion

        #region Public Methods

        public void PlayShowWordButtonAnimation()
        {
            ClearDelayedCalls();
            PlayCustomAnimation("Olaf_Blow");
            // Particles are stopped so the delayed Play restarts them. With the default 1.12 s
            // delay, the burst starts 1.12 s into the blow.
            OlafBlowParticles.Stop();
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(m_ParticleTriggerDelay, OlafBlowParticles.Play));
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(GetShowWordButtonsAnimationLength(), OnBlowAnimationComplete));
        }

        void OnBlowAnimationComplete()
        {
            // Rewinds the blow clip to time 0 so the next blow starts from its first frame.
            SetAnimationTime(GetCustomAnimation("Olaf_Blow").Clip, 0f);
            PlayIdle();
        }

        public float GetShowWordButtonsAnimationLength()
        {
            return Mathf.Max(
                GetCustomAnimationLength("Olaf_Blow")
            );
        }

        public float GetShowWordButtonsAnimationDelay()
        {
            return m_ShowWordsDelay;
        }

        public float GetHideWordButtonsAnimationDelay()
        {
            // The hide delay equals the longest success animation length from the base controller.
            return GetLongestSuccessAnimationLength();
        }

        #endregion
    }
}
