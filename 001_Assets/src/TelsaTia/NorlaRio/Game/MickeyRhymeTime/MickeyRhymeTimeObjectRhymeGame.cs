/*
 * Sets up the object rhyme game: two prefabs to load, the view, rhyming pairs read from the
 * loader, and a controller of this game's subclass. The audio controller is built from this game's
 * library plus the shared success and fail narration. The game also listens to the get-word button
 * and gives the container transform an elastic scale pop on each click.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Altetia.Events;
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.Game.Core.ObjectRhyme;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.Data.Content;
using Altetia.AssetManagement;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
	public class MickeyRhymeTimeObjectRhymeGame : ObjectRhymeGame<MickeyRhymeTimeObjectRhymeView> 
	{
		[SerializeField]
		Transform m_ToodlesContainer;

		protected override List<string> RequiredAssets
		{
			get{
				List<string> _assets = new List<string>();
				_assets.Add("MickeyRhymeTimeObjectRhymeRhymingPairAssets.prefab");
				_assets.Add("MickeyRhymeTimeObjectRhymeAudioLibrary.prefab");
				return _assets;
			}
		}
		
		public override void Awake ()
		{
			base.Awake ();
			// This subscription is removed again in DisposeSelf, before the base dispose runs.
			m_GetWordButton.OnClick += HandleGetWordButtonOnClick;
		}

		protected override void DisposeSelf()
		{
			m_GetWordButton.OnClick -= HandleGetWordButtonOnClick;
			base.DisposeSelf();
		}

		void HandleGetWordButtonOnClick (object sender, System.EventArgs e)
		{
			// The scale jumps to 80% and springs back to full size over 1 s; every click restarts
			// the pop from 0.8.
			m_ToodlesContainer.localScale = Vector3.one * 0.8f;
			m_ToodlesContainer.DOScale(1, 1).SetEase(Ease.OutElastic);
		}

		protected override UILoader<MickeyRhymeTimeObjectRhymeView> ShowGameHUDView ()
		{
			return AppContent.Instance.UI_MANAGER.Show<MickeyRhymeTimeObjectRhymeView>("ViewGameMickeyRhymeTimeObjectRhyme.prefab");
		}		

		protected override RhymingPairLibrary GetRhymingPairs (AssetLoader _assetLoader)
		{
			return _assetLoader.GetAssetComponent<RhymingPairLibrary>("MickeyRhymeTimeObjectRhymeRhymingPairAssets.prefab");
		}

		protected override ObjectRhymeGameController InitGameController (ObjectRhymeView _view, Simple3DButton _getWordButton, List<ObjectRhymeGroup> _objectRhymeGroups, RhymingPairLibrary _data, ObjectRhymeAudioController _audioController)
		{
			// The arguments pass through unchanged; the subclass only changes how a get-word click
			// is handled.
			return new MickeyRhymeTimeObjectRhymeGameController(_view, _getWordButton, _objectRhymeGroups, _data, _audioController);
		}

		protected override void InitAudioController ()
        {
			// The shared library supplies success and fail narration, and this game's library
			// supplies intro, first-target help, music and effects. Both are disposed once their
			// clips have been read.
			GameAudioLibrary _commonAudioData = Altetia.AssetManagement.AssetManager.Instance.GetNewAssetComponent<GameAudioLibrary>("MickeyRhymeTimeCommonAudioLibrary.prefab");
            ObjectRhymeAudioLibrary _audioData = AssetLoader.GetAssetComponent<ObjectRhymeAudioLibrary>("MickeyRhymeTimeObjectRhymeAudioLibrary.prefab");
            m_AudioController = new ObjectRhymeAudioController(_audioData.NarratorIntroClips, _audioData.NarratorFirstTargetHelp);
            m_AudioController.BackgroundMusicClips = _audioData.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = _commonAudioData.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = _commonAudioData.NarratorFailClips;
            m_AudioController.SoundEffectClips = _audioData.SoundEffectClips;
            ((System.IDisposable)_audioData).Dispose();
			((System.IDisposable)_commonAudioData).Dispose();
        }
	}
}
