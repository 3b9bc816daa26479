using System;
using Altetia.Core;
using Altetia.Events;
using UnityEngine;

namespace Altetia.UI
{
	/// <summary>
	/// Holds at most one active UI. Show either plays the active UI out first, or, when it has
	/// ShouldWaitForNextUIToLoad, builds the new UI once the old one raises
	/// OnAllowNextUIPlayInStart.
	/// </summary>
	public class UILayer : KMonoBehaviour 
	{
		protected string m_Id;
		protected float m_ZValue;
		protected AbstractUI m_ActiveUI;
		protected AbstractUI m_PreviousUI;
		protected AbstractUI m_PendingUI;
		protected bool m_activePlayOutComplete;
		protected bool m_shouldWaitForPendingUIToLoad;

		public UILayer () : base ()
		{
		}

		public static UILayer Create(string id, float zValue)
		{
			GameObject go = new GameObject ();
			go.name = "[UI Layer] - " + id;
			UILayer layer = go.AddComponent<UILayer> ();
			layer.m_Id = id;
			layer.m_ZValue = zValue;
			layer.Init ();
			return layer;
		}

		public float Depth
		{
			get
			{
				return transform.localPosition.z;
			}
		}

		private System.Type m_ActiveType;
		private System.Type m_PendingType;

		public string PendingKey { get; set; }

		public AbstractUI PendingUI
		{
			get { return m_PendingUI; }
			private set
			{
				m_PendingUI = value;
			}
		}

		public AbstractUI ActiveUI
		{
			get { return m_ActiveUI; }
			private set
			{
				m_ActiveUI = value;
			}
		}

		public AbstractUI PreviousUI
		{
			get { return m_PreviousUI; }
			private set { m_PreviousUI = value; }
		}

		protected void Init()
		{
			Vector3 pos = transform.localPosition;
			pos.z = m_ZValue;
			transform.localPosition = pos;
		}

		public void Show(AbstractUI _pendingUI, bool forceShow = false)
		{
			// set up pending type in case we use this method to clear view
			m_PendingType = _pendingUI == null ? null : _pendingUI.GetType();

			// if it is the same type, we don't need to do anything
			if (!forceShow && m_ActiveType == m_PendingType)
			{
				if (m_PendingType != null)
				{
					Debug.LogWarning("Can't show Pending Type " + m_PendingType + " because m_ActiveType is the same and forceShow is false");
					UnityEngine.Object.Destroy(_pendingUI.gameObject);
				}
				return;
			}

			// setup the pending UI
			m_PendingUI = _pendingUI;
			// reset the variables
			m_shouldWaitForPendingUIToLoad = false;

			if (m_PendingUI != null)
			{
				// setup pending options
				m_PendingUI.CurrentLayer = m_Id;
				Debug.LogWarning("SHOWING " + _pendingUI + " on layer " + m_Id);
			}
			else
			{
				// not active UI, so we are done
				m_activePlayOutComplete = true;
				Debug.LogWarning("CLEARING LAYER " + m_Id);
			}

			// check other statuses
			if (m_ActiveUI != null)
			{
				// if we need it to wait, the active UI plays out and lets the pending UI play in when it allows it
				if (m_ActiveUI.ShouldWaitForNextUIToLoad)
				{
					m_shouldWaitForPendingUIToLoad = true;
					// In wait mode the active UI is not played out here; CheckPendingStatus moves
					// it to PreviousUI.
					CheckPendingStatus();
				}
				else
				{
					// otherwise play out active UI and wait for that notification
					m_activePlayOutComplete = false;
					m_ActiveUI.OnPlayOutComplete += HandleOnActivePlayOutComplete;
					m_ActiveUI.PlayOut();
				}
			}
			else
			{
				m_activePlayOutComplete = true;
				CheckPendingStatus();
			}
		}

		protected void HandleOnActivePlayOutComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayOutComplete -= HandleOnActivePlayOutComplete;

			m_activePlayOutComplete = true;
			CheckPendingStatus();
		}

		protected void HandleOnPreviousPlayOutComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayOutComplete -= HandleOnPreviousPlayOutComplete;

