/*
 * Clickable scene object that scales in and out and plays reactions. A reaction toggles
 * GameObjects and plays its clips, then a coroutine waits a minimum time and until every clip
 * stops before resetting the reaction and returning to idle. Idle comes from a
 * CharacterAnimationController on the same object when one is present, otherwise from the
 * serialized idle clip. PlayReaction and CancelCurrentReaction both clear the previous reaction
 * first, so at most one reaction per object is live.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	public class FindableObject : Simple3DButton
	{
		public ObjectReactionVO[] Reactions { get { return m_Reactions; } }

		[SerializeField] private AnimationClipVO m_Idle;
		[SerializeField] private ObjectReactionVO[] m_Reactions;

		public string ObjectAudioKey;

		/// <summary>
		/// Original scale, captured once before any Hide can shrink it; Show grows back to it.
		/// </summary>
		private Vector3 m_StartScale;
		private bool m_LocalScaleInitialized = false;

		private CharacterAnimationController m_CharacterAnimations;
		private ObjectReactionVO m_CurrentReaction;
		private Coroutine m_AnimationCompleteRoutine;

		private int m_LastReactionIndex = -1;

		public override void Awake ()
		{
			base.Awake();

			m_CharacterAnimations = GetComponent<CharacterAnimationController>();

			initLocalScale();
			// Adds each reaction's clips to their Animation and poses them at frame zero, so
			// PlayReaction can later play them by name.
			initObjectReactions();
		}

		public override void Start ()
		{
			base.Start();

			playIdle();
		}

		protected override void DisposeSelf ()
		{
			transform.DOKill(false);

			base.DisposeSelf();
		}

		public void Show(float _delay = 0)
		{
			initLocalScale();
			// After the delay, the object grows back to the captured scale over 0.4 s with an
			// overshooting ease.
			DOTween.Sequence().AppendInterval(_delay).Append(transform.DOScale(m_StartScale, 0.4f).SetEase(Ease.OutBack));
		}

		public void Hide(float _delay = 0)
		{
			// Capturing here as well as in Awake records the original scale even if Hide runs
			// before this object's Awake, as SeekAndFindGame.Awake may cause.
			initLocalScale();
			DOTween.Sequence().AppendInterval(_delay).Append(transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack));
		}

		public void PlayReaction(ObjectReactionVO vo, float minTime)
		{
			ClearCurrentReaction();
			m_CurrentReaction = vo;

			foreach (GOActivateState state in vo.ObjectActivations)
			{
				state.Target.SetActive(state.Activate);
			}

			foreach (AnimationClipVO clip in vo.AnimationClips)
			{
				CharacterAnimationController animationController = clip.Target.GetComponent<CharacterAnimationController>();

				if (animationController != null)
				{
					animationController.StopIdle();
				}

				clip.Target.Play(clip.Clip.name);
			}

			if (m_CharacterAnimations != null)
			{
				m_CharacterAnimations.StopIdle();
			}

			// minTime is the narration length from SeekAndFindGameController, so the reaction
			// lasts at least as long as its audio.
			m_AnimationCompleteRoutine = StartCoroutine(WaitForCurrentReactionComplete(minTime));
		}

		public void CancelCurrentReaction()
		{
			ClearCurrentReaction();
			playIdle();
		}

		protected virtual void ClearCurrentReaction()
		{
			if (m_CurrentReaction != null)
			{
				// Complete rewinds the clips and reverses the activations PlayReaction made.
				m_CurrentReaction.Complete();
				m_CurrentReaction = null;
			}

			if (m_AnimationCompleteRoutine != null)
			{
				// Stopping the waiting coroutine keeps a superseded reaction from later clearing
				// the new one and forcing idle.
				StopCoroutine(m_AnimationCompleteRoutine);
				m_AnimationCompleteRoutine = null;
			}
		}

		private System.Collections.IEnumerator WaitForCurrentReactionComplete(float minTime)
		{
			List<AnimationClipVO> incompleteAnimations = new List<AnimationClipVO>(m_CurrentReaction.AnimationClips);

			// Wait for animations to start? There seems to be an issue with IsPlaying() not 
			// being immediately true after a clip is added and played
			yield return new WaitForSeconds(minTime);

			while (incompleteAnimations.Count > 0)
			{
				yield return null;

				// Iterating backwards keeps RemoveAt from skipping the element after each removal.
				for (int i = incompleteAnimations.Count - 1; i >= 0; --i)
				{
					if (!incompleteAnimations[i].IsCurrentlyActive)
					{
						incompleteAnimations.RemoveAt(i);
					}
				}
			}

			ClearCurrentReaction();

			playIdle();
		}

		private void playIdle()
		{
			if (m_CharacterAnimations != null)
			{
				m_CharacterAnimations.PlayIdle();
			}
			else if (m_Idle != null && m_Idle.IsValid)
			{
				m_Idle.Target.AddClip(m_Idle.Clip, m_Idle.Clip.name);
				m_Idle.Target.Play(m_Idle.Clip.name);
			}
		}

		public ObjectReactionVO GetRandomReaction()
		{
			// Round-robin after a random start: with 3 reactions and a first pick of 1, calls
			// return 1, 2, 0, 1. Requires at least one reaction.
			m_LastReactionIndex = m_LastReactionIndex == -1 ? UnityEngine.Random.Range(0, m_Reactions.Length) : (m_LastReactionIndex + 1) % m_Reactions.Length;
			return m_Reactions[m_LastReactionIndex];
		}

		private void initLocalScale()
		{
			if (m_LocalScaleInitialized)
			{
				return;
			}

			m_StartScale = transform.localScale;
			m_LocalScaleInitialized = true;
		}

		private void initObjectReactions()
		{
			foreach (ObjectReactionVO reaction in m_Reactions)
			{
				reaction.InitClips();
			}
		}
	}
}
