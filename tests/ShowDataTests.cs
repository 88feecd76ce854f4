/*
 * Tests that a DataGridView hands its data to the Android grid: texts per column type, collection
 * and item changes, column generation, masks, column order, unbound columns and text events, and
 * the row lookup API. Most tests call GridHost.Create with a source and columns, then read
 * native.Rows, one string array per shown row in visible column order, and native.Headers. The
 * expected arrays rely on Order.Sample giving four orders in the order Bob 120.50, Alice 80.00,
 * Carol 310.25, Alice 42.00.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;

namespace DataGrid.Tests;

public class ShowDataTests {
	[Fact]
	public void GridOnItsHandlerShowsItemsDisplayTexts() {
		// No sort is applied, so rows keep source order: the "n2" format turns Bob's 120.5 into
		// "120.50", and row 3 is the last sample order.
		var (_, native) = GridHost.Create(Order.Sample(),
			new TextColumn { FieldName = "Customer" },
			new NumberColumn { FieldName = "Total", DisplayFormat = "n2" },
			new DateColumn { FieldName = "Date", DisplayFormat = "yyyy-MM-dd" });
		Assert.Equal(new[] { "Bob", "120.50", "2026-03-02" }, native.Rows[0]);
		Assert.Equal(new[] { "Alice", "42.00", "2026-02-07" }, native.Rows[3]);
		Assert.Equal(4, native.Rows.Count);
	}

	public enum Level { Low, High }
	public record Kind(int Id, string Name);
	/// <summary>
	/// Only Qty raises PropertyChanged; the other setters are silent, so a change to Code reaches
	/// the grid only through RefreshRow or RefreshData.
	/// </summary>
	public class Item : INotifyPropertyChanged {
		int qty;
		public string Code { get; set; }
		public Level Level { get; set; }
		public TimeSpan Start { get; set; }
		public DateTime When { get; set; }
		public DateTime Day { get; set; }
		public int KindId { get; set; }
		public object Any { get; set; }
		public bool Flag { get; set; }
		public int Qty { get => qty; set { qty = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Qty))); } }
		public event PropertyChangedEventHandler PropertyChanged;
	}
	/// <summary>
	/// A source that implements IGridColumnsProvider; the test below expects only its Total column,
	/// with its "{0} $" format, and none generated from Order's properties.
	/// </summary>
	class ProvidedOrders : List<Order>, IGridColumnsProvider {
		public IList<GridColumn> GenerateColumns() => new List<GridColumn> { new NumberColumn { FieldName = "Total", DisplayFormat = "{0} $" } };
	}
	/// <summary>
	/// Projects one column of the native rows, top to bottom.
	/// </summary>
	static string[] Column(DevExpress.Android.Grid.GridControl native, int column) => native.Rows.Select(r => r[column]).ToArray();

	[Fact]
	public void CollectionChangesAndANewSourceUpdateTheRows() {
		// Trace: Bob, Alice, Carol, Alice gains Dan, loses Bob, then its first entry Alice becomes
		// Eve, leaving Eve, Carol, Alice, Dan.
		var orders = new ObservableCollection<Order>(Order.Sample());
		var (grid, native) = GridHost.Create(orders, new TextColumn { FieldName = "Customer" });
		orders.Add(new Order("Dan", 1m, DateTime.Today));
		orders.RemoveAt(0);
		orders[0] = new Order("Eve", 2m, DateTime.Today);
		Assert.Equal(new[] { "Eve", "Carol", "Alice", "Dan" }, Column(native, 0));
		var next = new ObservableCollection<Order> { new("Fay", 3m, DateTime.Today) };
		// After the swap, clearing the old collection must not touch the rows, while an Add on the
		// new one must.
		grid.ItemsSource = next;
		orders.Clear();
		next.Add(new Order("Gus", 4m, DateTime.Today));
		Assert.Equal(new[] { "Fay", "Gus" }, Column(native, 0));
		Assert.Equal(2, grid.VisibleRowCount);
	}

	[Fact]
	public void ItemChangesRefreshTextsAndOnlyLiveShapingSortsAgain() {
		var items = new List<Item> { new() { Code = "a", Qty = 3 }, new() { Code = "b", Qty = 1 } };
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Code" }, new NumberColumn { FieldName = "Qty" });
		// Ascending by Qty puts b (1) before a (3).
		grid.SortBy("Qty");
		// Without live shaping the edit refreshes b's text to "5" but leaves the row order as it
		// was.
		items[1].Qty = 5;
		Assert.Equal(new[] { "b", "a" }, Column(native, 0));
		Assert.Equal(new[] { "5", "3" }, Column(native, 1));
		// Turning live shaping on re-sorts at once: a (3), b (5).
		grid.AllowLiveDataShaping = true;
		Assert.Equal(new[] { "a", "b" }, Column(native, 0));
		items[1].Qty = 0;
		Assert.Equal(new[] { "b", "a" }, Column(native, 0));
		// Code raises no change event, so the row is refreshed by hand; row handle 0 is source
		// item 0, the one renamed to "c".
		items[0].Code = "c";
		grid.RefreshRow(0);
		Assert.Equal(new[] { "b", "c" }, Column(native, 0));
		// Inside BeginUpdate/EndUpdate even RefreshData is held back, so the native grid keeps two
		// rows until EndUpdate; then d (4) sorts after c (3).
		grid.BeginUpdate();
		items.Add(new Item { Code = "d", Qty = 4 });
		grid.RefreshData();
		Assert.Equal(2, native.Rows.Count);
		grid.EndUpdate();
		Assert.Equal(new[] { "b", "c", "d" }, Column(native, 0));
	}

	[Theory]
	[InlineData(AutoGenerateColumnsMode.Auto, "Who")]
	[InlineData(AutoGenerateColumnsMode.Add, "Who,Total,Date")]
	[InlineData(AutoGenerateColumnsMode.Replace, "Customer,Total,Date")]
	[InlineData(AutoGenerateColumnsMode.None, "Who")]
	public void GenerationModeDecidesTheColumnsACancelledOneIsLeftOut(AutoGenerateColumnsMode mode, string headers) {
		// Auto and None keep only the declared column; Add appends generated columns after it
		// without a second Customer; Replace drops it and takes the caption from the field name.
		// The handler cancels Paid, so it never shows.
		var grid = new DataGridView { AutoGenerateColumnsMode = mode };
		grid.Columns.Add(new TextColumn { FieldName = "Customer", Caption = "Who" });
		grid.AutoGeneratingColumn += (s, e) => e.Cancel = e.Column.FieldName == "Paid";
		grid.ItemsSource = Order.Sample();
		Assert.Equal(headers, string.Join(",", GridHost.Connect(grid).Headers));
	}

	[Fact]
	public void GeneratedColumnsFollowPropertyTypesAndTheSource() {
		// No columns are given, so each is generated from an Item property type: string to text,
		// TimeSpan to time, DateTime to date, int to number, bool to check box.
		var (grid, native) = GridHost.Create(new List<Item> { new() { Code = "a" } });
		var kinds = grid.Columns.ToDictionary(c => c.FieldName, c => c.GetType());
		Assert.Equal(typeof(TextColumn), kinds["Code"]);
		Assert.Equal(typeof(TimeColumn), kinds["Start"]);
		Assert.Equal(typeof(DateColumn), kinds["When"]);
		Assert.Equal(typeof(NumberColumn), kinds["KindId"]);
		Assert.Equal(typeof(CheckBoxColumn), kinds["Flag"]);
		grid.ItemsSource = new ProvidedOrders { new("A", 5m, DateTime.Today) };
		Assert.Equal(new[] { "Total" }, native.Headers);
		Assert.Equal(new[] { "5 $" }, native.Rows[0]);
	}

	[Fact]
	public void EachColumnTypeFormatsItsValue() {
		// Expected texts use ToString with the same formats, so the test holds under any culture.
		var when = new DateTime(2026, 5, 6, 9, 7, 0);
		var items = new List<Item> {
			new() { Code = "AB12", Level = Level.High, Start = new TimeSpan(14, 5, 0), When = when, Day = when, KindId = 2, Any = 5, Flag = true, Qty = 1234 },
			new() { Code = "Z", Level = Level.Low, Start = TimeSpan.FromHours(1), When = when, Day = when, KindId = 9, Any = "x", Qty = -2 },
		};
		// Mask "LL-00" turns "AB12" into "AB-12", while "Z" fills one slot and the rest show '#'.
		// The combo box maps KindId 2 via Id to "Two", and 9, with no match, shows as "9". The
		// "{0:0.0}!" format applies to the number 5, but the string "x" passes through unchanged.
		// The date column without a format uses the short date pattern "d".
		var (_, native) = GridHost.Create(items,
			new TextColumn { FieldName = "Code", Mask = "LL-00", MaskPlaceholderChar = '#' },
			new PickerColumn { FieldName = "Level" },
			new TimeColumn { FieldName = "Start", TimeFormatMode = TimeFormatMode.HourFormat12 },
			new TimeColumn { FieldName = "When", TimeFormatMode = TimeFormatMode.HourFormat24 },
			new ComboBoxColumn { FieldName = "KindId", ItemsSource = new[] { new Kind(1, "One"), new Kind(2, "Two") }, ValueMember = "Id", DisplayMember = "Name" },
			new NumberColumn { FieldName = "Any", DisplayFormat = "{0:0.0}!" },
			new CheckBoxColumn { FieldName = "Flag" },
			new TemplateColumn { FieldName = "Qty", DisplayFormat = "[{0}]" },
			new DateColumn { FieldName = "Day" });
		Assert.Equal(new[] { "AB-12", "High", new DateTime(1, 1, 1, 14, 5, 0).ToString("hh:mm tt"), when.ToString("HH:mm"), "Two", 5m.ToString("0.0") + "!", "True", "[1234]", when.ToString("d") }, native.Rows[0]);
		Assert.Equal(new[] { "Z#-##", "Low", new DateTime(1, 1, 1, 1, 0, 0).ToString("hh:mm tt"), when.ToString("HH:mm"), "9", "x", "False", "[-2]", when.ToString("d") }, native.Rows[1]);
	}

	[Theory]
	[InlineData("00-00", "123", "12-3_")]
	[InlineData("00-00", "1a3", "1_-__")]
	[InlineData("0-0", "_5", "_-5")]
	[InlineData("\\L0", "5", "L5")]
	public void MaskFillsSlotsLiteralsAndPlaceholders(string mask, string value, string text) {
		// "123" fills 1 and 2, passes the literal dash and places 3, leaving one placeholder. In
		// "1a3" the letter cannot fill a digit slot, so everything after it stays empty. A leading
		// '_' is the placeholder itself and leaves its slot empty. "\\L" is a literal L.
		Assert.Equal(text, MaskHelper.GetDisplayText(mask, '_', value));
	}

	[Fact]
	public void VisibilityAndVisibleIndexOrderTheShownColumns() {
		// Date starts hidden and Paid asks for visible index 0, giving Paid, Customer, Total.
		var (grid, native) = GridHost.Create(Order.Sample(),
			new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" },
			new DateColumn { FieldName = "Date", IsVisible = false }, new CheckBoxColumn { FieldName = "Paid", VisibleIndex = 0 });
		Assert.Equal(new[] { "Paid", "Customer", "Total" }, native.Headers);
		grid.Columns[2].IsVisible = true;
		grid.Columns[1].VisibleIndex = 1;
		Assert.Equal(new[] { "Paid", "Total", "Customer", "Date" }, grid.VisibleColumns.Select(c => c.FieldName));
		// Total has no DisplayFormat here, so Bob's total reads "120.5".
		Assert.Equal(new[] { "False", "120.5", "Bob" }, native.Rows[0].Take(3));
	}

	[Fact]
	public void CustomTextsAndUnboundColumnsReadAndWrite() {
		var grid = new DataGridView();
		grid.Columns.Add(new NumberColumn { FieldName = "Total", DisplayFormat = "n1" });
		// Big and Note get values from the two unbound events below; Extra is stored in a
		// dictionary keyed by source index.
		grid.Columns.Add(new TextColumn { FieldName = "Big", UnboundType = UnboundDataType.Boolean });
		grid.Columns.Add(new NumberColumn { FieldName = "Extra", UnboundType = UnboundDataType.Integer, DisplayFormat = "{0} pcs" });
		grid.Columns.Add(new TextColumn { FieldName = "Note", UnboundType = UnboundDataType.String });
		var extra = new Dictionary<int, object>();
		var notes = new List<string>();
		grid.CustomUnboundData += (s, e) => {
			// Bob's 120.5 is over 100, so row 0 gets true and Alice's 80 gets false.
			if(e.Column.FieldName == "Big") e.Value = ((Order)e.Item).Total > 100;
			if(e.Column.FieldName != "Extra") return;
			// Reads fall back to the dictionary's default for rows never written.
			if(e.IsGetData) e.Value = extra.GetValueOrDefault(e.SourceIndex);
			else extra[e.SourceIndex] = e.Value;
		};
		grid.CustomUnboundColumnData += (s, e) => {
			if(e.Column.FieldName != "Note") return;
			// Note is served through the second unbound event, which passes a row handle instead
			// of a source index; writes are only logged.
			if(e.IsGetData) e.Value = "row " + e.RowHandle;
			else notes.Add(e.RowHandle + "=" + e.Value);
		};
		// Only row handle 1 gets the star, so Alice's 80 reads "80.0*" under the "n1" format.
		grid.CustomCellDisplayText += (s, e) => { if(e.Column.FieldName == "Total" && e.RowHandle == 1) e.DisplayText += "*"; };
		grid.CustomizeCellDisplayText += (s, e) => { if(e.Index.FieldName == "Big" && (bool)e.Value) e.DisplayText = "yes"; };
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);
		grid.SetCellValue(1, "Extra", 7);
		// A write from the native side arrives as a Java integer; the assert on extra[0] shows it
		// reaches the handler as the .NET int 5.
		native.Model.DataProvider.SetCellValue("Extra", 0, new Java.Lang.Integer(5));
		grid.SetCellValue(3, "Note", "hi");
		Assert.Equal(5, extra[0]);
		Assert.Equal(new[] { "3=hi" }, notes);
		Assert.Equal(new[] { "120.5", "yes", "5 pcs", "row 0" }, native.Rows[0]);
		Assert.Equal(new[] { "80.0*", "False", "7 pcs", "row 1" }, native.Rows[1]);
	}

	[Fact]
	public void RowApiMapsHandlesIndexesItemsAndTexts() {
		var orders = Order.Sample();
		var (grid, _) = GridHost.Create(orders, new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total", DisplayFormat = "{0}$" });
		// Descending by Total shows Carol (2), Bob (0), Alice 80 (1), Alice 42 (3); row handles
		// stay equal to source indexes.
		grid.SortBy("Total", DataSortOrder.Descending);
		Assert.Equal(2, grid.GetRowHandleByVisibleIndex(0));
		Assert.Equal(3, grid.GetRowVisibleIndex(3));
		Assert.Same(orders[2], grid.GetRowItem(2));
		Assert.Same(orders[1], grid.GetRowItemBySourceIndex(1));
		Assert.Equal(1, grid.GetRowHandle(1));
		Assert.Equal(1, grid.GetRowSourceIndex(1));
		// The first Alice found is handle 1, which comes before handle 3 both in source and in
		// this sort.
		Assert.Equal(1, grid.FindRowHandle("Customer", "Alice"));
		Assert.Equal(3, grid.FindRowHandle(orders[3]));
		Assert.Equal(2, grid.FindRowHandle(x => ((Order)x).Total > 300));
		Assert.Equal(310.25m, grid.GetCellValue(2, "Total"));
		Assert.Equal("310.25$", grid.GetCellDisplayText(2, "Total"));
		Assert.Equal(4, grid.VisibleRowCount);
		// The calls from here repeat the lookups above through other method names and must give
		// the same results.
		Assert.Same(orders[2], grid.GetItem(2));
		Assert.Same(orders[1], grid.GetItemBySourceIndex(1));
		Assert.Equal(3, grid.GetVisibleIndexByRowHandle(3));
		Assert.Equal(1, grid.GetSourceRowIndex(1));
		Assert.Equal(1, grid.FindRowByValue("Customer", "Alice"));
		Assert.Equal(3, grid.FindRowByItem(orders[3]));
		Assert.Equal(2, grid.FindRow(x => ((Order)x).Total > 300));
		// An unknown field gives an invalid handle, a null value and an empty text, and handle 9,
		// out of range, gives a null item and no visible index.
		Assert.Equal(DataGridView.InvalidRowHandle, grid.FindRowHandle("Custmer", "Alice"));
		Assert.Null(grid.GetCellValue(0, "Custmer"));
		Assert.Equal("", grid.GetCellDisplayText(0, "Custmer"));
		Assert.Null(grid.GetRowItem(9));
		Assert.Equal(DataGridView.InvalidRowHandle, grid.GetRowHandleByVisibleIndex(9));
		Assert.Equal(-1, grid.GetRowVisibleIndex(9));
	}
}
