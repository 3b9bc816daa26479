/*
 * Exposes Unity's OnPostRender message as an event, raising it with empty arguments only when a
 * handler is attached.
 */
using UnityEngine;

public class PostRenderHelper : MonoBehaviour {

	#region Events

	public event System.EventHandler OnPostRenderTriggered;

	#endregion

	#region Delegated Functions

	public void OnPostRender()
	{
		if (OnPostRenderTriggered != null)
		{
			OnPostRenderTriggered (this, System.EventArgs.Empty);
		}
	}

	#endregion
}
