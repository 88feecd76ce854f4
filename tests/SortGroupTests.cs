/*
 * Tests for sorting and grouping: API calls and taps on the native grid reorder its rows, sort
 * modes keep each column's SortOrder and SortIndex, sorts can come from XAML, AllowSort gates
 * taps, custom handlers decide order and grouping, date intervals set group keys, and expand or
 * collapse events can cancel. Create builds the Customer, Total, Date grid over Order.Sample;
 * Sorts writes every column as "SortOrder/SortIndex" in column order so one string compares the
 * whole sort state.
 */
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Controls.Xaml;

namespace DataGrid.Tests;

public class SortGroupTests {
	static (DataGridView grid, GridControl native) Create() => GridHost.Create(Order.Sample(),
		new TextColumn { FieldName = "Customer" },
		new NumberColumn { FieldName = "Total", DisplayFormat = "n2" },
		new DateColumn { FieldName = "Date", DisplayFormat = "yyyy-MM-dd" });
	static string[] Column(GridControl native, int index) => native.Rows.Select(r => r[index]).ToArray();
	static string Sorts(DataGridView grid) => string.Join(" ", grid.Columns.Select(c => $"{c.SortOrder}/{c.SortIndex}"));

	[Fact]
	public void SortByHeaderTapAndClearSortingReorderNativeRows() {
		var (grid, native) = Create();
		grid.SortBy("Total", DataSortOrder.Descending);
		Assert.Equal(new[] { "310.25", "120.50", "80.00", "42.00" }, Column(native, 1));
		// The tap gets the element, the row (-1 for a header) and the column index. In Single mode
		// tapping Customer replaces the Total sort with an ascending one, and a second tap turns
		// it descending.
		native.Tap(GridElement.ColumnHeader, -1, 0);
		Assert.Equal(new[] { "Alice", "Alice", "Bob", "Carol" }, Column(native, 0));
		native.Tap(GridElement.ColumnHeader, -1, 0);
		Assert.Equal(new[] { "Carol", "Bob", "Alice", "Alice" }, Column(native, 0));
		grid.ClearSorting();
		// With no sort, rows return to source order.
		Assert.Equal(new[] { "Bob", "Alice", "Carol", "Alice" }, Column(native, 0));
	}

	[Fact]
	public void GroupByShowsGroupRowsAndGroupRowTapCollapses() {
		var (grid, native) = Create();
		// Grouped rows leave the Customer cells, so Total moves to column 0 under each "Customer:
		// …" group row; group handles are negative: Alice -1, Bob -2, Carol -3.
		grid.GroupBy("Customer");
		Assert.Equal(new[] { "Customer: Alice", "80.00", "42.00", "Customer: Bob", "120.50", "Customer: Carol", "310.25" }, Column(native, 0));
		native.Tap(GridElement.GroupRow, 0, 0);
		Assert.True(native.Groups[0].IsCollapsed);
		Assert.Equal(new[] { "Customer: Alice", "Customer: Bob", "120.50", "Customer: Carol", "310.25" }, Column(native, 0));
		Assert.Equal(2, grid.GetChildRowCount(-1));
		// Alice's second child is handle 3, her 42.00 order.
		Assert.Equal(3, grid.GetChildRowHandle(-1, 1));
		Assert.Equal(-1, grid.GetParentRowHandle(3));
		Assert.Equal("Carol", grid.GetGroupValue(-3));
		grid.ClearGrouping();
		Assert.False(grid.IsGrouped);
		Assert.Equal(DataGridView.InvalidRowHandle, grid.GetParentRowHandle(3));
		Assert.Equal(4, native.Rows.Count);
	}

