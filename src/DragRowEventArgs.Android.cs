/*
 * Drag arguments extend the row cancel arguments with the dragged item, which Set looks up from
 * the grid by row handle and Clear drops.
 */
using System;

namespace DevExpress.Maui.DataGrid {
    public class DragRowEventArgs : CancelRowEventArgs {
        public object DragItem { get; private set; }

        internal DragRowEventArgs() { }
        [Obsolete]
        internal new void Set(int rowHandle) { }

        internal void Set(DataGridView grid, int rowHandle) {
            base.Set(rowHandle);
            DragItem = grid.GetRowItem(rowHandle);
        }

        internal void Clear() {
            DragItem = null;
        }
    }
}
