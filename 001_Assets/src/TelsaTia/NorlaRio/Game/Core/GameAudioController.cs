/*
 * Plays a game's audio through the shared audio manager taken from AppContent. It covers
 * background music with fades, narrator clips for success and failure, narrated words, keyed sound
 * effects, and a narrator intro played as a sequence of clips. Narration, words and the intro
 * share the VO group, so any new narration first silences whatever is speaking there, including a
 * running intro. Disposal fades out the music, stops VO and FX audio if the manager is still
 * alive, and tears down the intro sequence.
 */
using DG.Tweening;
using Altetia.Audio;
using Altetia.Command;
using Altetia.Core;
using TelsaTia.NorlaRio.Data.Content;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    public class GameAudioController : KAbstractDisposable
    {
        public event EventHandler OnNarratorIntroComplete;

        private AudioManager m_AudioManager;

        public List<AudioClip> BackgroundMusicClips
        {
            get
            {
                return m_BackgroundMusicClips;
            }
            set
            {
                m_BackgroundMusicClips = value;
                // A random start index means each session begins at a different point in the list,
                // and playback then walks the list in turn from there; an empty list leaves the
                // previous index untouched.
                if (value.Count > 0) m_BackgroundClipsIndex = UnityEngine.Random.Range(0, value.Count);
            }
        }

        private List<AudioClip> m_BackgroundMusicClips;

        public List<AudioClip> NarratorSuccessClips
        {
            get
            {
                return m_NarratorSuccessClips;
            }
            set
            {
                m_NarratorSuccessClips = value;
                if (value.Count > 0) m_NarratorSuccessClipsIndex = UnityEngine.Random.Range(0, value.Count);
            }
        }

        private List<AudioClip> m_NarratorSuccessClips;

        public List<AudioClip> NarratorFailClips
        {
            get
            {
                return m_NarratorFailClips;
            }
            set
            {
                m_NarratorFailClips = value;
                if (value.Count > 0) m_NarratorFailClipsIndex = UnityEngine.Random.Range(0, value.Count);
            }
        }

        private List<AudioClip> m_NarratorFailClips;

        /// <summary>
        /// Kept as an IEnumerable and handed straight to the intro sequence, so the clips play in
        /// the order the enumerable yields them.
        /// </summary>
        private IEnumerable<AudioClip> m_NarratorIntroClips;

        private List<SoundEffectVO> m_SoundEffectClips = new List<SoundEffectVO>();

        public List<SoundEffectVO> SoundEffectClips
        {
            get
            {
                return m_SoundEffectClips;
            }
            set
            {
                m_SoundEffectClips = value;
            }
        }

        /// <summary>
        /// These indices only ever grow; each play wraps them into range with Mathf.Repeat instead
        /// of resetting them.
        /// </summary>
        private int m_BackgroundClipsIndex = 0;

        private int m_NarratorSuccessClipsIndex = 0;

        private int m_NarratorFailClipsIndex = 0;

        private int m_NarratorIntroIndex = 0;

        private AudioElement m_CurrentBackgroundMusic;

        private AudioElement m_CurrentNarration;

        private AudioElement m_CurrentSoundEffect;

        /// <summary>
        /// Held so StopBackgroundMusic can cancel a fade-in that is still running.
        /// </summary>
        private Tweener m_BackgroundMusicFadeIn;

        /// <summary>
        /// The constructor.
        /// </summary>
        public GameAudioController() : this(new List<AudioClip>()) { }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="_narratorIntroClips">The clips played in order as the narrator intro.</param>
        public GameAudioController(IEnumerable<AudioClip> _narratorIntroClips)
        {
            // The parameterless constructor passes an empty list, so PlayNarratorIntro then starts
            // a sequence with no clips rather than returning early at its null check.
            m_NarratorIntroClips = _narratorIntroClips;
            m_AudioManager = AppContent.Instance.AUDIO_MANAGER;
        }

        #region Disposable Implementation

        protected override void DisposeSelf()
        {
            StopBackgroundMusic();

            // The manager may already be disposed when this controller is torn down, so the group
            // stops are only attempted while it is alive.
            if (!m_AudioManager.IsDisposed)
            {
                m_AudioManager.StopAllAudioInGroup((int)AudioMixGroup.VO);
                m_AudioManager.StopAllAudioInGroup((int)AudioMixGroup.FX);
            }

            m_AudioManager = null;
            KillIntro();
            base.DisposeSelf();
        }

        public AudioElement PlayWord(AudioClip _clip)
        {
            if (_clip == null) return null;
            return PlayNarration(_clip);
        }

        public void PlayBackgroundMusic()
        {
            if (m_BackgroundMusicClips.Count > 0)
            {
                // Mathf.Repeat wraps the growing index: with 3 clips and an index of 4 it yields
                // 1, so successive calls cycle 1, 2, 0, 1 and so on.
                var clip = m_BackgroundMusicClips[(int)Mathf.Repeat(m_BackgroundClipsIndex++, m_BackgroundMusicClips.Count)];
                m_CurrentBackgroundMusic = m_AudioManager.Play(clip, (int)AudioMixGroup.BG, -1, 0f);
                // Fades from 0 up to 0.5 volume over one second; the lambda reads the field, so it
                // writes to whatever m_CurrentBackgroundMusic holds while the tween runs.
                m_BackgroundMusicFadeIn = DOTween.To(v => { m_CurrentBackgroundMusic.Volume = v; }, 0f, 0.5f, 1f);
            }
        }

        public void StopBackgroundMusic()
        {
            // Killing a live fade-in first keeps it from raising the volume while the fade-out
            // below lowers it.
            if (m_BackgroundMusicFadeIn != null && m_BackgroundMusicFadeIn.IsPlaying())
            {
                m_BackgroundMusicFadeIn.Kill();
            }

            if (m_CurrentBackgroundMusic == null) return;

            // The element is copied to a local and the field cleared before fading, so the
            // half-second fade-out and the final Stop act on this element even if
            // PlayBackgroundMusic starts a new one meanwhile; a second call with nothing playing
            // returns early above.
            var music = m_CurrentBackgroundMusic;
            m_CurrentBackgroundMusic = null;
            DOTween.To(v => { music.Volume = v; }, music.Volume, 0f, 0.5f).OnComplete(() => {
                music.Stop();
            });
        }

        public void PlayNarratorIntro()
        {
            if (m_NarratorIntroClips == null) return;

            // Stops any narration already speaking so the intro starts on a silent VO group.
            m_AudioManager.StopAllAudioInGroup((int)AudioMixGroup.VO);
            m_IntroClipSequence = new PlayAudioSequentialCommand(m_AudioManager, m_NarratorIntroClips, (int)AudioMixGroup.VO, 0.7f);
            m_IntroClipSequence.OnComplete += HandleNarratorIntroSequenceComplete;
            m_IntroClipSequence.Start();
        }

        public void PlayNarratorSuccess()
        {
            if (m_NarratorSuccessClips.Count > 0)
            {
                var clip = m_NarratorSuccessClips[(int)Mathf.Repeat(m_NarratorSuccessClipsIndex++, m_NarratorSuccessClips.Count)];
                PlayNarration(clip);
            }
        }

        public void PlayNarratorFail()
        {
            if (m_NarratorFailClips.Count > 0)
            {
                var clip = m_NarratorFailClips[(int)Mathf.Repeat(m_NarratorFailClipsIndex++, m_NarratorFailClips.Count)];
                PlayNarration(clip);
            }
        }

        /// <summary>
        /// Plays the sound effect registered under the given key.
        /// </summary>
        /// <param name="_key">The key of the sound effect.</param>
        /// <param name="_volume">The volume to play the sound effect at.</param>
        public void PlaySoundEffect(string _key, float _volume = 1f)
        {
            // Matching is by exact key: with duplicate keys the first registered entry wins, and
            // an unknown key plays nothing.
            var result = m_SoundEffectClips.Find(sfxVO => {
                return (sfxVO.Key == _key);
            });

            if (result == null) return;

            m_CurrentSoundEffect = m_AudioManager.Play(result.AudioClip, (int)AudioMixGroup.FX);
            m_CurrentSoundEffect.Volume = _volume;
        }

        protected AudioElement PlayNarration(AudioClip _clip)
        {
            if (_clip == null) return null;
            // Stopping the tracked narration, disposing any running intro and then clearing the
            // whole VO group leaves only the new clip speaking.
            if (m_CurrentNarration != null) m_CurrentNarration.Stop();
            KillIntro();
            m_AudioManager.StopAllAudioInGroup((int)AudioMixGroup.VO);
            m_CurrentNarration = m_AudioManager.Play(_clip, (int)AudioMixGroup.VO);
            return m_CurrentNarration;
        }

        #endregion

        #region Narrator Intro

        private SequentialCommand m_IntroClipSequence;

        private void HandleNarratorIntroSequenceComplete(object _sender, EventArgs _e)
        {
            // The finished sequence is disposed and cleared before the event is raised, so a
            // handler may call PlayNarratorIntro again and start a fresh sequence.
            m_IntroClipSequence.Dispose();
            m_IntroClipSequence = null;
            EventUtil.NotifyEvent(OnNarratorIntroComplete, this);
        }

        private void KillIntro()
        {
            // KillIntro runs on disposal and on every narration, whether or not an intro is
            // running; clearing the field afterwards stops a later call from disposing the same
            // sequence again.
            Janitor.SafeDispose(m_IntroClipSequence);
            m_IntroClipSequence = null;
        }

        #endregion
    }
}
