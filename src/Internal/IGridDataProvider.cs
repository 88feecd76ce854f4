namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	/// <summary>
	/// What the native grid reads through the Android data provider. Rows are addressed by visible
	/// index (rowIndex and visibleIndex alike).
	/// </summary>
	public interface IGridDataProvider {
		int VisibleRowCount { get; }
		object GetCellValue(string fieldName, int rowIndex);
		string GetCellDisplayText(string fieldName, int visibleIndex);
		Type GetColumnType(string fieldName);
		string GetDisplayText(object value, string fieldName, int rowIndex);
		GroupRowData GetGroupRowData(int rowIndex, GroupRowData groupRowData);
		string[] GetTotalSummary(int columnVisibleIndex);
		bool IsGroupRow(int rowIndex);
		string SetCellValue(string fieldName, int rowIndex, object value);
		string GetCellErrorText(string fieldName, int visibleIndex);
	}
}
