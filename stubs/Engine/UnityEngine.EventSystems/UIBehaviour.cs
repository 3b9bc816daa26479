// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (uGUI): the base of the UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		/** Active in the hierarchy, enabled and not destroyed. */
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
