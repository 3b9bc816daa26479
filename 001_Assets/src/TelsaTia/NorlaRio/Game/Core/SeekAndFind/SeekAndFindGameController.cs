/*
 * Runs seek-and-find play. It shows a shuffled subset of findable objects. On any click it cancels
 * everything in progress, picks the clicked object's next reaction and read-along key, and starts
 * the reaction; 0.4 s later it starts the narration with highlighted read-along text. The
 * read-along text is visible only while narration plays. The same click handler serves the main
 * character and every findable object.
 */
using System;
using System.Collections.Generic;
using Altetia.Core;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine;
using Altetia.Audio;
using Altetia.Events;
using Altetia.Util;
using TelsaTia.NorlaRio.ReadAlong.Data;
using TelsaTia.NorlaRio.Audio;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.Core.SeekAndFind
{
	public class SeekAndFindGameController : KAbstractDisposable
	{
		/// <summary>
		/// Number of objects ResetGame shows; the list must hold at least this many.
		/// </summary>
		private const int NUM_VISIBLE_OBJECTS = 4;

		public event EventHandler OnObjectClicked;

		private SeekAndFindView m_GameView;

		private FindableObject m_MainCharacter;
		private List<FindableObject> m_FindableObjects;
		private ReadAlongDataLibrary m_ReadAlongData;
        private AudioWordLibrary m_AudioWordData;

		private AudioElement m_CurrentNarration;

		private GameAudioController m_AudioController;
        private AudioElement m_ObjectWord;

        private Sequence m_ClickObjectSequence;

        public SeekAndFindGameController(SeekAndFindView _view, FindableObject _mainCharacter, List<FindableObject> _findableObjects,
            ReadAlongDataLibrary _readAlongData, AudioWordLibrary _audioWordData, GameAudioController _audioController)
		{
			m_GameView = _view;
			m_GameView.ReadAlongTextControl.gameObject.SetActive(false);

			m_MainCharacter = _mainCharacter;
			m_FindableObjects = _findableObjects;

			m_ReadAlongData = _readAlongData;
            m_AudioWordData = _audioWordData;
			m_AudioController = _audioController;

			m_MainCharacter.OnClick += HandleFindableObjectOnClick;

			for (int i = 0; i < m_FindableObjects.Count; i++)
			{
				m_FindableObjects[i].OnClick += HandleFindableObjectOnClick;
			}
		}

		protected override void DisposeSelf ()
		{
			if (m_CurrentNarration != null)
			{
				m_CurrentNarration.OnAudioComplete -= HandleOnAudioComplete;
				m_CurrentNarration.Stop();
				m_CurrentNarration = null;
			}

            if (m_ClickObjectSequence != null)
            {
                m_ClickObjectSequence.Kill(false);
                m_ClickObjectSequence = null;
            }

			m_GameView = null;

			for (int i = 0; i < m_FindableObjects.Count; i++)
			{
				m_FindableObjects[i].OnClick -= HandleFindableObjectOnClick;
			}

			// This is the list passed in by the caller, so clearing it empties the caller's list
			// as well.
			m_FindableObjects.Clear();
			m_FindableObjects = null;

			if (m_MainCharacter != null)
			{
				m_MainCharacter.OnClick -= HandleFindableObjectOnClick;
				m_MainCharacter = null;
			}

			if (m_ReadAlongData != null)
			{
				m_ReadAlongData.Dispose();
				m_ReadAlongData = null;
			}

            if (m_AudioWordData != null)
            {
                m_AudioWordData.Dispose();
                m_AudioWordData = null;
            }

			m_AudioController = null;

			base.DisposeSelf();
		}

		public void StartGame()
		{
			ResetGame();
		}

		public void ResetGame()
		{	
			// Shuffling first makes the first four entries a random subset of all objects.
			ShuffleObjects();

			for (int i = 0; i < NUM_VISIBLE_OBJECTS; i++)
			{
				FindableObject obj = m_FindableObjects[i];
				// Staggered delays of 0.1, 0.2, 0.3 and 0.4 s make the objects pop in one after
				// another.
				obj.Show(0.1f + i * 0.1f);
			}
		}

		private void ShuffleObjects()
		{
			int count = m_FindableObjects.Count;

			for (int i = 0; i < count; i++)
			{
				FindableObject tmp = m_FindableObjects[i];
				// Fisher–Yates: index i swaps with a random index in [i, count), since
				// Random.Range excludes the upper bound, so every ordering is equally likely.
				int randomIndex = UnityEngine.Random.Range(i, count);

				m_FindableObjects[i] = m_FindableObjects[randomIndex];
				m_FindableObjects[randomIndex] = tmp;
			}
		}

		protected virtual void HandleFindableObjectOnClick(object _sender, EventArgs _e)
		{
            if (m_ObjectWord != null)
            {
                m_ObjectWord.Stop();
            }

            if (m_ClickObjectSequence != null)
            {
                m_ClickObjectSequence.Kill();
            }

			// Cancelling every reaction keeps only one object reacting at a time.
			m_MainCharacter.CancelCurrentReaction();
			m_FindableObjects.ForEach(obj => obj.CancelCurrentReaction());

			StopCurrentNarration();

			m_AudioController.PlaySoundEffect("item_click", 0.5f);

			FindableObject objectClicked = (FindableObject) _sender;

			ObjectReactionVO vo = objectClicked.GetRandomReaction();
			string key = vo.GetRandomReadAlongKey();
			ReadAlongVO readAlongVO = m_ReadAlongData.GetReadAlongByKey(key);
			// The narration length becomes the reaction's minimum time; a 3.2 s clip keeps the
			// reaction from checking its animations until 3.2 s have passed.
			float totalAudioTime = readAlongVO.Audio.length;
            m_AudioController.PlaySoundEffect("findable_object_click", 0.5f);

            m_ClickObjectSequence = DOTween.Sequence();
            m_ClickObjectSequence.AppendCallback(() => 
            {
                objectClicked.PlayReaction(vo, totalAudioTime);
            });

            // Narration is inserted at 0.4 s; killing the sequence on the next click drops a
            // narration that has not started yet.
            m_ClickObjectSequence.InsertCallback(0.4f, () => 
            {
                StartNarration(readAlongVO);
            });

			EventUtil.NotifyEvent<EventArgs>(OnObjectClicked, this);
		}

		private void HandleOnAudioComplete(object _sender, AudioElementEventArgs _e)
		{
			StopCurrentNarration();
		}

		private void StartNarration(ReadAlongVO readAlongVO)
		{
			m_CurrentNarration = m_AudioController.PlayWord(readAlongVO.Audio);
			// When the narration ends, StopCurrentNarration runs and hides the text again.
			m_CurrentNarration.OnAudioComplete += HandleOnAudioComplete;

			LinkedList<LineVO>.Enumerator lines = readAlongVO.Lines.GetEnumerator();
			// Rewrites the yellow tag in each line to the view's highlight colour. The edit lands
			// on the library's LineVO objects, so later plays of the same read-along find nothing
			// left to replace.
			string highlightedText = string.Format("<color=#{0}>", m_GameView.HighlightColor.ToHexStringRGB());

			while (lines.MoveNext())
			{
				lines.Current.Text = lines.Current.Text.Replace("<color=yellow>", highlightedText);
			}

			m_GameView.ReadAlongTextControl.gameObject.SetActive(true);
			m_GameView.ReadAlongTextControl.CurrentSource = m_CurrentNarration.Source;
			m_GameView.ReadAlongTextControl.CurrentData = readAlongVO;
		}

		private void StopCurrentNarration()
		{
			// The null check makes repeated stops harmless, for example a click after narration
			// has already completed.
			if (m_CurrentNarration == null)
			{
				return;
			}

			m_CurrentNarration.OnAudioComplete -= HandleOnAudioComplete;
			m_CurrentNarration.Stop();
			m_CurrentNarration = null;

			m_GameView.ReadAlongTextControl.gameObject.SetActive(false);
		}
	}
}
