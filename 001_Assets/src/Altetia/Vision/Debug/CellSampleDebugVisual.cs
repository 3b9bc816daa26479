using UnityEngine;

namespace Altetia.Vision.Debug
{
	/**
	 * One cell of GridSampleDebugVisual: the grid cell it shows.
	 **/
	public class CellSampleDebugVisual : MonoBehaviour
	{
		/// <summary>
		/// X is the column index and Y the row index in the grid.
		/// </summary>
		public int SampleIndexX;
		public int SampleIndexY;
	}
}
