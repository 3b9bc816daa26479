/*
 * A match game controller that hands the view, rhyming pairs, matchable objects and audio
 * controller to the base class and adds no behaviour.
 */
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
	public class MickeyRhymeTimeMatchGameController : Core.Match.MatchGameController
	{
		public MickeyRhymeTimeMatchGameController (Core.UI.Views.MatchView _view, RhymingPairLibrary _data, List<Core.Match.MatchableObject> _matchableObjects, Core.Match.MatchAudioController _audioController) : base(_view, _data, _matchableObjects, _audioController)
		{
		}
	}
}
