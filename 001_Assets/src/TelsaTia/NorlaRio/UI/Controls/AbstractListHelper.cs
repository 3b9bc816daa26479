using System.Collections.Generic;
using Altetia.Core;
using UnityEngine;

namespace TelsaTia.NorlaRio.UI.Controls
{
	/**
	 * Shows a list of data in cells copied from an inactive template cell, one cell an item.
	 * A new cell gets its Data while still inactive, so the cell's Awake can read it.
	 **/
	public abstract class AbstractListHelper<TData, TCell> : KMonoBehaviour where TCell : AbstractListCell<TData>
	{
		public TCell CellTemplate;
		public Transform Container;

		protected List<TCell> m_Cells = new List<TCell>();
		private List<TData> m_Data = new List<TData>();

		public IEnumerable<TData> Data
		{
			get { return m_Data; }
			set
			{
				// Copies the sequence, so later changes to the caller's collection reach the cells
				// only when Data is set again.
				m_Data = new List<TData>(value);
				updateCells();
			}
		}

		private void updateCells()
		{
			// Surplus cells go from the end, so the first cells keep their objects and only get
			// new Data. Example: 5 cells and 3 items destroy cells 4 and 3.
			while (m_Cells.Count > m_Data.Count)
			{
				TCell extra = m_Cells[m_Cells.Count - 1];
				m_Cells.RemoveAt(m_Cells.Count - 1);
				DeinitCell(extra);
				Destroy(extra.gameObject);
			}
			for (int i = 0; i < m_Data.Count; i++)
			{
				// Equal only while there are fewer cells than items, so new cells are appended in
				// item order.
				if (i == m_Cells.Count)
				{
					TCell cell = Instantiate(CellTemplate.gameObject).GetComponent<TCell>();
					cell.transform.SetParent(Container != null ? Container : CellTemplate.transform.parent, false);
					m_Cells.Add(cell);
					// Data is set before InitCell so the hook can read it.
					cell.Data = m_Data[i];
					InitCell(cell);
				}
				else
				{
					m_Cells[i].Data = m_Data[i];
				}
				ResetCell(m_Cells[i]);
			}
		}

		protected virtual void InitCell(TCell _cell)
		{
		}

		protected virtual void DeinitCell(TCell _cell)
		{
		}

		protected virtual void ResetCell(TCell _cell)
		{
		}

		protected override void DisposeSelf()
		{
			foreach (TCell cell in m_Cells)
			{
				DeinitCell(cell);
			}
			m_Cells.Clear();
			base.DisposeSelf();
		}
	}
}
