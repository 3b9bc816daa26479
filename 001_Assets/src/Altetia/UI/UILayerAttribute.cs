/*
 * Marks a UI class with the name of the UILayer it shows on by default.
 */
using System;

namespace Altetia.UI
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class UILayerAttribute : Attribute 
	{
		public string LayerName;
	
		public UILayerAttribute (string _layerName)
		{
			LayerName = _layerName;
		}
	}
}
