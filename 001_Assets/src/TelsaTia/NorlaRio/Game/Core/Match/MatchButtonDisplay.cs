/*
 * Holds references to the open and closed state objects of a match button.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
	public class MatchButtonDisplay : Altetia.Core.KMonoBehaviour {

		public GameObject OpenState;
		public GameObject CloseState;

	}
}
