// Stand-in for Unity's SceneManager, Scene and LoadSceneMode: loads hand on to the Player's SceneTable, next frame as in Unity.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		private readonly string m_Name;

		internal Scene(string name)
		{
			m_Name = name;
		}

		public string name { get { return m_Name; } }

		public bool IsValid()
		{
			return m_Name != null;
		}
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			bool additive = mode == LoadSceneMode.Additive;
			EngineLoop.RunNextFrame(() => SceneTable.Load(sceneName, additive));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			bool additive = mode == LoadSceneMode.Additive;
			AsyncOperation op = new AsyncOperation();
			op.CompleteNextFrame(() => SceneTable.Load(sceneName, additive));
			return op;
		}

		/** The scene last loaded without Additive. */
		public static Scene GetActiveScene()
		{
			return new Scene(SceneTable.ActiveScene);
		}
	}
}
