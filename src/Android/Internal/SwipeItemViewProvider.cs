/*
 * Creates the custom view for one swipe item on a given row, binding the template to the
 * SwipeItemData that the grid builds for that row and item. The template is fixed at construction:
 * SwipeHelper passes the item's own template or the grid's SwipeItemTemplate. A null selection
 * produces no view.
 */
using Android.Content;
using Microsoft.Maui.Controls;

using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class SwipeItemViewProvider : ViewProviderBase, ISwipeButtonViewProvider {
		readonly SwipeItem swipeItem;
		readonly DataTemplate swipeItemTemplate;
		public SwipeItemViewProvider(Context context, DataGridView dataGridView, SwipeItem swipeItem, DataTemplate swipeItemTemplate)
			: base(context, dataGridView) {
			this.swipeItem = swipeItem;
			this.swipeItemTemplate = swipeItemTemplate;
		}
		public global::Android.Views.View GetView(Context context, int rowIndex) {
			SwipeItemData bindingContext = dataGridView.GetSwipeItemModel(rowIndex, swipeItem);
			var template = swipeItemTemplate.SelectTemplate(bindingContext, dataGridView);
			return template == null ? null : GetTemplatedView(template, bindingContext);
		}
	}
}
