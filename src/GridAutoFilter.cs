/*
 * Pairs a filter criteria expression with the grid column it applies to.
 */
namespace DevExpress.Maui.DataGrid {
    internal class GridAutoFilter {
        public DevExpress.Data.Filtering.CriteriaOperator FilterExpression { get; set; }
        public GridColumn Column { get; set; }
    }
}
