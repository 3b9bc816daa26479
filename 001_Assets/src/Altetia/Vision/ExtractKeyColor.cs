/*
 * Reads a region of a texture into a CPU texture and samples one color from it with a chosen
 * strategy. Setting Texture turns the normalized TextureReadArea into a pixel rectangle and marks
 * the copy as stale. Update marks it stale every frame, and the copy is refreshed lazily on the
 * first ExtractColor or ReadTexture access after that, so at most one pixel read happens per
 * frame.
 */
using UnityEngine;

namespace Altetia.Vision
{
	public class ExtractKeyColor : MonoBehaviour
	{
	
		Texture m_Texture;
		public Texture Texture{
			get{
				return m_Texture;
			}
			set{
				m_Texture=value;
				// TextureReadArea is read only here, so it must be set before Texture. Example: a
				// 640x480 texture with area (0.25, 0.25, 0.5, 0.5) gives the pixel rectangle (160,
				// 120, 320, 240).
				m_TextureReadAreaPx=new Rect((int)(m_Texture.width * TextureReadArea.x),(int)(m_Texture.height * TextureReadArea.y),
				                             (int)(m_Texture.width * TextureReadArea.width),(int)(m_Texture.height*TextureReadArea.height));
				// Extraction covers the whole copied region, given in the copy's own coordinates
				// starting at 0, 0.
				m_ExtractArea=new Rect(0,0,m_TextureReadAreaPx.width,m_TextureReadAreaPx.height);
				m_ReadTextureUpdateRequired=true;
			}
		}
		public ColorExtractStrategy Strategy;
		public Rect TextureReadArea;
		Rect m_TextureReadAreaPx;

		Texture2D m_ReadTexture;

		public Texture2D ReadTexture{
			get{
				UpdateReadTexture();
				return m_ReadTexture;
			}
		}

		bool m_ReadTextureUpdateRequired=true;

		Rect m_ExtractArea=new Rect(0,0,1,1);

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
			// Marks the copy stale each frame so the next read gets current pixels, without
			// reading in frames where no one asks.
			m_ReadTextureUpdateRequired = true;
		}

		public Color ExtractColor(){
			UpdateReadTexture();
			return ExtractColorsFromTexture.ExtractColor(m_ReadTexture,m_ExtractArea,Strategy);
		}

		void UpdateReadTexture(){
			if (!m_ReadTextureUpdateRequired) {
				return;
			}

			// The flag is cleared before the null check, so with no texture the method does
			// nothing until the next frame marks it stale again.
			m_ReadTextureUpdateRequired = false;
			if (m_Texture == null)
			{
				return;
			}

			if (m_Texture is RenderTexture)
			{
				// Make the desired RenderTexture active for reading.
				RenderTexture.active = m_Texture as RenderTexture;
			}
			
			if (m_ReadTexture == null)
			{
				// The copy is sized to the read area, not the full source.
				m_ReadTexture = new Texture2D((int)m_TextureReadAreaPx.width,(int)m_TextureReadAreaPx.height, TextureFormat.ARGB32, false);
			}
			else if (m_ReadTexture.width != m_TextureReadAreaPx.width || m_ReadTexture.height != m_TextureReadAreaPx.height)
			{                
				m_ReadTexture.Resize((int)m_TextureReadAreaPx.width, (int)m_TextureReadAreaPx.height);
			}
			
			// Copies the read-area pixels into the copy, starting at its origin.
			m_ReadTexture.ReadPixels(m_TextureReadAreaPx, 0, 0);
		}
		void DisposeReadTexture(){
			if (m_ReadTexture == null)
			{
				return;
			}
			
			// The copy is a Unity object created here, so it is destroyed explicitly when this
			// component goes away.
			Object.Destroy(m_ReadTexture);

			m_ReadTexture = null;
			
		}
		void OnDestroy(){
			DisposeReadTexture();
		}
	}
}
