/*
 * Declares the option enums for the grid's public settings and the column-provider interface. Two
 * internal enums, one for editing-row actions and one for swipe-button sides, are declared
 * alongside them.
 */
namespace DevExpress.Maui.DataGrid {
	public enum AutoGenerateColumnsMode {
		Auto,
		Add,
		Replace,
		None,
	}
	public enum DataGridElement {
		ColumnHeader,
		Row,
		GroupRow,
		TotalSummary
	}
	enum EditingRowAction {
		Apply,
		Cancel
	}
	public enum EditorShowMode {
		Never,
		Tap,
		TapSelectedRow,
		DoubleTap
	}
	public enum FixedStyle {
		None,
		Start,
		End
	}
	/// <summary>
	/// Flag values combine: Both is 3, the union of Start (1) and End (2), so a Both value also
	/// tests positive for Start and for End.
	/// </summary>
	[System.Flags]
	public enum FullSwipeMode {
		None = 0,
		Start = 1 << 0,
		End = 1 << 1,
		Both = Start | End
	}
	/// <summary>
	/// SortingColumnManager.Create builds the single-column manager for Single and the
	/// multiple-column manager for any other value.
	/// </summary>
	public enum GridSortMode {
		Single,
		Multiple
	}
	public enum GridStringId {
		GridOutlookIntervals,
		EditorFormPage_Save,
		TotalSummaryDisplayFormat,
		GroupSummaryCountDisplayFormat,
		GroupCaptionDisplayFormat,
		GroupSummaryShortDisplayFormat,
		GroupSummaryDisplayFormat,
		GroupIntervalYearDisplayFormat,
		GroupIntervalMonthDisplayFormat,
		EditorFormPage_EditValues,
		Caption_SummaryNone,
		Caption_SummarySum,
		Caption_SummaryMin,
		Caption_SummaryMax,
		Caption_SummaryCount,
		Caption_SummaryAverage,
		Caption_SummaryCustom
	}
	public interface IGridColumnsProvider {
		System.Collections.Generic.IList<GridColumn> GenerateColumns();
	}
	public enum RestoreCollectionsMode {
		Reset,
		Apply
	}
	public enum SelectionMode {
		None,
		Single
	}
	enum SwipeButtonLocation {
		Start,
		End
	}
}
