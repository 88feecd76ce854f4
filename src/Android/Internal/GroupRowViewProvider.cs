/*
 * Builds and refreshes whole group rows from the grid's GroupRowTemplate, with each row's
 * GroupRowData as the binding context. CanUpdate reports whether template selection yields a
 * template for that row. GetView hands the selected template to GetTemplatedView. UpdateView
 * reuses an existing DXGridViewContainer and falls back to the row's GroupText.
 */
using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls;
using Java.Interop;

using DevExpress.Android.Core;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GroupRowViewProvider : ViewProviderBase, IGroupRowViewProvider {
		public GroupRowViewProvider(Context context, DataGridView dataGridView)
			: base(context, dataGridView) {
		}
		public global::Android.Views.View GetView(Context context, int rowIndex) {
			object bindingContext = GetBindingContext(rowIndex);
			var template = dataGridView.GroupRowTemplate.SelectTemplate(bindingContext, dataGridView);
			return GetTemplatedView(template, bindingContext);
		}
		/// <summary>
		/// Names the GroupText property of the binding context, which is the same value that
		/// UpdateView's fallback lambda returns.
		/// </summary>
		protected override string DefaultTemplatePath {
			get {
				return "GroupText";
			}
		}
		public void UpdateView(Context context, global::Android.Views.View view, int rowIndex) {
			DXGridViewContainer container = (DXGridViewContainer)view;
			UpdateContentCore(container, dataGridView.GroupRowTemplate, GetBindingContext(rowIndex), (object bindingContext) => { return ((GroupRowData)bindingContext).GroupText; }, rowIndex);
		}
		public bool CanUpdate(int rowIndex) {
			object bindingContext = GetBindingContext(rowIndex);
			var template = dataGridView.GroupRowTemplate.SelectTemplate(bindingContext, dataGridView);
			return template != null;
		}
		object GetBindingContext(int rowIndex) {
			return ((IGridDataProvider)dataGridView).GetGroupRowData(rowIndex, null);
		}
	}
}
