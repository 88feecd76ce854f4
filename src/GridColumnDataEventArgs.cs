/*
 * Obsolete, editor-hidden arguments for reading or writing a column value of one row; the
 * constructor fixes every property except Value, which a handler may replace.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete]
    public class GridColumnDataEventArgs : EventArgs {
        protected internal GridColumnDataEventArgs(GridColumn column, object item, int rowHandle, object value, bool isGetAction) {
            Value = value;
            IsGetData = isGetAction;
            Column = column;
            Item = item;
            RowHandle = rowHandle;
        }
        public object Item {
            get;
        }
        public int RowHandle {
            get;
        }
        public object Value {
            get; set;
        }
        public bool IsGetData {
            get;
        }
        /// <summary>
        /// Derived from IsGetData, so a single flag decides direction: false means a set action.
        /// </summary>
        public bool IsSetData {
            get { return !IsGetData; }
        }
        public GridColumn Column {
            get;
        }
    }
}
