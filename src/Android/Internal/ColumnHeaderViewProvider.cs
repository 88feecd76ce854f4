/*
 * Builds the native header view for one visible column from a MAUI template, and returns null when
 * template selection gives no template.
 */
using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls;
using Java.Interop;

using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ColumnHeaderViewProvider : ViewProviderBase, IColumnHeaderViewProvider {
		public ColumnHeaderViewProvider(Context context, DataGridView dataGridView)
			: base(context, dataGridView) {
		}
		public global::Android.Views.View GetColumnHeaderView(Context context, int columnIndex) {
			GridColumn column = dataGridView.VisibleColumns[columnIndex];
			// A column's own HeaderContentTemplate takes precedence over the grid-wide
			// ColumnHeaderContentTemplate, and the column itself becomes the binding context.
			DataTemplate template = (column.HeaderContentTemplate ?? dataGridView.ColumnHeaderContentTemplate).SelectTemplate(column, dataGridView);
			return template == null ? null : GetTemplatedView(template, column);
		}
	}
}
