/*
 * Supplies group-row caption views from a template chosen in Columns order: the first grouped
 * column with a GroupCaptionTemplate wins, and otherwise the grid-wide GroupCaptionTemplate is
 * used.
 */
using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls;
using Java.Interop;

using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GroupRowValueViewProvider : GroupRowValueViewProviderBase {
		public GroupRowValueViewProvider(Context context, DataGridView dataGridView)
			: base(context, dataGridView) {
		}
		protected override DataTemplate GetDataTemplate() {
			foreach(var column in dataGridView.Columns) {
				// Templates on ungrouped columns are ignored.
				if(column.IsGrouped && column.GroupCaptionTemplate != null) {
					return column.GroupCaptionTemplate;
				}
			}
			return dataGridView.GroupCaptionTemplate;
		}
	}
}
