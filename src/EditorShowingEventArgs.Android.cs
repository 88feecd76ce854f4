/*
 * Reusable cancelable arguments identifying a row, field and item: Set fills all three and resets
 * Cancel, while Clear drops only the item reference, leaving the handle and field name in place.
 */
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    public class EditorShowingEventArgs : CancelEventArgs {
        public int RowHandle { get; private set; }
        public string FieldName { get; private set; }
        public object Item { get; private set; }
        internal EditorShowingEventArgs() { }

        internal void Set(int rowHandle, string fieldName, object item) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            Item = item;
            Cancel = false;
        }

        internal void Clear() {
            Item = null;
        }
    }
}