	// Single keeps one sorted column, Multiple orders them by SortIndex.
	[Theory]
	[InlineData(GridSortMode.Single, "None/-1 Descending/1 None/-1", new[] { "310.25", "120.50", "80.00", "42.00" })]
	[InlineData(GridSortMode.Multiple, "Ascending/0 Descending/1 None/-1", new[] { "80.00", "42.00", "120.50", "310.25" })]
	public void SortModeDecidesHowManyColumnsSort(GridSortMode mode, string sorts, string[] totals) {
		// In Single mode the second SortBy clears Customer and keeps the index 1 it was given; in
		// Multiple, Customer (index 0) leads, so the Alices' 80 and 42 come before Bob and Carol.
		var (grid, native) = Create();
		grid.SortMode = mode;
		grid.SortBy("Customer");
		grid.SortBy("Total", DataSortOrder.Descending, 1);
		Assert.Equal(sorts, Sorts(grid));
		Assert.Equal(totals, Column(native, 1));
	}

	[Fact]
	public void SwitchingSortModeKeepsTheSortedColumnsIndexes() {
		var (grid, native) = Create();
		grid.SortBy("Total", DataSortOrder.Descending);
		// After the switch Total is reported at index 0, and the Date tap then adds an ascending
		// sort at index 1.
		grid.SortMode = GridSortMode.Multiple;
		Assert.Equal("None/-1 Descending/0 None/-1", Sorts(grid));
		native.Tap(GridElement.ColumnHeader, -1, 2);
		Assert.Equal("None/-1 Descending/0 Ascending/1", Sorts(grid));
		// Back in Single mode only Total stays sorted, reported at index 1, and rows still lead
		// with 310.25.
		grid.SortMode = GridSortMode.Single;
		Assert.Equal("None/-1 Descending/1 None/-1", Sorts(grid));
		Assert.Equal("310.25", native.Rows[0][1]);
	}

	// A cleared single sort leaves no index behind that a later pass would sort by again.
	[Fact]
	public void ClearSortingInSingleModeLeavesNoSortedColumn() {
		var (grid, native) = Create();
		grid.SortBy("Total", DataSortOrder.Descending);
		grid.ClearSorting();
		Assert.Equal("None/-1 None/-1 None/-1", Sorts(grid));
		// The switch must not revive the cleared sort, so rows stay in source order.
		grid.SortMode = GridSortMode.Multiple;
		Assert.Equal(new[] { "Bob", "Alice", "Carol", "Alice" }, Column(native, 0));
	}

