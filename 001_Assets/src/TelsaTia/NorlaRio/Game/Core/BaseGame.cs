using Altetia.AssetManagement;
using Altetia.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
	/// <summary>
	/// The root of a game prefab placed on a tracked page. Init loads the game's required assets,
	/// then the game starts in InternalLoadComplete; Deinit plays it out before it is disposed.
	/// </summary>
	public abstract class BaseGame : KMonoBehaviour
	{
		#region Events

		public event EventHandler OnLoadComplete;
		public event EventHandler OnDeinitComplete;

		#endregion

		#region Inspector Variables

		/// <summary>
		/// Where the camera sits in the locked view mode.
		/// </summary>
		[SerializeField]
		private Transform m_CameraLockTransform;

		/// <summary>
		/// The game's bounds in its own space, at zoom 1.
		/// </summary>
		[SerializeField]
		private Bounds m_Bounds;

		#endregion

		#region Private Variables

		/// <summary>
		/// Zoom is clamped to this range; e.g. setting 3 gives 2, and setting 0.2 gives 0.5.
		/// </summary>
		private const float MIN_ZOOM = 0.5f;
		private const float MAX_ZOOM = 2f;

		private AssetLoader m_AssetLoader;
		private float m_Zoom = 1f;
		private float m_RotationY;

		#endregion

		#region Properties

		public Transform CameraLockTransform
		{
			get { return m_CameraLockTransform; }
		}

		/// <summary>
		/// The scale of the game on the page.
		/// </summary>
		public float Zoom
		{
			get { return m_Zoom; }
			set
			{
				m_Zoom = Mathf.Clamp(value, MIN_ZOOM, MAX_ZOOM);
				transform.localScale = Vector3.one * m_Zoom;
			}
		}

		/// <summary>
		/// The turn of the game about its vertical axis, in degrees.
		/// </summary>
		public float RotationY
		{
			get { return m_RotationY; }
			set
			{
				m_RotationY = value;
				transform.localRotation = Quaternion.Euler(0f, m_RotationY, 0f);
			}
		}

		/// <summary>
		/// The game's bounds in world space, as placed and zoomed.
		/// </summary>
		public Bounds GameBounds
		{
			// The size is scaled by lossyScale so parent scale counts too; e.g. a size of 2 at
			// zoom 1.5 under an unscaled parent gives 3.
			get { return new Bounds(transform.TransformPoint(m_Bounds.center), Vector3.Scale(m_Bounds.size, transform.lossyScale)); }
		}

		protected AssetLoader AssetLoader
		{
			get { return m_AssetLoader; }
		}

		/// <summary>
		/// The keys of the assets the game loads before it starts.
		/// </summary>
		protected abstract List<string> RequiredAssets { get; }

		#endregion

		#region Life Cycle

		public void Init()
		{
			// Each call makes a new loader; it is disposed only in DisposeSelf.
			m_AssetLoader = AssetManager.Instance.GetNewAssetsAsync(RequiredAssets);
			m_AssetLoader.OnLoadSuccess += HandleAssetLoaderOnLoadSuccess;
			m_AssetLoader.Load();
		}

		/// <summary>
		/// Completes at once; a game that plays out overrides this and calls DeinitComplete when
		/// done.
		/// </summary>
		public virtual void Deinit()
		{
			DeinitComplete();
		}

		protected override void DisposeSelf()
		{
			// Clears the listeners so the disposed game keeps no references to them.
			OnLoadComplete = null;
			OnDeinitComplete = null;
			Janitor.SafeDispose(m_AssetLoader);
			m_AssetLoader = null;
			base.DisposeSelf();
		}

		#endregion

		#region Protected Methods

		protected virtual void InternalLoadComplete(AssetLoader _assetLoader)
		{
		}

		protected abstract void InitAudioController();

		protected void DeinitComplete()
		{
			EventUtil.NotifyEvent(OnDeinitComplete, this);
		}

		#endregion

		#region Listeners

		private void HandleAssetLoaderOnLoadSuccess(object _sender, AssetLoaderEventArgs _e)
		{
			// Unsubscribes first so a repeated success cannot start the game twice.
			m_AssetLoader.OnLoadSuccess -= HandleAssetLoaderOnLoadSuccess;
			// Subclass set-up runs before OnLoadComplete is raised, so listeners see a started
			// game.
			InternalLoadComplete(m_AssetLoader);
			EventUtil.NotifyEvent(OnLoadComplete, this);
		}

		#endregion
	}
}
