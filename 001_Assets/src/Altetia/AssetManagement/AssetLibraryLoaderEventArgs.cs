/*
 * Event data that carries an asset library loader and a snapshot of its Progress.
 */
using System;
using UnityEngine;

namespace Altetia.AssetManagement
{
	public class AssetLibraryLoaderEventArgs : EventArgs
	{
		public AssetLibraryLoader	Loader;
		public float				Progress;
		//
		public AssetLibraryLoaderEventArgs(AssetLibraryLoader _loader)
		{
			Loader = _loader;
			// Progress is copied once here, so this field stays fixed while the loader carries on;
			// a null loader throws at this line.
			Progress = Loader.Progress;
		}
	}
}
