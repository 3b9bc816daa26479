// Stand-in for Unity's Canvas and CanvasGroup (namespace UnityEngine, uGUI's module): settings only, nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		private int m_SortingOrder;

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float m_Alpha = 1f;
		private bool m_Interactable = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		/** False makes the Selectables below it not interactable. */
		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}
}
