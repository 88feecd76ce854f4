/*
 * Supplies group-row summary views from the grid-wide GroupSummaryTemplate, while the base class
 * handles template selection, view creation and updates.
 */
using Android.Content;
using Microsoft.Maui.Controls;

using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GroupRowSummaryViewProvider : GroupRowValueViewProviderBase {
		public GroupRowSummaryViewProvider(Context context, DataGridView dataGridView)
			: base(context, dataGridView) {
		}
		protected override DataTemplate GetDataTemplate() {
			return dataGridView.GroupSummaryTemplate;
		}
	}
}
