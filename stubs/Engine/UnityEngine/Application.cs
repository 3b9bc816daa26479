// Stand-in for Unity's Application, RuntimePlatform, NetworkReachability and SystemInfo; SceneTable holds the Player's scenes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		private static string s_RepoRoot;
		private static string s_PersistentDataPath;
		private static string s_TemporaryCachePath;

		/** The repository root: $NORLARIO_ROOT, else the first folder up from the binaries that holds 001_Assets. */
		public static string RepoRoot
		{
			get
			{
				if (s_RepoRoot == null)
				{
					s_RepoRoot = FindRepoRoot();
				}
				return s_RepoRoot;
			}
		}

		private static string FindRepoRoot()
		{
			string env = Environment.GetEnvironmentVariable("NORLARIO_ROOT");
			if (!string.IsNullOrEmpty(env))
			{
				return Path.GetFullPath(env);
			}
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "001_Assets")))
				{
					return dir.FullName;
				}
			}
			return Directory.GetCurrentDirectory();
		}

		public static string dataPath { get { return Path.Combine(RepoRoot, "001_Assets"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		/** Settable by the Player/tests; default a folder under the system temp dir. Created on use. */
		public static string persistentDataPath
		{
			get { return Ensure(ref s_PersistentDataPath, "persistent"); }
			set { s_PersistentDataPath = value; }
		}

		/** Settable by the Player/tests; default a folder under the system temp dir. Created on use. */
		public static string temporaryCachePath
		{
			get { return Ensure(ref s_TemporaryCachePath, "cache"); }
			set { s_TemporaryCachePath = value; }
		}

		private static string Ensure(ref string path, string leaf)
		{
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "NorlaRio", leaf);
			}
			Directory.CreateDirectory(path);
			return path;
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }

		/** Settable by the Player/tests. */
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/** Stand-in: set once Quit was called. */
		public static bool HasQuit { get; private set; }

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			HasQuit = true;
			Console.Out.WriteLine("[Quit]");
		}

		public static void LoadLevel(string name)
		{
			EngineLoop.RunNextFrame(() => SceneTable.Load(name, false));
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.CompleteNextFrame(() => SceneTable.Load(name, false));
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.CompleteNextFrame(() => SceneTable.Load(name, true));
			return op;
		}

		internal static void Reset()
		{
			HasQuit = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	/** Stand-in (no Unity counterpart): scene name to the code that builds the scene's objects; filled by the Player/tests. */
	public static class SceneTable
	{
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/** Loads now: a non-additive load first destroys every GameObject not kept by DontDestroyOnLoad. */
		public static bool Load(string name, bool additive)
		{
			Action build;
			if (name == null || !Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table.");
				return false;
			}
			if (!additive)
			{
				foreach (GameObject go in GameObject.s_Live.ToArray())
				{
					if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad)
					{
						go.DestroyNow();
					}
				}
			}
			build();
			return true;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "NorlaRio Stand-in Phone"; } }
		public static string deviceUniqueIdentifier { get { return "00000000-0000-0000-0000-000000000000"; } }
	}
}
