// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic (uGUI): a colour on a RectTransform; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/** The Unity 4.6/5.0 mesh hook; the stand-in never builds a mesh, so it is never called. */
		protected virtual void OnFillVBO(List<UIVertex> vbo)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
