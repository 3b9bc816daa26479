/*
 * Four states of a matchable object; Unflipped is 0, the enum's default.
 */
namespace TelsaTia.NorlaRio.Game.Core.Match
{
	public enum MatchableObjectState
	{
		Unflipped, 
		Flipped, 
		UnflippedLocked,
		Matched
	}
}
