/*
 * Adds no members to GameAnimationController; ObjectRhymeGame plays its intro, success and failure
 * animations.
 */
namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	public class ObjectRhymeAnimationController : GameAnimationController
	{
	}
}
