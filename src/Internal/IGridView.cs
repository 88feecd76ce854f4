/*
 * Defines what a platform grid view must do for the shared grid code: refresh headers, rows,
 * summaries and layout, scroll, move rows, open and close the in-place editor, and set focus. It
 * also applies the refresh, load-more, filter and size settings. Members that take the
 * DataGridView read its current settings from it; the others receive just the value to apply.
 * GridViewWrapper calls it and batches some of these calls.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	/// <summary>
	/// The platform view of the grid. Rows and the focused row are given by visible index.
	/// </summary>
	public interface IGridView {
		void UpdateHeaders(DataGridView grid);
		void MoveRow(int fromIndex, int toIndex, Action completion);
		void UpdateHeaderSettings(DataGridView grid);
		void UpdateTotalSummaries();
		void UpdateTotalSummaryPanel(DataGridView grid);
		void UpdateRowSettings(DataGridView grid);
		void UpdateRows();
		void UpdateTemplateColumn(DataGridView grid);
		void ScrollToColumn(int index);
		void ScrollToRow(int index);
		void Rebuild(DataGridView grid);
		void UpdatePullToRefresh(bool isActive);
		void UpdateLoadMore(bool isActive);
		void UpdateShouldRequestCustomCellAppearance(bool should);
		void EndRefreshing();
		void UpdateAppearance(DataGridView grid);
		/// <summary>
		/// GridViewWrapper hands this result back to its own caller unchanged.
		/// </summary>
		bool OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex);
		bool CloseInplaceEditor(bool applyChanges);
		void SetFocusedRowIndex(int visibleIndex);
		void UpdateSwipeItemsAppearance(DataGridView grid);
		void UpdateAllowCascadeUpdate(bool isActive);
		void UpdateAllowVirtualHorizontalScrolling(bool value);
		void UpdateShowFilterRow(bool value);
		void UpdateShowFilterIcon(bool value);
		void UpdateShowFilterIcon(bool? value, int columnIndex);
		void UpdateFilterRowHeight(double value);
		void UpdateMaximumHeight(double value);
		void UpdateMaximumWidth(double value);
		void UpdateRow(int visibleIndex);
		void UpdateColumnLayout(DataGridView grid);
		void SetReduceHeightToContent(bool reduceHeightToContent);
	}
}