	[Theory]
	[InlineData(GridSortMode.Single, "None/-1 None/-1 Descending/1")]
	[InlineData(GridSortMode.Multiple, "Ascending/2 Descending/1 Descending/0")]
	public void SortSetInXamlBeforeInitializationApplies(GridSortMode mode, string sorts) {
		// Sort properties are set in XAML before a source or native grid exists. Date (index 0)
		// leads in Multiple mode and is the one kept in Single mode, so both show dates
		// descending.
		var grid = new DataGridView().LoadFromXaml($@"<DataGridView xmlns=""clr-namespace:DevExpress.Maui.DataGrid;assembly=DevExpress.Maui.DataGrid"" SortMode=""{mode}"">
			<DataGridView.Columns>
				<TextColumn FieldName=""Customer"" SortOrder=""Ascending"" SortIndex=""2"" />
				<NumberColumn FieldName=""Total"" SortOrder=""Descending"" SortIndex=""1"" />
				<DateColumn FieldName=""Date"" SortOrder=""Descending"" SortIndex=""0"" DisplayFormat=""MM-dd"" />
			</DataGridView.Columns></DataGridView>");
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);
		Assert.Equal(sorts, Sorts(grid));
		Assert.Equal(new[] { "03-20", "03-02", "02-07", "01-15" }, Column(native, 2));
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void HeaderTapSortsOnlyWhereAllowed(bool gridAllows, bool columnAllows) {
		var (grid, native) = Create();
		grid.AllowSort = gridAllows;
		grid.Columns["Customer"].AllowSort = columnAllows;
		// Tapping Customer's header must leave it unsorted whether the grid or the column forbids
		// it; Bob stays first.
		native.Tap(GridElement.ColumnHeader, -1, 0);
		Assert.Equal(DataSortOrder.None, grid.Columns["Customer"].SortOrder);
		Assert.Equal("Bob", native.Rows[0][0]);
	}

	[Fact]
	public void CustomSortDecidesTheOrderOfTwoRows() {
		var (grid, native) = Create();
		// Names compare by length, and other columns get null and keep the default comparison.
		// Descending puts the five-letter Alice, Carol, Alice before Bob, and the equal names keep
		// source order.
		grid.CustomSort += (s, e) => e.Result = e.Column.FieldName == "Customer" ? ((string)e.Value1).Length.CompareTo(((string)e.Value2).Length) : null;
		grid.SortBy("Customer", DataSortOrder.Descending);
		Assert.Equal(new[] { "Alice", "Carol", "Alice", "Bob" }, Column(native, 0));
	}

	// In Single mode the grouped column's own order does not take the sort from the sorted column.
	[Fact]
	public void GroupedColumnOrderKeepsTheSortedColumn() {
		var (grid, native) = Create();
		grid.GroupBy("Customer");
		grid.SortBy("Total");
		// Customer descending gives Carol, Bob, Alice, and inside Alice Total stays ascending:
		// 42.00, then 80.00.
		grid.Columns["Customer"].SortOrder = DataSortOrder.Descending;
		Assert.Equal(DataSortOrder.Ascending, grid.Columns["Total"].SortOrder);
		Assert.Equal(new[] { "Customer: Carol", "310.25", "Customer: Bob", "120.50", "Customer: Alice", "42.00", "80.00" }, Column(native, 0));
	}

	[Fact]
	public void OneGroupedColumnAtMostAndNotTheOnlyVisibleOne() {
		var (grid, native) = Create();
		grid.GroupBy("Customer");
		// Grouping by Total moves the grouping off Customer; four distinct totals give four
		// groups.
		grid.GroupBy(grid.Columns["Total"]);
		Assert.Equal(new[] { false, true, false }, grid.Columns.Select(c => c.IsGrouped));
		Assert.Equal(4, grid.GroupCount);
		var (single, singleNative) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" });
		// Grouping the only column would leave no visible column, so the call is ignored and four
		// plain rows remain.
		single.GroupBy("Customer");
		Assert.False(single.IsGrouped);
		Assert.Equal(4, singleNative.Rows.Count);
	}

	[Theory]
	[InlineData(DataGroupInterval.Default, "Date: 01-15|Date: 02-07|Date: 03-02|Date: 03-20")]
	[InlineData(DataGroupInterval.Month, "Date: January 2026|Date: February 2026|Date: March 2026")]
	[InlineData(DataGroupInterval.Quarter, "Date: Q1 2026")]
	[InlineData(DataGroupInterval.Year, "Date: 2026")]
	public void GroupIntervalGroupsDates(DataGroupInterval interval, string groups) {
		var items = Order.Sample();
		// Orders over 100 move to 09:00 and the rest to 17:00, so the groups below show that the
		// time of day is ignored. Default gives four days, Month three (two March dates), Quarter
		// and Year one each.
		items.ForEach(o => o.Date = o.Date.AddHours(o.Total > 100 ? 9 : 17));
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" },
			new DateColumn { FieldName = "Date", DisplayFormat = "MM-dd", GroupInterval = interval });
		grid.GroupBy("Date");
		// Null entries in native.Groups are skipped; group handle -1 - g is the g-th group.
		Assert.Equal(groups, string.Join("|", native.Groups.Where(g => g != null).Select(g => g.GroupText)));
		Assert.Equal(groups, string.Join("|", Enumerable.Range(0, grid.GroupCount).Select(g => "Date: " + grid.GetGroupDisplayText(-1 - g))));
	}

