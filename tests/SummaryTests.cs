/*
 * Tests that total and group summaries compute values and reach the native grid's texts.
 * native.TotalSummaries holds one entry per column, in which that column's summaries are joined by
 * newlines; a group row's second cell joins its summaries with "; ". Stocks builds a Name/Qty grid
 * with nullable quantities to test null handling, Orders uses the sample orders with Total in
 * "n2", and S builds a summary in one call.
 */
using System.Collections.ObjectModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;

namespace DataGrid.Tests;

public class SummaryTests {
	public class Stock {
		public string Name { get; set; }
		public int? Qty { get; set; }
		public Stock(string name, int? qty) {
			Name = name;
			Qty = qty;
		}
	}
	static GridColumnSummary S(string field, DataSummaryType type, string format = null, bool ignoreNulls = false)
		=> new() { FieldName = field, Type = type, DisplayFormat = format, IgnoreNullValues = ignoreNulls };
	static (DataGridView grid, DevExpress.Android.Grid.GridControl native) Stocks(params Stock[] items)
		=> GridHost.Create(items.ToList(), new TextColumn { FieldName = "Name" }, new NumberColumn { FieldName = "Qty" });
	static (DataGridView grid, DevExpress.Android.Grid.GridControl native) Orders()
		=> GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total", DisplayFormat = "n2" });

	[Fact]
	public void TotalAndGroupSummariesReachTheNativeGrid() {
		var (grid, native) = Orders();
		grid.TotalSummaries.Add(S("Total", DataSummaryType.Sum));
		grid.TotalSummaries.Add(S("Total", DataSummaryType.Average));
		grid.TotalSummaries.Add(S("Customer", DataSummaryType.Count));
		grid.GroupSummaries.Add(S("Total", DataSummaryType.Sum));
		grid.GroupSummaries.Add(S("Customer", DataSummaryType.Count));
		// The footer turns on once summaries exist. The sum is 120.5 + 80 + 310.25 + 42 = 552.75,
		// and 552.75 / 4 = 138.1875 shows as 138.19.
		Assert.True(native.Model.IsGridFooterVisible);
		Assert.Equal(new[] { "Count: 4", "Sum: 552.75\nAvg: 138.19" }, native.TotalSummaries);

		grid.GroupBy("Customer");
		// Alice's group sums 80 + 42 = 122 in Total's "n2" format; the Sum label names its field,
		// the Count label does not.
		Assert.Equal(new[] { "Customer: Alice", "Sum of Total: 122.00; Count: 2" }, native.Rows[0]);
		Assert.Equal(122m, grid.GetGroupSummaryValue(grid.GetRowHandleByVisibleIndex(0), grid.GroupSummaries[0]));
	}

	[Theory]
	[InlineData(DataSummaryType.Count, false, 3, "Count: 3")]
	[InlineData(DataSummaryType.Count, true, 2, "Count: 2")]
	[InlineData(DataSummaryType.Sum, false, 6, "Sum: 6")]
	[InlineData(DataSummaryType.Min, false, 2, "Min: 2")]
	[InlineData(DataSummaryType.Max, false, 4, "Max: 4")]
	[InlineData(DataSummaryType.Average, false, 2, "Avg: 2")]
	[InlineData(DataSummaryType.Average, true, 3, "Avg: 3")]
	public void TotalSummaryOfEachTypeCountsNullsUnlessIgnored(DataSummaryType type, bool ignoreNulls, int expected, string text) {
		// Over 2, null and 4: Count includes the null (3) unless ignored (2), and Average divides
		// 6 by 3 with the null counted, but by 2 when it is ignored.
		var (grid, native) = Stocks(new("a", 2), new("a", null), new("b", 4));
		var summary = S("Qty", type, ignoreNulls: ignoreNulls);
		grid.TotalSummaries.Add(summary);
		Assert.Equal(expected, Convert.ToInt32(grid.GetTotalSummaryValue(summary)));
		Assert.Equal(text, native.TotalSummaries[1]);
	}

