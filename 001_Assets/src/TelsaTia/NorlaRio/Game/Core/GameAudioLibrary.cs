/*
 * Inspector-configured store of a game's audio clips, grouped as narrator intro, success and fail
 * lines, background music, and keyed sound effects. The accessors return the serialized lists
 * themselves, so callers see and can change the same list instances the component holds.
 */
using Altetia.AssetManagement;
using Altetia.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    public class GameAudioLibrary : Altetia.Core.KMonoBehaviour
    {
        [SerializeField]
        private List<AudioClip> m_NarratorIntroClips;

        [SerializeField]
        private List<AudioClip> m_NarratorSuccessClips;

        [SerializeField]
        private List<AudioClip> m_NarratorFailClips;

        [SerializeField]
        private List<AudioClip> m_BackgroundMusicClips;

        [SerializeField]
        private List<SoundEffectVO> m_SoundEffectClips;

        // Accessors
        public List<AudioClip> NarratorIntroClips { get { return m_NarratorIntroClips; } }
        public List<AudioClip> NarratorSuccessClips { get { return m_NarratorSuccessClips; } }
        public List<AudioClip> NarratorFailClips { get { return m_NarratorFailClips; } }
        public List<AudioClip> BackgroundMusicClips { get { return m_BackgroundMusicClips; } }
        public List<SoundEffectVO> SoundEffectClips { get { return m_SoundEffectClips; } }

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Logs a warning, then walks the four narrator and music lists; the sound effect list is
        /// not visited.
        /// </summary>
        public virtual void Validate()
        {
            Debug.LogWarning("Validating GameAudioLibrary");

            NarratorIntroClips.ForEach(clip => { });

            NarratorSuccessClips.ForEach(clip => { });

            NarratorFailClips.ForEach(clip => { });

            BackgroundMusicClips.ForEach(clip => { });
        }
    }

    /// <summary>
    /// Serializable so Unity can show and store each key and clip pair in the inspector list.
    /// </summary>
    [Serializable]
    public class SoundEffectVO
    {
        public string Key;
        public AudioClip AudioClip;
    }
}
