/*
 * Drives a character's legacy Animation component. Awake registers each assigned clip under its
 * own name and sets the idle clip to loop, and the play methods then start clips by that name.
 * Intro, success and failed clips schedule a timed return to idle through UpdateUtil, and the ids
 * of those pending calls are kept so that a newer clip or teardown can cancel them. Success and
 * failed clips are picked in rotation, and custom clips are looked up by key.
 */
using Altetia.Core;
using Altetia.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
	/// <summary>
	/// Plays a character's clips on its Animation: the intro, then a looping idle; the success and
	/// failed clips in turn, each going back to idle at its end; and custom clips by key.
	/// </summary>
	[RequireComponent(typeof(Animation))]
	public class CharacterAnimationController : KMonoBehaviour
	{
		#region Events

		public event EventHandler OnIntroComplete;

		#endregion

		#region Inspector Variables

		[SerializeField]
		private AnimationClip m_IntroAnimation;

		[SerializeField]
		private AnimationClip m_IdleAnimation;

		[SerializeField]
		private List<AnimationClip> m_SuccessAnimations = new List<AnimationClip>();

		[SerializeField]
		private List<AnimationClip> m_FailedAnimations = new List<AnimationClip>();

		[SerializeField]
		private List<AnimationVO> m_CustomAnimations = new List<AnimationVO>();

		#endregion

		#region Private Variables

		/// <summary>
		/// Ids from UpdateUtil.CallLaterSeconds of calls not yet run; ClearDelayedCalls cancels
		/// them all.
		/// </summary>
		protected List<uint> m_DelayedCalls = new List<uint>();

		private Animation m_Animation;
		private int m_SuccessIndex;
		private int m_FailedIndex;

		#endregion

		#region Life Cycle

		public override void Awake()
		{
			base.Awake();

			m_Animation = GetComponent<Animation>();

			var clips = new List<AnimationClip>() { m_IntroAnimation, m_IdleAnimation };
			clips.AddRange(m_SuccessAnimations);
			clips.AddRange(m_FailedAnimations);
			m_CustomAnimations.ForEach(vo => clips.Add(vo.Clip));

			foreach (AnimationClip clip in clips)
			{
				// Unassigned slots are skipped, so they register nothing.
				if (clip != null)
				{
					m_Animation.AddClip(clip, clip.name);
				}
			}

			if (m_IdleAnimation != null)
			{
				// Looping the idle clip lets PlayIdle hold the character after every timed return.
				m_Animation[m_IdleAnimation.name].wrapMode = WrapMode.Loop;
			}
		}

		private void OnDestroy()
		{
			// Cancels pending calls so that none plays a clip on a destroyed Animation.
			ClearDelayedCalls();
		}

		protected override void DisposeSelf()
		{
			ClearDelayedCalls();
			OnIntroComplete = null;
			base.DisposeSelf();
		}

		#endregion

		#region Public Methods

		public virtual void PlayIntro()
		{
			// Clearing first drops any return to idle still pending from an earlier clip, which
			// would otherwise cut the intro short.
			ClearDelayedCalls();
			m_Animation.Play(m_IntroAnimation.name);
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(m_IntroAnimation.length, IntroComplete));
		}

		public virtual void PlayIdle()
		{
			m_Animation.Play(m_IdleAnimation.name);
		}

		public void StopIdle()
		{
			m_Animation.Stop(m_IdleAnimation.name);
		}

		public void PlaySuccess()
		{
			// The index moves before playing: with three clips, calls play indexes 1, 2, 0, 1 and
			// so on. The list needs at least one clip, as the modulo divides by its count.
			m_SuccessIndex = (m_SuccessIndex + 1) % m_SuccessAnimations.Count;
			PlayAndReturnToIdle(GetCurrentSuccessAnimationClip());
		}

		public void PlayFailed()
		{
			m_FailedIndex = (m_FailedIndex + 1) % m_FailedAnimations.Count;
			PlayAndReturnToIdle(m_FailedAnimations[m_FailedIndex]);
		}

		public void PlayCustomAnimation(string _key)
		{
			m_Animation.Play(GetCustomAnimation(_key).Clip.name);
		}

		public AnimationVO GetCustomAnimation(string _key)
		{
			// Find returns null for an unknown key, so the callers below need a key that exists.
			return m_CustomAnimations.Find(vo => vo.Key == _key);
		}

		public float GetCustomAnimationLength(string _key)
		{
			return GetCustomAnimation(_key).Clip.length;
		}

		public AnimationClip GetCurrentSuccessAnimationClip()
		{
			return m_SuccessAnimations[m_SuccessIndex];
		}

		public float GetCurrentSuccessAnimationLength()
		{
			return GetCurrentSuccessAnimationClip().length;
		}

		public float GetLongestSuccessAnimationLength()
		{
			float longest = 0f;
			// Gives zero when there are no success clips.
			m_SuccessAnimations.ForEach(clip => longest = Mathf.Max(longest, clip.length));
			return longest;
		}

		public void SetAnimationTime(AnimationClip _clip, float _time)
		{
			m_Animation[_clip.name].time = _time;
		}

		#endregion

		#region Protected Methods

		protected void ClearDelayedCalls()
		{
			m_DelayedCalls.ForEach(UpdateUtil.CancelCall);
			m_DelayedCalls.Clear();
		}

		#endregion

		#region Private Methods

		private void PlayAndReturnToIdle(AnimationClip _clip)
		{
			ClearDelayedCalls();
			m_Animation.Play(_clip.name);
			// After the clip's length in seconds, the idle clip plays again; a later clip cancels
			// this call.
			m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(_clip.length, PlayIdle));
		}

		private void IntroComplete()
		{
			PlayIdle();
			EventUtil.NotifyEvent(OnIntroComplete, this);
		}

		#endregion
	}
}