	[Theory]
	[InlineData(DataSummaryType.Sum, "n0", "Sum: 553")]
	[InlineData(DataSummaryType.Sum, "{1}: {0:n1}", "Total: 552.8")]
	[InlineData(DataSummaryType.Count, null, "Count: 4")]
	public void TotalSummaryTextUsesItsOwnFormatOrTheColumnsButNotForCount(DataSummaryType type, string format, string text) {
		// The summary's own format wins over the column's: "n0" rounds to 553, and "{1}" is filled
		// with "Total". Count with no format ignores Total's "n2".
		var (grid, native) = Orders();
		grid.TotalSummaries.Add(S("Total", type, format));
		Assert.Equal(text, native.TotalSummaries[1]);
	}

	[Fact]
	public void GroupRowsJoinTheirSummariesSkipEmptyOnesAndFollowFormatChanges() {
		// Group a holds 2 and 4, group b only a null. A null field makes Count count rows, and a
		// format like "top {0}" replaces the label.
		var (grid, native) = Stocks(new("a", 2), new("a", 4), new("b", null));
		grid.GroupSummaries.Add(S("Qty", DataSummaryType.Average, ignoreNulls: true));
		grid.GroupSummaries.Add(S(null, DataSummaryType.Count));
		grid.GroupSummaries.Add(S("Qty", DataSummaryType.Max, "top {0}"));
		grid.GroupBy("Name");
		Assert.Equal("Avg of Qty: 3; Count: 2; top 4", native.Rows[0][1]);
		// Rows are a's group, 2, 4, then b's group. Its Average and Max have no value and are left
		// out, so only the Count text remains.
		Assert.Equal("Count: 1", native.Rows[3][1]);
		int groupA = grid.GetRowHandleByVisibleIndex(0);
		Assert.Equal(3m, grid.GetGroupSummaryValue(groupA, grid.GroupSummaries[0]));
		// A summary not in GroupSummaries has no value for the group.
		Assert.Null(grid.GetGroupSummaryValue(groupA, S("Qty", DataSummaryType.Sum)));

		grid.GroupSummaries[2].DisplayFormat = "max {0}";
		Assert.Equal("Avg of Qty: 3; Count: 2; max 4", native.Rows[0][1]);
		grid.GroupSummaries.RemoveAt(0);
		Assert.Equal("Count: 2; max 4", native.Rows[0][1]);
	}

	[Fact]
	public void CustomSummaryRunsStartCalculateAndFinalizeForTotalsAndGroups() {
		var (grid, native) = Stocks(new("a", 2), new("a", null), new("b", 4));
		var steps = new List<string>();
		// Start sets 0, Calculate adds each value or 10 for a null, and Finalize wraps the result:
		// 2 + 10 + 4 = 16 gives "<16>".
		grid.CustomSummary += (s, e) => {
			steps.Add(e.SummaryProcess + (e.IsGroupSummary ? "(group)" : ""));
			if(e.SummaryProcess == DataSummaryProcess.Start)
				e.TotalValue = 0;
			else if(e.SummaryProcess == DataSummaryProcess.Calculate)
				e.TotalValue = (int)e.TotalValue + ((int?)e.Value ?? 10);
			else
				e.TotalValue = $"<{e.TotalValue}>";
		};
		var total = S("Qty", DataSummaryType.Custom);
		grid.TotalSummaries.Add(total);
		Assert.Equal(new[] { "Start", "Calculate", "Calculate", "Calculate", "Finalize" }, steps);
		Assert.Equal("<16>", grid.GetTotalSummaryValue(total));
		Assert.Equal("Custom: <16>", native.TotalSummaries[1]);

		grid.GroupSummaries.Add(S("Qty", DataSummaryType.Custom));
		steps.Clear();
		// Adding a group summary alone runs nothing; grouping recomputes the total first, then
		// each group: a gives 2 + 10 = 12 and b gives 4.
		grid.GroupBy("Name");
		Assert.Equal(new[] { "Start", "Calculate", "Calculate", "Calculate", "Finalize",
			"Start(group)", "Calculate(group)", "Calculate(group)", "Finalize(group)", "Start(group)", "Calculate(group)", "Finalize(group)" }, steps);
		Assert.Equal(new[] { "Name: a", "Custom of Qty: <12>" }, native.Rows[0]);
	}

