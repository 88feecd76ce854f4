/*
 * Row-scoped cancelable arguments that are reused across raises; Set records the row and resets
 * Cancel so an earlier veto does not carry over.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    public class CancelRowEventArgs : CancelEventArgs {
        public int RowHandle { get; private set; }

        internal CancelRowEventArgs() { }

        internal void Set(int rowHandle) {
            RowHandle = rowHandle;
            Cancel = false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use Cancel instead.")]
        public bool Allow {
            // Allow is Cancel inverted; both read and write the same state.
            get { return !Cancel; }
            set { Cancel = !value; }
        }
    }
}
