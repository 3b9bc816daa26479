/*
 * Adapts the generic word-rhyme animation calls to the Olaf character controller. Each override
 * casts CharacterAnimationController to OlafMainCharacterAnimationControllerWordRhyme and forwards
 * the call. The cast throws InvalidCastException if another controller type is assigned.
 */
using TelsaTia.NorlaRio.Game.Core.WordRhyme;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
    public class OlafWordRhymeAnimationController : WordRhymeAnimationController
    {
        public override void PlayShowWordButtonAnimation()
        {
            ((OlafMainCharacterAnimationControllerWordRhyme)CharacterAnimationController).PlayShowWordButtonAnimation();
        }

        public override float GetShowWordButtonsAnimationLength()
        {
            return ((OlafMainCharacterAnimationControllerWordRhyme)CharacterAnimationController).GetShowWordButtonsAnimationLength();
        }

        public override float GetShowWordButtonsAnimationDelay()
        {
            return ((OlafMainCharacterAnimationControllerWordRhyme)CharacterAnimationController).GetShowWordButtonsAnimationDelay();
        }

        public override float GetHideWordButtonsAnimationDelay()
        {
            return ((OlafMainCharacterAnimationControllerWordRhyme)CharacterAnimationController).GetHideWordButtonsAnimationDelay();
        }
    }
}