	[Fact]
	public void LegacyCalculateCustomSummarySkipsCalculateOnceTheValueIsReady() {
		var (grid, native) = Stocks(new("a", 2), new("b", 4));
#pragma warning disable CS0618
		grid.CalculateCustomSummary += (s, e) => {
#pragma warning restore CS0618
			// Setting TotalValueReady at Start means "calculated" never replaces "ready".
			if(e.SummaryProcess == DataSummaryProcess.Start) {
				e.TotalValue = "ready";
				e.TotalValueReady = true;
			} else if(e.SummaryProcess == DataSummaryProcess.Calculate)
				e.TotalValue = "calculated";
		};
		grid.TotalSummaries.Add(S("Qty", DataSummaryType.Custom, "{0}"));
		Assert.Equal("ready", native.TotalSummaries[1]);
	}

	[Fact]
	public void SummariesFollowEditsFiltersSourcesAndTheirOwnChanges() {
		var (grid, native) = Orders();
		var sum = S("Total", DataSummaryType.Sum);
		grid.TotalSummaries.Add(sum);
		// Bob's 120.5 becomes 100.5, so the sum drops by 20 to 532.75; the Alice filter then
		// leaves 80 + 42 = 122.
		grid.SetCellValue(0, "Total", 100.5m);
		Assert.Equal("Sum: 532.75", native.TotalSummaries[1]);
		grid.FilterString = "[Customer] = 'Alice'";
		Assert.Equal("Sum: 122.00", native.TotalSummaries[1]);
		grid.FilterString = null;
		var items = new ObservableCollection<Order> { new("Zed", 5m, new DateTime(2026, 4, 1)) };
		grid.ItemsSource = items;
		Assert.Equal("Sum: 5.00", native.TotalSummaries[1]);
		items.Add(new("Amy", 7m, new DateTime(2026, 4, 2)));
		Assert.Equal("Sum: 12.00", native.TotalSummaries[1]);

		// The format outlives a change of type: Max over 5 and 7 reads "7 in all".
		sum.DisplayFormat = "{0:n0} in all";
		Assert.Equal("12 in all", native.TotalSummaries[1]);
		sum.Type = DataSummaryType.Max;
		Assert.Equal("7 in all", native.TotalSummaries[1]);
		// With no summaries left the Total entry clears and the footer hides.
		grid.TotalSummaries.Remove(sum);
		Assert.Null(native.TotalSummaries[1]);
		Assert.False(native.Model.IsGridFooterVisible);
	}

	[Fact]
	public void EmptySourceOrUnknownFieldGivesZeroCountAndSumAndNoOtherValues() {
		// On an empty source only Count and Sum get values (0). Average and Min stay null and are
		// left out of the text, and the misspelled field belongs to no column, so it shows
		// nowhere.
		var (grid, native) = Stocks();
		var average = S("Qty", DataSummaryType.Average);
		var min = S("Qty", DataSummaryType.Min);
		var typo = S("Qtty", DataSummaryType.Sum);
		foreach(var summary in new[] { S("Qty", DataSummaryType.Count), S("Qty", DataSummaryType.Sum), average, min, typo })
			grid.TotalSummaries.Add(summary);
		Assert.Equal(new[] { null, "Count: 0\nSum: 0" }, native.TotalSummaries);
		Assert.Null(grid.GetTotalSummaryValue(average));
		Assert.Null(grid.GetTotalSummaryValue(min));

		grid.ItemsSource = new List<Stock> { new("a", 3) };
		// Once there is data, the sum over the unknown field is 0 instead of null.
		Assert.Equal(0m, grid.GetTotalSummaryValue(typo));
		Assert.Equal(new[] { null, "Count: 1\nSum: 3\nAvg: 3\nMin: 3" }, native.TotalSummaries);
	}
}
