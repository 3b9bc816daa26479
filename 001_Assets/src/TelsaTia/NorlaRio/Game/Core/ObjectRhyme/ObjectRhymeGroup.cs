using Altetia.Core;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	/// <summary>
	/// A group of the rhymable objects placed in an Object Rhyme game.
	/// </summary>
	public class ObjectRhymeGroup : KMonoBehaviour
	{
		/// <summary>
		/// Set in the inspector; the controller gathers every group's objects into one list.
		/// </summary>
		[SerializeField]
		private List<RhymableObject> m_RhymableObjects;

		public List<RhymableObject> RhymableObjects
		{
			get { return m_RhymableObjects; }
		}
	}
}
