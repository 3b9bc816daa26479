using System.IO;

namespace Altetia.Util
{
	public static class FileUtil
	{
		/// <summary>Creates the file (and its folder) when missing; returns whether it already existed.</summary>
		public static bool CreateFileIfNotExist(string _path)
		{
			if (File.Exists(_path))
			{
				return true;
			}
			string folder = Path.GetDirectoryName(_path);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.Create(_path).Dispose();
			return false;
		}

		/// <summary>Creates the folder when missing; returns whether it already existed.</summary>
		public static bool CreateDirectoryIfNotExist(string _path)
		{
			if (Directory.Exists(_path))
			{
				return true;
			}
			Directory.CreateDirectory(_path);
			return false;
		}

		/// <summary>Deletes the file when it exists; returns whether it existed.</summary>
		public static bool DeleteFileIfExists(string _path)
		{
			if (!File.Exists(_path))
			{
				return false;
			}
			File.Delete(_path);
			return true;
		}
	}
}
