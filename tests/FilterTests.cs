/*
 * Tests filtering as seen in the rows the native grid reads. It covers FilterString parsing and
 * evaluation, auto filter row editors opened by tapping the native filter row, merging and
 * clearing per-column criteria, and CustomFilter decisions per row. Col joins one native column's
 * display text across the visible rows, so each assert reads the filter's result as a string. As
 * the assertions show, the sample orders' totals in source order are 120.5, 80, 310.25 and 42,
 * with the second and fourth paid.
 */
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Data.Filtering;
using DevExpress.Maui;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;

namespace DataGrid.Tests;

public class FilterTests {
	public enum Size { Small, Big }
	public class Shift {
		public string Name { get; set; }
		public int Count { get; set; }
		public DateTime Day { get; set; }
		public TimeSpan Start { get; set; }
		public bool Done { get; set; }
		public Size Size { get; set; }
	}
	/// <summary>
	/// Rows are read in visible order, so sorting or filtering changes the result.
	/// </summary>
	static string Col(GridControl native, int column) => string.Join(",", native.Rows.Select(r => r[column]));
	/// <summary>
	/// Taps the native filter row at the given column. The as-cast and null-conditional return null
	/// when no editor opens, rather than throwing.
	/// </summary>
	static VisualElement OpenFilterCell(GridControl native, int column) {
		native.Tap(GridElement.Row, GridControl.FilterRowIndex, column);
		return (native.EditorView as DXGridViewContainer)?.Element;
	}
	static (DataGridView grid, GridControl native) CreateOrders() =>
		GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" });

	[Fact]
	public void FilterStringAndAutoFilterRowFilterTheRowsTheNativeGridReads() {
		var (grid, native) = CreateOrders();
		// Only the 80 row is excluded, and the others keep source order.
		grid.FilterString = "[Total] > 50";
		Assert.Equal("Bob,Alice,Carol", Col(native, 0));
		grid.ShowAutoFilterRow = true;
		((TextEditBase)OpenFilterCell(native, 0)).Text = "LI";
		Assert.Equal("80", Col(native, 1));
		Assert.Equal("[Total] > 50 And Contains([Customer], 'LI')", grid.ActualFilterString);
		// Ending the edit keeps the applied filter.
		Assert.True(native.EndEditing(true));
		Assert.Equal("80", Col(native, 1));
		// ClearFilter resets FilterString and every column's AutoFilterValue.
		grid.ClearFilter();
		Assert.Equal(4, native.Rows.Count);
		Assert.Null(grid.Columns["Customer"].AutoFilterValue);
		Assert.Equal(string.Empty, grid.FilterString + grid.ActualFilterString);
	}

	// Each case takes other parser and evaluator branches; the text the grid shows parses back to the same filter.
	[Theory]
	[InlineData("[Total] >= 80 And [Total] < 310.25", "120.5,80")]
	[InlineData("[Customer] = 'Alice' Or [Customer] = 'Carol' And [Paid] = True", "80,42")]
	[InlineData("Not ([Paid] = True Or [Total] > 300m)", "120.5")]
	[InlineData("(StartsWith([Customer], 'a') Or Contains([Customer], 'OB')) And Not EndsWith([Customer], 'E')", "120.5")]
	[InlineData("[Total] In (42, 120.5, 7)", "120.5,42")]
	[InlineData("[Date] Between (#2026-02-01#, #2026-03-02#)", "120.5,42")]
	[InlineData("[Customer] Is Not Null And [Date] < '2026-02-01'", "80")]
	[InlineData("[Customer] Is Null Or [Paid] = False And [Total] <> 120.5", "310.25")]
	public void FilterStringIsParsedAndEvaluatedOnEachRow(string filter, string totals) {
		// In the second case And binds tighter than Or: the Or term keeps totals 80 and 42, and
		// the And term matches no paid row, giving "80,42".
		var (grid, native) = CreateOrders();
		grid.FilterString = filter;
		Assert.Equal(totals, Col(native, 1));
		// The shown text round-trips: parsing ActualFilterString yields an operator equal to
		// FilterExpression.
		Assert.Equal(grid.FilterExpression, CriteriaOperator.Parse(grid.ActualFilterString));
	}

