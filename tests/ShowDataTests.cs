using DevExpress.Maui.DataGrid;

namespace DataGrid.Tests;

public class ShowDataTests {
	[Fact]
	public void GridOnItsHandlerShowsItemsDisplayTexts() {
		var (_, native) = GridHost.Create(Order.Sample(),
			new TextColumn { FieldName = "Customer" },
			new NumberColumn { FieldName = "Total", DisplayFormat = "n2" },
			new DateColumn { FieldName = "Date", DisplayFormat = "yyyy-MM-dd" });
		Assert.Equal(new[] { "Bob", "120.50", "2026-03-02" }, native.Rows[0]);
		Assert.Equal(new[] { "Alice", "42.00", "2026-02-07" }, native.Rows[3]);
		Assert.Equal(4, native.Rows.Count);
	}
}
