/*
 * Event data that holds an AssetLoader together with the Progress value it had when these args
 * were built.
 */
using System;
using UnityEngine;

namespace Altetia.AssetManagement
{
	public class AssetLoaderEventArgs : EventArgs
	{
		public AssetLoader	Loader;
		public float		Progress;
		//
		public AssetLoaderEventArgs(AssetLoader _loader)
		{
			Loader = _loader;
			Progress = Loader.Progress;
		}
	}
}
