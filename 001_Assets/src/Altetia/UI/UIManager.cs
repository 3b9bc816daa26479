/*
 * Owns the named UILayers of one UI and starts view loads onto them. Create builds a GameObject
 * that is kept across scene loads, and AddLayer parents each new layer under it. Show builds a
 * UILoader, which loads the view's libraries and then hands the instance to the layer named by its
 * UILayerAttribute or by a forced name. Lookups of unknown layer ids throw ArgumentException, and
 * disposal disposes every layer.
 */
using System;
using System.Collections.Generic;
using Altetia.Core;
using UnityEngine;

namespace Altetia.UI
{
	public class UIManager : KMonoBehaviour 
	{
		protected System.Collections.Generic.Dictionary<string, UILayer> m_Layers;
		protected string m_id;

		public UIManager () : base ()
		{
		}

		public static UIManager Create(string id)
		{
			GameObject go = new GameObject ();
			go.name = "[UI Manager] - " + id;
			// Keeps the manager and its child layers alive across scene loads.
			GameObject.DontDestroyOnLoad (go);
			UIManager manager = go.AddComponent<UIManager> ();
			manager.m_id = id;
			manager.Init ();
			return manager;
		}

		protected void Init()
		{
			m_Layers = new Dictionary<string, UILayer> ();
		}

		public void AddLayer(string layerId, float zValue)
		{
			if (m_Layers.ContainsKey(layerId))
			{
				throw new System.ArgumentException ("Layer " + layerId + " already exists!");
			}
			
			UILayer layer = UILayer.Create (layerId, zValue);
			m_Layers [layerId] = layer;
			layer.transform.parent = transform;
		}

		/// <summary>
		/// Show(null) on the layer plays the active view out before disposing it. A layer with no
		/// active view is left as it is.
		/// </summary>
		public void ClearLayer(string layerId)
		{
			if (!m_Layers.ContainsKey(layerId))
			{
				throw new System.ArgumentException ("Layer " + layerId + " does not exist!");
			}
			
			UILayer layer = m_Layers[layerId];
			layer.Show (null);
		}

		internal UILayer GetLayer(string _layerId)
		{
			if (!m_Layers.ContainsKey(_layerId))
			{
				throw new System.ArgumentException ("Layer " + _layerId + " does not exist!");
			}

			// return it so we can do something
			return m_Layers[_layerId];
		}

		/// <summary>
		/// When the layer's PendingKey already equals _assetKey and _forceShow is false, Load
		/// starts nothing, so handlers added to the returned loader are not raised.
		/// </summary>
		public UILoader<T> Show<T>(string _assetKey, object _data = null, bool _forceShow = false, string _forcedLayer = null, string[] _requiredLibraries = null)
			where T : AbstractUI
		{
			// set up the Load process
			UILoader<T> uiLoader = new UILoader<T>(_assetKey, _data, _forceShow, _forcedLayer, this, _requiredLibraries);
			// set it rollin'...
			uiLoader.Load();
			// return it so we can add events, style info, etc
			return uiLoader;
		}

		public Transform GetLayerTransform (string layerId)
		{
			if (!m_Layers.ContainsKey(layerId))
			{
				throw new System.ArgumentException ("Layer " + layerId + " does not exist!");
			}
			
			UILayer layer = m_Layers[layerId];
			return layer.transform;
		}

		#region Disposal

		private void DisposeLayers ()
		{
			if (m_Layers == null)
			{
				return;
			}
			foreach (KeyValuePair<string, UILayer> entry in m_Layers)
			{
				entry.Value.Dispose();
			}
			m_Layers.Clear ();
			m_Layers = null;
		}

		protected override void DisposeSelf ()
		{
			DisposeLayers ();
			base.DisposeSelf ();
		}
		#endregion
	}
}
