/*
 * Carries one list selection to OnCellSelected handlers: the list raising the event, the pressed
 * cell, the cell's index in the list's cells and the data item at that index.
 */
using System;

using Altetia.UIControl.List;

namespace Altetia.Interaction
{
    public class KListEventArgs : EventArgs
    {
        public KList Target;
        public KListCell SelectedCell;
        public int SelectedIndex;
        public object SelectedData;

        public KListEventArgs(KList _target, KListCell _selectedCell, int _selectedIndex, object _selectedData)
        {
            Target = _target;
            SelectedCell = _selectedCell;
            SelectedIndex = _selectedIndex;
            SelectedData = _selectedData;
        }
    }
}
