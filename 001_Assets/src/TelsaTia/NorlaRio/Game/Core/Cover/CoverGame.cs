/*
 * Base for cover games. Once assets finish loading, it sets up audio and plays the intro:
 * background music and the narrator intro, then the intro of the inspector-assigned animation
 * controller. PlayIntro uses m_AudioController, so InitAudioController must assign it first.
 * Disposal releases the audio controller before the base class cleans up.
 */
using UnityEngine;
using Altetia.AssetManagement;

namespace TelsaTia.NorlaRio.Game.Core.Cover
{
    public abstract class CoverGame : BaseGame
    {
        [SerializeField]
        private CoverAnimationController m_AnimationController;

        protected CoverAudioController m_AudioController;

        protected CoverGame()
        {
        }

        protected override void DisposeSelf()
        {
            if (m_AudioController != null)
            {
                m_AudioController.Dispose();
                m_AudioController = null;
            }

            base.DisposeSelf();
        }

        protected override void InternalLoadComplete(AssetLoader _assetLoader)
        {
            base.InternalLoadComplete(_assetLoader);

            InitAudioController();

            PlayIntro();
        }

        private void PlayIntro()
        {
            m_AudioController.PlayBackgroundMusic();
            m_AudioController.PlayNarratorIntro();

            m_AnimationController.PlayIntro();
        }
    }
}
