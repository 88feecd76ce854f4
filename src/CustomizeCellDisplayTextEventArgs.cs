/*
 * Obsolete, editor-hidden arguments carrying a cell's index and value; DisplayText is the only
 * property a handler can set.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete]
    public class CustomizeCellDisplayTextEventArgs : EventArgs {
        public CellIndex Index { get; internal set; }
        public string DisplayText { get; set; }
        public object Value { get; internal set; }
    }
}
