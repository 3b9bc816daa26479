/*
 * Event data that passes a single AssetPackage to event handlers.
 */
using System;
using UnityEngine;

namespace Altetia.AssetManagement
{
	public class AssetPackageEventArgs : EventArgs
	{
		public AssetPackage	Package;
		//
		public AssetPackageEventArgs(AssetPackage _package)
		{
			Package = _package;
		}
	}
}
