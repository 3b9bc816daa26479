/*
 * Word rhyme animation hooks whose defaults play nothing and report zero seconds for the length
 * and both delays; a subclass can override each hook.
 */
using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public class WordRhymeAnimationController : GameAnimationController
	{
		public WordRhymeAnimationController()
		{
		}

		public virtual void PlayShowWordButtonAnimation()
		{
			
		}

		public virtual float GetShowWordButtonsAnimationLength()
		{
			return 0;
		}

		public virtual float GetShowWordButtonsAnimationDelay()
		{
			return 0;
		}

		public virtual float GetHideWordButtonsAnimationDelay()
		{
			return 0;
		}
	}
}
