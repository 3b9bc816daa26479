/*
 * Three setters a matchable object must provide: enabled flag, state and word.
 */
namespace TelsaTia.NorlaRio.Game.Core.Match
{
	public interface IMatchable 
	{
		void SetEnabled(bool _enabled);
		void SetCurrentState(MatchableObjectState _currentState);
		void SetWord(AudioVisualWord _word);

	}
	
}
