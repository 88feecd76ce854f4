/*
 * Reusable cell validation arguments: Set loads the new and old values, item, field and row and
 * clears ErrorContent, which is the only property a handler can write.
 */
using DevExpress.Maui.Core;
using System;

namespace DevExpress.Maui.DataGrid {
    public class ValidateCellEventArgs : EventArgs {
        public object NewValue { get; private set; }
        public object OldValue { get; private set; }
        public object Item { get; private set; }
        public int RowHandle { get; private set; }
        public string FieldName { get; private set; }
        public string ErrorContent { get; set; }

        internal ValidateCellEventArgs() { }

        internal void Set(object newValue, object oldValue, object item, string fieldName, int rowHandle) {
            NewValue = newValue;
            OldValue = oldValue;
            Item = item;
            FieldName = fieldName;
            RowHandle = rowHandle;
            ErrorContent = null;
        }

        /// <summary>
        /// Releases the object references only; FieldName, RowHandle and any ErrorContent a handler
        /// set stay until the next Set.
        /// </summary>
        internal void Clear() {
            OldValue = null;
            NewValue = null;
            Item = null;
        }
    }
}
