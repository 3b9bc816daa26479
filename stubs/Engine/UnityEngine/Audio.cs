// Stand-in for Unity's AudioClip and AudioSource: clips have a name and a length, sources keep play state against Time; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float m_Length;

		/** A prefab's {"asset": name} without a length: a clip of no length. */
		internal AudioClip()
		{
		}

		/** A prefab's {"asset": name, "length": seconds} comes here. */
		internal AudioClip(float length)
		{
			m_Length = Math.Max(0f, length);
		}

		/** Stand-in: a named clip of that many seconds (for tests and the Player). */
		public AudioClip(string name, float length)
			: this(length)
		{
			m_Name = name;
		}

		/** Seconds. */
		public float length { get { return m_Length; } }
	}

	/**
	 * Plays clips in silence: a started sound prints "[Sound] clip name" (with " (muted)" when the source is muted),
	 * is added to SoundsStarted and raised through SoundStarted. A sound plays for clip.length / pitch seconds of
	 * unscaled Time (as Unity's audio ignores Time.timeScale), or until stopped when it loops.
	 * The source has no Unity messages, so playOnAwake is kept but starts nothing.
	 */
	public sealed class AudioSource : Behaviour
	{
		/** Stand-in: the names of the clips started since the last EngineLoop.Reset (or ClearSoundsStarted), in order. */
		public static readonly List<string> SoundsStarted = new List<string>();

		/** Stand-in: raised for each sound started (Play, or PlayOneShot with its clip). */
		public static event Action<AudioSource, AudioClip> SoundStarted;

		/** Stand-in: false stops the "[Sound]" lines on standard output (the list and the event stay). */
		public static bool PrintSounds = true;

		static AudioSource()
		{
			EngineLoop.OnReset += ClearSoundsStarted;
		}

		public static void ClearSoundsStarted()
		{
			SoundsStarted.Clear();
		}

		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private float m_Pitch = 1f;
		private bool m_Loop;
		private bool m_Mute;
		private bool m_PlayOnAwake = true;

		// Play state (not copied by Instantiate): the position (seconds into the clip) was m_Position at m_Since (unscaled time).
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private float m_Position;
		[NonSerialized] private double m_Since;
		[NonSerialized] private double m_OneShotsEnd = double.NegativeInfinity;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (ReferenceEquals(m_Clip, value))
				{
					return;
				}
				m_Clip = value;
				m_Playing = false;
				m_Paused = false;
				m_Position = 0f;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				float position = Position();
				m_Pitch = value;
				Anchor(position);
			}
		}

		public bool loop
		{
			get { return m_Loop; }
			set
			{
				float position = Position();
				m_Loop = value;
				Anchor(position);
			}
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		/** True while the clip (or a one-shot) is sounding: from Play until its length has passed, or Stop/Pause. */
		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled)
				{
					m_Playing = false;
					return false;
				}
				return ClipPlaying() || Now() < m_OneShotsEnd;
			}
		}

		/** Seconds into the clip (Play restarts a sounding clip from 0, a stopped one from the time set); back to 0 once a clip that does not loop has played to its end. */
		public float time
		{
			get
			{
				if (ReferenceEquals(m_Clip, null))
				{
					return 0f;
				}
				float position = Position();
				if (m_Loop)
				{
					return m_Clip.length > 0f ? position % m_Clip.length : 0f;
				}
				return position >= m_Clip.length && !m_Paused ? 0f : position;
			}
			set { Anchor(Math.Max(0f, value)); }
		}

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (ReferenceEquals(m_Clip, null))
			{
				return;
			}
			if (m_Paused || ClipPlaying())
			{
				m_Position = 0f;
			}
			m_Playing = true;
			m_Paused = false;
			m_Since = Now();
			Announce(m_Clip);
		}

		/** Plays a clip over whatever the source plays, without changing clip; Stop ends it too. */
		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (ReferenceEquals(clip, null))
			{
				Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
				return;
			}
			double end = Now() + (m_Pitch > 0f ? clip.length / m_Pitch : 0f);
			m_OneShotsEnd = Math.Max(m_OneShotsEnd, end);
			Announce(clip);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Position = 0f;
			m_OneShotsEnd = double.NegativeInfinity;
		}

		public void Pause()
		{
			if (!ClipPlaying())
			{
				return;
			}
			m_Position = Position();
			m_Paused = true;
		}

		private bool ClipPlaying()
		{
			if (!m_Playing || m_Paused || ReferenceEquals(m_Clip, null))
			{
				return false;
			}
			if (m_Loop)
			{
				return true;
			}
			if (Position() >= m_Clip.length)
			{
				m_Playing = false;
				m_Position = 0f;
				return false;
			}
			return true;
		}

		/** The unwrapped position: seconds of clip played since it started. */
		private float Position()
		{
			if (!m_Playing || m_Paused)
			{
				return m_Position;
			}
			return m_Position + (float)(Now() - m_Since) * m_Pitch;
		}

		private void Anchor(float position)
		{
			m_Position = position;
			m_Since = Now();
		}

		private static double Now()
		{
			return Time.unscaledTime;
		}

		private void Announce(AudioClip clip)
		{
			string clipName = clip.name ?? string.Empty;
			SoundsStarted.Add(clipName);
			if (PrintSounds)
			{
				Console.Out.WriteLine("[Sound] " + clipName + (m_Mute ? " (muted)" : string.Empty));
			}
			Action<AudioSource, AudioClip> handler = SoundStarted;
			if (handler != null)
			{
				handler(this, clip);
			}
		}
	}
}
