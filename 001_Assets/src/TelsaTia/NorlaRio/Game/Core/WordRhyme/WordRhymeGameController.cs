/*
 * Runs rounds of a rhyme-matching game. Each round shows a target word in the view and fills the
 * word bubbles with its match plus wrong words, and the player taps bubbles until the match is
 * found. StartGame shuffles the pairs and calls ResetGame. ResetGame hides the previous round's
 * bubbles, or on the first round shows new ones; when a continue button exists, each round waits
 * for its click. ShowWordButtons moves a wrapping index through the shuffled data. Clicks play
 * audio through a sequence and raise OnMatchFound or OnMatchNotFound.
 */
using Altetia.Audio;
using Altetia.Core;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.Util;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public class WordRhymeGameController : KAbstractDisposable
	{
		public event System.EventHandler OnMatchFound;
		public event System.EventHandler OnMatchNotFound;
		public event System.EventHandler OnGameComplete;
		public event System.EventHandler OnShowWordButtons;

		private WordRhymeView m_GameView;
		private List<AudioWordPair> m_Data;
		private List<WordButton> m_WordButtons;
		private Transform m_WordStartPosition;

		/// <summary>
		/// The value -1 means no round has been shown yet; the first ShowWordButtons wraps it to 0.
		/// </summary>
		private int m_CurrentWordIndex = -1;
		private int m_WordsLeft;
		private float m_ShowWordButtonsDelay;
		private float m_HideWordButtonsDelay;

		private Simple3DButton m_ContinueBtn;
		private Vector3 m_ContinueBtnStartScale;

		private Sequence m_ButtonClickSequence;
		private Sequence m_ShowButtonSequence;
		private Sequence m_HideButtonSequence;

		private AudioElement m_CurrentWordAudio;
		private AudioElement m_TargetWordAudio;

		private GameAudioController m_AudioController;

		public WordRhymeGameController(WordRhymeView _view, List<WordButton> _wordButtons,
			Transform _wordStartPosition, List<AudioWordPair> _gameData, float _showWordButtonsDelay,
			float _hideWordButtonsDelay, GameAudioController _audioController, Simple3DButton _continueBtn = null)
		{
			m_GameView = _view;
			m_Data = _gameData;
			m_WordButtons = _wordButtons;
			m_WordStartPosition = _wordStartPosition;
			m_ShowWordButtonsDelay = _showWordButtonsDelay;
			m_HideWordButtonsDelay = _hideWordButtonsDelay;
			m_AudioController = _audioController;
			m_ContinueBtn = _continueBtn;

			for (int i = 0; i < m_WordButtons.Count; i++)
			{
				m_WordButtons[i].OnClick += HandleWordButtonOnClick;
			}

			if (m_ContinueBtn != null)
			{
				m_ContinueBtn.OnClick += HandleContinueBtnOnClick;
				m_ContinueBtnStartScale = m_ContinueBtn.transform.localScale;
			}

			m_GameView.OnClickCurrentWord += HandleOnClickCurrentWord;

			SetWordButtonsEnabled(false);
			// The continue button is shown from the start, so when one exists the first round
			// begins on its click.
			SetContinueBtnEnabled(true);
		}

		protected override void DisposeSelf()
		{
			StopCurrentWord();
			StopTargetWord();

			m_ButtonClickSequence.Kill();
			m_ShowButtonSequence.Kill();
			m_HideButtonSequence.Kill();

			for (int i = 0; i < m_WordButtons.Count; i++)
			{
				m_WordButtons[i].OnClick -= HandleWordButtonOnClick;
				m_WordButtons[i].transform.DOKill();
			}

			if (m_ContinueBtn != null)
			{
				m_ContinueBtn.OnClick -= HandleContinueBtnOnClick;
			}

			m_GameView.OnClickCurrentWord -= HandleOnClickCurrentWord;

			m_GameView = null;

			m_Data = null;
			m_WordButtons = null;

			OnMatchFound = null;
			OnMatchNotFound = null;
			OnGameComplete = null;

			base.DisposeSelf();
		}

		public void StartGame()
		{
			// The order of rounds is randomised once per StartGame; later rounds then walk the
			// list in that order.
			m_Data.ShuffleList();
			ResetGame();
		}

		public void ResetGame()
		{
			m_GameView.CurrentWord = null;

			// After a played round, the old bubbles are hidden first, and the end of their hide
			// sequence starts the next round. Without a continue button, the first round's bubbles
			// appear straight away; with one, nothing happens until it is clicked.
			if (m_CurrentWordIndex > -1)
			{
				HideWordButtons();
			}
			else if (m_ContinueBtn == null)
			{
				ShowWordButtons();
			}
		}

		private void ShowContinueButton()
		{
			if (m_ContinueBtn == null)
				return;

			m_ContinueBtn.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
		}

		protected void HideContinueButton()
		{
			if (m_ContinueBtn == null)
				return;

			m_ContinueBtn.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
		}

		private void HandleContinueBtnOnClick(object sender, System.EventArgs e)
		{
			ShowWordButtons();
		}

		private void HandleOnClickCurrentWord(object sender, System.EventArgs e)
		{
			if (m_GameView == null || m_GameView.CurrentWord == null)
			{
				return;
			}

			m_CurrentWordAudio = m_AudioController.PlayWord(m_GameView.CurrentWord.Audio);
		}

		private void SetContinueBtnEnabled(bool enabled)
		{
			if (m_ContinueBtn == null)
				return;

			m_ContinueBtn.enabled = enabled;

			if (enabled)
			{
				ShowContinueButton();
			}
			else
			{
				HideContinueButton();
			}
		}

		private void HideWordButtons()
		{
			SetWordButtonsEnabled(false);

			m_HideButtonSequence = DOTween.Sequence();

			for (int i = 0; i < m_WordButtons.Count; i++)
			{
				m_WordButtons[i].Reset();

				// Only bubbles that are still visible make the pop sound, but every button still
				// gets a hide tween.
				if (!m_WordButtons[i].IsHidden)
				{
					m_HideButtonSequence.InsertCallback(i * 0.1f, () =>
					{
						m_AudioController.PlaySoundEffect("bubble_pop", 1);
					});
				}

				m_HideButtonSequence.Insert(i * 0.1f, m_WordButtons[i].Hide(0.4f));
			}

			// The hide sequence is padded to last at least the hide delay: if the tweens span 0.7s
			// and the delay is 2, then 1.3s is appended, and a shorter delay adds nothing.
			var end = m_HideWordButtonsDelay - m_HideButtonSequence.Duration();

			if (end > 0)
			{
				m_HideButtonSequence.AppendInterval(end);
			}

			if (m_ContinueBtn == null)
			{
				m_HideButtonSequence.OnComplete(ShowWordButtons);
			}
			else
			{
				m_HideButtonSequence.OnComplete(() =>
				{
					SetContinueBtnEnabled(true);
				});
			}
		}

		private void ShowWordButtons()
		{
			SetContinueBtnEnabled(false);

			// Mathf.Repeat wraps the index, so with 5 pairs index 4 goes back to 0 and the rounds
			// cycle.
			m_CurrentWordIndex = (int)Mathf.Repeat((m_CurrentWordIndex + 1), m_Data.Count);

			m_WordsLeft = m_WordButtons.Count;

			var currentWord = m_Data[m_CurrentWordIndex];

			// The loop below indexes this list by button, so the match plus the wrong words must
			// number at least as many as the buttons.
			var wordList = new List<AudioWord>(m_WordButtons.Count);
			wordList.Add(currentWord.Match);
			wordList.AddRange(currentWord.Wrong);

			wordList.ShuffleList();

			m_ShowButtonSequence = DOTween.Sequence().AppendInterval(m_ShowWordButtonsDelay);

			var random = Vector3.zero;
			var driftAmplitude = new Vector3(.5f, 1.5f, .5f);
			var driftFrequency = new Vector3(7, 7, 7);

			int i = 0;
			for (; i < m_WordButtons.Count; i++)
			{
				// The start marker is converted into each button's parent space, so every bubble
				// flies out from the same point.
				var start = m_WordButtons[i].transform.parent.InverseTransformPoint(m_WordStartPosition.position);

				m_WordButtons[i].Word = wordList[i];
				// Buttons appear 0.3s apart after the show delay, each with a larger accumulated
				// random vector.
				m_ShowButtonSequence.Insert(i * 0.3f + m_ShowWordButtonsDelay, m_WordButtons[i].Show(start, driftAmplitude, driftFrequency, random));

				random.x += UnityEngine.Random.Range(.5f, 2.5f);
				random.y += UnityEngine.Random.Range(.5f, 2.5f);
				random.z += UnityEngine.Random.Range(.5f, 2.5f);
			}

			// The target is set and input is enabled 1s after the last button's slot; with 3
			// buttons and no delay, that is at 3*0.3+1 = 1.9s.
			m_ShowButtonSequence.InsertCallback(i * 0.3f + 1f + m_ShowWordButtonsDelay, () =>
			{
				SetTargetWord(currentWord);
				SetWordButtonsEnabled(true);
			});

			OnShowWordButtons.NotifyEvent(this);
		}

		private void SetTargetWord(AudioWordPair _currentWord)
		{
			m_GameView.CurrentWord = _currentWord.Target;
			m_CurrentWordAudio = m_AudioController.PlayWord(_currentWord.Target.Audio);
		}

		private void HandleWordButtonOnClick(object _sender, System.EventArgs _e)
		{
			SetWordButtonsEnabled(false);

			StopCurrentWord();
			StopTargetWord();

			var button = (WordButton)_sender;

			// Follow-up audio waits for the clicked word's clip length plus 0.3s.
			var delay = button.Word.Audio.length + 0.3f;

			m_ButtonClickSequence = DOTween.Sequence();
			m_ButtonClickSequence.AppendCallback(() =>
			{
				m_CurrentWordAudio = m_AudioController.PlayWord(button.Word.Audio);
			});

			// Before a target word is set, only the clicked word is played and no match is judged.
			if (m_GameView.CurrentWord == null)
			{
				return;
			}

			m_ButtonClickSequence.InsertCallback(delay, () =>
			{
				m_TargetWordAudio = m_AudioController.PlayWord(m_Data[m_CurrentWordIndex].Target.Audio);
			});

			m_ButtonClickSequence.InsertCallback(delay, m_GameView.RemindUser);

			// Any word that is not in Wrong counts as the match, and the next round starts 1.3s
			// after the target replays.
			if (m_Data[m_CurrentWordIndex].Wrong.IndexOf(button.Word) == -1)
			{
				m_ButtonClickSequence.InsertCallback(delay + 1.3f, ResetGame);
				OnMatchFound.NotifyEvent(this);
			}
			else
			{
				// A wrong bubble whose click count has reached 3 is popped.
				if (button.Clicks == 3)
				{
					button.Hide(0.4f);
					--m_WordsLeft;
					m_AudioController.PlaySoundEffect("bubble_pop", 1);
				}

				// Buttons are re-enabled only after the target replays, so input stays locked
				// during the feedback.
				m_ButtonClickSequence.InsertCallback(delay + 0.4f, () =>
				{
					SetWordButtonsEnabled(true);
				});

				OnMatchNotFound.NotifyEvent(this);
			}
		}

		private void SetWordButtonsEnabled(bool _value)
		{
			for (int i = 0; i < m_WordButtons.Count; i++)
			{
				m_WordButtons[i].enabled = _value;
			}
		}

		private void StopCurrentWord()
		{
			if (m_CurrentWordAudio != null)
			{
				m_CurrentWordAudio.Stop();
			}
		}

		private void StopTargetWord()
		{
			if (m_TargetWordAudio != null)
			{
				m_TargetWordAudio.Stop();
			}
		}
	}
}
