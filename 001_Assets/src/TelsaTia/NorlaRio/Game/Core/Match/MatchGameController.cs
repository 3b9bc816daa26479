/*
 * Runs the match rounds over a list of MatchableObject. ResetGame deals shuffled words from
 * RhymingPairLibrary. Each selection event flips an object and plays its word through the audio
 * controller, and every second selection checks for a pair. While two objects are showing, the
 * rest are locked; a timed call from UpdateUtil then unlocks them, flipping the two back after a
 * miss. OnMatchFound, OnMatchNotFound and OnGameComplete tell listeners of each outcome.
 */
using Altetia.Core;
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using TelsaTia.NorlaRio.Util;
using System;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
	/// <summary>
	/// The rules of a Match game: each round deals the words of a set of rhyming pairs onto the
	/// matchable objects; the child selects two, and the two words of one pair stay matched,
	/// any other two flip back. The round is complete when all are matched.
	/// </summary>
	public class MatchGameController : KAbstractDisposable
	{
		#region Events

		public event EventHandler OnMatchFound;
		public event EventHandler OnMatchNotFound;
		public event EventHandler OnGameComplete;

		#endregion

		#region Private Variables

		/// <summary>
		/// Seconds the two selected objects stay flipped before the next try.
		/// </summary>
		private const float NEXT_TRY_DELAY = 1.5f;

		private RhymingPairLibrary m_Data;
		private List<MatchableObject> m_MatchableObjects;
		private MatchAudioController m_AudioController;

		private List<RhymingPair> m_CurrentPairs;
		private MatchableObject m_FirstSelection;
		private MatchableObject m_SecondSelection;

		/// <summary>
		/// Ids of pending next-try calls. They are cancelled on reset and dispose so that an old
		/// call does not act on a new round or a torn-down controller.
		/// </summary>
		private readonly List<uint> m_DelayedCalls = new List<uint>();

		#endregion

		public MatchGameController(MatchView _view, RhymingPairLibrary _data, List<MatchableObject> _matchableObjects, MatchAudioController _audioController)
		{
			m_Data = _data;
			m_MatchableObjects = _matchableObjects;
			m_AudioController = _audioController;

			// The subscription lasts for the controller's lifetime; DisposeSelf removes it from
			// each object.
			m_MatchableObjects.ForEach(matchable => matchable.OnSelect += HandleMatchButtonOnClick);
		}

		protected override void DisposeSelf()
		{
			ClearDelayedCalls();

			m_MatchableObjects.ForEach(matchable => matchable.OnSelect -= HandleMatchButtonOnClick);
			m_MatchableObjects = null;
			m_Data = null;
			m_AudioController = null;

			OnMatchFound = null;
			OnMatchNotFound = null;
			OnGameComplete = null;

			base.DisposeSelf();
		}

		#region Public Methods

		public void StartGame()
		{
			ResetGame();
		}

		public virtual void ResetGame()
		{
			ClearDelayedCalls();
			m_FirstSelection = null;
			m_SecondSelection = null;

			// Asks for half as many pairs as there are objects: six objects take three pairs,
			// whose six words are shuffled and dealt one per object.
			m_CurrentPairs = m_Data.GetSet(m_MatchableObjects.Count / 2);

			var words = new List<AudioVisualWord>();
			m_CurrentPairs.ForEach(pair =>
			{
				words.Add(pair.First);
				words.Add(pair.Second);
			});
			words.ShuffleList();

			for (int i = 0; i < m_MatchableObjects.Count; i++)
			{
				m_MatchableObjects[i].Word = words[i];
				// Unflipped is the only state MatchableObject leaves enabled, so every object can
				// be selected at the start of a round.
				m_MatchableObjects[i].CurrentState = MatchableObjectState.Unflipped;
			}
		}

		#endregion

		#region Protected Methods

		protected virtual void HandleMatchButtonOnClick(object _sender, EventArgs _e)
		{
			var selected = (MatchableObject)_sender;
			m_AudioController.PlayWord(selected.Word.Audio);
			selected.CurrentState = MatchableObjectState.Flipped;

			// The first selection only waits; the check runs on the second.
			if (m_FirstSelection == null)
			{
				m_FirstSelection = selected;
				return;
			}

			m_SecondSelection = selected;
			// Locks every object still face down so that no third one can be selected while two
			// are showing.
			SetUnflippedState(MatchableObjectState.UnflippedLocked);

			if (!IsPair(m_FirstSelection.Word, m_SecondSelection.Word))
			{
				EventUtil.NotifyEvent(OnMatchNotFound, this);
				m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(NEXT_TRY_DELAY, () => StartNextTry(true)));
				return;
			}

			m_FirstSelection.CurrentState = MatchableObjectState.Matched;
			m_SecondSelection.CurrentState = MatchableObjectState.Matched;

			// On the last pair no next try is scheduled; the round ends here.
			if (m_MatchableObjects.TrueForAll(matchable => matchable.CurrentState == MatchableObjectState.Matched))
			{
				EventUtil.NotifyEvent(OnGameComplete, this);
			}
			else
			{
				EventUtil.NotifyEvent(OnMatchFound, this);
				m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(NEXT_TRY_DELAY, () => StartNextTry(false)));
			}
		}

		/// <summary>
		/// Lets the child select again; flips the two selected objects back after a wrong try.
		/// </summary>
		protected virtual void StartNextTry(bool _flipCards)
		{
			if (_flipCards)
			{
				// Only a miss flips the two back; a found pair stays Matched.
				m_FirstSelection.CurrentState = MatchableObjectState.Unflipped;
				m_SecondSelection.CurrentState = MatchableObjectState.Unflipped;
			}

			m_FirstSelection = null;
			m_SecondSelection = null;
			SetUnflippedState(MatchableObjectState.Unflipped);
		}

		#endregion

		#region Private Methods

		private bool IsPair(AudioVisualWord _first, AudioVisualWord _second)
		{
			// Order does not matter: either word of a pair may be selected first.
			return m_CurrentPairs.Exists(pair => (pair.First == _first && pair.Second == _second) || (pair.First == _second && pair.Second == _first));
		}

		/// <summary>
		/// Locks or unlocks the objects not yet flipped.
		/// </summary>
		private void SetUnflippedState(MatchableObjectState _state)
		{
			m_MatchableObjects.ForEach(matchable =>
			{
				// Flipped and Matched objects are left as they are.
				if (matchable.CurrentState == MatchableObjectState.Unflipped || matchable.CurrentState == MatchableObjectState.UnflippedLocked)
				{
					matchable.CurrentState = _state;
				}
			});
		}

		private void ClearDelayedCalls()
		{
			m_DelayedCalls.ForEach(UpdateUtil.CancelCall);
			m_DelayedCalls.Clear();
		}

		#endregion
	}
}
