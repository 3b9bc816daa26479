/*
 * Sets up the word rhyme game from two prefabs: it opens the view, reads word pairs and builds the
 * audio controller from this game's library plus the shared success and fail narration. A click on
 * the continue button gives the container transform an elastic scale pop.
 */
using System.Collections.Generic;
using DG.Tweening;
using Altetia.Events;
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.WordRhyme;
using UnityEngine;
using TelsaTia.NorlaRio.Data.Content;
using Altetia.AssetManagement;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
	public class MickeyRhymeTimeWordRhymeGame : WordRhymeGame<MickeyRhymeTimeWordRhymeView> 
	{
		[SerializeField]
		Transform m_ToodlesContainer;

		protected override List<string> RequiredAssets
		{
			get{
				List<string> _assets = new List<string>();
				_assets.Add("MickeyRhymeTimeWordRhymeDataLibrary.prefab");
				_assets.Add("MickeyRhymeTimeWordRhymeAudioLibrary.prefab");
				return _assets;
			}
		}

		public override void Awake ()
		{
			base.Awake ();
			// This subscription is paired with its removal in DisposeSelf.
			m_ContinueBtn.OnClick += HandleContinueButtonOnClick;
		}

		protected override void DisposeSelf()
		{
			m_ContinueBtn.OnClick -= HandleContinueButtonOnClick;
			base.DisposeSelf();
		}

		void HandleContinueButtonOnClick (object _sender, System.EventArgs _e)
		{
			// Snaps to 80% scale and springs back to 1 over one second, restarting from 0.8 on
			// every click.
			m_ToodlesContainer.localScale = Vector3.one * 0.8f;
			m_ToodlesContainer.DOScale(1, 1).SetEase(Ease.OutElastic);
		}

		protected override UILoader<MickeyRhymeTimeWordRhymeView> ShowGameHUDView ()
		{
			return AppContent.Instance.UI_MANAGER.Show<MickeyRhymeTimeWordRhymeView>("ViewGameMickeyRhymeTimeWordRhyme.prefab");
		}		

		protected override WordRhymeLibrary GetAudioWordPairs (AssetLoader _assetLoader)
		{
			return _assetLoader.GetAssetComponent<WordRhymeLibrary>("MickeyRhymeTimeWordRhymeDataLibrary.prefab");
		}

		/// <summary>
		/// The override is empty, so this game adds no step when the intro completes and no base
		/// body runs.
		/// </summary>
		protected override void InternalIntroComplete ()
		{
		}

		protected override void InitAudioController ()
        {
			// Success and fail narration come from the shared library fetched through the
			// AssetManager. Both libraries are disposed after their clip arrays are read.
			GameAudioLibrary _commonAudioData = Altetia.AssetManagement.AssetManager.Instance.GetNewAssetComponent<GameAudioLibrary>("MickeyRhymeTimeCommonAudioLibrary.prefab");
            GameAudioLibrary _audioData = AssetLoader.GetAssetComponent<GameAudioLibrary>("MickeyRhymeTimeWordRhymeAudioLibrary.prefab");
            m_AudioController = new WordRhymeAudioController(_audioData.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = _audioData.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = _commonAudioData.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = _commonAudioData.NarratorFailClips;
            m_AudioController.SoundEffectClips = _audioData.SoundEffectClips;
            ((System.IDisposable)_audioData).Dispose();
			((System.IDisposable)_commonAudioData).Dispose();
        }
	}
}
