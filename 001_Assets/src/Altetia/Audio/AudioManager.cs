/*
 * Plays each clip on its own child GameObject with one AudioElement, and keeps the live elements
 * in a list. Update polls every element, and an element removes itself from the list when it
 * completes or is stopped. Group volume and mute changes are pushed to all elements. Create makes
 * a manager that survives scene loads, and disposing the manager disposes all its elements.
 */
using System.Collections.Generic;
using Altetia.AssetManagement;
using Altetia.Core;
using UnityEngine;

namespace Altetia.Audio
{
	/**
	 * Plays clips in numbered groups, each with its own volume; mutes them all at once.
	 **/
	public class AudioManager : KMonoBehaviour
	{
		private readonly Dictionary<int, float> m_GroupVolumes = new Dictionary<int, float>();
		private readonly List<AudioElement> m_Elements = new List<AudioElement>();
		private bool m_IsMuted;

		public static AudioManager Create()
		{
			GameObject go = new GameObject("AudioManager");
			DontDestroyOnLoad(go);
			return go.AddComponent<AudioManager>();
		}

		public bool IsMuted
		{
			get { return m_IsMuted; }
			set
			{
				m_IsMuted = value;
				updateVolumes();
			}
		}

		public float GetGroupVolume(int _group)
		{
			float volume;
			// A group that was never set plays at full volume, 1.
			return m_GroupVolumes.TryGetValue(_group, out volume) ? volume : 1f;
		}

		public void SetGroupVolume(int _group, float _volume)
		{
			m_GroupVolumes[_group] = _volume;
			// Pushed to every element, not only that group, since each element reads its own
			// group's volume.
			updateVolumes();
		}

		/// <summary>Plays the audio clip asset of that key.</summary>
		public AudioElement Play(string _assetKey)
		{
			AudioClip clip = AssetManager.Instance.GetManagedAsset<AudioClip>(_assetKey);
			if (clip == null)
			{
				UnityEngine.Debug.LogError("[AudioManager] - No audio clip with key " + _assetKey);
				return null;
			}
			// The key form always plays in group 0, once, at volume 1.
			return Play(clip);
		}

		/// <summary>Plays the clip in the group; loops -1 repeats it until stopped.</summary>
		public AudioElement Play(AudioClip _clip, int _group = 0, int _loops = 0, float _volume = 1f)
		{
			GameObject go = new GameObject("Audio " + _clip.name);
			go.transform.SetParent(transform);
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = _clip;
			// The element is made before Play, so volume and mute are already set on the source
			// when it starts to sound.
			AudioElement element = new AudioElement(this, source, _group, _loops, _volume);
			m_Elements.Add(element);
			source.Play();
			return element;
		}

		public void StopAllAudioInGroup(int _group)
		{
			foreach (AudioElement element in m_Elements.ToArray())
			{
				if (element.Group == _group)
				{
					element.Stop();
				}
			}
		}

		internal void RemoveElement(AudioElement _element)
		{
			m_Elements.Remove(_element);
		}

		private void Update()
		{
			// Iterates over a copy, since CheckComplete can dispose an element, and disposing
			// removes it from m_Elements during the loop.
			foreach (AudioElement element in m_Elements.ToArray())
			{
				element.CheckComplete();
			}
		}

		private void updateVolumes()
		{
			foreach (AudioElement element in m_Elements)
			{
				element.UpdateVolume();
			}
		}

		protected override void DisposeSelf()
		{
			foreach (AudioElement element in m_Elements.ToArray())
			{
				element.Dispose();
			}
			base.DisposeSelf();
		}
	}
}
