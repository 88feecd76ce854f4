/*
 * Turns group-row data into native views, using a template that each subclass picks through
 * GetDataTemplate. GetView and CanUpdate both select a template against the row's GroupRowData. A
 * row whose selection yields null therefore gets no view and reports that it cannot be updated.
 * UpdateView refreshes an existing container in place, with the row's GroupText as the fallback
 * text.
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
	public abstract class GroupRowValueViewProviderBase : ViewProviderBase, IGroupRowValueViewProvider {
		protected abstract DataTemplate GetDataTemplate();
		protected GroupRowValueViewProviderBase(Context context, DataGridView dataGridView)
			: base(context, dataGridView) {
		}
		public bool CanUpdate(int rowIndex) {
			object bindingContext = GetBindingContext(rowIndex);
			var template = GetDataTemplate().SelectTemplate(bindingContext, dataGridView);
			return template != null;
		}
		public global::Android.Views.View GetView(Context context, int rowIndex) {
			object bindingContext = GetBindingContext(rowIndex);
			DataTemplate template = GetDataTemplate().SelectTemplate(bindingContext, dataGridView);
			return template == null ? null : GetTemplatedView(template, bindingContext);
		}
		public void UpdateView(Context context, global::Android.Views.View view, int rowIndex) {
			// The view must be a DXGridViewContainer; any other type makes this cast throw
			// InvalidCastException.
			DXGridViewContainer container = (DXGridViewContainer)view;
			UpdateContentCore(container, GetDataTemplate(), GetBindingContext(rowIndex), (object bindingContext) => { return ((GroupRowData)bindingContext).GroupText; }, rowIndex);
		}
		object GetBindingContext(int rowIndex) {
			return ((IGridDataProvider)dataGridView).GetGroupRowData(rowIndex, null);
		}
	}
}