	[Theory]
	[InlineData("[Total] >> 100")]
	[InlineData("[Customer] = 'Bob")]
	[InlineData("[Customer = 'Bob'")]
	[InlineData("Like([Customer], 'B%')")]
	[InlineData("Contains([Customer])")]
	[InlineData("[Customer] Is 'Bob'")]
	[InlineData("[Total] In (1, 2")]
	[InlineData("[Total] = 1 2")]
	[InlineData("[Date] = #2026-13-45#")]
	[InlineData("[Customer] = \"Bob\"")]
	public void TextThatDoesNotParseGivesNoFilter(string text) {
		Assert.Null(CriteriaOperator.TryParse(text));
		var (grid, native) = CreateOrders();
		grid.FilterString = "[Paid] = True";
		// Unparsable text replaces the earlier valid filter instead of keeping it, so all four
		// rows show.
		grid.FilterString = text;
		Assert.Equal(4, native.Rows.Count);
		Assert.Null(grid.FilterExpression);
		Assert.Equal(string.Empty, grid.ActualFilterString);
	}

	[Fact]
	public void MergeAndClearColumnFiltersReplaceOnlyTheirColumnsParts() {
		// MergeColumnFilters replaces top-level And operands that name a column in the new
		// criteria, in their original place. Operands for new columns are appended. The grouped Or
		// stays even though it mentions Total, as the next asserts show.
		var (grid, native) = CreateOrders();
		grid.FilterString = "[Customer] = 'Alice' And [Total] > 50 And ([Paid] = True Or [Total] > 300)";
		Assert.Equal("80", Col(native, 1));
		grid.MergeColumnFilters("[Customer] = 'Carol'");
		Assert.Equal("[Customer] = 'Carol' And [Total] > 50 And ([Paid] = True Or [Total] > 300)", grid.FilterString);
		Assert.Equal("310.25", Col(native, 1));
		grid.MergeColumnFilters(CriteriaOperator.Parse("[Total] < 100 And [Date] >= #2026-01-20#"));
		Assert.Equal("[Customer] = 'Carol' And [Total] < 100 And ([Paid] = True Or [Total] > 300) And [Date] >= #2026-01-20#", grid.FilterString);
		Assert.Empty(native.Rows);
		// An unparsable merge leaves the filter as it was.
		grid.MergeColumnFilters("[Total] <");
		Assert.Empty(native.Rows);
		// Removing the Customer operand leaves Total < 100, the Or group and the date bound, which
		// only the 42 row meets.
		grid.ClearColumnFilter("Customer");
		Assert.Equal("42", Col(native, 1));
		// Clearing Total removes only its top-level operand; the Or group that mentions Total
		// survives.
		grid.ClearColumnFilter(grid.Columns["Total"]);
		Assert.Equal("([Paid] = True Or [Total] > 300) And [Date] >= #2026-01-20#", grid.ActualFilterString);
		Assert.Equal("310.25,42", Col(native, 1));
	}

	[Fact]
	public void CustomFilterDecidesEachRowStartingFromTheFilterResult() {
		var (grid, native) = CreateOrders();
		var seen = new List<bool>();
		// The handler receives Visible as the filter decided and may flip it. For "[Paid] = False"
		// it sees true, false, true, false, and flipping source index 1 shows 120.5, 80 and
		// 310.25.
		grid.CustomFilter += (s, e) => {
			seen.Add(e.Visible);
			e.Visible = e.Visible != (e.SourceIndex == 1);
		};
		grid.FilterString = "[Paid] = False";
		Assert.Equal(new[] { true, false, true, false }, seen);
		Assert.Equal("120.5,80,310.25", Col(native, 1));
	}

