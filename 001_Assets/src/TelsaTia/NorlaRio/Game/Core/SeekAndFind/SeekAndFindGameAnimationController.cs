/*
 * Adds nothing to GameAnimationController; SeekAndFindGame serializes a field of this type.
 */
namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	public class SeekAndFindGameAnimationController : GameAnimationController
	{
		public SeekAndFindGameAnimationController()
		{
		}
	}
}
