/*
 * Pairs a GameObject with the active state a reaction sets; the state is reversed on completion.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	[System.Serializable]
	public class GOActivateState
	{
		public GameObject Target;
		public bool Activate;
	}
}
