// Stand-in plumbing (no Unity counterpart): resets the statics of the engine stand-in's other parts.
namespace UnityEngine
{
	internal static class EngineState
	{
		internal static void ResetAll()
		{
			Input.Reset();
			Application.Reset();
			SceneTable.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
		}
	}
}
