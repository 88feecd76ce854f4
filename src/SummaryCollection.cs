/*
 * Observable list of column summaries whose lookup returns the first summary matching both field
 * name and type, or null for an empty name, an empty list or no match.
 */
using System;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid {
    public class SummaryCollection : DXObservableCollection<GridColumnSummary> {
        internal GridColumnSummary GetColumnSummaryByFieldNameAndType(string fieldName, DataSummaryType type) {
            if(string.IsNullOrEmpty(fieldName) || Count == 0) {
                return null;
            }
            foreach(GridColumnSummary s in this) {
                if(s.FieldName == fieldName && s.Type == type) {
                    return s;
                }
            }
            return null;
        }
    }
}
