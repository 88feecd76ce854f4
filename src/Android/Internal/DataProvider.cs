/*
 * Adapts a MAUI-side IGridDataProvider to the native Android grid's IDataProvider, so the native
 * control reads row counts, cell values, display and error texts, group info and total summaries
 * through it. Values sent to the native side pass through ValueConverter.ConvertToNative. Values
 * coming back are converted with ConvertFromNative to the column's type before they reach the
 * wrapped provider.
 */
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using Java.Lang;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class DataProvider : Java.Lang.Object, DevExpress.Android.Grid.Providers.IDataProvider {
		readonly IGridDataProvider dataProvider;
		public DataProvider(IGridDataProvider dataProvider) {
			this.dataProvider = dataProvider;
		}
		public int RowCount {
			get {
				return dataProvider.VisibleRowCount;
			}
		}
		public Object GetValue(string fieldName, int rowIndex) {
			var value = dataProvider.GetCellValue(fieldName, rowIndex);
			return ValueConverter.ConvertToNative(value);
		}
		public string GetDisplayText(string fieldName, int visibleIndex) {
			return dataProvider.GetCellDisplayText(fieldName, visibleIndex);
		}
		public string GetDisplayText(Object value, string fieldName, int rowIndex) {
			// The native value is converted to the column's declared type first, so the wrapped
			// provider formats a value of the same type as the source data.
			var newValue = ValueConverter.ConvertFromNative(value, dataProvider.GetColumnType(fieldName));
			return dataProvider.GetDisplayText(newValue, fieldName, rowIndex);
		}
		public GroupInfo GetGroupInfo(int rowIndex) {
			// A null result from GetGroupRowData is passed to the native side as null, not as an
			// empty GroupInfo.
			var data = dataProvider.GetGroupRowData(rowIndex, null);
			if(data == null) {
				return null;
			}
			return new GroupInfo(data.GroupText, data.Summary, data.IsCollapsed);
		}
		public string GetTotalSummary(int columnVisibleIndex) {
			var summaries = dataProvider.GetTotalSummary(columnVisibleIndex);
			// A null or empty summary array yields null. Several summaries for one column are
			// joined with newlines, e.g. ["Sum=10", "Max=4"] becomes "Sum=10\nMax=4".
			if(summaries == null || summaries.Length == 0)
				return null;

			var text = summaries[0];
			for(int i = 1; i < summaries.Length; i++) {
				text += $"\n{summaries[i]}";
			}
			return text;
		}
		public bool IsGroupRow(int rowIndex) {
			return dataProvider.IsGroupRow(rowIndex);
		}
		public string SetCellValue(string fieldName, int rowIndex, Object value) {
			// As in GetDisplayText, the incoming native value is converted to the column type
			// before it is stored.
			var newValue = ValueConverter.ConvertFromNative(value, dataProvider.GetColumnType(fieldName));
			return dataProvider.SetCellValue(fieldName, rowIndex, newValue);
		}
		public string GetCellErrorText(string fieldName, int visibleIndex) {
			return dataProvider.GetCellErrorText(fieldName, visibleIndex);
		}
	}
}
