/*
 * Base class for a view that a UILayer shows. A UILoader gives it its data and default layer, and
 * the layer subscribes to its events. The view reports its lifecycle by raising those events.
 * PlayIn and PlayOut finish at once here, so a subclass that animates overrides them and calls the
 * Dispatch methods itself. ClearSelf asks the owning layer to clear the view, and a request made
 * before Start is held until Start has run.
 */
using System;
using Altetia.Core;
using Altetia.Events;
using UnityEngine;

namespace Altetia.UI
{
	public abstract class AbstractUI : KMonoBehaviour
	{
		protected object m_UIData;
		private string m_DefaultLayer;
		private string m_CurrentLayer;

		public event EventHandler<UIEventArgs> OnPlayInStart;
		public event EventHandler<UIEventArgs> OnPlayInComplete;
		public event EventHandler<UIEventArgs> OnPlayOutStart;
		public event EventHandler<UIEventArgs> OnAllowNextUIPlayInStart;
		public event EventHandler<UIEventArgs> OnPlayOutComplete;
		public event EventHandler<UIEventArgs> OnStart;

		public event EventHandler<UIEventArgs> OnRequestClear;
		internal event EventHandler<UIEventArgs> OnDisposing;

		/// <summary>
		/// UILayer reads this from the active view when a new view is shown. When true, the active
		/// view stays until it raises OnAllowNextUIPlayInStart. When false, the layer waits for its
		/// OnPlayOutComplete before building the next view.
		/// </summary>
		public bool ShouldWaitForNextUIToLoad { get; set; }
		public string DefaultLayer
		{
			get { return m_DefaultLayer; }
			private set
			{
				m_DefaultLayer = value;
			}
		}
		public virtual string CurrentLayer
		{
			get { return m_CurrentLayer; }
			internal set
			{
				m_CurrentLayer = value;
			}
		}

		private bool m_PendingClear = false;
		public bool IsStarted { get; private set; }

		/// <summary>
		/// OnStart is raised before IsStarted is set, so the layer can make this the active view
		/// and play it in. A clear held from before Start runs only after that, once the layer is
		/// listening to OnRequestClear.
		/// </summary>
		public override void Start()
		{
			base.Start();
			DispatchOnStart();
			IsStarted = true;
			PostStart();
		}

		private void PostStart()
		{
			if (m_PendingClear)
			{
				m_PendingClear = false;
				ClearSelf();
			}
		}

		public virtual void InitData(object _data)
		{
			m_UIData = _data;
		}

		internal void InitDefaultLayer()
		{
			UILayerAttribute attribute = (UILayerAttribute)Attribute.GetCustomAttribute(GetType(), typeof(UILayerAttribute));
			if (attribute == null)
			{
				throw new Exception("Class " + this + " does not have a UILayerAttribute set.");
			}
			DefaultLayer = attribute.LayerName;
		}

		#region Show and hide

		public virtual void PlayIn()
		{
			DispatchPlayInStart();
			PlayInComplete();
		}

		public virtual void PlayInComplete()
		{
			DispatchPlayInComplete();
		}

		// Override this method
		public virtual void Init()
		{
		}

		public virtual void PlayOut()
		{
			DispatchPlayOutStart();
			PlayOutComplete();
		}

		public virtual void PlayOutComplete()
		{
			DispatchPlayOutComplete();
		}

		public void ClearSelf()
		{
			if (!IsStarted)
			{
				m_PendingClear = true;
				return;
			}
			EventUtil.NotifyEvent<UIEventArgs>(OnRequestClear, this, new UIEventArgs(this));
		}

		protected void DispatchPlayInStart()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnPlayInStart, this, new UIEventArgs(this));
		}

		protected void DispatchPlayInComplete()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnPlayInComplete, this, new UIEventArgs(this));
		}

		protected void DispatchPlayOutStart()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnPlayOutStart, this, new UIEventArgs(this));
		}

		/// <summary>
		/// With ShouldWaitForNextUIToLoad set, the layer builds the next view only when this is
		/// raised, and the default PlayOut does not raise it.
		/// </summary>
		protected void DispatchAllowNextUIPlayInStart()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnAllowNextUIPlayInStart, this, new UIEventArgs(this));
		}

		protected void DispatchPlayOutComplete()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnPlayOutComplete, this, new UIEventArgs(this));
		}

		protected void DispatchOnStart()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnStart, this, new UIEventArgs(this));
		}
		#endregion

		#region Disposal

		/// <summary>
		/// OnDisposing is raised before the handlers are cleared, so the layer and the loader can
		/// still release this view.
		/// </summary>
		protected override void DisposeSelf()
		{
			EventUtil.NotifyEvent<UIEventArgs>(OnDisposing, this, new UIEventArgs(this));
			OnDisposing = null;
			m_UIData = null;
			OnPlayInStart = null;
			OnPlayInComplete = null;
			OnPlayOutStart = null;
			OnAllowNextUIPlayInStart = null;
			OnPlayOutComplete = null;
			OnStart = null;
			OnRequestClear = null;
			base.DisposeSelf();
		}
		#endregion
	}
}
