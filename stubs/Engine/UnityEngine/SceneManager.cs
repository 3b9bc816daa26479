// Stand-in for Unity's SceneManager and LoadSceneMode: loads hand on to the Player's SceneTable, next frame as in Unity.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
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
	}
}
