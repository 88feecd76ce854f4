// Stand-in for the vendor's data library (…Data and the data enums of …Maui.Core): sort, summary, group and filter kinds and the custom summary arguments.
using System;

namespace DevExpress.Maui.Core {
	public enum DataSortOrder { None, Ascending, Descending }
	public enum DataSummaryType { None, Sum, Min, Max, Count, Average, Custom }
	public enum DataSummaryProcess { Start, Calculate, Finalize }
	public enum DataGroupInterval { Default, None, Value, Date, Day, Month, Quarter, Year, DateRecursive, DateTimeRecursive }
	public enum DataFilterCondition { Default, Contains, StartsWith, Equals, Lookup }
	public enum DataFilterMode { Default, Value }
}

namespace DevExpress.Data {
	public enum UnboundDataType { Default, Object, Integer, Decimal, DateTime, String, Boolean }
	public enum CustomSummaryProcess { Start, Calculate, Finalize }
	public class CustomSummaryEventArgs : EventArgs {
		readonly Func<string, object> getValue;
		public CustomSummaryEventArgs(Func<string, object> getValue) {
			this.getValue = getValue;
		}
		public CustomSummaryProcess SummaryProcess { get; set; }
		public bool IsGroupSummary { get; set; }
		public bool IsTotalSummary => !IsGroupSummary;
		public object Item { get; set; }
		public object FieldValue { get; set; }
		public object Row { get; set; }
		public int RowHandle { get; set; }
		public int GroupRowHandle { get; set; }
		public object TotalValue { get; set; }
		public bool TotalValueReady { get; set; }
		public object GetValue(string fieldName) => getValue(fieldName);
	}
}