	[Fact]
	public void AutoFilterCellsOfEachColumnTypeFilterWithTheirCondition() {
		var shifts = new List<Shift> {
			new() { Name = "Ann", Count = 1, Day = new DateTime(2026, 1, 5, 10, 0, 0), Start = new TimeSpan(9, 0, 0), Done = true },
			new() { Name = "Bob", Count = 2, Day = new DateTime(2026, 1, 5), Start = new TimeSpan(14, 30, 0), Size = Size.Big },
			new() { Name = "Abby", Count = 3, Day = new DateTime(2026, 2, 5), Start = new TimeSpan(9, 0, 0), Done = true, Size = Size.Big },
		};
		// Each column type filters with its own condition: text contains, numbers equal, dates and
		// times by their rules, a check box by state, and a picker through a list.
		var (grid, native) = GridHost.Create(shifts, new TextColumn { FieldName = "Name" }, new NumberColumn { FieldName = "Count" },
			new DateColumn { FieldName = "Day" }, new TimeColumn { FieldName = "Start" }, new CheckBoxColumn { FieldName = "Done" }, new PickerColumn { FieldName = "Size" });
		grid.ShowAutoFilterRow = true;
		((TextEditBase)OpenFilterCell(native, 0)).Text = "b";
		Assert.Equal("Bob,Abby", Col(native, 0));
		grid.Columns["Name"].AutoFilterCondition = DataFilterCondition.StartsWith;
		Assert.Equal("Bob", Col(native, 0));
		grid.ClearColumnAutoFilter("Name");
		// Clearing a column's auto filter also closes the open filter editor.
		Assert.False(grid.IsEditing);

		((NumericEdit)OpenFilterCell(native, 1)).Value = 2;
		// The numeric cell writes its value as a decimal literal.
		Assert.Equal("[Count] = 2m", grid.ActualFilterString);
		Assert.Equal("Bob", Col(native, 0));
		grid.ClearColumnAutoFilter(grid.Columns["Count"]);

		((DateEdit)OpenFilterCell(native, 2)).Date = new DateTime(2026, 1, 5);
		Assert.Equal("Bob", Col(native, 0));
		grid.Columns["Day"].FilterMode = DataFilterMode.Value;
		Assert.Equal("Ann,Bob", Col(native, 0));
		grid.ClearColumnAutoFilter("Day");

		((TimeEdit)OpenFilterCell(native, 3)).TimeSpan = new TimeSpan(9, 0, 0);
		Assert.Equal("Ann,Abby", Col(native, 0));
		grid.ClearColumnAutoFilter("Start");

		// False keeps the row not done, and null removes the check box condition.
		var check = (CheckEdit)OpenFilterCell(native, 4);
		check.IsChecked = false;
		Assert.Equal("Bob", Col(native, 0));
		check.IsChecked = null;
		Assert.Equal(3, native.Rows.Count);

		OpenFilterCell(native, 5);
		// The picker list begins with a blank entry for no filter, followed by the enum names.
		// Reopening selects the current value's index, and choosing index 0 clears the filter.
		Assert.Equal(new[] { " ", "Small", "Big" }, native.PickerItems);
		native.PickerItemIndex = 2;
		native.EndEditing(true);
		Assert.Equal("[Size] = 'Big'", grid.ActualFilterString);
		Assert.Equal("Bob,Abby", Col(native, 0));
		OpenFilterCell(native, 5);
		Assert.Equal(2, native.PickerItemIndex);
		native.PickerItemIndex = 0;
		native.EndEditing(true);
		Assert.Equal(3, native.Rows.Count);
	}

	[Fact]
	public void DeclaredAutoFilterValueFiltersAndFilterRowOpensOnlyAllowedCells() {
		// The grid-level icon flag is off while each column overrides it. The native grid receives
		// both the grid value and the per-column values.
		var grid = new DataGridView { ShowAutoFilterRow = true, AutoFilterRowHeight = 40, ShowFilterIcon = false };
		// An AutoFilterValue declared before connecting is applied as soon as the native grid
		// connects.
		grid.Columns.Add(new TextColumn { FieldName = "Customer", ShowFilterIcon = true, AutoFilterValue = "o" });
		grid.Columns.Add(new NumberColumn { FieldName = "Total", ShowFilterIcon = true, AllowAutoFilter = false });
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);
		Assert.Equal("Bob,Carol", Col(native, 0));
		Assert.Equal("Contains([Customer], 'o')", grid.ActualFilterString);
		Assert.True(native.IsFilterRowVisible);
		Assert.Equal(40, native.FilterRowHeight);
		Assert.False(native.ShowFilterIcon);
		Assert.Equal(new[] { true, false }, native.Columns.Select(c => c.ShowFilterIcon.Value));
		// AllowAutoFilter false keeps the Total filter cell from opening.
		Assert.Null(OpenFilterCell(native, 1));
		grid.ShowAutoFilterRow = false;
		Assert.False(native.IsFilterRowVisible);
		// Once the filter row is hidden, no filter cell opens.
		Assert.Null(OpenFilterCell(native, 0));
	}

	[Fact]
	public void TimeFilterOverTimesOfDayMatchesTheTimeNotTheMonth() {
		// MinValue plus hours gives pure times of day, which the time column compares by time.
		var shifts = new List<Shift> { new() { Day = DateTime.MinValue.AddHours(9) }, new() { Day = DateTime.MinValue.AddHours(14.5) } };
		var (grid, native) = GridHost.Create(shifts, new TimeColumn { FieldName = "Day" });
		grid.ShowAutoFilterRow = true;
		((TimeEdit)OpenFilterCell(native, 0)).TimeSpan = new TimeSpan(9, 0, 0);
		Assert.Equal("09:00", Col(native, 0));
	}

	[Fact]
	public void PickerFilterValueMissingFromItsListSelectsNoItem() {
		var (grid, native) = GridHost.Create(new List<Shift> { new() { Size = Size.Big } },
			new PickerColumn { FieldName = "Size", ItemsSource = new[] { Size.Small }, AutoFilterValue = Size.Big });
		grid.ShowAutoFilterRow = true;
		OpenFilterCell(native, 0);
		Assert.Equal(new[] { " ", "Small" }, native.PickerItems);
		Assert.Equal(-1, native.PickerItemIndex);
	}
}
