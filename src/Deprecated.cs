/*
 * Obsolete argument types hidden from editors; the first three carry Obsolete with error set to
 * true, so any reference to them fails to compile, and two of them simply inherit their
 * replacements.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use CancelRowEventArgs instead.", true)]
    public class RowAllowEventArgs : EventArgs { }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use ValidateCellEventArgs instead.", true)]
    public class DataGridValidationEventArgs : ValidateCellEventArgs { }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use SwipeItemShowingEventArgs instead.", true)]
    public class SwipeItemEventArgs : SwipeItemShowingEventArgs { }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete]
    public class ShowingEditorEventArgs : CancelEventArgs {
        public int RowHandle {
            get;
        }
        public string FieldName {
            get;
        }
        public object Item {
            get;
        }
        /// <summary>
        /// Values are fixed at construction; unlike the reusable argument types, this one has no
        /// Set or Clear.
        /// </summary>
        internal ShowingEditorEventArgs(int rowHandle, string fieldName, object item) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            Item = item;
        }
    }

    static class DataGridTestInitializer {
        /// <summary>
        /// Mutable static field shared across the assembly, initially true.
        /// </summary>
        internal static bool AllowCascadeUpdateDefaultValue = true;
    }
}
