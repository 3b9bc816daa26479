/*
 * Replaces the base intro with a standalone Animation. Both characters stay hidden from Awake
 * until that animation ends; then the intro object is hidden, both characters appear, the second
 * one idles and IntroComplete is signalled. Success and failure play on the base character and on
 * the second one.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.WordRhyme;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public class MickeyRhymeTimeWordRhymeAnimationController : WordRhymeAnimationController
	{
		[SerializeField]
		UnityEngine.Animation m_IntroAnimation;
		[SerializeField]
		CharacterAnimationController m_DonaldAnimationController;

		public override void Awake ()
		{
			base.Awake();
			CharacterAnimationController.gameObject.SetActive(false);
			m_DonaldAnimationController.gameObject.SetActive(false);
		}
		
		public override void PlayIntro()
		{
			m_IntroAnimation.Play();
			// HandleIntroComplete runs only after the intro animation has been waited on.
			StartCoroutine(WaitForAnimationComplete(m_IntroAnimation, HandleIntroComplete));
		}
		
		void HandleIntroComplete()
		{
			m_IntroAnimation.gameObject.SetActive(false);
			
			CharacterAnimationController.gameObject.SetActive(true);
			m_DonaldAnimationController.gameObject.SetActive(true);
			
			m_DonaldAnimationController.PlayIdle();
			
			IntroComplete();
		}
		
		public override void PlaySuccess()
		{
			base.PlaySuccess();
			
			m_DonaldAnimationController.PlaySuccess();
		}
		
		public override void PlayFailed()
		{
			base.PlayFailed();

			m_DonaldAnimationController.PlayFailed();
		}
	}
}
