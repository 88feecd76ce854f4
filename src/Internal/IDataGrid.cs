namespace DevExpress.Maui.DataGrid.Internal {
	/// <summary>
	/// The grid as its data engine sees it: columns, summaries, the custom data events and the view
	/// updates the engine asks for after its data changed. Rows are given by source index.
	/// </summary>
	public interface IDataGrid {
		GridColumnCollection Columns { get; }
		SummaryCollection TotalSummaries { get; }
		SummaryCollection GroupSummaries { get; }
		bool RaiseCustomRowFilter(int sourceIndex, object item, bool visible);
		int? RaiseCustomColumnSort(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2);
		bool? RaiseCustomColumnGroup(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2);
		object RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value);
		void RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value);
		void RaiseCustomSummary(DevExpress.Data.CustomSummaryEventArgs e);
		void UpdateRowsInNative();
		void CloseEditorOnUpdateRows();
		void ResetSelection();
		void OnDataControllerCloseEditing();
	}
}
