// Stand-in for Unity's UnityEngine.UI.Image (uGUI): holds its sprite; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/** Sizes the RectTransform to the sprite's pixel size (anchors collapsed to anchorMin, as Unity does). */
		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (m_Sprite == null || rt == null)
			{
				return;
			}
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = m_Sprite.rect.size;
		}
	}
}
