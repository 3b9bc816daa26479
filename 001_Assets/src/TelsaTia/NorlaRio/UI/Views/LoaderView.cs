/*
 * Shows loading progress that eases toward the target given to SetLoadProgress, moving at most a
 * fixed step each frame in Update. IsComplete becomes true the first time the bar reaches full,
 * and only Init resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using Altetia.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
	[UIRequiredLibrary("LibrarySketchBgAssets")]
	[UIRequiredLibrary("LibraryLoaderViewAssets")]
	[UILayer("VIEW")]
	public class LoaderView : AbstractKUGui
	{
		/// <summary>
		/// A full 0-to-1 sweep takes at least this long in fixed-step time.
		/// </summary>
		private const float MIN_PROGRESS_FILL_SECONDS = 1f;
		
		public Slider LoadProgressBar;
		
		private float m_TargetLoadProgress;
		private bool m_IsComplete;
		
		public bool IsComplete
		{
			get { return m_IsComplete; }
		}
		
		public override void Init()
		{
			m_IsComplete = false;
			LoadProgressBar.value = LoadProgressBar.minValue;
		}
		
		public void SetLoadProgress(float progress)
		{
			m_TargetLoadProgress = progress;
		}

	    public void Update()
		{
			updateProgressBarDisplay();
		}
		
		private void updateProgressBarDisplay()
		{
			// This check uses value, while the step below uses normalizedValue; the two agree when
			// the slider runs from 0 to 1.
			if (m_TargetLoadProgress == LoadProgressBar.value)
			{
				return;
			}
			
			// The step is fixedDeltaTime over one second, capped at 1, so it is the same on every
			// frame whatever the frame rate. With fixedDeltaTime at 0.02 the bar moves at most
			// 0.02 per frame, and 0 to 1 takes at least 50 frames.
			float delta 	 = UnityEngine.Mathf.Min(Time.fixedDeltaTime / MIN_PROGRESS_FILL_SECONDS, 1f); // prevents first frame pop
			float left		 = (m_TargetLoadProgress - LoadProgressBar.value);
			// Near the target the remaining gap is used instead: at 0.49 with a target of 0.5 the
			// step is 0.01, so the bar lands exactly on target.
			float distance   = delta < UnityEngine.Mathf.Abs(left) ? delta : left;
			
			LoadProgressBar.normalizedValue = UnityEngine.Mathf.Clamp01(LoadProgressBar.normalizedValue + distance);
			
			if (UnityEngine.Mathf.Approximately(LoadProgressBar.normalizedValue, 1f))
			{
				checkComplete();
			}
		}
		
		private void checkComplete()
		{
			// The flag latches, so complete runs once per Init.
			if (!m_IsComplete && UnityEngine.Mathf.Approximately(LoadProgressBar.normalizedValue, 1f))
			{
				complete();
			}
		}

		private void complete()
		{
			m_IsComplete = true;
		}

		protected override void DisposeSelf()
		{
			base.DisposeSelf();
		}
	}
}
