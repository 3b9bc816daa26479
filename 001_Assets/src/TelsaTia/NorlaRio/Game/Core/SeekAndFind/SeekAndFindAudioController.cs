/*
 * Adds nothing to GameAudioController; the parameterless constructor supplies an empty clip list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	public class SeekAndFindAudioController : GameAudioController
	{
		public SeekAndFindAudioController() : base(new List<AudioClip>() {})
		{
		}

		public SeekAndFindAudioController(List<AudioClip> _clips) : base(_clips)
		{
		}
	}
}
