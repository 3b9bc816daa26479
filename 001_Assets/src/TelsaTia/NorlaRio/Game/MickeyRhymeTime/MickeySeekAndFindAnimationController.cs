/*
 * A seek-and-find animation controller whose intro plays the base intro and then the intro of one
 * extra serialized character controller.
 */
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.SeekAndFind;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime {
    public class MickeySeekAndFindAnimationController : SeekAndFindGameAnimationController {

        [SerializeField]
        CharacterAnimationController m_Toodles;

        public override void PlayIntro()
        {
            base.PlayIntro();
            m_Toodles.PlayIntro();
        }

    }
}
