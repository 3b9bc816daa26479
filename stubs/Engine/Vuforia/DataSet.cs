// Stand-in for Vuforia's DataSet: reads StreamingAssets/QCAR/<name>.xml and makes one ImageTarget (and its scene object) per target.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
	public class DataSet
	{
		internal readonly List<ImageTarget> m_Trackables = new List<ImageTarget>();
		internal bool m_Active;

		internal DataSet()
		{
		}

		/** The loaded file's path (null before Load). */
		public string Path { get; private set; }

		public static bool Exists(string name)
		{
			return File.Exists(FilePath(name));
		}

		/** Loads <ImageTarget name="..."/> elements; each gets a GameObject of that name with an ImageTargetBehaviour. */
		public bool Load(string name)
		{
			if (Path != null)
			{
				return false;
			}
			string path = FilePath(name);
			XDocument doc;
			try
			{
				doc = XDocument.Load(path);
			}
			catch (Exception e)
			{
				Debug.LogError("[Vuforia] Could not read data set " + path + ": " + e.Message);
				return false;
			}
			Path = path;
			foreach (XElement element in doc.Descendants())
			{
				XAttribute targetName = element.Attribute("name");
				if (element.Name.LocalName != "ImageTarget" || targetName == null)
				{
					continue;
				}
				ImageTarget target = new ImageTarget { Name = targetName.Value, m_DataSet = this };
				m_Trackables.Add(target);
				TrackerManager.Instance.GetStateManager().CreateBehaviour<ImageTargetBehaviour>(target);
			}
			return true;
		}

		private static string FilePath(string name)
		{
			return System.IO.Path.Combine(Application.streamingAssetsPath, "QCAR", name + ".xml");
		}
	}
}
