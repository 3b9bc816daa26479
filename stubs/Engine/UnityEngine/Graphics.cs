// Stand-in for Unity's Graphics: Blit copies a texture's pixels into a render texture, scaled to its size (nearest pixel).
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			Texture2D texture = source as Texture2D;
			Color32[] pixels = texture != null ? texture.m_Pixels : null;
			if (dest == null)
			{
				return;
			}
			dest.m_Pixels = pixels == null ? null : new Color32[dest.width * dest.height];
			for (int y = 0; pixels != null && y < dest.height; y++)
			{
				for (int x = 0; x < dest.width; x++)
				{
					dest.m_Pixels[y * dest.width + x] = pixels[y * source.height / dest.height * source.width + x * source.width / dest.width];
				}
			}
		}
	}
}
