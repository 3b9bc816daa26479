/*
 * A debug component that builds a grid of cell sample visuals cloned from a template. Start
 * measures the template's renderer bounds to get the cell size, then hides both the template and
 * this object. BuildVisuals places one clone per cell and tells each clone its sample indices, so
 * each clone knows which grid sample it stands for.
 */
using UnityEngine;
using Altetia.Util;

namespace Altetia.Vision.Debug
{
	public class GridSampleDebugVisual : MonoBehaviour
	{
		public CellSampleDebugVisual TemplateCell;
		public Vector2 Spacing=Vector2.one;
		Vector2 m_CellSize=Vector2.one;
		CellSampleDebugVisual[,] m_Cells;
		bool m_VisualsBuilt=false;

		// Use this for initialization
		void Start ()
		{

			Bounds b;
			// The bounds include child renderers; only the x and y sizes are used as the cell
			// size.
			GameObjectUtil.GetRendererBoundsOfChildren(TemplateCell.gameObject,out b,true);
			m_CellSize=new Vector2(b.size.x,b.size.y);
			TemplateCell.gameObject.SetActive(false);
			gameObject.SetActive(false);
	
		}
	
		public void UpdateSample(){

		}

		void BuildVisuals(int width, int height){
			m_Cells=new CellSampleDebugVisual[width,height];
			int y=0;
			for (int x=0; x<m_Cells.GetLength(0); x++) {
				for (y=0; y<m_Cells.GetLength(1); y++) {
					CellSampleDebugVisual cell=CreateCell();
					cell.name="Cell ["+x+", "+y+"]";
					m_Cells[x,y]=cell;
					// Each clone is given its grid coordinates so it can identify its own sample.
					cell.SampleIndexX=x;
					cell.SampleIndexY=y;
					cell.transform.parent=transform;
					// Example: with Spacing 1 and cell size 2, cell [2, 0] sits at (6, 0).
					cell.transform.localPosition=new Vector3(x*(Spacing.x+m_CellSize.x),y*(Spacing.y+m_CellSize.y),0);
				}
			}
			Vector3 v=transform.localPosition;
			// y ends equal to height, so the object is pushed back by height times the row pitch,
			// or left at 0 when width is 0.
			v.z=-y*(Spacing.y+m_CellSize.y);
			transform.localPosition=v;
		}

		CellSampleDebugVisual CreateCell(){
			CellSampleDebugVisual c=Instantiate(TemplateCell) as CellSampleDebugVisual;
			c.gameObject.SetActive(true);
			return c;
		}
	}
}
