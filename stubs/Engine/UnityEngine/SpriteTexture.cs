// Stand-in for Unity's Sprite, its Texture2D side: Sprite.Create over a texture, and a blank texture for a prefab's sprite.
namespace UnityEngine
{
	public sealed partial class Sprite
	{
		private Texture2D m_Texture;
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		/** A sprite over an area of a texture; pivot is relative to the area (0.5, 0.5 = centre). */
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite(rect.width, rect.height);
			sprite.m_Rect = rect;
			sprite.m_Texture = texture;
			sprite.m_Pivot = pivot;
			sprite.m_Name = string.Empty;
			return sprite;
		}

		/** The texture the sprite is cut from; a prefab's sprite gets a blank texture of its size, named as the sprite. */
		public Texture2D texture
		{
			get
			{
				if (ReferenceEquals(m_Texture, null))
				{
					m_Texture = new Texture2D(Mathf.RoundToInt(m_Rect.width), Mathf.RoundToInt(m_Rect.height));
					m_Texture.m_Name = m_Name;
				}
				return m_Texture;
			}
		}

		/** The pivot in pixels from the rect's bottom left corner. */
		public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }
	}
}
