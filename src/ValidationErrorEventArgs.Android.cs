/*
 * Reusable arguments carrying an error message string; Set replaces it, and nothing clears it
 * between raises.
 */
using DevExpress.Maui.Core;
using System;

namespace DevExpress.Maui.DataGrid {
    public class ValidationErrorEventArgs : EventArgs {
        public string ErrorContent { get; private set; }

        internal ValidationErrorEventArgs() { }
        internal void Set(string errorContent) {
            ErrorContent = errorContent;
        }
    }
}
