using System;
using System.Collections.Generic;
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.Events;

namespace Altetia.UI
{
	/// <summary>
	/// Loads the libraries a UI type needs, creates the asset and hands it to its layer. It
	/// disposes itself when that UI instance is disposed.
	/// </summary>
	public class UILoader<T> : KAbstractDisposable where T : AbstractUI
	{
		public event EventHandler<UILoaderEventArgs<T>> OnComplete;
		public event EventHandler<AssetLibraryLoaderEventArgs> OnProgress;

		private List<string> m_RequiredLibraryNames;
		private AssetLibraryLoader m_LibraryLoader;
		private string m_AssetKey;
		private object m_Data;
		private T m_UIInstance;
		private string m_ForcedLayer;
		private UIManager m_UIManager;
		private bool m_ShouldForceShow;
		private string m_UILayer;

		internal UILoader(string _assetKey, object _data, bool _shouldForceShow, string _forcedLayer, UIManager _uiManager, string[] _requiredLibraries)
		{
			m_AssetKey = _assetKey;
			m_Data = _data;
			m_UIManager = _uiManager;
			m_ShouldForceShow = _shouldForceShow;
			m_ForcedLayer = _forcedLayer;

			// set up the list
			m_RequiredLibraryNames = new List<string>();
			// read the attributes off the UI class
			object[] attributeList = Attribute.GetCustomAttributes(typeof(T), typeof(UIRequiredLibraryAttribute));
			// The type's UIRequiredLibraryAttribute keys come first, then the extra names from the
			// argument; duplicates are kept.
			for (int i = 0, count = attributeList.Length; i < count; i++)
			{
				// because the definition says this attribute class can be used multiple times, we will get an
				// array of possible matches. Thus, we must cast it as such. 
				UIRequiredLibraryAttribute attribute = (UIRequiredLibraryAttribute)attributeList[i];
				// add the key to the library to the list
				m_RequiredLibraryNames.Add(attribute.LibraryKey);
			}

			// add the libraries from the argument
			if (_requiredLibraries != null)
			{
				// fill in the additional ones
				for (int i = 0, count = _requiredLibraries.Length; i < count; i++)
				{
					m_RequiredLibraryNames.Add(_requiredLibraries[i]);
				}
			}

			// now we need to set up the required layer
			if (m_ForcedLayer == null)
			{
				// get the UI Layer reference
				UILayerAttribute layerAttribute =
					(UILayerAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(UILayerAttribute));
				// we want to cache it now so that we can access it later!
				m_UILayer = layerAttribute.LayerName;
			}
			else
			{
				m_UILayer = m_ForcedLayer;
			}
		}

		public T UIInstance
		{
			get { return m_UIInstance; }
		}

		public UILoader<T> AddProgressEventHandler(EventHandler<AssetLibraryLoaderEventArgs> _onProgressChanged)
		{
			OnProgress += _onProgressChanged;
			return this;
		}

		public UILoader<T> AddCompleteEventHandler(EventHandler<UILoaderEventArgs<T>> _onComplete)
		{
			OnComplete += _onComplete;
			return this;
		}

		internal UILoader<T> Load()
		{
			// see if there is a view requested already
			UILayer layerToUse = m_UIManager.GetLayer(m_UILayer);

			// only load if it is a new ViewResult
			if (!m_ShouldForceShow && layerToUse.PendingKey == m_AssetKey)
			{
				// do nothing
				return null;
			}

			// we want to set this up here so that if we handle it later, we will still know this status!
			layerToUse.PendingKey = m_AssetKey;

			// load the asset library
			m_LibraryLoader = AssetManager.Instance.LoadLibraries(m_RequiredLibraryNames, true, AssetLibraryMergeEnum.ERROR);
			m_LibraryLoader.OnLoadProgress += HandleLibraryLoaderOnProgress;
			m_LibraryLoader.OnLoadSuccess += HandleLibraryLoaderOnLoadSuccess;

			return this;
		}

		private void HandleLibraryLoaderOnProgress(object _sender, AssetLibraryLoaderEventArgs _args)
		{
			EventUtil.NotifyEvent<AssetLibraryLoaderEventArgs>(OnProgress, this, _args);
		}

		private void HandleLibraryLoaderOnLoadSuccess(object _sender, AssetLibraryLoaderEventArgs _args)
		{
			m_LibraryLoader.OnLoadSuccess -= HandleLibraryLoaderOnLoadSuccess;
			m_LibraryLoader.OnLoadProgress -= HandleLibraryLoaderOnProgress;

			m_UIInstance = AssetManager.Instance.GetNewAssetComponent<T>(m_AssetKey);
			m_UIInstance.OnDisposing += HandleUIInstanceOnDisposing;
			// Kept inactive until the layer's ConstructActiveUI activates it, so Start runs only
			// after the data and layer are set.
			m_UIInstance.gameObject.SetActive(false);
			m_UIInstance.InitData(m_Data);
			m_UIInstance.InitDefaultLayer();

			// bring it in!
			string layerToUse = m_ForcedLayer == null ? m_UIInstance.DefaultLayer : m_ForcedLayer;
			UILayer layer = m_UIManager.GetLayer(layerToUse);
			layer.Show(m_UIInstance, m_ShouldForceShow);

			// clean up our final loading values:
			OnProgress = null;
			EventUtil.NotifyEvent<UILoaderEventArgs<T>>(OnComplete, this, new UILoaderEventArgs<T>(this));
		}

		#region Dispose
		private void HandleUIInstanceOnDisposing(object _sender, UIEventArgs _args)
		{
			// Disposing the UI disposes this loader, which unloads its library loader.
			Dispose();
		}

		protected override void DisposeSelf()
		{
			UnityEngine.Debug.Log("BEING DISPOSED " + m_AssetKey);

			OnComplete = null;
			OnProgress = null;

			if (m_LibraryLoader != null)
			{
				m_LibraryLoader.Unload(false);
				m_LibraryLoader.Dispose();
				m_LibraryLoader = null;
			}

			m_RequiredLibraryNames = null;
			m_Data = null;

			base.DisposeSelf();
		}
		#endregion
	}
}
