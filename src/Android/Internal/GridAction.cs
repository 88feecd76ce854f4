/*
 * Receives callbacks from the native Android grid and forwards each one to the DataGridView given
 * at construction. The callbacks cover taps, double taps, long presses, pull-to-refresh,
 * load-more, row drag and drop, cell selection and swipe buttons. Native GridElement values are
 * first mapped to DataGridElement. Visible row indexes are turned into row handles where the grid
 * API needs them.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Utils;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GridAction : Java.Lang.Object, DevExpress.Android.Grid.Providers.IGridAction {
		DataGridView Grid { get; }
		Context context;
		public GridAction(DataGridView grid, Context context) {
			Guard.ArgumentNotNull(grid, "grid");
			this.Grid = grid;
			this.context = context;
		}

		/// <summary>
		/// ColumnHeader, Row and GroupRow map one-to-one. Every other native element maps to
		/// TotalSummary.
		/// </summary>
		static DataGridElement ToForms(GridElement gridElement) {
			return gridElement == GridElement.ColumnHeader ? DataGridElement.ColumnHeader :
				gridElement == GridElement.Row ? DataGridElement.Row :
				gridElement == GridElement.GroupRow ? DataGridElement.GroupRow :
				 DataGridElement.TotalSummary;
		}
		public void PullTeRefresh() {
			Grid.StartPullToRefresh();
		}
		public void LoadMore() {
			Grid.StartLoadMore();
		}
		public void CellTap(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
			var element = ToForms(gridElement);
			// A Row tap that reports int.MinValue as its visible index is dropped before it
			// reaches the grid. Taps on other elements with that index are still forwarded.
			if(rowVisibleIndex == int.MinValue && element == DataGridElement.Row)
				return;
			Grid.ElementTap(rowVisibleIndex, columnIndex, element);
		}
		public void CellTapConfirmed(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
			Grid.ElementTapConfirmed(rowVisibleIndex, columnIndex, ToForms(gridElement));
		}
		public void CellDoubleTap(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
			Grid.ElementDoubleTap(rowVisibleIndex, columnIndex, ToForms(gridElement));
		}
		public void CellLongPress(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
			Grid.ElementLongPress(rowVisibleIndex, columnIndex, ToForms(gridElement));
		}
		public bool CanLoadMore() {
			return Grid.CanLoadMoreExecute();
		}
		public bool CanPullToRefresh() {
			return Grid.CanPullToRefreshExecute();
		}
		public bool CloseEditor(bool applyChanges) {
			return Grid.CloseEditor(applyChanges);
		}
		public bool CanDragRow(int index) {
			return Grid.CanDragRow(index);
		}
		public bool CanDropRow(int sourceIndex, int targetIndex) {
			return Grid.CanDropRow(sourceIndex, targetIndex);
		}
		public void DropRow(int sourceIndex, int targetIndex) {
			Grid.Drop(sourceIndex, targetIndex);
		}
		public void SelectionChanged(global::Android.Views.View cellView, int rowVisibleIndex, int columnIndex) {
			// Only cell views that are DXGridViewContainer instances whose element is bound to a
			// CellData are updated. Any other view is ignored.
			var container = cellView as DXGridViewContainer;
			if(container == null)
				return;
			var cellData = container.Element.BindingContext as CellData;
			if(cellData == null)
				return;
			var rowHandle = Grid.GetRowHandleByVisibleIndex(rowVisibleIndex);
			// The flag is recomputed on each call by comparing the cell's row handle with the
			// grid's selected handle, so cells of rows that lost selection are set back to false.
			cellData.IsSelected = Grid.SelectedRowHandle == rowHandle;
		}
		public bool SwipeButtonShowing(bool leadingSwipe, int rowIndex, int swipeItemIndex) {
			// swipeItemIndex indexes the start items for a leading swipe and the end items
			// otherwise. The visible row index is translated to a handle and row item, and the
			// result of the showing event is returned to the native grid.
			var items = leadingSwipe ? Grid.StartSwipeItems : Grid.EndSwipeItems;
			var swipeItem = items[swipeItemIndex];
			var handle = Grid.GetRowHandleByVisibleIndex(rowIndex);
			var rowItem = Grid.GetRowItem(handle);
			return Grid.RaiseSwipeItemShowing(swipeItem, handle, rowItem, leadingSwipe);
		}
	}
}
