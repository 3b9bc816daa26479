/*
 * Adds a delayed umbrella opening to the character's intro. The clip is registered on the Umbrella
 * Animation and played a set number of seconds after the base intro starts.
 */
using Altetia.Util;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    [RequireComponent(typeof(Animation))]
    public class OlafCharacterAnimationControllerSeekAndFind : CharacterAnimationController
    {
        public Animation Umbrella;
        public AnimationClip UmbrellaIntroAnim;

        //Timing
        public float UmbrellaOpenDelay = 4f;

        public override void PlayIntro()
        {
            base.PlayIntro();
            // The pending call is kept in the inherited m_DelayedCalls list alongside the base
            // controller's other delayed calls.
            m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(UmbrellaOpenDelay, OpenUmbrella));

        }

        void OpenUmbrella()
        {
            // Animation.Play by name needs the clip registered on the component, so it is added
            // under its own name first.
            Umbrella.AddClip(UmbrellaIntroAnim, UmbrellaIntroAnim.name);
            Umbrella.Play(UmbrellaIntroAnim.name);
        }
    }
}
