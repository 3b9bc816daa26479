/*
 * A debug component that builds a grid of copies of a template object, one per cell, for showing
 * extracted grid colors. Start measures the template's renderer bounds to get the cell size, then
 * hides both the template and this object. BuildVisuals must come after Start, because it lays out
 * clones using that measured size plus Spacing.
 */
using UnityEngine;
using Altetia.Util;

namespace Altetia.Vision.Debug
{
	public class ExtractedGridColorsDebugVisual : MonoBehaviour
	{
		public GameObject TemplateVisual;
		public bool ReportCellColorInName;
		public Vector2 Spacing=Vector2.one;
		Vector2 m_CellSize=Vector2.one;
		/// <summary>
		/// Indexed [x, y], with x the column and y the row.
		/// </summary>
		GameObject[,] m_Cells;
		int m_GridWidth;
		int m_GridHeight;
		// Use this for initialization
		void Start ()
		{

			Bounds b;
			// Includes the children's renderers; only the x and y sizes are used as the cell size.
			GameObjectUtil.GetRendererBoundsOfChildren(TemplateVisual,out b,true);
			m_CellSize=new Vector2(b.size.x,b.size.y);
			TemplateVisual.SetActive(false);
			gameObject.SetActive(false);
	
		}
	
		public void UpdateColors(Color[,] colors,int width, int height){
			
		

		}

		void BuildVisuals(int width, int height){
			m_GridWidth=width;
			m_GridHeight=height;
			m_Cells=new GameObject[width,height];
			int y=0;
			for (int x=0; x<m_Cells.GetLength(0); x++) {
				// y is declared outside the loops so its final value can be used after them.
				for (y=0; y<m_Cells.GetLength(1); y++) {
					GameObject cell=CreateCell();
					cell.name="Cell ["+x+", "+y+"]";
					m_Cells[x,y]=cell;
					cell.transform.parent=transform;
					// Example: with Spacing 1 and cell size 2, cell [3, 1] sits at (9, 3).
					cell.transform.localPosition=new Vector3(x*(Spacing.x+m_CellSize.x),y*(Spacing.y+m_CellSize.y),0);
				}
			}
			Vector3 v=transform.localPosition;
			// After the loops y equals height, so with height 4, Spacing.y 1 and cell height 2, z
			// becomes -12. With width 0 the inner loop never runs and z becomes 0.
			v.z=-y*(Spacing.y+m_CellSize.y);
			transform.localPosition=v;
		}

		GameObject CreateCell(){
			GameObject g=Instantiate(TemplateVisual) as GameObject;
			g.SetActive(true);
			return g;
		}
	}
}