	[Fact]
	public void TimeColumnGroupsByValueUnlessAnIntervalIsSet() {
		var items = new List<Order> { new("A", 1, new DateTime(2026, 1, 1, 9, 30, 0)), new("B", 2, new DateTime(2026, 1, 2, 9, 30, 0)) };
		// The two values differ only by day, so grouping by value gives two groups and a Month
		// interval one.
		var (grid, _) = GridHost.Create(items, new TextColumn { FieldName = "Customer" }, new TimeColumn { FieldName = "Date", GroupInterval = DataGroupInterval.None });
		grid.GroupBy("Date");
		Assert.Equal(2, grid.GroupCount);
		grid.Columns["Date"].GroupInterval = DataGroupInterval.Month;
		Assert.Equal(1, grid.GroupCount);
	}

	[Fact]
	public void CustomGroupAndCustomGroupDisplayTextShapeGroupRows() {
		var (grid, native) = Create();
		// Names starting before 'C' count as equal, so Bob and both Alices form one three-row
		// group and Carol another; the merged group is shown as Alice.
		grid.CustomGroup += (s, e) => e.GroupsEqual = ((string)e.Value1)[0] < 'C' == ((string)e.Value2)[0] < 'C';
		grid.CustomGroupDisplayText += (s, e) => e.DisplayText = e.DisplayText + " and more";
		grid.GroupBy("Customer");
		Assert.Equal(new[] { "Customer: Alice and more", "Customer: Carol and more" }, native.Groups.Where(g => g != null).Select(g => g.GroupText));
		Assert.Equal(3, grid.GetChildRowCount(-1));
		Assert.Equal("Alice and more", grid.GetGroupDisplayValue(-1));
	}

	[Fact]
	public void GroupExpandingCanCancelUnlessEventsAreSkipped() {
		var (grid, native) = Create();
		grid.GroupBy("Customer");
		var seen = new List<int>();
		// Every expand is cancelled, and each expand and collapse is recorded.
		grid.GroupExpanding += (s, e) => { seen.Add(e.RowHandle); e.Cancel = true; };
		grid.GroupCollapsed += (s, e) => seen.Add(e.RowHandle);
		// All groups collapse, leaving the three group rows; the collapse is reported once, with
		// InvalidRowHandle.
		grid.CollapseAllGroups();
		Assert.Equal(3, native.Rows.Count);
		// The tap on Bob (-2) and the call for Carol (-3) are both cancelled, so they only add to
		// the log.
		native.Tap(GridElement.GroupRow, 1, 0);
		grid.ExpandGroupRow(-3);
		Assert.Equal(3, native.Rows.Count);
		// Passing false skips the events, so Bob opens despite the handler.
		grid.ExpandGroupRow(-2, false);
		Assert.Equal(new[] { true, false, true }, native.Groups.Where(g => g != null).Select(g => g.IsCollapsed));
		Assert.Equal(new[] { DataGridView.InvalidRowHandle, -2, -3 }, seen);
		// Collapse is now off, so the tap on Alice leaves the four rows: three group rows and
		// Bob's order.
		grid.AllowGroupCollapse = false;
		native.Tap(GridElement.GroupRow, 0, 0);
		Assert.Equal(4, native.Rows.Count);
	}

	[Fact]
	public void GroupsStartCollapsedWithoutAutoExpand() {
		// The column is grouped before binding, so the groups start as three collapsed rows;
		// AutoExpandAllGroups then opens them, adding four data rows for seven in all.
		var grid = new DataGridView { GroupsInitiallyExpanded = false };
		grid.Columns.Add(new TextColumn { FieldName = "Customer", IsGrouped = true });
		grid.Columns.Add(new NumberColumn { FieldName = "Total" });
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);
		Assert.Equal(3, native.Rows.Count);
		grid.AutoExpandAllGroups = true;
		Assert.Equal(7, native.Rows.Count);
		Assert.False(grid.IsGroupCollapsed(-2));
	}
}
