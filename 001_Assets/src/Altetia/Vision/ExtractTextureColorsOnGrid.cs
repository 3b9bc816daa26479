/*
 * Divides a region of a texture into a GridWidth by GridHeight grid and samples one color from
 * each cell, with optional contrast adjustment. Setting Texture fixes the read region, the cell
 * size and an inner rectangle centered in each cell. Pixels are copied to a CPU texture at most
 * once per frame, on the first access after Update marks it stale. ExtractCellColors then samples
 * each cell's inner rectangle and applies contrast.
 */
using UnityEngine;

namespace Altetia.Vision
{
	public class ExtractTextureColorsOnGrid : MonoBehaviour
	{
	
		/// <summary>
		/// GridWidth and GridHeight must be set to non-zero values before Texture is assigned; they
		/// divide the read width and height with integer division.
		/// </summary>
		public int GridWidth;
		public int GridHeight;
		Texture m_Texture;
		public Texture Texture{
			get{
				return m_Texture;
			}
			set{
				m_Texture=value;
				m_TextureReadAreaPx=new Rect((int)(m_Texture.width * TextureReadArea.x),(int)(m_Texture.height * TextureReadArea.y),(int)(m_Texture.width * TextureReadArea.width),(int)(m_Texture.height*TextureReadArea.height));
				// The cast applies to the width before the division. Example: a read width of 320
				// with GridWidth 3 gives cells 106 pixels wide. The 2 pixels left over on the far
				// edge are never sampled.
				m_CellWidth = (int)m_TextureReadAreaPx.width/GridWidth;
				m_CellHeight = (int)m_TextureReadAreaPx.height/GridHeight;
				CacheCellDimensions();
				m_ReadTextureUpdateRequired=true;
			}
		}
		public ColorExtractStrategy Strategy;
		public Rect TextureReadArea;
		Rect m_TextureReadAreaPx;

		/// <summary>
		/// The fraction of each cell that is sampled, which keeps pixels near cell borders out of
		/// the result.
		/// </summary>
		public Vector2 CellExtractArea=Vector2.one * 0.8f;
		/// <summary>
		/// Clamped to between -255 and 255 when colors are extracted; 0 leaves colors unchanged.
		/// </summary>
		public int ContrastBoost;

		Texture2D m_ReadTexture;

		public Texture2D ReadTexture{
			get{
				UpdateReadTexture();
				return m_ReadTexture;
			}
		}
		int m_CellWidth;
		int m_CellHeight;
		
		public int CellWidth{
			get{return m_CellWidth;}
		}
		public int CellHeight{
    		get{return m_CellHeight;}
		}
		int m_InnerOffsetX;
		int m_InnerOffsetY;
		int m_InnerWidth;
		int m_InnerHeight;
		
		// Use this for initialization
		void Start ()
		{
		}

		void CacheCellDimensions(){
			// Example: a 106-pixel cell with an extract fraction of 0.8 gives an inner width of 84
			// (84.8 truncated) and an offset of (106 - 84) / 2 = 11.
			m_InnerWidth=(int)(CellExtractArea.x * m_CellWidth);
			m_InnerHeight=(int)(CellExtractArea.y * m_CellHeight);
			m_InnerOffsetX=(m_CellWidth - m_InnerWidth)/2;
			m_InnerOffsetY=(m_CellHeight -m_InnerHeight)/2;
			
			UnityEngine.Debug.Log (string.Format("[ExtractTextureColorsOnGrid] - Cell Size({0},{1})", m_CellWidth,m_CellHeight));
			UnityEngine.Debug.Log (string.Format("[ExtractTextureColorsOnGrid] - InnerCell Size({0},{1})", m_InnerWidth,m_InnerHeight));
		}
		
		bool m_ReadTextureUpdateRequired=true;
		// Update is called once per frame
		void Update ()
		{
			m_ReadTextureUpdateRequired = true;
		}
		
		public Color[,] ExtractCellColors(){
			// Clamping keeps 259 - ContrastBoost at 4 or more, so the contrast factor stays finite
			// and positive.
			ConstrainContrastBoost();
			Color[,] cells=new Color[GridWidth,GridHeight];		
			for (int x = 0; x < GridWidth; x++) {
				for (int y = 0; y < GridHeight; y++) {
					// Each call runs UpdateReadTexture, but only the first call in a frame
					// actually copies pixels.
					Color c =ExtractColor(x,y);
					c=BoostContrast(c);
					cells[x,y]=c;
				}
			}
			return cells;
		}

		void ConstrainContrastBoost(){
			ContrastBoost=Mathf.Clamp(ContrastBoost,-255,255);
		}

		Color BoostContrast(Color c){
			//http://stackoverflow.com/questions/141855/programmatically-lighten-a-color
			float correctedContrast=(259f * (ContrastBoost + 255)) / (255f*(259-ContrastBoost));
			// Each channel is stretched around the middle value 128 on a 0 to 255 scale, then
			// scaled back to 0 to 1 and clamped. Alpha is left unchanged.
			c.r=Mathf.Clamp01((correctedContrast * ((c.r*255)-128) + 128)/255);
			c.g=Mathf.Clamp01((correctedContrast * ((c.g*255)-128) + 128)/255);
			c.b=Mathf.Clamp01((correctedContrast * ((c.b*255)-128) + 128)/255);
			return c;
		}

		public Color ExtractColor(int gridX,int gridY){
			UpdateReadTexture();

			// The rectangle is in the copy's coordinates. Example: with 106-pixel cells and an
			// offset of 11, column 2 starts at 2 * 106 + 11 = 223.
			Rect area=new Rect(gridX*m_CellWidth + m_InnerOffsetX,gridY*m_CellHeight + m_InnerOffsetY,m_InnerWidth,m_InnerHeight);
			return ExtractColorsFromTexture.ExtractColor(m_ReadTexture,area,Strategy);
		}
		
		void UpdateReadTexture(){
			if (!m_ReadTextureUpdateRequired) {
				return;
			}
			
			// The flag is cleared even when there is no texture, so nothing is read until Update
			// marks the copy stale again.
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
				m_ReadTexture = new Texture2D((int)m_TextureReadAreaPx.width,(int)m_TextureReadAreaPx.height, TextureFormat.ARGB32, false);
			}
			else if (m_ReadTexture.width != m_TextureReadAreaPx.width || m_ReadTexture.height != m_TextureReadAreaPx.height)
			{                
				m_ReadTexture.Resize((int)m_TextureReadAreaPx.width, (int)m_TextureReadAreaPx.height);
			}
			
			m_ReadTexture.ReadPixels(m_TextureReadAreaPx, 0, 0);
		}
		void DisposeReadTexture(){
			if (m_ReadTexture == null)
			{
				return;
			}
			
			// The copy was created with new Texture2D, so it is destroyed here rather than left
			// behind when the component is destroyed.
			Object.Destroy(m_ReadTexture);
			
			m_ReadTexture = null;
			
		}
		void OnDestroy(){
			DisposeReadTexture();
		}
	}
}
