/*
 * Runs the rounds of an Object Rhyme game over the rhymable objects of all given groups. The
 * constructor flattens the groups, gives each object its pair by key, and subscribes to object,
 * button and word clicks. StartGame shuffles the objects and shows the get-word button. Each press
 * then picks the next object in cyclic order as the target, hides the button and says the target's
 * First word. Tapping the target raises OnMatchFound and schedules the button's return; tapping
 * another object raises OnMatchNotFound; taps with no target only say the word and play an explore
 * animation.
 */
using Altetia.Core;
using Altetia.Util;
using DG.Tweening;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
	/// <summary>
	/// The rules of an Object Rhyme game. Each rhymable object gets the pair whose Second word is its
	/// own (by its data key). A tap on the get-word button picks the next target object, shows and says
	/// the First word of its pair; the child then taps the object that rhymes with it.
	/// </summary>
	public class ObjectRhymeGameController : KAbstractDisposable
	{
		#region Events

		public event EventHandler OnMatchFound;
		public event EventHandler OnMatchNotFound;

		#endregion

		#region Variables

		/// <summary>
		/// Seconds from a found target to the get-word button showing again.
		/// </summary>
		private const float NEXT_WORD_DELAY = 2f;

		protected ObjectRhymeAudioController m_AudioController;
		protected RhymableObject m_CurrentTargetObject;
		protected bool m_FirstPlay = true;
		protected readonly List<uint> m_DelayedCalls = new List<uint>();

		private ObjectRhymeView m_GameView;
		private Simple3DButton m_GetWordButton;
		/// <summary>
		/// Captured at construction; hiding shrinks the button to zero, and showing tweens it back
		/// to this scale.
		/// </summary>
		private Vector3 m_GetWordButtonStartScale;
		private List<RhymableObject> m_RhymableObjects = new List<RhymableObject>();
		/// <summary>
		/// Starts at -1 so the first pick lands on index 0.
		/// </summary>
		private int m_TargetIndex = -1;

		#endregion

		public ObjectRhymeGameController(ObjectRhymeView _view, Simple3DButton _getWordButton, List<ObjectRhymeGroup> _objectRhymeGroups, RhymingPairLibrary _data, ObjectRhymeAudioController _audioController)
		{
			m_GameView = _view;
			m_GetWordButton = _getWordButton;
			m_AudioController = _audioController;

			_objectRhymeGroups.ForEach(group => m_RhymableObjects.AddRange(group.RhymableObjects));
			m_RhymableObjects.ForEach(rhymable =>
			{
				// Takes the first pair whose Second key equals the object's DataKey; if several
				// match, the earliest in the library wins.
				rhymable.Data = _data.Data.Find(pair => pair.Second.Key == rhymable.DataKey);
				rhymable.OnClick += HandleRhymableObjectOnClick;
			});

			m_GetWordButtonStartScale = m_GetWordButton.transform.localScale;
			m_GetWordButton.OnClick += HandleGetWordButtonOnClick;
			m_GameView.OnClickCurrentWord += HandleViewOnClickCurrentWord;
		}

		protected override void DisposeSelf()
		{
			m_DelayedCalls.ForEach(UpdateUtil.CancelCall);
			m_DelayedCalls.Clear();

			m_RhymableObjects.ForEach(rhymable => rhymable.OnClick -= HandleRhymableObjectOnClick);
			m_RhymableObjects = null;

			m_GetWordButton.OnClick -= HandleGetWordButtonOnClick;
			m_GetWordButton.transform.DOKill();
			m_GetWordButton = null;

			m_GameView.OnClickCurrentWord -= HandleViewOnClickCurrentWord;
			m_GameView = null;

			m_CurrentTargetObject = null;
			m_AudioController = null;
			OnMatchFound = null;
			OnMatchNotFound = null;

			base.DisposeSelf();
		}

		#region Public Methods

		public void StartGame()
		{
			// Shuffled once per game; the cyclic index then walks this fixed order.
			m_RhymableObjects.ShuffleList();
			ShowGetWordButton();
		}

		#endregion

		#region Protected Methods

		protected virtual void HandleGetWordButtonOnClick(object _sender, EventArgs _e)
		{
			GetTargetObject();
			HideGetWordButton();
			SayCurrentWord();
		}

		/// <summary>
		/// Takes the next object, in the shuffled order, as the target and shows its word.
		/// </summary>
		protected void GetTargetObject()
		{
			// Wraps through the shuffled list: with 3 objects the index goes -1 to 0, 1, 2, then 0
			// again, so targets repeat only after every object has had a turn. Needs at least one
			// object, because % 0 throws DivideByZeroException.
			m_TargetIndex = (m_TargetIndex + 1) % m_RhymableObjects.Count;
			m_CurrentTargetObject = m_RhymableObjects[m_TargetIndex];
			m_GameView.CurrentWord = m_CurrentTargetObject.Data;
		}

		protected void HideGetWordButton()
		{
			// Disabled before the shrink tween so a second press cannot pick another target
			// mid-round.
			m_GetWordButton.Enabled = false;
			m_GetWordButton.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
		}

		protected void SayCurrentWord()
		{
			m_AudioController.PlayWord(m_CurrentTargetObject.Data.First.Audio);
		}

		#endregion

		#region Private Methods

		private void ShowGetWordButton()
		{
			m_GetWordButton.Enabled = true;
			m_GetWordButton.transform.DOScale(m_GetWordButtonStartScale, 0.4f).SetEase(Ease.OutBack);
		}

		private void ShowNextWord()
		{
			m_GameView.CurrentWord = null;
			ShowGetWordButton();
		}

		#endregion

		#region Listeners

		private void HandleViewOnClickCurrentWord(object _sender, EventArgs _e)
		{
			// Between rounds there is no target, so tapping the word does nothing.
			if (m_CurrentTargetObject != null)
			{
				SayCurrentWord();
			}
		}

		private void HandleRhymableObjectOnClick(object _sender, EventArgs _e)
		{
			var rhymable = (RhymableObject)_sender;
			// Every tap says the tapped object's own word (its pair's Second), whatever the
			// outcome.
			m_AudioController.PlayWord(rhymable.Data.Second.Audio);

			if (m_CurrentTargetObject == null)
			{
				rhymable.PlayExploreAnimation();
			}
			else if (rhymable != m_CurrentTargetObject)
			{
				rhymable.PlayNotFoundAnimation();
				m_GameView.RemindUser();
				EventUtil.NotifyEvent(OnMatchNotFound, this);
			}
			else
			{
				rhymable.PlayFoundAnimation();
				// Clearing the target makes further taps during the delay count as exploring, not
				// as misses.
				m_CurrentTargetObject = null;
				EventUtil.NotifyEvent(OnMatchFound, this);
				// The id is kept so DisposeSelf can cancel the pending return of the button.
				m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(NEXT_WORD_DELAY, ShowNextWord));
			}
		}

		#endregion
	}
}
