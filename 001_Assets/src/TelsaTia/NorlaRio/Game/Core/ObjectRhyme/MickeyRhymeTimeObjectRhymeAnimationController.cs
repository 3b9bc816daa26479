/*
 * Plays the base intro, then the intro on the additional serialized character controller as well.
 */
namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	public class MickeyRhymeTimeObjectRhymeAnimationController : ObjectRhymeAnimationController
	{
		[UnityEngine.SerializeField]
		CharacterAnimationController m_AltCharacterAnimationController;
		
		public override void PlayIntro()
		{
			base.PlayIntro();
			m_AltCharacterAnimationController.PlayIntro();
		}
	}
}
