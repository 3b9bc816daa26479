using Altetia.Core;
using System;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
	/// <summary>
	/// The game side of a card or button that shows a word: holds its word and state,
	/// passes them on to its IMatchable, and tells when it is selected.
	/// </summary>
	public class MatchableObject : KMonoBehaviour
	{
		#region Events

		public event EventHandler OnSelect;

		#endregion

		#region Private Variables

		private IMatchable m_Matchable;
		private MatchableObjectState m_CurrentState;
		private AudioVisualWord m_Word;

		#endregion

		#region Properties

		/// <summary>
		/// Only an unflipped object can be selected.
		/// </summary>
		public MatchableObjectState CurrentState
		{
			get { return m_CurrentState; }
			set
			{
				// Init must run before this setter, which passes the state on to the IMatchable.
				m_CurrentState = value;
				m_Matchable.SetCurrentState(m_CurrentState);
				// Any state other than Unflipped disables input on the IMatchable.
				m_Matchable.SetEnabled(m_CurrentState == MatchableObjectState.Unflipped);
			}
		}

		public AudioVisualWord Word
		{
			get { return m_Word; }
			set
			{
				m_Word = value;
				// Needs Init first, as the state setter does.
				m_Matchable.SetWord(m_Word);
			}
		}

		#endregion

		#region Public Methods

		public void Init(IMatchable _matchable)
		{
			m_Matchable = _matchable;
		}

		public void Select()
		{
			EventUtil.NotifyEvent(OnSelect, this);
		}

		#endregion

		protected override void DisposeSelf()
		{
			OnSelect = null;
			m_Matchable = null;
			base.DisposeSelf();
		}
	}
}
