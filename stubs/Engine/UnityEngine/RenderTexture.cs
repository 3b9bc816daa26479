// Stand-in for Unity's RenderTexture, RenderTextureFormat and RenderTextureReadWrite: a blank image of a size, until Graphics.Blit draws a texture into it.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7,
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
	}

	public class RenderTexture : Texture
	{
		private static RenderTexture s_Active;

		/** Stand-in: the colour every camera clears to and every blank image (screen, render texture) reads as. */
		public static readonly Color32 BlankColor = new Color32(0, 0, 0, 255);

		private int m_Depth;
		private RenderTextureFormat m_Format;

		/** What Graphics.Blit drew (row 0 at the bottom); null while blank. */
		internal Color32[] m_Pixels;

		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
			: base(width, height)
		{
			m_Depth = depth;
			m_Format = format;
		}

		public int depth { get { return m_Depth; } }
		public RenderTextureFormat format { get { return m_Format; } }

		/** The render texture Texture2D.ReadPixels reads from; null for the screen. */
		public static RenderTexture active
		{
			get { return IsAlive(s_Active) ? s_Active : null; }
			set { s_Active = value; }
		}

		/** A blank render texture of that size (no pool: each call gives a new one); nothing is drawn, so the colour space and the multisampling change nothing. */
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (ReferenceEquals(s_Active, temp))
			{
				s_Active = null;
			}
		}
	}
}
