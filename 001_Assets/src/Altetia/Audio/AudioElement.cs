/*
 * Wraps one AudioSource made by AudioManager. The manager calls CheckComplete each frame, which
 * replays the clip while loops remain; once none remain it raises OnAudioComplete and disposes.
 * Disposing stops the source, destroys its GameObject and takes the element out of the manager's
 * list.
 */
using System;
using Altetia.Core;
using Altetia.Events;
using UnityEngine;

namespace Altetia.Audio
{
	/**
	 * One sound playing in an AudioManager group, on its own AudioSource.
	 **/
	public class AudioElement : KAbstractDisposable
	{
		public event EventHandler<AudioElementEventArgs> OnAudioComplete;

		private AudioManager m_Manager;
		private float m_Volume;
		/// <summary>
		/// Counts plays after the first, so 2 gives three plays. A negative value sets the source
		/// to loop itself, so it keeps playing and never completes.
		/// </summary>
		private int m_LoopsLeft;

		internal AudioElement(AudioManager _manager, AudioSource _source, int _group, int _loops, float _volume)
		{
			m_Manager = _manager;
			Source = _source;
			Group = _group;
			m_LoopsLeft = _loops;
			Source.loop = _loops < 0;
			Volume = _volume;
		}

		public AudioSource Source { get; private set; }
		public int Group { get; private set; }

		public float Volume
		{
			get { return m_Volume; }
			set
			{
				m_Volume = value;
				UpdateVolume();
			}
		}

		internal void UpdateVolume()
		{
			// The element's volume is scaled by its group's volume: 0.5 × 0.8 gives 0.4. The
			// manager calls this again whenever a group volume or the mute flag changes.
			Source.volume = m_Volume * m_Manager.GetGroupVolume(Group);
			Source.mute = m_Manager.IsMuted;
		}

		/// <summary>Called each frame by the manager: repeats or completes the sound once its source stops.</summary>
		internal void CheckComplete()
		{
			if (IsDisposed || Source.isPlaying)
			{
				return;
			}
			if (m_LoopsLeft > 0)
			{
				m_LoopsLeft--;
				Source.Play();
				return;
			}
			// Raised before Dispose, so handlers still see a live element. Stop never raises it,
			// because DisposeSelf clears the handlers first.
			EventUtil.NotifyEvent(OnAudioComplete, this, new AudioElementEventArgs(this));
			Dispose();
		}

		public void Stop()
		{
			Dispose();
		}

		protected override void DisposeSelf()
		{
			OnAudioComplete = null;
			if (Source != null)
			{
				Source.Stop();
				UnityEngine.Object.Destroy(Source.gameObject);
			}
			m_Manager.RemoveElement(this);
			base.DisposeSelf();
		}
	}
}
