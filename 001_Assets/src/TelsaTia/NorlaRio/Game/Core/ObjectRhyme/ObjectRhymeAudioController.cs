/*
 * Extends the game audio controller with one extra narration clip, given at construction, which
 * PlayFirstTargetHelp plays through the base PlayNarration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	public class ObjectRhymeAudioController : GameAudioController
	{
		private AudioClip m_NarratorFirstTargetHelp;

		public ObjectRhymeAudioController(List<AudioClip> _clips, AudioClip _narratorFirstTargetHelp)
			: base(_clips)
		{
			m_NarratorFirstTargetHelp = _narratorFirstTargetHelp;
		}

		public void PlayFirstTargetHelp()
		{
			PlayNarration(m_NarratorFirstTargetHelp);
		}
	}
}
