/*
 * First screen: on Init it starts the preload controller, passing itself so progress can be
 * reported. When the preload completes, it starts the main experience command.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Altetia.UI;
using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.Core.Preload;

namespace TelsaTia.NorlaRio.UI.Views
{
	/**
	 * The first screen: runs the preload and shows its progress, then starts the main experience.
	 **/
	[UILayer("VIEW")]
	public class PreloaderView : AbstractKUGui
	{
		public Slider LoadProgressBar;

		private CyteraPreloadController m_PreloadController;

		public bool IsUIStarted { get; private set; }

		public override void Init()
		{
			base.Init();
			// The bar starts empty; SetLoadProgress later maps 0..1 onto its range through
			// normalizedValue.
			LoadProgressBar.value = LoadProgressBar.minValue;

			m_PreloadController = new CyteraPreloadController(this);
			m_PreloadController.OnComplete += HandlePreloadControllerOnComplete;
			m_PreloadController.Start();
		}

		public void StartUI()
		{
			// The bar is turned on only here; Init leaves its active state as it was.
			LoadProgressBar.gameObject.SetActive(true);
			IsUIStarted = true;
		}

		public void SetLoadProgress(float _progress)
		{
			// Out-of-range progress is clamped: 1.4 fills the bar and -0.2 empties it.
			LoadProgressBar.normalizedValue = Mathf.Clamp01(_progress);
		}

		private void HandlePreloadControllerOnComplete(object _sender, EventArgs _e)
		{
			m_PreloadController.OnComplete -= HandlePreloadControllerOnComplete;
			new StartMainExperienceCommand().Start();
		}

		protected override void DisposeSelf()
		{
			Janitor.SafeDispose(m_PreloadController);
			m_PreloadController = null;
			base.DisposeSelf();
		}
	}
}
