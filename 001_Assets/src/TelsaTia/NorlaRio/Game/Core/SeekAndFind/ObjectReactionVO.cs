/*
 * Serializable reaction data: read-along keys to narrate, clips to play and GameObjects to toggle.
 * It prepares the clips, undoes a reaction on completion and picks keys round-robin from a random
 * start.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	[System.Serializable]
	public class ObjectReactionVO
	{
		public string[] ReadAlongKeys;
		public AnimationClipVO[] AnimationClips;
		public GOActivateState[] ObjectActivations;

		private int m_LastReadAlongIndex = -1;

		public void InitClips()
		{
			foreach (AnimationClipVO vo in AnimationClips)
			{
				vo.Target.AddClip(vo.Clip, vo.Clip.name);
				setToTime(vo, 0);
			}
		}

		private void setToTime(AnimationClipVO vo, float time)
		{
			// Playing, sampling and stopping at time zero applies the clip's first frame as a pose
			// without leaving the clip playing.
			vo.Target[vo.Clip.name].time = 0f;
			vo.Target.Play(vo.Clip.name);
			vo.Target.Sample();
			vo.Target.Stop(vo.Clip.name);
		}

		public void Complete()
		{
			foreach (AnimationClipVO vo in AnimationClips)
			{
				setToTime(vo, 0);

				CharacterAnimationController controller = vo.Target.GetComponent<CharacterAnimationController>();

				if (controller != null)
				{
					controller.PlayIdle();
				}
			}

			foreach (GOActivateState activateState in ObjectActivations)
			{
				// Inverts the state PlayReaction set, restoring the opposite of each Activate
				// flag.
				activateState.Target.SetActive(!activateState.Activate);
			}
		}

		public string GetRandomReadAlongKey()
		{
			m_LastReadAlongIndex = m_LastReadAlongIndex == -1 ? UnityEngine.Random.Range(0, ReadAlongKeys.Length) : (m_LastReadAlongIndex + 1) % ReadAlongKeys.Length;
			return ReadAlongKeys[m_LastReadAlongIndex];
		}
	}
}
