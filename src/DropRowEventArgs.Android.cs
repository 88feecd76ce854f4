/*
 * Drop and drag-completion arguments built on the reusable row argument types; each Set resolves
 * items from the grid by handle, and Clear drops those item references.
 */
using System;

namespace DevExpress.Maui.DataGrid {
    public class DropRowEventArgs : DragRowEventArgs {
        public int DropRowHandle { get; private set; }
        public object DropItem { get; private set; }

        internal DropRowEventArgs() { }
        /// <summary>
        /// Hides the inherited two-argument Set with an empty body, so through this type the drop
        /// target must be supplied with the three-argument overload.
        /// </summary>
        [Obsolete]
        internal new void Set(DataGridView grid, int rowHandle) { }
        internal void Set(DataGridView grid, int fromRowHandle, int toRowHandle) {
            base.Set(grid, fromRowHandle);
            DropRowHandle = toRowHandle;
            DropItem = grid.GetRowItem(toRowHandle);
        }

        internal new void Clear() {
            base.Clear();
            DropItem = null;
        }
    }
    public class CompleteRowDragDropEventArgs : RowEventArgs {
        public object Item { get; private set; }
        internal CompleteRowDragDropEventArgs() { }
        [Obsolete]
        internal new void Set(int rowHandle) { }
        internal void Set(DataGridView grid, int fromRowHandle, int toRowHandle) {
            // RowHandle holds the source row, while Item is read from the destination row.
            base.Set(fromRowHandle);
            Item = grid.GetRowItem(toRowHandle);
        }
        internal void Clear() {
            Item = null;
        }
    }
}
