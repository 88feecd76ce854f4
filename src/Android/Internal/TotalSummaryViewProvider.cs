/*
 * Builds the templated view for a column's total summary cell, bound to the grid's summary model
 * for that column.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    internal class TotalSummaryViewProvider : ViewProviderBase, ITotalSummaryViewProvider {

        public TotalSummaryViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) { }
        public global::Android.Views.View GetTotalSummaryView(Context context, int columnIndex) {
            // A grid-wide TotalSummaryTemplate takes precedence over each column's own template.
            if(dataGridView.TotalSummaryTemplate != null) {
                return GetTemplatedView(dataGridView.TotalSummaryTemplate, dataGridView.GetTotalSummaryModel(columnIndex));
            }
            DataTemplate template = dataGridView.VisibleColumns[columnIndex].TotalSummaryTemplate.SelectTemplate(dataGridView.GetTotalSummaryModel(columnIndex), this.dataGridView);
            // No view is returned when the column's selection yields no template.
            if(template == null) {
                return null;
            }
            return GetTemplatedView(template, dataGridView.GetTotalSummaryModel(columnIndex));
        }

        /// <summary>
        /// Repeats GetTotalSummaryView's choice without creating a view.
        /// </summary>
        public bool CanGet(int columnIndex) {
            if(dataGridView.TotalSummaryTemplate != null) {
                return true;
            }
            return dataGridView.VisibleColumns[columnIndex].TotalSummaryTemplate.SelectTemplate(dataGridView.GetTotalSummaryModel(columnIndex), this.dataGridView) != null;
        }
    }
}
