using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	public class ObjectRhymeAudioLibrary : GameAudioLibrary
	{
		/// <summary>
		/// Said once, after the first word: tells the child to find the object that rhymes.
		/// </summary>
		[SerializeField]
		private AudioClip m_NarratorFirstTargetHelp;

		/// <summary>
		/// Read-only; the clip is set in the inspector.
		/// </summary>
		public AudioClip NarratorFirstTargetHelp { get { return m_NarratorFirstTargetHelp; } }
	}
}
