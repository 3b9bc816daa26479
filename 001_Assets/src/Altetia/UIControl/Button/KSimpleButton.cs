/*
 * Button that shows one of five state objects, chosen from its selected, enabled and pressed
 * flags. Awake hides every state, shows the one that matches the current flags and subscribes to
 * the press events. Each of those events only chooses the state again, and disposal unsubscribes
 * them.
 */
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.Events;
using Altetia.Interaction;
using UnityEngine;

namespace Altetia.UIControl.Button
{
	public class KSimpleButton : AbstractUIControl
	{
		[SerializeField]
		private bool m_IsSelected;
		public virtual bool IsSelected
		{
			get { return m_IsSelected; }
			set 
			{ 
				m_IsSelected = value;
				RefreshState();
			}
		}

		[SerializeField]
		public GameObject UpState;
		
		[SerializeField]
		public GameObject DownState;
		
		[SerializeField]
		public GameObject SelectedState;
		
		[SerializeField]
		public GameObject DisabledState;
		
		[SerializeField]
		public GameObject SelectedDisabledState;


		public KSimpleButton ()
		{
		}

		public override void Awake ()
		{
			base.Awake ();

			SetInitialState();
			addInteractionListeners();
		}

		/// <summary>
		/// Hiding all five states first switches off any left active in the scene, because
		/// ShowState only deactivates the state it showed itself.
		/// </summary>
		private void SetInitialState()
		{
			HideState( UpState );
			HideState( DownState );
			HideState( SelectedState );
			HideState( DisabledState );
			HideState( SelectedDisabledState );

			RefreshState();
		}

		private void addInteractionListeners()
		{
			OnDown += HandleOnDown;
			OnUp += HandleOnUp;
			OnUpOutside += HandleOnUpOutside;
		}

		private void removeInteractionListeners()
		{
			OnDown -= HandleOnDown;
			OnUp -= HandleOnUp;
			OnUpOutside -= HandleOnUpOutside;
		}

		/// <summary>
		/// Selection wins over pressing: a selected button shows SelectedState or
		/// SelectedDisabledState whatever m_IsDown holds. For example, selected and disabled gives
		/// SelectedDisabledState. m_IsDown comes from the base class and is only read here.
		/// </summary>
		protected override void RefreshState()
		{
			if ( m_IsSelected )
			{
				if ( IsEnabled )
				{
					ShowState( SelectedState );
				}
				else
				{
					ShowState( SelectedDisabledState );
				}
			}
			else if ( IsEnabled )
			{
				if ( m_IsDown )
				{
					ShowState ( DownState );
				}
				else
				{
					ShowState ( UpState );
				}
			}
			else
			{
				ShowState ( DisabledState );
			}
		}

		private void HandleOnDown(object sender, InteractionEventArgs _state)
		{
			RefreshState();
		}
		
		private void HandleOnUp(object sender, InteractionEventArgs _state)
		{
			RefreshState();
		}
		
		private void HandleOnUpOutside(object sender, InteractionEventArgs _state)
		{
			RefreshState();
		}
		
		#region Disposal

		protected override void DisposeSelf ()
		{
			removeInteractionListeners ();
			base.DisposeSelf ();
		}
		#endregion
	}
}
