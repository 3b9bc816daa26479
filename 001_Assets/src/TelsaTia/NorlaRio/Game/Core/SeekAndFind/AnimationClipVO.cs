/*
 * Inspector-editable pairing of an Animation component with one clip. Check IsValid before reading
 * IsCurrentlyActive, which dereferences both fields.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	[System.Serializable]
	public class AnimationClipVO
	{
		public Animation Target;
		public AnimationClip Clip;

		public bool IsCurrentlyActive
		{
			get { return Target.IsPlaying(Clip.name); }
		}

		public bool IsValid
		{
			get { return Target != null && Clip != null; }
		}
	}
}
