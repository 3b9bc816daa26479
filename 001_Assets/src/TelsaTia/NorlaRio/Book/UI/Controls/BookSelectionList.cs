/*
 * Manages the book selection cells and keeps at most one of them selected. Each cell's OnSelected
 * goes to Select, which unselects the previous cell, records the new one and raises
 * OnBookSelected. The index and data overloads find the cell and then take the same path.
 */
using System;
using Altetia.Core;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class BookSelectionList : AbstractListHelper<BookVO, BookSelectionCell>
    {
        public event EventHandler OnBookSelected;

        private BookSelectionCell m_SelectedCell;

        public BookVO SelectedData
        {
            // Reads through the selected cell, so a cell must be selected first.
            get { return m_SelectedCell.Data; }
        }

        protected override void InitCell(BookSelectionCell _cell)
        {
            base.InitCell(_cell);
            _cell.OnSelected += HandleCellOnSelected;
            // Sets the cell's local z to zero so every cell sits on the list's plane, whatever z
            // it was created with.
            _cell.transform.localPosition = new Vector3(_cell.transform.localPosition.x, _cell.transform.localPosition.y, 0);
        }

        protected override void DeinitCell(BookSelectionCell _cell)
        {
            _cell.OnSelected -= HandleCellOnSelected;
            base.DeinitCell(_cell);
        }

        private void HandleCellOnSelected(object sender, EventArgs e)
        {
            Select((BookSelectionCell)sender);
        }

        public void Select(int index)
        {
            Select(m_Cells[index]);
        }

        public void Select(BookVO data)
        {
            var match = m_Cells.Find((cell) => { return cell.Data == data; });
            // Data with no matching cell is ignored and leaves the current selection unchanged.
            if (match == null)
            {
                return;
            }
            Select(match);
        }

        public void Select(BookSelectionCell cell)
        {
            SelectNone();
            m_SelectedCell = cell;

            m_SelectedCell.SetSelected(true);
            EventUtil.NotifyEvent(OnBookSelected, this);
        }

        public void SelectNone()
        {
            if (m_SelectedCell != null)
            {
                m_SelectedCell.SetSelected(false);
            }
            m_SelectedCell = null;
        }
    }
}
