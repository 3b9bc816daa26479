// Stand-in for Unity's Sprite: a named blank placeholder with a pixel size (partial: the Texture2D side can be added in another file).
namespace UnityEngine
{
	public sealed partial class Sprite : Object
	{
		private Rect m_Rect;

		internal Sprite()
		{
		}

		/** A prefab's {"asset": name, "width": w, "height": h} comes here. */
		internal Sprite(float width, float height)
		{
			m_Rect = new Rect(0f, 0f, width, height);
		}

		/** The sprite's area in pixels. */
		public Rect rect { get { return m_Rect; } }
	}
}
