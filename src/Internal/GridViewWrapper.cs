/*
 * Stands between the grid and its platform view and forwards most calls at once, but batches
 * refreshes. While BeginUpdate calls outnumber EndUpdate calls, row, header, rebuild and total
 * summary requests only set pending flags or collect row indexes. The last EndUpdate then replays
 * them once, in a fixed order. Row settings and appearance changes go through the same rebuild
 * path, so they are batched too. All other members pass straight to the view, locked or not.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	using System.Collections.Generic;
	/// <summary>
	/// Passes the grid's view calls to the platform view. Between BeginUpdate and EndUpdate the
	/// row, header, row settings and total summary updates are only noted, and EndUpdate applies
	/// each of them once.
	/// </summary>
	public class GridViewWrapper {
		readonly DataGridView grid;
		readonly IGridView view;
		/// <summary>
		/// A set, so a row requested several times in one batch is refreshed once: UpdateRow(3),
		/// UpdateRow(3), UpdateRow(5) gives one view.UpdateRow(3) and one view.UpdateRow(5).
		/// </summary>
		readonly HashSet<int> pendingRows = new HashSet<int>();
		/// <summary>
		/// Nesting depth of BeginUpdate; batching lasts while it is above zero.
		/// </summary>
		int lockCount;
		bool pendingAllRows, pendingHeaders, pendingRebuild, pendingTotalSummaries;
		public GridViewWrapper(DataGridView grid, IGridView view) {
			this.grid = grid;
			this.view = view;
		}
		bool IsLocked => lockCount > 0;
		public void BeginUpdate() {
			lockCount++;
		}
		public void EndUpdate() {
			// An unmatched EndUpdate at depth 0 does nothing, so the count never goes negative.
			// With nested calls (Begin, Begin, End) the count drops to 1 and returns, so only the
			// outer End flushes.
			if(lockCount == 0 || --lockCount > 0)
				return;
			if(pendingHeaders)
				view.UpdateHeaders(grid);
			// Headers go first, then rows. A rebuild covers all rows, and all rows cover single
			// rows, so the broadest request wins and any collected indexes are dropped without
			// being applied.
			if(pendingRebuild)
				view.Rebuild(grid);
			else if(pendingAllRows)
				view.UpdateRows();
			else
				foreach(int index in pendingRows)
					view.UpdateRow(index);
			if(pendingTotalSummaries)
				view.UpdateTotalSummaries();
			// Reset after replaying so the next batch starts empty.
			pendingHeaders = pendingRebuild = pendingAllRows = pendingTotalSummaries = false;
			pendingRows.Clear();
		}
		public void UpdateRows() {
			if(IsLocked)
				pendingAllRows = true;
			else
				view.UpdateRows();
		}
		public void UpdateRow(int visibleIndex) {
			// Negative indexes are dropped before batching, so they never reach the view.
			if(visibleIndex < 0)
				return;
			if(IsLocked)
				pendingRows.Add(visibleIndex);
			else
				view.UpdateRow(visibleIndex);
		}
		public void UpdateHeaders() {
			if(IsLocked)
				pendingHeaders = true;
			else
				view.UpdateHeaders(grid);
		}
		public void UpdateRowSettings() => Rebuild();
		public void UpdateAppearance() => Rebuild();
		public void Rebuild() {
			if(IsLocked)
				pendingRebuild = true;
			else
				view.Rebuild(grid);
		}
		public void UpdateTotalSummaries() {
			if(IsLocked)
				pendingTotalSummaries = true;
			else
				view.UpdateTotalSummaries();
		}
		/// <summary>
		/// From here on calls are not batched: they reach the view even between BeginUpdate and
		/// EndUpdate.
		/// </summary>
		public void MoveRow(int fromVisibleIndex, int toVisibleIndex, Action completion) => view.MoveRow(fromVisibleIndex, toVisibleIndex, completion);
		public void ScrollToRow(int visibleIndex) {
			if(visibleIndex >= 0)
				view.ScrollToRow(visibleIndex);
		}
		public void ScrollToColumn(int index) {
			if(index >= 0)
				view.ScrollToColumn(index);
		}
		public void UpdateMaximumWidth() => view.UpdateMaximumWidth(grid.MaximumWidthRequest);
		public void UpdateMaximumHeight() => view.UpdateMaximumHeight(grid.MaximumHeightRequest);
		public void UpdateHeaderSettings() => view.UpdateHeaderSettings(grid);
		public void UpdateTotalSummaryPanel() => view.UpdateTotalSummaryPanel(grid);
		public void UpdateSwipeItemsAppearance() => view.UpdateSwipeItemsAppearance(grid);
		public void UpdateColumnLayout() => view.UpdateColumnLayout(grid);
		public void UpdatePullToRefresh(bool isActive) => view.UpdatePullToRefresh(isActive);
		public void UpdateLoadMore(bool isActive) => view.UpdateLoadMore(isActive);
		public void EndRefreshing() => view.EndRefreshing();
		public void UpdateShouldRequestCustomCellAppearance(bool should) => view.UpdateShouldRequestCustomCellAppearance(should);
		public bool OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex) => view.OpenInplaceEditor(viewModel, rowVisibleIndex, columnIndex);
		public bool CloseInplaceEditor(bool applyChanges) => view.CloseInplaceEditor(applyChanges);
		public void SetFocusedRowIndex(int visibleIndex) => view.SetFocusedRowIndex(visibleIndex);
		public void UpdateAllowCascadeUpdate(bool isActive) => view.UpdateAllowCascadeUpdate(isActive);
		public void UpdateAllowVirtualHorizontalScrolling(bool value) => view.UpdateAllowVirtualHorizontalScrolling(value);
		public void UpdateShowFilterRow(bool value) => view.UpdateShowFilterRow(value);
		public void UpdateShowFilterIcon(bool value) => view.UpdateShowFilterIcon(value);
		public void UpdateShowFilterIcon(bool? value, int columnIndex) => view.UpdateShowFilterIcon(value, columnIndex);
		public void UpdateFilterRowHeight(double value) => view.UpdateFilterRowHeight(value);
		public void SetReduceHeightToContent(bool value) => view.SetReduceHeightToContent(value);
	}
}
