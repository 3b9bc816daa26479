/*
 * Base class for interactive controls that show one state GameObject at a time. Setting IsEnabled
 * calls RefreshState, which a subclass overrides to pick a state and pass it to ShowState.
 */
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.Events;
using UnityEngine;
using Altetia.Interaction;
using Altetia.Audio;

namespace Altetia.UIControl
{
	public class AbstractUIControl : InteractiveObject
	{
		private GameObject m_ActiveState;

		[SerializeField]
		private bool m_IsEnabled = true;
		public bool IsEnabled
		{
			get { return m_IsEnabled; }
			set { 
				m_IsEnabled = value;
				RefreshState();
			}
		}

		public AbstractUIControl ()
		{
		}

		protected virtual void RefreshState()
		{
		}

		/// <summary>
		/// Deactivates the state shown before unless it is the same object. A null state is ignored
		/// and the current state stays shown.
		/// </summary>
		protected void ShowState(GameObject state)
		{
			if ( state == null )
			{
				return;
			}
			if ( m_ActiveState != null && m_ActiveState != state ) 
			{
				m_ActiveState.SetActive( false );
			}
			m_ActiveState = state;

			m_ActiveState.SetActive( true );
		}

		protected void HideState(GameObject state)
		{
			if ( state == null )
			{
				return;
			}
			state.SetActive( false );
		}
	}
}
