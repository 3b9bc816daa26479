using System.Collections.Generic;
using Altetia.Audio;
using UnityEngine;

namespace Altetia.Command
{
	/**
	 * Plays its clips one after the other in a group, each when the one before has ended.
	 * Disposing it stops the clip playing.
	 **/
	public class PlayAudioSequentialCommand : SequentialCommand
	{
		private AudioElement m_CurrentElement;

		public PlayAudioSequentialCommand(AudioManager _audioManager, IEnumerable<AudioClip> _clips, int _group, float _volume)
		{
			foreach (AudioClip clip in _clips)
			{
				AppendCommand(new ExecuteActionCommand(() => { m_CurrentElement = _audioManager.Play(clip, _group, 0, _volume); }));
				AppendCommand(new WaitOnFlagCommand(() => m_CurrentElement.IsDisposed));
			}
		}

		protected override void DisposeSelf()
		{
			Janitor.SafeDispose(m_CurrentElement);
			m_CurrentElement = null;
			base.DisposeSelf();
		}
	}
}
