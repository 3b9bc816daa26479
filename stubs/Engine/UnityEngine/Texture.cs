// Stand-in for Unity's Texture, Texture2D and TextureFormat: real pixels in memory, PNG/JPG through StbImageSharp and StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		internal Texture()
		{
		}

		/** A prefab's {"asset": name, "width": w, "height": h} for a field of type Texture comes here. */
		internal Texture(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
		}

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	/**
	 * Pixels are kept as Color32 in Unity's order: row 0 is the bottom row. GetPixel wraps coordinates (Unity's
	 * default Repeat wrap mode); SetPixel outside the texture does nothing. Apply is not needed to read pixels back.
	 */
	public sealed class Texture2D : Texture
	{
		internal Color32[] m_Pixels;
		private TextureFormat m_Format;

		/** A prefab's {"asset": name} without a size: a 1x1 blank texture. */
		internal Texture2D()
			: this(1, 1)
		{
		}

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
			: base(width, height)
		{
			m_Format = format;
			m_Pixels = Blank(m_Width * m_Height, format);
		}

		public TextureFormat format { get { return m_Format; } }

		#region Pixels

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0)
			{
				return Color.clear;
			}
			x = Wrap(x, m_Width);
			y = Wrap(y, m_Height);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
			{
				return;
			}
			m_Pixels[y * m_Width + x] = Fit(color, m_Format);
		}

		public void SetPixels(Color[] colors)
		{
			CheckLength(colors == null ? -1 : colors.Length, "SetPixels");
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				m_Pixels[i] = Fit(colors[i], m_Format);
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			CheckLength(colors == null ? -1 : colors.Length, "SetPixels32");
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				m_Pixels[i] = Fit(colors[i], m_Format);
			}
		}

		/** Pixels are live already: nothing to upload. */
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		/** New size, blank contents (Unity leaves them undefined). */
		public bool Resize(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = Blank(m_Width * m_Height, m_Format);
			return true;
		}

		/**
		 * Copies an area of what was drawn (the active RenderTexture, else the screen) to (destX, destY). Only Graphics.Blit
		 * draws (into a RenderTexture): anything else reads as RenderTexture.BlankColor; the parts outside the source or this texture are skipped.
		 */
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture active = RenderTexture.active;
			int sourceWidth = ReferenceEquals(active, null) ? Screen.width : active.width;
			int sourceHeight = ReferenceEquals(active, null) ? Screen.height : active.height;
			int x0 = (int)source.x;
			int y0 = (int)source.y;
			int w = (int)source.width;
			int h = (int)source.height;
			Color32 blank = Fit(RenderTexture.BlankColor, m_Format);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int sx = x0 + x;
					int sy = y0 + y;
					int dx = destX + x;
					int dy = destY + y;
					if (sx < 0 || sy < 0 || sx >= sourceWidth || sy >= sourceHeight || dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height)
					{
						continue;
					}
					m_Pixels[dy * m_Width + dx] = ReferenceEquals(active, null) || active.m_Pixels == null ? blank : Fit(active.m_Pixels[sy * sourceWidth + sx], m_Format);
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		#endregion

		#region Raw data

		/** The pixels in the texture's format, bottom row first: RGB24 r,g,b; RGBA32 r,g,b,a; ARGB32 a,r,g,b. */
		public byte[] GetRawTextureData()
		{
			int size = BytesPerPixel(m_Format);
			byte[] data = new byte[m_Pixels.Length * size];
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				Color32 c = m_Pixels[i];
				int o = i * size;
				switch (m_Format)
				{
					case TextureFormat.RGB24:
						data[o] = c.r;
						data[o + 1] = c.g;
						data[o + 2] = c.b;
						break;
					case TextureFormat.ARGB32:
						data[o] = c.a;
						data[o + 1] = c.r;
						data[o + 2] = c.g;
						data[o + 3] = c.b;
						break;
					default:
						data[o] = c.r;
						data[o + 1] = c.g;
						data[o + 2] = c.b;
						data[o + 3] = c.a;
						break;
				}
			}
			return data;
		}

		/** Fills the pixels from data laid out as GetRawTextureData gives it; too little data throws, as Unity does. */
		public void LoadRawTextureData(byte[] data)
		{
			int size = BytesPerPixel(m_Format);
			if (data == null || data.Length < m_Pixels.Length * size)
			{
				throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
			}
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				int o = i * size;
				switch (m_Format)
				{
					case TextureFormat.RGB24:
						m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255);
						break;
					case TextureFormat.ARGB32:
						m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
						break;
					default:
						m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
						break;
				}
			}
		}

		#endregion

		#region Encode and decode

		/** Decodes a PNG or JPG (StbImageSharp) into this texture, which takes the image's size; false if the bytes are no image. */
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return false;
			}
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			if (image == null || image.Data == null)
			{
				return false;
			}
			bool hasAlpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha
				|| image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
			m_Format = hasAlpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			m_Width = image.Width;
			m_Height = image.Height;
			m_Pixels = new Color32[m_Width * m_Height];
			for (int y = 0; y < m_Height; y++)
			{
				int row = (m_Height - 1 - y) * m_Width * 4;
				for (int x = 0; x < m_Width; x++)
				{
					int o = row + x * 4;
					m_Pixels[y * m_Width + x] = Fit(new Color32(image.Data[o], image.Data[o + 1], image.Data[o + 2], image.Data[o + 3]), m_Format);
				}
			}
			return true;
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			return LoadImage(data);
		}

		/** PNG bytes (StbImageWriteSharp): RGB for an RGB24 texture, else RGBA. */
		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(TopDown(alpha), m_Width, m_Height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		public byte[] EncodeToJPG()
		{
			return EncodeToJPG(75);
		}

		/** JPG bytes (StbImageWriteSharp) at a quality of 1 to 100. */
		public byte[] EncodeToJPG(int quality)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(TopDown(false), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Math.Max(1, Math.Min(100, quality)));
				return stream.ToArray();
			}
		}

		/** The pixels as image rows, top row first (PNG/JPG order). */
		private byte[] TopDown(bool alpha)
		{
			int size = alpha ? 4 : 3;
			byte[] data = new byte[m_Width * m_Height * size];
			for (int y = 0; y < m_Height; y++)
			{
				int row = (m_Height - 1 - y) * m_Width * size;
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					int o = row + x * size;
					data[o] = c.r;
					data[o + 1] = c.g;
					data[o + 2] = c.b;
					if (alpha)
					{
						data[o + 3] = c.a;
					}
				}
			}
			return data;
		}

		#endregion

		/** Instantiate gives a texture with its own pixels. */
		protected internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.m_Pixels = (Color32[])m_Pixels.Clone();
			return copy;
		}

		private void CheckLength(int length, string what)
		{
			if (length != m_Pixels.Length)
			{
				throw new ArgumentException(what + ": the array holds " + length + " colours, the texture " + m_Pixels.Length + " pixels.");
			}
		}

		private static int Wrap(int v, int size)
		{
			v %= size;
			return v < 0 ? v + size : v;
		}

		private static int BytesPerPixel(TextureFormat format)
		{
			return format == TextureFormat.RGB24 ? 3 : 4;
		}

		/** A colour as the format stores it: RGB24 has no alpha (reads 1). */
		private static Color32 Fit(Color32 c, TextureFormat format)
		{
			if (format == TextureFormat.RGB24)
			{
				c.a = 255;
			}
			return c;
		}

		private static Color32[] Blank(int count, TextureFormat format)
		{
			Color32[] pixels = new Color32[count];
			Color32 blank = Fit(new Color32(0, 0, 0, 0), format);
			for (int i = 0; i < count; i++)
			{
				pixels[i] = blank;
			}
			return pixels;
		}
	}
}
