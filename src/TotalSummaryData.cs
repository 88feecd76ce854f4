/*
 * Pairs a column, which may be null, with its summary text.
 */
namespace DevExpress.Maui.DataGrid {
    public class TotalSummaryData {
        public GridColumn? Column { get; set; }
        public string Summary { get; set; }
    }
}
