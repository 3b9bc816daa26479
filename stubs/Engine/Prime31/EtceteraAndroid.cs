// Stand-in for Prime31's EtceteraAndroid: the device photo gallery (a folder) and the in-app web view (prints the address).
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	/** Copies the image into persistentDataPath/Gallery, named after the title (plus the file's extension if it has none). */
	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		Console.Out.WriteLine("[EtceteraAndroid] saveImageToGallery(" + pathToPhoto + ", " + title + ")");
		if (string.IsNullOrEmpty(pathToPhoto) || !File.Exists(pathToPhoto))
		{
			return false;
		}
		string name = Path.GetFileName(string.IsNullOrEmpty(title) ? pathToPhoto : title);
		if (!Path.HasExtension(name))
		{
			name += Path.GetExtension(pathToPhoto);
		}
		try
		{
			string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
			Directory.CreateDirectory(gallery);
			File.Copy(pathToPhoto, Path.Combine(gallery, name), true);
			return true;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			return false;
		}
	}

	/// <summary>
	/// Both flags are ignored and no view opens.
	/// </summary>
	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
	{
		Console.Out.WriteLine("[WebView] " + url);
	}
}
