/*
 * Adds nothing to GameAudioController; the parameterless constructor supplies an empty clip list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public class WordRhymeAudioController : GameAudioController
	{
		public WordRhymeAudioController() : base(new List<AudioClip>() {})
		{
		}

		public WordRhymeAudioController(List<AudioClip> _clips) : base(_clips)
		{
		}
	}
}
