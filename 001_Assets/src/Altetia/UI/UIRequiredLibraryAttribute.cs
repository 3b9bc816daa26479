/*
 * Names an asset library that UILoader loads before it creates the marked UI. A class may carry
 * several of these.
 */
using System;

namespace Altetia.UI
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class UIRequiredLibraryAttribute : Attribute 
	{
		public string LibraryKey;

		public UIRequiredLibraryAttribute (string _libraryKey)
		{
			LibraryKey = _libraryKey;
		}
	}
}