			DestroyPreviousUI();
		}

		protected void HandleOnAllowNextUIPlayInStart(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnAllowNextUIPlayInStart -= HandleOnAllowNextUIPlayInStart;

			ConstructActiveUI();
		}

		protected void CheckPendingStatus()
		{
			if (m_shouldWaitForPendingUIToLoad)
			{
				// m_ActiveUI is non-null here, because the wait flag is only set in Show when an
				// active UI exists.
				m_PreviousUI = m_ActiveUI;
				m_PreviousUI.OnPlayOutComplete += HandleOnPreviousPlayOutComplete;
				m_PreviousUI.OnAllowNextUIPlayInStart += HandleOnAllowNextUIPlayInStart;
				m_PreviousUI.PlayOut();
			}
			else if (m_activePlayOutComplete)
			{
				ConstructActiveUI();
			}
		}

		protected void ConstructActiveUI()
		{
			if (m_PendingUI != null)
			{
				// set the parent
				m_PendingUI.transform.parent = transform;
				// listen for when play in is complete
				m_PendingUI.OnPlayInComplete += HandleOnActivePlayInComplete;
				// force the element to go forwards in z
				Vector3 pos = m_PendingUI.transform.localPosition;
				// The layer's own z sets the depth, so every child sits at local z 0.
				pos.z = 0;
				m_PendingUI.transform.localPosition = pos;
				// show it
				m_PendingUI.gameObject.SetActive(true);

				// listen for when it is ready to start
				m_PendingUI.OnStart += HandleOnPendingUIStart;
			}
			else
			{
				DestroyActiveUI();
				m_PendingUI = null;
			}
		}

		private void HandleOnPendingUIStart(object _sender, UIEventArgs _e)
		{
			// remove the previous listener
			_e.UIElement.OnStart -= HandleOnPendingUIStart;

			// check to be sure it is still the view we want
			if (_e.UIElement != m_PendingUI)
			{
				Debug.LogError("View was cleared before it was ready to start! Make sure this check makes sense (Sam)");
				// destroy it
				_e.UIElement.Dispose();
				return;
			}

			// destroy the current UI
			if (!m_shouldWaitForPendingUIToLoad)
			{
				DestroyActiveUI();
			}

			// assign new active UI
			m_ActiveUI = m_PendingUI;
			m_ActiveType = m_PendingType;

			// listen for disposing and request to
			m_ActiveUI.OnRequestClear += HandleActiveUIOnRequestClear;
			m_ActiveUI.OnDisposing += HandleActiveUIOnDisposing;

			// play the view in!
			m_ActiveUI.PlayIn();
		}

		private void DestroyActiveUI()
		{
			if (m_ActiveUI != null)
			{
				m_ActiveUI.Dispose();
				m_ActiveUI = null;
				m_ActiveType = null;
				// Clearing PendingKey lets UILoader.Load request the same asset key again.
				PendingKey = null;
			}
		}

		private void DestroyPreviousUI()
		{
			if (m_PreviousUI != null)
			{
				m_PreviousUI.Dispose();
				m_PreviousUI = null;
			}
		}

		protected void HandleOnActivePlayInComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayInComplete -= HandleOnActivePlayInComplete;

			_e.UIElement.Init ();
		}

		protected void HandleActiveUIOnRequestClear(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnRequestClear -= HandleActiveUIOnRequestClear;

			// clear the UI
			Show(null);
		}

		protected void HandleActiveUIOnDisposing(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnDisposing -= HandleActiveUIOnDisposing;

			// Acts only when the disposed UI matches the active type, so a later Show or load of
			// that type goes through.
			if (_e.UIElement.GetType() == m_ActiveType)
			{
				m_ActiveType = null;
				PendingKey = null;
			}
		}

		#region Disposal

		protected override void DisposeSelf ()
		{
			// make sure everything is disposed so we don't have any live UI
			if (m_ActiveUI != null)
			{
				m_ActiveUI.Dispose ();
				m_ActiveUI = null;
				m_ActiveType = null;
				PendingKey = null;
			}

			if (m_PreviousUI != null)
			{
				m_PreviousUI.Dispose ();
				m_PreviousUI = null;
			}

			if (m_PendingUI != null)
			{
				m_PendingUI.Dispose ();
				m_PendingUI = null;
			}

			base.DisposeSelf ();
		}
		#endregion
	}
}
